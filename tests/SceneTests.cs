/*
 * Checks the match scene itself: the intro's board build and camera sweep, dropping towers with
 * Play.Drop, fast forward, scrolling the board camera, tutorial and hint popups, and HUD layout
 * for a given screen size. Each test starts a level with Play.Level and reads the status string,
 * where board=RxC, buttons=[...] (with (off) for disabled buttons) and speed= show the state. The
 * layout test changes the static Screen size and restores 1280x720 in a finally block, so later
 * tests keep that size.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SceneTests
{
	[Fact]
	public void LevelStartBuildsTheBoardAndSweepsIntoTheGui()
	{
		Play.Level(0);
		var status = Play.Intro();
		Assert.Contains("board=3x9", status);
		// Level 0's 3x9 board yields 27 objects tagged Cell.
		Assert.Equal(27, GameObject.FindGameObjectsWithTag("Cell").Length);
		Assert.Contains("GUI", status);
		Assert.Equal(60, Play.Cash);
		// After the sweep the board camera rests at x 0 and the upper panel at y 400.
		Assert.Equal(0, Game.Instance.boardCamera.transform.position.x, 1);
		Assert.Equal(400, Game.Instance.upperPanel.transform.localPosition.y, 1);
	}

	[Fact]
	public void DroppingATowerBuildsItPaysAndDisablesWhatCashNoLongerCovers()
	{
		Play.Level(1);
		Play.Intro();
		var status = Play.Drop("Normal", 0, 3);
		Assert.Equal(Tower.Type.Normal, Assert.Single(Play.Towers).type);
		Assert.Equal(55, Play.Cash);
		Assert.Contains("buttons=[Bank Normal]", status);

		// A Bank dropped on the occupied cell 0,3 is refused and costs nothing.
		status = Play.Drop("Bank", 0, 3);
		Assert.Single(Play.Towers);
		Assert.Equal(55, Play.Cash);

		// After a second Normal the cash no longer covers another, so its button turns off and the
		// third drop builds nothing.
		status = Play.Drop("Normal", 1, 3);
		Assert.Equal(2, Play.Towers.Length);
		Assert.Contains("Normal(off)]", status);
		Play.Drop("Normal", 2, 3);
		Assert.Equal(2, Play.Towers.Length);
	}

	[Fact]
	public void FastForwardSwitchesThreeTimesSpeedOnAndOff()
	{
		Play.Level(0);
		Play.Intro();
		Assert.Contains("speed=3", Play.Do("click FastForward"));
		Assert.Contains("speed=1.5", Play.Do("click FastForward"));
	}

	[Fact]
	public void TheBoardHandleScrollsTheBoardCameraAfterTheIntroEvenOverCells()
	{
		Play.Level(0);
		// Dragging the handle 50 to the right moves the camera to x -50, opposite to the drag
		// direction.
		Play.Do("drag CameraHandle 50 0");
		Play.Do("wait 6");
		Assert.Equal(-50, Game.Instance.boardCamera.transform.position.x, 1);
		Play.Do("drag CameraHandle -500 0");
		// The -500 drag would take the camera to 450, so it stops at the right limit: 800 minus
		// the main camera's half-width minus 2. With the half-width of 600 that the layout test
		// expects, that is 198.
		var limit = 800 - Camera.main.orthographicSize * Camera.main.aspect - 2;
		Assert.Equal(limit, Game.Instance.boardCamera.transform.position.x, 1);
	}

	[Fact]
	public void TheTutorialStepsOnAsBanksAndTowersAreDropped()
	{
		Play.Level(0);
		var status = Play.Intro();
		Assert.Contains("HintDragBankOnBoard", status);
		Assert.Contains("buttons=[Bank]", status);
		Play.Drop("Bank", 0, 0);
		// Two banks finish the first tutorial step; the next hint hides every tower button until
		// cash builds up over 30 seconds.
		status = Play.Drop("Bank", 1, 0);
		Assert.Contains("HintCollectMoreCash", status);
		Assert.Contains("buttons=[]", status);
		status = Play.Do("wait 30");
		Assert.Contains("HintDragTowerOnBoard", status);
		Assert.Contains("buttons=[Normal]", status);
		Play.Drop("Normal", 0, 2);
		status = Play.Drop("Normal", 1, 2);
		Assert.Contains("HintProtectBase", status);
		Assert.DoesNotContain("HintProtectBase", Play.Do("wait 5"));
	}

	[Fact]
	public void TheBarrierAndCrystalCrusherHintsShowAndHide()
	{
		Play.Level(1);
		Assert.Contains("HintBarrier", Play.Intro());
		Assert.DoesNotContain("HintBarrier", Play.Do("wait 5"));
		Play.Level(2);
		Assert.Contains("HintCrystalCrusher", Play.Do("wait 4"));
		Assert.DoesNotContain("HintCrystalCrusher", Play.Do("wait 3"));
	}

	[Fact]
	public void TheHudIsLaidOutToTheScreensAspect()
	{
		try
		{
			Screen.width = 1024;
			Screen.height = 768;
			Play.Level(1);
			Play.Do("wait 0.1");
			// 1024x768 is 4:3, so the size is 1200 / (4/3) / 2 = 450 and the half-width is 450 ×
			// 4/3 = 600. HpText then sits at -600 - 300 + 600 = -300 and Pause at 600 + 550 - 600
			// = 550.
			Assert.Equal(1200 / (4f / 3) / 2, Camera.main.orthographicSize, 2);
			Assert.Equal(450, Game.Instance.boardCamera.orthographicSize, 2);
			float width = Camera.main.orthographicSize * Camera.main.aspect;
			Assert.Equal(-width - 300 + 600, Play.Find<HpText>("HpText").transform.localPosition.x, 2);
			Assert.Equal(width + 550 - 600, GameObject.Find("Pause").transform.localPosition.x, 2);
		}
		finally
		{
			// Screen size is static, so it is put back for later tests.
			Screen.width = 1280;
			Screen.height = 720;
		}
	}
}
