/*
 * Matches this camera's orthographic size to the main camera's once, at Start.
 */
using UnityEngine;

public class CameraList : MonoBehaviour {
	void Start () {
		gameObject.GetComponent<Camera>().orthographicSize = Camera.main.orthographicSize;
	}
	

}
