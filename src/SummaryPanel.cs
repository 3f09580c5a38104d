using UnityEngine;

/// <summary>
/// The level's end: stars and score after a win, none after a loss; its buttons go on to the next
/// level (after a win only), restart the level or go to the menu.
/// </summary>
public class SummaryPanel : MonoBehaviour
{
	public enum State
	{
		Hidden,
		Shown
	}

	static SummaryPanel instance;

	public static SummaryPanel Instance
	{
		get
		{
			if (instance == null)
			{
				instance = GameObject.Find("SummaryPanel").GetComponent<SummaryPanel>();
			}
			return instance;
		}
	}

	public void OnDestroy()
	{
		instance = null;
	}

	public GameObject[] stars;
	public SpriteText scoreText;
	public UIButton nextButton;

	State state = State.Hidden;
	int kind;
	int score;
	int starCount;

	void Start()
	{
		var panel = Instance;
		gameObject.SetActive(false);
	}

	public State GetState()
	{
		return state;
	}

	public void Init(int kind, int score, int stars)
	{
		this.kind = kind;
		this.score = score;
		starCount = stars;
	}

	public void Show()
	{
		state = State.Shown;
		gameObject.SetActive(true);

		for (int i = 0; i < stars.Length; ++i)
		{
			stars[i].SetActive(i < starCount);
		}
		scoreText.Text = "" + score;
		nextButton.gameObject.SetActive(starCount > 0);

		if (starCount > 0)
		{
			SoundsContainer.Instance.star.Play();
		}
	}

	void NextLevel()
	{
		Game.Instance.SaveAndGoToNextOne();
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
