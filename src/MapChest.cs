/*
 * Shows a map chest as opened once its round is current (outside OpenNewLevel) or the preceding
 * round has been scored.
 */
using UnityEngine;

public class MapChest : MonoBehaviour {
	
	public int number;
	public int startRound;
	
	// Use this for initialization
	void Start () {
	
	}

	public void SetChestOpen() {
		Base.getChildObjectByName(gameObject, "sprite").GetComponent<SpriteRenderer>().sprite = Base.getSpriteFromAtlas("atlas_animations", "chest_open");
		Base.getChildObjectByName(gameObject, "sprite").GetComponent<Animator>().enabled = false;
	}

	public void CheckStateChest() {
		try {
			// startRound - 2 is the 0-based index of the score for the round before startRound.
			// When startRound is 1 the index is out of range, and the empty catch leaves the chest
			// closed.
			if((Base.GamePhase != Phases.OpenNewLevel && startRound == Base.curRound) || Base.scores[startRound - 2] > 0) {
				SetChestOpen();
			}
		} catch {}
	}

}
