using UnityEngine;

public class CameraScreenShot : MonoBehaviour {

	public string path = "D:\\UnityProjects\\Render";
	public string filename = "Screen";

	public void ScreenShot(){
		
		// The file goes inside the folder path, with or without a separator at its end.
		Application.CaptureScreenshot(System.IO.Path.Combine(path, filename+".png"));
		
	}
	
}
