/*
 * Moves a projectile along its CellDirect by adding a force of 300 on each physics step, and
 * replaces it with a blast effect when DeleteChip is called.
 */
using UnityEngine;

public class ChipBullet : MonoBehaviour {
	public CellDirect direct;
	public GameObject blastparticle;

	void Start () {

	}

	void FixedUpdate(){
		// Any other direct value applies no force.
		if (direct == CellDirect.CellRight) {
			GetComponent<Rigidbody>().AddForce(Vector3.right * 300);
		}
		if (direct == CellDirect.CellLeft) {
			GetComponent<Rigidbody>().AddForce(Vector3.left * 300);
		}
		if (direct == CellDirect.CellUp) {
			GetComponent<Rigidbody>().AddForce(Vector3.up * 300);
		}
		if (direct == CellDirect.CellDown) {
			GetComponent<Rigidbody>().AddForce(Vector3.down * 300);
		}
	}

	public void DeleteChip(){
		Instantiate(blastparticle, gameObject.transform.position, Quaternion.identity);
		Destroy (gameObject);
	}
}
