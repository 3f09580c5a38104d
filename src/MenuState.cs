using UnityEngine;

/// <summary>
/// Settings shared with the menu scene: the params and config data, and the menu subscreens that
/// Game hands over through GameStateBase.currentLevel.
/// </summary>
public class MenuState
{
	/// <summary>
	/// Kept far above any level index, so the menu can tell a subscreen from a level.
	/// </summary>
	public enum Subscreen
	{
		LEVELS_2 = 1000,
		LOCATION_2_LOCKED = 1001,
		LOCATION_3_LOCKED = 1002
	}

	public static JSONObject jsonParamsRoot = Load("params");
	public static JSONObject jsonConfigRoot = Load("config");

	static JSONObject Load(string name)
	{
		return JSONObject.Parse(Resources.Load<TextAsset>(name).text);
	}

	/// <summary>
	/// Colours are given as r, g, b, a from 0 to 255.
	/// </summary>
	public static Color GetColor(JSONObject json)
	{
		return new Color(
			(float)json.GetNumber("r") / 255f,
			(float)json.GetNumber("g") / 255f,
			(float)json.GetNumber("b") / 255f,
			(float)json.GetNumber("a") / 255f);
	}
}
