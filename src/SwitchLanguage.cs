/*
 * Shows one of two groups of objects according to the language state from the data controller. It
 * applies the state at Start, and listens to OnSetLanguage while enabled so that a language switch
 * updates it live.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwitchLanguage : MonoBehaviour {

	public GameObject[] obj_language1;
	public GameObject[] obj_language2;
	
	void OnEnable(){
		InterfaceController.OnSetLanguage += SetLanguage;
	}
	
	void OnDisable(){
		InterfaceController.OnSetLanguage -= SetLanguage;
	}
	
	void Start () {
		SetLanguage();
	}
	
	private void SetLanguage(){
		int state = Base.dataController().GetLanguageState();
		// State 1 shows the first group and hides the second, and state 2 does the reverse; any
		// other value leaves every object as it is.
		if (state==1){
			for (int i=0; i<obj_language1.Length; i++){
				obj_language1[i].SetActive(true);
			}
			for (int i=0; i<obj_language2.Length; i++){
				obj_language2[i].SetActive(false);
			}
		}
		if (state==2){
			for (int i=0; i<obj_language1.Length; i++){
				obj_language1[i].SetActive(false);
			}
			for (int i=0; i<obj_language2.Length; i++){
				obj_language2[i].SetActive(true);
			}
		}
	}
	
}
