// Starts the scene "game" through the start program's own code, fresh for each test, and drives it
// as a player does: taps on the scripts' handlers and frames of game time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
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
        UniRate.Reset();
        UM_ShareUtility.LastMessage = null;
        UnityEngine.Random.InitState(seed);
        GameScene.Start();
        return Game;
    }

    public static TGGameController Game { get { return TGGameController.GetInstance(); } }

    public static void Wait(float seconds) { EngineHost.Run(seconds); }

    /// <summary>Runs game time in steps of step seconds until done holds, for at most count steps.</summary>
    static void WaitUntil(Func<bool> done, float step, int count)
    {
        for (int i = 0; i < count && !done(); i++)
        {
            Wait(step);
        }
    }

    /// <summary>Runs frames until the player can move again (at most 10 s).</summary>
    public static void AwaitControl()
    {
        WaitUntil(() => Game.player.canMove, 1f / 60, 600);
        Assert.True(Game.player.canMove, "the player should get control back");
    }

    /// <summary>Taps a public handler as a scene button does; fails when nothing answers the tap.</summary>
    public static void Tap(string target, int? argument = null)
    {
        TextWriter console = Console.Out;
        StringWriter said = new StringWriter();
        Console.SetOut(said);
        try { Program.Tap(target, argument); }
        finally { Console.SetOut(console); }
        Assert.True(said.ToString() == "", target + ": " + said);
    }

    /// <summary>The tile the player is on or heading to.</summary>
    public static Vector3 At { get { return Flat(Game.player.targetPos); } }

    public static readonly Vector3 X = new Vector3(1, 0, 0), Y = new Vector3(0, 1, 0);

    /// <summary>The whole cell of an iso position, height dropped.</summary>
    public static Vector3 Flat(Vector3 iso)
    {
        Vector3 v = TGUtility.IntlizeVector(iso);
        v.z = 0;
        return v;
    }

    public static bool HasTile(Vector3 cell) { return Game.map.FindTileAt(cell) != null; }

    /// <summary>One hop along the road (+x where the road goes on, else +y), avoiding the given cells where it can.</summary>
    public static void Hop(params Vector3[] avoid)
    {
        Vector3 right = At + X, up = At + Y;
        bool useRight = HasTile(right) && (!HasTile(up) || !avoid.Contains(right));
        Tap(useRight ? "TGGameController.RightButtonTapped" : "TGGameController.LeftButtonTapped");
    }

    /// <summary>Hops along the road, waiting gap seconds after each hop.</summary>
    public static void Run(int hops, float gap)
    {
        for (int i = 0; i < hops; i++)
        {
            Hop();
            Wait(gap);
        }
    }

    /// <summary>Taps the hops of a road path to cell in one go (taps chain from the target tile); false if none.</summary>
    public static bool HopTo(Vector3 cell)
    {
        Dictionary<Vector3, Vector3> from = new Dictionary<Vector3, Vector3>();
        Queue<Vector3> open = new Queue<Vector3>(new[] { At });
        while (open.Count > 0 && !from.ContainsKey(cell))
        {
            Vector3 c = open.Dequeue();
            foreach (Vector3 n in new[] { c + X, c + Y })
            {
                if (!from.ContainsKey(n) && n.x <= cell.x && n.y <= cell.y && HasTile(n))
                {
                    from[n] = c;
                    open.Enqueue(n);
                }
            }
        }
        if (!from.ContainsKey(cell))
        {
            return false;
        }
        List<Vector3> path = new List<Vector3>();
        for (Vector3 c = cell; c != At; c = from[c])
        {
            path.Insert(0, c);
        }
        foreach (Vector3 c in path)
        {
            Tap(c.x > At.x ? "TGGameController.RightButtonTapped" : "TGGameController.LeftButtonTapped");
        }
        return true;
    }

    public static Vector3 Cell(Component c) { return Flat(c.GetComponent<IsoObject>().Position); }

    /// <summary>Road tiles under the map (dropped ones leave it).</summary>
    public static List<Vector3> Road()
    {
        return Game.map.GetComponentsInChildren<TGTile>().Where(t => t.transform.parent == Game.map.transform).Select(t => Cell(t)).ToList();
    }

    /// <summary>Lets energy run out: a few spaced hops so tiles stay behind the player, then idle until the revive menu.</summary>
    public static void DieOfHunger()
    {
        Run(8, 0.3f);
        WaitUntil(() => Game.replayMenu.gameObject.activeSelf, 0.1f, 80);
        Assert.True(Game.replayMenu.gameObject.activeSelf, "the revive menu should show");
    }

    /// <summary>Taps replay and waits for the reloaded scene.</summary>
    public static TGGameController Replay()
    {
        Tap("TGGameController.ReplayButtonTapped");
        return AwaitReload();
    }

    /// <summary>Waits (at most 10 s) for the scene to reload and its opening fade to end.</summary>
    public static TGGameController AwaitReload()
    {
        TGGameController old = Game;
        WaitUntil(() => Game != old && !Game.blackLayer.gameObject.activeSelf, 0.1f, 100);
        Assert.True(Game != old, "the scene should reload");
        return Game;
    }

    /// <summary>Active pop-up windows as "name: title|content".</summary>
    public static List<string> Windows()
    {
        return EngineHost.LiveObjects().Where(g => g.activeInHierarchy && g.GetComponent<ROConfirmController>() != null)
            .Select(g => g.name.Replace("(Clone)", "") + ": " + g.GetComponent<ROConfirmController>().titleText.text + "|" + g.GetComponent<ROConfirmController>().contentText.text).ToList();
    }

    public static int Count(string name) { return EngineHost.LiveObjects().Count(g => g.name == name && g.activeInHierarchy); }

    public static string Text(Transform t, string path) { return t.Find(path).GetComponent<Text>().text; }

    public static int Coins { get { return PlayerPrefs.GetInt(TGLogicManager.USER_COINS); } }

    public static T Get<T>(object o, string field)
    {
        return (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
    }

    public static void Set(object o, string field, object value)
    {
        o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(o, value);
    }

    public static float Energy { get { return Get<float>(Game, "targetCurrentValue"); } }
}
