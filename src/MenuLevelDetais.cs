using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

/// <summary>
/// Level details window: stars earned, tasks, boosters, a friends toplist and the play button for
/// Base.curRound.
/// </summary>
public class MenuLevelDetais : MonoBehaviour {

	//toplist prefabs
	public GameObject toplistoff = null;
	public GameObject topliston = null;
	public GameObject toplistpermissionoff = null;

	//round
	int roundNum;

	//game controller
	GameController gamecontroller;

	//data controller
	DataController datacontroller;

	//game phase befor open this menu
	Phases prevPhase;

	//toplist current prefab
	GameObject curtoplist = null;

	//current round
	Round currentRound;

	//boosters in current round
	List<GameObject> boosterscur = new List<GameObject>();

	//delegate and event of changing screen orientation
	void OnEnable(){
		// Both login events rebuild the toplist through the same handler.
		InterfaceController.OnRotateSecond += SetOrientScreen;
		InterfaceController.OnFBLogin += HandleOnSNLogin;
		InterfaceController.OnVKLogin += HandleOnSNLogin;
	}	
	void OnDisable(){
		InterfaceController.OnRotateSecond -= SetOrientScreen;
		InterfaceController.OnFBLogin -= HandleOnSNLogin;
		InterfaceController.OnVKLogin -= HandleOnSNLogin;
	}
	void SetOrientScreen(){Base.SetMenuOrientScreen(gameObject);}


	// Use this for initialization
	void Start () {

		SetOrientScreen();

		//get game controller object
		gamecontroller = GameObject.Find("GameController").GetComponent<GameController>();

		//get data controller object
		datacontroller = GameObject.Find("DataController").GetComponent<DataController>();
		
		//save current game phase and set new game phase
		prevPhase = Base.GamePhase;
		// Close and play only react while the phase is still LevelDetails, so a window opened on
		// top blocks them.
		Base.GamePhase = Phases.LevelDetails;

		//get the number of the current round
		roundNum = Base.curRound;

		//current round
		currentRound = gamecontroller.rounds[roundNum - 1].GetComponent<Round>();

		//set 3 grid stars for current round 
		setGridStars();

		//set title text for levels
		Base.getChildObjectByName(gameObject, "dtitle_en").GetComponent<TMPro.TextMeshPro>().text = "Level " + roundNum;
		Base.getChildObjectByName(gameObject, "dtitle_ru").GetComponent<TMPro.TextMeshPro>().text = "Уровень " + roundNum.ToString();

		//set tasks
		SetTasks();

		//set boosters
		SetBoosters();

		//Facebook: check for login
		if(Base.SocialNet == SocNet.Facebook){
			// A Facebook login without user_friends gets the permission prompt variant of the
			// toplist instead of the list.
			if (Facebook.Unity.FB.IsLoggedIn) {
		    	//check permission
		    	if(Base.interfaceController().IsPermissions("user_friends")){
		    		SetToplistOn();
		    	}else{
		    		SetToplistPermissionsOff();
		    	}
			}else{
				SetToplistOff();
			}
		}
		if(Base.SocialNet == SocNet.Vkontakte){
				//vk check for login
				if(Base.isVKLoggedIn){
		    		SetToplistOn();
				}else{
					SetToplistOff();
				}
		}

        if (Base.SocialNet == SocNet.None)
        {
            SetToplistOff();
        }

		//on level 25 or 45 open message for rate us
		if(Base.curRound == 25 || Base.curRound == 45){
			if(!Base.isRateUs){
				Base.isRateUs = true;
				Base.sendMessageToObject("InterfaceController", "OpenRateUs");
			}
		}

	}

	// Update is called once per frame
	void Update () {

		//push button close
		if(BaseController.touchEventBeganByObject(gameObject, "b_close") && Base.GamePhase == Phases.LevelDetails){
			//move to prev phase
			Base.GamePhase = prevPhase;

			//set subphase to none
			Base.SubGamePhase = SubPhases.None;

			//destroy this window
			Destroy(gameObject);
		}

		//push button play
		if(BaseController.touchEventBeganByObject(gameObject, "b_play") && Base.GamePhase == Phases.LevelDetails){
				// Play only starts the button animation; the level loads when the animation
				// reports back through OnClickedEnd.
				Base.getChildObjectByName(Base.getChildObjectByName(gameObject, "b_play"),"b_play_pivot").GetComponentInChildren<Animator>().SetInteger("StateButton", 1);
		}

	}

	//click button play
	void OnClickedEnd(string namebutton){

			// Called by name with the finished button's name; only b_play_pivot acts.
			if(namebutton == "b_play_pivot"){

				// Playing needs at least one energy; otherwise the energy panel opens and this
				// window closes.
				if(Base.count_energy > 0){

						//move to round
						Base.GamePhase = prevPhase;

			        	//LoadScene
						UnityEngine.SceneManagement.SceneManager.LoadScene("Round");
				}else{

						//move to prev phase
						Base.GamePhase = prevPhase;

						//open energy panel
						Base.sendMessageToObject("InterfaceController","OpenEnergyPlus");

						//destroy this window
						Destroy(gameObject);

				}

			}

	}

	//set grid stars in window
	void setGridStars(){
		   
		// Score arrives asynchronously, so stars are hidden only after the callback runs.
		Base.dataController().GetScore(roundNum, GetScoreCallback);

	}

