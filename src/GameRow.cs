/*
 * Shows one row in a list of other games. Start loads the row's icon from url_icon, picks the name
 * and description for the current language and records scroll limits. A tap on the row opens
 * url_android_store.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class GameRow : MonoBehaviour {

	public int numRow;
	public int countRow;
	public string gamename;
	public string gamename_ru;
	public string description1;
	public string description1_ru;
	public string url_ios;
	public string url_android;
	public string url_ios_store;
	public string url_android_store;
	public string url_fb;
	public string url_vk;
	public string url_icon;
	GameObject portrait;
	float xCur;
	float yCur;
	float zCur;
	float clampY1;
	float clampY2;
	Vector3 scaleInvite;
	float[] deltaPY = new float[2];

	void Start () {		
		portrait = Base.getChildObjectByName (gameObject, "portrait");
		StartCoroutine (getPhoto (url_icon));
		string name = string.Empty;
		string description = string.Empty;
		// Language state 1 uses the default texts and state 2 the _ru texts; any other state
		// leaves both empty.
		if (Base.dataController ().GetLanguageState () == 1) {
			name = gamename;
			description = description1;
		}			

		if (Base.dataController ().GetLanguageState () == 2) {
			name = gamename_ru;
			description = description1_ru;
		}			

		Base.getChildObjectByName (gameObject, "name").GetComponent<TextMeshPro> ().text = name;
		Base.getChildObjectByName (gameObject, "description").GetComponent<TextMeshPro> ().text = description;
		clampY1 = this.transform.position.y;
		clampY2 = this.transform.position.y + (countRow+3);
		xCur = this.transform.position.x;
		zCur = this.transform.position.z;
	}
	
	void Update () {		
		if(BaseController.touchEventBeganByObject(gameObject)){
			Application.OpenURL(url_android_store);
		}
	}
		
	IEnumerator getPhoto(string url){
		WWW www = new WWW (url);
		yield return www;
		// The icon is applied only when the download has no error, so a failed load keeps the
		// prefab's texture.
		if (www.error == null) {
			portrait.GetComponent<Renderer> ().material.mainTexture = www.texture;
		}
	}

}
