/*
 * Runs one round of an isometric hopping game, along with the home, shop, settings, pause, revive
 * and sharing UI around it. Each tap moves the player one cell (+1 on x or y) onto a map tile.
 * Each step and each collected meat refills a gauge that drains over time. Tiles behind the player
 * sink away faster as the gauge falls. While isGaming is set, Update drives gauge drain, fever
 * mode, monster spawning and tile dropping. A death ends play and opens a timed revive menu:
 * falling off the map, standing on a sinking tile, or an empty gauge. The revive is paid with
 * coins or a rewarded video; otherwise the score is saved and the scene reloads, so only
 * PlayerPrefs and TGLogicManager state outlives a run.
 */
using DG.Tweening;
using Heyzap;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TGGameController : MonoBehaviour
{
    public TGPlayer player;
    public TGMapController map;
    public Slider hpSlider;
    public Text scoreText;
    public TGGameCam cam;
    public Camera uiCam;
    public Transform uiTransform;
    public ROWindowsHelper windowsHelper;
    /// <summary>
    /// Capacity of the step gauge; fever starts at 93% of it, the slider blinks below 30%, and tile
    /// drops speed up as the gauge falls toward it.
    /// </summary>
    float targetMaxValue = 100;
    /// <summary>
    /// Current gauge value, raised by pushValue on each step or meat and drained in Update;
    /// reaching 0 kills the player. Reset to half in Start, on the first move of a run and on each
    /// revive.
    /// </summary>
    float targetCurrentValue = 50;
    /// <summary>
    /// Gauge gain per successful step or meat; PlayerMoveTo raises it as the score climbs.
    /// </summary>
    float pushValue = 5;
    /// <summary>
    /// Gauge drain per second outside fever while player.canMove is true; PlayerMoveTo raises it as
    /// the score climbs.
    /// </summary>
    float lastPerSecond = 10;

    /// <summary>
    /// Gauge fraction in 0..1 that hpSlider eases toward each frame.
    /// </summary>
    float showingHpValue = 0.5f;

    public AudioSource musicSource;

    public Transform gameOverLayer;
    public Transform replayWindow;
    public Text gameOverText;
    public Transform monsterPrefab;
    public Transform uiObjLayer;
    public Transform miscTiles;
    public int currentScore = 0;

    /// <summary>
    /// Seconds between monster spawns once at least one monster is alive; fever sets 0.5 and
    /// leaving fever sets 2.
    /// </summary>
    public float targetTimeToGenerateMonsters = 4;

    /// <summary>
    /// True while a run is live; gates all of Update except the slider. Set on the first move and
    /// cleared on every death.
    /// </summary>
    public bool isGaming = false;
    /// <summary>
    /// Set on the first move of a run; LetsRelife clears it so the next move restarts play through
    /// PlayerMoveTo.
    /// </summary>
    public bool gameStarted;
    /// <summary>
    /// Cap on live monsters; the fever coroutines switch it between normalMonstersNumber and
    /// feverMonstersNumber.
    /// </summary>
    private int targetMonstersNumber = 2;
    private int normalMonstersNumber = 2;
    private int feverMonstersNumber = 6;
    public float currentTimerToGenerateMonsters = 0;

    /// <summary>
    /// Live monsters; destroyed ones compare equal to null and are pruned each frame in Update.
    /// </summary>
    public List<TGMonster> monsters = new List<TGMonster>();

    /// <summary>
    /// Seconds between tile drops, recomputed every frame by UpdateDroping from the gauge.
    /// </summary>
    public float targetTimeToDropTiles = 2;
    /// <summary>
    /// Coin price of the next revive; doubled each time a revive countdown starts, so within one
    /// scene it goes 2, 4, 8.
    /// </summary>
    private int coinsToRevive = 2;

    public float currentTimeToDropTiles = 0;

    public Transform scoreMeatPrefab;
    public Transform scoreCoinPrefab;
    public Transform gameUIMeat;
    public Transform gameUICoin;
    public Text gameUITopScoreText;

    public Transform homeLayer;
    public Transform gameUILayer;

    public Transform inGameUILayer;
    public Transform shopLayer;
    public Transform settingsLayer;
    public Transform aboutusLayer;
    public Transform pauseLayer;
    public Transform replayMenu;
    public Text homeScoreHintText;
    public Text homeScoreText;
    public Text homeTopText;

    public ScrollRectSnap shopScrollRect;
    public Transform shopSingleCharacterPrefab;
    /// <summary>
    /// Set in Awake and returned by GetInstance.
    /// </summary>
    private static TGGameController instance;

    /// <summary>
    /// Tile the player stood on when it sank. It stays a child of the map so a revive can lift it
    /// back to deadBlockPos.
    /// </summary>
    public Transform deadBlock;
    public Vector3 deadBlockPos;
    public Transform blockDisappearPrefab;

    public Transform heroDropStencilPrefab;

    public Material heroDropMat;
    public Material defaultSpriteMat;

    /// <summary>
    /// Tile reached by the last successful step.
    /// </summary>
    public Transform lastTile;

    public Transform wavePrefab;

    public Font chineseFont;

    public Sprite[] charFronts;
    public Sprite[] charBacks;

    /// <summary>
    /// One monster tier. prefabs, shadowOffsets and scales are read at the same random index, so
    /// the three lists must be the same length.
    /// </summary>
    [System.Serializable]
    public class MonsterTypeClass
    {
        public List<Sprite> prefabs;
        public List<Vector2> shadowOffsets;
        public List<float> scales;
    }

    /// <summary>
    /// Indexed by the tier CreateMonsterAtPosVitural derives from stepCount, which reaches 10, so
    /// at least 11 entries are required.
    /// </summary>
    public MonsterTypeClass[] monsterSpritesClasses;

    /// <summary>
    /// Successful steps this scene; drives the monster tier. Off-map hops do not count.
    /// </summary>
    private int stepCount = 0;

    private int deadTimes = 0;

    public Transform countDownPrefab;

    /// <summary>
    /// Countdown of the open revive menu. Killed when the player chooses to revive so that its
    /// automatic cancel never runs.
    /// </summary>
    Sequence relifeSeq;

    /// <summary>
    /// Holds "start" while the revive countdown runs and is cleared in its last stage. After that,
    /// a coin purchase no longer starts a revive.
    /// </summary>
    private string relifeState = string.Empty;

    [HideInInspector]
    public Vector2 uiScreenSize = new Vector2(1242, 2280);

    public static TGGameController GetInstance()
    {
        return instance;
    }

    /// <summary>
    /// Steps from the rounded target position rather than the current one. Taps made while a hop is
    /// still animating therefore chain from where that hop will land. Left adds 1 to y;
    /// RightButtonTapped adds 1 to x.
    /// </summary>
    public void LeftButtonTapped()
    {
        Vector3 pos = TGUtility.IntlizeVector(player.targetPos);
        pos.y += 1;
        PlayerMoveTo(pos);
    }

    public Image recordingButton;
    public Sprite recordingStateSprite_ON;
    public Sprite recordingStateSprite_OFF;
    public Button recordFileButton;
    public Sprite recordFileButtonCNSprite;

    public void UpdateRecording()
    {
        // Asks the native side through the systemVersionBelowIOS9 query; an answer of "yes" hides
        // the record button.
        if (RONativeBridge.Instance.CallFromUnity("systemVersionBelowIOS9", string.Empty) == "yes")
        {
            recordingButton.gameObject.SetActive(false);
        }
        // The sprite mirrors the recording toggle stored in TGLogicManager.
        if (TGLogicManager.Instance.GetRecording())
        {
            recordingButton.sprite = recordingStateSprite_ON;
        }
        else
        {
            recordingButton.sprite = recordingStateSprite_OFF;
        }
        recordingButton.gameObject.SetActive(false);
    }

    public void RecordButtonTapped()
    {
        TGLogicManager.Instance.SetRecording(!TGLogicManager.Instance.GetRecording());
        UpdateRecording();
    }

    public void ShowRecordButtonTapped()
    {
        // Native playback answers "ERROR" when it cannot play a recording, which shows a localized
        // message.
        if (RONativeBridge.Instance.CallFromUnity("PlayRecording", string.Empty) == "ERROR")
        {
            ROWindowsHelper.getInstance().PopConfirmWindow(string.Empty, Lean.LeanLocalization.GetTranslationText("REPLAY_ERROR"), false, null, 50);
        }
    }

    public void UpdateGetCoinsButton()
    {
        // UpdateGetCoinsButton is called from Start, so this counter in TGLogicManager counts
        // scene loads. The button shows on every fifth load (5, 10, …) when a rewarded video is
        // ready and ads have not been removed; otherwise it stays hidden for this scene.
        TGLogicManager.Instance.getCoinsButtonRequestTimes++;
        
        if (TGLogicManager.Instance.getCoinsButtonRequestTimes % 5 == 0 && HZIncentivizedAd.isAvailable() &&   PlayerPrefs.GetInt(TGLogicManager.USER_NOADS_UNLOCKED, 0) !=1)
        {
            Text t = getCoinsButton.transform.FindChild("Text").GetComponent<Text>();
            // The 15-coin reward is set only when the button is shown, so a tap on it always pays
            // 15.
            coinsToReward = 15;
            t.text = Lean.LeanLocalization.GetTranslationText("GET") + " " + coinsToReward + " " + Lean.LeanLocalization.GetTranslationText("COINS");

            // Grows from zero width with an elastic ease after 0.1 s, then its tint pulses back
            // and forth without end.
            getCoinsButton.transform.localScale = new Vector3(0, 1, 1);
            getCoinsButton.transform.DOScale(new Vector3(1, 1, 1), 0.5f).SetEase(Ease.OutElastic).SetDelay(0.1f);
            getCoinsButton.GetComponent<Image>().DOColor(new Color(1f, 0.6627451f, 0.6627451f, 1f), 0.4f).SetLoops(-1, LoopType.Yoyo);
        }
        else
        {
            getCoinsButton.gameObject.SetActive(false);
            
        }
    }

    /// <summary>
    /// Also called by PlayerMoveTo on the first move of every run, including after a revive, so
    /// each part must be repeatable. It fades the home layer out and deactivates it when done, then
    /// fades in the in-game UI.
    /// </summary>
    public void StartButtonTapped()
    {
        CanvasGroup homeLayerCanvaGroup = homeLayer.GetComponent<CanvasGroup>();
        DOTween.To(() => { return homeLayerCanvaGroup.alpha; }, x => homeLayerCanvaGroup.alpha = x, 0, 0.3f).OnComplete(()=> { homeLayerCanvaGroup.gameObject.SetActive(false); });

        // The logo fades only the first time, while the in-game UI is still inactive.
        if (!inGameUILayer.gameObject.activeSelf)
        {
            Spine.Skeleton logo = GameObject.Find("UI/HomeLayer/logoscene").GetComponentInChildren<SkeletonAnimation>().skeleton;
            DOTween.To(() => { return logo.a; }, x => logo.a = x, 0, 0.3f);
        }

        inGameUILayer.gameObject.SetActive(true);
        CanvasGroup inGameUILayerCanvaGroup = inGameUILayer.GetComponent<CanvasGroup>();
        DOTween.To(() => { return inGameUILayerCanvaGroup.alpha; }, x => inGameUILayerCanvaGroup.alpha = x, 1, 0.3f).OnComplete(() =>
        {

        });

        // hasStarted keeps recording to one start per scene, although this method runs again after
        // each revive.
        if (!hasStarted)
        {
            if (TGLogicManager.Instance.GetRecording())
            {
                StartCoroutine(IEStartRecord());
            }

            hasStarted = true;
        }

        // First-run tutorial. The flag is saved immediately so it shows once, until
        // HowToPlayTapped clears it.
        if (PlayerPrefs.GetInt("TUT_SHOWN", 0) == 0)
        {
            tutLayer.gameObject.SetActive(true);

            CanvasGroup tutLayerCanvaGroup = tutLayer.GetComponent<CanvasGroup>();
            tutLayerCanvaGroup.alpha = 0;
            DOTween.To(() => { return tutLayerCanvaGroup.alpha; }, x => tutLayerCanvaGroup.alpha = x, 1, 0.3f);

            PlayerPrefs.SetInt("TUT_SHOWN", 1);
        }
    }

    /// <summary>
    /// Starts native recording and shows a loading window for 1.5 s of scaled time before
    /// dismissing it.
    /// </summary>
    public IEnumerator IEStartRecord()
    {
        RONativeBridge.Instance.CallFromUnity("StartRecording", string.Empty);
        Transform loading = ROWindowsHelper.getInstance().PopLoadingWindow("Start to Record");
        yield return new WaitForSeconds(1.5f);
        ROWindowsHelper.getInstance().DismissMenuAndLayBlackLayerNoAnimation(loading, false);
    }

    public Transform tutLayer;
    public Transform smokesTransform;
    public bool hasStarted;

    public void TutLayerTapped()
    {
        
        // Fades the tutorial out; only when the fade completes is its animation stopped and the
        // layer deactivated.
        CanvasGroup tutLayerCanvaGroup = tutLayer.GetComponent<CanvasGroup>();
        DOTween.To(() => { return tutLayerCanvaGroup.alpha; }, x => tutLayerCanvaGroup.alpha = x, 0, 0.3f)
            .OnComplete(()=> {
           
                tutLayer.GetComponent<TGTut>().playingSeq.Kill(false);
                tutLayer.GetComponent<TGTut>().EndAnimate();
                tutLayer.gameObject.SetActive(false);
            });
    }

    public Transform tileWhiteTapTransform;
    public Transform tileFireTapTransform;
    
    /// <summary>
    /// Core step handler. A tile at pos means a normal hop: feedback effects, sound, gauge gain, a
    /// difficulty update and new target positions. No tile means the hop leaves the map, fever ends
    /// and the player falls to its death. When player.canMove is false the method returns after the
    /// lookup and changes nothing.
    /// </summary>
    public void PlayerMoveTo(Vector3 pos)
    {
        TGTile t = map.FindTileAt(pos); 

        if (!player.canMove)
        {
            return;
        }

        if (t != null)
        {
            // White tap marker sorted at the tile's depth and parented to the tile. It fades in,
            // then fades out over 1.5 s after a 0.2 s wait, and is destroyed.
            Transform tap = Instantiate(tileWhiteTapTransform);
            tap.GetComponent<SpriteRenderer>().sortingOrder = t.GetComponent<IsoObject>().Depth;
            tap.parent = t.transform;
            tap.localPosition = new Vector3(0, 0.34f, 0);
            tap.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
            tap.GetComponent<SpriteRenderer>().DOFade(1, 0.3f);
            Sequence s = DOTween.Sequence();
            s.AppendInterval(0.2f);
            s.Append(tap.GetComponent<SpriteRenderer>().DOFade(0, 1.5f));
            s.AppendCallback(()=> {
                Destroy(tap.gameObject);
            });
            // In fever a fire marker is added as well. It rises one unit over 4 s and fades over 3
            // s, and is mirrored when the tile has a greater iso x than the player.
            if (isOnFeverMode)
            {
                Transform tap1 = Instantiate(tileFireTapTransform);
                tap1.GetComponent<SpriteRenderer>().sortingOrder = t.GetComponent<IsoObject>().Depth;
                tap1.parent = t.transform;
                tap1.localPosition = new Vector3(0, 0.34f, 0);
                tap1.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
                tap1.GetComponent<SpriteRenderer>().DOFade(1, 0.1f);
                tap1.DOLocalMoveY(1, 4).SetDelay(0.3f);
                Sequence s1 = DOTween.Sequence();
                s1.AppendInterval(0.2f);
                s1.Append(tap1.GetComponent<SpriteRenderer>().DOFade(0, 3));
                s1.AppendCallback(() => {
                    Destroy(tap1.gameObject);
                });
                if (t.GetComponent<IsoObject>().Position.x > player.isoObject.Position.x)
                {
                    tap1.localScale = new Vector3(-1, 1, 1);
                }
            }
            cam.jumpClip.PlayClipAtPoint(transform.position, 1);
            player.MoveToPos(pos, 8);
            // The gain uses the pushValue set by the previous step's tier, because the tier is
            // recalculated below, after the gain.
            targetCurrentValue += pushValue;
            targetCurrentValue = Mathf.Min(targetCurrentValue, targetMaxValue);
            stepCount++;

            // Score tiers set both drain and gain. For example, at score 22 the drain becomes 36
            // per second and each step adds 11. From 80 up no branch matches, and the values of
            // the last matched tier remain.
            if (currentScore < 3)
            {
                lastPerSecond = 20f;
                pushValue = 5f;
            }
            else if (currentScore < 20)
            {
                lastPerSecond = 35f;
                pushValue = 10f;
            }
            else if (currentScore < 25)
            {
                lastPerSecond = 36f;
                pushValue = 11f;
            }
            else if (currentScore < 30)
            {
                lastPerSecond = 39f;
                pushValue = 12f;
            }
            else if (currentScore < 35)
            {
                lastPerSecond = 42f;
                pushValue = 13f;
            }
            else if (currentScore < 40)
            {
                lastPerSecond = 45f;
                pushValue = 14f;
            }
            else if (currentScore < 45)
            {
                lastPerSecond = 47f;
                pushValue = 15f;
            }
            else if (currentScore < 50)
            {
                lastPerSecond = 50f;
                pushValue = 16f;
            }
            else if (currentScore < 55)
            {
                lastPerSecond = 53f;
                pushValue = 17f;
            }
            else if (currentScore < 60)
            {
                lastPerSecond = 55f;
                pushValue = 18f;
            }
            else if (currentScore < 60)
            {
                lastPerSecond = 57f;
                pushValue = 19f;
            }
            else if (currentScore < 65)
            {
                lastPerSecond = 60f;
                pushValue = 20f;
            }
            else if (currentScore < 70)
            {
                lastPerSecond = 63f;
                pushValue = 20f;
            }
            else if (currentScore < 75)
            {
                lastPerSecond = 65f;
                pushValue = 20f;
            }
            else if (currentScore < 80)
            {
                lastPerSecond = 70f;
                pushValue = 20f;
            }

            targetCurrentValue = Mathf.Min(targetCurrentValue, targetMaxValue);

            // lastPos is where the hop starts. targetAvailabePos is the last real tile reached,
            // and tile dropping measures distance from it.
            player.lastPos = player.isoObject.Position;
            player.targetAvailabePos = pos;
            player.targetPos = pos;

            lastTile = t.transform;
        }
        else
        {
            // Off-map hop: targetPos still moves so the fall animates toward the empty cell, while
            // targetAvailabePos stays on the last real tile.
            player.targetPos = pos;
            StartCoroutine(TurnOffFeverMode());
            player.MoveToPosAndDie(pos, 8);
            musicSource.Pause();
            player.shadow.color = new Color(0, 0, 0, 0);
        }

        // First move of a run, or the first after a revive. It starts play, brings up the in-game
        // UI and resets the gauge to half, which overrides this step's gain.
        if (!gameStarted)
        {
            isGaming = true;
            StartButtonTapped();
            targetCurrentValue = (targetMaxValue / 2);

            gameStarted = true;
        }
    }

    public void UpdateSmokeParticles()
    {

    }

    /// <summary>
    /// Only when the live score beats the saved best does the best label change. It then shows the
    /// live score, turns red, pops in scale and blinks. DOTween.Kill clears the label's earlier
    /// tweens so repeated calls do not stack. The saved best is written only in
    /// RelifeCancelButtonTapped.
    /// </summary>
    public void UpdateScore()
    {
        scoreText.text = currentScore + string.Empty;

        if (PlayerPrefs.GetInt(TGLogicManager.USER_BEST, 0) < currentScore) {
            gameUITopScoreText.text = Lean.LeanLocalization.GetTranslationText("BEST") + " " + currentScore;
            gameUITopScoreText.color = new Color(0.9372549f, 0.2627451f, 0.2627451f, 1);
            DOTween.Kill(gameUITopScoreText);
            gameUITopScoreText.transform.localScale = Vector3.one;
            gameUITopScoreText.transform.DOScale(1.1f, 0.2f).SetEase(Ease.OutBack);
            gameUITopScoreText.DOFade(0.6f, 0.4f).SetLoops(4, LoopType.Yoyo);
        }
    }

    public void RightButtonTapped()
    {
        Vector3 pos = TGUtility.IntlizeVector(player.targetPos);
        pos.x += 1;
        PlayerMoveTo(pos);
    }

    /// <summary>
    /// Called from DropFurthestTiles when the player's own tile sinks.
    /// </summary>
    public void GameOver()
    {
        StartCoroutine(IEGameOver());
    }

    /// <summary>
    /// Input, camera follow and the run stop at once; the revive menu opens one second later.
    /// </summary>
    IEnumerator IEGameOver()
    {
        player.canMove = false;
        player.shadow.color = new Color(0, 0, 0, 0);
        cam.enabled = false;
        isGaming = false;
        yield return new WaitForSeconds(1);
        ShowRelifeMenu();
        deadTimes++;
    }

    public void RecordFailed(string s)
    {
        // Read by the next Start to keep the recording-file button hidden; Start then clears it.
        TGLogicManager.Instance.hasRecordFailed = true;
    }

    void Start()
    {
        UpdateRecording();
        TGLogicManager.Instance.UpadteLanguage();
        // hasPlayedThisEnter is false on the first scene of a session, so full-screen ads are
        // tried only on later loads.
        if (TGLogicManager.Instance.hasPlayedThisEnter)
        {
             TGLogicManager.Instance.AttemptToShowFullAd();
        }

        // The replay button needs a recording that is flagged as saved, did not fail, and that the
        // native side still reports as present.
        if (TGLogicManager.Instance.hasRecordFile == false || TGLogicManager.Instance.hasRecordFailed || RONativeBridge.Instance.CallFromUnity("CheckHasRecordingFile", string.Empty) == "no")
        {
            recordFileButton.gameObject.SetActive(false);
        }
        else
        {
            if (TGLogicManager.language == "Chinese")
                recordFileButton.GetComponent<Image>().sprite = recordFileButtonCNSprite;
        }
        // Cleared so a failure hides the button for one load only.
        TGLogicManager.Instance.hasRecordFailed = false;
        // UI size in world units, from the root RectTransform size times its x scale.
        uiScreenSize = uiTransform.GetComponent<RectTransform>().sizeDelta * uiTransform.transform.localScale.x;
        musicSource = this.GetComponent<AudioSource>();
        // Music ignores AudioListener.volume, so the sound toggle, which sets the listener volume,
        // leaves music alone. musicSource must be assigned here before UpdateSoundAndMusic runs
        // below.
        musicSource.ignoreListenerVolume = true;
        Application.targetFrameRate = 60;


        targetCurrentValue = (targetMaxValue / 2);
        // Fixed iso start cell. The camera is then snapped onto the player, keeping its own z, so
        // the first frame is centred on the player.
        player.isoObject.Position = new Vector3(20, 20, 1);

        player.targetPos = player.isoObject.Position;

        Vector3 camNextPos = player.transform.position;
        camNextPos.z = cam.transform.position.z;
        cam.transform.position = camNextPos;

        gameUITopScoreText.text = Lean.LeanLocalization.GetTranslationText("BEST") + " " + PlayerPrefs.GetInt(TGLogicManager.USER_BEST);
        UpdateHomeTextes();

        // Lets coin displays read the current balance.
        NotificationCenter.DefaultCenter.PostNotification(this, "coinsChanged");


        UpdateSoundAndMusic();
        UpdateCharacter();

        TGObjectReplacer objReplacer = GetComponent<TGObjectReplacer>();
        // Swaps the background to the map theme by finding its index in the replacer's original
        // list; the current sprite must be in that list.
        if (map.currentObjectType == "green")
        {
            bgImage.sprite = objReplacer.green[objReplacer.original.IndexOf(bgImage.sprite)];
        }
        else if(map.currentObjectType == "purple")
        {
            bgImage.sprite = objReplacer.purple[objReplacer.original.IndexOf(bgImage.sprite)];
        }

        StartCoroutine(IEStartAnimation());
        UpdateGetCoinsButton();


        // The first monster spawns 0.1 s after load, before play begins.
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(0.1f);
        seq.AppendCallback(() =>
        {
            Vector2 pos = map.PickAVLocationToGenerateEnemy(5, 10);
            TGMonster monster = CreateMonsterAtPosVitural(new Vector3(pos.x, pos.y, 0.7f));
            monsters.Add(monster);
        });

    }

    public Image bgImage;
    public Image blackLayer;

    /// <summary>
    /// Holds a black cover for 0.5 s and loads the language's logo under the home logo node, offset
    /// for Chinese. It waits 0.5 s more, fades the cover out over 0.3 s and then deactivates it.
    /// </summary>
    public IEnumerator IEStartAnimation()
    {
        Color c1 = new Color(0, 0, 0, 1);
        blackLayer.color = c1;
        yield return new WaitForSeconds(0.5f);

        Transform logoscene = GameObject.Find("UI/HomeLayer/logoscene").transform;


        string logoFile = "logo_en";
        Vector3 pos = Vector3.zero;
        if (TGLogicManager.language == "Chinese")
        {
            logoFile = "logo_cn";
            pos = new Vector3(35, -342, 0);
        }
        Transform lg = Instantiate(Resources.Load<Transform>(logoFile));
        lg.parent = logoscene;
        lg.localPosition = pos;
        yield return new WaitForSeconds(0.5f);

        yield return blackLayer.DOFade(0, 0.3f).WaitForCompletion();
        blackLayer.gameObject.SetActive(false);
    }

    public void UpdateSoundAndMusic()
    {
        // A saved 1 means off; any other value, including the default 0, means on. Sound sets the
        // global listener volume to 2 or 0; music sets only musicSource to 0.4 or 0.
        int volume = PlayerPrefs.GetInt(TGLogicManager.USER_SOUND_OFF, 0);
        if (volume != 1)
        {
            AudioListener.volume = 2f;
        }
        else
        {
            AudioListener.volume = 0;
        }
        volume = PlayerPrefs.GetInt(TGLogicManager.USER_MUSIC_OFF, 0);
        if (volume != 1)
        {
            musicSource.volume = 0.4f;
        }
        else
        {
            musicSource.volume = 0;
        }
    }

    void UpdateHomeTextes()
    {
        // The best-score layout shows on the first home screen of a session or after a new best;
        // otherwise the last score shows with the best beneath it.
        if (!TGLogicManager.Instance.hasPlayedThisEnter || TGLogicManager.Instance.isNewBest)
        {
            // Marks the session as played, so later loads show the last score.
            TGLogicManager.Instance.hasPlayedThisEnter = true;


            homeScoreHintText.text = Lean.LeanLocalization.GetTranslationText("BEST");
            homeScoreText.text = PlayerPrefs.GetInt(TGLogicManager.USER_BEST) + string.Empty;

            homeTopText.gameObject.SetActive(false);
            Vector2 temptPos = homeScoreHintText.GetComponent<RectTransform>().anchoredPosition;
            homeScoreHintText.GetComponent<RectTransform>().anchoredPosition = new Vector2(temptPos.x, 194);

            temptPos = homeScoreText.GetComponent<RectTransform>().anchoredPosition;
            homeScoreText.GetComponent<RectTransform>().anchoredPosition = new Vector2(temptPos.x, -6);



            // A new best is submitted to the "best" leaderboard and the flag cleared. The two
            // children of the score text are then placed on either side of it by its width: for a
            // text 100 wide, child 0 goes to x -191 and child 1 to x 166.
            if (TGLogicManager.Instance.isNewBest)
            {
                SA_Singleton<UM_GameServiceManager>.instance.SubmitScore("best", PlayerPrefs.GetInt(TGLogicManager.USER_BEST));
                TGLogicManager.Instance.isNewBest = false;
                scoreNewLabel.gameObject.SetActive(true);
                float tempWidth = homeScoreText.preferredWidth;
                int count = homeScoreText.transform.childCount;
                for (int i = 0; i < count; i++)
                {
                    homeScoreText.transform.GetChild(i).gameObject.SetActive(true);
                    if (i == 0)
                    {
                        homeScoreText.transform.GetChild(i).transform.localPosition = new Vector3(-141f - tempWidth * (0.5f), -17, 0);
                    }

                    if (i == 1)
                    {
                        homeScoreText.transform.GetChild(i).transform.localPosition = new Vector3(116f + tempWidth * (0.5f), -17, 0);
                    }
                }
            }
        }
        else
        {
            homeScoreHintText.text = Lean.LeanLocalization.GetTranslationText("SCORE");
            homeScoreText.text = TGLogicManager.Instance.lastScore + string.Empty;
            homeTopText.text = Lean.LeanLocalization.GetTranslationText("BEST") + " " + PlayerPrefs.GetInt(TGLogicManager.USER_BEST) + string.Empty;
        }

    }

    /// <summary>
    /// While a run is live, handles fever entry and exit, gauge drain and death, monster spawning
    /// and tile drops. The slider is updated every frame regardless.
    /// </summary>
    void Update()
    {
        if (isGaming)
        {
            //Fever mode
            if (!isOnFeverMode)
            {
                // Fever needs the gauge at 93% or more without a break for 0.7 s. With a max of
                // 100, a gauge of 95 held for 0.7 s starts it; any dip below 93 resets the timer
                // just below.
                if (targetCurrentValue >= targetMaxValue * 0.93f)
                {
                    maxContinueTimeDuration += Time.deltaTime;

                    if (maxContinueTimeDuration >= 0.7f)
                    {
                        maxContinueTimeDuration = 0;
                        StartCoroutine(TurnOnFeverMode());
                    }
                }
            }

            if (targetCurrentValue < targetMaxValue * 0.93f)
            {
                maxContinueTimeDuration = 0;
            }

            // Fever ends after feverModeTime seconds or as soon as the player is locked.
            // TurnOffFeverMode clears the flag at once, so it is started only once.
            if (isOnFeverMode)
            {
                feverModeCurrentTime += Time.deltaTime;
                if (feverModeCurrentTime >= feverModeTime || !player.canMove)
                {
                    StartCoroutine(TurnOffFeverMode());
                }
            }


            // No drain during fever or while player.canMove is false.
            if (!isOnFeverMode)
            {
                if (player.canMove)
                {
                    targetCurrentValue -= lastPerSecond * Time.deltaTime;
                }

            }

            targetCurrentValue = Mathf.Max(0.0f, targetCurrentValue);

            // PlayerHpOutDie clears isGaming before its first yield, so this branch runs in one
            // frame only.
            if (targetCurrentValue <= 0)
            {
                StartCoroutine(PlayerHpOutDie());
                StartCoroutine(TurnOffFeverMode());
            }

            targetCurrentValue = Mathf.Max(targetCurrentValue, 0.0f);

            currentTimerToGenerateMonsters += Time.deltaTime;

            // Destroyed monsters compare equal to null and are removed before counting.
            monsters.RemoveAll(x => x == null);

            // Spawns when no monster is left or the timer has run out, but only under the cap and
            // while the player can move. The timer resets only on a spawn, so an expired timer
            // spawns on the first frame that allows it.
            if (monsters.Count == 0 || currentTimerToGenerateMonsters >= targetTimeToGenerateMonsters)
            {
                if (monsters.Count < targetMonstersNumber && player.canMove)
                {
                    currentTimerToGenerateMonsters = 0;
                    Vector2 pos = map.PickAVLocationToGenerateEnemy(5, 10);
                    TGMonster monster = CreateMonsterAtPosVitural(new Vector3(pos.x, pos.y, 0.7f));
                    monsters.Add(monster);
                }
            }

            UpdateDroping();
        }

        // Low-gauge warning: below 30% but not empty, the fill pulses toward red. Otherwise any
        // pulse is killed and the fill reset to white.
        if (player.canMove && targetCurrentValue < targetMaxValue * 0.3f && targetCurrentValue > 0.0004f)
        {
            if (!DOTween.IsTweening(hpSlider.fillRect.GetComponent<Image>()))
            {
                hpSlider.fillRect.GetComponent<Image>().DOColor(new Color(1f, 0.3921569f, 0.3921569f, 1f), 0.3f).SetLoops(-1, LoopType.Yoyo);
            }
        }
        else
        {
            if (DOTween.IsTweening(hpSlider.fillRect.GetComponent<Image>()))
            {
                hpSlider.fillRect.GetComponent<Image>().DOKill();
                hpSlider.fillRect.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
            }
        }

        UpdateSmokeParticles();

        // Clamped gauge fraction. At 0.0004 or below the fill turns transparent, so an empty bar
        // shows nothing.
        float target = Mathf.Min(Mathf.Max((targetCurrentValue / targetMaxValue), 0), 1);
        showingHpValue = target;
        if (showingHpValue <= 0.0004f)
        {
            hpSlider.fillRect.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
            hpSlider.fillRect.GetComponent<Image>().DOKill();
        }
        else
        {
            Color c = hpSlider.fillRect.GetComponent<Image>().color;
            c.a = 1;
            hpSlider.fillRect.GetComponent<Image>().color = c;
        }


        // Eases the slider toward the gauge at 8 times frame time, smoothing the jumps from steps
        // and meat.
        hpSlider.value = Mathf.Lerp(hpSlider.value, showingHpValue, Time.deltaTime * 8);
    }

    public Transform lastGrave;

    /// <summary>
    /// Death by an empty gauge. Everything before the first yield runs inside StartCoroutine, so
    /// input, camera follow and isGaming are off before Update's next frame.
    /// </summary>
    public IEnumerator PlayerHpOutDie()
    {
        musicSource.Pause();
        hpSlider.transform.DOPunchScale(new Vector3(1.3f, 1.3f, 1), 0.9f, 3, 1);
        hpSlider.transform.FindChild("Background").GetComponent<Image>().DOColor(new Color(1f, 0.3f, 0.3f, 1f), 0.8f).From();

        GetInstance().cam.failClip.PlayClipAtPoint(transform.position, 0.3f);

        player.canMove = false;
        player.shadow.color = new Color(0, 0, 0, 0);
        player.lastPos = player.targetPos;
        cam.enabled = false;
        isGaming = false;

        // The grave drops with a bounce from 3 units above the projection of the player's rounded
        // cell to 0.3 below it. The tomb sound plays 0.15 s in.
        Transform grave = Instantiate(player.hpOutGravePrefab);
        Vector3 playerIsoPos = TGUtility.IntlizeVector(player.isoObject.Position);
        Vector3 graveStartPos = player.isoObject.isoProjection(playerIsoPos);
        Vector3 graveEndPos = graveStartPos;
        graveStartPos.y += 3;
        graveEndPos.y -= 0.3f;

        grave.position = graveStartPos;
        grave.DOMove(graveEndPos, 0.4f).SetEase(Ease.OutBounce);

        Sequence ses = DOTween.Sequence();
        ses.AppendInterval(0.15f);
        ses.AppendCallback(()=> {
            GetInstance().cam.tombClip.PlayClipAtPoint(transform.position, 1);

        });

        lastGrave = grave;

        yield return new WaitForSeconds(0.1f);
        Transform dust = Instantiate(player.moveOutGraveDustPrefab);

        Vector3 dustPos = graveEndPos;
        dustPos.y -= 0.3f;

        dust.position = dustPos;


        // The player squashes to zero height and its body is hidden; after 0.6 s the revive menu
        // opens.
        Vector3 playerOriginalScale = player.transform.localScale;
        yield return player.transform.DOScaleY(0, 0.2f).WaitForCompletion();
        player.body.color = new Color(1, 1, 1, 0);

        yield return new WaitForSeconds(0.6f);

        ShowRelifeMenu();
        deadTimes++;

        // Scale is restored after the menu opens; the body stays hidden by its alpha until a
        // revive fades it in.
        player.transform.localScale = playerOriginalScale;



    }


   
    /// <summary>
    /// Fever turns off gauge drain and raises the monster cap and spawn rate.
    /// </summary>
    public bool isOnFeverMode = false;
    public Text feverLabel;
    public float feverModeCurrentTime = 0;
    public float feverModeTime = 5;
    public Transform feverFire;
    
    /// <summary>
    /// How long the gauge has stayed at 93% or more without a break.
    /// </summary>
    float maxContinueTimeDuration = 0;

    /// <summary>
    /// Sets the flag and shows the fire at once. After 0.4 s it applies the fever spawn settings
    /// only if fever was not ended in between, for example by a death. The first fever ever also
    /// shows a one-time hint.
    /// </summary>
    public IEnumerator TurnOnFeverMode()
    {
        feverModeCurrentTime = 0;
        
        isOnFeverMode = true;
        feverFire.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.4f);
        
        if (isOnFeverMode)
        {
            targetMonstersNumber = feverMonstersNumber;
            targetTimeToGenerateMonsters = 0.5f;
            feverLabel.gameObject.SetActive(true);
            feverLabel.transform.DOShakeRotation(0.8f, 30, 5, 30).SetLoops(-1).SetEase(Ease.Linear);
            feverLabel.transform.localScale = new Vector3(0,1,1);
            feverLabel.transform.DOScale(new Vector3(1.4f, 1.4f, 1f), 0.5f).SetEase(Ease.OutElastic);
            yield return new WaitForSeconds(0.4f);

            if (PlayerPrefs.GetInt(TGLogicManager.USER_SHOWN_TUT_FEVER, 0) == 0)
            {
                PlayerPrefs.SetInt(TGLogicManager.USER_SHOWN_TUT_FEVER, 1);
                HintFeverMode();
               
            }
        }
    }

    public void HintFeverMode()
    {
        // Freezes scaled time until the hint window's callback sets it back to 1.
        Time.timeScale = 0;
        string s = "IN FEVER MODE, MORE ANIMALS WILL APPEAR!";
        ROWindowsHelper.getInstance().PopConfirmWindowFever(string.Empty, Lean.LeanLocalization.GetTranslationText(s), false, (confirmed) => { Time.timeScale = 1; });
    }

    /// <summary>
    /// Does nothing unless fever is on, and clears the flag at once so repeated calls act once.
    /// After 0.1 s, unless fever has restarted, spawning returns to normal with a 2 s interval.
    /// When the label has shrunk away, the gauge is set to 80%.
    /// </summary>
    public IEnumerator TurnOffFeverMode()
    {

        if (isOnFeverMode)
        {
            isOnFeverMode = false;
            feverFire.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.1f);
            if (!isOnFeverMode)
            {
                targetMonstersNumber = normalMonstersNumber;
                targetTimeToGenerateMonsters = 2;
                feverLabel.transform.localScale = new Vector3(1.4f, 1.4f, 1f);
                feverLabel.transform.DOScale(new Vector3(0f, 1f, 1f), 0.3f).SetEase(Ease.InElastic).OnComplete(() => {
                    targetCurrentValue = targetMaxValue * 0.8f;
                    feverLabel.gameObject.SetActive(false);
                });
            }
        }
    }

    void UpdateDroping()
    {
        // Drop interval is 0.1 + 1.9 × gauge fraction, with the fraction floored at 0.1. A full
        // gauge gives 2 s, half gives 1.05 s, and 10% or less gives 0.29 s, so a weak gauge makes
        // the floor vanish faster.
        float value = targetCurrentValue / targetMaxValue;
        value = Mathf.Max(value, 0.1f);

        targetTimeToDropTiles = 0.1f + 1.9f * value;

        currentTimeToDropTiles += Time.deltaTime;

        if (currentTimeToDropTiles >= targetTimeToDropTiles)
        {
            currentTimeToDropTiles = 0;
            DropFurthestTiles();
        }
    }

    List<Transform> GetFurhestTilesFromMap()
    {
        // Picks the map tiles to drop next. The reference point lies 50 cells behind the player's
        // last reached tile on both axes. Candidates are tiles behind the player on some axis,
        // plus the player's own cell. Those with the smallest distance to the reference point win,
        // and all ties are returned together.
        int childCount = map.transform.childCount;
        Vector3 playerTargetIso = TGUtility.IntlizeVector(player.targetAvailabePos);

        Vector3 playerFarOutOfMapPos = playerTargetIso;
        playerFarOutOfMapPos.y -= 50;
        playerFarOutOfMapPos.x -= 50;

        List<Transform> furthest = new List<Transform>();
        int currentFurthestDis = int.MaxValue;
        for (int i = 0; i < childCount; i++)
        {
            Transform tf = map.transform.GetChild(i);
            IsoObject iso = tf.GetComponent<IsoObject>();
            Vector3 tfIsoPos = TGUtility.IntlizeVector(iso.Position);
            if (playerTargetIso.x > tfIsoPos.x || playerTargetIso.y > tfIsoPos.y || (playerTargetIso.x == tfIsoPos.x && playerTargetIso.y == tfIsoPos.y))
            {
                int tempDis = TGUtility.ManhatonRoundedDistanceWith(playerFarOutOfMapPos, tfIsoPos);
                // Distances below 84 are raised to 84. Every candidate that far behind therefore
                // ties, and they all drop in the same pass.
                tempDis = Mathf.Max(84, tempDis);
                

                if (tempDis < currentFurthestDis)
                {
                    furthest.Clear();
                    furthest.Add(tf);
                    currentFurthestDis = tempDis;
                }
                else if (tempDis == currentFurthestDis)
                {
                    furthest.Add(tf);
                }
            }
        }

        Debug.Log("tar dis is " + currentFurthestDis);

        return furthest;
    }

    /// <summary>
    /// Destroys dropped tiles whose world y is more than 8 units below the camera view: children of
    /// miscTiles that carry both IsoObject and TGTile. It gathers them first and destroys them
    /// after the scan.
    /// </summary>
    public void CleanUselessMiscTilesFromMap()
    {
        List<Transform> needToDestory = new List<Transform>();

        int miscsCount = miscTiles.childCount;
        Bounds viewBounds = ROHelper.ViewPortInCamWorldBounds();

        for (int i = 0; i < miscsCount; i++)
        {
            Transform child = miscTiles.GetChild(i);
            if (child.GetComponent<IsoObject>() != null && child.GetComponent<TGTile>() != null)
            {
                IsoObject iso = child.GetComponent<IsoObject>();
                if (iso.transform.position.y < (viewBounds.min.y - 8))
                {
                    needToDestory.Add(iso.transform);
                }
            }
        }

        for (int i = 0; i < needToDestory.Count; i++)
        {
            Transform tf = needToDestory[i];
            Destroy(tf.gameObject);
        }


    }

    /// <summary>
    /// Sinks each chosen tile to z -6 over 0.5 s while fading it and what is on it. Monsters within
    /// distance 1 fade and are destroyed, and a coin on the tile fades. Dropped tiles move under
    /// miscTiles with their renderer off, so they are no longer map children and are not picked
    /// again.
    /// </summary>
    private void DropFurthestTiles()
    {
        // get player position as base pose;
        List<Transform> furthest = GetFurhestTilesFromMap();


        Bounds viewBounds = ROHelper.ViewPortInCamWorldBounds();
        Vector3 playerIsoPos = TGUtility.IntlizeVector(player.isoObject.Position);

        for (int i = 0; i < furthest.Count; i++)
        {
            Transform tf = furthest[i];
            IsoObject isoo = tf.GetComponent<IsoObject>();
            Vector3 endPs = TGUtility.IntlizeVector(isoo.Position);
            endPs.z = -6;

            DOTween.To(() => { return isoo.Position; }, x => isoo.Position = x, endPs, 0.5f).SetEase(Ease.InSine);

            foreach (TGMonster m in monsters)
            {
                Vector3 monIso =TGUtility.IntlizeVector( m.isoObject.Position);
                if (TGUtility.ManhatonRoundedDistanceWith(monIso, isoo.Position) <= 1)
                {
                    SpriteRenderer[] itemsi = m.GetComponentsInChildren<SpriteRenderer>();
                    foreach (SpriteRenderer itemm in itemsi)
                    {
                        itemm.DOFade(0, 0.6f).OnComplete(() => { Destroy(m); });

                    }
                }
            }
            

            if (isoo.GetComponentInChildren<TGCoin>())
            {
                isoo.GetComponentInChildren<TGCoin>().GetComponent<SpriteRenderer>().DOFade(0, 0.6f);
            }

            isoo.GetComponent<TGTile>().spriteRenderer.DOFade(0, 0.6f);

            // Only a tile at the player's exact cell, with the player still able to move, kills.
            // The tile and its position are saved for a revive, and the player fades and slides to
            // the cell at z 1 (-6 + 7). continue keeps this tile under the map so
            // RelifeFromDeadBlock can raise it.
            if (isoo.Position.x == playerIsoPos.x)
            {
                if (isoo.Position.y == playerIsoPos.y)
                {
                    if (player.canMove)
                    {
                        deadBlock = tf;
                        deadBlockPos = isoo.Position;
                        endPs.z += 7;

                        player.canMove = false;
                        player.body.DOFade(0, 0.3f);

                        DOTween.To(() => { return player.isoObject.Position; }, x => player.isoObject.Position = x, endPs, 0.6f).SetEase(Ease.InSine).OnComplete(() =>
                        {
                            
                        });

                        GetInstance().GameOver();
                        continue;
                        
                    }
                }
            }

            tf.parent = miscTiles;
            tf.GetComponent<SpriteRenderer>().enabled = false;
        }

        // Removes off-screen leftovers after every drop.
        CleanUselessMiscTilesFromMap();
    }

    void Awake()
    {
        // Awake runs before any Start in the scene, so other objects can rely on GetInstance in
        // their Start; the map also gets its back-reference here.
        instance = this;
        map.game = this;
    }

    public void GetScoreMeatAtPos(Vector3 pos, int multipler = 1)
    {
        // The gauge gain is immediate; the score point is added only when the meat icon reaches
        // the HUD.
        targetCurrentValue += pushValue;

        Transform meat = Instantiate(scoreMeatPrefab);
        meat.localScale = Vector3.zero;
        meat.parent = uiObjLayer;

        // Maps the world point through the game camera's viewport into the UI camera's world
        // space, so the icon appears over that spot. It pops in over 0.3 s, flies to the HUD in
        // 0.3 s, then scores and is destroyed.
        Vector3 screenPos = cam.GetComponent<Camera>().WorldToViewportPoint(pos);
        screenPos = uiCam.ViewportToWorldPoint(screenPos);
        meat.position = screenPos;
        Sequence m = DOTween.Sequence();
        m.Append(meat.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack));
        m.Append(meat.DOMove(gameUIMeat.position, 0.3f));
        m.AppendCallback(() =>
        {
            currentScore++;
            UpdateScore();
            Destroy(meat.gameObject);
        });
    }

    public void GetCoinAtPos(Vector3 pos)
    {
        Transform coin = Instantiate(scoreCoinPrefab);
        coin.localScale = Vector3.zero;
        coin.parent = uiObjLayer;

        // Same viewport mapping and flight as the meat; the coin is banked only when the flight
        // ends.
        Vector3 screenPos = cam.GetComponent<Camera>().WorldToViewportPoint(pos);
        screenPos = uiCam.ViewportToWorldPoint(screenPos);
        coin.position = screenPos;
        Sequence m = DOTween.Sequence();
        m.Append(coin.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack));
        m.Append(coin.DOMove(gameUICoin.position, 0.3f));

        m.AppendCallback(() =>
        {
            AddCoin(1);

            Destroy(coin.gameObject);
        });

    }

    public void AddCoin(int num)
    {
        // The coin balance lives in PlayerPrefs; the notification tells coin displays to refresh.
        int coins = PlayerPrefs.GetInt(TGLogicManager.USER_COINS, 0);
        coins += num;
        PlayerPrefs.SetInt(TGLogicManager.USER_COINS, coins);

        NotificationCenter.DefaultCenter.PostNotification(this, "coinsChanged");
    }

    /// <summary>
    /// Revive after the player's tile sank. It closes the revive window, re-shows the saved tile
    /// and tweens it back to deadBlockPos. The player is tweened onto it at z 1 while its body
    /// fades in.
    /// </summary>
    IEnumerator RelifeFromDeadBlock()
    {
        player.body.DOFade(1, 0.3f);
        windowsHelper.DismissMenuAndLayBlackLayerWithAnimation(replayWindow, false, false);
        cam.enabled = true;

        IsoObject lockIso = deadBlock.GetComponent<IsoObject>();
        lockIso.GetComponent<SpriteRenderer>().enabled = true;
        lockIso.GetComponent<SpriteRenderer>().DOFade(1, 0.2f);


        DOTween.To(() => { return lockIso.Position; }, x => lockIso.Position = x, deadBlockPos, 0.6f).SetEase(Ease.OutSine);

        Vector3 playerPos = deadBlockPos;
        playerPos.z = 1;
        player.body.GetComponent<SpriteRenderer>().enabled = true;
        player.body.GetComponent<SpriteRenderer>().DOFade(1, 0.2f);
        yield return DOTween.To(() => { return player.isoObject.Position; }, x => player.isoObject.Position = x, playerPos, 0.6f).SetEase(Ease.OutSine).WaitForCompletion();

        GetInstance().cam.jumpClip.PlayClipAtPoint(transform.position, 1);
        // Input returns only after the 0.6 s rise. deadBlock is cleared so a later death takes the
        // ordinary revive path unless the tile sinks again.
        player.canMove = true;

        deadBlock = null;
    }

    /// <summary>
    /// Shared revive step once the countdown ends.
    /// </summary>
    public void LetsRelife()
    {
        if (lastGrave != null)
        {
            lastGrave.GetComponent<SpriteRenderer>().DOFade(0, 0.4f);
            // A grave with exactly one child also hides that child.
            if (lastGrave.childCount == 1)
            {
                lastGrave.GetChild(0).gameObject.SetActive(false);
            }
        }


        player.isoObject.autoDepth = true;
        musicSource.Play();

        player.shadow.color = new Color(0, 0, 0, 0.5f);
        // Cleared so the next move restarts play through PlayerMoveTo; isGaming stays off until
        // then. Drop timing and the gauge are reset below.
        gameStarted = false;

        targetTimeToDropTiles = 2;
        currentTimeToDropTiles = 0;

        targetCurrentValue = (targetMaxValue / 2);

        // deadBlock decides between raising the sunk tile and the player's own revive.
        if (deadBlock != null)
        {
            StartCoroutine(RelifeFromDeadBlock());
        }
        else
        {
            player.body.DOFade(1, 0.3f);
            windowsHelper.DismissMenuAndLayBlackLayerWithAnimation(replayWindow, false, false);




            cam.enabled = true;
            player.PlayerRelife();
        }
    }

    public void RelifeCancelButtonTapped()
    {
        // Ends the run. It stores the score for the home screen, saves a new best and flags it for
        // UpdateHomeTextes, then reloads the scene.
        TGLogicManager.Instance.lastScore = currentScore;

        if (PlayerPrefs.GetInt(TGLogicManager.USER_BEST) < currentScore)
        {
            PlayerPrefs.SetInt(TGLogicManager.USER_BEST, currentScore);
            TGLogicManager.Instance.isNewBest = true;
        }

        StartCoroutine(IEReload());
    }

    /// <summary>
    /// The reload resets every field of this controller; only PlayerPrefs and TGLogicManager carry
    /// over. The 0.5 s wait is in scaled time, so timeScale must be nonzero for the reload to
    /// happen.
    /// </summary>
    public IEnumerator IEReload()
    {
        ROWindowsHelper.getInstance().ShowBlackLayer(uiTransform, 90, true, 1f);
        yield return new WaitForSeconds(0.5f);
        Application.LoadLevel("game");
    }

    /// <summary>
    /// Ends native recording when it is enabled and records whether a file should now exist; runs
    /// on each revive menu and on replay.
    /// </summary>
    public void RefreshRecord()
    {
        if (TGLogicManager.Instance.GetRecording())
        {
            RONativeBridge.Instance.CallFromUnity("EndRecording", string.Empty);
        }
        if (TGLogicManager.Instance.GetRecording())
        {
            TGLogicManager.Instance.hasRecordFile = true;
        }
        else
        {
            TGLogicManager.Instance.hasRecordFile = false;
        }
    }

    /// <summary>
    /// Spawns a monster under this controller and picks its tier from stepCount: tier 1 below 30
    /// steps, tier 2 below 80, and so on up to tier 10 from 660 steps.
    /// </summary>
    public TGMonster CreateMonsterAtPosVitural(Vector3 p)
    {
        Transform t = Instantiate(monsterPrefab);
        t.GetComponent<TGMonster>().ShowAtPos(p);
        t.transform.parent = this.transform;
        int jumpNum = 0;

        if (stepCount < 30)
        {
            jumpNum = 1;
        }
        else if (stepCount < 80)
        {
            jumpNum = 2;
        }
        else if (stepCount < 140)
        {
            jumpNum = 3;
        }
        else if (stepCount < 200)
        {
            jumpNum = 4;
        }
        else if (stepCount < 240)
        {
            jumpNum = 5;
        }
        else if (stepCount < 390)
        {
            jumpNum = 6;
            // In this step range the normal cap becomes 3 and the live cap 7. The fever coroutines
            // later set targetMonstersNumber again from normalMonstersNumber or
            // feverMonstersNumber.
            normalMonstersNumber = 3;
            targetMonstersNumber = 7;
        }
        else if (stepCount < 460)
        {
            jumpNum = 7;
        }
        else if (stepCount < 560)
        {
            jumpNum = 8;
        }
        else if (stepCount < 660)
        {
            jumpNum = 9;
        }
        else if (stepCount < 880)
        {
            jumpNum = 10;
        }
        else if (stepCount < 1100)
        {
            jumpNum = 10;
        }
        else if (stepCount < 1300)
        {
            jumpNum = 10;
        }
        else
        {
            jumpNum = 10;
        }

        List<Sprite> sps = monsterSpritesClasses[jumpNum].prefabs;
        List<Vector2> shadowVs = monsterSpritesClasses[jumpNum].shadowOffsets;
        List<float> sscales = monsterSpritesClasses[jumpNum].scales;

        // Integer Random.Range excludes its upper bound, so the index fits any non-empty list; the
        // same index selects the shadow offset and scale.
        int sindex = UnityEngine.Random.Range(0, sps.Count);

        t.GetComponent<TGMonster>().body.sprite = sps[sindex];
        t.GetComponent<TGMonster>().shadow.transform.localPosition = shadowVs[sindex];
        t.GetComponent<TGMonster>().shadow.transform.localScale = new Vector3(sscales[sindex], sscales[sindex], 1);

        t.GetComponent<TGMonster>().mIndex = jumpNum;
        t.GetComponent<TGMonster>().mmIndex = sindex;

        t.GetComponent<TGMonster>().UpdateMonsterBodyPos();

        // A higher tier gives a shorter move duration. For example, 100 steps give tier 3, so 0.5
        // s and a tontDis of 9.
        if (jumpNum == 0)
        {
            t.GetComponent<TGMonster>().targetMoveDuration = 0.8f;
            t.GetComponent<TGMonster>().tontDis = 6;
        }
        else if (jumpNum == 1)
        {
            t.GetComponent<TGMonster>().targetMoveDuration = 0.7f;
            t.GetComponent<TGMonster>().tontDis = 7;
        }
        else if (jumpNum == 2)
        {
            t.GetComponent<TGMonster>().targetMoveDuration = 0.6f;
            t.GetComponent<TGMonster>().tontDis = 8;
        }
        else if (jumpNum == 3)
        {
            t.GetComponent<TGMonster>().targetMoveDuration = 0.5f;
            t.GetComponent<TGMonster>().tontDis = 9;
        }
        else if (jumpNum == 4)
        {
            t.GetComponent<TGMonster>().targetMoveDuration = 0.5f;
            t.GetComponent<TGMonster>().tontDis = 10;
        }
        else if (jumpNum == 5)
        {
            t.GetComponent<TGMonster>().targetMoveDuration = 0.4f;
            t.GetComponent<TGMonster>().tontDis = 11;

        }
        else if (jumpNum == 6)
        {
            t.GetComponent<TGMonster>().targetMoveDuration = 0.3f;
            t.GetComponent<TGMonster>().tontDis = 11;
        }
        else if (jumpNum == 7)
        {
            t.GetComponent<TGMonster>().targetMoveDuration = 0.3f;
            t.GetComponent<TGMonster>().tontDis = 11;
        }
        else if (jumpNum == 8)
        {
            t.GetComponent<TGMonster>().targetMoveDuration = 0.25f;
            t.GetComponent<TGMonster>().tontDis = 7;
        }
        else if (jumpNum == 9)
        {
            t.GetComponent<TGMonster>().targetMoveDuration = 0.25f;
            t.GetComponent<TGMonster>().tontDis = 7;
        }
        else
        {
            t.GetComponent<TGMonster>().targetMoveDuration = 0.22f;
            t.GetComponent<TGMonster>().tontDis = 7;
        }


        return t.GetComponent<TGMonster>();
    }

    public void ShopButtonTapped()
    {

        SetupCharactersInShop();
        windowsHelper.ShowMenuAndLayBlackLayerNoAnimation(shopLayer, 30);
    }

    /// <summary>
    /// Clears both tutorial flags so the tutorial plays again on the next start, then shows the
    /// instructions.
    /// </summary>
    public void HowToPlayTapped()
    {
        PlayerPrefs.SetInt(TGLogicManager.USER_SHOWN_TUT, 0);
        PlayerPrefs.SetInt("TUT_SHOWN", 0);

        string s = "HOWTOPLAY";

        ROWindowsHelper.getInstance().PopConfirmWindow(Lean.LeanLocalization.GetTranslationText("HOW TO PLAY"), Lean.LeanLocalization.GetTranslationText(s), false, null, 50);
    }

    /// <summary>
    /// Builds the shop cards once per scene, only while the scroll content is empty, placing them
    /// 317 units apart from x 600.
    /// </summary>
    public void SetupCharactersInShop()
    {
        Vector2 targetPos = new Vector2(600, 15);
        if (shopScrollRect.scroll.content.childCount <= 0)
        {
            for (int i = 0; i < TGLogicManager.Instance.charInfos.Count; i++)
            {
                TGCharacterInfo charInfo = TGLogicManager.Instance.charInfos[i];
                Transform singleCharacter = Instantiate(shopSingleCharacterPrefab);
                singleCharacter.parent = shopScrollRect.scroll.content;
                singleCharacter.GetComponent<RectTransform>().anchoredPosition = targetPos;
                singleCharacter.GetComponent<Image>().sprite = charFronts[charInfo._imageIndex];
                singleCharacter.GetComponent<Image>().SetNativeSize();

                bool isUnlocked = false;
                // Character 0 is always unlocked; locked characters are tinted black.
                if (PlayerPrefs.GetInt(TGLogicManager.USER_UNLOCK_CHARACTER_AT_INDEX + i, 0) == 1 || i == 0)
                {
                    isUnlocked = true;
                }

                if (!isUnlocked)
                {
                    singleCharacter.GetComponent<Image>().color = new Color(0, 0, 0, 1);
                }



                targetPos.x += 317;
                singleCharacter.localScale = Vector3.one;

            }
        }

        Vector2 size = shopScrollRect.scroll.content.GetComponent<RectTransform>().sizeDelta;
        // Content width is 317 per character plus 900; for five characters, 2485.
        size.x = 317 * TGLogicManager.Instance.charInfos.Count + 900;
        shopScrollRect.scroll.content.GetComponent<RectTransform>().sizeDelta = size;
    }

    public void UpdateCharacter()
    {
        // Applies the saved character index, default 0, to the player; charBacks must have an
        // entry at that index.
        int c = PlayerPrefs.GetInt(TGLogicManager.USER_SELECTED_CHARACTER_INDEX, 0);
        player.body.GetComponent<SpriteRenderer>().sprite = charBacks[c];
        player.playerIndex = c;
        player.UpdateBodyPos();
    }

    public void ShopCloseButtonTapped()
    {
        windowsHelper.DismissMenuAndLayBlackLayerNoAnimation(shopLayer, false);
    }

    public void SettingButtonTapped()
    {
        windowsHelper.ShowMenuAndLayBlackLayerWithAnimation(settingsLayer, 30, false);
    }

    public void SettingButtonCloseTapped()
    {        
        windowsHelper.DismissMenuAndLayBlackLayerWithAnimation(settingsLayer, false, false);
    }

    public Button getCoinsButton;
    public Button weiboButton;
    public Button aboutUsCloseButton;
    public Text scoreNewLabel;
    public bool hasShownVideo;
    public void AboutUsButtonTapped()
    {
        // The Weibo button appears only in Chinese, and the close button moves down to make room
        // for it.
        if (Lean.LeanLocalization.GetInstance().CurrentLanguage == "Chinese")
        {
            weiboButton.gameObject.SetActive(true);
            aboutUsCloseButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -423);
        }
        else
        {
            weiboButton.gameObject.SetActive(false);
            aboutUsCloseButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -245);
        }
        
        windowsHelper.ShowMenuAndLayBlackLayerWithAnimation(aboutusLayer, 30, false);
    }

    public void AboutUsButtonCloseTapped()
    {
        windowsHelper.DismissMenuAndLayBlackLayerWithAnimation(aboutusLayer, false, false);
    }

    public void PauseButtonTapped()
    {
        // Pauses by stopping scaled time; PauseButtonCloseTapped restores it.
        Time.timeScale = 0;
        windowsHelper.ShowMenuAndLayBlackLayerWithAnimation(pauseLayer, 30, true);
    }

    public void PauseButtonCloseTapped()
    {
        Time.timeScale = 1;
        windowsHelper.DismissMenuAndLayBlackLayerWithAnimation(pauseLayer, false, true);
    }

    public void GameCenterButtonButtonTapped()
    {
        // Opens the "best" leaderboard only when connected; otherwise shows a localized error.
        if (SA_Singleton<UM_GameServiceManager>.instance.ConnectionSate == UM_ConnectionState.CONNECTED)
        {
            SA_Singleton<UM_GameServiceManager>.instance.ShowLeaderBoardUI("best");
        }
        else {
            ROWindowsHelper.getInstance().PopConfirmWindow(string.Empty, Lean.LeanLocalization.GetTranslationText("LEADERBOARD_ERROR"), false, null, 50);
        }

    }





    public void SharButtonTapped()
    {
        int bestScore = PlayerPrefs.GetInt(TGLogicManager.USER_BEST, 0);


        // Fills the localized share text with the saved best score.
        string s = string.Format(Lean.LeanLocalization.GetTranslationText("SHARE_APP"), bestScore) + " " + Lean.LeanLocalization.GetTranslationText("LINK_ANDROID");

        UM_ShareUtility.ShareMedia("SHARE", s);
    }


    public void FacebookButtonTapped()
    {
        Application.OpenURL("https://www.facebook.com/samplegamesteam");
    }

    public void TwitterButtonTapped()
    {
        Application.OpenURL("https://twitter.com/samplegamesteam");
    }

    public void WeiboButtonTapped()
    {
        Application.OpenURL("http://weibo.com/1000000000");
    }

    public void GetCoinsButtonTapped()
    {
        // The button is hidden on tap, so it works once per scene.
        getCoinsButton.gameObject.SetActive(false);

        if (HZIncentivizedAd.isAvailable())
        {
            HZIncentivizedAd.AdDisplayListener listener = delegate (string adState, string adTag)
            {

                if (adState.Equals("show"))
                {

                }

                if (adState.Equals("hide"))
                {

                }

                if (adState.Equals("click"))
                {

                }

                if (adState.Equals("failed"))
                {

                }

                if (adState.Equals("available"))
                {

                }

                if (adState.Equals("fetch_failed"))
                {

                }

                // Only a complete view pays coinsToReward; an incomplete one shows a message. Both
                // fetch the next video.
                if (adState.Equals("incentivized_result_complete"))
                {
                    // The user has watched the entire video and should be given a reward.
                    Debug.Log("incentivized_result_complete");
                    RewardCoins();
                    HZIncentivizedAd.fetch();
                }

                if (adState.Equals("incentivized_result_incomplete"))
                {
                    // The user did not watch the entire video and should not be given a reward.
                    Debug.Log("incentivized_result_incomplete");
                    ROWindowsHelper.getInstance().PopConfirmWindow(string.Empty, Lean.LeanLocalization.GetTranslationText("Video not viewed complete."), false, null, 50);
                    HZIncentivizedAd.fetch();
                }

                Debug.Log("ad state is " + adState);
            };
            HZIncentivizedAd.setDisplayListener(listener);
            HZIncentivizedAd.show();

            // Resets TGLogicManager's attemptShowAdTimes once a video is shown.
            TGLogicManager.Instance.attemptShowAdTimes = 0;
        }
        else
        {
            ROWindowsHelper.getInstance().PopConfirmWindow(string.Empty, Lean.LeanLocalization.GetTranslationText("NO_VIDEO"), false, null, 50);
        }
        
    }
    
    private int coinsToReward = 2;
    public void RewardCoins()
    {
        AddCoin(coinsToReward);
        string s = coinsToReward + string.Empty;
        ROWindowsHelper.getInstance().PopConfirmWindowBuyDone(Lean.LeanLocalization.GetTranslationText("CONGRATS!"), string.Format(Lean.LeanLocalization.GetTranslationText("WOW! You get {0} coins!"), s), false, null);
    }

    public void RateButtonTapped()
    {
        UniRate.Instance.OpenRatePage();
    }

    public void HomeButtonTapped()
    {
        // Loads the other scene; no score is saved here.
        Application.LoadLevel("homeBuilding");
    }

    public void ReplayButtonTapped()
    {
        // Restores timeScale first, because a pause sets it to 0 and IEReload waits in scaled
        // time. Recording is closed before the reload.
        Time.timeScale = 1;
        RefreshRecord();

        StartCoroutine(IEReload());
    }

    public Transform coinsShop;

    /// <summary>
    /// Starts a paid or rewarded revive. The revive menu slides off by a screen height, and the
    /// countdown scales in and punches on 2 and on 1, then fades. After about 3.1 s of scaled time
    /// LetsRelife runs.
    /// </summary>
    public void PrepareCountDownAndRelife()
    {
        // The doubling comes after RelifeMenuTappedBuyAndGo has charged the current price, so the
        // first revive costs 2 and the next 4; video revives double it too.
        coinsToRevive *= 2;

        Sequence s = DOTween.Sequence();
        Transform countdown = Instantiate(countDownPrefab);
        countdown.localPosition = new Vector2(0, 0);
        Text cText = countdown.GetComponent<Text>();
        countdown.parent = gameUILayer.parent;
        countdown.localScale = new Vector3(0, 0, 0);

        s.Append(replayMenu.DOMoveY(-Screen.height, 0.2f).SetRelative(true));
        s.AppendCallback(() =>
        {
            ROWindowsHelper.getInstance().DismissMenuAndLayBlackLayerWithAnimation(replayMenu, false, false);
        });
        s.Append(countdown.DOScale(new Vector3(1, 1, 1), 0.5f).SetEase(Ease.OutBack));
        s.AppendInterval(0.5f);
        s.Append(countdown.DOPunchScale(new Vector3(1, 1, 0), 0.3f, 4, 0.5f));
        s.AppendCallback(() =>
        {
            cText.text = "2";
        });
        s.AppendInterval(0.5f);
        s.Append(countdown.DOPunchScale(new Vector3(1, 1, 0), 0.3f, 4, 0.5f));
        s.AppendCallback(() =>
        {
            cText.text = "1";
        });

        s.AppendInterval(0.5f);
        s.Append(cText.DOFade(0, 0.3f));
        s.AppendCallback(() =>
        {
            LetsRelife();
            Destroy(countdown.gameObject);
        });
    }

    //Relife menu control

    public void ShowRelifeMenu()
    {
        // Opens the revive menu with a 3-2-1 countdown and shows the current revive price on the
        // buy button.
        RefreshRecord();
        ROWindowsHelper.getInstance().ShowMenuAndLayBlackLayerWithAnimation(replayMenu, 10, false);
        Text t1 = replayMenu.FindChild("buyButton/Text").GetComponent<Text>();
        t1.text = coinsToRevive + string.Empty;

        Transform t2 = replayMenu.FindChild("watchVideoButton");
        Transform t3 = replayMenu.FindChild("buyButton");
        // The video option appears only if no video revive has completed this scene, a video is
        // ready and ads have not been removed. Otherwise the buy button moves to the centre.
        if (!hasShownVideo && HZIncentivizedAd.isAvailable() && PlayerPrefs.GetInt(TGLogicManager.USER_NOADS_UNLOCKED, 0) !=1)
        {
            t2.gameObject.SetActive(true);
            t3.localPosition = new Vector3(-280, 15);
        }
        else
        {
            t2.gameObject.SetActive(false);
            t3.localPosition = new Vector3(0, 15);
        }

        Transform c = replayMenu.Find("countDown");
        relifeState = "start";

        Text cText = c.GetComponent<Text>();
        cText.text = "3";
        float lifeTime = 3;

        Sequence seq = DOTween.Sequence();
        // SetUpdate(true) runs the countdown on unscaled time, so it keeps going when timeScale is
        // 0.
        seq.SetUpdate(true);

        replayMenu.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        cText.transform.localScale = new Vector3(1, 1, 1);

            // lifeTime - 2 gives a 1 s pause before each of three punches. After the last,
            // relifeState clears and the menu slides down by the UI height. The run then ends
            // through RelifeCancelButtonTapped unless a choice has killed this sequence first.
            seq.AppendInterval(lifeTime - 2);
            seq.Append(c.DOPunchScale(new Vector3(1, 1, 0), 0.3f, 4, 0.5f));
            seq.AppendCallback(() =>
            {
                cText.text = "2";
            });
            seq.AppendInterval(lifeTime - 2);
            seq.Append(c.DOPunchScale(new Vector3(1, 1, 0), 0.3f, 4, 0.5f));
            seq.AppendCallback(() =>
            {
                cText.text = "1";
            });
            seq.AppendInterval(lifeTime - 2);
            seq.Append(c.DOPunchScale(new Vector3(1, 1, 0), 0.3f, 4, 0.5f));
            seq.AppendCallback(() =>
            {
                relifeState = string.Empty;
            });

            seq.Append(replayMenu.DOMoveY(  -GetInstance().uiScreenSize.y, 0.2f).SetRelative(true));
            seq.AppendCallback(() =>
            {
                relifeState = string.Empty;
                RelifeCancelButtonTapped();
            });
        
            relifeSeq = seq;
        
    }

    /// <summary>
    /// Stops the automatic cancel, shrinks the countdown number, logs an analytics event and plays
    /// a rewarded video.
    /// </summary>
    public void RelifeMenuTappedVideoAndGo()
    {
        if (relifeSeq != null)
        {
            relifeSeq.Kill(false);
            relifeSeq = null;
        }
        Transform c = replayMenu.Find("countDown");
        Text cText = c.GetComponent<Text>();
        cText.transform.DOScale(0, 0.2f).SetEase(Ease.InBack);
        
        Umeng.Analytics.Event("will_see_video");
         if (HZIncentivizedAd.isAvailable())
        {
            HZIncentivizedAd.AdDisplayListener listener = delegate (string adState, string adTag)
            {

                if (adState.Equals("show"))
                {

                }

                if (adState.Equals("hide"))
                {

                }

                if (adState.Equals("click"))
                {

                }

                if (adState.Equals("failed"))
                {

                }

                if (adState.Equals("available"))
                {

                }

                if (adState.Equals("fetch_failed"))
                {

                }

                // Both complete and incomplete results start the revive countdown. Only a complete
                // one sets hasShownVideo, which hides the video option in later revive menus.
                if (adState.Equals("incentivized_result_complete"))
                {
                    // The user has watched the entire video and should be given a reward.
                    Debug.Log("incentivized_result_complete");
                    PrepareCountDownAndRelife();
                    HZIncentivizedAd.fetch();

                    Umeng.Analytics.Event("success_video");
                    hasShownVideo = true;
                }

                if (adState.Equals("incentivized_result_incomplete"))
                {
                    Debug.Log("incentivized_result_incomplete");

                    PrepareCountDownAndRelife();
                    HZIncentivizedAd.fetch();
                    Umeng.Analytics.Event("success_video");
                }

                Debug.Log("ad state is " + adState);
            };
            HZIncentivizedAd.setDisplayListener(listener);
            HZIncentivizedAd.show();

            TGLogicManager.Instance.attemptShowAdTimes = 0;

        }
        else
        {
            ROWindowsHelper.getInstance().PopConfirmWindow(string.Empty, Lean.LeanLocalization.GetTranslationText("NO_VIDEO"), false, null, 50);
        }
    }

    /// <summary>
    /// Stops the automatic cancel and shrinks the countdown number.
    /// </summary>
    public void RelifeMenuTappedBuyAndGo()
    {
        if (relifeSeq != null)
        {
            relifeSeq.Kill(false);
            relifeSeq = null;
        }

        Transform c = replayMenu.Find("countDown");
        Text cText = c.GetComponent<Text>();
        cText.transform.DOScale(0, 0.2f).SetEase(Ease.InBack);

        bool isBuyLegal = false;
        int coins = PlayerPrefs.GetInt(TGLogicManager.USER_COINS, 0);
        // When the saved balance covers coinsToRevive, that amount is deducted and coin displays
        // are notified. The revive countdown then starts only if relifeState is still "start".
        if (coins >= coinsToRevive || isBuyLegal)
        {
            if (!isBuyLegal)
            {
                PlayerPrefs.SetInt(TGLogicManager.USER_COINS, coins - coinsToRevive);
                NotificationCenter.DefaultCenter.PostNotification(this, "coinsChanged");
            }

            if (relifeState == "start")
            {
                PrepareCountDownAndRelife();
            }
        }
        else
        {
            // With too few coins, a window offers the coin shop, which opens on confirm.
            ROWindowsHelper.getInstance().PopConfirmWindowNoCoins(string.Empty, Lean.LeanLocalization.GetTranslationText("COINS_NOT_ENOUGH"), true, (s) => { if (s) { GetInstance().windowsHelper.ShowMenuAndLayBlackLayerNoAnimation(GetInstance().coinsShop, 80); } });
        }
    }

    IEnumerator PrepareRelifeFallback()
    {
        float currentTimer = 0;
        while (currentTimer < 30)
        {
            currentTimer++;
            yield return new WaitForSeconds(1);
        }
    }
}
