/*
 * Sets the main camera's orthographic size from the screen orientation each time
 * InterfaceController raises OnRotate while this component is enabled.
 */
using UnityEngine;

public class CameraControllerLoad : MonoBehaviour {
	
	void OnEnable(){
		
		InterfaceController.OnRotate+= SetCamera;
		
	}
	
	void OnDisable(){
		
		InterfaceController.OnRotate-= SetCamera;
		
	}
	
	void SetCamera(){
		
		GameOrient screenorient = Base.ScreenOrient();
		if(screenorient == GameOrient.GamePortrait)
			Camera.main.orthographicSize = 5.62f;
		else
			Camera.main.orthographicSize = 3.17f;
		
	}
	
}
