using UnityEngine;

/// <summary>
/// Fades the screen out to black in real time, so it also runs while the game is stopped.
/// </summary>
public class FadeCamera : MonoBehaviour
{
	const float FADE_TIME = 0.5f;

	static FadeCamera instance;

	public static FadeCamera Instance
	{
		get
		{
			if (instance == null)
			{
				instance = GameObject.Find("FadeCamera").GetComponent<FadeCamera>();
			}
			return instance;
		}
	}

	public void OnDestroy()
	{
		instance = null;
	}

	[HideInInspector]
	public bool fadingDone;

	bool fading;
	float fadeStart;

	public void Fade()
	{
		fading = true;
		fadingDone = false;
		fadeStart = Time.realtimeSinceStartup;
	}

	void Update()
	{
		if (!fading)
		{
			return;
		}

		float alpha = Mathf.Clamp01((Time.realtimeSinceStartup - fadeStart) / FADE_TIME);
		GetComponent<PackedSprite>().SetColor(new Color(0, 0, 0, alpha));
		fadingDone = alpha >= 1;
	}
}
