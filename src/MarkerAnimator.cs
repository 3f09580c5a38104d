/*
 * Pulses four markers diagonally outward and back. Marker i is placed at directions[i] times a
 * distance that swings between 80 and 100 on unscaled real time.
 */
using UnityEngine;

public class MarkerAnimator : MonoBehaviour
{
    public PackedSprite[] markers;

    Vector3[] directions = {
            new Vector3(1, 1, 0),
            new Vector3(-1, 1, 0),
            new Vector3(-1, -1, 0),
            new Vector3(1, -1, 0)
    };

    // Update is called once per frame
    void Update()
    {
        float sin = (Mathf.Sin(Time.realtimeSinceStartup * 5) + 1) / 2;
        float dx = sin * 20 + 80;
        for (int i = 0; i < markers.Length; i++)
        {
            markers[i].transform.localPosition = directions[i] * dx;
        }
    }
}
