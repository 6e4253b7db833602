/*
 * Shows the signed-in player's portrait, taking a texture cached in Base when one exists and
 * otherwise downloading it by coroutine and caching it. Start handles Facebook or hides the photo
 * offline, while the top-list event reloads it by the VK user id. Logout brings back the default
 * sprite and hides "camera_50". Child objects are found in Start, so handlers need Start to have
 * run first.
 */
using UnityEngine;
using System;
using System.Collections;
using Facebook;
using Facebook.Unity;
using System.Collections.Generic;



public class PortraitMe : MonoBehaviour
{
  
	private GameObject portraitFB; 
	private GameObject portraitDefault; 
	
	private string iduser;
	
	/// <summary>
	/// Subscribes while enabled; OnDisable removes the same handlers so a disabled portrait ignores
	/// these events.
	/// </summary>
	void OnEnable()
	{		
		InterfaceController.OnUpdateTopList +=  new InterfaceController.UpdateTopList(updateTopList);
		InterfaceController.OnVKLogout += new InterfaceController.VKLogout(OnLogout);	
		InterfaceController.OnFBLogout += new InterfaceController.FBLogout(OnLogout);			
	}
	
	void OnDisable()
	{
		InterfaceController.OnUpdateTopList -=  new InterfaceController.UpdateTopList(updateTopList);
		InterfaceController.OnVKLogout -= new InterfaceController.VKLogout(OnLogout);	
		InterfaceController.OnFBLogout -= new InterfaceController.FBLogout(OnLogout);	
	}
	
	//начинаем загружать изображение
	void Start ()
	{
		portraitFB = Base.getChildObjectByName(gameObject, "portrait");
		portraitDefault = Base.getChildObjectByName(gameObject, "portrait_default");

		if (Base.SocialNet == SocNet.Facebook && FB.IsLoggedIn)
		{
			// This id is both the photo cache key and part of the Graph picture URL.
			iduser = AccessToken.CurrentAccessToken.UserId;
		
			Texture2D tex = Base.GetUserPhoto(iduser);

			if (tex == null) 
			StartCoroutine(getPhoto()); 
			else
			{
				//портрет 
				portraitFB.GetComponent<Renderer>().material.mainTexture = tex;
			}
			// The default sprite is hidden at once, even while a download is still pending.
			portraitDefault.GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
		}
		
		if (Base.SocialNet == SocNet.Offline)	
		{
			// Offline, only the default sprite stays visible.
			portraitFB.GetComponent<MeshRenderer>().GetComponent<Renderer>().enabled = false;
		}
	}
	
	//мы обновили список лучших
	void updateTopList()
	{
		iduser = Base.UserIDVK;
	
		Texture2D tex = Base.GetUserPhoto(iduser);
	
		if (tex == null) 
			StartCoroutine(getPhoto()); 
		else
			{
				//портрет 
				portraitFB.GetComponent<Renderer>().material.mainTexture = tex;

				portraitDefault.GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
			}
	}
	
	
	IEnumerator getPhoto() 
	{
		string url = string.Empty;

		if (Base.SocialNet == SocNet.Facebook)
		{
			url = "https://graph.facebook.com/" + iduser + "/picture" ;
			url = url + "?access_token=" + AccessToken.CurrentAccessToken.TokenString;
		}

		if (Base.SocialNet == SocNet.Vkontakte)
			{
				// With several matching ids the last one wins; with none the URL stays empty.
				for (int i = 0; i < Base.friendId.Count; i++)
				{
				        if (Base.friendId[i] == iduser)
				        {
						url = Base.friendPhoto[i];
					}
				}
			Debug.Log("url foto portrait ME Level: " + url+" id_user:"+iduser);
			}
		
		WWW www = new WWW(url);

		yield return www;

		Texture2D profilePic = www.texture;

		// On success the texture is shown and cached under iduser so later calls skip the
		// download; on error "camera_50" is turned on instead.
		if (www.error == null)
		{
  			portraitFB.GetComponent<Renderer>().material.mainTexture = profilePic;
			Base.AddUserPhoto(iduser, profilePic);

			portraitDefault.GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
		}
		else
		{
  		Base.getChildObjectByName(gameObject, "camera_50").SetActive(true);
		}
	}

	IEnumerator getPhotoProxy() 
	{	
			string url = string.Empty;
			//передаем все через прокси-сервер
			for (int i = 0; i < Base.friendId.Count; i++)
			{
				if (Base.friendId[i] == iduser)
				{
					url = Base.friendPhoto[i];
				}
			}
			
			if (url.StartsWith("https")) { url = url.Remove(0,5);}
			else if (url.StartsWith("http")) { url = url.Remove(0,4);}

			url = Base.httpProtocolVK + url;

			WWWForm form = new WWWForm();
    			form.AddField("paramstr", url);

       WWW connect = new WWW("https://imageproxy.example/api/gservim", form);
       yield return connect;
 
       if (connect.isDone)
       {	
	portraitFB.GetComponent<Renderer>().material.mainTexture = connect.texture;
			Base.AddUserPhoto(iduser, connect.texture);

			portraitDefault.GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
	}
       else if (connect.error != null)
       {
  		Base.getChildObjectByName(gameObject, "camera_50").SetActive(true);
	}

	}	

	void OnLogout()
	{
		portraitDefault.GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = true;

		Base.getChildObjectByName(gameObject, "camera_50").SetActive(false);
	}

}
