using UnityEngine;

public class CameraScreenShot : MonoBehaviour {

	public string path = "D:\\UnityProjects\\Render";
	public string filename = "Screen";

	public void ScreenShot(){
		
		// The file name is joined straight to path, so path must end with a separator or the name
		// merges into the folder name.
		Application.CaptureScreenshot(path+filename+".png");
		
	}
	
}
