/*
 * Moves its object toward a target at a speed that grows each frame, then calls the callback and
 * destroys the object. While a round object exists, the object stays in the round's animdelay list
 * from MoveTo until arrival.
 */
using UnityEngine;

public class Transporter : MonoBehaviour {
	public float chipSpeed=0.1f;
	public float acceleration=0.2f;
	private float speed;
	private float startTime;
	private Vector3 spritePosition;
	private Vector3 spriteDestination;
	private int isMoving=0;
	private float journeyLength;
	private IsMovedCallback movedone;
	public int param1=0;
	public int param2=0;
	public void MoveTo(Vector3 to, IsMovedCallback callback)
	{
		movedone = callback;
		if (Base.gameController().curRoundobj!=null)
		Base.currentRound().animdelay.Add(gameObject);
		spritePosition=gameObject.transform.position;
		spriteDestination=to;
		startTime=Time.time;
		journeyLength = Vector3.Distance(spritePosition, spriteDestination);
		speed=chipSpeed;
		isMoving=2;
	}
	private void Update()
	{
		if(isMoving==2)
		{
			// Speed grows by acceleration on every frame, so the move speeds up faster at higher
			// frame rates; with the defaults, after 10 frames the speed is 0.1 + 10 × 0.2 = 2.1.
			speed+=acceleration;
			float distCovered = (Time.time - startTime) * speed;
			// A zero-length trip skips the division; the position already equals the destination,
			// so arrival fires on the first Update.
			if (journeyLength!=0)
			{
				float fracJourney = distCovered / journeyLength;
				gameObject.transform.position = Vector3.Lerp(spritePosition,spriteDestination, fracJourney);
			}
			// Lerp clamps its fraction to 1, so once distCovered reaches journeyLength the
			// position lands exactly on the destination and this test passes.
			if (gameObject.transform.position==spriteDestination)
			{
				if (Base.gameController().curRoundobj!=null)
				Base.currentRound().animdelay.Remove(gameObject);
				// The callback runs before Destroy, and Unity destroys the object only at the end
				// of the frame.
				movedone();
				Destroy(gameObject);
			}
		}
	}
	
	public delegate void IsMovedCallback();
}
