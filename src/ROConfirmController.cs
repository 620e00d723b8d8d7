using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On each confirm-window prefab: fills the texts, shows the window through ROWindowsHelper and
/// calls back true from OK or false from Cancel.
/// </summary>
public class ROConfirmController : MonoBehaviour
{
    public Text titleText;
    public Text contentText;
    public Button cancelButton;

    private Action<bool> callback;

    public void PopConfirmWindow(string title, string content, bool canCancel, Action<bool> callback, int layerOrder, bool animated)
    {
        titleText.text = title;
        contentText.text = content;
        cancelButton.gameObject.SetActive(canCancel);
        this.callback = callback;

        if (animated)
        {
            // Independent update, so the window still animates while the game is paused.
            ROWindowsHelper.getInstance().ShowMenuAndLayBlackLayerWithAnimation(transform, layerOrder, true);
        }
        else
        {
            ROWindowsHelper.getInstance().ShowMenuAndLayBlackLayerNoAnimation(transform, layerOrder);
        }
    }

    public void OKButtonTapped()
    {
        Close(true);
    }

    public void CancelButtonTapped()
    {
        Close(false);
    }

    /// <summary>
    /// Removes the window and its dimming layer, then calls back.
    /// </summary>
    void Close(bool confirmed)
    {
        ROWindowsHelper.getInstance().DismissMenuAndLayBlackLayerNoAnimation(transform, true);

        if (callback != null)
        {
            callback(confirmed);
        }
    }
}
