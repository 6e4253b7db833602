/*
 * Runs a hard chip's life. At spawn, if it matches a HUD goal, it leaves the grid, waits half a
 * second in the round's animdelay list, and flies to that goal or, in boss rounds, to the boss
 * character; there it adds one to the goal and scores 100. DeleteChip handles a hit: it may put
 * chipnext in its place, sets off any bonus in layer 0 of its cell, and scores 50, or 100 when a
 * goal matches.
 */
using UnityEngine;

public class ChipHard : MonoBehaviour {
	public int subtypeChip;
	public bool isMovableChip;
	public GameObject chipnext;
	public GameObject crackparticle;
	private Round currentRound;
	private float startTime;
	private Vector3 spritePosition;
	private Vector3 spriteDestination;
	public float speed = 0.6f;
	public float chipSpeed = 0.22f;
	private int isMoving;
	private float journeyLength;
	private HudRound hudtarget;
	private int cellcur;
	/// <summary>
	/// Index of the HUD goal this chip counts toward, or negative when it counts toward none.
	/// </summary>
	private int numtask = -1;

	void Start () {
		currentRound = GameObject.FindGameObjectWithTag ("round").GetComponent<Round> ();
		hudtarget = Base.hudRound ();
		numtask = currentRound.ChipInTasks (TypeChip.ChipHard, subtypeChip);
		cellcur = currentRound.CellXY (gameObject.transform.position);
		if (numtask >= 0) {
			currentRound.cells [cellcur].curObjLayers [1] = null;
			AddDelay ();
			Invoke ("MoveToTask", 0.5f);

		} else if (subtypeChip == 4) {
			currentRound.cells [cellcur].curObjLayers [1] = null;
			DestroyChip ();
		}
	}

	void Update () {
		if (isMoving == 2) {
			// Speed rises by 0.6 per frame and distance is elapsed seconds times the current
			// speed; e.g. from 0.22, after 10 frames speed is 6.22, and 0.2 s covers 1.244 units,
			// about half of a 2.5 unit journey.
			speed = speed + 0.6f;
			float distCovered = (Time.time - startTime) * speed;
			if (journeyLength != 0) {
				float fracJourney = distCovered / journeyLength;
				gameObject.transform.position = Vector3.Lerp (spritePosition, spriteDestination, fracJourney);
			}
			// Lerp clamps the fraction at 1, so the position lands exactly on the destination; a
			// zero-length journey ends at once.
			if (gameObject.transform.position == spriteDestination) {
				isMoving = 0;
				DestroyChip ();
			}
		}
	}

	void MoveToTask(){
		SetMoveParamsToTask (numtask);
		RemoveDelay();
	}

	private void SetMoveParamsToTask(int numtask){
		gameObject.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y , Base.zLayer(4));
		spritePosition = gameObject.transform.position;
		spriteDestination = hudtarget.tasks [numtask].transform.position;
		if (currentRound.typround == RoundType.Boss) {
			spriteDestination = hudtarget.CharacterPositionForTasks ();		
		}
		startTime = Time.time;
		journeyLength =  Vector3.Distance(spritePosition, spriteDestination);
		speed = chipSpeed;
		isMoving = 2;
	}

	public void DeleteChip(){
		currentRound = Base.currentRound ();
		hudtarget = Base.hudRound ();
		numtask = currentRound.ChipInTasks (TypeChip.ChipHard, subtypeChip);
		cellcur = currentRound.CellXY (gameObject.transform.position);
		AddDelay ();
		if (chipnext != null) {
			Instantiate (crackparticle, gameObject.transform.position, Quaternion.identity);
			// The replacement takes over this cell's layer-1 slot with the same world scale and
			// parent.
			currentRound.cells [cellcur].curObjLayers [1] = (Instantiate (chipnext, gameObject.transform.position, Quaternion.identity) as GameObject);
			currentRound.cells [cellcur].curObjLayers [1].transform.localScale = gameObject.transform.lossyScale;
			currentRound.cells [cellcur].curObjLayers [1].transform.parent = gameObject.transform.parent;
		}
		GameObject bonuschip = currentRound.cells [cellcur].curObjLayers [0];
		if (bonuschip != null) {
			bonuschip.GetComponent<ChipBehaviour> ().ActivateBonusChip (gameObject);
		}
        

		Base.playSound (GameObject.Find ("sound_hardcrack"));
		DestroyChip ();
	}

	void AddDelay(){
		// Both Start and DeleteChip add the chip, so this check keeps a single entry.
		if (!currentRound.animdelay.Contains (gameObject)) {
			currentRound.animdelay.Add (gameObject);
		}
	}

	void RemoveDelay(){
		currentRound.animdelay.Remove (gameObject);
	}

	void DestroyChip(){
		int scoreForEachChip = 0;
		if (numtask >= 0) {
			scoreForEachChip = 100;
			hudtarget.tasks[numtask].GetComponent<ChipTask>().AddCount(1);
		} else {
			scoreForEachChip = 50;
		}
		hudtarget.AddScore (scoreForEachChip);
		RemoveDelay ();
		Destroy (gameObject);
	}

	public void ActivateBooster(int num_booster){
		int cellxy = currentRound.CellXY (gameObject.transform.position);
		// Only booster numbers 1, 3 and 4 affect this chip.
		if (num_booster == 1 || num_booster == 3 || num_booster == 4) {
			GameObject bonuschip = currentRound.cells [cellxy].curObjLayers [0];
			if (bonuschip != null) {
				bonuschip.GetComponent<ChipBehaviour> ().ActivateBonusChip (gameObject);
			}
			DeleteChip ();
		}
	}

}
