using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine.SceneManagement;
using Facebook.MiniJSON;


/// <summary>
/// Map location unlock window. Each of three keys is "0" locked, "-1" earned by timer, "-2" bought,
/// or otherwise a Facebook user id whose photo is shown.
/// </summary>
public class MenuLocation : MonoBehaviour {

	//number location
	public int numLocation = 0;

	//game phase befor open this menu
	Phases prevPhase;

	//data controller
	DataController datacontroller;

	//textTime
	TextMesh textTime;
	TextMesh textRecharge;

	//price in keys
	int price = 0;

	//location 
	MapLocation location;

	//is active location in db (0, 1, 2 key active, "true" searching, "false" open location)
	string activeLocation = "true";

	//date open first key
	string dateOpenLocation;

	//buttons
	GameObject button_search;

	//location keys
	GameObject gkey1;
	GameObject gkey2;
	GameObject gkey3;

	//flag for changing date only on 1 second
	bool isInit = false;

	//db keys
	string key1 = string.Empty;
	string key2 = string.Empty;
	string key3 = string.Empty;

	//delegate and event of changing screen orientation
	void OnEnable(){
		InterfaceController.OnRotateSecond += SetOrientScreen;
		// The countdown is refreshed through this per-second event rather than Update.
		InterfaceController.OnEverySecond += CheckLocationState;
	}	
	void OnDisable(){
		InterfaceController.OnRotateSecond -= SetOrientScreen;
		InterfaceController.OnEverySecond -= CheckLocationState;
	}

	// Use this for initialization
	void Start () {

		SetOrientScreen();
		
		//get data controller object
		datacontroller = GameObject.Find("DataController").GetComponent<DataController>();
			
		//save current game phase and set new game phase
		prevPhase = Base.GamePhase;
		Base.GamePhase = Phases.MenuLocation;
		   
		textTime = Base.getChildObjectByName(Base.getChildObjectByName(gameObject,"m_location"), "textTime").GetComponent<TextMesh>();

		textRecharge = Base.getChildObjectByName(Base.getChildObjectByName(gameObject,"m_location"), "textRecharge").GetComponent<TextMesh>();
		location = Base.map().GetLocation(numLocation).GetComponent<MapLocation>();


		button_search = Base.getChildObjectByName(gameObject,"b_search");

		textRecharge.text = string.Empty;
		textTime.text = string.Empty;

		//keys
		gkey1 = Base.getChildObjectByName(gameObject,"key1");
		gkey2 = Base.getChildObjectByName(gameObject,"key2");
		gkey3 = Base.getChildObjectByName(gameObject,"key3");

		//init status location and keys
		InitLocation();
		
	}

	// Update is called once per frame
	void Update () {

		//push close button
		if(BaseController.touchEventBeganByObject(gameObject, "b_close") && Base.GamePhase == Phases.MenuLocation){

				//move to prev phase
				Base.GamePhase = prevPhase;

				//destroy this window
				Destroy(gameObject);

		}

		//push buy buttons
		if(BaseController.touchEventBeganByObject(gameObject, "b_buy") && Base.GamePhase == Phases.MenuLocation && price > 0){
			// Coins are checked on the server response, so price can change between the tap and
			// the callback.
			datacontroller.GetCoinsCount(delegate(DataResult sdata) {

				//check coins
				if(sdata.coins_count < price){
						Base.sendMessageToObject("InterfaceController","OpenStore");
				}else{
					   //wait dialog
					   Base.PhasesStack.Push(Phases.WaitUser);

					//pay the price in coins
					datacontroller.SetCoinsCount(-price, delegate(DataResult cdata) { Base.sendMessageToObject("HudMapCoins", "checkCoins"); });

					//set new open location and open first round
					if(price == 12){
						// Price 12 buys all three keys, 8 the last two, 4 only the third; keys
						// already earned keep their values.
						key1 = "-2";key2 = "-2";key3 = "-2";
					}
					if(price == 8){
						key2 = "-2";key3 = "-2";
					}
					if(price == 4){
						key3 = "-2";
					}

					// The location is stored as opened before the first level opens and this
					// window closes.
					Base.dataController().SetLocation(numLocation, "opened", DateTime.Now.ToString(),key1,key2,key3, delegate(DataResult servresp) { 

					   //open location
					   Base.map().OpenFirstLevelLocation(numLocation);
					   //move to prev phase
					   Base.GamePhase = prevPhase;
					   
					   //destroy this window
					   Destroy(gameObject);

					});

				}
			});

		}

		//ask friends (facebook only)
		if(BaseController.touchEventBeganByObject(gameObject, "b_askfriends") && Base.GamePhase == Phases.MenuLocation){
			// Asking friends is offered only while at least one key is still locked.
			if(key1 == "0" || key2 == "0" || key3 == "0" ){
				if (FB.IsLoggedIn) {
					//ask friends for key
					Base.sendMessageToObject("InterfaceController", "OpenAskKeyFriends");
				}

				if (!FB.IsLoggedIn) {
					Base.sendMessageToObject("InterfaceController", "OpenAskKeyFriendsOff");
				}

			}
		}

		//location searching
		if(BaseController.touchEventBeganByObject(gameObject, "b_search") && Base.GamePhase == Phases.MenuLocation && activeLocation == "false"){
			// Searching starts only from state "false" with a locked key; the stored state becomes
			// "true" and the date restarts the timer.
			if(key1 == "0" || key2 == "0" || key3 == "0" ){


					//textRecharge
					textRecharge.text = "Searching...";
					
						//start searching
						datacontroller.SetLocation(numLocation, "true", DateTime.Now.ToString(),key1,key2,key3, delegate(DataResult sdata) {

						   //reinit location
						   InitLocation();


						});
			}

		}


	}
		
