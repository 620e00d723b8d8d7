// Settings, pause, about us and links, screen recording, pop-up windows and language.
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test starts a fresh scene through Play.Start; taps go through Play.Tap, which fails if a
/// handler writes anything to the console.
/// </summary>
public class MenusTests
{
    [Fact]
    public void SettingsToggleSoundAndMusic()
    {
        TGGameController game = Play.Start();
        Play.Tap("TGGameController.SettingButtonTapped");
        Assert.True(game.settingsLayer.gameObject.activeSelf);
        // Sound off writes 1 to USER_SOUND_OFF, mutes the listener and dims the button to alpha
        // 0.6; music off zeroes the music source.
        Play.Tap("TGSoundButton.ButtonTapped");
        Assert.Equal(1, PlayerPrefs.GetInt(TGLogicManager.USER_SOUND_OFF));
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(0.6f, game.settingsLayer.Find("soundButton").GetComponent<Image>().color.a);
        Play.Tap("TGMusicButton.ButtonTapped");
        Assert.Equal(1, PlayerPrefs.GetInt(TGLogicManager.USER_MUSIC_OFF));
        Assert.Equal(0f, game.musicSource.volume);
        Play.Tap("TGSoundButton.ButtonTapped");
        Play.Tap("TGMusicButton.ButtonTapped");
        // Turning both back on sets the listener volume to 2 and the music to 0.4, and clears both
        // flags.
        Assert.Equal(2f, AudioListener.volume);
        Assert.Equal(0.4f, game.musicSource.volume);
        Assert.Equal(0, PlayerPrefs.GetInt(TGLogicManager.USER_SOUND_OFF) + PlayerPrefs.GetInt(TGLogicManager.USER_MUSIC_OFF));
        Play.Tap("TGGameController.SettingButtonCloseTapped");
        // The settings layer is hidden only after the 0.6 s wait, not at the tap.
        Play.Wait(0.6f);
        Assert.False(game.settingsLayer.gameObject.activeSelf);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void PauseStopsTheRunWhileItsMenuStillAnimates()
    {
        TGGameController game = Play.Start();
        Play.Hop();
        Play.Hop();
        Play.Wait(0.1f);
        // Two hops and 0.1 s put the player mid-run, so position and energy would change if time
        // still ran.
        Play.Tap("TGGameController.PauseButtonTapped");
        Vector3 at = game.player.isoObject.Position;
        float energy = Play.Energy;
        Play.Wait(1f);
        // With timeScale at 0 the player and energy stay put for 1 s, yet the pause layer's group
        // reaches alpha 1.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(at, game.player.isoObject.Position);
        Assert.Equal(energy, Play.Energy);
        Assert.Equal(1f, game.pauseLayer.GetComponent<CanvasGroup>().alpha);
        Play.Tap("TGGameController.PauseButtonCloseTapped");
        Assert.Equal(1f, Time.timeScale);
        Play.Wait(0.6f);
        Assert.False(game.pauseLayer.gameObject.activeSelf);
        // Closing sets timeScale back to 1 at once; afterwards energy falls and the player moves
        // again.
        Assert.True(Play.Energy < energy);
        Assert.NotEqual(at, game.player.isoObject.Position);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void AboutUsLinksShareAndRate()
    {
        TGGameController game = Play.Start();
        // A best of 7 set here is the score the share message quotes.
        PlayerPrefs.SetInt(TGLogicManager.USER_BEST, 7);
        Play.Tap("TGGameController.AboutUsButtonTapped");
        Assert.True(game.aboutusLayer.gameObject.activeSelf);
        // The weibo button is hidden outside Chinese; each social button logs an opened line
        // through the engine host.
        Assert.False(game.weiboButton.gameObject.activeSelf);
        Play.Tap("TGGameController.FacebookButtonTapped");
        Play.Tap("TGGameController.TwitterButtonTapped");
        Assert.Contains("[url] opened https://www.facebook.com/samplegamesteam", EngineHost.Lines);
        Assert.Contains("[url] opened https://twitter.com/samplegamesteam", EngineHost.Lines);
        Play.Tap("TGGameController.AboutUsButtonCloseTapped");
        Play.Wait(0.6f);
        Assert.False(game.aboutusLayer.gameObject.activeSelf);
        Play.Tap("TGGameController.SharButtonTapped");
        Assert.Equal("I scored 7 in this game! Can you beat me? Get it on Google Play.", UM_ShareUtility.LastMessage);
        Play.Tap("TGGameController.RateButtonTapped");
        Assert.Equal(1, UniRate.Instance.RatePageOpenCount);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void LeaderboardNeedsSignInAndHowToPlayBringsTheTutorialBack()
    {
        TGGameController game = Play.Start();
        Play.Tap("TGGameController.GameCenterButtonButtonTapped");
        // While connected the leaderboard opens even with no scores; DISCONNECTED gives the
        // sign-in window instead.
        Assert.Contains("[leaderboard] showing best: no scores", EngineHost.Lines);
        SA_Singleton<UM_GameServiceManager>.instance.ConnectionSate = UM_ConnectionState.DISCONNECTED;
        Play.Tap("TGGameController.GameCenterButtonButtonTapped");
        Assert.Equal(new[] { "confirmWindow: |Can't open the leaderboard. Please sign in to the game service." }, Play.Windows());
        Play.Tap("ROConfirmController.OKButtonTapped");
        Play.Hop();
        game = Play.Replay();
        Play.Hop();
        Play.Wait(0.1f);
        // On a replayed run the first hop leaves the tutorial layer hidden; after how to play it
        // shows again on the next run's first hop.
        Assert.False(game.tutLayer.gameObject.activeSelf);
        game = Play.Replay();
        Play.Tap("TGGameController.HowToPlayTapped");
        Assert.Contains("confirmWindow: HOW TO PLAY|Tap left to hop up", string.Join(";", Play.Windows()));
        Play.Tap("ROConfirmController.OKButtonTapped");
        Play.Hop();
        Play.Wait(0.1f);
        Assert.True(game.tutLayer.gameObject.activeSelf);
    }

    [Fact]
    public void RecordingRunsWithTheRunAndCanBeReplayedFromHome()
    {
        TGGameController game = Play.Start();
        Play.Tap("TGGameController.RecordButtonTapped");
        // One tap turns the record setting on; the first hop starts recording, and a loading
        // window shows within 0.1 s and is gone by 1.7 s.
        Assert.True(TGLogicManager.Instance.GetRecording());
        Play.Hop();
        Assert.True(NativeScreenRecorder.IsRecording);
        Play.Wait(0.1f);
        Assert.Equal(1, Play.Count("loadingWindow(Clone)"));
        Play.Wait(1.6f);
        Assert.Equal(0, Play.Count("loadingWindow(Clone)"));
        Play.DieOfHunger();
        // Dying stops recording and leaves a file, so the reloaded home shows the record file
        // button, whose replay opens no window.
        Assert.False(NativeScreenRecorder.IsRecording);
        Assert.True(NativeScreenRecorder.HasRecordingFile);
        game = Play.AwaitReload();
        Assert.True(game.recordFileButton.gameObject.activeSelf);
        Play.Tap("TGGameController.ShowRecordButtonTapped");
        Assert.Contains("[recorder] replaying the recording", EngineHost.Lines);
        Assert.Empty(Play.Windows());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void WithoutTheRecordSettingNothingIsRecordedAndReplayIsAnError()
    {
        TGGameController game = Play.Start();
        Play.Tap("TGGameController.RecordButtonTapped");
        // A second tap turns the setting back off, so the hop records nothing and replay gives the
        // no-recording window.
        Play.Tap("TGGameController.RecordButtonTapped");
        Assert.False(TGLogicManager.Instance.GetRecording());
        Play.Hop();
        Assert.False(NativeScreenRecorder.IsRecording);
        game = Play.Replay();
        Assert.False(game.recordFileButton.gameObject.activeSelf);
        Play.Tap("TGGameController.ShowRecordButtonTapped");
        Assert.Equal(new[] { "confirmWindow: |No recording to replay." }, Play.Windows());
    }

    [Fact]
    public void WindowsStackTheirDimmingLayersAndRemoveThemInOrder()
    {
        TGGameController game = Play.Start();
        Play.Tap("TGGameController.SettingButtonTapped");
        // Each window adds a blackLayer: settings one, how to play a second over it; OK removes
        // only the top one after 0.4 s and settings stays open.
        Assert.Equal(1, Play.Count("blackLayer(Clone)"));
        Play.Tap("TGGameController.HowToPlayTapped");
        Assert.Equal(2, Play.Count("blackLayer(Clone)"));
        Assert.Single(Play.Windows());
        Play.Tap("ROConfirmController.OKButtonTapped");
        Play.Wait(0.4f);
        Assert.Empty(Play.Windows());
        Assert.Equal(1, Play.Count("blackLayer(Clone)"));
        Assert.True(game.settingsLayer.gameObject.activeSelf);
        Play.Tap("TGGameController.SettingButtonCloseTapped");
        // Closing settings removes the last layer within 0.9 s.
        Play.Wait(0.9f);
        Assert.Equal(0, Play.Count("blackLayer(Clone)"));
        Assert.False(game.settingsLayer.gameObject.activeSelf);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ChineseSystemLanguageGivesTheChineseLogoRecordSpriteAndWeibo()
    {
        // CurrentUICulture is restored in finally, even when an assert fails, so later tests do
        // not start in Chinese.
        CultureInfo before = CultureInfo.CurrentUICulture;
        try
        {
            CultureInfo.CurrentUICulture = new CultureInfo("zh-CN");
            TGGameController game = Play.Start();
            // The zh-CN UI culture picks Chinese: the Chinese logo under the home layer, the weibo
            // button, and the close button moved down to y -423.
            Assert.Equal("Chinese", TGLogicManager.language);
            Assert.NotNull(GameObject.Find("UI/HomeLayer/logoscene/logo_cn(Clone)"));
            Play.Tap("TGGameController.AboutUsButtonTapped");
            Assert.True(game.weiboButton.gameObject.activeSelf);
            Assert.Equal(-423f, game.aboutUsCloseButton.GetComponent<RectTransform>().anchoredPosition.y);
            Play.Tap("TGGameController.WeiboButtonTapped");
            Assert.Contains("[url] opened http://weibo.com/1000000000", EngineHost.Lines);
            Play.Tap("TGGameController.RecordButtonTapped");
            Play.Hop();
            Play.Tap("TGGameController.ReplayButtonTapped");
            game = Play.AwaitReload();
            // The reloaded scene gives the record file button the Chinese sprite.
            Assert.Equal("record_file_cn", game.recordFileButton.GetComponent<Image>().sprite.name);
            Assert.Empty(EngineHost.Errors);
        }
        finally
        {
            CultureInfo.CurrentUICulture = before;
        }
    }
}
