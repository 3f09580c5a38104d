using UnityEngine;

/// <summary>
/// The Loading scene's script: loads the scene Game asked for.
/// </summary>
public class LoadingState : MonoBehaviour
{
	public static string levelToLoad = "Gameplay";

	void Start()
	{
		Application.LoadLevel(levelToLoad);
	}
}
