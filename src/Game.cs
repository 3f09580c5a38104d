/*
 * Runs a single tower-defense level as a scene singleton. Awake builds the grid of cells, tile
 * images and barrier from the current level's settings. Start configures the enemy spawner, lays
 * out the tower buttons and plays the camera intro. When the intro's center move completes, either
 * the unlock popup or the GUI panels appear, and the lower panel's arrival sets startAnimFinished,
 * which gates all per-step work in FixedUpdate. FixedUpdate then starts the spawner, pays out
 * cash, watches for a shake gesture that fires armageddon and detects the win, which awards stars
 * and saves results. Leaving the level always goes through a fade and then a named method that
 * loads the Loading scene.
 */
using Soomla.Store;
using UnityEngine.Cloud.Analytics;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Text;

public class Game : MonoBehaviour
{
    /// <summary>
    /// Width of the laid-out grid: tile images are placed for this many columns even when the level
    /// uses fewer playable columns.
    /// </summary>
    public const int MAX_BOARD_COLS = 9;
    /// <summary>
    /// Defaults only; Awake overwrites both from the current level's rowCount and colCount before
    /// anything reads them.
    /// </summary>
    public int BOARD_ROWS = 6;
    public int BOARD_COLS = 9;
    public const float CAMERA_START_ANIM_TIME = 5f;
    /// <summary>
    /// Seconds of scaled time between the end of the intro and the spawner launch; at the normal
    /// 1.5× time scale that is about 13.3 real seconds.
    /// </summary>
    const float FIRST_WAVE_START_TIME = 20;
    public const int PLAYER_INITIAL_HP = 5;
    public const int PLAYER_INITIAL_CASH = 100;
    public const int PLAYER_INITIAL_CASH_ON_TUTORIAL = 60;
    public const int FALLING_CASH_VALUE = 5;
    /// <summary>
    /// Seconds of scaled time between falling-cash payouts in FixedUpdate.
    /// </summary>
    const float FALLING_CASH_SPAWN_INTERVAL = 15;
    public const float FALLING_CASH_LIFE_TIME = 3;
    public const int BANK_CASH_VALUE_NORMAL = 10;
    public const int BANK_CASH_VALUE_UPGRADED = 15;
    public const float BANK_CASH_SPAWN_INTERVAL = 20;
    public const float BANK_CASH_SPAWN_INTERVAL_ON_TUTORIAL = 10;
    public const float BANK_CASH_LIFE_TIME = 0;
    public const int POWERUP_ARMAGEDDON_PRICE = 20;
    public const float POWERUP_TAP_ENEMY_DAMAGE = 1.7f;
    public const int POWERUP_TAP_ENEMY_PRICE = 5;
    public const float POWERUP_TURBO_START_TIME = 0.5f;
    public const float POWERUP_TURBO_SPEEDUP = 4f;
    public const int POWERUP_TURBO_PRICE = 30;
    public const float AREA_EXPLOSION_TIME = 1f;
    public const int POWERUP_TAP_ENEMY_UNLOCK_LEVEL = 1;
    public const int POWERUP_TURBO_UNLOCK_LEVEL = 7;
    public const int POWERUP_ARMAGEDDON_UNLOCK_LEVEL = 3;
    public const int TOWER_FREEZER_UNLOCK_LEVEL = 4;
    public const int TOWER_SHIFTBACK_UNLOCK_LEVEL = 5;
    public const int TOWER_ROCKET_UNLOCK_LEVEL = 6;
    public const int TOWER_AREA_UNLOCK_LEVEL = 9;

    public const float POWERUP_CRYSTAL_ENEMY_DAMAGE = 100f;
    /// <summary>
    /// Each unlock property compares the zero-based level index from GetCurrentLevel against an
    /// unlock constant, so a feature unlocks on its level and stays unlocked on every later level.
    /// </summary>
    public bool POWERUP_TAP_ENEMY_UNLOCKED { get { return GetCurrentLevel() >= POWERUP_TAP_ENEMY_UNLOCK_LEVEL; } }

    /// <summary>
    /// Index of the first level whose settings enable upgrades. When none does, 1000 is returned,
    /// so UPGRADES_UNLOCKED stays false for any level index below that. The list is scanned on
    /// every read.
    /// </summary>
    public int UPGRADES_LEVEL {
        get {
            for (int i=0; i<GameStateBase.levels.Count; ++i)
                if (GameStateBase.levels[i].specific.upgradesEnabled)
                    return i;
            return 1000;
        }
    }
    public bool UPGRADES_UNLOCKED { get { return GetCurrentLevel() >= UPGRADES_LEVEL; } }

    public bool POWERUP_TURBO_UNLOCKED { get { return GetCurrentLevel() >= POWERUP_TURBO_UNLOCK_LEVEL; } }
    public bool POWERUP_ARMAGEDDON_UNLOCKED { get { return GetCurrentLevel() >= POWERUP_ARMAGEDDON_UNLOCK_LEVEL; } }
    public bool TOWER_FREEZER_UNLOCKED { get { return GetCurrentLevel() >= TOWER_FREEZER_UNLOCK_LEVEL; } }
    public bool TOWER_SHIFTBACK_UNLOCKED { get { return GetCurrentLevel() >= TOWER_SHIFTBACK_UNLOCK_LEVEL; } }
    public bool TOWER_ROCKET_UNLOCKED { get { return GetCurrentLevel() >= TOWER_ROCKET_UNLOCK_LEVEL; } }
    public bool TOWER_AREA_UNLOCKED { get { return GetCurrentLevel() >= TOWER_AREA_UNLOCK_LEVEL; } }
    
    /// <summary>
    /// Cached by the Instance getter and cleared in OnDestroy.
    /// </summary>
    static Game instance;
    public SpriteText popupTowerName;
    public SpriteText popupTowerDescription;
    public GameObject towerFreezerIcon;
    public GameObject towerShiftbackIcon;
    public GameObject towerRocketIcon;
    public GameObject towerAreaIcon;
    /// <summary>
    /// Cell objects indexed [row, column], sized to the level in Awake; SpawnEnemy and
    /// GetRowCenterY read column 0 of a row for its y position.
    /// </summary>
    GameObject[,] boardCells;
    public GameObject cellPrefab;
    public GameObject[] cellImage1Prefabs;
    public GameObject[] cellImage2Prefabs;
    public GameObject barrierPrefab;
    public GameObject fallingCashPrefab;
    public GameObject[] enemyPrefabs;
    public GameObject cometPrefab;
    public UIButton fastForwardButton;
    public UIButton armageddonButton;
    
