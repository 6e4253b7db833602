/*
 * Manages a map location gated by three keys. InitLocation loads the location's record (active
 * flag, unlock date and three key strings) from DataController and decides whether the location is
 * open, ready to open, or still earning keys over time. Any change is written back through
 * SetLocation before the key sprites are updated. A key string of "0" means the key is not yet
 * earned and "-1" means it is earned. Tapping the location in WaitUser opens its menu once the
 * round before it is scored. The two staggered animation methods share one callback slot.
 */
using UnityEngine;

public class MapLocation : MonoBehaviour {
	
	public int number;
	public int startRound;
	public int endRound;
	public int hoursUnlock;
	public int minutesUnlock;
	/// <summary>
	/// Blocks repeated taps while a score request is pending; the request's callback clears it.
	/// </summary>
	private bool buttonclick = false;
	
	/// <summary>
	/// The stored values seen in this class are "true", "false" and "opened".
	/// </summary>
	private string activeLocation = "true";
	private string dateOpenLocation;
	private string hoursUnlockstr;
	private bool check = false;
	private GameObject sun;
	private string key1;
	private string key2;
	private string key3;
	/// <summary>
	/// Set when a key is earned by elapsed time, marking the record for write-back.
	/// </summary>
	private bool upd = false;
	
	public delegate void IsAnimationEndCallback();

	// Use this for initialization
	void Start () {
	}

	void OnResume() {
	}

	// Update is called once per frame
	void Update () {
		if ( BaseController.touchEventEndByObject(gameObject) && Base.GamePhase == Phases.WaitUser && !buttonclick ) {
			// A location starting at round 1 has no previous round to check, so it opens directly.
			// Otherwise the menu opens only when round startRound - 1 has a score above 0.
			if(startRound > 1) {
					buttonclick = true;
					Base.dataController().GetScore(startRound-1, new DataController.ServDelegate( (DataResult sdata) => {
							if(sdata.score > 0) {
									Base.interfaceController().OpenMenu(Base.interfaceController().locationMenu).GetComponent<MenuLocation>().numLocation = number;
							}
							buttonclick = false;
					})); 
			} else {
				Base.sendMessageToObject("InterfaceController", "OpenLocation");
			}


		}
	}
	
	public void InitLocation() {						
			Base.dataController().GetLocation(number, new DataController.ServDelegate( (DataResult sdata) => {
			
				activeLocation = sdata.location_active;
				dateOpenLocation = sdata.location_date;
				key1 = sdata.location_key1;
				key2 = sdata.location_key2;
				key3 = sdata.location_key3;
				
				// The "2099" date means no unlock timer has started; one is started once the level
				// before this area is scored (an area from level 1 has none).
				if(startRound > 1 && Base.scores[startRound - 2] > 0 && dateOpenLocation.Contains("2099") && !Base.PhasesStack.Contains(Phases.OpenNewLocation)) {
					Base.dataController().SetLocation(number, "false", System.DateTime.Now.ToString(), "0", "0", "0", delegate(DataResult servresp) {
					});
				}
				
				// The location counts as opened when its first round is scored or its stored flag
				// says "opened". In the first case the record is also saved as "opened" with all
				// keys set to "-1".
				if(Base.scores[startRound - 1] > 0 || activeLocation == "opened") {
								SetLocationOpened();
								if(activeLocation != "opened") {
										Base.dataController().SetLocation(number, "opened", System.DateTime.Now.ToString(), "-1", "-1", "-1", delegate(DataResult servresp) {
										});
								}
				} else if(!dateOpenLocation.Contains("2099") && key1 != "0" && key2 != "0" && key3 != "0" && activeLocation != "opened") {
						// All three keys are earned but the location is not yet open, so the
						// opening sequence starts.
						AddEventOpenLocation();
				} else if(!dateOpenLocation.Contains("2099") && activeLocation == "true") {

						if(key1 == "0" || key2 == "0" || key3 == "0") {
							
							// Each key still at "0" consumes one unlock interval from the elapsed
							// time, in order key1, key2, key3. For example, with 2 hours 30
							// minutes (150 minutes) and 320 minutes elapsed, key1 is earned (170
							// left), key2 is earned (20 left) and key3 stays "0".
							System.TimeSpan time = System.DateTime.Now - System.DateTime.Parse(dateOpenLocation);
							// Seconds are dropped, so only whole minutes count toward the
							// interval.
							int min = (time.Days * 24 + time.Hours) * 60 + time.Minutes;
							if(key1 == "0" && min >= hoursUnlock * 60 + minutesUnlock) { 
								key1 = "-1";
								upd = true;
								min = min - ( hoursUnlock * 60 + minutesUnlock );
							}
							if(key2 == "0" && min >= hoursUnlock * 60 + minutesUnlock) { 
								key2 = "-1";
								upd = true;
								min = min - ( hoursUnlock * 60 + minutesUnlock );
							}
							if(key3 == "0" && min >= hoursUnlock * 60 + minutesUnlock) { 
								key3 = "-1";
								upd = false;
								min = min - ( hoursUnlock * 60 + minutesUnlock );
												
								// Earning the third key completes the set and starts the opening
								// immediately.
								AddEventOpenLocation();
								
							}
						}
				}
				
				// Runs after the record is applied, so the key sprites reflect any keys earned
				// above.
				SetKeys();

			}));
			if(upd == true) {
				Base.dataController().SetLocation(number, activeLocation, System.DateTime.Now.ToString(), key1, key2, key3, delegate(DataResult servresp) {
				});
			}
	}
	
