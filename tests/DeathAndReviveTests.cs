// Deaths (empty bar, off the road), the revive menu, its price, video revive and the best score.
using UnityEngine;
using Xunit;

public class DeathAndReviveTests
{
    /// <summary>
    /// The revive price as the buy button's label shows it, a string such as "2".
    /// </summary>
    static string Price { get { return Play.Text(Play.Game.replayMenu, "buyButton/Text"); } }

    static bool VideoOffered { get { return Play.Game.replayMenu.Find("watchVideoButton").gameObject.activeSelf; } }

    /// <summary>Hops on until the road goes only one way, then hops the other way, off the road.</summary>
    static void HopOffTheRoad()
    {
        // Right hops +x and left hops +y; the loop stops once one of the two cells ahead has no
        // tile.
        while (Play.HasTile(Play.At + Play.X) && Play.HasTile(Play.At + Play.Y))
        {
            Play.Hop();
            Play.Wait(0.2f);
        }
        // With a tile at +x the +y cell is empty, so left is tapped; with neither, right lands on
        // an empty +x cell.
        Play.Tap(Play.HasTile(Play.At + Play.X) ? "TGGameController.LeftButtonTapped" : "TGGameController.RightButtonTapped");
    }

    [Fact]
    public void EmptyBarKillsWithAGraveThenTheReviveMenuCountsDown()
    {
        TGGameController game = Play.Start();
        // Eight hops 0.3 s apart and 2 s idle drain the bar to 0; Energy reads targetCurrentValue
        // by reflection.
        Play.Run(8, 0.3f);
        Play.Wait(2f);
        Assert.Equal(0f, Play.Energy);
        Assert.False(game.player.canMove);
        Assert.False(game.isGaming);
        Assert.Equal("hpOutGrave(Clone)", game.lastGrave.name);
        // The grave comes before the menu, which shows within 1.2 s at 3 with a first price of 2,
        // then steps to 2 and 1 across the next two waits.
        Assert.False(game.replayMenu.gameObject.activeSelf);
        Play.Wait(1.2f);
        Assert.True(game.replayMenu.gameObject.activeSelf);
        Assert.Equal("3", Play.Text(game.replayMenu, "countDown"));
        Assert.Equal("2", Price);
        Play.Wait(1.4f);
        Assert.Equal("2", Play.Text(game.replayMenu, "countDown"));
        Play.Wait(1.3f);
        Assert.Equal("1", Play.Text(game.replayMenu, "countDown"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void HoppingOffTheRoadFallsToAGraveAndTheReviveMenu()
    {
        TGGameController game = Play.Start();
        HopOffTheRoad();
        Assert.False(game.player.canMove);
        Assert.False(Play.HasTile(Play.At));
        Vector3 off = Play.At;
        Play.Wait(0.3f);
        // 0.3 s in, the player still stands over the empty cell, sinking below height 1; later it
        // is below -3 with a moveOutGrave, not an empty bar's hpOutGrave.
        Assert.Equal(off.x, game.player.isoObject.Position.x, 2);
        Assert.Equal(off.y, game.player.isoObject.Position.y, 2);
        Assert.True(game.player.isoObject.Position.z < 1);
        Play.Wait(2.2f);
        Assert.Equal("moveOutGrave(Clone)", game.lastGrave.name);
        Assert.True(game.player.isoObject.Position.z < -3);
        Play.Wait(1.2f);
        Assert.False(game.isGaming);
        Assert.True(game.replayMenu.gameObject.activeSelf);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void PayingCoinsOnTheReviveMenuCountsDownAndRevives()
    {
        TGGameController game = Play.Start();
        PlayerPrefs.SetInt(TGLogicManager.USER_COINS, 10);
        Play.DieOfHunger();
        Play.Tap("TGGameController.RelifeMenuTappedBuyAndGo");
        // 10 coins less the first price of 2 leaves 8; one countDown object then runs and is gone
        // 3 s after control returns.
        Assert.Equal(8, Play.Coins);
        Play.Wait(1f);
        Assert.False(game.replayMenu.gameObject.activeSelf);
        Assert.Equal(1, Play.Count("countDown(Clone)"));
        Play.AwaitControl();
        Assert.Equal(1f, game.player.isoObject.Position.z, 2);
        Play.Wait(3f);
        Assert.Equal(0, Play.Count("countDown(Clone)"));
        Assert.True(game.player.canMove);
        Assert.True(Play.HasTile(Play.At));
        Assert.True(game.musicSource.isPlaying);
        Play.Hop();
        Play.Wait(0.3f);
        Assert.True(game.isGaming);
        Assert.InRange(Play.Energy, 40f, 50f);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void RevivePriceDoublesAndTooFewCoinsOpenTheCoinsShop()
    {
        TGGameController game = Play.Start();
        PlayerPrefs.SetInt(TGLogicManager.USER_COINS, 5);
        Play.DieOfHunger();
        Assert.Equal("2", Price);
        Play.Tap("TGGameController.RelifeMenuTappedBuyAndGo");
        // 5 - 2 = 3 coins; the 4 s wait ends the first revive before the second death.
        Assert.Equal(3, Play.Coins);
        Play.Wait(4f);
        Play.DieOfHunger();
        Assert.Equal("4", Price);
        Play.Tap("TGGameController.RelifeMenuTappedBuyAndGo");
        // The second price, 4, is over the 3 coins held: nothing is taken, and the no-coins
        // window's OK opens the coins shop.
        Assert.Equal(3, Play.Coins);
        Assert.Equal(new[] { "noCoinsWindow: |Not enough coins. Get more coins?" }, Play.Windows());
        Play.Tap("ROConfirmController.OKButtonTapped");
        Play.Wait(0.1f);
        Assert.Empty(Play.Windows());
        Assert.True(game.coinsShop.gameObject.activeSelf);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void VideoReviveIsOfferedUntilOneIsWatchedToTheEnd()
    {
        TGGameController game = Play.Start();
        Heyzap.HZIncentivizedAd.Incomplete = true;
        Play.DieOfHunger();
        Assert.True(VideoOffered);
        Play.Tap("TGGameController.RelifeMenuTappedVideoAndGo");
        Play.Wait(4f);
        Assert.True(game.player.canMove);
        Play.DieOfHunger();
        Assert.True(VideoOffered);
        Assert.Equal("4", Price);
        Heyzap.HZIncentivizedAd.Incomplete = false;
        Play.Tap("TGGameController.RelifeMenuTappedVideoAndGo");
        Play.Wait(4f);
        Assert.True(game.player.canMove);
        Assert.Equal(2, Heyzap.HZIncentivizedAd.ShowCount);
        Assert.True(game.hasShownVideo);
        Play.DieOfHunger();
        // After a finished video hasShownVideo is set and video is no longer offered.
        Assert.False(VideoOffered);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void FallingOffTheRoadRevivesOnTheTileJumpedFromOrTheNearestOneAhead()
    {
        foreach (int seed in new[] { 1, 2 })
        {
            TGGameController game = Play.Start(seed);
            HopOffTheRoad();
            Vector3 from = Play.Flat(game.player.targetAvailabePos), off = Play.At;
            Play.Wait(3.5f);
            // 3.5 s after the fall seed 1 still has the jumped-from tile and seed 2 has lost it,
            // covering both revive cases.
            Assert.Equal(seed == 1, Play.HasTile(from));
            Play.Tap("TGGameController.RelifeMenuTappedVideoAndGo");
            Play.Wait(4f);
            Assert.True(game.player.canMove);
            Assert.True(Play.HasTile(Play.At));
            Assert.Equal(1f, game.player.isoObject.Position.z, 2);
            // Seed 2 revives ahead of off in x and y, at most 2 steps past it: off (25,24) allows
            // cells up to x + y = 51.
            Assert.True(seed == 1 ? Play.At == from : Play.At.x >= off.x && Play.At.y >= off.y && Play.At.x + Play.At.y - off.x - off.y <= 2);
            Play.Hop();
            Play.Wait(0.3f);
            Assert.True(game.isGaming);
            Assert.Empty(EngineHost.Errors);
        }
    }

    [Fact]
    public void RunningOutTheMenuEndsTheRunKeepingOrBeatingTheBest()
    {
        TGGameController game = Play.Start();
        // Reaching the first monster's cell gives the run its one point.
        Assert.True(Play.HopTo(Play.Cell(game.monsters[0])));
        Play.DieOfHunger();
        Assert.Equal("1", game.scoreText.text);
        game = Play.AwaitReload();
        // After the reload the best of 1 is stored, shown as new and submitted once; a second run
        // of 0 keeps it and submits nothing.
        Assert.Equal(1, PlayerPrefs.GetInt(TGLogicManager.USER_BEST));
        Assert.Equal("BEST 1", game.homeScoreHintText.text + " " + game.homeScoreText.text);
        Assert.True(game.scoreNewLabel.gameObject.activeSelf);
        Assert.Equal(new long[] { 1 }, SA_Singleton<UM_GameServiceManager>.instance.GetSubmittedScores("best"));
        Play.DieOfHunger();
        game = Play.AwaitReload();
        Assert.Equal(1, PlayerPrefs.GetInt(TGLogicManager.USER_BEST));
        Assert.Equal("SCORE 0, BEST 1", game.homeScoreHintText.text + " " + game.homeScoreText.text + ", " + game.homeTopText.text);
        Assert.False(game.scoreNewLabel.gameObject.activeSelf);
        Assert.Single(SA_Singleton<UM_GameServiceManager>.instance.GetSubmittedScores("best"));
        Assert.Empty(EngineHost.Errors);
    }
}
