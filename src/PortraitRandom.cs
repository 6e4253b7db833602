/*
 * Shows a friend's photo picked by a row index passed as a string, downloading it from
 * Base.friendPhoto each time with no caching. Without a Facebook login, or with an empty string,
 * the photo mesh is hidden instead.
 */
using UnityEngine;
using System.Collections;
using Facebook;
using Facebook.Unity;
using System.Collections.Generic;



public class PortraitRandom : MonoBehaviour
{
  
	private GameObject portraitFB; 
	
	private GameObject portraitDefault; 

	void Start ()
	{
	
	}
	
	public void SetPhoto(string numuser)
	{
		// Children are looked up here rather than in Start, so SetPhoto works whenever it is
		// called.
		portraitFB = Base.getChildObjectByName(gameObject, "portrait");
	
		portraitDefault = Base.getChildObjectByName(gameObject, "portrait_default");

		if (FB.IsLoggedIn)
		{
			if (numuser != string.Empty)
			{
				// A non-numeric string makes int.Parse throw, and the number must be a valid index
				// into Base.friendPhoto.
				int num = int.Parse(numuser);
			
			 	//получаем фотографию
				StartCoroutine(getPhoto(num));	
				
				//вырубаем дефолтный портрет
			portraitDefault.GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
			}
			else
			{
				portraitFB.GetComponent<MeshRenderer>().GetComponent<Renderer>().enabled = false;
			}
		}
		else
		{
			portraitFB.GetComponent<MeshRenderer>().GetComponent<Renderer>().enabled = false;

		}

	}
	

	IEnumerator getPhoto(int numRow) 
	{
		//вместо проксирования работаем
		//стабильнее
		string url = Base.friendPhoto[numRow];
		
		WWW www = new WWW(url);
		
		yield return www;
      
		Texture2D profilePic = www.texture;
  		portraitFB.GetComponent<Renderer>().material.mainTexture = profilePic;
	}	
}
