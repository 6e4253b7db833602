/*
 * Shows a round marker on the map. CheckStateRound compares a score against the round's three star
 * thresholds, taken from GameController.rounds, to show the stars, the round-type icon and the
 * on/off sprite, and removes the sun. Tapping the marker in WaitUser opens level details when the
 * previous round is scored and, if this round starts a location, all three of its keys are earned.
 * SetMaxRound places the sun, and OpenStarsAnimated replays the earned stars in sequence before
 * calling back.
 */
using UnityEngine;

public class MapRound : MonoBehaviour {

	public int numRound;

	/// <summary>
	/// Assigned in OnLevelWasLoaded and in CheckStateRound; SetMaxRound and OpenStarsAnimated use
	/// it, so one of those must have run first.
	/// </summary>
	private GameController gamecontroller;
	/// <summary>
	/// Assigned only in OnLevelWasLoaded, and used by the tap handling in Update and by
	/// GetScoreCallback.
	/// </summary>
	private DataController datacontroller;
	private GameObject sun;

	// Use this for initialization
	void Start () {
		
	}

	void OnLevelWasLoaded () {
			gamecontroller = GameObject.Find("GameController").GetComponent<GameController>();
			datacontroller  = GameObject.Find("DataController").GetComponent<DataController>();
	}
	
	// Update is called once per frame
	void Update () {
		if ( BaseController.touchEventEndByObject(gameObject) && Base.GamePhase == Phases.WaitUser ) {

			// Round 1 always opens. Later rounds first ask for the previous round's score and
			// decide in GetScoreCallback.
			if(numRound > 1) {
				datacontroller.GetScore(numRound - 1, new DataController.ServDelegate( GetScoreCallback)); 
			} else {
				Base.curRound = numRound;
				Base.sendMessageToObject("InterfaceController", "OpenLevelDetails");
			}
		}
	}

	public void CheckStateRound(int score) {
		gamecontroller = GameObject.Find("GameController").GetComponent<GameController>();
		// GameController.rounds is 0-based while numRound is 1-based, so round 1 reads rounds[0].
		int stat1 = gamecontroller.rounds[numRound - 1].GetComponent<Round>().grid.star1;
		int stat2 = gamecontroller.rounds[numRound - 1].GetComponent<Round>().grid.star2;
		int stat3 = gamecontroller.rounds[numRound - 1].GetComponent<Round>().grid.star3;
		
		RoundType typround = gamecontroller.rounds[numRound - 1].GetComponent<Round>().typround;
		
		// Each star shows once the score reaches its threshold. For example, thresholds
		// 100/200/300 and a score of 250 show stars 1 and 2 and hide star 3.
		if(score < stat1) {
			Base.getChildObjectByName(gameObject, "round_star1").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
		} else {
			Base.getChildObjectByName(gameObject, "round_star1").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = true;
		}
		if(score < stat2) {
			Base.getChildObjectByName(gameObject, "round_star2").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
		} else {
			Base.getChildObjectByName(gameObject, "round_star2").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = true;
		}
		if(score < stat3) {
			Base.getChildObjectByName(gameObject, "round_star3").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
		} else {
			Base.getChildObjectByName(gameObject, "round_star3").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = true;
		}
		
		// Only these four round types set an icon; any other type keeps the current sprite.
		if(typround == RoundType.Simple) {
			Base.getChildObjectByName(gameObject, "type_round").GetComponent<SpriteRenderer>().sprite = Base.getSpriteFromAtlas("atlas_menu02", "round_simple");
		} if(typround == RoundType.Manual) {
			Base.getChildObjectByName(gameObject, "type_round").GetComponent<SpriteRenderer>().sprite = Base.getSpriteFromAtlas("atlas_menu02", "round_manual");
		} if(typround == RoundType.Claw) {
			Base.getChildObjectByName(gameObject, "type_round").GetComponent<SpriteRenderer>().sprite = Base.getSpriteFromAtlas("atlas_menu02", "round_claw");
		} if(typround == RoundType.Boss) {
			Base.getChildObjectByName(gameObject, "type_round").GetComponent<SpriteRenderer>().sprite = Base.getSpriteFromAtlas("atlas_menu02", "round_boss");
		} 
		
		if(score > 0) {
			gameObject.GetComponent<SpriteRenderer>().sprite = Base.getSpriteFromAtlas("atlas_menu02", "map_round_on");
		} else {
			gameObject.GetComponent<SpriteRenderer>().sprite = Base.getSpriteFromAtlas("atlas_menu02", "map_round_off");
		}
		if(sun != null) {
			Destroy(sun);
		}
	}
	
