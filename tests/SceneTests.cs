using System.Linq;
using UnityEngine;
using Xunit;

public class SceneTests
{
	[Fact]
	public void LevelStartBuildsTheBoardAndSweepsIntoTheGui()
	{
		Play.Level(0);
		var status = Play.Do("wait 7");
		Assert.Contains("board=3x9", status);
		Assert.Equal(27, GameObject.FindGameObjectsWithTag("Cell").Length);
		Assert.Contains("buttons=[Bank Normal]", status);
		Assert.Contains("GUI", status);
		Assert.Equal(60, Play.Cash);
		Assert.Equal(0, Play.Find<Game>("Game").boardCamera.transform.position.x, 1);
	}

	[Fact]
	public void DroppingATowerOnAFreeCellBuildsItAndPays()
	{
		Play.Level(0);
		Play.Do("wait 7");
		Play.Do("drag ButtonBank -488 0");
		Assert.Equal(Tower.Type.Bank, Assert.Single(Play.Towers).type);
		Assert.Equal(35, Play.Cash);

		Play.Do("drag ButtonNormal -488 0");
		Assert.Single(Play.Towers);
		Assert.Equal(35, Play.Cash);
	}
}