    /// <summary>
    /// Counts down in FixedUpdate; it starts at zero, so the first payout comes on the first step
    /// after the intro finishes.
    /// </summary>
    float timeToSpawnNewCash;

    public GameObject[] towerObjects;
    public GameObject crystalCrusher;
    public GameObject crystalCrusherBackground;
    public GameObject backgroundObject;
    public Texture[] backgroundImages;
    public UISlider levelProgressBar;
    public GameObject upperPanel;
    public GameObject lowerPanel;
    public ExposedImage exposedImage;
    public GameObject powerupPopup;
    public UIButton powerupOkButton;
    public GameObject[] popupArmageddonContentFlash;
    public GameObject[] popupArmageddonContentMobile;
    public GameObject[] popupTapEnemyContent;
    public GameObject[] popupTurboContent;
    public GameObject[] popupUpgradesContent;
    public GameObject popupTowerContent;
    public GameObject areaExplosionPrefab;
    public Camera particleCamera;
    public Camera boardCamera;
    /// <summary>
    /// Index into the per-language popup content arrays, set in Start from the language string in
    /// the menu's JSON params.
    /// </summary>
    int language = 1;
    public CameraController cameraController;

    /// <summary>
    /// Level index used when GameStateBase.currentLevel is negative, see GetCurrentLevel.
    /// </summary>
    public int debugCurrentLevel;

    [HideInInspector]
    public bool gameOver;
    
    bool fastForward;
    bool fallingCashEnabled;
    Vector3 armageddonButtonScale;

    /// <summary>
    /// Row indices 0..BOARD_ROWS-1 in an order shuffled once in Awake. SpawnEnemy picks from a
    /// prefix of it, so a limited wave uses the same subset of rows for the whole level.
    /// </summary>
    int[] randomizedRows;

    bool startAnimFinished;

    bool enemySpawnerLaunched;

    /// <summary>
    /// Achievement flags reset in Awake and read in OnWin.
    /// </summary>
    public bool achievementWithoutLossTower;
    public bool achievementWithoutDamageBase;
    public bool achievementWithoutTowerFire;

    /// <summary>
    /// Fixed set of comet objects, created in Awake and all fired together by Armageddon.
    /// </summary>
    Comet[] comets = new Comet[30];

    public UIManager uiManager;

    //////////////////////////////////////////////
    // Mobile features

    Vector3 accelCurrent = Vector3.zero;

    /// <summary>
    /// Seconds left in the current shake gesture window; when it runs out, UpdateShake resets
    /// accelShakePhase to 0.
    /// </summary>
    float accelShakeTimer;

    /// <summary>
    /// 0 waits for a first strong jolt, 1 waits for an opposite jolt, and 2 waits for a further
    /// opposite jolt that fires Armageddon.
    /// </summary>
    int accelShakePhase;

    const float ACCEL_SHAKE_TIME = 1.4f;
    const float ACCEL_SHAKE_VALUE = 0.5f;
    /// <summary>
    /// Degrees either side of 180 that OppositeAngle still counts as opposite.
    /// </summary>
    const float OPPOSITE_TOLERANCE = 10f;

    /// <summary>
    /// accel is a decaying sum of per-step changes in Input.acceleration, so a steady tilt fades
    /// out and only quick movements reach ACCEL_SHAKE_VALUE.
    /// </summary>
    Vector3 accel;
    Vector3 accelLast;

    /// <summary>
    /// Direction in degrees of the last accepted jolt, which OppositeAngle compares against.
    /// </summary>
    float lastShakeAngle;

    

    //////////////////////////////////////////////
    // Instance handling

    public static Game Instance
    {
        get
        {
            // Looked up lazily by the GameObject name "Game"; if no such object exists, Find
            // returns null and the GetComponent call throws.
            if (instance == null)
            {
                instance = GameObject.Find("Game").GetComponent<Game>();
            }
            return instance;
        }
    }

    public void OnDestroy()
    {
        // Clearing the static cache makes the next scene's Game be looked up again instead of
        // returning a destroyed object.
        instance = null;
    }
    
    //////////////////////////////////////////////

    void ShuffleRows()
    {
        // Shuffle in place, walking from the end and swapping each slot with a random one at or
        // before it.
        for (int i = randomizedRows.Length; i > 1; i--)
        {
            // Range with int arguments excludes the upper bound, so j runs 0..i-1 and an element
            // can stay in place.
            var j = UnityEngine.Random.Range(0, i);

            var temp = randomizedRows[j];
            randomizedRows[j] = randomizedRows[i - 1];
            randomizedRows[i - 1] = temp;
        }
    }

    //////////////////////////////////////////////

    IEnumerator RemoveAreaExplosion(GameObject expl)
    {
        var sprite = expl.GetComponent<PackedSprite>();

        // The explosion stays at half alpha for AREA_EXPLOSION_TIME seconds of scaled time, then
        // fades.
        sprite.SetColor(new Color(1, 1, 1, 0.5f));

        yield return new WaitForSeconds(AREA_EXPLOSION_TIME);

        float t = 0;

        while (t < 0.5f)
        {
            // t advances by scaled fixed time, so alpha goes from 0.5 to 0 over half a second of
            // game time; at t = 0.25 alpha is (1 - 0.5) / 2 = 0.25.
            sprite.SetColor(new Color(1, 1, 1, (1 - t * 2) / 2));

            yield return new WaitForFixedUpdate();

            t += Time.fixedDeltaTime * Time.timeScale;
        }

        // The object is returned to the pool by this coroutine, so callers of GetAreaExplosion
        // need not release it.
        ReleaseAreaExplosion(expl);
    }

    public GameObject GetAreaExplosion()
    {
        // Explosions are pooled; the coroutine started below recycles each one about 1.5 seconds
        // of game time later, after which the object may be handed out again.
        var expl = ObjectPool.Spawn(areaExplosionPrefab);

        StartCoroutine(RemoveAreaExplosion(expl));

        return expl;
    }

    public void ReleaseAreaExplosion(GameObject expl)
    {
        ObjectPool.Recycle(expl);
    }

    //////////////////////////////////////////////
    

