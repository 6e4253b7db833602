/*
 * Flies from the plus bonus to cell cellmove; on arrival it plays the destination effect and calls
 * AddCountChip on the chip still in that cell's layer-1 slot, staying in the round's animdelay
 * list from Start until then.
 */
using UnityEngine;

public class ChipPlusParticle : MonoBehaviour {
    public GameObject particleDestination;
    public int cellmove;
    private float speed;
    private float startTime;
    private Vector3 spritePosition;
    private Vector3 spriteDestination;
    private int isMoving;
    public float chipSpeed;
    public float chipAcelerate;
    private float journeyLength;
    private Round currentRound;

    void Start () {
		currentRound = GameObject.FindGameObjectWithTag ("round").GetComponent<Round> ();
		currentRound.animdelay.Add (gameObject);
		SetMoveParams ();
    }

	void Update () {
		if (isMoving == 2) {
			// Speed grows by chipAcelerate per frame; Lerp clamps the fraction at 1, so the
			// equality check below fires on exact arrival.
			speed = speed + chipAcelerate;
			float distCovered = (Time.time - startTime) * speed;
			if (journeyLength != 0) {
				float fracJourney = distCovered / journeyLength;
				gameObject.transform.position = Vector3.Lerp (spritePosition, spriteDestination, fracJourney);
			}
			if (gameObject.transform.position == spriteDestination) {
				Instantiate (particleDestination, gameObject.transform.position, Quaternion.identity);
				GameObject achip = currentRound.cells [cellmove].curObjLayers [1];
				// The cell may have been emptied during the flight, in which case only the effect
				// plays.
				if (achip != null) {
					achip.GetComponent<ChipBehaviour> ().AddCountChip ();
				}
				currentRound.animdelay.Remove (gameObject);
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
