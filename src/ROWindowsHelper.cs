/*
 * Manages stacked modal UI: it shows and hides menus over dimming black layers and spawns confirm
 * and loading windows from prefabs. A static instance set in Awake lets other code reach it. Each
 * show call instantiates a black layer one sorting order under the menu and adds it to a list.
 * Each dismiss removes the newest layer, so menus must close in reverse order of opening for each
 * to take away its own layer.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class ROWindowsHelper : MonoBehaviour
{
	public Transform blackLayerPrefab;
	public Transform confirmWindowPrefab;
	public Transform loadingWindowPrefab;
	public Transform confirmWindowPrefab_noCoins;
	public Transform confirmWindowPrefab_buyDone;
	public Transform confirmWindowPrefab_Fever;

	private static ROWindowsHelper me;

	/// <summary>
	/// Live overlays in creation order; the last element is the one DismissLastBlackLayer removes.
	/// </summary>
	List<Transform> blackLayers = new List<Transform>();

	public static ROWindowsHelper getInstance()
	{
		return me;
	}

	void Awake()
	{
		me = this;
	}

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void ShowMenuAndLayBlackLayerWithAnimation(Transform menu, int sortingOrder, bool isIndependentUpdate = false)
	{
		// Alpha is set to zero first so the fade starts from invisible, even if the menu was left
		// visible.
		menu.GetComponent<CanvasGroup>().alpha = 0f;
		menu.GetComponent<CanvasGroup>().DOFade(1f, 0.2f).SetUpdate(isIndependentUpdate);
		if (menu.GetComponent<ROLayoutAdjuster>()) {
			ROHelper.ScaleByScreenRatio(menu);
		} else {
			menu.localScale = Vector3.one;
		}
		menu.DOShakeRotation(0.8f, 30f, 5, 30f).SetEase(Ease.Linear).SetUpdate(isIndependentUpdate);
		// From() tweens from zero up to the scale set just above, so that scale must be assigned
		// before this line.
		menu.DOScale(0f, 0.5f).From().SetEase(Ease.OutElastic).SetUpdate(isIndependentUpdate);
		menu.gameObject.SetActive(true);
		// The layer goes one order below the menu, so a menu at 100 gets a layer at 99 that dims
		// what is behind but not the menu itself; it is parented to this helper, not to the menu.
		getInstance().ShowBlackLayer(this.transform, sortingOrder - 1, true, 0.7f);
		Canvas menuCv = menu.GetComponent<Canvas>();
		menuCv.overrideSorting = true;
		menuCv.sortingOrder = sortingOrder;
	}
	
	public void DismissMenuAndLayBlackLayerWithAnimation(Transform menu, bool remove = false, bool isIndependentUpdate = false)
	{	
		menu.GetComponent<CanvasGroup>().DOFade(0, 0.2f).SetUpdate(isIndependentUpdate);
		// The layer is removed and the menu disabled or destroyed only after the scale tween ends.
		menu.DOScale(2f, 0.5f).SetEase(Ease.OutElastic).SetUpdate(isIndependentUpdate).OnComplete(() => {
			DismissMenuAndLayBlackLayerNoAnimation(menu, remove);
		});
	}

	public void ShowMenuAndLayBlackLayerNoAnimation(Transform menu, int sortingOrder)
	{
		menu.gameObject.SetActive(true);
		getInstance().ShowBlackLayer(this.transform, sortingOrder - 1, true, 0.7f);
		Canvas menuCv = menu.GetComponent<Canvas>();
		menuCv.overrideSorting = true;
		menuCv.sortingOrder = sortingOrder;
	}
	
	public void DismissMenuAndLayBlackLayerNoAnimation(Transform menu, bool remove = false)
	{	
		// Removes the newest layer, which belongs to this menu only if menus close in reverse
		// order of opening.
		DismissLastBlackLayer(true);
		Canvas menuCv = menu.GetComponent<Canvas>();
		menuCv.overrideSorting = false;
		if (remove) {
			GameObject.Destroy(menu.gameObject);
		} else {
			menu.gameObject.SetActive(false);
		}
	}

	public Transform ShowBlackLayer(Transform parent, int sortingOrder, bool animated = true, float alpha = 0.7f)
	{	
		Transform bl = Instantiate(blackLayerPrefab);
		bl.SetParent(parent);
		Canvas cv = bl.GetComponent<Canvas>();
		cv.overrideSorting = true;
		cv.sortingOrder = sortingOrder;
		RectTransform rTransform = bl.GetComponent<RectTransform>();
		rTransform.sizeDelta = new Vector2(1242f, 2280f);
		// Placed at half the UI rect's size, so a 1000 by 2000 rect gives (500, 1000).
		rTransform.anchoredPosition =
			TGGameController.GetInstance().uiTransform.GetComponent<RectTransform> ().sizeDelta * 0.5f;
		Image img = bl.GetComponent<Image>();
		blackLayers.Add(bl);

		bl.localScale = new Vector3(1.06f, 1.06f, 1f);

		// Without animation the layer keeps the prefab image's own alpha, and the alpha argument
		// is ignored.
		if (animated) {

			ROHelper.SetGraphicAlpha(img, 0f);
			// SetUpdate(true) runs the fade on unscaled time, so it still plays when
			// Time.timeScale is zero.
			img.DOFade(alpha, 0.3f).SetEase(Ease.Linear).SetUpdate(true);
		}

		return bl;
	}
	
	public void DismissLastBlackLayer(bool animated = true)
	{
		// On an empty list nothing is destroyed and only a log message is printed.
		if (blackLayers.Count > 0) {
			Transform bl = blackLayers[blackLayers.Count - 1];
			blackLayers.Remove(bl);
			if (animated) {
				Image img = bl.GetComponent<Image>();
				// The layer leaves the list at once but is destroyed only when the fade ends.
				img.DOFade(0f, 0.3f).SetEase(Ease.Linear).SetUpdate(true).OnComplete(() => {
					GameObject.Destroy(bl.gameObject);
				});
			} else {
				GameObject.Destroy(bl.gameObject);
			}
		} else {
			print ("no black layer to dismiss");
		}
	}

	public void PopConfirmWindow(string title, string content, bool canCancel, System.Action<bool> callback, int layerOrder = 50)
	{
		Transform tr = Instantiate(confirmWindowPrefab);
		tr.gameObject.SetActive (true);
		tr.SetParent(this.transform);
		tr.localScale = new Vector3 (1, 1, 1);
		ROConfirmController cc = tr.GetComponent<ROConfirmController> ();
		// The sorting order and the final flag go to the window's own controller; the variants
		// below differ only in prefab, order and flag.
		cc.PopConfirmWindow (title, content, canCancel, callback, layerOrder, true);
		ROHelper.PlayClipAtPoint (TGGameController.GetInstance().cam.appearClip,
		                          this.transform.position, 0.3f);
	}
	
	public void PopConfirmWindowNoCoins(string title, string content, bool canCancel, System.Action<bool> callback)
	{
		Transform tr = Instantiate(confirmWindowPrefab_noCoins);
		tr.gameObject.SetActive (true);
		tr.SetParent(this.transform);
		tr.localScale = new Vector3 (1, 1, 1);
		ROConfirmController cc = tr.GetComponent<ROConfirmController> ();
		cc.PopConfirmWindow (title, content, canCancel, callback, 50, false);
		ROHelper.PlayClipAtPoint (TGGameController.GetInstance().cam.appearClip,
		                          this.transform.position, 0.3f);
	}
	
	public void PopConfirmWindowBuyDone(string title, string content, bool canCancel, System.Action<bool> callback)
	{
		Transform tr = Instantiate(confirmWindowPrefab_buyDone);
		tr.gameObject.SetActive (true);
		tr.SetParent(this.transform);
		tr.localScale = new Vector3 (1, 1, 1);
		ROConfirmController cc = tr.GetComponent<ROConfirmController> ();
		cc.PopConfirmWindow (title, content, canCancel, callback, 90, true);
		ROHelper.PlayClipAtPoint (TGGameController.GetInstance().cam.appearClip,
		                          this.transform.position, 0.3f);
	}
	
	public void PopConfirmWindowFever(string title, string content, bool canCancel, System.Action<bool> callback)
	{
		Transform tr = Instantiate(confirmWindowPrefab_Fever);
		tr.gameObject.SetActive (true);
		tr.SetParent(this.transform);
		tr.localScale = new Vector3 (1, 1, 1);
		ROConfirmController cc = tr.GetComponent<ROConfirmController> ();
		cc.PopConfirmWindow (title, content, canCancel, callback, 150, false);
		ROHelper.PlayClipAtPoint (TGGameController.GetInstance().cam.appearClip,
		                          this.transform.position, 0.3f);
	}

	public Transform PopLoadingWindow(string title)
	{
		Transform tr = Instantiate(loadingWindowPrefab);
		Text t = tr.GetComponentInChildren<Text> ();
		// An empty title keeps the text already in the prefab.
		if (t && title.Length > 0) {
			t.text = title;
		}
		tr.gameObject.SetActive (true);
		tr.SetParent(this.transform);
		tr.localScale = new Vector3 (1, 1, 1);
		
		SpriteRenderer img = tr.GetComponentInChildren<SpriteRenderer> ();
		img.sortingOrder = 51;
		// The window canvas goes to order 150 with its black layer at 149, so callers must close
		// it through a dismiss call to remove that layer.
		getInstance().ShowMenuAndLayBlackLayerNoAnimation(tr, 150);
		return tr;
	}
}
