/*
 * Board cell that forwards drag-enter, drag-exit, cancel and drop events to the dragged
 * TowerButton, passing itself as the target. Once the cell holds a tower, it ignores every drag
 * event.
 */
using UnityEngine;

public class CellController : MonoBehaviour
{
	public GameObject tower;
	public int row;

	// Use this for initialization
	void Start ()
	{
	}

	void OnEZDragDrop(EZDragDropParams parms)
	{
		if (tower != null) return;

		TowerButton towerButton = parms.dragObj.gameObject.GetComponent<TowerButton>();	

		if (parms.evt == EZDragDropEvent.DragEnter)
		{
			towerButton.OnDragEnter(this);
		}

		if (parms.evt == EZDragDropEvent.DragExit)
		{
			towerButton.OnDragExit(this);
		}

		if (parms.evt == EZDragDropEvent.Cancelled)
		{
			towerButton.OnDragCancelled(this);
		}

		if (parms.evt == EZDragDropEvent.Dropped)
		{
			towerButton.OnDragDropped(this);
		}
	}
}
