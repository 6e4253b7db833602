/*
 * Drives the level map by looking up round markers, locations and chests among the children named
 * "Rounds", "locations" and "chests", matching them by the number fields on their components.
 * CheckStateRoundsMap fetches scores through DataController, and its callback does the refresh. It
 * copies the scores into the shared Base.scores, finds the highest round reached, and refreshes
 * every round, location and chest. It then places the camera and the player's portrait, and asks
 * InterfaceController for friends' portraits. MovePortraitMe chains the level-complete animations:
 * stars or keys open, the portrait moves, a chest may open, and new-location key places may
 * appear. Only then does Base.GamePhase return to WaitUser.
 */
using UnityEngine;
using System.Collections.Generic;

public class Map : MonoBehaviour {
	
	/// <summary>
	/// Reassigned in Start, OnLevelWasLoaded and ScoresLocalSynhro, so the lambdas in
	/// ToPlacePortraitMe and SetMapRoundMax use whatever instance was fetched last.
	/// </summary>
	private DataController datacontroller;
	public Portrait portraitMe;
	public List<Portrait> portraits = new List<Portrait>(); 

	public delegate void IsAnimationEndCallback();

	void OnEnable () {
		// Paired with the unsubscribe in OnDisable, so the camera recentres on each OnRotateSecond
		// event only while this map is enabled.
		InterfaceController.OnRotateSecond += SetCameraPositionRound;
	}	
	void OnDisable () {
		InterfaceController.OnRotateSecond -= SetCameraPositionRound;
	}

	// Use this for initialization
	void Start () {
		datacontroller = Base.dataController ();
		CacheLocations ();
	}
	
	void OnLevelWasLoaded () {
		datacontroller = Base.dataController ();
	}

	/// <summary>
	/// Linear search over the "Rounds" children by MapRound.numRound. It returns null when no round
	/// matches or the "Rounds" child is missing, and most callers read .transform straight away, so
	/// the round must exist.
	/// </summary>
	public GameObject GetMapRound(int num) {
		GameObject obj = Base.getChildObjectByName(gameObject, "Rounds");
		if(obj != null) {
			foreach(Transform t in obj.transform) {
				if(t.GetComponent<MapRound>().numRound == num) {
					return t.gameObject;
				}
			}
		}
		return null;
	}

	public void CheckStateRoundsMap() {
		ScoresLocalSynhro();
	}

	void ScoresLocalSynhro() {
		datacontroller = Base.dataController ();
		datacontroller.GetScores (new DataController.ServDelegate(ScoresLocalSynhroCallback));
	}

	void ScoresLocalSynhroCallback(DataResult sdata) {
		// Copies only as many entries as the server returned, so Base.scores must be at least that
		// long; any later entries keep their previous values.
		for (int i = 0; i < sdata.scores.Count; i++) Base.scores[i] = sdata.scores[i];

		int MaxRound = GetMaxRound();

		// A curRound of 0 means no round has been chosen yet. For example, scores {500, 300, 0, 0}
		// give MaxRound 3, which becomes curRound.
		if(Base.curRound == 0) Base.curRound = MaxRound;

		GameObject obj = Base.getChildObjectByName(gameObject, "Rounds");
		if(obj != null) {
			int numRound;
			foreach(Transform t in obj.transform) {
				numRound = t.GetComponent<MapRound>().numRound;
				t.GetComponent<MapRound>().CheckStateRound(GetScoreLocal(numRound));
			}
		}

		SetCameraPositionRound ();
		CreatePortraitMe (MaxRound);
		CheckStateLocations ();
		CheckStateChest ();

		// During the three opening phases, only the sub-phase is advanced here; the max-round
		// marker and the portrait position are left for the animated path in MovePortraitMe.
		if ( Base.GamePhase == Phases.OpenNewLevel || Base.GamePhase == Phases.OpenNewLocation || Base.GamePhase == Phases.OpenFirstLevelLocation ) {
			Base.SubGamePhase = SubPhases.Step2;
		} else {
			SetMapRoundMax ();
			ToPlacePortraitMe();
		}
		// Friends' portraits are requested on Facebook only when the user is logged in and has
		// granted user_friends; on Vkontakte they are always requested.
		if( Base.SocialNet == SocNet.Facebook && Facebook.Unity.FB.IsLoggedIn && Base.interfaceController().IsPermissions("user_friends") ) {
			Base.sendMessageToObject("InterfaceController", "GetTopLevelsPortraits");
		} else if (  Base.SocialNet == SocNet.Vkontakte ) {
			Base.sendMessageToObject("InterfaceController", "GetTopLevelsPortraits");
		} else {
			SetDefaultPortraits();	
		}
		Base.sendMessageToObject("InterfaceController", "OnRotateSecondEvent");

		GameObject.Find("b_offer").GetComponent<HudMapOffer>().InitOffer();
	}

