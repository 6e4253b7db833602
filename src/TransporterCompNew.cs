/*
 * Moves its object toward a target at growing speed, either at once or after a delay, and calls
 * the callback once on arrival. Unlike the other movers, it adds each frame's Time.deltaTime ×
 * speed to a running distance, and it never touches the round's animdelay list.
 */
using UnityEngine;



public class TransporterCompNew : MonoBehaviour {
	public float chipSpeed=1.8f;
	public float acceleration=0.05f;
	private float speed;
	private Vector3 spritePosition;
	private Vector3 spriteDestination;
	private int isMoving=0;
	private float journeyLength;
	private IsMovedCallback movedone;
	private bool ismovedone;
	private float distCovered;
	void FixedUpdate () {
		
	}
	public void MoveTo(Vector3 to, IsMovedCallback callback)
	{
		movedone = callback;
		ismovedone=false;
		spritePosition=gameObject.transform.position;
		spriteDestination=to;
		journeyLength = Vector3.Distance(spritePosition, spriteDestination);
		speed=chipSpeed;
		// Reset so that each new move starts from the current position and not from the previous
		// trip's distance.
		distCovered=0;
		isMoving=2;
	}
	public void MoveToWithDelay(Vector3 to, float delay, IsMovedCallback callback)
	{
		movedone = callback;
		ismovedone=false;
		spritePosition=gameObject.transform.position;
		spriteDestination=to;
		journeyLength = Vector3.Distance(spritePosition, spriteDestination);
		speed=chipSpeed;
		distCovered=0;
		Invoke ("StartMove", delay);
	}
	private void StartMove()
	{
		isMoving=2;
	}
	private void Update()
	{
		if(isMoving==2)
		{
			speed+=acceleration;
			// Example at 60 fps with the defaults: the first frame raises speed to 1.85 and adds
			// about 1/60 × 1.85 ≈ 0.031 to distCovered.
			distCovered+= Time.deltaTime*speed;
			if (journeyLength!=0)
			{
				float fracJourney = distCovered / journeyLength;
				gameObject.transform.position = Vector3.Lerp(spritePosition,spriteDestination, fracJourney);
			}
			if (gameObject.transform.position==spriteDestination)
			{
				if (!ismovedone)
				{
					ismovedone=true;
					// Cleared before the callback, so a MoveTo issued from inside the callback
					// stays active.
					isMoving=0;
					movedone();
				}
				
			}
		}
	}
	
	public delegate void IsMovedCallback();
}
