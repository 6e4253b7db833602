/*
 * Turns a rainbow bonus into one ChipRainbowParticle per chip of the triggering chip's colour,
 * excluding its own cell and iced cells, then clears itself from layer 0 of its cell.
 */
using UnityEngine;

public class ChipRainbow : MonoBehaviour {
	public GameObject particle;
	[System.NonSerialized]
	public Combination combo;

	 public void ActivateRainbow(GameObject obj){
		Round round = GameObject.FindGameObjectWithTag ("round").GetComponent<Round> ();
		int xy = round.CellXY (transform.position);
		// With no triggering chip the bonus vanishes without effect.
		if (obj == null) {
			round.cells [xy].curObjLayers [0] = null;
			Destroy (gameObject);
		} else {
			int subtypechip = obj.GetComponent<ChipBehaviour> ().SubtypeChip;
			
			// Subtypes above 6 fold down by 6, e.g. 8 becomes 2, and only chips with exactly that
			// subtype are targeted.
			if (subtypechip > 6) { 
				subtypechip = subtypechip - 6;
			}
			for (int i = 0; i < round.cells.Length; i++) { // create list of particles
				GameObject chip = round.cells [i].curObjLayers [1];
				GameObject ice = round.cells [i].curObjLayers [2];
                if (chip != null && chip.GetComponent<ChipBehaviour>().SubtypeChip == subtypechip && i != xy && ice == null) {
					Vector3 apos = new Vector3(transform.position.x, transform.position.y, Base.zLayer(4));
					GameObject particleObj = (GameObject)Instantiate (particle, apos, Quaternion.identity);
					particleObj.GetComponent<ChipRainbowParticle> ().cellmove = i;
				}
			}
			round.cells [xy].curObjLayers [0] = null;
			Base.playSound (GameObject.Find ("sound_rainbow"));
            Destroy (gameObject);
		}
    }
}
