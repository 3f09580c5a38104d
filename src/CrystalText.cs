/*
 * Places the crystal counter relative to the left screen edge, as CashText does. Each frame it
 * slides the counter 20 units right per cash digit beyond the first, and sets crystalPlus at 75
 * plus 20 units per extra digit of its own text.
 */
using UnityEngine;

public class CrystalText : MonoBehaviour
{
	private float startPosX;
	public GameObject crystalPlus;
	private SpriteText spriteText;

	// Use this for initialization
	void Start ()
	{
		Vector3 startPos = transform.localPosition;
		Camera camera = Camera.main;
		camera.GetComponent<CameraController>().Update();

		float height = camera.orthographicSize;
		float width = height * camera.aspect;
		transform.localPosition = new Vector3(-width + startPos.x+600, startPos.y, startPos.z);


		startPosX = transform.localPosition.x;

		spriteText = GetComponent<SpriteText>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		Vector3 temp = transform.localPosition;
		// For example, a four-digit cash text shifts the counter 60 units right.
		temp.x = startPosX + (CashText.Instance.cashText.Text.Length-1)*20;
		transform.localPosition = temp;

		temp = crystalPlus.transform.localPosition;
		temp.x = 75 + (spriteText.Text.Length-1)*20;
		crystalPlus.transform.localPosition = temp;
	}
}
