using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Window listing other games. Start records the phase to restore on close; rows are built by
/// getListGames from the rows list.
/// </summary>
public class MenuGames : MonoBehaviour
{
	//game phase befor open this menu
	Phases prevPhase;

	// game row prefab 
	public GameObject gamerowprefab;

	// Game rows
	List<GameObject> gameRows = new List<GameObject>();

	// server responce
	Dictionary<string, object> resp;

	// rows of games in menu
	List<object> rows = new List<object>();

	//delegate and event of changing screen orientation
	void OnEnable(){InterfaceController.OnRotateSecond += SetOrientScreen;}	
	void OnDisable(){InterfaceController.OnRotateSecond -= SetOrientScreen;}
	void SetOrientScreen(){Base.SetMenuOrientScreen(gameObject);}

	// Use this for initialization
	void Start () {

		SetOrientScreen();
		
		//save current game phase and set new game phase
		prevPhase = Base.GamePhase;
		Base.GamePhase = Phases.MenuGames;

		//load list of games from server
		StartCoroutine(loadListGames());

	}

	// Update is called once per frame
	void Update () {

		//push button close or ok
		if(BaseController.touchEventBeganByObject(gameObject, "b_close") || BaseController.touchEventBeganByObject(gameObject, "b_ok")){
			//move to prev phase
			Base.GamePhase = prevPhase;

			//set subphase to none
			Base.SubGamePhase = SubPhases.None;

			//destroy this window
			Destroy(gameObject);
		}

	}

	// The games server (Base.APIurlar) answers resp {"rows":[{"name":..., "url_icon":...}, ...]}
	// with the games other than this one; a failed or empty reply leaves the window empty.
	IEnumerator loadListGames(){
		WWWForm form = new WWWForm();
		form.AddField("paramstr", Base.idGame.ToString());
		WWW connect = new WWW(Base.APIurlar, form);
		yield return connect;
		resp = connect.error == null ? Facebook.MiniJSON.Json.Deserialize(Base.respDeserialize(connect)) as Dictionary<string, object> : null;
		if (resp != null) {
			rows = (List<object>)resp["rows"];
			getListGames();
		}
	}

	//fill game rows from the list of games
	void getListGames(){

		// Rows are parented to this pivot and take its world scale, so spacing scales with it.
		GameObject game_rows_pivot = Base.getChildObjectByName(gameObject, "rows_pivot");

		float scale_y = game_rows_pivot.transform.lossyScale.y;
		// The first row sits 3 units above the window centre and each next row 2 units lower, both
		// scaled; with scale_y 0.5 that gives rows at +1.5, +0.5, -0.5.
		float start = gameObject.transform.position.y + 3.0f * scale_y;
		float step = 2.0f * scale_y;
		// The 0.1 offset toward the camera keeps rows drawn in front of the window background.
		Vector3 pos = new Vector3(gameObject.transform.position.x, start, gameObject.transform.position.z-0.1f);
		for(int i = 0; i < rows.Count;i++){

			// Each row must be a string-keyed dictionary holding every key read below; a missing
			// key or non-string value throws here.
			Dictionary<string, object> row = (Dictionary<string, object>)rows[i];
			GameObject game = Instantiate(gamerowprefab, pos, transform.rotation) as GameObject;

			GameRow gamecomponent = game.GetComponent<GameRow>();
			gamecomponent.numRow = i;
			gamecomponent.gamename = (string)row["name"];
			gamecomponent.gamename_ru = (string)row["name_ru"];
			gamecomponent.description1 = (string)row["description1"];
			gamecomponent.description1_ru = (string)row["description1_ru"];
			gamecomponent.url_ios = (string)row["url_ios"];
			gamecomponent.url_android = (string)row["url_android"];
			gamecomponent.url_ios_store = (string)row["url_ios_store"];
			gamecomponent.url_android_store = (string)row["url_android_store"];
			gamecomponent.url_fb = (string)row["url_fb"];
			gamecomponent.url_vk = (string)row["url_vk"];
			gamecomponent.url_icon = (string)row["url_icon"];
			//scale
			game.transform.localScale = game_rows_pivot.transform.lossyScale;
			// Scale is set before parenting, so the row gets the pivot's world scale as its local
			// scale.
			game.transform.parent = game_rows_pivot.transform;
			//move position
			pos = new Vector3(pos.x, pos.y - step, pos.z);

			gameRows.Add(game);
		}
	}


}
