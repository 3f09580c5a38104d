/*
 * Wraps the crusher UIButton, which is fetched in Start and centred under the finger while
 * dragged. IsCrushing is true while the button is in its ACTIVE state.
 */
using UnityEngine;

public class CrystalCrusher : MonoBehaviour
{
	private UIButton button;

	void Start()
	{
		button = GetComponent<UIButton>();
		button.CenterDraggedObject = true; 
	}

	public bool IsCrushing()
	{
		return button.controlState == UIButton.CONTROL_STATE.ACTIVE;
	}

	public UIButton GetButton()
	{
		return button;
	}
}
