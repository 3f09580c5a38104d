// The host's part: registers the scenes, starts a level as the menu would, turns input lines into
// touches on the engine stand-in and reports the game's state in one status line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Soomla.Store;
using UnityEngine;

public static class Host
{
	/// <summary>Set once the game loads the Menu scene, which has no code here.</summary>
	public static string menuLine;

	public static void Setup()
	{
		Engine.RegisterScene("Gameplay", GameplayScene.Build);
		Engine.RegisterScene("Loading", GameplayScene.BuildLoading);
		Engine.RegisterScene("Menu", () =>
		{
			int level = GameStateBase.currentLevel;
			var subscreen = Enum.IsDefined(typeof(MenuState.Subscreen), level) ? " (" + (MenuState.Subscreen)level + ")" : "";
			menuLine = "Menu: GameStateBase.currentLevel = " + level + subscreen;
			Console.WriteLine(menuLine);
		});
	}

	public static void StartLevel(int level)
	{
		menuLine = null;
		GameStateBase.currentLevel = level;
		Engine.LoadScene("Gameplay");
	}

	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>The object named so, or "R,C": the tower on that cell.</summary>
	static GameObject Named(string name)
	{
		// An argument that splits into exactly two parts is read as row and column and matched
		// against placed towers. Any other name goes to GameObject.Find. Non-numeric parts make
		// int.Parse throw.
		var cell = name.Split(',');
		if (cell.Length == 2)
			return GameObject.FindGameObjectsWithTag("Tower").FirstOrDefault(t => Row(t) == int.Parse(cell[0]) && Col(t) == int.Parse(cell[1]));
		return GameObject.Find(name);
	}

	static int Row(GameObject tower) { return tower.GetComponent<Tower>().row; }

	/// <summary>
	/// Columns are 122 units wide, with column 0 centred at x = -488. For example, x = -244 gives
	/// (-244 + 488) / 122 = 2. Rounding tolerates offsets up to 61 units, half a column.
	/// </summary>
	static int Col(GameObject o) { return (int)Math.Round((o.transform.position.x + 488) / 122); }

	static UIButton ButtonOf(string name)
	{
		var o = Named(name);
		// A missing object throws. An object without a UIButton gives a null return instead.
		if (o == null) throw new ArgumentException("no active object " + name);
		return o.GetComponent<UIButton>();
	}

	static Vector3 ScreenPoint(float x, float y) { return Camera.main.WorldToScreenPoint(new Vector3(x, y, 0)); }

	/// <summary>Runs one input line (wait, click, hold, drag, tap, shake, status) and returns the status line.</summary>
	public static string Execute(string line)
	{
		// A null separator splits on any whitespace. A blank line therefore runs nothing and only
		// reports the status.
		var w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return Status();
		switch (w[0])
		{
			case "wait":
				Engine.Run(Number(w[1]));
				break;
			case "click":
				// After the tap, one frame runs so that the button's effect shows up in the
				// status.
				ButtonOf(w[1]).Tap();
				Engine.Frame();
				break;
			case "hold":
				var held = ButtonOf(w[1]);
				held.Press();
				Engine.Run(Number(w[2]));
				held.Release();
				Engine.Frame();
				break;
			case "drag":
				Drag(ButtonOf(w[1]), Number(w[2]), Number(w[3]));
				break;
			case "tap":
				Input.Touch(ScreenPoint(Number(w[1]), Number(w[2])));
				Engine.Frame();
				break;
			case "shake":
				// Tilts right, left and right, then back to rest, holding each value for 0.1
				// seconds: 0.4 seconds in total.
				foreach (var x in new[] { 1f, -1f, 1f, 0f })
				{
					Input.acceleration = new Vector3(x, 0, 0);
					Engine.Run(0.1f);
				}
				break;
			case "status":
				break;
			default:
				throw new ArgumentException("unknown input line: " + line);
		}
		return Status();
	}

