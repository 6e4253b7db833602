/*
 * Moves its object toward a target at growing speed, either at once or after a delay. It keeps the
 * object when it arrives. While a round object exists, the object is held in the round's animdelay
 * list until arrival. On arrival, the callback fires once and movement stops, so the component can
 * be given another MoveTo.
 */
using UnityEngine;

public class TransporterComp : MonoBehaviour {
	public float chipSpeed=1.8f;
	public float acceleration=0.05f;
	private float speed;
	private float startTime;
	private Vector3 spritePosition;
	private Vector3 spriteDestination;
	private int isMoving=0;
	private float journeyLength;
	private IsMovedCallback movedone;
	private bool ismovedone;
	void FixedUpdate () {
		
	}
	public void MoveTo(Vector3 to, IsMovedCallback callback)
	{
		movedone = callback;
		ismovedone=false;
		if (Base.gameController().curRoundobj!=null)
			Base.currentRound().animdelay.Add(gameObject);
		spritePosition=gameObject.transform.position;
		spriteDestination=to;
		startTime=Time.time;
		journeyLength = Vector3.Distance(spritePosition, spriteDestination);
		speed=chipSpeed;
		isMoving=2;
	}
	/// <summary>
	/// The object joins animdelay immediately, so the round also waits through the delay. startTime
	/// is set only in StartMove, so the waiting time does not count as distance.
	/// </summary>
	public void MoveToWithDelay(Vector3 to, float delay, IsMovedCallback callback)
	{
		movedone = callback;
		ismovedone=false;
		if (Base.gameController().curRoundobj!=null)
			Base.currentRound().animdelay.Add(gameObject);
		spritePosition=gameObject.transform.position;
		spriteDestination=to;
		journeyLength = Vector3.Distance(spritePosition, spriteDestination);
		speed=chipSpeed;
		// Invoke calls StartMove by name after delay seconds; until then isMoving keeps its old
		// value.
		Invoke ("StartMove", delay);
	}
	private void StartMove()
	{
		startTime=Time.time;
		isMoving=2;
	}
	private void Update()
	{
		if(isMoving==2)
		{
			speed+=acceleration;
			// Distance is elapsed time times the current speed, so the growing speed applies to
			// the whole elapsed time and not only to the last frame.
			float distCovered = (Time.time - startTime) * speed;
			if (journeyLength!=0)
			{
				float fracJourney = distCovered / journeyLength;
				gameObject.transform.position = Vector3.Lerp(spritePosition,spriteDestination, fracJourney);
			}
			if (gameObject.transform.position==spriteDestination)
			{
				if (Base.gameController().curRoundobj!=null)
				Base.currentRound().animdelay.Remove(gameObject);
				// Fires the callback at most once per MoveTo or MoveToWithDelay.
				if (!ismovedone)
				{
					ismovedone=true;
					movedone();
				}
				isMoving=0;

			}
		}
	}
	
	public delegate void IsMovedCallback();
}
