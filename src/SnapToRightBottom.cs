/*
 * Anchors the object to the right screen edge at startup. It sets x to the refreshed camera's
 * half-width plus the authored x offset, minus 600.
 */
using UnityEngine;

public class SnapToRightBottom : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		Vector3 startPos = transform.localPosition;
        Camera cam = Camera.main;
        cam.GetComponent<CameraController>().Update();
		float height = cam.orthographicSize;
		float width = height * cam.aspect;
		transform.localPosition = new Vector3(
			width + startPos.x - 600,
			startPos.y,
			startPos.z
		);
	}
}