    void Awake()
    {
        achievementWithoutLossTower = true;
        achievementWithoutDamageBase = true;
        achievementWithoutTowerFire = false;
        // Tower-fire achievement starts true only if this level offers a Normal, Area or Rocket
        // tower; on other levels it starts false.
        foreach (var t in GameStateBase.levels[GetCurrentLevel()].specific.towerTypes)
            if (t == Tower.Type.Area || t == Tower.Type.Normal || t == Tower.Type.Rocket)
            {
                achievementWithoutTowerFire = true;
                break;
            }


        

        BOARD_ROWS = GameStateBase.levels[GetCurrentLevel()].specific.rowCount;
        BOARD_COLS = GameStateBase.levels[GetCurrentLevel()].specific.colCount;

        boardCells = new GameObject[BOARD_ROWS, BOARD_COLS];

        fallingCashEnabled = GameStateBase.levels[GetCurrentLevel()].specific.fallingCashEnabled;

        // Centers the rows vertically: with 6 rows, padding is 6 * 110 / 2 - 25 = 305, so row i
        // sits at y = 305 - 110 * i, from 305 down to -245.
        int padding = BOARD_ROWS * 110 / 2 - 25/*cell half height*/;
        
        // The level's setting selects one entry in each tile-image array and in backgroundImages,
        // so all three arrays need an entry per setting value.
        var imgInd = (int)GameStateBase.levels[GetCurrentLevel()].specific.setting;

        for (int i = 0; i < BOARD_ROWS; ++i)
        {
            // The loop covers all MAX_BOARD_COLS columns so tile images fill the full width, while
            // cells exist only for the first BOARD_COLS columns; column x is -488 + 122 * y, from
            // -488 to 488.
            for (int y = 0; y < MAX_BOARD_COLS; ++y)
            {
                Vector3 pos = new Vector3(-488 + 122 * y, padding - 110 * i, 50);
            
                if (y < BOARD_COLS)
                {
                    boardCells[i, y] = (GameObject)Instantiate(
                        cellPrefab,
                        pos,
                        Quaternion.identity);

                    boardCells[i, y].GetComponent<CellController>().row = i;
                }

                // A barrier goes just right of the last playable column, and only when the board
                // is narrower than the maximum.
                if (y == BOARD_COLS - 1 && BOARD_COLS != MAX_BOARD_COLS)
                {
                    Instantiate(
                        barrierPrefab,
                        pos + new Vector3(61, 0, 40),
                        Quaternion.identity);
                }

                // Alternating the parity of (i + y) gives a checkerboard of the two tile kinds.
                var prefab = (i + y) % 2 == 0 ? cellImage1Prefabs[imgInd] : cellImage2Prefabs[imgInd];

                Instantiate(
                    prefab,
                    pos + new Vector3(0, 0, 45),
                    Quaternion.identity); 
            }
        }

        backgroundObject.renderer.material.mainTexture = backgroundImages[imgInd];

        // Comets are laid out on a diagonal: comet i sits at x = 240 * i - 300, y = 600 + 160 * i,
        // so comet 1 is at (-60, 760).
        for (int i = 0; i < comets.Length; ++i)
        {
            float step = 80;
            float xStart = -300;
            comets[i] = ((GameObject)Instantiate(cometPrefab,
                new Vector3(i * step * 3 + xStart, 600 + i * step * 2, -5),
                Quaternion.identity)).GetComponent<Comet>();
        }

        // The row order is built and shuffled once per level load.
        randomizedRows = new int[BOARD_ROWS];

        for (int i = 0; i < randomizedRows.Length; ++i)
        {
            randomizedRows[i] = i;
        }

        ShuffleRows();
    }

