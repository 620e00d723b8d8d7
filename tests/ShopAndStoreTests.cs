// The character shop, the coins shop's in-app purchases, the reward video and interstitial ads.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopAndStoreTests
{
    /// <summary>
    /// The character shop and the coins shop each use a TGShopLayer component and are reached
    /// through different game objects.
    /// </summary>
    static TGShopLayer Shop { get { return Play.Game.shopLayer.GetComponent<TGShopLayer>(); } }

    static TGShopLayer CoinsShop { get { return Play.Game.coinsShop.GetComponent<TGShopLayer>(); } }

    static void OpenShop()
    {
        Play.Tap("TGGameController.ShopButtonTapped");
        Play.Wait(0.3f);
    }

    static void Next()
    {
        Play.Tap("TGShopLayer.NextButtonTapped");
        Play.Wait(0.5f);
    }

    /// <summary>The coins shop, as a player reaches it: a locked character without coins, then OK.</summary>
    static void OpenCoinsShop()
    {
        OpenShop();
        Next();
        Play.Tap("TGShopLayer.BuyButtonTapped");
        Play.Tap("ROConfirmController.OKButtonTapped");
        Play.Wait(0.3f);
        Assert.True(Play.Game.coinsShop.gameObject.activeSelf);
    }

    [Fact]
    public void ShopBuysALockedCharacterWithCoinsAndThePlayerWearsIt()
    {
        TGGameController game = Play.Start();
        // Wolf costs 50, so 60 coins leave 10 after the purchase.
        PlayerPrefs.SetInt(TGLogicManager.USER_COINS, 60);
        OpenShop();
        Transform content = game.shopScrollRect.scroll.content;
        Assert.Equal(6, content.childCount);
        Assert.Equal("Fox SELECTED", Shop.titleText.text + " " + Shop.buyText.text);
        // Locked characters are drawn in black. After buying, the red channel reads 1 once the 0.5
        // s wait is over.
        Assert.Equal(new Color(0, 0, 0, 1), content.GetChild(1).GetComponent<Image>().color);
        Next();
        Assert.Equal(1, game.shopScrollRect.tarIndex);
        Assert.Equal("Wolf 50", Shop.titleText.text + " " + Shop.buyText.text);
        Play.Tap("TGShopLayer.BuyButtonTapped");
        Assert.Equal(10, Play.Coins);
        Assert.Equal("SELECTED", Shop.buyText.text);
        Assert.Equal(1, PlayerPrefs.GetInt(TGLogicManager.USER_SELECTED_CHARACTER_INDEX));
        Play.Wait(0.5f);
        Assert.Equal(1f, content.GetChild(1).GetComponent<Image>().color.r);
        Play.Tap("TGGameController.ShopCloseButtonTapped");
        Play.Wait(0.4f);
        Assert.False(game.shopLayer.gameObject.activeSelf);
        Assert.Equal("character_1_back", game.player.body.sprite.name);
        // The reopened shop starts at the selected character, Wolf, and still lists 6 entries.
        OpenShop();
        Assert.Equal(6, content.childCount);
        Assert.Equal("Wolf", Shop.titleText.text);
        // The title already reads Bear after 0.05 s, and a second Next lands on index 3.
        Play.Tap("TGShopLayer.NextButtonTapped");
        Play.Wait(0.05f);
        Assert.Equal("Bear", Shop.titleText.text);
        Play.Tap("TGShopLayer.NextButtonTapped");
        Play.Wait(0.5f);
        Assert.Equal(3, game.shopScrollRect.tarIndex);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ShopSelectsUnlockedCharactersAndSendsToTheCoinsShopWithoutCoins()
    {
        TGGameController game = Play.Start();
        // Unlock flags are keyed by the prefix plus the character index, so this unlocks index 2,
        // Bear.
        PlayerPrefs.SetInt(TGLogicManager.USER_UNLOCK_CHARACTER_AT_INDEX + 2, 1);
        OpenShop();
        Next();
        Next();
        // An unlocked character that is not selected shows SELECT, and tapping it selects it with
        // no cost.
        Assert.Equal("Bear SELECT", Shop.titleText.text + " " + Shop.buyText.text);
        Play.Tap("TGShopLayer.BuyButtonTapped");
        Assert.Equal(2, PlayerPrefs.GetInt(TGLogicManager.USER_SELECTED_CHARACTER_INDEX));
        Assert.Equal("character_2_back", game.player.body.sprite.name);
        Play.Tap("TGShopLayer.PreviousButtonTapped");
        Play.Wait(0.5f);
        Assert.Equal("Wolf 50", Shop.titleText.text + " " + Shop.buyText.text);
        Play.Tap("TGShopLayer.BuyButtonTapped");
        Assert.Equal(new[] { "noCoinsWindow: |Not enough coins. Get more coins?" }, Play.Windows());
        Play.Tap("ROConfirmController.CancelButtonTapped");
        Play.Wait(0.1f);
        Assert.Empty(Play.Windows());
        Assert.False(game.coinsShop.gameObject.activeSelf);
        // Cancel leaves Wolf locked and Bear still selected. Only OK on a second attempt opens the
        // coins shop.
        Assert.Equal(0, PlayerPrefs.GetInt(TGLogicManager.USER_UNLOCK_CHARACTER_AT_INDEX + 1));
        Assert.Equal(2, PlayerPrefs.GetInt(TGLogicManager.USER_SELECTED_CHARACTER_INDEX));
        Play.Tap("TGShopLayer.BuyButtonTapped");
        Play.Tap("ROConfirmController.OKButtonTapped");
        Assert.True(game.coinsShop.gameObject.activeSelf);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void InAppPurchasesAnswerUnpaidAndShowNoPricesTheStoreDoesNotList()
    {
        TGGameController game = Play.Start();
        OpenCoinsShop();
        // The store lists no products here, so all three price labels stay empty.
        Assert.Equal("", CoinsShop.coin1PriceText.text + CoinsShop.coin2PriceText.text + CoinsShop.noadsPriceText.text);
        foreach (string buy in new[] { "Coins1ButtonTapped", "Coins2ButtonTapped", "BuyNoadsTapped" })
        {
            Play.Tap("TGShopLayer." + buy);
            Play.Wait(0.1f);
            // Each buy ends in a single failure window with no loading window left open, and no
            // coins or no-ads flag are granted.
            Assert.Equal(new[] { "confirmWindow: |Purchase failed." }, Play.Windows());
            Assert.Equal(0, Play.Count("loadingWindow(Clone)"));
            Play.Tap("ROConfirmController.OKButtonTapped");
            Play.Wait(0.1f);
        }
        Assert.Equal(0, Play.Coins);
        Assert.Equal(0, PlayerPrefs.GetInt(TGLogicManager.USER_NOADS_UNLOCKED));
        Play.Tap("TGShopLayer.RestoreButtonTapped");
        Assert.Equal(new[] { "confirmWindow: |Nothing to be restored." }, Play.Windows());
        // A restore with nothing purchased leaves the no-ads row visible.
        Assert.True(CoinsShop.noadsTransform.gameObject.activeSelf);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void RestoreGivesNoAdsOnlyForAPurchaseTheStoreKnows()
    {
        TGGameController game = Play.Start();
        OpenCoinsShop();
        // This marks the no-ads purchase as known to the store, so the restore finds it.
        SA_Singleton<UM_InAppPurchaseManager>.instance.MarkPurchased("noads");
        Play.Tap("TGShopLayer.RestoreButtonTapped");
        Assert.Equal(new[] { "buyDoneWindow: PURCHASE SUCCESS!|Restore Completed!" }, Play.Windows());
        Assert.Equal(1, PlayerPrefs.GetInt(TGLogicManager.USER_NOADS_UNLOCKED));
        Assert.True(CoinsShop.noadsDoneTransform.gameObject.activeSelf);
        // After the restore the done row replaces the no-ads and restore rows, and the ad banner
        // is hidden.
        Assert.False(CoinsShop.noadsTransform.gameObject.activeSelf || CoinsShop.restoreTransform.gameObject.activeSelf);
        Assert.Contains("[ad] banner hidden", EngineHost.Lines);
        Play.Tap("ROConfirmController.OKButtonTapped");
        // Owning no-ads does not make the coins purchase succeed.
        Play.Tap("TGShopLayer.Coins2ButtonTapped");
        Assert.Equal(0, Play.Coins);
        Assert.Contains("confirmWindow: |Purchase failed.", Play.Windows());
    }

    [Fact]
    public void EveryFifthStartOffersFifteenCoinsForARewardVideo()
    {
        Play.Start();
        // The start and the next three replays make four starts with no offer, so the fifth start,
        // on the replay below, is the first that offers coins.
        for (int i = 0; i < 3; i++)
        {
            Play.Replay();
            Assert.False(Play.Game.getCoinsButton.gameObject.activeSelf);
        }
        TGGameController game = Play.Replay();
        Assert.True(game.getCoinsButton.gameObject.activeSelf);
        Assert.Equal("GET 15 COINS", Play.Text(game.getCoinsButton.transform, "Text"));
        // Watching the video to the end adds 15 coins, shows the congrats window and hides the
        // button.
        Play.Tap("TGGameController.GetCoinsButtonTapped");
        Assert.Equal(15, Play.Coins);
        Assert.Equal(new[] { "buyDoneWindow: CONGRATS!|WOW! You get 15 coins!" }, Play.Windows());
        Assert.False(game.getCoinsButton.gameObject.activeSelf);
        Assert.Equal("15", Play.Text(game.homeLayer, "coinsPanel/Text"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void RewardVideoPaysOnlyWhenWatchedAndIsNotOfferedWithNoAds()
    {
        Play.Start();
        // Setting the counter to 4 makes the next replay count as a fifth start, so the button
        // appears.
        TGLogicManager.Instance.getCoinsButtonRequestTimes = 4;
        // An incomplete video pays nothing and shows a notice instead.
        Heyzap.HZIncentivizedAd.Incomplete = true;
        TGGameController game = Play.Replay();
        Assert.True(game.getCoinsButton.gameObject.activeSelf);
        Play.Tap("TGGameController.GetCoinsButtonTapped");
        Assert.Equal(0, Play.Coins);
        Assert.Equal(new[] { "confirmWindow: |The video was not watched to the end." }, Play.Windows());
        // At 9 the next replay is a tenth start, which would offer coins, but no-ads hides the
        // button.
        TGLogicManager.Instance.getCoinsButtonRequestTimes = 9;
        PlayerPrefs.SetInt(TGLogicManager.USER_NOADS_UNLOCKED, 1);
        game = Play.Replay();
        Assert.False(game.getCoinsButton.gameObject.activeSelf);
    }

    [Fact]
    public void EveryThirdReplayShowsAnInterstitialButNeverOnceNoAdsIsBought()
    {
        Play.Start();
        // The interstitial show count is recorded after each of three replays, so only the third
        // replay shows an ad.
        int[] shown = Enumerable.Range(0, 3).Select(i => { Play.Replay(); return Heyzap.HZInterstitialAd.ShowCount; }).ToArray();
        Assert.Equal(new[] { 0, 0, 1 }, shown);
        PlayerPrefs.SetInt(TGLogicManager.USER_NOADS_UNLOCKED, 1);
        // Four more replays include the sixth, which would show an ad, but with no-ads bought the
        // count stays at 1.
        for (int i = 0; i < 4; i++)
        {
            Play.Replay();
        }
        Assert.Equal(1, Heyzap.HZInterstitialAd.ShowCount);
        Assert.Empty(EngineHost.Errors);
    }
}
