using Heyzap;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game-wide state that outlives the scene reload: the PlayerPrefs keys, the language, the shop's
/// characters, the recording setting, the ad counters and the last run's result.
/// </summary>
public class TGLogicManager : PersistentSingleton<TGLogicManager>
{
    public const string USER_COINS = "USER_COINS";
    public const string USER_BEST = "USER_BEST";
    public const string USER_SOUND_OFF = "USER_SOUND_OFF";
    public const string USER_MUSIC_OFF = "USER_MUSIC_OFF";
    public const string USER_SELECTED_CHARACTER_INDEX = "USER_SELECTED_CHARACTER_INDEX";
    // A prefix; the character index is appended, e.g. "USER_UNLOCK_CHARACTER_AT_INDEX3".
    public const string USER_UNLOCK_CHARACTER_AT_INDEX = "USER_UNLOCK_CHARACTER_AT_INDEX";
    public const string USER_NOADS_UNLOCKED = "USER_NOADS_UNLOCKED";
    public const string USER_SHOWN_TUT = "USER_SHOWN_TUT";
    public const string USER_SHOWN_TUT_FEVER = "USER_SHOWN_TUT_FEVER";
    public const string USER_RECORDING = "USER_RECORDING";

    /// <summary>
    /// "Chinese" or "English"; set by UpadteLanguage.
    /// </summary>
    public static string language = "English";

    /// <summary>
    /// The shop's characters, in shop order. Index 0 is free. _imageIndex points into the scene's
    /// charFronts and charBacks, which hold one sprite per character.
    /// </summary>
    public List<TGCharacterInfo> charInfos = CreateCharInfos();

    public bool hasRecordFile;
    public bool hasRecordFailed;

    public int getCoinsButtonRequestTimes;

    /// <summary>
    /// Replays since the last full-screen ad or rewarded video.
    /// </summary>
    public int attemptShowAdTimes;

    public bool hasPlayedThisEnter;
    public bool isNewBest;
    public int lastScore;

    static List<TGCharacterInfo> CreateCharInfos()
    {
        List<TGCharacterInfo> infos = new List<TGCharacterInfo>();
        infos.Add(NewCharInfo("FOX", 0, 0, new Vector2(-0.18f, -0.15f)));
        infos.Add(NewCharInfo("WOLF", 50, 1, new Vector2(-0.16f, -0.12f)));
        infos.Add(NewCharInfo("BEAR", 100, 2, new Vector2(-0.2f, -0.1f)));
        infos.Add(NewCharInfo("TIGER", 200, 3, new Vector2(-0.18f, -0.12f)));
        infos.Add(NewCharInfo("LION", 300, 4, new Vector2(-0.2f, -0.12f)));
        infos.Add(NewCharInfo("CROCODILE", 500, 5, new Vector2(-0.22f, -0.18f)));
        return infos;
    }

    static TGCharacterInfo NewCharInfo(string name, int cost, int imageIndex, Vector2 bodyOffset)
    {
        TGCharacterInfo info = new TGCharacterInfo(name, cost, string.Empty, name.ToLower(), imageIndex);
        info.bodyOffset = bodyOffset;
        return info;
    }

    public void UpadteLanguage()
    {
        SystemLanguage sl = Application.systemLanguage;
        if (sl == SystemLanguage.Chinese || sl == SystemLanguage.ChineseSimplified || sl == SystemLanguage.ChineseTraditional)
        {
            language = "Chinese";
        }
        else
        {
            language = "English";
        }
        Lean.LeanLocalization.GetInstance().CurrentLanguage = language;
    }

    public bool GetRecording()
    {
        return PlayerPrefs.GetInt(USER_RECORDING, 0) == 1;
    }

    public void SetRecording(bool recording)
    {
        PlayerPrefs.SetInt(USER_RECORDING, recording ? 1 : 0);
    }

    /// <summary>
    /// Called on each replay. Every third call shows an interstitial when one is ready; a replay
    /// without one ready keeps the count, so the next replay tries again. Never shows once no-ads
    /// is bought.
    /// </summary>
    public void AttemptToShowFullAd()
    {
        if (PlayerPrefs.GetInt(USER_NOADS_UNLOCKED, 0) == 1)
        {
            return;
        }

        attemptShowAdTimes++;
        if (attemptShowAdTimes >= 3 && HZInterstitialAd.isAvailable())
        {
            attemptShowAdTimes = 0;
            HZInterstitialAd.show();
        }
    }
}
