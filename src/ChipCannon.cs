/*
 * Fires a ChipBullet from the cannon's cell: Shot spawns the bullet prefab, gives it the cannon's
 * direction, turns it to face that way and plays the gunshot sound.
 */
using UnityEngine;

public class ChipCannon : MonoBehaviour {
	public bool isMovableChip;
	public GameObject bullet;

	public CellDirect direct;

	public void Shot(){
		// Subtracting 0.05 from z puts the bullet at a different depth from the cannon.
		Vector3 abulletpos = new Vector3 (gameObject.transform.position.x, gameObject.transform.position.y, gameObject.transform.position.z - 0.05f);
		GameObject tmpbullet = Instantiate (bullet, abulletpos, Quaternion.identity) as GameObject;
		tmpbullet.GetComponent<ChipBullet> ().direct = direct;
		// Euler z angle: right 0, up 90, left 180, down -90; any other direction keeps 0.
		Vector3 adirect = new Vector3 (0, 0, 0);
		if (direct == CellDirect.CellUp) {
			adirect = new Vector3 (0, 0, 90);
		}
		if (direct == CellDirect.CellDown) {
			adirect = new Vector3 (0, 0, -90);
		}
		if (direct == CellDirect.CellLeft) {
			adirect = new Vector3 (0, 0, 180);
		}
		if (direct == CellDirect.CellRight) {
			adirect = new Vector3 (0, 0, 0);
		}

		tmpbullet.transform.rotation = Quaternion.Euler(adirect);
		Base.playSound (GameObject.Find ("sound_gunshot"));
	}
}
