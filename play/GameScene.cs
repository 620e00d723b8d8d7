// The host's part of Unity's scene "game": every object, child name, prefab and inspector field
// that the scripts use, built in code. Art is a blank placeholder sprite with a name.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game scene in code. Start registers Build under the scene name, loads the scene and
/// runs 1.5 s of game time. Build creates each object with small helpers that make a GameObject
/// with its components and parent it. Prefabs are handed to EngineHost.MakeAsset instead of staying
/// in the scene. Objects are created first and then wired into the inspector fields of
/// TGGameController and the other scripts. Program reads several of these objects back by their
/// child names, so renaming a child here changes what its show command finds.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Kept in one constant so the register and load calls below use the identical key.
    /// </summary>
    public const string Name = "game";

    /// <summary>
    /// Registers and loads the scene, then runs its opening (the black layer fading off the home
    /// screen, 1.3 s) before anything can be tapped, as the player first sees it.
    /// </summary>
    public static void Start()
    {
        // Registration comes before the load on the next line. Run(1.5f) then spends 1.5 s of game
        // time, longer than the 1.3 s fade, before Program reads its first command.
        EngineHost.RegisterScene(Name, Build);
        EngineHost.LoadScene(Name);
        EngineHost.Run(1.5f);
    }

    /// <summary>
    /// Placeholder sprite that has only a name and square bounds centred on the origin, size by
    /// size by 0. A size of 2 gives bounds from -1 to 1 on x and y.
    /// </summary>
    static Sprite Art(string name, float size = 1)
    {
        return new Sprite { name = name, bounds = new Bounds(Vector3.zero, new Vector3(size, size, 0)) };
    }

    /// <summary>
    /// Creates a GameObject with the given component types. A null parent leaves it at the scene
    /// root, which is how each prefab and top-level object here is made.
    /// </summary>
    static GameObject Go(string name, Transform parent, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        if (parent != null)
        {
            go.transform.SetParent(parent);
        }
        return go;
    }

    static GameObject Ui(string name, Transform parent, params Type[] components)
    {
        // A new list is built, so the caller's array is left unchanged and RectTransform is
        // appended after the requested types. Every UI object therefore gets a RectTransform.
        List<Type> all = new List<Type>(components) { typeof(RectTransform) };
        return Go(name, parent, all.ToArray());
    }

    /// <summary>A menu that ROWindowsHelper can show: a canvas, a canvas group, inactive at first.</summary>
    static GameObject Menu(string name, Transform parent, params Type[] components)
    {
        List<Type> all = new List<Type>(components) { typeof(Canvas), typeof(CanvasGroup) };
        GameObject go = Ui(name, parent, all.ToArray());
        // Deactivating the root hides the whole menu, children included. Program.Show lists a
        // layer as open only when its own activeSelf is true.
        go.SetActive(false);
        return go;
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        // The empty default caption means a label object exists even when no text is given.
        Text t = Ui(name, parent, typeof(Text)).GetComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// A null text builds no child, while an empty string still adds a child named Text with no
    /// caption. Program.Show relies on that for getCoinsButton and the revive menu's buyButton,
    /// whose Text children it reads by name.
    /// </summary>
    static Button UiButton(string name, Transform parent, string text = null)
    {
        Button b = Ui(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
        if (text != null)
        {
            Label("Text", b.transform, text);
        }
        return b;
    }

    /// <summary>
    /// Builds a root object and registers it with EngineHost.MakeAsset. It returns the Transform
    /// because the prefab fields filled here are Transforms.
    /// </summary>
    static Transform Prefab(string name, params Type[] components)
    {
        GameObject go = Go(name, null, components);
        EngineHost.MakeAsset(go);
        return go.transform;
    }

    static Transform SpritePrefab(string name)
    {
        // The sprite shares the prefab's name: SpritePrefab("wave") gives a prefab named wave
        // drawing a sprite named wave.
        Transform t = Prefab(name, typeof(SpriteRenderer));
        t.GetComponent<SpriteRenderer>().sprite = Art(name);
        return t;
    }

    static SpriteRenderer SpriteChild(string name, Transform parent, Sprite sprite)
    {
        // Passing null leaves the renderer without a sprite, as for the player and monster bodies.
        SpriteRenderer sr = Go(name, parent, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        sr.sprite = sprite;
        return sr;
    }

    static Transform ConfirmWindow(string name)
    {
        // Each confirm-window prefab is a root registered as an asset and left active, with the
        // fields PopConfirmWindow fills. The Cancel button is stored because PopConfirmWindow
        // shows or hides it by canCancel. The four windows built in Build differ only by name.
        GameObject go = Ui(name, null, typeof(Canvas), typeof(CanvasGroup), typeof(ROConfirmController));
        EngineHost.MakeAsset(go);
        ROConfirmController cc = go.GetComponent<ROConfirmController>();
        cc.titleText = Label("title", go.transform);
        cc.contentText = Label("content", go.transform);
        UiButton("okButton", go.transform, "OK");
        cc.cancelButton = UiButton("cancelButton", go.transform, "Cancel");
        return go.transform;
    }

    /// <summary>
    /// Two sprite names per monster tier. Build gives tier t the entries at 2t and 2t+1, so the 22
    /// names fill exactly 11 tiers. Tier 0 takes mr_lemon_chick and mr_lemon_chick_01, and tier 10
    /// takes entries 20 and 21.
    /// </summary>
    static readonly string[] MonsterNames =
    {
        "mr_lemon_chick", "mr_lemon_chick_01", "mr_lemon_duck", "mr_lemon_duck_01", "mr_lemon_blackduck",
        "mr_lemon_blackduck_01", "mr_lemon_rabbit", "mr_lemon_rabbit_01", "mr_lemon_goose", "mr_lemon_goose_01",
        "mr_lemon_dog", "mr_lemon_dog_01", "mr_lemon_sheep", "mr_lemon_pig", "mr_lemon_pig_01", "mr_lemon_pig_02",
        "mr_lemon_pig_03", "mr_lemon_cow", "mr_lemon_cow_01", "mr_lemon_horse", "mr_lemon_horse_01", "mr_lemon_horse_02",
    };

    /// <summary>
    /// One pass: every object is created before it is assigned, so the controller's fields at the
    /// end can refer to anything made above.
    /// </summary>
    static void Build()
    {
        // Art shared by the colour themes: TGObjectReplacer swaps an original sprite for the
        // green or purple one at the same index.
        string[] themed = { "bg", "road_0", "road_1", "road_2", "tree", "rock", "bush" };
        // The three lists stay index-aligned because each themed name adds one original, one
        // _green and one _purple sprite in the same order. For example, index 1 is road_0,
        // road_0_green and road_0_purple.
        List<Sprite> original = new List<Sprite>(), green = new List<Sprite>(), purple = new List<Sprite>();
        foreach (string art in themed)
        {
            original.Add(Art(art));
            green.Add(Art(art + "_green"));
            purple.Add(Art(art + "_purple"));
        }

        // Cameras.
        GameObject mainCam = Go("Main Camera", null, typeof(Camera), typeof(TGGameCam));
        // The tag makes this camera Camera.main, which ROHelper.ViewPortInCamWorldBounds falls
        // back to when given null.
        mainCam.tag = "MainCamera";
        mainCam.transform.position = new Vector3(0, 0, -10);
        mainCam.GetComponent<Camera>().orthographicSize = 6;
        TGGameCam cam = mainCam.GetComponent<TGGameCam>();
        cam.damp = 0.3f;
        foreach (string clip in new[] { "fever", "hit", "jump", "tomb", "fail", "animalJump", "coin", "buyDone", "appear" })
        {
            // Each name becomes a public field name by appending Clip, so hit sets hitClip.
            // GetField returns null for a name TGGameCam lacks, and SetValue on that null throws,
            // so this list must match the class's fields.
            typeof(TGGameCam).GetField(clip + "Clip").SetValue(cam, new AudioClip { name = clip });
        }
        GameObject sky = Go("Sky", mainCam.transform, typeof(tk2dUILayout), typeof(TGAutoSizeToCamera));
        sky.GetComponent<TGAutoSizeToCamera>().cam = mainCam.GetComponent<Camera>();

        GameObject uiCamGo = Go("UICamera", null, typeof(Camera));
        // Centred on half the 1242 by 2280 design size, (621, 1140). An orthographic size of 1140
        // is half of 2280, so the view spans exactly the UI's height.
        uiCamGo.transform.position = new Vector3(621, 1140, -10);
        uiCamGo.GetComponent<Camera>().orthographicSize = 1140;

        // The player.
        GameObject characters = Go("Characters", null);
        GameObject playerGo = Go("Player", characters.transform, typeof(SpriteRenderer), typeof(IsoObject), typeof(TGPlayer));
        playerGo.GetComponent<SpriteRenderer>().sprite = Art("player_bounds");
        TGPlayer player = playerGo.GetComponent<TGPlayer>();
        player.body = SpriteChild("body", playerGo.transform, null);
        player.shadow = SpriteChild("shadow", playerGo.transform, Art("shadow"));
        // Black at half alpha, so the shadow darkens what lies under it.
        player.shadow.color = new Color(0, 0, 0, 0.5f);
        player.hpOutGravePrefab = Prefab("hpOutGrave", typeof(SpriteRenderer), typeof(TGGrave));
        SpriteChild("flowers", player.hpOutGravePrefab, Art("grave_flowers"));
        player.moveOutGravePrefab = Prefab("moveOutGrave", typeof(SpriteRenderer), typeof(IsoObject), typeof(TGGrave));
        // Both grave prefabs get a flowers child, but the move-out grave's flowers start inactive.
        SpriteChild("flowers", player.moveOutGravePrefab, Art("grave_flowers")).gameObject.SetActive(false);
        player.moveOutGraveDustPrefab = SpritePrefab("graveDust");
        player.stepDustPrefab = SpritePrefab("stepDust");
        cam.target = playerGo.transform;

        // The road, its scenery and the tiles that dropped.
        GameObject mapGo = Go("Map", null, typeof(TGMapController));
        TGMapController map = mapGo.GetComponent<TGMapController>();
        map.backgroundTransform = Go("Background", null).transform;
        // These are the same Sprite objects held at indices 1 to 3 of the original list that the
        // replacer receives: road_0, road_1 and road_2.
        map.roadImages = new[] { original[1], original[2], original[3] };
        map.tilePrefab = Prefab("tile", typeof(SpriteRenderer), typeof(IsoObject), typeof(TGTile));
        map.tilePrefab.GetComponent<SpriteRenderer>().sprite = Art("tile");
        // TGTile gets the tile's own root SpriteRenderer, not the road child added next.
        map.tilePrefab.GetComponent<TGTile>().spriteRenderer = map.tilePrefab.GetComponent<SpriteRenderer>();
        SpriteChild("road", map.tilePrefab, original[1]);
        map.coinPrefab = Prefab("coin", typeof(SpriteRenderer), typeof(TGCoin));
        map.coinPrefab.GetComponent<SpriteRenderer>().sprite = Art("coin");
        map.sceneObjPrefabs = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            // Index 4 + i runs over the last three themed names. i = 0 gives tree, 1 gives rock
            // and 2 gives bush, each prefab named after its art with the sprite on a child.
            map.sceneObjPrefabs[i] = Prefab(themed[4 + i], typeof(TGSceneObject));
            SpriteChild("sprite", map.sceneObjPrefabs[i], original[4 + i]);
        }
        map.backgroundTilePrefabs = new[] { SpritePrefab("backgroundTile") };
        map.walkableCellTypes = new List<string> { "road" };
        // Empty root, assigned to the controller as miscTiles near the end.
        GameObject miscTiles = Go("MiscTiles", null);

        // Clouds.
        GameObject clouds = Go("Clouds", null, typeof(TGSmokeEmmiter));
        TGSmokeEmmiter smoke = clouds.GetComponent<TGSmokeEmmiter>();
        smoke.cloudPrefab = Prefab("cloud", typeof(SpriteRenderer), typeof(TGCloud));
        // Cloud art uses size 2, twice the default bounds.
        smoke.cloudSprites = new[] { Art("cloud_0", 2), Art("cloud_1", 2) };

        // The UI.
        GameObject ui = Ui("UI", null, typeof(Canvas));
        ((RectTransform)ui.transform).sizeDelta = new Vector2(1242, 2280);
        Image bg = Ui("bg", ui.transform, typeof(Image)).GetComponent<Image>();
        // The first themed sprite, bg.
        bg.sprite = original[0];

        // Built with Ui rather than Menu, so the home layer is active when the scene loads.
        GameObject home = Ui("HomeLayer", ui.transform, typeof(CanvasGroup));
        GameObject logo = Ui("logoscene", home.transform);
        Go("logo", logo.transform, typeof(SkeletonAnimation));
        Text homeHint = Label("scoreHint", home.transform);
        Text homeScore = Label("score", home.transform);
        Ui("leftDecoration", homeScore.transform, typeof(Image)).SetActive(false);
        Ui("rightDecoration", homeScore.transform, typeof(Image)).SetActive(false);
        Text homeTop = Label("top", home.transform);
        Text scoreNew = Label("new", home.transform, "NEW");
        scoreNew.gameObject.SetActive(false);
        // The empty caption still creates the Text child that Show reads for this button.
        Button getCoins = UiButton("getCoinsButton", home.transform, "");
        Button recordFile = UiButton("recordFileButton", home.transform);
        // Only the button's Image is kept; it becomes recordingButton, whose ON and OFF sprites
        // are set near the end.
        Image recording = UiButton("recordButton", home.transform).GetComponent<Image>();
        Ui("coinsPanel", home.transform, typeof(TGCoinsPanel));
        // Find returns the direct child coinsPanel just built, and this label is what Show reads
        // as coinsPanel/Text.
        Label("Text", home.transform.Find("coinsPanel"));

        GameObject gameUI = Ui("GameUILayer", ui.transform);
        GameObject inGame = Ui("InGameUI", gameUI.transform, typeof(CanvasGroup), typeof(TGScorePanel));
        // Starts transparent and inactive, so neither the score panel nor its children are visible
        // at first.
        inGame.GetComponent<CanvasGroup>().alpha = 0;
        inGame.SetActive(false);
        Text score = Label("score", inGame.transform, "0");
        Text topScore = Label("best", inGame.transform);
        Transform meatIcon = Ui("meatIcon", inGame.transform).transform;
        // Local positions near the top of the 2280-high UI, one icon towards each side of the 1242
        // width.
        meatIcon.localPosition = new Vector3(200, 2100, 0);
        Transform coinIcon = Ui("coinIcon", inGame.transform).transform;
        coinIcon.localPosition = new Vector3(1000, 2100, 0);
        Slider hp = Ui("energy", inGame.transform, typeof(Slider)).GetComponent<Slider>();
        Ui("Background", hp.transform, typeof(Image));
        hp.fillRect = (RectTransform)Ui("Fill", hp.transform, typeof(Image)).transform;
        // Energy starts at half, which Show prints as energy 50%.
        hp.value = 0.5f;
        Text fever = Label("feverLabel", inGame.transform, "FEVER");
        fever.gameObject.SetActive(false);
        GameObject feverFire = Ui("feverFire", inGame.transform, typeof(Image));
        feverFire.SetActive(false);
        // A second coinsPanel. Show reads this one whenever the home layer is not active.
        Ui("coinsPanel", inGame.transform, typeof(TGCoinsPanel));
        Label("Text", inGame.transform.Find("coinsPanel"));
        GameObject uiObjLayer = Ui("UIObjLayer", ui.transform);

        GameObject shop = Menu("ShopLayer", ui.transform, typeof(TGShopLayer));
        TGShopLayer shopLayer = shop.GetComponent<TGShopLayer>();
        GameObject scroll = Ui("Scroll", shop.transform, typeof(ScrollRect), typeof(ScrollRectSnap));
        scroll.GetComponent<ScrollRect>().content = (RectTransform)Ui("Content", scroll.transform).transform;
        scroll.GetComponent<ScrollRect>().elasticity = 0.5f;
        ScrollRectSnap snap = scroll.GetComponent<ScrollRectSnap>();
        // The snapper gets the same ScrollRect, and the controller later receives this snapper as
        // shopScrollRect, whose content children Show lists.
        snap.scroll = scroll.GetComponent<ScrollRect>();
        shopLayer.rect = snap;
        shopLayer.titleText = Label("title", shop.transform);
        shopLayer.buyCharButton = UiButton("buyButton", shop.transform);
        Ui("img", shopLayer.buyCharButton.transform, typeof(Image));
        shopLayer.buyText = Label("Text", shopLayer.buyCharButton.transform);
        shopLayer.nextButton = UiButton("nextButton", shop.transform);
        shopLayer.previousButton = UiButton("previousButton", shop.transform);
        shopLayer.fireworkPrefab = SpritePrefab("firework");

        GameObject coinsShop = Menu("CoinsShop", ui.transform, typeof(TGShopLayer));
        TGShopLayer coinsShopLayer = coinsShop.GetComponent<TGShopLayer>();
        // CoinsShop reuses TGShopLayer but fills only the coin, price and no-ads fields. ShopLayer
        // above fills the character ones.
        coinsShopLayer.coin1Text = Label("coin1", coinsShop.transform);
        coinsShopLayer.coin1PriceText = Label("coin1Price", coinsShop.transform);
        coinsShopLayer.coin2Text = Label("coin2", coinsShop.transform);
        coinsShopLayer.coin2PriceText = Label("coin2Price", coinsShop.transform);
        coinsShopLayer.noadsTransform = UiButton("noads", coinsShop.transform).transform;
        coinsShopLayer.noadsText = Label("Text", coinsShopLayer.noadsTransform);
        coinsShopLayer.noadsPriceText = Label("noadsPrice", coinsShop.transform);
        coinsShopLayer.restoreTransform = UiButton("restore", coinsShop.transform, "RESTORE").transform;
        coinsShopLayer.noadsDoneTransform = Label("noadsDone", coinsShop.transform, "NO ADS").transform;

        GameObject settings = Menu("SettingsLayer", ui.transform, typeof(ROLayoutAdjuster));
        Ui("soundButton", settings.transform, typeof(Image), typeof(TGSoundButton));
        Ui("musicButton", settings.transform, typeof(Image), typeof(TGMusicButton));
        GameObject about = Menu("AboutUsLayer", ui.transform, typeof(ROLayoutAdjuster));
        Button weibo = UiButton("weiboButton", about.transform, "Weibo");
        Button aboutClose = UiButton("closeButton", about.transform);
        // The pause menu has no children here, only its layout adjuster.
        GameObject pause = Menu("PauseLayer", ui.transform, typeof(ROLayoutAdjuster));

        GameObject replay = Menu("ReplayMenu", ui.transform);
        // Show reads the revive menu by these child names: countDown, buyButton/Text and
        // watchVideoButton. The empty caption is what gives buyButton its Text child.
        UiButton("buyButton", replay.transform, "");
        UiButton("watchVideoButton", replay.transform);
        Label("countDown", replay.transform, "3");

        GameObject tut = Ui("TutLayer", ui.transform, typeof(CanvasGroup), typeof(TGTut));
        tut.GetComponent<TGTut>().hand = Ui("hand", tut.transform, typeof(Image)).transform;
        // Deactivated after its hand is assigned, so the field still refers to the child.
        tut.SetActive(false);

        // Added after the other layers, so as a later sibling it draws over them. Program.Tap
        // refuses taps while it is active in the hierarchy.
        Image black = Ui("blackLayer", ui.transform, typeof(Image)).GetComponent<Image>();

        GameObject windows = Ui("WindowsHelper", ui.transform, typeof(ROWindowsHelper));
        ROWindowsHelper helper = windows.GetComponent<ROWindowsHelper>();
        // A separate root black layer registered as an asset, distinct from the scene's blackLayer
        // above.
        helper.blackLayerPrefab = Ui("blackLayer", null, typeof(Canvas), typeof(Image)).transform;
        EngineHost.MakeAsset(helper.blackLayerPrefab);
        helper.confirmWindowPrefab = ConfirmWindow("confirmWindow");
        helper.confirmWindowPrefab_noCoins = ConfirmWindow("noCoinsWindow");
        helper.confirmWindowPrefab_buyDone = ConfirmWindow("buyDoneWindow");
        helper.confirmWindowPrefab_Fever = ConfirmWindow("feverWindow");
        helper.loadingWindowPrefab = Ui("loadingWindow", null, typeof(Canvas), typeof(CanvasGroup)).transform;
        EngineHost.MakeAsset(helper.loadingWindowPrefab);
        // This label is the loading window's only Text because the spinner is a SpriteRenderer;
        // Show finds it with GetComponentInChildren<Text>.
        Label("Text", helper.loadingWindowPrefab, "Loading...");
        SpriteChild("spinner", helper.loadingWindowPrefab, Art("spinner"));

        // The controller, with its music, colour themes and every inspector field.
        GameObject controllerGo = Go("GameController", null, typeof(AudioSource), typeof(TGObjectReplacer), typeof(TGGameController));
        controllerGo.GetComponent<AudioSource>().clip = new AudioClip { name = "music" };
        TGObjectReplacer replacer = controllerGo.GetComponent<TGObjectReplacer>();
        // The three index-aligned lists built at the start.
        replacer.original = original;
        replacer.green = green;
        replacer.purple = purple;
        TGGameController game = controllerGo.GetComponent<TGGameController>();
        game.player = player;
        game.map = map;
        game.cam = cam;
        game.uiCam = uiCamGo.GetComponent<Camera>();
        game.uiTransform = ui.transform;
        game.windowsHelper = helper;
        game.hpSlider = hp;
        game.scoreText = score;
        game.gameUITopScoreText = topScore;
        game.gameUIMeat = meatIcon;
        game.gameUICoin = coinIcon;
        game.uiObjLayer = uiObjLayer.transform;
        game.miscTiles = miscTiles.transform;
        game.homeLayer = home.transform;
        game.gameUILayer = gameUI.transform;
        game.inGameUILayer = inGame.transform;
        game.shopLayer = shop.transform;
        game.coinsShop = coinsShop.transform;
        game.settingsLayer = settings.transform;
        game.aboutusLayer = about.transform;
        game.pauseLayer = pause.transform;
        game.replayMenu = replay.transform;
        // replayMenu and replayWindow both refer to the same ReplayMenu transform.
        game.replayWindow = replay.transform;
        game.homeScoreHintText = homeHint;
        game.homeScoreText = homeScore;
        game.homeTopText = homeTop;
        game.scoreNewLabel = scoreNew;
        game.shopScrollRect = snap;
        game.tutLayer = tut.transform;
        game.smokesTransform = clouds.transform;
        game.bgImage = bg;
        game.blackLayer = black;
        game.feverLabel = fever;
        game.feverFire = feverFire.transform;
        game.getCoinsButton = getCoins;
        game.weiboButton = weibo;
        game.aboutUsCloseButton = aboutClose;
        game.recordingButton = recording;
        game.recordingStateSprite_ON = Art("record_on");
        game.recordingStateSprite_OFF = Art("record_off");
        game.recordFileButton = recordFile;
        game.recordFileButtonCNSprite = Art("record_file_cn");
        game.chineseFont = new Font { name = "chinese" };
        game.heroDropMat = new Material { name = "heroDrop" };
        game.defaultSpriteMat = new Material { name = "sprite" };
        game.heroDropStencilPrefab = SpritePrefab("heroDropStencil");
        game.blockDisappearPrefab = Prefab("blockDisappear", typeof(SpriteRenderer), typeof(TGBlockDisappear));
        game.wavePrefab = SpritePrefab("wave");
        game.tileWhiteTapTransform = SpritePrefab("tileWhiteTap");
        game.tileFireTapTransform = SpritePrefab("tileFireTap");
        game.scoreMeatPrefab = Prefab("scoreMeat", typeof(RectTransform), typeof(Image));
        game.scoreCoinPrefab = Prefab("scoreCoin", typeof(RectTransform), typeof(Image));
        game.countDownPrefab = Prefab("countDown", typeof(RectTransform), typeof(Text));
        // Starts at 3. Show recognises copies of this prefab by the name countDown(Clone), which
        // keeps them apart from the revive menu's own countDown child.
        game.countDownPrefab.GetComponent<Text>().text = "3";
        game.shopSingleCharacterPrefab = Prefab("character", typeof(RectTransform), typeof(Image));
        game.charFronts = new Sprite[6];
        game.charBacks = new Sprite[6];
        // Six characters: index i names character_i_front at size 2 and character_i_back at the
        // default size 1.
        for (int i = 0; i < 6; i++)
        {
            game.charFronts[i] = Art("character_" + i + "_front", 2);
            game.charBacks[i] = Art("character_" + i + "_back");
        }

        game.monsterPrefab = Prefab("monster", typeof(IsoObject), typeof(TGMonster));
        TGMonster monster = game.monsterPrefab.GetComponent<TGMonster>();
        // The body starts without a sprite; the shadow and a calm face get art, and the five face
        // sprites are kept on TGMonster.
        monster.body = SpriteChild("body", game.monsterPrefab, null);
        monster.shadow = SpriteChild("shadow", game.monsterPrefab, Art("monster_shadow"));
        SpriteChild("face", game.monsterPrefab, Art("face_calm"));
        monster.deadEffect = SpritePrefab("monsterDeadEffect");
        monster.faceTypeShock = Art("face_shock");
        monster.faceTypeHappy = Art("face_happy");
        monster.faceTypeChaos = Art("face_chaos");
        monster.faceTypeCalm = Art("face_calm");
        monster.faceTypeHurt = Art("face_hurt");
        game.monsterSpritesClasses = new TGGameController.MonsterTypeClass[11];
        // Each tier gets two sprites, and each sprite gets a matching shadow offset and scale, so
        // all three lists hold 2 entries.
        for (int tier = 0; tier < 11; tier++)
        {
            game.monsterSpritesClasses[tier] = new TGGameController.MonsterTypeClass
            {
                prefabs = new List<Sprite> { Art(MonsterNames[2 * tier]), Art(MonsterNames[2 * tier + 1]) },
                shadowOffsets = new List<Vector2> { new Vector2(0, -0.3f), new Vector2(0, -0.3f) },
                scales = new List<float> { 1, 1 },
            };
        }
    }
}
