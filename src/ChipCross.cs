/*
 * Clears the row and column of a cross bonus: ActivateCross finds its cell, sends DeleteChip to
 * each chip in that row or column, then shows a splash, empties its own layer-0 slot, plays a
 * sound and destroys itself.
 */
using UnityEngine;

public class ChipCross : MonoBehaviour {
	public GameObject splash;
	[System.NonSerialized]
	public Combination combo;

	public void ActivateCross(GameObject obj){
		Round round = GameObject.FindGameObjectWithTag ("round").GetComponent<Round> ();
		int xy = round.CellXY (gameObject.transform.position);
		int arow = round.cells[xy].row;
		int acolumn = round.cells [xy].column;
		for(short i = 0; i < round.cells.Length; i++){
			Cell cell = round.cells [i];
			GameObject chip = round.cells [i].curObjLayers [1];
			if (chip != null) {
				if(cell.row == arow || cell.column == acolumn){
					// Skipped: cells in a pending combination, the cross's own cell, chips with
					// SubtypeChip above 6, and the passed obj.
					if (!round.CombosCellContains(i) && i != xy) {
						int subtypechip = chip.GetComponent<ChipBehaviour> ().SubtypeChip;
						if (subtypechip <= 6 && obj != chip) {
							chip.GetComponent<ChipBehaviour> ().DeleteChip (gameObject);
						}
					}
				}
			}
		}

		Vector3 apos = new Vector3(gameObject.transform.position.x , gameObject.transform.position.y, Base.zLayer(1));
		Instantiate (splash, apos, Quaternion.identity);
		round.cells [xy].curObjLayers [0] = null;
		Base.playSound (GameObject.Find ("sound_cross"));
		Destroy (gameObject);
	}

}
