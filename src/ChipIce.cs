/*
 * Removes an ice layer: DeleteChip spawns a crack effect, clears layer 2 of its cell, plays a
 * sound and destroys the object; Start must have run first to cache the round.
 */
using UnityEngine;

public class ChipIce : MonoBehaviour {
	public bool isMovableChip;
	public GameObject crackparticle;
	private Round currentRound;

	void Start () {
		currentRound = GameObject.FindGameObjectWithTag ("round").GetComponent<Round> ();
	}

	public void DeleteChip(){
		Instantiate (crackparticle, gameObject.transform.position, Quaternion.identity);
		int xy = currentRound.CellXY (gameObject.transform.position);
		currentRound.cells [xy].curObjLayers [2] = null;
		Base.playSound (GameObject.Find ("sound_icecrack"));
		Destroy (gameObject);
	}
}
