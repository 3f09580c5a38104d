/*
 * Anchors the progress bar to the right screen edge at startup. Using the refreshed camera's
 * half-width w, it sets x to w - (600 - startPos.x) and keeps y and z.
 */
using UnityEngine;

public class LevelProgressBar : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        Vector3 startPos = transform.localPosition;
        Camera cam = Camera.main;
        cam.GetComponent<CameraController>().Update();
        float height = cam.orthographicSize;
        float width = height * cam.aspect;
        transform.localPosition = new Vector3(
            width - (600 - startPos.x),
            startPos.y,
            startPos.z
        );
    }
}
