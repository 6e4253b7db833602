/*
 * Plays a cloud's out animation state, then destroys the cloud object.
 */
using UnityEngine;

public class MapCloud : MonoBehaviour {

	public void CloudOut() {
		gameObject.GetComponent<Animator>().SetInteger("State", 1);
	}

	void CloudOutEnd() {
			Destroy(gameObject);
	}
}