	void AddEventOpenLocation() {
			// Runs only when no object tagged "m_location" exists. WaitUser is pushed first, so
			// the OpenFirstLevelLocation phase that the map pushes sits above it on the stack.
			GameObject obj = GameObject.FindWithTag("m_location");
			if(obj == null) {
					Base.PhasesStack.Push(Phases.WaitUser);
					Base.map().OpenFirstLevelLocation(number);
								Base.dataController().SetLocation(number, "opened", System.DateTime.Now.ToString(), key1, key2, key3, delegate(DataResult servresp) {
								});
			}
	}
	
	public void SetLocationClosed() {
		// The old sun is destroyed before a new one is made, so at most one sun overlays the
		// location.
		if(sun != null) {
			Destroy(sun);
		}
		sun = Instantiate(Base.gameController().roundsun, gameObject.transform.position, Quaternion.identity) as GameObject;		
	}
	
	/// <summary>
	/// Animated version: the clouds play their out state and remove themselves, whereas
	/// SetLocationOpened just hides the cloud renderers.
	/// </summary>
	public void SetLocationOpenedAnimated() {
		if(sun != null) {
			Destroy(sun);
		}
		Base.getChildObjectByName(gameObject, "door").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
		
			GameObject clouds = Base.getChildObjectByName(gameObject, "clouds");
							foreach(Transform t in clouds.transform) {
									Base.getChildObjectByName(t.gameObject, "sprite").GetComponent<MapCloud>().CloudOut();
							}
	}
	
