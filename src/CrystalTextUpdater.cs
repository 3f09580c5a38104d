/*
 * Checks the first store currency's balance every frame and, only when it changes, rewrites the
 * sprite text and plays a pop that scales from 1.3 back to 1.
 */
using UnityEngine;
using Soomla.Store;

public class CrystalTextUpdater : MonoBehaviour {
	private SpriteText spriteText;
	/// <summary>
	/// Starting at -1 means the first Update sees a change for any non-negative balance and draws
	/// the initial text.
	/// </summary>
	private int lastBalance = -1;
	
	// Use this for initialization
	void Start () {
		spriteText = GetComponent<SpriteText>();
		
		if(spriteText == null)
			Debug.LogError("spriteText == null");
	}
	
	// Update is called once per frame
	void Update () {
		int balance = StoreInfo.Currencies[0].GetBalance();
		if(balance != lastBalance) {
			lastBalance = balance;
			spriteText.Text = balance.ToString();
			// Cancelling first stops a tween left over from an earlier change from fighting the
			// new one.
			LeanTween.cancel(gameObject);
			float r = 1.3f;
			transform.localScale = new Vector3(r, r, r);
			LeanTween.scale(gameObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeInBack).setUseEstimatedTime(true);
		}
	}
}