	/// <summary>
	/// Level is 1-based: level 3 reads scores[2], and any level past the end of the list scores 0.
	/// </summary>
	int GetScoreLocal(int level) {
		if(level <= Base.scores.Count) {
			return Base.scores[level-1];
		} 
		return 0;
	}

	/// <summary>
	/// The previous portrait object is destroyed first so that only one player portrait exists. The
	/// new one spawns at (50, 50, 0) until ToPlacePortraitMe or MovePortraitMe positions it.
	/// </summary>
	void CreatePortraitMe(int round) {
			if(portraitMe != null && portraitMe.portrait != null) {
					Destroy(portraitMe.portrait);
			}
			GameObject portrait = GameObject.Find("InterfaceController").GetComponent<InterfaceController>().portrait_me;
			Vector3 position = new Vector3(50, 50, 0);
			portraitMe = new Portrait(Instantiate(portrait, position, Quaternion.identity) as GameObject, round, true);
	}
	
	void SetDefaultPortraits() {
	}
	
	public void ToPlacePortraitsFriends() {
			// Friends' portraits stand on their round's marker; the player's own portrait is
			// skipped here.
			foreach(Portrait portrait in portraits) {
				if(!portrait.me)
					portrait.portrait.transform.position = GetMapRound(portrait.round).transform.position;
			}
	}
	
	/// <summary>
	/// If the portrait's round starts a location, the position is set later, in the GetLocation
	/// callback: at the location's door_pivot while any of its three keys is still "0", otherwise
	/// on the round marker.
	/// </summary>
	public void ToPlacePortraitMe() {
			if(portraitMe != null) {
								
								int FirstLevelLocation = BeginOfLocation(portraitMe.round);
								if(FirstLevelLocation != 0) {
										datacontroller.GetLocation(FirstLevelLocation, new DataController.ServDelegate((DataResult sdata) => {
												if(sdata.location_key1 == "0" || sdata.location_key2 == "0" || sdata.location_key3 == "0") {
													portraitMe.portrait.transform.position = Base.getChildObjectByName(GetLocation(FirstLevelLocation), "door_pivot").transform.position;
												} else {
												portraitMe.portrait.transform.position = GetMapRound(portraitMe.round).transform.position;
												}	
										}));
								} else {
								portraitMe.portrait.transform.position = GetMapRound(portraitMe.round).transform.position;
								}
			}
	}
	
