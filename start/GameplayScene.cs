// The Gameplay and Loading scenes, built in code as the host would load them: the objects the
// scripts find by name, the prefabs they instantiate or pool, each button wired to the method it
// invokes. Art and sound are blank placeholders.
using System.Reflection;
using UnityEngine;

public static class GameplayScene
{
	/// <summary>
	/// Index t matches the value (Tower.Type)t that TowerPrefabs switches on, so 0 is Bank and 1 is
	/// Normal. Host also builds the names "Button" + name from this array to find the tower
	/// buttons.
	/// </summary>
	public static readonly string[] TowerNames = { "Bank", "Normal", "Freezer", "ShiftBack", "Rocket", "Area" };
	/// <summary>
	/// Runs parallel to TowerNames and becomes each button's towerPrice: Bank costs 25, Normal 50,
	/// Freezer 75, ShiftBack 50, Rocket 100 and Area 125.
	/// </summary>
	static readonly int[] TowerPrices = { 25, 50, 75, 50, 100, 125 };

	/// <summary>
	/// Parenting happens before the position is set, so x, y and z are local to the parent. Without
	/// a parent they are world coordinates.
	/// </summary>
	static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
	{
		var o = new GameObject(name);
		if (parent != null) o.transform.parent = parent.transform;
		o.transform.localPosition = new Vector3(x, y, z);
		return o;
	}

	/// <summary>
	/// Templates are marked isAsset and get no parent, unlike the scene objects that Obj creates.
	/// They are copied later, not placed directly.
	/// </summary>
	static GameObject Prefab(string name)
	{
		return new GameObject(name) { isAsset = true };
	}

	/// <summary>
	/// Creates a fresh object and returns the single component added to it. Callers reach the
	/// object through the component's gameObject.
	/// </summary>
	static T With<T>(string name, GameObject parent = null, float x = 0, float y = 0) where T : Component, new()
	{
		return Obj(name, parent, x, y).AddComponent<T>();
	}

	static SpriteText Text(string name, GameObject parent, string text = "", float x = 0, float y = 0)
	{
		var t = With<SpriteText>(name, parent, x, y);
		t.Text = text;
		return t;
	}

	/// <summary>
	/// Only the target and the method name are stored here. The name is a plain string, so it must
	/// match a method on the target exactly, for example "Buy" on LimitedTimeOffer.
	/// </summary>
	static UIButton Button(string name, GameObject parent, MonoBehaviour target, string method, float x = 0, float y = 0)
	{
		var b = With<UIButton>(name, parent, x, y);
		b.scriptWithMethodToInvoke = target;
		b.methodToInvoke = method;
		return b;
	}

	/// <summary>One entry per Language: English at 0, Russian at 1.</summary>
	static GameObject[] Content(string name, GameObject parent, string english)
	{
		return new[] { Text(name + "_EN", parent, english).gameObject, Text(name + "_RU", parent, english).gameObject };
	}

	/// <summary>
	/// Whatever the component's type, the route is written into its public field named jsonRoute,
	/// for example ("colors", "panel"). If a type has no such public field, GetField returns null
	/// and the SetValue call throws.
	/// </summary>
	static T Colorize<T>(T colorizer, params string[] route) where T : Component
	{
		colorizer.GetType().GetField("jsonRoute").SetValue(colorizer, route);
		return colorizer;
	}

	/// <summary>
	/// Each particle template carries only a ParticleSystem. The same templates are handed to
	/// enemies, bullets, towers and cash below.
	/// </summary>
	static GameObject Particle(string name)
	{
		var p = Prefab(name);
		p.AddComponent<ParticleSystem>();
		return p;
	}

	static PackedSprite Sprite(string name, GameObject parent, float x = 0, float y = 0)
	{
		return With<PackedSprite>(name, parent, x, y);
	}

	/// <summary>
	/// The Loading scene consists of one object holding LoadingState.
	/// </summary>
	public static void BuildLoading()
	{
		Obj("Loading").AddComponent<LoadingState>();
	}

