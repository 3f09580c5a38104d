/*
 * Has only an empty Start, so attaching it has no runtime effect.
 */
using UnityEngine;

public class DisableOnFlash : MonoBehaviour
{
	void Start () {
	}
}
