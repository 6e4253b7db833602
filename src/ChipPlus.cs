/*
 * Resolves a plus bonus into particles: ActivatePlus takes a colour from the chip passed in,
 * switches to a goal colour when needed, and spawns a ChipPlusParticle toward each other unfrozen
 * chip of that colour, then clears itself from layer 0 of its cell.
 */
using UnityEngine;

public class ChipPlus : MonoBehaviour {
	public GameObject particle;
	[System.NonSerialized]
	public Combination combo;

	 public void ActivatePlus(GameObject obj){
		Round round = GameObject.FindGameObjectWithTag ("round").GetComponent<Round> ();
		int xy = round.CellXY (transform.position);
		HudRound hud = Base.hudRound ();
		// Without a triggering chip or any ChipSimple goal, the bonus just vanishes and spawns no
		// particles.
		if (obj == null || !round.ExistSimpleInTasks()) {
			round.cells [xy].curObjLayers [0] = null;
			Destroy (gameObject);
		} else {
			int subtypechip = obj.GetComponent<ChipBehaviour>().SubtypeChip;
            // Subtypes above 6 are folded down by 6, e.g. 9 becomes 3.
            if (subtypechip > 6) {
				subtypechip = subtypechip - 6;
			}
			// When that colour is no goal, the colour of a random ChipSimple goal of the round is
			// used instead; one exists, as checked above.
			if (!round.SubtypeInTasks(subtypechip)) {
				int atask = Random.Range (0, round.tasks.Length); // random task
				GameObject task = round.tasks [atask].task;
				if (task != null) {	
					TypeChip typechip = round.tasks [atask].task.GetComponent<ChipTask> ().typeChip;
					while (typechip != TypeChip.ChipSimple) { // choose only ChipSimple task
						atask = Random.Range (0, round.tasks.Length);
						typechip = round.tasks [atask].task.GetComponent<ChipTask> ().typeChip;
					}
					subtypechip = round.tasks [atask].task.GetComponent<ChipTask> ().subtypeChip;
				}
			}
			for (int i = 0; i < round.cells.Length; i++) { // create list of particles
				GameObject chip = round.cells [i].curObjLayers [1];
				GameObject ice = round.cells [i].curObjLayers [2];
                // Only chips whose own SubtypeChip equals the folded value match, and cells with
                // ice are skipped.
                if (chip != null && chip.GetComponent<ChipBehaviour>().SubtypeChip == subtypechip && i != xy && ice == null) {
					Vector3 apos = new Vector3(transform.position.x, transform.position.y, Base.zLayer(4));
					GameObject particleObj = (GameObject)Instantiate (particle, apos, Quaternion.identity);
					particleObj.GetComponent<ChipPlusParticle> ().cellmove = i;
				}
			}
			round.cells [xy].curObjLayers [0] = null;
			Base.playSound (GameObject.Find ("sound_plus"));
            Destroy (gameObject);
		}
    }

}
