/*
 * Runs the shop screen: a snapping character carousel where characters are unlocked with coins and
 * then selected, plus in-app purchases for two coin packs and ad removal. Coins, the selected
 * index, per-index unlock flags and the no-ads flag all live in PlayerPrefs. A store purchase
 * opens a loading window, registers OnPurchaseFlowFinishedAction as the callback and starts the
 * purchase. The callback closes the loading window, grants the reward for the returned product id
 * and shows a popup.
 */
using UnityEngine;

using UnityEngine.UI;
using DG.Tweening;

public class TGShopLayer : MonoBehaviour {

    public Text titleText;
    public Text buyText;

    public Button buyCharButton;

    public Button nextButton;
    public Button previousButton;

    public ScrollRectSnap rect;

    public Transform noadsTransform;

    public Transform restoreTransform;
    public Transform noadsDoneTransform;

    public Text coin1Text;
    public Text coin2Text;
    public Text noadsText;

    public Text coin1PriceText;
    public Text coin2PriceText;
    public Text noadsPriceText;

    public Transform fireworkPrefab;

    /// <summary>
    /// Holds the loading window from the start of a purchase until the callback dismisses it and
    /// sets this back to null.
    /// </summary>
    private Transform loading;
    /// <summary>
    /// Each purchase tap sets this to false. While it is true, the callback grants rewards but
    /// shows no popups.
    /// </summary>
    private bool isRestoring;
    