    void Start()
    {
        // Any language value other than "english" selects Russian.
        if (MenuState.jsonParamsRoot.GetString("language") == "english")
        {
            language = (int)Language.EN;
        }
        else
        {
            language = (int)Language.RU;
        }

        // Normal play runs at 1.5× speed. SetTimeScale uses the same value, so both must change
        // together.
        UnityEngine.Time.timeScale = 1.5f;


        var level = GameStateBase.levels[GetCurrentLevel()];

        // Tells the spawner the value of each enemy type before this level's waves are loaded.
        var enemyValues = new EnemySpawner.EnemyValue[4];

        enemyValues[0].enemyType = Enemy.Type.Normal;
        enemyValues[0].value = Enemy.ENEMY_ONE_VALUE;

        enemyValues[1].enemyType = Enemy.Type.Fast;
        enemyValues[1].value = Enemy.ENEMY_TWO_VALUE;

        enemyValues[2].enemyType = Enemy.Type.Crusher;
        enemyValues[2].value = Enemy.ENEMY_THREE_VALUE;

        enemyValues[3].enemyType = Enemy.Type.Boss;
        enemyValues[3].value = Enemy.ENEMY_FOUR_VALUE;
        

        EnemySpawner.Instance.DefineEnemyValues(enemyValues);
        EnemySpawner.Instance.SetLevel(level.specific.waves);

        // Tower buttons are matched to enum names by position, so towerObjects must be ordered
        // like Tower.Type.
        var towerTypeNamesAll = Enum.GetNames(typeof(Tower.Type));
        
        float towerX = 0f;

        for (int t = 0; t < towerTypeNamesAll.Length; ++t)
        {
            var isActive = false;

            foreach (var enabledTowerType in level.specific.towerTypes)
            {
                if (enabledTowerType.ToString() == towerTypeNamesAll[t])
                {
                    isActive = true;
                    break;
                }
            }

            if (isActive)
            {
                // Active buttons are packed left to right at x = -500 + 110 * k, where k counts
                // the active buttons placed so far; the third active button lands at -280.
                var obj = towerObjects[t];
                var objPos = obj.transform.localPosition;

                objPos.x = -500 + towerX * 110;
                
                obj.transform.localPosition = objPos;
                
                var towerButton = obj.GetComponent<TowerButton>();

                // After the button has been moved, its background, disabled background and price
                // parts are reparented to the button's parent, so they keep the new place but no
                // longer move with the button's own transform.
                towerButton.background.transform.parent
                    = obj.transform.parent;

                towerButton.backgroundDisabled.transform.parent
                    = obj.transform.parent;

                towerButton.priceBackground.transform.parent
                    = obj.transform.parent;

                towerButton.priceText.transform.parent
                    = obj.transform.parent;

                // The flag passed to Hide is true only for the Normal tower on level index 0.
                var showText = t == ((int)Tower.Type.Normal) && GetCurrentLevel() == 0;

                towerButton.Hide(showText);

                towerX++;
            }
            else
            {
                towerObjects[t].SetActive(false);
            }
        }

        // crystal crusher

        if (GetCurrentLevel() > 1)
        {
            // From level index 2 on, the crystal crusher takes the next slot after the last active
            // tower button; with three active buttons it sits at x = -170.
            var crushObjPos = crystalCrusher.transform.localPosition;
            crushObjPos.x = -500 + towerX * 110;
            crystalCrusher.transform.localPosition = crushObjPos;

            crystalCrusherBackground.transform.parent = crystalCrusher.transform.parent;
        }
        else
        {
            crystalCrusher.SetActive(false);
        }

        // Run once here, before the panel positions below are computed from
        // Camera.main.orthographicSize.
        cameraController.Update();

        // Both panels start just outside the view's vertical extent and slide in later in ShowGUI.
        upperPanel.transform.localPosition
            = new Vector3(0, Camera.main.orthographicSize + 50, 0);

        lowerPanel.transform.localPosition
            = new Vector3(0, -Camera.main.orthographicSize - 100, 0);

        const float CAMERA_MOVE_LEFT_TIME = 1.5f / 3.2f;

        const float CAMERA_MOVE_RIGHT_TIME = 2.0f / 3.2f;
        const float CAMERA_MOVE_CENTER_TIME = 1.5f / 3.2f;
        
        // The intro pans the board camera so its left edge is 2 units inside x = -800, then to the
        // matching right edge, then to the center. With these delays the moves run from 0.625 to
        // 1.09375, 2.1875 to 2.8125 and 4.0625 to 4.53125 seconds.
        LeanTween.move(boardCamera.gameObject,
            new Vector3(-800 + Camera.main.orthographicSize * Camera.main.aspect + 2, 0, 0),
            CAMERA_MOVE_LEFT_TIME)
            .setDelay(0.625f)
            .setEase(LeanTweenType.easeOutSine);

        SoundsContainer.Instance.cameraMoveLeft.PlayDelayed(CAMERA_MOVE_LEFT_TIME);

        LeanTween.move(boardCamera.gameObject,
            new Vector3(800 - Camera.main.orthographicSize * Camera.main.aspect - 2, 0, 0),
            CAMERA_MOVE_RIGHT_TIME)
            .setDelay(2.1875f)
            .setEase(LeanTweenType.easeOutSine);

        SoundsContainer.Instance.cameraMoveRight.PlayDelayed(1.5625f);

        const float FADE_DELAY = 4.0625f;

        // The completion of the center move decides what follows the intro, see the onComplete set
        // below.
        var centerMove = LeanTween.move(boardCamera.gameObject,
            new Vector3(0, 0, 0),
            CAMERA_MOVE_CENTER_TIME)
            .setDelay(FADE_DELAY)
            .setEase(LeanTweenType.easeOutSine);

        SoundsContainer.Instance.cameraMoveCenter.PlayDelayed(FADE_DELAY);

        // A flag reads 1 only after HidePopup has stored it; missing keys read as 0.
        bool armageddonShowed = PlayerPrefs.GetInt("POPUP_ARMAGEDDON_SHOWED", 0) == 1;
        bool tapEnemyShowed = PlayerPrefs.GetInt("POPUP_TAP_ENEMY_SHOWED", 0) == 1;
        bool turboShowed = PlayerPrefs.GetInt("POPUP_TURBO_SHOWED", 0) == 1;
        bool upgradesShowed = PlayerPrefs.GetInt("POPUP_UPGRADES_SHOWED", 0) == 1;
        bool towerFreezerShowed = PlayerPrefs.GetInt("POPUP_TOWER_FREEZER_SHOWED") == 1;
        bool towerShiftbackShowed = PlayerPrefs.GetInt("POPUP_TOWER_SHIFTBACK_SHOWED") == 1;
        bool towerRocketShowed = PlayerPrefs.GetInt("POPUP_TOWER_ROCKET_SHOWED") == 1;
        
        bool areaShowed = PlayerPrefs.GetInt("POPUP_TOWER_AREA_SHOWED") == 1;
        // The popup is needed only on a level index that equals some unlock level whose popup has
        // not been stored as shown. For example, on level 4 it depends on
        // POPUP_TOWER_FREEZER_SHOWED.
        bool needShow =
            GetCurrentLevel() == POWERUP_ARMAGEDDON_UNLOCK_LEVEL && !armageddonShowed
            || GetCurrentLevel() == POWERUP_TURBO_UNLOCK_LEVEL && !turboShowed
            || GetCurrentLevel() == POWERUP_TAP_ENEMY_UNLOCK_LEVEL && !tapEnemyShowed
            || GetCurrentLevel() == UPGRADES_LEVEL && !upgradesShowed
            || GetCurrentLevel() == TOWER_FREEZER_UNLOCK_LEVEL && !towerFreezerShowed
            || GetCurrentLevel() == TOWER_SHIFTBACK_UNLOCK_LEVEL && !towerShiftbackShowed
            || GetCurrentLevel() == TOWER_ROCKET_UNLOCK_LEVEL && !towerRocketShowed
            || GetCurrentLevel() == TOWER_AREA_UNLOCK_LEVEL && !areaShowed;
            
        // Each popup content array holds one object per language, and only the entry at the
        // current language index is shown, only on its unlock level. The armageddon content also
        // splits between the Flash player platform and all others.
        for (int i = 0; i < popupArmageddonContentFlash.Length; ++i)
        {
            popupArmageddonContentFlash[i].SetActive(i == language && GetCurrentLevel() == POWERUP_ARMAGEDDON_UNLOCK_LEVEL
                && Application.platform == RuntimePlatform.FlashPlayer);
        }

        for (int i = 0; i < popupArmageddonContentMobile.Length; ++i)
        {
            popupArmageddonContentMobile[i].SetActive(i == language && GetCurrentLevel() == POWERUP_ARMAGEDDON_UNLOCK_LEVEL
                && Application.platform != RuntimePlatform.FlashPlayer);
        }

        for (int i = 0; i < popupTapEnemyContent.Length; ++i)
        {
            popupTapEnemyContent[i].SetActive(i == language && GetCurrentLevel() == POWERUP_TAP_ENEMY_UNLOCK_LEVEL);
        }

        for (int i = 0; i < popupTurboContent.Length; ++i)
        {
            popupTurboContent[i].SetActive(i == language && GetCurrentLevel() == POWERUP_TURBO_UNLOCK_LEVEL);
        }

        for (int i = 0; i < popupUpgradesContent.Length; ++i)
        {
            popupUpgradesContent[i].SetActive(i == language && GetCurrentLevel() == UPGRADES_LEVEL);
        }

        // The tower popup is shared by the four tower unlocks; the icons and description below
        // pick which tower it shows.
        popupTowerContent.SetActive(GetCurrentLevel() == TOWER_FREEZER_UNLOCK_LEVEL
            || GetCurrentLevel() == TOWER_SHIFTBACK_UNLOCK_LEVEL
            || GetCurrentLevel() == TOWER_ROCKET_UNLOCK_LEVEL
            || GetCurrentLevel() == TOWER_AREA_UNLOCK_LEVEL
            );

        towerFreezerIcon.SetActive(GetCurrentLevel() == TOWER_FREEZER_UNLOCK_LEVEL);
        towerShiftbackIcon.SetActive(GetCurrentLevel() == TOWER_SHIFTBACK_UNLOCK_LEVEL);
        towerRocketIcon.SetActive(GetCurrentLevel() == TOWER_ROCKET_UNLOCK_LEVEL);
        towerAreaIcon.SetActive(GetCurrentLevel() == TOWER_AREA_UNLOCK_LEVEL);

        if (GetCurrentLevel() == TOWER_FREEZER_UNLOCK_LEVEL)
        {
            popupTowerDescription.Text = MenuState.jsonParamsRoot.GetObject("popupTowerContent").GetString("towerFreezerDescription");
        }
        if (GetCurrentLevel() == TOWER_SHIFTBACK_UNLOCK_LEVEL)
        {
            popupTowerDescription.Text = MenuState.jsonParamsRoot.GetObject("popupTowerContent").GetString("towerShiftbackDescription");
        }
        if (GetCurrentLevel() == TOWER_ROCKET_UNLOCK_LEVEL)
        {
            popupTowerDescription.Text = MenuState.jsonParamsRoot.GetObject("popupTowerContent").GetString("towerRocketDescription");
        }
        if (GetCurrentLevel() == TOWER_AREA_UNLOCK_LEVEL)
        {
            popupTowerDescription.Text = MenuState.jsonParamsRoot.GetObject("popupTowerContent").GetString("towerAreaDescription");
        }

        // The popup starts hidden at half scale so ShowPopup can grow it to full size.
        var popupScaleFrom = new Vector3(0.5f, 0.5f, 0.5f);
        powerupPopup.SetActive(false);
        powerupPopup.transform.localScale = popupScaleFrom;

        // Exactly one of ShowPopup or ShowGUI runs after the intro; the popup path reaches ShowGUI
        // later through HidePopup.
        if (needShow)
        {   
            centerMove.setOnComplete(ShowPopup);
        }
        else
        {
            centerMove.setOnComplete(ShowGUI);
        }

        // The armageddon button is visible only once the power-up is unlocked.
        armageddonButton.gameObject.SetActive(POWERUP_ARMAGEDDON_UNLOCKED);

        // PauseMonitor runs for the life of this object.
        StartCoroutine(PauseMonitor());
    }

