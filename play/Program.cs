// The start program: the host's part of Unity. It builds the scene "game", runs frames at 60 a
// second of game time and reads typed commands, one a line, from standard input:
//   wait SECONDS                 runs that much game time
//   tap Component.Method [int]   calls that public method on the active (newest) instance, as a button
//                                does, within a frame
//   show                         prints what a player would see
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives the game from text. Main optionally seeds Unity's random generator, starts the scene,
/// then reads one command per line until standard input ends. A tap goes through Tap, which finds a
/// component type by name and the last active instance of it, and invokes one of its public
/// methods; one 1/60 s frame is then stepped. A show command builds a report through Show from
/// TGGameController's fields and from children named by GameScene. Malformed numbers and bad
/// arguments are reported and the loop continues.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        // The value after --seed is parsed before the command loop, so a non-number here is not
        // caught by the handler below and ends the program. Without the flag the generator is left
        // unseeded here.
        int seedAt = Array.IndexOf(args, "--seed");
        if (seedAt >= 0 && seedAt + 1 < args.Length)
        {
            UnityEngine.Random.InitState(int.Parse(args[seedAt + 1]));
        }
        // Engine log lines are indented by two spaces, which separates them from the echoed >
        // command lines.
        EngineHost.LogSink = line => Console.WriteLine("  " + line);
        PlayerPrefs.KeepIn("saved-progress.txt");
        GameScene.Start();

        string command;
        while ((command = Console.ReadLine()) != null)
        {
            // Removing empty entries tolerates repeated spaces. A blank line or one starting with
            // # is skipped without any echo.
            string[] words = command.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                continue;
            }
            // The echo comes first, so whatever the command prints follows its own > line.
            Console.WriteLine("> " + command.Trim());
            try
            {
                if (words[0] == "wait" && words.Length == 2)
                {
                    // Invariant culture keeps the decimal point a dot whatever the machine's
                    // locale, so wait 0.5 means half a second.
                    EngineHost.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                }
                else if (words[0] == "tap" && words.Length >= 2)
                {
                    // A third word must parse as an int, and further words are ignored. One 1/60 s
                    // step follows every tap, including one that was refused.
                    Tap(words[1], words.Length > 2 ? (int?)int.Parse(words[2]) : null);
                    EngineHost.Step(1f / 60);
                }
                else if (words[0] == "show")
                {
                    Console.Write(Show());
                }
                else
                {
                    Console.WriteLine("commands: wait SECONDS | tap Component.Method [int] | show");
                }
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException)
            {
                // Only FormatException and ArgumentException are caught: a bad number, or an int
                // handed to a method whose parameter cannot take it. An int too large gives
                // OverflowException, and an exception inside the tapped method arrives as
                // TargetInvocationException; neither is caught here.
                Console.WriteLine("could not read that: " + e.Message);
            }
        }
        return 0;
    }

    /// <summary>Calls a public method on the newest active instance of a component, as a scene button does.</summary>
    public static void Tap(string target, int? argument)
    {
        string[] parts = target.Split('.');
        // The type is the first in the game's assembly whose simple name matches parts[0] and
        // which derives from Component.
        Type type = typeof(TGGameController).Assembly.GetTypes().FirstOrDefault(t => t.Name == parts[0] && typeof(Component).IsAssignableFrom(t));
        // The part count is checked after the lookup, so TGPlayer with no method, or a.b.c,
        // reports no such component.
        if (type == null || parts.Length != 2)
        {
            Console.WriteLine("no such component: " + target);
            return;
        }
        // While the controller's blackLayer is active in the hierarchy, every tap is refused.
        if (TGGameController.GetInstance().blackLayer.gameObject.activeInHierarchy)
        {
            Console.WriteLine("nothing can be tapped while the opening fade covers the screen");
            return;
        }
        // Among live objects active in the hierarchy, the last one that LiveObjects returns
        // carrying the component is used.
        Component instance = EngineHost.LiveObjects().Where(go => go.activeInHierarchy)
            .Select(go => go.GetComponent(type)).LastOrDefault(c => c != null);
        // Takes the first public instance method, inherited ones included, with the given name. It
        // needs one parameter when an int was given and none otherwise; parameter types are not
        // compared here.
        MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .FirstOrDefault(m => m.Name == parts[1] && m.GetParameters().Length == (argument.HasValue ? 1 : 0));
        if (instance == null)
        {
            Console.WriteLine("nothing to tap: no active " + parts[0]);
        }
        else if (method == null)
        {
            Console.WriteLine("no such button: " + target);
        }
        else
        {
            // Null arguments call the parameterless overload found above.
            method.Invoke(instance, argument.HasValue ? new object[] { argument.Value } : null);
        }
    }

    /// <summary>What a player would see: open windows and their texts, labels, energy, the road ahead, saved prefs.</summary>
    public static string Show()
    {
        List<string> o = new List<string>();
        TGGameController game = TGGameController.GetInstance();
        o.Add(string.Format(CultureInfo.InvariantCulture, "time {0:0.00} s, time scale {1}", Time.time, Time.timeScale));

        List<string> open = new List<string>();
        // A layer counts as open by its own activeSelf, not activeInHierarchy.
        foreach (Transform layer in new[] { game.homeLayer, game.inGameUILayer, game.shopLayer, game.coinsShop, game.settingsLayer, game.aboutusLayer, game.pauseLayer, game.replayMenu, game.tutLayer })
        {
            if (layer.gameObject.activeSelf)
            {
                open.Add(layer.name);
            }
        }
        o.Add("open: " + string.Join(", ", open));
        if (game.homeLayer.gameObject.activeSelf)
        {
            Transform logo = game.homeLayer.Find("logoscene");
            // logoscene is built with a single child, logo, so a child at index 1 comes from
            // outside GameScene; its name is shown with (Clone) removed.
            o.Add("home: " + (logo.childCount > 1 ? logo.GetChild(1).name.Replace("(Clone)", "") + ", " : "") + game.homeScoreHintText.text + " " + game.homeScoreText.text
                + (game.homeTopText.gameObject.activeSelf ? ", " + game.homeTopText.text : "")
                + (game.scoreNewLabel.gameObject.activeSelf ? ", NEW" : "")
                + (game.getCoinsButton.gameObject.activeSelf ? ", button '" + game.getCoinsButton.transform.Find("Text").GetComponent<Text>().text + "'" : "")
                + (game.recordFileButton.gameObject.activeSelf ? ", record file button" : ""));
        }
        if (game.aboutusLayer.gameObject.activeSelf)
        {
            o.Add("about us: Facebook, Twitter" + (game.weiboButton.gameObject.activeSelf ? ", Weibo" : ""));
        }
        if (game.replayMenu.gameObject.activeSelf)
        {
            o.Add("revive menu: countdown " + game.replayMenu.Find("countDown").GetComponent<Text>().text
                + ", revive for " + game.replayMenu.Find("buyButton/Text").GetComponent<Text>().text + " coins"
                + (game.replayMenu.Find("watchVideoButton").gameObject.activeSelf ? ", or watch a video" : ""));
        }
        if (game.shopLayer.gameObject.activeSelf)
        {
            TGShopLayer shop = game.shopLayer.GetComponent<TGShopLayer>();
            Transform content = game.shopScrollRect.scroll.content;
            List<string> chars = new List<string>();
            for (int i = 0; i < content.childCount; i++)
            {
                Image img = content.GetChild(i).GetComponent<Image>();
                // Each entry is the sprite name, bracketed at the snapper's tarIndex and marked
                // locked when the image's red channel is exactly 0. With tarIndex 1 and the last
                // image locked, three children read like a [b] c (locked).
                chars.Add((i == game.shopScrollRect.tarIndex ? "[" : "") + img.sprite.name + (img.color.r == 0 ? " (locked)" : "") + (i == game.shopScrollRect.tarIndex ? "]" : ""));
            }
            o.Add("shop: " + string.Join(" ", chars) + "; " + shop.titleText.text + ", button '" + shop.buyText.text + "'"
                + (shop.buyCharButton.interactable ? "" : " (off)"));
        }
        // Live objects are scanned for active confirm windows, the loading window and countdown
        // copies, told apart from scene children by the (Clone) suffix.
        foreach (GameObject go in EngineHost.LiveObjects())
        {
            ROConfirmController cc = go.GetComponent<ROConfirmController>();
            if (cc != null && go.activeInHierarchy)
            {
                o.Add("window " + go.name.Replace("(Clone)", "") + ": '" + cc.titleText.text + "' '" + cc.contentText.text + "' [OK]" + (cc.cancelButton.gameObject.activeSelf ? " [Cancel]" : ""));
            }
            else if (go.name == "loadingWindow(Clone)" && go.activeInHierarchy)
            {
                o.Add("window loading: '" + go.GetComponentInChildren<Text>().text + "'");
            }
            else if (go.name == "countDown(Clone)" && go.activeInHierarchy)
            {
                o.Add("countdown: " + go.GetComponent<Text>().text);
            }
        }
        // Coins come from the home panel while home is active and from the in-game panel
        // otherwise. Energy is the slider value times 100 with no decimals, so 0.5 prints 50%.
        o.Add("score " + game.scoreText.text + ", " + game.gameUITopScoreText.text + ", coins "
            + (game.homeLayer.gameObject.activeSelf ? game.homeLayer : game.inGameUILayer).Find("coinsPanel/Text").GetComponent<Text>().text
            + string.Format(CultureInfo.InvariantCulture, ", energy {0:0}%", game.hpSlider.value * 100)
            + (game.isOnFeverMode ? ", FEVER" : "") + (game.isGaming ? ", running" : ""));
        o.Add(string.Format(CultureInfo.InvariantCulture, "sound volume {0}, music volume {1}", AudioListener.volume, game.musicSource.volume));

        TGPlayer player = game.player;
        Vector3 at = TGUtility.IntlizeVector(player.targetPos);
        o.Add(string.Format(CultureInfo.InvariantCulture, "player on ({0}, {1}){2}{3}", at.x, at.y, player.canMove ? "" : ", cannot move",
            game.map.FindTileAt(at) == null ? ", no tile under it" : ""));
        o.Add("next: +x (Right) " + Ahead(game, at, 1, 0) + ", +y (Left) " + Ahead(game, at, 0, 1));
        List<string> coins = new List<string>(), monsters = new List<string>();
        foreach (TGTile tile in game.map.GetAllCanReachTilesFromMap())
        {
            Vector3 p = tile.GetComponent<IsoObject>().Position;
            // Coins are listed only within a Manhattan distance of 12. From (3, 4), a coin at (10,
            // 9) is 7 + 5 = 12 away and is listed; one at (10, 10) is 13 away and is not.
            if (tile.GetComponentInChildren<TGCoin>() != null && Math.Abs(p.x - at.x) + Math.Abs(p.y - at.y) <= 12)
            {
                coins.Add("(" + p.x + ", " + p.y + ")");
            }
        }
        foreach (TGMonster m in game.monsters)
        {
            // Null entries are skipped, while monsters that are no longer alive stay listed and
            // are marked eaten.
            if (m != null)
            {
                Vector3 p = TGUtility.IntlizeVector(m.isoObject.Position);
                monsters.Add("(" + p.x + ", " + p.y + ")" + (m.isAlive ? "" : " eaten"));
            }
        }
        o.Add("coins on the road: " + (coins.Count == 0 ? "none near" : string.Join(" ", coins)));
        o.Add("monsters: " + (monsters.Count == 0 ? "none" : string.Join(" ", monsters)));
        o.Add("saved: " + string.Join(", ", PlayerPrefs.Saved.Select(p => p.Key + "=" + p.Value)));
        // Every line is indented by two spaces, and the report ends with a newline because Main
        // prints it with Console.Write.
        return string.Join(Environment.NewLine, o.Select(l => "  " + l)) + Environment.NewLine;
    }

    /// <summary>The road from the player's tile one way: the first few tiles straight on.</summary>
    static string Ahead(TGGameController game, Vector3 at, int dx, int dy)
    {
        // Counts tiles straight on, starting one step away and stopping at the first missing tile
        // or after 5. Tiles at +1 and +2 but not +3 give road for 2 tiles; no tile at +1 gives no
        // road even if +2 exists.
        int run = 0;
        while (run < 5 && game.map.FindTileAt(new Vector2(at.x + dx * (run + 1), at.y + dy * (run + 1))) != null)
        {
            run++;
        }
        return run == 0 ? "no road" : "road for " + run + " tile" + (run > 1 ? "s" : "");
    }
}
