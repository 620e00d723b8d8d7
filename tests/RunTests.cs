// The run itself: scene start, hopping, monsters, coins, the energy bar and fever.
using System.Linq;
using UnityEngine;
using Xunit;

public class RunTests
{
    /// <summary>
    /// Uses the scene set up by Play.Start(5) and checks the state before any tap: the theme, the
    /// home screen, the audio levels, the player's start cell, one monster ahead, the draw order
    /// and the drifting clouds.
    /// </summary>
    [Fact]
    public void SceneStartSetsUpHomeThemeRoadMonsterAndCamera()
    {
        TGGameController game = Play.Start(5);
        // Each road sprite name and the background name end in "_" plus the map's object type, so
        // the test builds that suffix once and checks it against the background and every tile.
        string theme = "_" + game.map.currentObjectType;
        Assert.NotEqual("_original", theme);
        Assert.Equal("bg" + theme, game.bgImage.sprite.name);
        Assert.All(game.map.GetComponentsInChildren<TGTile>(), t => Assert.EndsWith(theme, t.transform.Find("road").GetComponent<SpriteRenderer>().sprite.name));
        Assert.Equal("BEST 0", game.homeScoreHintText.text + " " + game.homeScoreText.text);
        Assert.Equal("0", Play.Text(game.homeLayer, "coinsPanel/Text"));
        Assert.Equal(2f, AudioListener.volume);
        Assert.Equal(0.4f, game.musicSource.volume);
        Assert.Equal("character_0_back", game.player.body.sprite.name);
        Assert.NotNull(GameObject.Find("UI/HomeLayer/logoscene/logo_en(Clone)"));
        Assert.False(game.blackLayer.gameObject.activeSelf);
        Assert.False(game.getCoinsButton.gameObject.activeSelf);
        // Play.At is the player's cell and starts at (20,20,0), so x+y starts at 40.
        Assert.Equal(new Vector3(20, 20, 0), Play.At);
        Assert.True(game.map.GetAllCanReachTilesFromMap().Count >= 100);
        TGMonster monster = Assert.Single(game.monsters);
        Vector3 m = Play.Cell(monster);
        // The monster's x+y minus 40 is how many diagonal steps it sits ahead of the player. For
        // example, a monster at (23,25) gives 48 − 40 = 8, which is within 6..9.
        Assert.InRange(m.x + m.y - 40, 6, 9);
        Assert.True(Play.HasTile(m));
        Assert.True(Vector2.Distance(game.cam.transform.position, game.player.transform.position) < 0.5f);
        // Each tile's sorting order must equal its iso depth, and the coin's order is one higher,
        // so the coin draws over the tile it sits on.
        Assert.All(game.map.GetComponentsInChildren<TGTile>(), t => Assert.Equal(t.GetComponent<IsoObject>().Depth, t.spriteRenderer.sortingOrder));
        TGCoin coin = game.map.GetComponentInChildren<TGCoin>();
        Assert.Equal(coin.followIso.Depth + 1, coin.GetComponent<SpriteRenderer>().sortingOrder);
        Transform cloud = game.smokesTransform.GetChild(0);
        Vector3 drift = cloud.position;
        Play.Wait(0.5f);
        // Over half a second the first cloud moves toward both +x and +y.
        Assert.True(cloud.position.x > drift.x && cloud.position.y > drift.y);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void FirstHopStartsTheRunAndHopsGoUpOrRight()
    {
        TGGameController game = Play.Start();
        Assert.True(Play.HasTile(Play.At + Play.X) && Play.HasTile(Play.At + Play.Y));
        Play.Tap("TGGameController.LeftButtonTapped");
        // Left moves the player from (20,20) to (20,21), which is +Y. The last two tests depend on
        // this direction.
        Assert.Equal(new Vector3(20, 21, 0), Play.At);
        Play.Wait(0.4f);
        Assert.True(game.isGaming);
        // After 0.4 s the player's rounded iso position has z = 1, one level above the start
        // cell's z of 0.
        Assert.Equal(new Vector3(20, 21, 1), TGUtility.IntlizeVector(game.player.isoObject.Position));
        Assert.False(game.homeLayer.gameObject.activeSelf);
        Assert.True(game.inGameUILayer.gameObject.activeSelf);
        Assert.True(game.tutLayer.gameObject.activeSelf);
        // The tutorial layer opens on the first hop and must be tapped away before the later hops
        // count normally.
        Play.Tap("TGGameController.TutLayerTapped");
        Play.Wait(0.4f);
        Assert.False(game.tutLayer.gameObject.activeSelf);
        float before = Play.Energy;
        Play.Hop();
        // At score 0 each hop adds 5 to the bar. The stepCount of 2 counts both the tap and this
        // hop.
        Assert.Equal(before + 5, Play.Energy, 2);
        Assert.Equal(2, Play.Get<int>(game, "stepCount"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void MonsterAheadIsEatenForAScoreWhenTheIconArrives()
    {
        TGGameController game = Play.Start();
        TGMonster monster = game.monsters[0];
        Assert.Equal(1, monster.mIndex);
        Assert.StartsWith("mr_lemon_duck", monster.body.sprite.name);
        Assert.Equal(0.7f, monster.targetMoveDuration);
        // The first monster is tier 1 with a 0.7 s pace, and hopping onto its cell kills it at
        // once.
        Assert.True(Play.HopTo(Play.Cell(monster)));
        Play.Wait(0.1f);
        Assert.False(monster.isAlive);
        // The score stays 0 at 0.1 s and only reads 1 after a further 0.6 s, when the icon
        // arrives. The best score updates at the same moment.
        Assert.Equal("0", game.scoreText.text);
        Play.Wait(0.6f);
        Assert.Equal("1", game.scoreText.text);
        Assert.Equal("BEST 1", game.gameUITopScoreText.text);
        Play.Wait(0.5f);
        // Unity's overloaded == reports a destroyed object as null, so this confirms the monster
        // is removed about 1.2 s after the hop.
        Assert.True(monster == null);
        Play.Wait(0.2f);
        // Within 0.2 s a new live monster has replaced the eaten one.
        Assert.Contains(game.monsters, m => m != null && m.isAlive);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void LandingOnACoinTileAddsACoin()
    {
        TGGameController game = Play.Start();
        // The test picks the coin with the lowest y cell so that Play.HopTo can reach it. The coin
        // is gone 0.1 s after landing, and the counter reads 1 only after a further 0.7 s.
        TGCoin coin = game.map.GetComponentsInChildren<TGCoin>().OrderBy(c => Play.Cell(c.followIso).y).First();
        Assert.True(Play.HopTo(Play.Cell(coin.followIso)));
        Play.Wait(0.1f);
        Assert.True(coin == null);
        Play.Wait(0.7f);
        Assert.Equal(1, Play.Coins);
        Assert.Equal("1", Play.Text(game.inGameUILayer, "coinsPanel/Text"));
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>Hops quickly until fever starts (a full bar held for 0.7 s), at most max hops.</summary>
    static void HopIntoFever(int max = 30)
    {
        // Nine quick hops raise the bar from 50 after the first hop by 5 each, to about 95 less
        // any drain, which is close to full before the paced loop starts.
        for (int i = 0; i < 9; i++)
        {
            Play.Hop();
        }
        // Hops spaced 0.1 s apart keep the bar topped up until fever starts. The max bound stops
        // the loop if fever never comes.
        for (int i = 0; i < max && !Play.Game.isOnFeverMode; i++)
        {
            Play.Hop();
            Play.Wait(0.1f);
        }
    }

    [Fact]
    public void FeverComesWithAFullBarPausesForItsFirstHintAndEndsAfterFiveSeconds()
    {
        TGGameController game = Play.Start(10);
        HopIntoFever();
        Assert.True(game.isOnFeverMode);
        Play.Wait(1f);
        Assert.True(game.feverLabel.gameObject.activeSelf);
        // The first fever opens a hint window and sets timeScale to 0, so fever is still on after
        // another second.
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("feverWindow: |In fever mode, more animals will appear!", Play.Windows());
        Play.Wait(1f);
        Assert.True(game.isOnFeverMode);
        Play.Tap("ROConfirmController.OKButtonTapped");
        // Tapping OK restores timeScale to 1, and the fever clock resumes from there.
        Assert.Equal(1f, Time.timeScale);
        Play.Wait(2f);
        Assert.True(game.monsters.Count(m => m != null) > 2);
        // During fever more than two monsters are present and the bar stays between 93 and 100.
        Assert.InRange(Play.Energy, 93f, 100f);
        Play.Wait(3.5f);
        Assert.False(game.isOnFeverMode);
        Assert.False(game.feverLabel.gameObject.activeSelf);
        // Fever has ended within 5.5 s of resuming, and the bar then falls to between 60 and 80.
        Assert.InRange(Play.Energy, 60f, 80f);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void EnergyDrainsAndHopsPushItByTheScoreTableUpToAFullBar()
    {
        TGGameController game = Play.Start();
        Play.Hop();
        Assert.Equal(50f, Play.Energy);
        Play.Wait(0.5f);
        // The bar drains from 50 to 40 in 0.5 s at score 0, a rate of 20 per second. The next hop
        // then adds 5, and the slider shows the bar as a fraction of 100.
        Assert.Equal(40f, Play.Energy, 1);
        Play.Hop();
        Assert.Equal(45f, Play.Energy, 1);
        Assert.Equal(0.45f, game.hpSlider.value, 1);
        // Each row is a score, the drain per second and the push per hop. For example, at score 27
        // the drain is 39 and each hop adds 12.
        foreach (int[] row in new[] { new[] { 10, 35, 10 }, new[] { 27, 39, 12 }, new[] { 57, 55, 18 }, new[] { 72, 65, 20 } })
        {
            game.currentScore = row[0];
            Play.Hop();
            Assert.Equal(row[1], Play.Get<float>(game, "lastPerSecond"));
            Assert.Equal(row[2], Play.Get<float>(game, "pushValue"));
        }
        // Starting from 95, a push of 20 at the last row's score would overshoot, so this checks
        // the bar caps at 100.
        Play.Set(game, "targetCurrentValue", 95f);
        Play.Hop();
        Assert.Equal(100f, Play.Energy);
    }

    [Fact]
    public void FeverNeedsTheBarHeldHighHintsOnlyOnceAndEndsWhenThePlayerFalls()
    {
        TGGameController game = Play.Start();
        // Marking the fever tutorial as already shown means fever later starts with no window and
        // no pause.
        PlayerPrefs.SetInt(TGLogicManager.USER_SHOWN_TUT_FEVER, 1);
        for (int i = 0; i < 10; i++)
        {
            Play.Hop();
        }
        // The same nine pushes as HopIntoFever bring the bar to at least 93, but after a second
        // with no hops fever has still not started.
        Assert.True(Play.Energy >= 93);
        Play.Wait(1f);
        Assert.False(game.isOnFeverMode);
        HopIntoFever();
        Play.Wait(1f);
        Assert.True(game.isOnFeverMode);
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(Play.Windows());
        Play.Wait(1f);
        // Left hops along +Y, and Right is used only when the +X cell has no tile. Per the test's
        // name, this tap makes the player fall, and fever ends within a second.
        Play.Tap(Play.HasTile(Play.At + Play.X) ? "TGGameController.LeftButtonTapped" : "TGGameController.RightButtonTapped");
        Play.Wait(1f);
        Assert.False(game.isOnFeverMode);
        Assert.False(game.feverLabel.gameObject.activeSelf);
    }

    [Fact]
    public void MonsterTierAndPaceFollowTheStepCount()
    {
        TGGameController game = Play.Start();
        // The test cell is three cells ahead on each axis and 0.7 higher, where
        // CreateMonsterAtPosVitural places each monster.
        Vector3 spot = Play.At + new Vector3(3, 3, 0.7f);
        // Each row is a step count, the expected tier and the pace. For example, 29 steps gives
        // tier 1 at 0.7 s and 30 gives tier 2 at 0.6 s, so 30 is the first count of the second
        // tier.
        foreach (float[] row in new[] { new[] { 29, 1, 0.7f }, new[] { 30, 2, 0.6f }, new[] { 150, 4, 0.5f }, new[] { 250, 6, 0.3f }, new[] { 500, 8, 0.25f }, new[] { 2000, 10, 0.22f } })
        {
            Play.Set(game, "stepCount", (int)row[0]);
            TGMonster m = game.CreateMonsterAtPosVitural(spot);
            Assert.Equal((int)row[1], m.mIndex);
            Assert.Equal(row[2], m.targetMoveDuration);
            // The monster's sprite must come from the prefab list of its own tier.
            Assert.Contains(m.body.sprite.name, game.monsterSpritesClasses[(int)row[1]].prefabs.Select(s => s.name));
        }
        // This is checked after the loop, so it reflects the last stepCount set, which is 2000.
        Assert.Equal(7, Play.Get<int>(game, "targetMonstersNumber"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void MonstersHopForwardOnTheRoadAndFadeWhenLeftFarBehind()
    {
        TGGameController game = Play.Start();
        TGMonster ahead = game.monsters[0];
        Vector3 from = Play.Cell(ahead);
        Play.Hop(from);
        Play.Wait(1f);
        Vector3 to = Play.Cell(ahead);
        // One hop by the player moves the leading monster exactly one cell forward, so x+y grows
        // by 1, and it lands on a tile.
        Assert.Equal(1f, to.x + to.y - from.x - from.y);
        Assert.True(Play.HasTile(to));
        TGMonster near = game.CreateMonsterAtPosVitural(Play.At - new Vector3(0, 4, -0.7f));
        // One monster is placed 4 cells behind on y and one 12 cells behind on x, both 0.7 above.
        TGMonster far = game.CreateMonsterAtPosVitural(Play.At - new Vector3(12, 0, -0.7f));
        Play.Wait(0.25f);
        Play.Hop(Play.Cell(ahead));
        Play.Wait(1f);
        // After another hop the monster 12 cells behind has been destroyed, while the one 4 cells
        // behind remains.
        Assert.True(far == null);
        Assert.False(near == null);
        Assert.Empty(EngineHost.Errors);
    }
}