	//check location status open or closed (every second)
	void CheckLocationState(){

		//check location open date and level_unlock
		if(location.hoursUnlock > 0 || location.minutesUnlock > 0){

			//change location if date changed
			if(isInit){

			//if activeLocation is "false" (open) set timer text string.Empty
			if(activeLocation == "false"){
				textTime.text = string.Empty;
			}else{

			//date
			if(key1 == "0" || key2 == "0" || key3 == "0" ){
			// dateOpenLocation is the start of the current key timer and must parse with
			// DateTime.Parse in the current culture.
			TimeSpan resTime = DateTime.Now - DateTime.Parse(dateOpenLocation);
					int hours = resTime.Days*24 + resTime.Hours;
					int minutes = resTime.Minutes;
					int seconds = resTime.Seconds;
					
					// The countdown runs from the unlock time (hoursUnlock and minutesUnlock) less a
					// second to zero; with hoursUnlock 2 and 30 min elapsed it shows 01:29:59.
					int residual = (location.hoursUnlock*60 + location.minutesUnlock)*60 - 1 - (hours*3600 + minutes*60 + seconds);
					int residualHours = residual / 3600;
					int residualMinutes = residual / 60 % 60;
					int residualSeconds = residual % 60;

					string h;
					if(residualHours < 10)
						h = "0" + residualHours.ToString();
							else
						h = residualHours.ToString();

					string m;
					if(residualMinutes < 10)
						m = "0" + residualMinutes.ToString();
							else
						m = residualMinutes.ToString();
						
					string s;
					if(residualSeconds < 10)
						s = "0" + residualSeconds.ToString();
							else
						s = residualSeconds.ToString();

							
					// Negative parts hide the text, so an expired timer leaves the last shown
					// value.
					if(residualHours >= 0 & residualMinutes >= 0 & residualSeconds >= 0){
						textTime.text = h + ":" + m + ":" + s;
					}

					
					// The unlock fires once no time is left, also when the window opens after that
					// or a tick is skipped.
					if(residualHours <= 0 & residualMinutes <= 0 & residualSeconds <= 0){

						//open level by time

						if(key1 == "0"){
							key1 = "-1";
							// isInit is cleared so later ticks wait until InitLocation reloads the
							// keys.
							isInit = false;
							datacontroller.SetLocation(numLocation, "true", DateTime.Now.ToString(),"-1","0","0", delegate(DataResult servresp) { 
								InitLocation();
								});

						}else if(key2 == "0"){
							key2 = "-1";
							isInit = false;
							datacontroller.SetLocation(numLocation, "true", DateTime.Now.ToString(),key1,"-1","0", delegate(DataResult servresp) { 
								InitLocation();
								});

						}else if(key3 == "0"){
							key3 = "-1";
							isInit = false;

							// The third key earned by time also opens the location, the same end
							// as buying.
							datacontroller.SetLocation(numLocation, "opened", DateTime.Now.ToString(),key1,key2,"-1", delegate(DataResult servresp) { 

						   //wait dialog
						   Base.PhasesStack.Push(Phases.WaitUser);

						   //open location
						   Base.map().OpenFirstLevelLocation(numLocation);
						   //move to prev phase
						   Base.GamePhase = prevPhase;
						   
						   //destroy this window
						   Destroy(gameObject);

					    });
						   // Runs right after the request is sent, before the callback closes the
						   // window.
						   textTime.text = string.Empty;
						}


					}

			}
		}
		
		
	}

		}
	}

	/////////
	/// Location functions
	/////////

