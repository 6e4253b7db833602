/*
 * Keeps this camera's orthographic size and position equal to the main camera's. It copies them at
 * Start and on each InterfaceController.OnRotateSecond event while enabled.
 */
using UnityEngine;

public class CameraControllerList : MonoBehaviour 
{

	void OnEnable()
	{
		InterfaceController.OnRotateSecond +=SetOrientScreen;
	}
	
	void OnDisable()
	{
		InterfaceController.OnRotateSecond -=SetOrientScreen;
	}

	void SetOrientScreen()
	{
		GetComponent<Camera>().orthographicSize = Camera.main.orthographicSize;
		GetComponent<Camera>().transform.position = Camera.main.transform.position;
	}

	void Start () 
	{
		SetOrientScreen();
	}
	
	void Update () {
	   
	}
}
