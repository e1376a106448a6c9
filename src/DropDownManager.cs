/*
 * Shows whether a dropdown is open by watching its child count each frame. Four children switch it
 * to the open look (arrow turned 180° on X, open sprite) and three switch it back, while the open
 * flag limits the changes to those transitions.
 */
using UnityEngine;
using UnityEngine.UI;

public class DropDownManager : MonoBehaviour {

	public GameObject DropDownArrow;
	public Image DropDownBox;
	public Sprite OpenSprite;
	public Sprite ClosedSprite;

	bool open = false;

	void Update() {
		if (transform.childCount == 3 && open) {
			open = false;
			DropDownArrow.transform.rotation = Quaternion.Euler(0, 0, 0);
			DropDownBox.sprite = ClosedSprite;
		} else if (transform.childCount == 4 && !open) {
			open = true;
			DropDownArrow.transform.rotation = Quaternion.Euler(180, 0, 0);
			DropDownBox.sprite = OpenSprite;
		}
	}
}
