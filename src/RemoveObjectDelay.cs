/*
 * Destroys its GameObject timeRemove seconds after Start.
 */
using UnityEngine;



public class RemoveObjectDelay : MonoBehaviour {
	public float timeRemove;

	void Start() {
		Invoke("RemoveObject", timeRemove);
	}

	void RemoveObject() {
		Destroy(this.gameObject);
	}
}
