/*
 * Moves the board camera opposite to this handle's x position, clamped so the view stays inside
 * the 800-unit half-width. It then moves the particle camera by the same amount scaled by the
 * ratio of the two cameras' orthographic sizes.
 */
using UnityEngine;

public class CameraHandle : MonoBehaviour
{
	private const float TotalWidth = 800;

	public Camera camera;
	public Camera particleCamera;

	void FixedUpdate ()
	{

		if (!Game.Instance.StartAnimFinished()) return;

		float cameraWidth = TotalWidth - Camera.main.orthographicSize * Camera.main.aspect - 2;
		float currentX = transform.localPosition.x;
		this.camera.transform.localPosition = new Vector3(-Mathf.Clamp(currentX, -cameraWidth, cameraWidth), 0, 0);

		particleCamera.transform.localPosition = this.camera.transform.localPosition * particleCamera.orthographicSize / this.camera.orthographicSize;
	}
}
