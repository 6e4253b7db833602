/*
 * Runs a breakable wall segment. Each crack replaces it with the next-stage prefab in chipnext, or
 * empties its entry in the round's walls when no further stage exists. It then plays a crack sound
 * and destroys itself.
 */
using UnityEngine;



public class ChipWall : MonoBehaviour {
	public GameObject chipnext;
	private Round currentRound;
	private int numwall;
	public GameObject cross;

	void Start () {
		currentRound = GameObject.FindGameObjectWithTag("round").GetComponent<Round>();
		numwall = currentRound.GetNumWall(this.gameObject);
	}
	
	public void DeleteChip() {
		if (chipnext != null) {
			currentRound.walls[numwall].wallcur = Instantiate(chipnext, this.gameObject.transform.position, Quaternion.identity) as GameObject;
			currentRound.walls[numwall].wallcur.transform.parent = this.gameObject.transform.parent;
			// The new stage inherits the splash that broke this one, so the same splash cannot
			// crack it again.
			currentRound.walls[numwall].wallcur.GetComponent<ChipWall>().cross = cross;
		} else {
			numwall = currentRound.GetNumWall(this.gameObject);
			if (numwall >= 0) {
				currentRound.walls[numwall].wallcur = null;
			}
		}
		Base.playSound (GameObject.Find ("sound_wallcrack"));
		GameObject.Destroy(this.gameObject);
	}

	void OnTriggerEnter(Collider other) {
		if (other.name.Contains("bullet")) {
			// Bullets are removed on contact, and a bullet hit alone does not crack the wall.
			other.gameObject.GetComponent<ChipBullet>().DeleteChip();
		}
		if (other.name.Contains("cross_splash")) {
			if (cross == null || cross != other.gameObject) {
				cross = other.gameObject;
				DeleteChip();
			}
		}
	}
}