	/// <summary>
	/// Builds the whole Gameplay scene. Templates come first so that the scene components can be
	/// given references to them. After that, the order only matters where the existing notes say
	/// so.
	/// </summary>
	public static void Build()
	{
		var pow = Particle("PowParticle");
		var hit = Particle("HitParticle");
		var tapParticle = Particle("TapParticle");

		// Cameras
		var boardCamera = With<Camera>("BoardCamera");
		// All three cameras share orthographic size 400, a half-height of 400 units. Host converts
		// world points to screen points through the main camera, so that conversion matches what
		// the board camera shows.
		boardCamera.orthographicSize = 400;
		var particleCamera = With<Camera>("ParticleCamera");
		particleCamera.orthographicSize = 400;
		// The MainCamera tag is what Camera.main looks up. At z = -100 this camera sits in front
		// of the GUI, the fade (z -90) and the background (z 100).
		var mainCamera = Obj("MainCamera", null, 0, 0, -100);
		mainCamera.tag = "MainCamera";
		mainCamera.AddComponent<Camera>().orthographicSize = 400;
		var cameraController = mainCamera.AddComponent<CameraController>();
		cameraController.otherCameras = new[] { boardCamera, particleCamera };

		Obj("IAPManager").AddComponent<IAPManager>();
		var uiManager = Obj("UIManager").AddComponent<UIManager>();
		Obj("EditorGuide").AddComponent<DestroyOnAwake>();

		// Background: CenterPlane centres the plane on the sprite; PackedSpriteMesh maps the frame onto the mesh.
		var background = Obj("Background", null, 0, 0, 100);
		var backgroundSprite = Sprite("BackgroundSprite", background);
		var plane = Obj("BackgroundPlane", background, 0, 10);
		// The quad's four corner vertices span x from -800 to 800 and y from -400 to 400. That
		// height equals the cameras' 800-unit view.
		plane.AddComponent<MeshFilter>().sharedMesh = new Mesh
		{
			vertices = new[] { new Vector3(-800, -400, 0), new Vector3(800, -400, 0), new Vector3(-800, 400, 0), new Vector3(800, 400, 0) }
		};
		plane.AddComponent<PackedSpriteMesh>().sprite = backgroundSprite;
		var centerPlane = background.AddComponent<CenterPlane>();
		centerPlane.plane = plane.transform;
		centerPlane.root = background.transform;
		centerPlane.sprite = backgroundSprite.transform;

		// Prefabs of the board
		var cellPrefab = Prefab("Cell");
		// Host finds cells by this tag when it resolves a drag target.
		cellPrefab.tag = "Cell";
		cellPrefab.AddComponent<CellController>();
		// There are three variants each of light floor, dark floor and background texture, named
		// with suffixes 1 to 3 and stored at indexes 0 to 2.
		var cellImages1 = new GameObject[3];
		var cellImages2 = new GameObject[3];
		var backgroundImages = new Texture[3];
		for (int i = 0; i < 3; ++i)
		{
			cellImages1[i] = Prefab("FloorLight" + (i + 1));
			cellImages1[i].AddComponent<PackedSprite>();
			cellImages2[i] = Prefab("FloorDark" + (i + 1));
			cellImages2[i].AddComponent<PackedSprite>();
			backgroundImages[i] = new Texture { name = "Background" + (i + 1) };
		}
		var barrierPrefab = Prefab("Barrier");
		barrierPrefab.AddComponent<PackedSprite>();
		var cometPrefab = Prefab("Comet");
		cometPrefab.tag = "Comet";
		cometPrefab.AddComponent<Comet>();
		var areaExplosion = Prefab("AreaExplosion");
		areaExplosion.AddComponent<PackedSprite>();

		// Game receives the falling cash as a GameObject. The bank cash stays typed as BankCash
		// because TowerBank's field takes that type.
		var fallingCash = CashPrefab<Cash>("FallingCash", tapParticle).gameObject;
		var bankCash = CashPrefab<BankCash>("BankCash", tapParticle);

		// The arguments are speedRate, lifeRate, damageRate, points and mass. For example, the
		// boss moves at rate 2, has life rate 10, deals damage rate 15, is worth 20 points and has
		// mass 200.
		var enemyPrefabs = new[]
		{
			EnemyPrefab("EnemyNormal", Enemy.Type.Normal, 3, 2, 5, 5, 80, pow),
			EnemyPrefab("EnemyFast", Enemy.Type.Fast, 5, 1.5f, 4, 6, 60, pow),
			EnemyPrefab("EnemyCrusher", Enemy.Type.Crusher, 2.5f, 4, 10, 8, 120, pow),
			EnemyPrefab("EnemyBoss", Enemy.Type.Boss, 2, 10, 15, 20, 200, pow)
		};

		// One pads template holds the speed, power and combined pad sprites. Every tower button
		// shares it as padsPrefab.
		var pads = Prefab("Pads");
		var padController = pads.AddComponent<PadController>();
		padController.speedPad = Sprite("SpeedPad", pads);
		padController.powerPad = Sprite("PowerPad", pads);
		padController.bothPad = Sprite("BothPad", pads);

		// The returned array follows TowerNames order, so towerPrefabs[t] pairs with the button
		// made for TowerNames[t] below.
		var towerPrefabs = TowerPrefabs(pow, hit, bankCash);

		// GUI
		var gui = Obj("GUI");
		var upperPanel = Obj("UpperPanel", gui);
		var lowerPanel = Obj("LowerPanel", gui);
		Colorize(Sprite("LowerPanelBackground", lowerPanel).gameObject.AddComponent<PackedSpriteColorizer>(), "colors", "panel");

		// The upper panel is laid out by x: cash at -500, crystals at -400, hp at -300, the
		// progress slider at 450 and pause at 550.
		var cashText = Text("CashText", upperPanel, "", -500, 0);
		var cash = cashText.gameObject.AddComponent<CashText>();
		Colorize(cashText.gameObject.AddComponent<GameplayTextColorizer>(), "colors", "cash");
		var hpText = Text("HpText", upperPanel, "", -300, 0);
		hpText.gameObject.AddComponent<HpText>();
		Colorize(hpText.gameObject.AddComponent<GameplayTextColorizer>(), "colors", "text");
		var crystalText = Text("CrystalText", upperPanel, "", -400, 0);
		crystalText.gameObject.AddComponent<CrystalText>().crystalPlus = Sprite("CrystalPlus", crystalText.gameObject).gameObject;
		crystalText.gameObject.AddComponent<CrystalTextUpdater>();

		var progress = With<UISlider>("LevelProgress", upperPanel, 450, 0);
		progress.gameObject.AddComponent<LevelProgressBar>();
		Colorize(progress.gameObject.AddComponent<SliderColorizer>(), "colors", "slider");

		// The crusher starts before Game, which hides it on the early levels.
		var buttonsRoot = Obj("TowerButtons", lowerPanel);
		var crusher = With<UIButton>("CrystalCrusher", buttonsRoot);
		var crystalCrusher = crusher.gameObject.AddComponent<CrystalCrusher>();
		var crusherBackground = Sprite("CrystalCrusherBackground", crusher.gameObject).gameObject;

		// Game is created only after the crusher exists; the note above gives the reason.
		var game = Obj("Game").AddComponent<Game>();
		var pause = Button("Pause", upperPanel, game, "Pause", 550, 0);
		pause.gameObject.AddComponent<SnapToRightBottom>();
		pause.gameObject.AddComponent<DisableOnFlash>();
		// Fast-forward and armageddon both sit in the lower panel and call methods on Game.
		var fastForward = Button("FastForward", lowerPanel, game, "ToggleFastForward", 550, 0);
		fastForward.gameObject.AddComponent<SnapToRightBottom>();
		var armageddon = Button("Armageddon", lowerPanel, game, "Armageddon", 440, 0);

		// Tower buttons in Tower.Type order, then the crystal crusher
		var towerButtons = new TowerButton[6];
		for (int t = 0; t < 6; ++t)
		{
			// The target is null at first because the TowerButton does not exist yet. It is set a
			// few lines below, once the component has been added.
			var button = Button("Button" + TowerNames[t], buttonsRoot, null, "OnPressed");
			button.invokeOnPress = true;
			var tb = button.gameObject.AddComponent<TowerButton>();
			button.scriptWithMethodToInvoke = tb;
			// Ghosts are unparented and start at y = -2000, far below the ±400 view. They stay out
			// of sight until moved.
			tb.towerGhost = Obj("Ghost" + TowerNames[t], null, 0, -2000, -40);
			tb.towerGhost.AddComponent<PackedSprite>();
			tb.towerPrefab = towerPrefabs[t];
			tb.padsPrefab = pads;
			tb.priceText = Text("Price", button.gameObject);
			tb.background = Sprite("Background", button.gameObject);
			tb.backgroundDisabled = Sprite("BackgroundDisabled", button.gameObject);
			tb.priceBackground = Sprite("PriceBackground", button.gameObject);
			tb.towerPrice = TowerPrices[t];
			towerButtons[t] = tb;
		}
		// CashText receives all six buttons, plus separate references to the bank (index 0) and
		// simple (index 1) buttons.
		cash.towerButtons = towerButtons;
		cash.towerButtonBank = towerButtons[0];
		cash.towerButtonSimple = towerButtons[1];

		// The handle sits at y = -330 in the GUI. Its UIButton is what Host presses when dragging
		// the camera handle.
		var handle = With<CameraHandle>("CameraHandle", gui, 0, -330);
		handle.gameObject.AddComponent<UIButton>();
		handle.camera = boardCamera;
		handle.particleCamera = particleCamera;

		// Unlock popup
		var popup = Obj("PowerupPopup", gui);
		var towerContent = Obj("PopupTowerContent", popup);

		var audio = Obj("Audio").AddComponent<SoundsContainer>();
		// Walks the public instance fields declared on SoundsContainer itself, excluding inherited
		// ones. Each field gets a child AudioSource with a clip, both named after the field.
		// SetValue throws if a field cannot hold an AudioSource.
		foreach (var f in typeof(SoundsContainer).GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
		{
			var source = With<AudioSource>(f.Name, audio.gameObject);
			source.clip = new AudioClip { name = f.Name };
			f.SetValue(audio, source);
		}

		game.popupTowerName = Text("PopupTowerName", towerContent, "New tower");
		game.popupTowerDescription = Text("PopupTowerDescription", towerContent);
		game.towerFreezerIcon = Sprite("FreezerIcon", towerContent).gameObject;
		game.towerShiftbackIcon = Sprite("ShiftbackIcon", towerContent).gameObject;
		game.towerRocketIcon = Sprite("RocketIcon", towerContent).gameObject;
		game.towerAreaIcon = Sprite("AreaIcon", towerContent).gameObject;
		game.cellPrefab = cellPrefab;
		game.cellImage1Prefabs = cellImages1;
		game.cellImage2Prefabs = cellImages2;
		game.barrierPrefab = barrierPrefab;
		game.fallingCashPrefab = fallingCash;
		game.enemyPrefabs = enemyPrefabs;
		game.cometPrefab = cometPrefab;
		game.fastForwardButton = fastForward;
		game.armageddonButton = armageddon;
		// The tower "objects" given to Game are the six buttons, not the tower templates.
		game.towerObjects = new GameObject[6];
		for (int t = 0; t < 6; ++t) game.towerObjects[t] = towerButtons[t].gameObject;
		game.crystalCrusher = crusher.gameObject;
		game.crystalCrusherBackground = crusherBackground;
		game.backgroundObject = backgroundSprite.gameObject;
		game.backgroundImages = backgroundImages;
		game.levelProgressBar = progress;
		game.upperPanel = upperPanel;
		game.lowerPanel = lowerPanel;
		// The exposed image is created and then deactivated straight away, so it begins hidden.
		game.exposedImage = Obj("ExposedImage", gui).AddComponent<ExposedImage>();
		game.exposedImage.gameObject.SetActive(false);
		game.powerupPopup = popup;
		game.powerupOkButton = Button("PopupOK", popup, game, "HidePopup");
		// Each popup message gets an EN/RU pair of objects, indexed by Language.
		game.popupArmageddonContentFlash = Content("PopupArmageddonFlash", popup, "Armageddon: press the button");
		game.popupArmageddonContentMobile = Content("PopupArmageddonMobile", popup, "Armageddon: shake the device");
		game.popupTapEnemyContent = Content("PopupTapEnemy", popup, "Tap an enemy to hurt it");
		game.popupTurboContent = Content("PopupTurbo", popup, "Hold a tower to make it fire faster");
		game.popupUpgradesContent = Content("PopupUpgrades", popup, "Tap a tower to upgrade it");
		game.popupTowerContent = towerContent;
		game.areaExplosionPrefab = areaExplosion;
		game.particleCamera = particleCamera;
		game.boardCamera = boardCamera;
		game.cameraController = cameraController;
		game.uiManager = uiManager;

		// Hints
		var hints = Obj("HintManager").AddComponent<HintManager>();
		// Each Hint call returns the hint root and fills the matching content field of HintManager
		// through the out argument.
		hints.hintDragBankOnBoard = Hint("HintDragBankOnBoard", gui, "Drag a bank onto the board", out hints.hintDragBankOnBoardContent);
		hints.hintCollectMoreCash = Hint("HintCollectMoreCash", gui, "Collect more cash", out hints.hintCollectMoreCashContent);
		hints.hintDragTowerOnBoard = Hint("HintDragTowerOnBoard", gui, "Drag a tower onto the board", out hints.hintDragTowerOnBoardContent);
		hints.hintProtectBase = Hint("HintProtectBase", gui, "Protect your base", out hints.hintProtectBaseContent);
		hints.hintBarrier = Hint("HintBarrier", gui, "Enemies can't pass the barrier", out hints.hintBarrierContent);
		GameObject[] crusherContent;
		hints.hintCrystalCrusher = Hint("HintCrystalCrusher", gui, "Drag the crystal over an enemy", out crusherContent);
		// The button indexes follow TowerNames: 1 is the simple tower and 0 is the bank.
		hints.simpleTowerButton = towerButtons[1].gameObject;
		hints.bankTowerButton = towerButtons[0].gameObject;

		// Panels
		Obj("GameInputLocker", gui).AddComponent<GameInputLocker>();
		Obj("EnemySpawner").AddComponent<EnemySpawner>();

		var summary = Obj("SummaryPanel", gui).AddComponent<SummaryPanel>();
		// Host counts the summary stars by looking for objects whose names start with "Star".
		summary.stars = new[] { Sprite("Star1", summary.gameObject).gameObject, Sprite("Star2", summary.gameObject).gameObject, Sprite("Star3", summary.gameObject).gameObject };
		summary.scoreText = Text("SummaryScore", summary.gameObject);
		// Only the next button is stored. Restart and menu are wired to SummaryPanel and not kept.
		summary.nextButton = Button("SummaryNext", summary.gameObject, summary, "NextLevel");
		Button("SummaryRestart", summary.gameObject, summary, "Restart");
		Button("SummaryMenu", summary.gameObject, summary, "Menu");

		var pauseGame = Obj("PauseGame", gui).AddComponent<PauseGame>();
		// The help button lives on the pause panel but calls ShowHelp on Game.
		pauseGame.helpButton = Button("PauseHelp", pauseGame.gameObject, game, "ShowHelp");
		Button("PauseResume", pauseGame.gameObject, pauseGame, "Resume");
		Button("PauseRestart", pauseGame.gameObject, pauseGame, "Restart");
		Button("PauseMenu", pauseGame.gameObject, pauseGame, "Menu");

		var saveMeObject = Obj("SaveMe", gui);
		saveMeObject.AddComponent<PackedSprite>();
		var saveMe = saveMeObject.AddComponent<SaveMe>();
		saveMe.counterText = Text("SaveMeCounter", saveMeObject);
		saveMe.saveMeButton = Button("SaveMeButton", saveMeObject, saveMe, "OnSaveMe");

		var saveMeForCristals = Obj("SaveMeForCristals", gui).AddComponent<SaveMeForCristals>();
		saveMeForCristals.priceText = Text("SaveMeForCristalsPrice", saveMeForCristals.gameObject);
		Button("SaveMeForCristalsPay", saveMeForCristals.gameObject, saveMeForCristals, "Pay");
		Button("SaveMeForCristalsDecline", saveMeForCristals.gameObject, saveMeForCristals, "Decline");

		// At z = -20 the shop sits between the GUI at z 0 and the camera at -100, so it is drawn
		// in front of the GUI.
		var shop = Obj("BuyCrystals", gui, 0, 0, -20).AddComponent<BuyCrystals>();
		shop.watchAdButton = Button("ShopWatchAd", shop.gameObject, shop, "WatchAd");
		shop.watchAdText = Text("ShopWatchAdText", shop.watchAdButton.gameObject, "Watch ad");
		// Despite the field names, mediumPackButton and bigPackButton hold the price texts placed
		// on the Buy1Pack and Buy2Pack buttons.
		shop.mediumPackButton = Text("ShopMediumPackPrice", Button("ShopBuy1Pack", shop.gameObject, shop, "Buy1Pack").gameObject);
		shop.bigPackButton = Text("ShopBigPackPrice", Button("ShopBuy2Pack", shop.gameObject, shop, "Buy2Pack").gameObject);
		Button("ShopClose", shop.gameObject, shop, "Close");
		var shopCrystals = Obj("ShopCrystals", shop.gameObject, 0, 300).AddComponent<CrystalMenuText>();
		shopCrystals.crystalIcon = Sprite("ShopCrystalIcon", shopCrystals.gameObject).gameObject;
		shopCrystals.crystalsText = Text("ShopCrystalCount", shopCrystals.gameObject);
		shopCrystals.crystalsText.gameObject.AddComponent<CrystalTextUpdater>();

		// The name must be exactly "LimitedTimeOffer", because LimitedTimeOffer.Instance finds its
		// object through GameObject.Find with that name.
		var offer = Obj("LimitedTimeOffer", gui).AddComponent<LimitedTimeOffer>();
		offer.priceText = Text("OfferPrice", offer.gameObject);
		Button("OfferBuy", offer.gameObject, offer, "Buy");
		Button("OfferClose", offer.gameObject, offer, "Close");

		var welcomeBack = Obj("WelcomeBack", gui).AddComponent<WelcomeBack>();
		Button("WelcomeBackOK", welcomeBack.gameObject, welcomeBack, "OK");

		// The fade starts fully transparent black (alpha 0). At z = -90 it sits just in front of
		// the camera's near content and covers everything behind it.
		var fade = Obj("FadeCamera", gui, 0, 0, -90);
		fade.AddComponent<PackedSprite>().SetColor(new Color(0, 0, 0, 0));
		fade.AddComponent<FadeCamera>();

		// The upgrade panel sits on the board, at the selected tower.
		var upgrade = Obj("UpgradePanel", null, 0, 0, -70).AddComponent<UpgradePanel>();
		upgrade.panel = Obj("UpgradeMarkers", upgrade.gameObject);
		upgrade.panel.AddComponent<MarkerAnimator>().markers = new[]
		{
			Sprite("Marker1", upgrade.panel), Sprite("Marker2", upgrade.panel), Sprite("Marker3", upgrade.panel), Sprite("Marker4", upgrade.panel)
		};
		// The power button sits at (-60, 90) and the speed button at (60, 90). Their animators get
		// offsets 0 and 1.5, so the two do not animate in step.
		upgrade.powerButton = Button("UpgradePower", upgrade.panel, upgrade, "UpgradePower", -60, 90);
		upgrade.powerButton.gameObject.AddComponent<UpgradeButtonAnimator>().offset = 0;
		upgrade.speedButton = Button("UpgradeSpeed", upgrade.panel, upgrade, "UpgradeSpeed", 60, 90);
		upgrade.speedButton.gameObject.AddComponent<UpgradeButtonAnimator>().offset = 1.5f;

		// The crusher particle is built with Obj, not Prefab, so it is a live scene object rather
		// than a template.
		var collisions = Obj("CollisionManager").AddComponent<CollisionManager>();
		collisions.tapEnemyParticle = tapParticle;
		collisions.crystalCrusher = crystalCrusher;
		collisions.crystalCrusherParticle = Obj("CrystalCrusherParticle");
		collisions.crystalCrusherParticle.AddComponent<ParticleSystem>();
	}

	/// <summary>
	/// A hint root holds its EN/RU text pair and an animated arrow. The text pair goes back to the
	/// caller through content.
	/// </summary>
	static GameObject Hint(string name, GameObject parent, string text, out GameObject[] content)
	{
		var hint = Obj(name, parent);
		content = Content(name, hint, text);
		Sprite(name + "Arrow", hint).gameObject.AddComponent<HintAnimation>();
		return hint;
	}

	/// <summary>
	/// The Enemy tag is what Host searches to list enemies. Animation states live on the Body
	/// child: Walk lasts 1 second and Attack 0.5. The life bar sits 50 units above the root.
	/// </summary>
	static GameObject EnemyPrefab(string name, Enemy.Type type, float speedRate, float lifeRate, float damageRate, int points, float mass, GameObject pow)
	{
		var root = Prefab(name);
		root.tag = "Enemy";
		var enemy = root.AddComponent<Enemy>();
		enemy.type = type;
		enemy.speedRate = speedRate;
		enemy.lifeRate = lifeRate;
		enemy.damageRate = damageRate;
		enemy.points = points;
		enemy.mass = mass;
		enemy.powPrefab = pow;
		var body = Obj("Body", root);
		enemy.sprite = With<UIButton>("Sprite", body).gameObject;
		enemy.spriteAnimation = body.AddComponent<Animation>();
		enemy.spriteAnimation.states.Add(new AnimationState { name = "Walk", length = 1 });
		enemy.spriteAnimation.states.Add(new AnimationState { name = "Attack", length = 0.5f });
		enemy.shadow = Sprite("Shadow", root);
		enemy.lifeBar = With<UIProgressBar>("LifeBar", root, 0, 50);
		Colorize(enemy.lifeBar.gameObject.AddComponent<ProgressBarColorizer>(), "colors", "progressBar");
		enemy.flashImage = With<UIButton>("Flash", root);
		enemy.iceCubePrefab = With<UIButton>("IceCube", root).gameObject;
		return root;
	}

	/// <summary>
	/// Because T must derive from Cash, the shared fields can be filled in here while the caller
	/// still gets the exact type, for example BankCash.
	/// </summary>
	static T CashPrefab<T>(string name, GameObject tapParticle) where T : Cash, new()
	{
		var cash = Prefab(name).AddComponent<T>();
		cash.tapParticle = tapParticle;
		cash.flash = Sprite("Flash", cash.gameObject);
		cash.sprite = Sprite("Coin", cash.gameObject);
		return cash;
	}

	/// <summary>
	/// Bullet templates are tagged "Bullet" and returned as their component, so callers can set
	/// particle fields directly.
	/// </summary>
	static T BulletPrefab<T>(string name) where T : Bullet, new()
	{
		var bullet = Prefab(name);
		bullet.tag = "Bullet";
		return bullet.AddComponent<T>();
	}

	/// <summary>
	/// Casts each index 0 to 5 to Tower.Type. Every value the loop reaches after Rocket (4), that
	/// is 5, falls to the default branch and becomes an area tower.
	/// </summary>
	static GameObject[] TowerPrefabs(GameObject pow, GameObject hit, BankCash bankCash)
	{
		var prefabs = new GameObject[6];
		for (int t = 0; t < 6; ++t)
		{
			var root = Prefab("Tower" + TowerNames[t]);
			root.tag = "Tower";
			// The root's button calls ShowUpgradePanel on the tower, so tapping a placed tower
			// opens the upgrade panel.
			var button = root.AddComponent<UIButton>();
			Tower tower;
			switch ((Tower.Type)t)
			{
				case Tower.Type.Bank:
					var bank = root.AddComponent<TowerBank>();
					bank.bankCashPrefab = bankCash;
					tower = bank;
					break;
				case Tower.Type.Normal:
					var simple = root.AddComponent<TowerSimple>();
					simple.bulletSimplePrefab = BulletPrefab<BulletSimple>("BulletSimple");
					simple.bulletSimplePrefab.hitParticle = hit;
					tower = simple;
					break;
				case Tower.Type.Freezer:
					var freezer = root.AddComponent<TowerFreezer>();
					freezer.bulletFreezerPrefab = BulletPrefab<BulletFreezer>("BulletFreezer");
					freezer.bulletFreezerPrefab.particlePrefab = hit;
					freezer.bulletFreezerPrefab.hitParticlePrefab = hit;
					tower = freezer;
					break;
				case Tower.Type.ShiftBack:
					tower = root.AddComponent<TowerShiftBack>();
					break;
				case Tower.Type.Rocket:
					var rocketTower = root.AddComponent<TowerRocket>();
					rocketTower.rocketPrefab = BulletPrefab<Rocket>("Rocket");
					rocketTower.rocketPrefab.powPrefab = pow;
					rocketTower.rocketPrefab.particlePrefab = hit;
					rocketTower.rocketPrefab.hitParticlePrefab = hit;
					tower = rocketTower;
					break;
				default:
					var area = root.AddComponent<TowerArea>();
					area.fireParticle = hit;
					area.fireParticlePowerUpgraded = hit;
					tower = area;
					break;
			}
			tower.type = (Tower.Type)t;
			// Every tower type starts with life 10; Host reports this value as life=.
			tower.life = 10;
			var sprite = Obj("Sprite", root);
			tower.spriteAnimation = sprite.AddComponent<Animation>();
			tower.spriteAnimation.states.Add(new AnimationState { name = "Fire", length = 0.5f });
			button.scriptWithMethodToInvoke = tower;
			button.methodToInvoke = "ShowUpgradePanel";
			prefabs[t] = root;
		}
		return prefabs;
	}
}