    void ShowShopOnStart()
    {
        // From the armageddon unlock level on, a balance under 10 of the first store currency
        // opens the shop as the panels arrive.
        if(GetCurrentLevel() >= POWERUP_ARMAGEDDON_UNLOCK_LEVEL)
        {
            if (StoreInfo.Currencies[0].GetBalance() < 10)
            {
                OpenShop();
            }
        }
        

        // This runs whether or not the shop was opened above.
        OpenPopupAtShopClose.Create(BuyCrystals.Instance, LimitedTimeOffer.Instance);
    }
    
    void ShowGUI()
    {
        // Button states are refreshed before the panels slide in.
        CashText.Instance.UpdateTowerButtonsState();

        const float PANEL_SHOW_TIME = 0.3125f;

        // Panels settle halfway between the 400 line and the view edge; with orthographicSize 500,
        // the upper panel ends at y = 450 and the lower at -450.
        LTDescr tween = LeanTween.moveLocal(upperPanel,
            new Vector3(0, 400 + (Camera.main.orthographicSize - 400) / 2, 0),
            PANEL_SHOW_TIME);

        // Only the lower panel's arrival marks the intro finished, which unblocks FixedUpdate and
        // the spawner launch.
        LeanTween.moveLocal(lowerPanel,
            new Vector3(0, -400 - (Camera.main.orthographicSize - 400) / 2, 0),
            PANEL_SHOW_TIME)
            .setOnComplete(OnFinishStartAnim);

        // Level-specific hints for level indices 1 and 2.
        if (GetCurrentLevel() == 1)
        {
            HintManager.Instance.OnEnterFirstLevelWithBarrier();
        }

        if (GetCurrentLevel() == 2)
        {
            HintManager.Instance.OnEnterFirstLevelWithCrystalCrusher();
        }

        // The upper panel's arrival runs ShowShopOnStart, so a shop opened there pauses time just
        // as play begins.
        tween.setOnComplete(ShowShopOnStart);
    }

    void ShowPopup()
    {
        SoundsContainer.Instance.popup.Play();

        powerupPopup.SetActive(true);
        
        LeanTween.scale(powerupPopup, Vector3.one, 1.0f).setEase(LeanTweenType.easeOutElastic);
    }

    void HidePopup()
    {
        // The OK button is disabled first, so a second tap cannot run HidePopup and ShowGUI again.
        powerupOkButton.controlIsEnabled = false;

        LeanTween.scale(powerupPopup, Vector3.zero, 0.4f)
            .setEase(LeanTweenType.easeInSine)
            .setOnComplete(DisablePopup);

        // The GUI slides in while the popup shrinks.
        ShowGUI();

        // Flags are stored only for real levels, not for the debug level index. Every flag is
        // written from this level's unlock state, so popups of all earlier unlocks are marked
        // shown at once, and those of later unlocks are stored as 0.
        if (GameStateBase.currentLevel >= 0)
        {
            PlayerPrefs.SetInt("POPUP_ARMAGEDDON_SHOWED", POWERUP_ARMAGEDDON_UNLOCKED ? 1 : 0);
            PlayerPrefs.SetInt("POPUP_TAP_ENEMY_SHOWED", POWERUP_TAP_ENEMY_UNLOCKED ? 1 : 0);
            PlayerPrefs.SetInt("POPUP_TURBO_SHOWED", POWERUP_TURBO_UNLOCKED ? 1 : 0);
            PlayerPrefs.SetInt("POPUP_UPGRADES_SHOWED", UPGRADES_UNLOCKED ? 1 : 0);
            
            PlayerPrefs.SetInt("POPUP_TOWER_FREEZER_SHOWED", TOWER_FREEZER_UNLOCKED ? 1 : 0);
            PlayerPrefs.SetInt("POPUP_TOWER_SHIFTBACK_SHOWED", TOWER_SHIFTBACK_UNLOCKED ? 1 : 0);
            PlayerPrefs.SetInt("POPUP_TOWER_ROCKET_SHOWED", TOWER_ROCKET_UNLOCKED ? 1 : 0);
            PlayerPrefs.SetInt("POPUP_TOWER_AREA_SHOWED", TOWER_AREA_UNLOCKED ? 1 : 0);
            
            PlayerPrefs.Save();
        }
    }

