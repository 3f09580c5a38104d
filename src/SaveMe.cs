/*
 * Runs the second-chance offer when base HP reaches zero. If a rewarded video from either ad
 * network is ready, Show pauses the game, locks input and starts a six-second countdown; otherwise
 * it hands over to the crystal-payment offer. Pressing the button plays the ad and shrinks the
 * panel, and then HideAndSaveMe restores HP, unlocks input and resumes through Game. If the
 * countdown runs out, the summary panel opens and the loss is logged to both analytics services.
 */
using System.Collections.Generic;
using UnityEngine;

using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

using UnityEngine.Advertisements;
using UnityEngine.Cloud.Analytics;

public class SaveMe : MonoBehaviour
{
    private const int APPODEAL_VIDEO = 2;

    private static SaveMe instance;
    public static SaveMe Instance {
        get {
            if (instance == null) {
                instance = GameObject.Find("SaveMe").GetComponent<SaveMe>();
            }
            return instance;
        }
    }

    public void OnDestroy() { 
        instance = null;
    }

    void Awake()
    {
        // Claims the cached instance during Awake only if none is cached yet.
        if (instance == null)
        {
            instance = this;
        }
        GetComponent<PackedSprite>().SetColor(Color.white);
    }

    public SpriteText counterText;
    public bool isShowed = false;
    private float timeToGameOver = 0;
    private float lastTime;
    private bool shopOpened = false;
    public UIButton saveMeButton;

    void Start()
    {
        // Reading Instance caches this component before deactivating, since Find cannot locate the
        // object once it is inactive. The panel is then recentred and keeps its depth.
        var go = SaveMe.Instance;
        gameObject.SetActive(false);
        Vector3 lp = gameObject.transform.localPosition;
        gameObject.transform.localPosition = new Vector3(0, 0, lp.z);
        GetComponent<PackedSprite>().SetColor(Color.white);
    }

    public void Show()
    {
        if (Appodeal.isLoaded(APPODEAL_VIDEO) || Advertisement.isReady("rewardedVideo")) {
            Debug.Log("save me Appo Loaded");
            isShowed = true;

            // Time.timeScale is 0, which freezes scaled time. For that reason Update measures the
            // countdown with realtimeSinceStartup, and the tween uses estimated time.
            timeToGameOver = 6;
            Time.timeScale = 0;

            gameObject.SetActive(true);
            // With gameOver set, HpText also stops playing damage sounds.
            Game.Instance.gameOver = true;

            lastTime = Time.realtimeSinceStartup;
            GameInputLocker.LockInput();

            saveMeButton.controlIsEnabled = true;

            transform.localScale = new Vector3(.5f, .5f, .5f);
            LeanTween.scale(gameObject, Vector3.one, 1f).setEase(LeanTweenType.easeOutElastic).setUseEstimatedTime(true);
        } else {
            Debug.Log("save me for money");
            SaveMeForCristals.Instance.Show();
        }
    }

    void OnSaveMe()
    {
        DoSave();
    }

    void OnShopClosed()
    {
        // Unsubscribes first so that a later shop close does not trigger another save, then tries
        // the ad again.
        BuyCrystals.Instance.OnShopClosed -= OnShopClosed;
        DoSave();
        shopOpened = false;
    }

    /// <summary>
    /// Prefers Appodeal over Unity Ads. When neither is ready, it returns false and changes
    /// nothing, so the panel and countdown carry on.
    /// </summary>
    bool DoSave()
    {
        if (Appodeal.isLoaded(APPODEAL_VIDEO))
        {
            Appodeal.show(APPODEAL_VIDEO);
            // Disabling the button also pauses the countdown in Update, so the timer cannot expire
            // while the ad plays.
            saveMeButton.controlIsEnabled = false;
            LeanTween.scale(gameObject, Vector3.zero, 0.4f)
                .setEase(LeanTweenType.easeOutSine)
                .setOnComplete(HideAndSaveMe)
                .setUseEstimatedTime(true);
            return true;
        }
        else if (Advertisement.isReady("rewardedVideo"))
        {
            Advertisement.Show("rewardedVideo");
            saveMeButton.controlIsEnabled = false;
            LeanTween.scale(gameObject, Vector3.zero, 0.4f)
                .setEase(LeanTweenType.easeOutSine)
                .setOnComplete(HideAndSaveMe)
                .setUseEstimatedTime(true);
            return true;
        }
        else
        {
            return false;
        }
    }

    void HideAndSaveMe()
    {
        gameObject.SetActive(false);
        Game.Instance.gameOver = false;
        HpText.Instance.OnSaveMe();
        isShowed = false;
        GameInputLocker.UnlockInput();
        Game.Instance.OnSaveMe();
    }

    // Update is called once per frame
    void Update()
    {
        // While the panel is hidden, paused by the shop or disabled, lastTime keeps following the
        // clock so no elapsed time builds up for the next active frame.
        if (!isShowed || shopOpened || !saveMeButton.controlIsEnabled)
        {
            lastTime = Time.realtimeSinceStartup;
            return;
        }

        float current = Time.realtimeSinceStartup;
        float delta = current - lastTime;
        lastTime = current;

        timeToGameOver -= delta;
        // The display truncates and clamps to 0..5: 6.0 shows 5, 5.9 shows 5, and 0.4 shows 0. The
        // panel closes only once the value drops below zero.
        int time = (int)timeToGameOver;
        time = Mathf.Clamp(time, 0, 5);

        counterText.Text = time.ToString();

        if (timeToGameOver < 0)
        {
            gameObject.SetActive(false);
            isShowed = false;

            Game.Instance.gameOver = true;
            // Restores normal time before showing the summary. The lost level is reported
            // one-based.
            Time.timeScale = 1;
            SummaryPanel.Instance.Init(0, 0, 0);
            SummaryPanel.Instance.Show();

            // Log Failed level
            string summaryEventName = "gameover";
            var gameOverEventData = new Dictionary<string, object>();
            gameOverEventData.Add("lose level ", Game.Instance.GetCurrentLevel() + 1);
            UnityAnalytics.CustomEvent(summaryEventName, gameOverEventData);
            GoogleAnalytics.Instance.LogEvent("gameplay", "lose level " + (Game.Instance.GetCurrentLevel() + 1), EnemySpawner.Instance.GetCurrentWave());
        }
    }
}
