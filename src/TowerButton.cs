/*
 * Drag-and-drop shop button for one tower type. Dragging over a cell snaps the ghost to that cell,
 * and a drop builds the tower prefab with its pads there, charges the price and marks the button
 * as used. The ghost's Awake position is its hidden spot, restored on exit, cancel and drop.
 */
using UnityEngine;

public class TowerButton : MonoBehaviour {
	// editor
	public GameObject towerGhost;
	public Vector3 towerGhostStartPos;
	public GameObject towerPrefab;
	public GameObject padsPrefab;
	public SpriteText priceText;
	public PackedSprite background;
	public PackedSprite backgroundDisabled;
	public PackedSprite priceBackground;

	// hidden
	public int towerPrice;
	public bool used;

	

	private void Awake () {
		// Captured in Awake, before any drag can move the ghost, so this is its resting position.
		towerGhostStartPos = towerGhost.transform.position;
	}

	// Use this for initialization
	void Start () {
		priceText.Text = towerPrice.ToString();

		// Fixing initial position of DraggedObject => when towerGhost DnD ask for position in Update, computes center of screen
		GetComponent<UIButton>().CenterDraggedObject = true;
	}

	// --- DnD ---//
	void OnPressed () {
		UpgradePanel.Instance.Close();
	}

	public void OnDragEnter (CellController cell) {
		Vector3 cellPosition = cell.gameObject.transform.position;
		// Only x and y follow the cell; the ghost keeps its starting depth.
		towerGhost.transform.localPosition = new Vector3(cellPosition.x, cellPosition.y, towerGhostStartPos.z);
	}

	public void OnDragExit (CellController cell) {
		// Hide ghost
		towerGhost.transform.position = towerGhostStartPos;
	}

	public void OnDragCancelled (CellController cell) {
		// Hide ghost
		towerGhost.transform.position = towerGhostStartPos;
	}

	public void OnDragDropped (CellController cell) {
		Vector3 cellPosition = cell.gameObject.transform.position;
		// The tower is placed 50 units in front of the cell on z.
		var tower = (GameObject)Instantiate(towerPrefab, new Vector3(cellPosition.x, cellPosition.y, cellPosition.z - 50f), Quaternion.identity);
		var pads = (GameObject)Instantiate(padsPrefab);

		pads.transform.parent = tower.transform;
		// Parenting the pads makes them move and be destroyed with the tower, one unit behind it.
		pads.transform.localPosition = new Vector3(0, 0, 1);
		pads.GetComponent<PadController>().SetPads(false, false);

		Tower twr = tower.GetComponent<Tower>();
		twr.cell = cell;
		twr.row = cell.row;
		// The tower keeps the price it was bought for, and upgradePrice later reports it.
		twr.towerPrice = towerPrice;

		// Tower and cell are linked both ways, so each can reach the other.
		cell.tower = tower;
		
		// Hide ghost
		towerGhost.transform.position = towerGhostStartPos;

		if (twr.type == Tower.Type.Normal) {
			HintManager.Instance.OnDropTowerSimple();
		}
		if (twr.type == Tower.Type.Bank) {
			HintManager.Instance.OnDropTowerBank();
		}
		CashText.Instance.PayCash(towerPrice);

		SoundsContainer.Instance.placeTower.Play();
		
		used = true;
	}
	// --- END ---//

	public void Hide (bool hide) {
		// The child visuals are switched along with the button object itself.
		background.gameObject.SetActive(!hide);
		backgroundDisabled.gameObject.SetActive(!hide);
		priceBackground.gameObject.SetActive(!hide);
		priceText.gameObject.SetActive(!hide);
		gameObject.SetActive(!hide);
	}
}