	public void MovePortraitMe() {
			if(portraitMe != null) {
					
					// The destination is the location door when a new location is opening,
					// otherwise the marker of the portrait's round.
					Vector3 movepos = new Vector3(0, 0, 0);
					int FirstLevelLocation = BeginOfLocation(portraitMe.round);
					
					if(FirstLevelLocation != 0 && Base.GamePhase == Phases.OpenNewLocation) {
							movepos = Base.getChildObjectByName(GetLocation(FirstLevelLocation), "door_pivot").transform.position;
					} else {
						movepos = GetMapRound(portraitMe.round).transform.position;
					}

					// The portrait is first set at its starting point, the location door or the
					// previous round's marker, so that MoveTo animates the step forward.
					if( Base.GamePhase == Phases.OpenFirstLevelLocation ) {
						portraitMe.portrait.transform.position = Base.getChildObjectByName(GetLocation(FirstLevelLocation), "door_pivot").transform.position;
					} else {
						portraitMe.portrait.transform.position = GetMapRound(portraitMe.round - 1).transform.position;
					}

						// Order matters: stars or keys finish animating before the move starts,
						// and the phase is reset only after the move and any location work
						// complete.
						OpenStarsOrKeys( FirstLevelLocation, delegate {									
							portraitMe.portrait.GetComponent<TransporterComp>().MoveTo(movepos, delegate {

									SetMapRoundMax();

									// Checks for a chest attached to the round after the current
									// one; for example, curRound 4 looks for a chest with
									// startRound 5. ChestBooster returns 0 when there is none.
									int chestnum = ChestBooster(Base.curRound+1);
									if(chestnum != 0) {
										GetChest(chestnum).GetComponent<MapChest>().SetChestOpen();
										Base.PhasesStack.Push(Phases.OpenChestBooster);
									}

									// For a new location, the key places animate first. The
									// location record is then saved as inactive, with the current
									// time and all three keys at "0", and only after that save
									// returns is the location menu opened and the phase set to
									// WaitUser.
									if(FirstLevelLocation != 0 && Base.GamePhase == Phases.OpenNewLocation) {
											GetLocation(FirstLevelLocation).GetComponent<MapLocation>().OpenKeysPlacesAnimated( delegate {
													Base.dataController().SetLocation(FirstLevelLocation, "false", System.DateTime.Now.ToString(), "0", "0", "0", delegate(DataResult servresp) {
														Base.GamePhase = Phases.WaitUser;
														Base.interfaceController().OpenMenu(Base.interfaceController().locationMenu).GetComponent<MenuLocation>().numLocation = FirstLevelLocation;
														Base.SubGamePhase = SubPhases.None;
													});
											});
									} else {
											Base.GamePhase = Phases.WaitUser;
											Base.SubGamePhase = SubPhases.None;
									}								
							});
						});
			} else {
					// With no portrait there is nothing to animate, so only the max-round marker
					// is set and the sub-phase is cleared.
					SetMapRoundMax();
					Base.SubGamePhase = SubPhases.None;
			} 
	}

	/// <summary>
	/// Uses the location's key animation for OpenFirstLevelLocation, otherwise the star animation
	/// of the round just finished (round - 1). The callback fires only after that animation's
	/// scheduled delay.
	/// </summary>
	void OpenStarsOrKeys(int FirstLevelLocation, IsAnimationEndCallback callback) {
			if(Base.GamePhase == Phases.OpenFirstLevelLocation) {
					GetLocation(FirstLevelLocation).GetComponent<MapLocation>().OpenKeysAnimated( delegate {
							callback.Invoke();
					});
			} else {
			GetMapRound(portraitMe.round - 1).GetComponent<MapRound>().OpenStarsAnimated( delegate {
					callback.Invoke();
			});
			}

	}

	public void DeletePortraits() {
			foreach(Portrait portrait in portraits) {
					Destroy(portrait.portrait);
			}
			portraits.Clear();
	}

	/// <summary>
	/// Fallback chain: curRound, else the highest round reached, else 1 when the score list is
	/// empty.
	/// </summary>
	void SetCameraPositionRound() {
		int round = Base.curRound;
		if(round == 0) 
			round = GetMaxRound();
		if(round == 0)
			round = 1;
		GameObject.Find ("Main Camera").GetComponent<CameraControllerMap> ().SetCameraPosition (GetMapRound(round));
	}
	
