/*
 * Sizes the main orthographic camera to the screen each frame and scales every other camera by the
 * same factor, relative to its size captured at start.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
	private const float TotalHeight = 800;

	public Camera[] otherCameras;

	private float[] storedOrthographicSizes;

	void Start()
	{
		// Update calls Start itself, and other scripts call Update early, so this guard records
		// the original sizes only once, before they are overwritten.
		if (started) return;
		started = true;

		storedOrthographicSizes = new float[otherCameras.Length];
		for (int i = 0; i < otherCameras.Length; ++i)
		{
			storedOrthographicSizes[i] = otherCameras[i].orthographicSize;
		}
	}

	private bool started = false;

	public void Update()
	{
		Start();

		// Aspects above 1.5 keep 800 units of height. Narrower screens keep 1200 units of width,
		// for example aspect 1.2 gives size 1200 / 1.2 / 2 = 500.
		if (camera.aspect > 1.5f)
		{
			camera.orthographicSize = TotalHeight / 2;
		}
		else
		{
			const float TotalWidth = 1200;
			camera.orthographicSize = TotalWidth / camera.aspect / 2;
		}

		for (int i = 0; i < otherCameras.Length; ++i)
		{
			otherCameras[i].orthographicSize = camera.orthographicSize / (TotalHeight / 2) * storedOrthographicSizes[i];
		}
	}
}