	public void SetLocationOpened() {
		if(sun != null) {
			Destroy(sun);
		}
		Base.getChildObjectByName(gameObject, "door").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;

		GameObject clouds = Base.getChildObjectByName(gameObject, "clouds");
				foreach(Transform t in clouds.transform) {
				Base.getChildObjectByName(t.gameObject, "sprite").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
				}
	}
	
	
	/// <summary>
	/// Collapses to zero scale each key whose value is "0". When no unlock timer has started, every
	/// key, key place and light is collapsed.
	/// </summary>
	void SetKeys() {
			if(key1 == "0") { 
					Base.getChildObjectByName(gameObject, "key1").transform.localScale = new Vector3(0,0,0);
					Base.getChildObjectByName(gameObject, "light_green1").transform.localScale = new Vector3(0,0,0);
			}
			if(key2 == "0") {
					Base.getChildObjectByName(gameObject, "key2").transform.localScale = new Vector3(0,0,0);
					Base.getChildObjectByName(gameObject, "light_green2").transform.localScale = new Vector3(0,0,0);
			}
			if(key3 == "0") {
					Base.getChildObjectByName(gameObject, "key3").transform.localScale = new Vector3(0,0,0);
					Base.getChildObjectByName(gameObject, "light_green3").transform.localScale = new Vector3(0,0,0);
			}
			if(dateOpenLocation.Contains("2099")) {
					Base.getChildObjectByName(gameObject, "key_place1").transform.localScale = new Vector3(0,0,0);
					Base.getChildObjectByName(gameObject, "light_red1").transform.localScale = new Vector3(0,0,0);
					Base.getChildObjectByName(gameObject, "key_place2").transform.localScale = new Vector3(0,0,0);
					Base.getChildObjectByName(gameObject, "light_red2").transform.localScale = new Vector3(0,0,0);
					Base.getChildObjectByName(gameObject, "key_place3").transform.localScale = new Vector3(0,0,0);
					Base.getChildObjectByName(gameObject, "light_red3").transform.localScale = new Vector3(0,0,0);
					Base.getChildObjectByName(gameObject, "key1").transform.localScale = new Vector3(0,0,0);
					Base.getChildObjectByName(gameObject, "light_green1").transform.localScale = new Vector3(0,0,0);
					Base.getChildObjectByName(gameObject, "key2").transform.localScale = new Vector3(0,0,0);
					Base.getChildObjectByName(gameObject, "light_green2").transform.localScale = new Vector3(0,0,0);
					Base.getChildObjectByName(gameObject, "key3").transform.localScale = new Vector3(0,0,0);
					Base.getChildObjectByName(gameObject, "light_green3").transform.localScale = new Vector3(0,0,0);
			}
	}
	
	
	/// <summary>
	/// A single slot shared by both animation methods, so a second call before AnimCallback fires
	/// replaces the first callback.
	/// </summary>
	private IsAnimationEndCallback animendcallback;
	/// <summary>
	/// Timeline: place 1 plays at once, place 2 at 0.8 s, place 3 at 1.5 s, and the callback fires
	/// at 2.9 s.
	/// </summary>
	public void OpenKeysPlacesAnimated(IsAnimationEndCallback animcallback) {
			animendcallback = animcallback;
			float time = 0.1f;
			PlayKeyPlace1();
			time += 0.7f;
					
			// MonoBehaviour.Invoke finds the method by its string name, so renaming PlayKeyPlace2,
			// PlayKeyPlace3 or AnimCallback breaks the schedule.
			Invoke("PlayKeyPlace2", time);
			time += 0.7f;		
			Invoke("PlayKeyPlace3", time);
			time += 0.7f;
			time += 0.7f;
									
			Invoke("AnimCallback", time);
	}
	
	void AnimCallback() {
			animendcallback.Invoke();
	}
	
	void PlayKey1() {
			Base.getChildObjectByName(gameObject, "key1").GetComponent<Animation>().Play();
			Base.getChildObjectByName(gameObject, "light_green1").GetComponent<Animation>().Play();
	}
	
	void PlayKey2() {
			Base.getChildObjectByName(gameObject, "key2").GetComponent<Animation>().Play();
			Base.getChildObjectByName(gameObject, "light_green2").GetComponent<Animation>().Play();
	}
	
	void PlayKey3() {
			Base.getChildObjectByName(gameObject, "key3").GetComponent<Animation>().Play();
			Base.getChildObjectByName(gameObject, "light_green3").GetComponent<Animation>().Play();
	}
	
	void PlayKeyPlace1() {
			Base.getChildObjectByName(gameObject, "key_place1").GetComponent<Animation>().Play();
			Base.getChildObjectByName(gameObject, "light_red1").GetComponent<Animation>().Play();
	}
	
	void PlayKeyPlace2() {
			Base.getChildObjectByName(gameObject, "key_place2").GetComponent<Animation>().Play();
			Base.getChildObjectByName(gameObject, "light_red2").GetComponent<Animation>().Play();
	}
	
	void PlayKeyPlace3() {
			Base.getChildObjectByName(gameObject, "key_place3").GetComponent<Animation>().Play();
			Base.getChildObjectByName(gameObject, "light_red3").GetComponent<Animation>().Play();
	}
	
	/// <summary>
	/// Same timeline as the key places: key 1 at once, key 2 at 0.8 s, key 3 at 1.5 s, and the
	/// callback at 2.9 s.
	/// </summary>
	public void OpenKeysAnimated(IsAnimationEndCallback animcallback) {
			animendcallback = animcallback;
			float time = 0.1f;
			PlayKey1();
			time += 0.7f;
					
			Invoke("PlayKey2", time);
			time += 0.7f;		
			Invoke("PlayKey3", time);
			time += 0.7f;
			time += 0.7f;
						
			Invoke("AnimCallback", time);
	}	
}