	void GetScoreCallback(DataResult sdata) {
				// When this round opens a location, the previous round's score is not enough: all
				// three of the location's keys must also be non-"0".
				int beginoflocation = Base.map().BeginOfLocation(numRound);
				if(beginoflocation != 0) {
						datacontroller.GetLocation(beginoflocation, new DataController.ServDelegate( 
								(DataResult ssdata) => {
									if(ssdata.location_key1 != "0" && ssdata.location_key2 != "0" && ssdata.location_key3 != "0" && sdata.score > 0) {
											Base.curRound = numRound;
											Base.sendMessageToObject("InterfaceController", "OpenLevelDetails");
									}
						}));
				} else if(sdata.score > 0) {
						Base.curRound = numRound;
						Base.sendMessageToObject("InterfaceController", "OpenLevelDetails");
				}  
	}
	
	public void SetMaxRound() {
		if(sun != null) {
				Destroy(sun);
		}
		sun = Instantiate(gamecontroller.roundsun, gameObject.transform.position, Quaternion.identity) as GameObject;
	}
	
	public delegate void IsAnimationEndCallback();
	
	private IsAnimationEndCallback animendcallback;
	/// <summary>
	/// Stars are first collapsed to zero scale, and only those earned by the stored score are
	/// replayed, so unearned stars stay hidden. With all three earned, star 1 plays at once, star 2
	/// at 0.8 s, star 3 at 1.5 s and the callback at 2.9 s. With only star 1, the callback comes at
	/// 1.5 s, and with none at 0.8 s.
	/// </summary>
	public void OpenStarsAnimated(IsAnimationEndCallback animcallback) {
			animendcallback = animcallback; 
			Base.getChildObjectByName(gameObject, "round_star1").transform.localScale = new Vector3(0,0,0);
			Base.getChildObjectByName(gameObject, "round_star2").transform.localScale = new Vector3(0,0,0);
			Base.getChildObjectByName(gameObject, "round_star3").transform.localScale = new Vector3(0,0,0);
			
			int stat1 = gamecontroller.rounds[numRound - 1].GetComponent<Round>().grid.star1;
			int stat2 = gamecontroller.rounds[numRound - 1].GetComponent<Round>().grid.star2;
			int stat3 = gamecontroller.rounds[numRound - 1].GetComponent<Round>().grid.star3;
			
			float time = 0.1f;
			if(Base.scores[numRound - 1] >= stat1) {
					PlayStar1();
					time += 0.7f;
			}
			if(Base.scores[numRound - 1] >= stat2) {
					Invoke("PlayStar2", time);
					time += 0.7f;
			}
			if(Base.scores[numRound - 1] >= stat3) {
					Invoke("PlayStar3", time);
					time += 0.7f;
			}
			time += 0.7f;
			
			// Invoke finds AnimCallback by name, and the callback slot is overwritten by any later
			// call before it fires.
			Invoke("AnimCallback", time);
	}

		void AnimCallback() {
				animendcallback.Invoke();
		}

		void PlayStar1() {
				Base.getChildObjectByName(gameObject, "round_star1").GetComponent<Animation>().Play();
		}
	
		void PlayStar2() {
				Base.getChildObjectByName(gameObject, "round_star2").GetComponent<Animation>().Play();
		}

		void PlayStar3() {
				Base.getChildObjectByName(gameObject, "round_star3").GetComponent<Animation>().Play();
		}

}
