/*
 * Each frame pins this object 30 units inside the right edge of the main orthographic camera's
 * view and slides the crystal icon left as the count text gets longer.
 */
using UnityEngine;

public class CrystalMenuText : MonoBehaviour {
	
	public GameObject crystalIcon;
	public SpriteText crystalsText;
	
	// Update is called once per frame
	void Update () {



		Vector3 position = transform.localPosition;
		Camera camera = Camera.main;
		float ySize = camera.orthographicSize;
		float xSize = ySize * camera.aspect;
		transform.localPosition = new Vector3(xSize - 30f, position.y, position.z);
		
		position = crystalIcon.transform.localPosition;
		// One character puts the icon at -72, and each extra character moves it 16 further left,
		// so "150" gives -72 - 2*16 = -104.
		crystalIcon.transform.localPosition = new Vector3(-72 - (crystalsText.Text.Length - 1) * 16, position.y, position.z);
	}
}
