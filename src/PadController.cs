/*
 * Shows one of three pad sprites depending on whether speed, power or both are active. All three
 * spin once every two seconds around their tilted axis.
 */
using UnityEngine;

public class PadController : MonoBehaviour
{
    public PackedSprite speedPad;
    public PackedSprite powerPad;
    public PackedSprite bothPad;

    public void SetPads(bool speed, bool power)
    {
        speedPad.renderer.enabled = speed && !power;
        powerPad.renderer.enabled = power && !speed;
        bothPad.renderer.enabled = power && speed;
    }

    // Update is called once per frame
    void Update()
    {
        // t rises from 0 to 1 every two real-time seconds, which gives one full 360-degree turn
        // per cycle.
        float t = Mathf.Repeat(Time.realtimeSinceStartup / 2, 1);
        AnimPad(t, speedPad);
        AnimPad(t, powerPad);
        AnimPad(t, bothPad);
    }

    void AnimPad(float t, PackedSprite pad)
    {
        pad.transform.localRotation = Quaternion.Euler(65, 0, t * 360);
    }
}
