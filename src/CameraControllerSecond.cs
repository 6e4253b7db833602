/*
 * Copies the main camera's orthographic size and position onto this camera at Start and whenever
 * OnRotateSecond fires, keeping both views aligned.
 */
using UnityEngine;

public class CameraControllerSecond : MonoBehaviour {
	
	void OnEnable(){
		
		InterfaceController.OnRotateSecond+= SetOrientScreen;
		
	}
	
	void OnDisable(){
		
		InterfaceController.OnRotateSecond-= SetOrientScreen;
		
	}
	
	void SetOrientScreen(){
		
		gameObject.GetComponent<Camera>().orthographicSize = Camera.main.orthographicSize;
		gameObject.GetComponent<Camera>().transform.position = Camera.main.transform.position;
		
	}
	
	void Start () {
		
		SetOrientScreen ();
		
	}
	
	void Update () {
	
	}
	
}