	// Use this for initialization
	void Start () {
        UpdateBuyOthersPrices();
        UpdateNoadsState();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    //Events
    public void REC_ScrollRectChangeToIndex(int index)
    {
        // The index argument is not used; the refresh reads rect.tarIndex.
        UpdateButtons();
    }

    //Button Taps
    public void NextButtonTapped()
    {
        // The move happens first so that the refresh reads the new target index.
        rect.MoveNext();
        UpdateButtons();
    }

    public void PreviousButtonTapped()
    {
        rect.MovePrevious();
        UpdateButtons();
    }

    public void RestoreButtonTapped()
    {
        // Only the no-ads product is checked against the store's purchase record; coin packs are
        // not restored.
        if (SA_Singleton<UM_InAppPurchaseManager>.instance.IsProductPurchased("noads"))
        {
            PlayerPrefs.SetInt(TGLogicManager.USER_NOADS_UNLOCKED, 1);
            UpdateNoadsState();

            ROWindowsHelper.getInstance().PopConfirmWindowBuyDone(Lean.LeanLocalization.GetTranslationText("PURCHASE SUCCESS!"), "Restore Completed!", false, (bool done)=>{});

        }
        else
        {
            ROWindowsHelper.getInstance().PopConfirmWindow(string.Empty, Lean.LeanLocalization.GetTranslationText("Nothing to be restore."), false, null, 50);
        }

    }

    public void UpdateButtons()
    {
        // rect.tarIndex must be a valid index into charInfos.
        titleText.text = Lean.LeanLocalization.GetTranslationText(TGLogicManager.Instance.charInfos[rect.tarIndex]._name);

        //Previous Button
        if (rect.tarIndex == 0)
            previousButton.gameObject.SetActive(false);
        else
            previousButton.gameObject.SetActive(true);

        // With a single character, both the previous and next buttons end up hidden.
        if (rect.tarIndex == TGLogicManager.Instance.charInfos.Count - 1)
            nextButton.gameObject.SetActive(false);
        else
            nextButton.gameObject.SetActive(true);

        bool unlocked = false;
        // The key is the prefix with the index appended; index 3, for example, reads prefix + "3".
        // Index 0 counts as unlocked whatever its flag says.
        if ((PlayerPrefs.GetInt(TGLogicManager.USER_UNLOCK_CHARACTER_AT_INDEX + rect.tarIndex, 0) == 1) || (rect.tarIndex == 0))
        {
            unlocked = true;
        }

        // Resets the button to interactable with its price icon shown, because each branch below
        // only turns things off.
        buyCharButton.interactable = true;
        buyCharButton.transform.FindChild("img").gameObject.SetActive(true);

        // The selected case is checked before the unlocked case, so a selected character shows a
        // disabled SELECTED button.
        if (rect.tarIndex == PlayerPrefs.GetInt(TGLogicManager.USER_SELECTED_CHARACTER_INDEX, 0))
        {
            buyText.text = Lean.LeanLocalization.GetTranslationText("SELECTED");
            buyCharButton.interactable = false;
            buyCharButton.transform.FindChild("img").gameObject.SetActive(false);
            // The label widens from 333 to 455 when the img child is hidden, so it fills the space
            // the icon used.
            buyText.GetComponent<RectTransform>().sizeDelta = new Vector2(455, 151);
        }
        else if (unlocked)
        {
            buyText.text = Lean.LeanLocalization.GetTranslationText("SELECT");
            buyCharButton.transform.FindChild("img").gameObject.SetActive(false);
            buyText.GetComponent<RectTransform>().sizeDelta = new Vector2(455, 151);
        }
        else
        {
            buyText.GetComponent<RectTransform>().sizeDelta = new Vector2(333, 151);
            buyText.text = TGLogicManager.Instance.charInfos[rect.tarIndex]._cost + string.Empty;
        }
        
        // Each refresh also asks the controller to update the displayed character.
        TGGameController.GetInstance().UpdateCharacter();
    }

    public void BuyButtonTapped()
    {
        bool unlocked = false;

        if ((PlayerPrefs.GetInt(TGLogicManager.USER_UNLOCK_CHARACTER_AT_INDEX + rect.tarIndex, 0) == 1))
        {
            unlocked = true;
        }

        // The cost is read before the unlocked check, but it is used only when buying.
        int cost = TGLogicManager.Instance.charInfos[rect.tarIndex]._cost;
        int currentCoins = PlayerPrefs.GetInt(TGLogicManager.USER_COINS, 0);
        
        if (unlocked)
        {
            PlayerPrefs.SetInt(TGLogicManager.USER_SELECTED_CHARACTER_INDEX, rect.tarIndex);
            UpdateButtons();
        }
        else
        {
            // For example, 250 coins with a cost of 200 stores 50, selects the index and marks it
            // unlocked.
            if (currentCoins >= cost)
            {
                PlayerPrefs.SetInt(TGLogicManager.USER_COINS, currentCoins - cost);
                PlayerPrefs.SetInt(TGLogicManager.USER_SELECTED_CHARACTER_INDEX, rect.tarIndex);
                PlayerPrefs.SetInt(TGLogicManager.USER_UNLOCK_CHARACTER_AT_INDEX + rect.tarIndex, 1);

                // Observers registered under this name, such as the coins panel, redraw the total.
                NotificationCenter.DefaultCenter.PostNotification(this, "coinsChanged");
                
                // Fades the bought page's image to opaque white over 0.3 s and gives it a punch
                // scale. This uses the child at the same index in the controller's shop scroll
                // content.
                TGGameController.GetInstance().shopScrollRect.scroll.content.GetChild(rect.tarIndex).GetComponent<Image>().DOColor(new Color(1, 1, 1, 1), 0.3f);
                TGGameController.GetInstance().shopScrollRect.scroll.content.GetChild(rect.tarIndex).DOPunchScale(new Vector3(1.2f, 1.2f, 1), 0.6f, 10, 1);

                UpdateButtons();
                ROHelper.PlayClipAtPoint(TGGameController.GetInstance().cam.buyDoneClip, transform.position, 0.3f);


                // The firework becomes a child of this layer at a fixed local offset, and a
                // DOTween sequence destroys it after one second.
                Transform fire = Instantiate(fireworkPrefab);
                fire.parent = transform;
                fire.localPosition = new Vector3(11f, 220f, 0);

                Sequence s = DOTween.Sequence();
                s.AppendInterval(1f);
                s.AppendCallback(()=>{
                    Destroy(fire.gameObject);
                });

            }
            else
            {
                // If the player confirms, the coins shop opens over a black layer.
                ROWindowsHelper.getInstance().PopConfirmWindowNoCoins(string.Empty, Lean.LeanLocalization.GetTranslationText("COINS_NOT_ENOUGH"), true, (bool s)=>{
                    if(s)
                    {
                        TGGameController.GetInstance().windowsHelper.ShowMenuAndLayBlackLayerNoAnimation(TGGameController.GetInstance().coinsShop, 80);
                    }
                });
            }
        }
    }

    public void BuyNoadsTapped()
    {
        // In the editor, no-ads is granted directly and no store call is made.
        if (Application.isEditor)
        {
            string done = Lean.LeanLocalization.GetTranslationText("NOADS_UNLOCK_WORD");
            PlayerPrefs.SetInt(TGLogicManager.USER_NOADS_UNLOCKED, 1);
            UpdateNoadsState();

            ROWindowsHelper.getInstance().PopConfirmWindowBuyDone(Lean.LeanLocalization.GetTranslationText("PURCHASE SUCCESS!"), done, false, (bool s) => { });
        }
        else
        {
            isRestoring = false;
            loading = ROWindowsHelper.getInstance().PopLoadingWindow(string.Empty);
            // The callback is a static assignment, so whichever layer tapped last receives the
            // result.
            UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction = OnPurchaseFlowFinishedAction;
            SA_Singleton<UM_InAppPurchaseManager>.instance.Purchase("noads");
        }

        
        
    }


    /// <summary>
    /// The loading window is closed first, then the product id decides the message, the reward and
    /// the analytics payment event.
    /// </summary>
    void OnPurchaseFlowFinishedAction(UM_PurchaseResult result) {
       
        if (loading != null)
        {
            ROWindowsHelper.getInstance().DismissMenuAndLayBlackLayerNoAnimation(loading, false);
            loading = null;
        }

        if(result.isSuccess)
        {
            string message = string.Empty;
            bool b = true;
            if (result.product.id == "noads") {
                message = Lean.LeanLocalization.GetTranslationText("NOADS_UNLOCK_WORD");
                PlayerPrefs.SetInt(TGLogicManager.USER_NOADS_UNLOCKED, 1);
                UpdateNoadsState();


                Umeng.GA.Pay (1.99, Umeng.GA.PaySource.AppStore, "noads", 1, 2500);
			} else if (result.product.id == "coin1") {
				message = Lean.LeanLocalization.GetTranslationText("BUY_1_WORD");
				TGGameController.GetInstance().AddCoin(100);
                // The coins themselves are added through the controller's AddCoin.
                NotificationCenter.DefaultCenter.PostNotification(this, "CoinsChanged");

                Umeng.GA.Pay(0.99, Umeng.GA.PaySource.AppStore, "100 coins", 1, 100);
            } else if (result.product.id == "coin2") {
				message = Lean.LeanLocalization.GetTranslationText("BUY_2_WORD");
				TGGameController.GetInstance().AddCoin(1500);
                NotificationCenter.DefaultCenter.PostNotification(this, "CoinsChanged");

                Umeng.GA.Pay (2.99, Umeng.GA.PaySource.AppStore, "1500 coins", 1, 1500);
			}

            // Every success path uses the same popup with the message chosen above, unless a
            // restore is running.
            if (!isRestoring)
            {
                if (b)
                {
                    ROWindowsHelper.getInstance().PopConfirmWindowBuyDone(Lean.LeanLocalization.GetTranslationText("PURCHASE SUCCESS!"), message, false, (bool done) => { });
                }
                else
                {
                    ROWindowsHelper.getInstance().PopConfirmWindowBuyDone(Lean.LeanLocalization.GetTranslationText("PURCHASE SUCCESS!"), message, false, null);
                }

                
            }
            //try the call UniRate to rate
            UniRate.Instance.LogEvent(true);

            Debug.Log("Product " + result.product.id + " purchase Success");
				
        }
        else
        {
            // A failure grants nothing, and it shows a popup only when no restore is running.
            if (!isRestoring)
            {
                Debug.Log("Product " + result.product.id + " purchase Failed");
                ROWindowsHelper.getInstance().PopConfirmWindow(string.Empty, Lean.LeanLocalization.GetTranslationText("BUY_FAILED"), false, null, 100);
            }
        }
    }

    /// <summary>
    /// A label is filled only when the store returns its product, so text for unknown products is
    /// left as authored.
    /// </summary>
    public void UpdateBuyOthersPrices()
    {
        UM_InAppProduct p1 = SA_Singleton<UM_InAppPurchaseManager>.instance.GetProductById("coin1");
        if (p1 != null)
        {
            coin1Text.text = 100 + " " + Lean.LeanLocalization.GetTranslationText("COINS");
            coin1PriceText.text = string.Empty + p1.LocalizedPrice;
        }

        
        UM_InAppProduct p2 = SA_Singleton<UM_InAppPurchaseManager>.instance.GetProductById("coin2");
        if (p2 != null)
        {
            coin2Text.text = 1500 + " " + Lean.LeanLocalization.GetTranslationText("COINS");
            coin2PriceText.text = string.Empty + p2.LocalizedPrice;
        }

        // A Unity object tests false when it is unassigned, so layouts without the no-ads entry
        // skip this block.
        if (noadsText)
        {
            UM_InAppProduct p3 = SA_Singleton<UM_InAppPurchaseManager>.instance.GetProductById("noads");
            if (p3 != null)
            {
                noadsText.text = Lean.LeanLocalization.GetTranslationText("NO ADS");
                noadsPriceText.text = string.Empty + p3.LocalizedPrice;
            }
        }
    }

	public void Coins1ButtonTapped()
	{
		isRestoring = false;

		// In the editor, 100 coins are granted directly without a store call.
		if(Application.isEditor)
		{        
			TGGameController.GetInstance().AddCoin (100);

			
			ROWindowsHelper.getInstance().PopConfirmWindowBuyDone(Lean.LeanLocalization.GetTranslationText("PURCHASE SUCCESS!"), Lean.LeanLocalization.GetTranslationText("BUY_1_WORD"), false, (bool done) => { });
		}
		else
		{
			loading = ROWindowsHelper.getInstance().PopLoadingWindow(string.Empty);
			UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction = OnPurchaseFlowFinishedAction;
			SA_Singleton<UM_InAppPurchaseManager>.instance.Purchase("coin1");
		}
	}

	/// <summary>
	/// Unlike the other purchase handlers, this one has no editor branch and always goes through
	/// the store.
	/// </summary>
	public void Coins2ButtonTapped()
	{
		isRestoring = false;
		loading = ROWindowsHelper.getInstance().PopLoadingWindow(string.Empty);
		UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction = OnPurchaseFlowFinishedAction;
		SA_Singleton<UM_InAppPurchaseManager>.instance.Purchase("coin2");
	}

    public void UpdateNoadsState()
    {
        // The panel toggles run only if the done marker is assigned; the no-ads and restore
        // transforms must then be assigned too.
        if (noadsDoneTransform)
        {
            if (PlayerPrefs.GetInt(TGLogicManager.USER_NOADS_UNLOCKED, 0) == 1)
            {
                noadsDoneTransform.gameObject.SetActive(true);
                noadsTransform.gameObject.SetActive(false);
                restoreTransform.gameObject.SetActive(false);
            }
            else
            {
                noadsDoneTransform.gameObject.SetActive(false);
                noadsTransform.gameObject.SetActive(true);
                restoreTransform.gameObject.SetActive(true);
            }
        }

        //try to hide the banners
        if (PlayerPrefs.GetInt(TGLogicManager.USER_NOADS_UNLOCKED, 0) == 1)
        {
            // The banner is hidden whenever the flag is set, whether or not the panel exists.
            Heyzap.HZBannerAd.Hide();
        }
    }

    public void CloseSelf()
    {
        // Closes the shop through the controller's windows helper, with no animation.
        TGGameController.GetInstance().windowsHelper.DismissMenuAndLayBlackLayerNoAnimation(transform, false);
    }
}