	//init Location
	void InitLocation(){

		//for controll time
		isInit = false;

		//get location data
		datacontroller.GetLocation(numLocation, delegate(DataResult sdata) {

			// Until this callback returns, keys stay empty and isInit false, so the timer does
			// nothing.
			activeLocation = sdata.location_active;
			dateOpenLocation = sdata.location_date;

			key1 = sdata.location_key1;
			key2 = sdata.location_key2;
			key3 = sdata.location_key3;

			//set price
			if(key1 == "0"){
				// Price counts down as keys unlock: 12 with none, 8 after the first, 4 after the
				// second, 0 with all.
				price = 12; // 3+4+5 keys
			}
			if(key1 != "0" &&  key2 == "0"){
				price = 8; // 4+5 keys
			}
			if(key1 != "0" && key2 != "0" && key3 == "0"){
				price = 4; // 5 keys
			}
			if(key1 != "0" && key2 != "0" && key3 != "0"){
				price = 0; //available
			}

			//set text price
			GameObject pricetext = Base.getChildObjectByName(Base.getChildObjectByName(gameObject,"b_buy"), "price");
			pricetext.GetComponent<TextMesh>().text = price.ToString();

			//set key portrait
			InitKey(1);
			InitKey(2);
			InitKey(3);

			//search button off or on
			ButtonSearchOff();

			isInit = true;
			
		});
		
	}

	//off button search
	void ButtonSearchOff(){
		// State "true" means searching, so the search button is hidden and the status text shown.
		if(activeLocation == "true" ){
			
			 Base.getChildObjectByName(button_search, "back_button").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
			 Base.getChildObjectByName(button_search, "text").GetComponent<TextMesh>().text = string.Empty;

			 textRecharge.text = "Searching...";
		}

		//off button search if all keys in data base !="0"
		if(key1 != "0" && key2 != "0" && key3 != "0"){
			
			 // With no locked key left there is nothing to search for, so the button is hidden and
			 // text cleared.
			 Base.getChildObjectByName(button_search, "back_button").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
			 Base.getChildObjectByName(button_search, "text").GetComponent<TextMesh>().text = string.Empty;

			 textRecharge.text = string.Empty;
		}

		
	}

	//Set Orientation Screen
	void SetOrientScreen()
	{
      Base.SetMenuOrientScreen(gameObject);
	}

	/// <summary>
	/// Loads a Facebook profile picture into the key and caches it by user id.
	/// </summary>
	IEnumerator getPhoto(string iduser, GameObject gkey) {
		string url = "https://graph.facebook.com/" + iduser + "/picture";
		
		//ACCESS_TOKEN
		url = url + "?access_token="+ AccessToken.CurrentAccessToken.TokenString;
		
		WWW www = new WWW(url);
		yield return www;

		if (www.error == null) {
			Texture2D profilePic = www.texture;
			Base.getChildObjectByName(gkey, "portrait").GetComponent<MeshRenderer>().GetComponent<Renderer>().material.mainTexture = profilePic;
			
			Base.AddUserPhoto(iduser, profilePic);
		}
	}

	//set key image 1, 2 or 3 key 
	void InitKey(int num){
		//key diractory
		string key = string.Empty;
		GameObject gkey = null;
		if(num == 1){
			key = key1;
			gkey = gkey1;
		}
		if(num == 2){
			key = key2;
			gkey = gkey2;
		}
		if(num == 3){
			key = key3;
			gkey = gkey3;
		}

			if(key != "0"){

				// Keys earned by time or bought show the unlock picture instead of a friend.
				if(key == "-1" || key == "-2" ){

					Base.getChildObjectByName(gkey, "portraitlock").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
					Base.getChildObjectByName(gkey, "portraitunlock").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = true;
					Base.getChildObjectByName(gkey, "portraitdefault").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;

				}else{

				Base.getChildObjectByName(gkey, "portraitlock").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
				Base.getChildObjectByName(gkey, "portraitunlock").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;

				// Without a Facebook login a friend key shows neither lock, unlock nor portrait.
				if(FB.IsLoggedIn){
						
						Base.getChildObjectByName(gkey, "portraitdefault").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
						//textures
						Texture2D texture = Base.GetUserPhoto(key);
						
						// A cached photo is reused; only missing ones start a download.
						if(texture == null){
							//load friend photo
							StartCoroutine(getPhoto(key, gkey));

						}else{
							//if already exist
							Base.getChildObjectByName(gkey, "portrait").GetComponent<MeshRenderer>().GetComponent<Renderer>().material.mainTexture = texture;
						}
							
				}else{
							Base.getChildObjectByName(gkey, "portrait").GetComponent<MeshRenderer>().GetComponent<Renderer>().enabled = false;
				}
				}

		   }else{
				// A locked key hides everything but the lock picture.
				Base.getChildObjectByName(gkey, "portrait").GetComponent<MeshRenderer>().GetComponent<Renderer>().enabled = false;
				Base.getChildObjectByName(gkey, "portraitunlock").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
				Base.getChildObjectByName(gkey, "portraitdefault").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
		   }

		
	}

}