    void DisablePopup()
    {
        powerupPopup.SetActive(false);
    }

    void OnFinishStartAnim()
    {
        // Read by FixedUpdate, which does nothing beyond the progress bar until this is set.
        startAnimFinished = true;
        HintManager.Instance.OnFinishStartAnim();
    }

    public bool StartAnimFinished()
    {
        return startAnimFinished;
    }

    /// <summary>
    /// PauseMonitor leaves the zero time scale alone only while PauseGame reports a pause.
    /// </summary>
    void Pause()
    {
        Time.timeScale = 0.0f;
        PauseGame.Instance.Show();
    }
    
    void CalculateAchievementsAndPowerups()
    {
    }

    /// <summary>
    /// Waits until FadeCamera reports the fade done, then for one end of frame, then calls the
    /// named method on this object through SendMessage. Renaming LoadThisLevel or LoadMenu breaks
    /// this string lookup.
    /// </summary>
    IEnumerator FadeOutAndInvoke(string methodName)
    {
        FadeCamera.Instance.Fade();
        
        while (!FadeCamera.Instance.fadingDone)
        {
            yield return null;
        }

        yield return new WaitForEndOfFrame();

        SendMessage(methodName);
    }

    public void SaveAndGoToMenu()
    {
        // Input is locked before the fade, so no further button presses run during the transition.
        uiManager.LockInput();
        CalculateAchievementsAndPowerups();
        GoToMenu();
    }

    public void SaveAndGoToNextOne()
    {
        // Finishing level index 11 or 23 without owning the next location's store item sends the
        // player to the matching locked-location menu screen instead of the next level.
        bool location2enabled = StoreInventory.GetItemBalance("location_2") > 0;
        bool location3enabled = StoreInventory.GetItemBalance("location_3") > 0;
        Debug.Log("Location 2 enabled: " + location2enabled);
        Debug.Log("Location 3 enabled: " + location3enabled);

        uiManager.LockInput();
        CalculateAchievementsAndPowerups();
        if (!location2enabled && GetCurrentLevel() == 11)
        {
            GoToMenu((int)MenuState.Subscreen.LOCATION_2_LOCKED);
        }
        else if (!location3enabled && GetCurrentLevel() == 23)
        {
            GoToMenu((int)MenuState.Subscreen.LOCATION_3_LOCKED);
        }
        else
        {
            // At the last level there is no next one, so the menu's LEVELS_2 screen is shown.
            if (GetCurrentLevel() < GameStateBase.levels.Count - 1)
            {
                // The next level index is stored before the fade; LoadThisLevel then reloads the
                // Gameplay scene, whose Awake reads it through GetCurrentLevel.
                GameStateBase.currentLevel = GetCurrentLevel() + 1;
                Debug.Log("LoadLevel: Gameplay - level: " + GameStateBase.currentLevel);
                StartCoroutine(FadeOutAndInvoke("LoadThisLevel"));
            }
            else
            {
                GoToMenu((int)MenuState.Subscreen.LEVELS_2);
            }
        }
    }

    void LoadThisLevel()
    {
        // Both loaders save results, reset time scale to 1 so the Loading scene runs at normal
        // speed, and name the target scene through LoadingState.levelToLoad.
        GameStateBase.SaveResults();
        Debug.Log("LoadLevel: Gameplay - restart");
        LoadingState.levelToLoad = "Gameplay";
        UnityEngine.Time.timeScale = 1.0f;
        Application.LoadLevel("Loading");
    }

    void LoadMenu()
    {
        GameStateBase.SaveResults();
        Debug.Log("LoadLevel: Menu");
        LoadingState.levelToLoad = "Menu";
        UnityEngine.Time.timeScale = 1.0f;
        Application.LoadLevel("Loading");
    }

    public void RestartLevel()
    {
        uiManager.LockInput();
        CalculateAchievementsAndPowerups();

        StartCoroutine(FadeOutAndInvoke("LoadThisLevel"));
    }

    public void GoToMenu()
    {
        // Returning to the menu passes the current level index as the screen value.
        GoToMenu(GetCurrentLevel());
    }

    void GoToMenu(int screen)
    {
        // The menu screen value is carried in GameStateBase.currentLevel, the same field that
        // holds the level index.
        GameStateBase.currentLevel = screen;
        StartCoroutine(FadeOutAndInvoke("LoadMenu"));
    }

    public void ShowHelp()
    {
    }

    public void SpawnFallingCash()
    {
        // No cash object is spawned; when the level enables falling cash, its value is added
        // straight to the player's cash.
        if (!fallingCashEnabled)
        {
            return;
        }

        CashText.Instance.AddCash(FALLING_CASH_VALUE);
    }

    public void SpawnEnemy(Enemy.Type enemyType)
    {
        int rowsToSpawn = EnemySpawner.Instance.IsMiddleWave() || EnemySpawner.Instance.IsLastWave() ?
            BOARD_ROWS / 2 : BOARD_ROWS;

        rowsToSpawn = EnemySpawner.Instance.IsFirstWave() ? BOARD_ROWS / 2 : BOARD_ROWS;

        // Picks from the first rowsToSpawn entries of the shuffled order; with 6 rows, a limited
        // wave draws from the same 3 rows.
        int row = randomizedRows[UnityEngine.Random.Range(0, rowsToSpawn)];

        float rowPos = boardCells[row, 0].transform.position.y;

        // Enemies come from the pool at x = 600 on the row's y, and Reset runs after row is set.
        var enemyController = ObjectPool.Spawn(
            enemyPrefabs[(int)enemyType],
            new Vector3(600, rowPos, -50f),
            Quaternion.identity).GetComponent<Enemy>();

        enemyController.row = row;
        enemyController.Reset();
    }
    
