using UnityEngine;

public class HintAnimation : MonoBehaviour
{

    // Update is called once per frame
    void Update()
    {
        // Uses unscaled real time so the bob keeps running while Time.timeScale is 0; the offset
        // swings between -30 and 30.
        float dy = Mathf.Sin(Time.realtimeSinceStartup * 4) * 30f;
        transform.localPosition = new Vector3(0, dy, 5);
    }
}
