using UnityEngine;

public class UpgradeButtonAnimator : MonoBehaviour {
	public float offset;

	// Update is called once per frame
	void Update () {
		// Uses real time so the pulse keeps going while game time is paused. Scale squashes by up
		// to ±7%.
		float sin = Mathf.Sin(Time.realtimeSinceStartup * 5 + offset) * 0.07f; // offset for creating difference between
									// two upgrade buttons in the tower upgrading panel
		transform.localScale = new Vector3(1f - sin, 1f + sin, 1f);
	}
}