    void FixedUpdate()
    {
        // The bar shows remaining progress: 1 minus the spawner's progress.
        levelProgressBar.Value = 1 - EnemySpawner.Instance.GetCurrentProgress();

        // The spawner is launched once, on the first step after the intro; the coroutine then
        // waits FIRST_WAVE_START_TIME.
        if (startAnimFinished && !enemySpawnerLaunched)
        {
            enemySpawnerLaunched = true;
            StartCoroutine(LaunchEnemySpawner());
        }

        if (!startAnimFinished)
        {
            return;
        }

        if (POWERUP_ARMAGEDDON_UNLOCKED)
        {
            UpdateShake();
        }

        if (fastForward)
        {
            // While fast forward is on, the button pulses between scale 1 and 1.125: sin runs
            // -1..1, so (sin + 1) / 16 runs 0..0.125. Real time keeps the pulse rate independent
            // of time scale.
            float pulseScale = (Mathf.Sin(Time.realtimeSinceStartup * 16) + 1) / 16 + 1;
            fastForwardButton.gameObject.transform.localScale = new Vector3(pulseScale, pulseScale, pulseScale);
        }
        else
        {
            fastForwardButton.gameObject.transform.localScale = Vector3.one;
        }

        // Inside FixedUpdate, deltaTime is the fixed step in scaled time, so cash arrives every 15
        // seconds of game time.
        timeToSpawnNewCash -= Time.deltaTime;
        
        if (timeToSpawnNewCash <= 0)
        {
            SpawnFallingCash();

            timeToSpawnNewCash = FALLING_CASH_SPAWN_INTERVAL;
        }

        // The win fires once all waves are done, no Enemy-tagged object is left, the base stands
        // and the summary is hidden; won keeps it from firing again.
        if (EnemySpawner.Instance.IsFinished() && GameObject.FindGameObjectsWithTag("Enemy").Length == 0 && !HpText.Instance.BaseIsDestroyed()
            && SummaryPanel.Instance.GetState() == SummaryPanel.State.Hidden
            && !won)
        {
            OnWin();

            gameOver = true;
        }
    }

    /// <summary>
    /// Kills every enemy on screen and drops back to normal speed.
    /// </summary>
    public void OnSaveMe()
    {
        GoogleAnalytics.Instance.LogEvent("gameplay", "save me");

        fastForward = false;
        SetTimeScale();

        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
        
        foreach (GameObject enemy in enemies)
        {
            enemy.GetComponent<Enemy>().Kill();
        }
    }

    void Update()
    {
    }

    void ToggleFastForward()
    {
        fastForward = !fastForward;
        SetTimeScale();
    }

    /// <summary>
    /// Fast forward is 3×, and normal speed is the same 1.5× set in Start.
    /// </summary>
    void SetTimeScale()
    {
        Time.timeScale = fastForward ? 3.0f : 1.5f;
    }

    void Armageddonold()
    {
        if (StoreInventory.GetItemBalance("currency_crystal") >= POWERUP_ARMAGEDDON_PRICE)
        {
            GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");

            foreach (GameObject enemy in enemies)
            {
                enemy.GetComponent<Enemy>().Kill();
            }

            if (enemies.Length == 0)
            {
                return;
            }

            GoogleAnalytics.Instance.LogEvent("gameplay", "armageddon");
            UnityAnalytics.CustomEvent("gameplay", new Dictionary<string, object>
            {
                { "armageddon ", GetCurrentLevel() + 1 },
            });

            StoreInventory.TakeItem("currency_crystal", POWERUP_ARMAGEDDON_PRICE);

            if (PauseGame.vibration)
            {
                Handheld.Vibrate();
            }
        }
        else
        {
            OpenShop();
        }
    }

    /// <summary>
    /// The crystals are checked and taken here, so a second launch within the delay needs its own
    /// price; the enemies are killed only after the one-second delay in LaunchArmageddon. The
    /// coroutine is started even when no enemies are present yet.
    /// </summary>
    void Armageddon()
    {
        if (StoreInventory.GetItemBalance("currency_crystal") >= POWERUP_ARMAGEDDON_PRICE)
        {
            StoreInventory.TakeItem("currency_crystal", POWERUP_ARMAGEDDON_PRICE);
            StartCoroutine(LaunchArmageddon());

            // Comets fire at once as the visual, while the kill waits for the delay in
            // LaunchArmageddon.
            foreach (var comet in comets)
            {
                comet.Fire();
            }
            SoundsContainer.Instance.powerupArmageddon.Play();
            
            GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");

            // Vibration happens only if enemies were present at the moment of launch.
            if (enemies.Length == 0)
            {
                return;
            }

            if (PauseGame.vibration)
            {
                Handheld.Vibrate();
            }
        }
        else
        {
            OpenShop();
        }
    }

    /// <summary>
    /// True when the two angles differ by 170 to 190 degrees. For example, 90 and -90 differ by 180
    /// and count, while 10 and 100 differ by 90 and do not.
    /// </summary>
    bool OppositeAngle(float a, float b)
    {
        float min, max;

        if (a < b)
        {
            min = a;
            max = b;
        }
        else
        {
            min = b;
            max = a;
        }

        return max - min - OPPOSITE_TOLERANCE <= 180 && max - min + OPPOSITE_TOLERANCE >= 180;
    }

    void UpdateShake()
    {
        accelLast = accelCurrent;
        accelCurrent = Input.acceleration;
        
        Vector3 delta = accelCurrent - accelLast;

        // Each step adds the change since the last step and keeps 90% of the previous sum, so a
        // steady tilt decays away and a sudden jolt stands out.
        accel = accel * 0.9f + delta;

        // The timer uses scaled deltaTime, so the 1.4-second window is game time and shrinks in
        // real time at higher time scales.
        if (accelShakeTimer > 0)
        {
            accelShakeTimer -= Time.deltaTime;
        }

        if (accelShakeTimer <= 0)
        {
            accelShakeTimer = 0;
            accelShakePhase = 0;
        }

        float x = accel.x;
        float y = accel.y;
        float len = Mathf.Sqrt(x * x + y * y);
        float angle = Mathf.Atan2(y, x) * 180 / Mathf.PI;
        
        // A first jolt starts the window. Later phases do not restart the timer, so all three
        // jolts must come within ACCEL_SHAKE_TIME of the first.
        if (accelShakePhase == 0)
        {
            if (len >= ACCEL_SHAKE_VALUE)
            {
                accelShakePhase = 1;
                accelShakeTimer = ACCEL_SHAKE_TIME;
                lastShakeAngle = angle;
            }
        }
        else if (accelShakePhase == 1)
        {
            if (len >= ACCEL_SHAKE_VALUE)
            {
                if (OppositeAngle(angle, lastShakeAngle))
                {
                    accelShakePhase = 2;
                    lastShakeAngle = angle;
                }
            }
        }
        else
        {
            // Phase 2 compares against the second jolt's direction, so the third jolt goes back
            // the way the first went; the timer and phase are cleared after firing.
            if (len >= ACCEL_SHAKE_VALUE)
            {
                if (OppositeAngle(angle, lastShakeAngle))
                {
                    Armageddon();

                    accelShakeTimer = 0;
                    accelShakePhase = 0;
                }
            }
        }
    }

