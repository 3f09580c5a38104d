using UnityEngine;

/// <summary>
/// The picture revealed when a level is won.
/// </summary>
public class ExposedImage : MonoBehaviour
{
	public void Show()
	{
		gameObject.SetActive(true);
		transform.localScale = new Vector3(.5f, .5f, .5f);
		LeanTween.scale(gameObject, Vector3.one, 1f).setEase(LeanTweenType.easeOutElastic).setUseEstimatedTime(true);
	}
}
