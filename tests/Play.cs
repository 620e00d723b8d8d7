// Starts the scene "game" through the start program's own code, fresh for each test.
using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    /// <summary>A fresh engine and stand-ins, a seeded run, the scene built and its opening run.</summary>
    public static TGGameController Start(int seed = 1)
    {
        EngineHost.Reset();
        Heyzap.HZIncentivizedAd.Reset();
        Heyzap.HZInterstitialAd.Reset();
        NativeScreenRecorder.Reset();
        SA_Singleton<UM_GameServiceManager>.Reset();
        SA_Singleton<UM_InAppPurchaseManager>.Reset();
        UnityEngine.Random.InitState(seed);
        GameScene.Start();
        return TGGameController.GetInstance();
    }

    public static void Wait(float seconds) { EngineHost.Run(seconds); }

    public static void Tap(string target, int? argument = null) { Program.Tap(target, argument); }
}
