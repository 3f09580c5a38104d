/*
 * At start, shifts root by the vector from plane to sprite.
 */
using UnityEngine;

public class CenterPlane : MonoBehaviour {

	public Transform plane;
	public Transform root;
	public Transform sprite;

	// Use this for initialization
	void Start () {

		root.position = sprite.position - plane.position + root.position;
	}
}
