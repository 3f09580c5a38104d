using UnityEngine;

/// <summary>
/// The pause panel Game.Pause shows over a stopped clock; resuming hides it, and Game.PauseMonitor
/// then restores the speed.
/// </summary>
public class PauseGame : MonoBehaviour
{
	static PauseGame instance;

	public static PauseGame Instance
	{
		get
		{
			if (instance == null)
			{
				instance = GameObject.Find("PauseGame").GetComponent<PauseGame>();
			}
			return instance;
		}
	}

	public void OnDestroy()
	{
		instance = null;
		paused = false;
	}

	public static bool vibration = true;
	static bool paused;

	public UIButton helpButton;

	void Start()
	{
		var pause = Instance;
		gameObject.SetActive(false);
	}

	public static bool IsPaused()
	{
		return paused;
	}

	public void Show()
	{
		paused = true;
		gameObject.SetActive(true);
		PauseConfig.ConfigureButtons();
	}

	void Resume()
	{
		paused = false;
		gameObject.SetActive(false);
	}

	void Restart()
	{
		Game.Instance.RestartLevel();
	}

	void Menu()
	{
		Game.Instance.SaveAndGoToMenu();
	}
}
