using UnityEngine;

/// <summary>
/// A component whose methods have empty bodies.
/// </summary>
public class ChipTank : MonoBehaviour {
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	private void ShotCell(int cell){

	}
}
