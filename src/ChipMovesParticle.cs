/*
 * Carries a bonus to a board cell: on Start it joins the round's animdelay list and flies from
 * where it was spawned to cell cellmove, and on arrival it puts the bonus prefab into that cell's
 * layer-0 slot, leaves the list and destroys itself.
 */
using UnityEngine;

public class ChipMovesParticle : MonoBehaviour {
	/// <summary>
	/// Target cell index; it must be set before Start runs, because SetMoveParams reads it there.
	/// </summary>
	public int cellmove;
	public GameObject bonus;
	public float speed = 0.6f;
	public float chipSpeed = 0.22f;
	private float startTime;
	private Vector3 spritePosition;
	private Vector3 spriteDestination;
	private int isMoving;
	private float journeyLength;
	private Round currentRound;
	private GameObject currentRoundobj;

	void Start () {
		currentRoundobj = GameObject.FindGameObjectWithTag ("round");
		currentRound = GameObject.FindGameObjectWithTag ("round").GetComponent<Round> ();
		currentRound.animdelay.Add(gameObject);
		SetMoveParams ();
    }

	void Update () {
		if (isMoving == 2) {
			// Speed grows by 0.6 per frame while elapsed time also grows, so the flight speeds up
			// as it goes.
			speed = speed + 0.6f;
			float distCovered = (Time.time - startTime) * speed;
			if (journeyLength != 0) {
				float fracJourney = distCovered / journeyLength;
				gameObject.transform.position = Vector3.Lerp (spritePosition, spriteDestination, fracJourney);
			}
			if (gameObject.transform.position == spriteDestination) {
				Vector3 apos = new Vector3 (currentRound.CellX (cellmove), currentRound.CellY (cellmove), Base.zLayer (1));
				currentRound.cells [cellmove].curObjLayers [0] = (Instantiate (bonus, apos, Quaternion.identity) as GameObject);
				// The bonus is scaled to the round object's world scale and replaces whatever
				// layer 0 held.
				currentRound.cells [cellmove].curObjLayers [0].transform.localScale =  currentRoundobj.transform.lossyScale;
				currentRound.animdelay.Remove(gameObject);
				Destroy (gameObject);
			}
		}
	}

	public void SetMoveParams(){
		spritePosition = gameObject.transform.position;
		spriteDestination = new Vector3 (currentRound.CellX (cellmove), currentRound.CellY (cellmove), Base.zLayer (4));
		startTime = Time.time;
		journeyLength =  Vector3.Distance(spritePosition, spriteDestination);
		speed = chipSpeed;
		isMoving = 2;
	}

}