    public float GetRowCenterY(int row)
    {
        // Only column 0 is read; every cell in a row is created with the same y.
        return boardCells[row, 0].gameObject.transform.position.y;
    }

    public int GetCurrentLevel()
    {
        // For a negative currentLevel, the inspector value debugCurrentLevel is used instead.
        return GameStateBase.currentLevel >= 0 ? GameStateBase.currentLevel : debugCurrentLevel;
    }

    IEnumerator LaunchEnemySpawner()
    {
        // WaitForSeconds uses scaled time, so fast forward shortens the real wait.
        yield return new WaitForSeconds(FIRST_WAVE_START_TIME);
        EnemySpawner.Instance.Launch();
    }

    /// <summary>
    /// Enemies are looked up again after the delay, so enemies spawned during that second are also
    /// killed. The price was already taken in Armageddon.
    /// </summary>
    IEnumerator LaunchArmageddon()
    {
        yield return new WaitForSeconds(1.0f);

        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");

        foreach (GameObject enemy in enemies)
        {
            enemy.GetComponent<Enemy>().Kill();
        }

        GoogleAnalytics.Instance.LogEvent("gameplay", "armageddon");
        UnityAnalytics.CustomEvent("gameplay", new Dictionary<string, object>
        {
            { "armageddon ", GetCurrentLevel() + 1 },
        });

        armageddonButton.gameObject.SetActive(POWERUP_ARMAGEDDON_UNLOCKED);
    }

    IEnumerator PauseMonitor()
    {
        while (true)
        {
            // Every frame, a zero time scale is restored to the normal or fast speed unless the
            // pause screen, the save-me screen or the shop is open. Any other code that sets time
            // scale to 0 is overridden on the next frame.
            if (!PauseGame.IsPaused() && !SaveMe.Instance.isShowed && !shopOpened && Time.timeScale == 0)
            {
                SetTimeScale();
            }

            yield return null;
        }
    }
    bool AchievementEveryTowerPlaced()
    {
        // Checks every entry of towerObjects, including buttons deactivated in Start.
        foreach (var t in towerObjects)
            if (!t.GetComponent<TowerButton>().used)
                return false;
        return true;
    }

    bool won;
    void OnWin()
    {
        won = true;

        // With 5 starting HP, 2 or more HP gives a second star and 4 or more gives a third; 3 HP
        // gives 2 stars.
        int stars = 1;

        int hp = HpText.Instance.GetHP();

        int star2hpThreshold = PLAYER_INITIAL_HP - 3;
        int star3hpThreshold = PLAYER_INITIAL_HP - 1;

        if (hp >= star2hpThreshold)
        {
            stars++;
        }

        if (hp >= star3hpThreshold)
        {
            stars++;
        }

        // Crystals equal to the star count are given on every win, not only when the result
        // improves.
        StoreInventory.GiveItem("currency_crystal", stars);

        // Score scales total cash by remaining HP: 400 cash with 3 HP gives (int)(400 * 3 / 5) =
        // 240.
        int score = (int)(CashText.Instance.GetCashSum() * (float)hp / PLAYER_INITIAL_HP);
        
        // Time scale returns to 1 for the summary screen; PauseMonitor acts only on a zero time
        // scale.
        Time.timeScale = 1.0f;

        SummaryPanel.Instance.Init(0, score, stars);
        SummaryPanel.Instance.Show();

        GoogleAnalytics.Instance.LogEvent("gameplay", "win level " + (GetCurrentLevel() + 1), score);
        UnityAnalytics.CustomEvent("gameplay", new Dictionary<string, object>
        {
            { "win level ", GetCurrentLevel() + 1 },
        });

        exposedImage.Show();

        // Best score and stars are only raised, never lowered.
        if (GameStateBase.levels[GetCurrentLevel()].bestScore < score)
        {
            GameStateBase.levels[GetCurrentLevel()].bestScore = score;
        }

        if (stars > GameStateBase.levels[GetCurrentLevel()].stars)
        {
            GameStateBase.levels[GetCurrentLevel()].stars = stars;
        }

        // Achievements are set to Gold in GameState and saved by SaveResults below.
        if (achievementWithoutLossTower)
        {
            Debug.Log("Achievement unlockded: achievementWithoutLossTower");
            GameState.achievementWithoutLossTower = GameStateBase.AchievementState.Gold;
        }

        if (achievementWithoutDamageBase)
        {
            Debug.Log("Achievement unlockded: achievementWithoutDamageBase");
            GameState.achievementWithoutDamageBase = GameStateBase.AchievementState.Gold;
        }
        
        if (achievementWithoutTowerFire)
        {
            Debug.Log("Achievement unlockded: achievementWithoutTowerFire");
            GameState.achievementWithoutTowerFire = GameStateBase.AchievementState.Gold;
        }

        if (AchievementEveryTowerPlaced())
        {
            Debug.Log("Achievement unlockded: achievementEveryTowerPlaced");
            GameState.achievementEveryTowerPlaced = GameStateBase.AchievementState.Gold;
        }

        GameStateBase.SaveResults();
    }

    bool shopOpened;
    public void OpenShop()
    {
        // The handler is removed again in OnShopClosed.
        BuyCrystals.Instance.OnShopClosed += OnShopClosed;
        BuyCrystals.Instance.Show();

        GameInputLocker.LockInput();

        // Time stops while the shop is open; shopOpened keeps PauseMonitor from restoring the
        // speed.
        Time.timeScale = 0.0f;
        shopOpened = true;
    }

    public void OnShopClosed()
    {
        BuyCrystals.Instance.OnShopClosed -= OnShopClosed;
        shopOpened = false;

        // Closing restores the normal or fast speed, whichever fastForward selects.
        SetTimeScale();
        GameInputLocker.UnlockInput();
    }
}