	//get score callback
	void GetScoreCallback(DataResult sdata)
	{
		   //save grid score
		   Base.levScoresBefore = sdata.score;

           //leveldesign
           int star1 = gamecontroller.rounds[roundNum - 1].GetComponent<Round>().grid.star1;
           // Each star stays visible only while score reaches its threshold; star1 100, star2 200,
           // star3 300 with score 150 leaves only star1 shown.
           int star2 = gamecontroller.rounds[roundNum - 1].GetComponent<Round>().grid.star2;
           int star3 = gamecontroller.rounds[roundNum - 1].GetComponent<Round>().grid.star3;

            //hide stars not reached by score
           if (sdata.score < star1)
               Base.getChildObjectByName(gameObject, "star1").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
           if (sdata.score < star2)
               Base.getChildObjectByName(gameObject, "star2").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
           if (sdata.score < star3)
               Base.getChildObjectByName(gameObject, "star3").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;

			//send event open level
			if(sdata.score == 0) 
				Base.analyticsController().OpenLevelEvent(roundNum);
	}

	//set toplist (tab for display best friends) in window
	void SetToplistOff(){

		// All three toplist variants share this pivot and replace curtoplist.
		GameObject pivotToplist = Base.getChildObjectByName(gameObject, "m_menu_toplist");

		curtoplist =  Instantiate(toplistoff,pivotToplist.transform.position,Quaternion.identity) as GameObject;
				  
		curtoplist.transform.localScale = pivotToplist.transform.lossyScale;
		curtoplist.transform.parent = gameObject.transform;
	}


	//set toplist (tab for display best friends) in window
	void SetToplistOn(){
		
		GameObject pivotToplist = Base.getChildObjectByName(gameObject, "m_menu_toplist");
		curtoplist =  Instantiate(topliston,pivotToplist.transform.position,Quaternion.identity) as GameObject;
				  
		curtoplist.transform.localScale = pivotToplist.transform.lossyScale;
		curtoplist.transform.parent = gameObject.transform;

	}

	//set toplist if user not have permission
	void SetToplistPermissionsOff(){
		
		GameObject pivotToplist = Base.getChildObjectByName(gameObject, "m_menu_toplist");
		curtoplist =  Instantiate(toplistpermissionoff,pivotToplist.transform.position,Quaternion.identity) as GameObject;
				  
		curtoplist.transform.localScale = pivotToplist.transform.lossyScale;
		curtoplist.transform.parent = gameObject.transform;

	}

	//social network login callback
	void HandleOnSNLogin(){

			//destroy toplist and create new
			Destroy(curtoplist);
			// The old toplist is destroyed first so only one toplist stays under the window.
			if (Base.SocialNet == SocNet.Facebook && !Base.interfaceController().IsPermissions("user_friends")) SetToplistPermissionsOff();
			else SetToplistOn();

	}

	//set boosters in current round
	void SetBoosters(){

		//pivot boosters
		Vector3 posbooster;
		GameObject pivotbooster;

		// Exactly four booster slots are read, so currentRound.boosters needs at least four
		// entries.
		for(int i = 0; i < 4;i++){

		    //get position pivot in Hierarchy
		    pivotbooster  = Base.getChildObjectByName(gameObject,"pivot_booster_" + (i+1).ToString());

			//get position pivot
			posbooster = pivotbooster.transform.position;

			if(currentRound.boosters[i] != null) {
				//add booster in current round

				  boosterscur.Add (	Instantiate(currentRound.boosters[i],posbooster,Quaternion.identity) as GameObject);
				  
				  // Indexing boosterscur by i holds only because every slot adds exactly one
				  // object, locked or not.
				  boosterscur[i].transform.localScale = pivotbooster.transform.lossyScale;
				  boosterscur[i].transform.parent = gameObject.transform;

			}

			if(currentRound.boosters[i] == null){

				//add lock for booster (currentRound.boosters[i] is null)

				boosterscur.Add (	Instantiate(gamecontroller.booster_lock,posbooster,Quaternion.identity) as GameObject);
				boosterscur[i].transform.localScale = pivotbooster.transform.lossyScale;
				boosterscur[i].transform.parent = gameObject.transform;
				
			}
		}

	}

	//activate booster
	public void ActivateBooster(int num_booster){

			//make active booster

			for(int i = 0; i < boosterscur.Count;i++){
				// Every booster with a matching numbooster is activated, not just the first.
				if(boosterscur[i].GetComponent<Booster>().numbooster == num_booster){
					   boosterscur[i].GetComponent<Booster>().ActivateBooster();
				}
			}

	}

	//set tasks in current round (closed pack good in round)
	void SetTasks(){
		//pivot tasks
		Vector3 posTask;
		GameObject pivotTask;

		//close pack count
		int ntasks = currentRound.tasks.Length;

		for(int i = 0; i < ntasks;i++){

		    //get position pivot in Hierarchy
		    pivotTask  = Base.getChildObjectByName(gameObject,"pivot_task_" + ntasks.ToString() + "_"  + i.ToString());

			//get position pivot
			posTask = pivotTask.transform.position;

			//add task in current round
			GameObject task = Instantiate(currentRound.tasks[i].task,posTask,Quaternion.identity) as GameObject;
					  
			  // The open box is hidden so every task shows as closed here.
			  Base.getChildObjectByName(task,"box_open").GetComponent<Renderer>().enabled = false;
			  task.transform.localScale = pivotTask.transform.lossyScale;
			  task.transform.parent = gameObject.transform;

		}

	}

}