	/// <summary>
	/// If the max round starts a location, the sun goes on the round marker only when all three
	/// keys are non-"0"; otherwise the location is shown closed.
	/// </summary>
	public void SetMapRoundMax() {
			int maxround = GetMaxRound ();
		int FirstLevelLocation = BeginOfLocation(maxround);
		if(FirstLevelLocation != 0) {
						datacontroller.GetLocation(FirstLevelLocation, new DataController.ServDelegate((DataResult sdata) => {
								if(sdata.location_key1 != "0" && sdata.location_key2 != "0" && sdata.location_key3 != "0") {
									GetMapRound(maxround).GetComponent<MapRound>().SetMaxRound();
								} else {
									GetLocation(FirstLevelLocation).GetComponent<MapLocation>().SetLocationClosed();
								}	
						}));
		} else {
			GetMapRound(maxround).GetComponent<MapRound>().SetMaxRound();
		}
	}

	/// <summary>
	/// Counts entries up to and including the first zero score. For example, {120, 80, 0, 0} gives
	/// 3 (the first unplayed round), {120, 80} gives 2, and an empty list gives 0.
	/// </summary>
	public int GetMaxRound() {
		int num = 0;
		foreach(int score in Base.scores) {
			num++;
			if(score == 0) break;
		}
		return num;
	}
	
	/// <summary>
	/// Returns 0 when no location starts at roundnum, and callers use 0 to mean "no location".
	/// </summary>
	public int BeginOfLocation (int roundnum) {
			foreach(Transform t in Base.getChildObjectByName(gameObject, "locations").transform) {
					if(t.gameObject.GetComponent<MapLocation>().startRound == roundnum) {
							return t.gameObject.GetComponent<MapLocation>().number;
					}
			}
			return 0;
	}

	public GameObject GetLocation(int num) {
			foreach(Transform t in Base.getChildObjectByName(gameObject, "locations").transform) {
					if(t.gameObject.GetComponent<MapLocation>().number == num) {
							return t.gameObject;
					}
			}
		return null;
	}
	
	/// <summary>
	/// Plays the door and cloud opening, clears the sub-phase and pushes OpenFirstLevelLocation
	/// onto the phase stack.
	/// </summary>
	public void OpenFirstLevelLocation(int num) {
			GameObject loc = GetLocation(num);
			loc.GetComponent<MapLocation>().SetLocationOpenedAnimated();
			Base.SubGamePhase = SubPhases.None;
			Base.PhasesStack.Push(Phases.OpenFirstLevelLocation);
	}
	
	public void CheckStateLocations() {
			foreach(Transform t in Base.getChildObjectByName(gameObject, "locations").transform) {
					t.gameObject.GetComponent<MapLocation>().InitLocation();
			}
	}
	
	/// <summary>
	/// Fills Base.beginoflocation (first level of a location to its number) for MenuComplete in the
	/// Round scene.
	/// </summary>
	void CacheLocations() {
			// Keyed by startRound, so if two locations share a startRound, the later child in
			// hierarchy order wins.
			foreach(Transform t in Base.getChildObjectByName(gameObject, "locations").transform) {
					Base.beginoflocation[t.gameObject.GetComponent<MapLocation>().startRound] = t.gameObject.GetComponent<MapLocation>().number;
			}
	}
	
	/// <summary>
	/// Returns the number of the chest whose startRound equals roundnum, or 0 when there is none.
	/// </summary>
	public int ChestBooster(int roundnum) {
			foreach(Transform t in Base.getChildObjectByName(gameObject, "chests").transform) {
					if(t.gameObject.GetComponent<MapChest>().startRound == roundnum) {
							return t.gameObject.GetComponent<MapChest>().number;
					}
			}
			return 0;
	}
	
	public GameObject GetChest(int num) {
			foreach(Transform t in Base.getChildObjectByName(gameObject, "chests").transform) {
					if(t.gameObject.GetComponent<MapChest>().number == num) {
							return t.gameObject;
					}
			}
			return null;
	}
	
	public void CheckStateChest() {
			foreach(Transform t in Base.getChildObjectByName(gameObject, "chests").transform) {
					t.gameObject.GetComponent<MapChest>().CheckStateChest();
			}
	}
	
}