	/// <summary>Press the button, move the finger to world point x y (over the cell there, if any), release.</summary>
	static void Drag(UIButton button, float x, float y)
	{
		// If the press is refused, the drag ends there and no frames run.
		if (!button.Press()) return;
		Engine.Frame();
		// The camera handle moves only along x; its y and z are kept.
		if (button.GetComponent<CameraHandle>() != null)
			button.transform.localPosition = new Vector3(x, button.transform.localPosition.y, button.transform.localPosition.z);
		// A cell matches when it lies within 61 units horizontally (half of 122) and 55
		// vertically. With no match, cell is null.
		var cell = GameObject.FindGameObjectsWithTag("Cell").FirstOrDefault(c =>
			Math.Abs(c.transform.position.x - x) <= 61 && Math.Abs(c.transform.position.y - y) <= 55);
		if (button.GetComponent<TowerButton>() != null) button.DragOver(cell); // only tower buttons drop on cells
		// The pointer moves only after the drop target is set, then 0.1 seconds run before the
		// release.
		Input.mousePosition = ScreenPoint(x, y);
		Engine.Run(0.1f);
		button.Release();
		Engine.Frame();
	}

	static string Shown(string name)
	{
		var o = GameObject.Find(name);
		return o != null ? name : null;
	}

	public static string Status()
	{
		var s = "t=" + Time.realtimeSinceStartup.ToString("0.00", CultureInfo.InvariantCulture);
		var gameObject = GameObject.Find("Game");
		// While the menu line is set or no Game exists, the status is only the time and the scene,
		// plus the menu line if there is one.
		if (menuLine != null || gameObject == null) return s + " scene=" + Engine.loadedLevel + (menuLine != null ? " " + menuLine : "");
		var game = gameObject.GetComponent<Game>();
		s += " level=" + game.GetCurrentLevel()
			+ " cash=" + GameObject.Find("CashText").GetComponent<SpriteText>().Text
			+ " crystals=" + StoreInventory.GetItemBalance(GameStoreAssets.CRYSTAL_CURRENCY_ITEM_ID)
			+ " hp=" + HpText.Instance.GetHP()
			+ " wave=" + EnemySpawner.Instance.GetCurrentWave()
			+ " progress=" + EnemySpawner.Instance.GetCurrentProgress().ToString("0.00", CultureInfo.InvariantCulture)
			+ " speed=" + Time.timeScale.ToString("0.##", CultureInfo.InvariantCulture);
		s += " enemies=[" + string.Join(" ", GameObject.FindGameObjectsWithTag("Enemy").Select(e =>
			e.GetComponent<Enemy>().type + "@" + e.GetComponent<Enemy>().row + "," + e.transform.position.x.ToString("0", CultureInfo.InvariantCulture))) + "]";
		s += " towers=[" + string.Join(" ", GameObject.FindGameObjectsWithTag("Tower").Select(o =>
		{
			var t = o.GetComponent<Tower>();
			return t.type + "@" + t.row + "," + Col(o) + " life=" + t.life.ToString("0.##", CultureInfo.InvariantCulture)
				+ (t.powerUpgraded ? " +power" : "") + (t.speedUpgraded ? " +speed" : "");
		})) + "]";
		// Only tower buttons that Find returns are listed. A button with controlIsEnabled false is
		// marked "(off)".
		s += " buttons=[" + string.Join(" ", GameplayScene.TowerNames.Where(n => GameObject.Find("Button" + n) != null).Select(n =>
			n + (GameObject.Find("Button" + n).GetComponent<UIButton>().controlIsEnabled ? "" : "(off)"))) + "]";
		var shown = new List<string>();
		foreach (var name in new[] { "PowerupPopup", "SummaryPanel", "PauseGame", "PauseHelp", "SaveMe", "SaveMeForCristals", "BuyCrystals", "LimitedTimeOffer",
			"WelcomeBack", "UpgradeMarkers", "ExposedImage", "Armageddon", "CrystalCrusher", "HintDragBankOnBoard", "HintCollectMoreCash",
			"HintDragTowerOnBoard", "HintProtectBase", "HintBarrier", "HintCrystalCrusher" })
			if (Shown(name) != null) shown.Add(name);
		// "GUI" appears in the list once Game reports that its start animation has finished.
		if (game.StartAnimFinished()) shown.Add("GUI");
		if (Shown("Barrier") != null) shown.Add("Barrier");
		s += " shown=[" + string.Join(" ", shown) + "]";
		if (SummaryPanel.Instance.GetState() == SummaryPanel.State.Shown)
			s += " summary=" + GameObject.Find("SummaryScore").GetComponent<SpriteText>().Text + " stars="
				+ GameObject.FindGameObjectsWithTag("Untagged").Count(o => o.name.StartsWith("Star"));
		s += " board=" + game.BOARD_ROWS + "x" + game.BOARD_COLS + " camera=" + game.boardCamera.transform.position.x.ToString("0", CultureInfo.InvariantCulture);
		return s;
	}
}
