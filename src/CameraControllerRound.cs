/*
 * Resizes this camera when OnRotate fires, fitting widthField across the screen width in portrait
 * and heightField in landscape.
 */
using UnityEngine;

public class CameraControllerRound : MonoBehaviour {

	public float widthField;
	public float heightField;

	void OnEnable(){
		
		InterfaceController.OnRotate+= SetCamera;
		
	}
	
	void OnDisable(){
		
		InterfaceController.OnRotate-= SetCamera;
		
	}
	
	void SetCamera(){
		
		GameOrient screenorient = Base.ScreenOrient();
		if(screenorient == GameOrient.GamePortrait){
			// Portrait aspect above 0.7 or landscape aspect below 1.4 gets a size 1.2 times
			// larger, showing 20% more of the field.
			if(Camera.main.aspect > 0.7f)
				gameObject.GetComponent<Camera>().orthographicSize = ((Screen.height / (Screen.width / widthField) / 2f) / 100) * 1.2f;
			else
				gameObject.GetComponent<Camera>().orthographicSize = (Screen.height / (Screen.width / widthField) / 2f) / 100;
		}else{
			if(Camera.main.aspect < 1.4f)
				gameObject.GetComponent<Camera>().orthographicSize = (heightField / 2f/ 100) * 1.2f;
			else
				gameObject.GetComponent<Camera>().orthographicSize = heightField / 2f/ 100;	
		}
		
	}

}
