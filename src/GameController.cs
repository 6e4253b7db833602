/*
 * Drives scene-level flow for a Unity match-3 style game. On each scene load it starts social and
 * ads services, refreshes the map, or spawns the current round prefab. Every frame, while the Menu
 * scene is active, it turns queued phases into UI actions. It also keeps the round positioned and
 * scaled for the screen orientation and plays or stops the music that fits the scene and round
 * type. Phase state lives in the shared Base object, so the controller reads and writes
 * Base.GamePhase and Base.SubGamePhase instead of holding its own state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

using System.Linq;

using Facebook;
using Facebook.Unity;

using UnityEngine.UI;

public class GameController : MonoBehaviour {

    public bool testMode;

    public GameObject[] chips;

    public GameObject[] chipsWrap;

    public GameObject[] chipsHard;

    public GameObject[] cellbacks;

    public GameObject[] bonusLayer;

    public GameObject chipsMask;

    public GameObject movesparticle;

    public GameObject wallH_full;
    public GameObject wallV_full;

    public GameObject wallH_crack;

    public GameObject wallV_crack;

    public GameObject combo_count_chip_text;

    public GameObject combo_text;

    public GameObject nomatches_text;
    public GameObject maniatime_text;

    public GameObject movesleft_text;

    public GameObject task_count_complete_text;

    public GameObject task_count_failed_text;

    public GameObject booster_lock;

    public GameObject roundsun;

    public GameObject transporter;

    public GameObject[] characters_good;
    public GameObject[] characters_girl;
    public GameObject[] characters_boss;

    /// <summary>
    /// Filled at runtime by OnLevelLoaded and kept out of serialization, so the inspector never
    /// holds a stale instance; it stays null outside the Round scene, which SetScreenOrient checks.
    /// </summary>
    [System.NonSerialized]
    public GameObject curRoundobj;

    /// <summary>
    /// Cached Round component of curRoundobj; MusicOnOff reads it in the Round scene, so it must be
    /// set before music starts.
    /// </summary>
    private Round currentround;

    /// <summary>
    /// One-based round number copied from Base.curRound; every lookup into rounds subtracts one.
    /// </summary>
    private int numRound;

    /// <summary>
    /// Remembers that MusicMute actually stopped music, so MusicResume restarts only what was
    /// playing.
    /// </summary>
    private bool musicplaying;

    /// <summary>
    /// Subscriptions are paired with the removals in OnDisable, so a disabled or destroyed
    /// controller receives no rotation or scene-load callbacks.
    /// </summary>
    void OnEnable()
    {
        InterfaceController.OnRotateSecond += SetScreenOrient;
        SceneManager.sceneLoaded += OnLevelLoaded;
    }

    void OnDisable()
    {
        InterfaceController.OnRotateSecond -= SetScreenOrient;
        SceneManager.sceneLoaded -= OnLevelLoaded;
    }

    void OnApplicationFocus(bool focus)
    {
        if (focus == true)
        {
            if (SceneManager.GetActiveScene().name == "Menu")
            {
            }
        }
    }

    /// <summary>
    /// Runs after every scene load. Social init runs first, then the scene-specific setup, and
    /// music starts last because it depends on the round created here.
    /// </summary>
    void OnLevelLoaded(Scene scene, LoadSceneMode mode)
    {
        if (FB.IsInitialized == false)
        {

            Base.interfaceController().CallFBInit();
        }

        if (Base.dataController().GetSocNetState() == 1)
        {

            Base.interfaceController().CallFBInitShort();
        }
       
        if (scene.name == "Load")
        {
            Base.interfaceController().CreateNotifications();
        }

        if (scene.name == "Menu")
        {
            Base.adsController().ShowAds();

            Base.interfaceController().CheckMail();
            Base.interfaceController().CacheInviteFriends();

            // Each of these three phases calls CheckStateRoundsMap itself when PhasesController
            // starts it, so the direct call is skipped to avoid a second refresh.
            if (!Base.PhasesStack.Contains(Phases.OpenNewLevel) && !Base.PhasesStack.Contains(Phases.OpenNewLocation) && !Base.PhasesStack.Contains(Phases.OpenFirstLevelLocation))
            {
                Base.map().CheckStateRoundsMap();
            }
          
            // Resetting to None lets PhasesController pick the next stacked or queued phase on the
            // following frame.
            Base.SubGamePhase = SubPhases.None;
        }

        if (scene.name == "Round")
        {
            numRound = Base.curRound;

            // Base.curRound is one-based: round 1 uses rounds[0]. A value of 0 or above
            // rounds.Length throws IndexOutOfRangeException here.
            curRoundobj = Instantiate(rounds[numRound - 1], positonRound(), Quaternion.identity) as GameObject;
           
            curRoundobj.transform.localScale = scaleRound();

            currentround = curRoundobj.GetComponent<Round>(); 

            Base.interfaceController().ScoresFBSynhro();
        }

        // Must come after currentround is assigned, because MusicOnOff reads its round type in the
        // Round scene.
        MusicOnOff(1);
    }

    // Use this for initialization
    void Start()
    {
        if (SceneManager.GetActiveScene().name == "Load")
        {
            Base.sendMessageToObject("InterfaceController", "CallFBInit");
        }
    }

    // Update is called once per frame
    void Update()
    {
        PhasesController();
    }

    /// <summary>
    /// A phase is taken only when SubGamePhase is None, and the stack always wins over the task
    /// queue. Each branch sets a new sub-phase before acting, so its action runs once and not again
    /// on every frame.
    /// </summary>
    void PhasesController()
    {
        // While this ads phase is active, the whole state machine is paused.
        if (Base.GamePhase == Phases.AdsOur)
        {
            return;
        }

        if (SceneManager.GetActiveScene().name == "Menu")
        {
            if (Base.SubGamePhase == SubPhases.None)
            {
                if (Base.PhasesStack.Count > 0)
                {
                    Base.GamePhase = (Phases)Base.PhasesStack.Pop();
                    Base.SubGamePhase = SubPhases.Start;
                }
                else if (Base.TasksPhasesQueue.Count > 0)
                {
                    Base.GamePhase = (Phases)Base.TasksPhasesQueue.Dequeue();
                    Base.SubGamePhase = SubPhases.Start;
                }
            }

            // Step1 is set before the call, so the chest opens once even though Update keeps
            // running.
            if (Base.GamePhase == Phases.OpenChestBooster && Base.SubGamePhase == SubPhases.Start)
            {
                Base.SubGamePhase = SubPhases.Step1;

                Base.interfaceController().OpenChestBooster(Base.map().ChestBooster(Base.curRound + 1));
            }

            if (Base.GamePhase == Phases.OpenNewLevel && Base.SubGamePhase == SubPhases.Start)
            {
                Base.SubGamePhase = SubPhases.Step1;
                Base.map().CheckStateRoundsMap();
            }

            // No code in this class sets Step2, so this branch waits until something else advances
            // the sub-phase after the map check.
            if (Base.GamePhase == Phases.OpenNewLevel && Base.SubGamePhase == SubPhases.Step2)
            {
                Base.map().MovePortraitMe();
                Base.SubGamePhase = SubPhases.Step3;
            }

            if (Base.GamePhase == Phases.OpenNewLocation && Base.SubGamePhase == SubPhases.Start)
            {
                Base.SubGamePhase = SubPhases.Step1;
                Base.map().CheckStateRoundsMap();
            }

            if (Base.GamePhase == Phases.OpenNewLocation && Base.SubGamePhase == SubPhases.Step2)
            {
                Base.map().MovePortraitMe();
                Base.SubGamePhase = SubPhases.Step3;
            }

            if (Base.GamePhase == Phases.OpenFirstLevelLocation && Base.SubGamePhase == SubPhases.Start)
            {
                Base.SubGamePhase = SubPhases.Step1;
                Base.map().CheckStateRoundsMap();
            }

            if (Base.GamePhase == Phases.OpenFirstLevelLocation && Base.SubGamePhase == SubPhases.Step2)
            {
                Base.map().MovePortraitMe();
                Base.SubGamePhase = SubPhases.Step3;
            }

            if (Base.GamePhase == Phases.NextLevel && Base.SubGamePhase == SubPhases.Start)
            {
                // Advances to the next round and clamps at the last one, so with 50 round prefabs,
                // round 50 becomes 51 and then returns to 50.
                Base.curRound += 1;

                if (Base.curRound > rounds.Length)
                {
                    Base.curRound = rounds.Length;
                }

                Base.GamePhase = Phases.WaitUser;
                Base.SubGamePhase = SubPhases.Step1;

                 // Invoke looks the method up by its string name, so renaming OpenLevelDetails
                 // silently stops the delayed call.
                 Invoke("OpenLevelDetails", 1.0f);
            }

            if (Base.GamePhase == Phases.Replay && Base.SubGamePhase == SubPhases.Start)
            {
                // Replay keeps the same round and only clamps it into range before the details
                // panel opens.
                if (Base.curRound > rounds.Length)
                {
                    Base.curRound = rounds.Length;
                }

                Base.GamePhase = Phases.WaitUser;
                Base.SubGamePhase = SubPhases.Step1;

                Invoke("OpenLevelDetails", 1.0f);
            }

            if (Base.GamePhase == Phases.OpenInviteOn && Base.SubGamePhase == SubPhases.Start)
            {
                // WaitUser has no branch here, and with SubGamePhase at Step1 no new phase is
                // dequeued, so the controller idles until other code resets the sub-phase to None.
                Base.GamePhase = Phases.WaitUser;
                Base.SubGamePhase = SubPhases.Step1;
                Base.sendMessageToObject("InterfaceController", "OpenInviteFriends");
            }

            if (Base.GamePhase == Phases.OpenSendLivesOn && Base.SubGamePhase == SubPhases.Start)
            {
                Base.GamePhase = Phases.WaitUser;
                Base.SubGamePhase = SubPhases.Step1;
                Base.sendMessageToObject("InterfaceController", "OpenSendLives");
            }

            if (Base.GamePhase == Phases.OpenRateUsOn && Base.SubGamePhase == SubPhases.Start)
            {              
                Base.GamePhase = Phases.WaitUser;
                Base.SubGamePhase = SubPhases.Step1;
                Base.sendMessageToObject("InterfaceController", "OpenRateUs");
            }
        }
    }

    void SetScreenOrient()
    {
        // This is called on rotation. The level is placed and sized for the new orientation.
        if (SceneManager.GetActiveScene().name == "Round" && curRoundobj != null)
        {
           curRoundobj.transform.position = positonRound();
           curRoundobj.transform.localScale = scaleRound();
        }
    }

    /// <summary>
    /// In landscape only the z of the pivot is kept, and x and y are fixed per round type. For
    /// example, a Standart round gives (0, -1.21, pivotZ). In portrait the pivot position is used
    /// unchanged. GameObject.Find returns null when the pivot is absent, which would throw here.
    /// </summary>
    Vector3 positonRound()
    {
        Vector3 pos = new Vector3(0, 0, 0);

        if (Base.ScreenOrient() == GameOrient.Landscape)
        {
            pos = GameObject.Find("pivot_round_fb").transform.position;

            // These checks are independent ifs, not else-ifs, so a round type outside the four
            // listed keeps the full pivot position.
            if (rounds[numRound - 1].GetComponent<Round>().typround == RoundType.Manual)
            {
                pos = new Vector3(0, -1.25f, pos.z);
            }

            if (rounds[numRound - 1].GetComponent<Round>().typround == RoundType.Boss)
            {
                pos = new Vector3(0, -1.2f, pos.z);
            }

            if (rounds[numRound - 1].GetComponent<Round>().typround == RoundType.Claw)
            {
                pos = new Vector3(0, -1.2f, pos.z);
            }

            if (rounds[numRound - 1].GetComponent<Round>().typround == RoundType.Standart)
            {
                pos = new Vector3(0, -1.21f, pos.z);
            }
        }
        else
        {
            pos = GameObject.Find("pivot_round_portrait").transform.position;
        }

        return pos;
    }

    /// <summary>
    /// In landscape the scale is 0.8, or 0.81 for Boss rounds. In portrait it depends on the camera
    /// aspect, and the first matching band wins: 0.6 gives 0.97, 0.61 also gives 0.97 because the
    /// earlier band includes it, 0.63 gives 0.93, and 0.7 gives 0.9. An aspect below 0.6, such as
    /// 0.5625 for 9:16, matches no band and keeps 1.0.
    /// </summary>
    Vector3 scaleRound()
    {
        Vector3 scale = new Vector3(1.0f, 1.0f, 1.0f);

        if (Base.ScreenOrient() == GameOrient.Landscape)
        {
            scale = new Vector3(0.8f, 0.8f, 0.8f);

            if (Base.currentRound().typround == RoundType.Boss)
            {
                scale = new Vector3(0.81f, 0.81f, 0.81f);
            }

            if (Base.currentRound().typround == RoundType.Manual)
            {
                scale = new Vector3(0.8f, 0.8f, 0.8f);
            }
        }
        else if (Camera.main.aspect > 0.7) //ipad 4:3 0f 5:4
        {
            scale = new Vector3(0.9f, 0.9f, 1.0f);
        }
        else if (Camera.main.aspect >= 0.6 && Camera.main.aspect <= 0.61)
        {
            scale = new Vector3(0.97f, 0.97f, 1.0f);
        }
        else if (Camera.main.aspect >= 0.61 && Camera.main.aspect <= 0.65)
        {
            scale = new Vector3(0.93f, 0.93f, 1.0f);
        }
        else if (Camera.main.aspect > 0.65 && Camera.main.aspect <= 0.7)
        {
            scale = new Vector3(0.9f, 0.9f, 1.0f);
        }

        return scale;
    }

    /// <summary>
    /// Round prefabs ordered by round number; each prefab must carry a Round component, which
    /// positonRound and OnLevelLoaded fetch.
    /// </summary>
    public GameObject[] rounds;

    /// <summary>
    /// An onoff of 1 plays the track only when the stored music setting is 1; any other value stops
    /// the track without checking the setting. Boss rounds use their own track, and the other three
    /// types share one. Nothing happens in scenes other than Round and Menu.
    /// </summary>
    public void MusicOnOff(int onoff)
    {
        if (SceneManager.GetActiveScene().name == "Round")
        {
            if (onoff == 1)
            {
                if (Base.dataController().GetMusicState() == 1)
                {
                    if (currentround.typround == RoundType.Standart || currentround.typround == RoundType.Manual || currentround.typround == RoundType.Claw)
                    {
                        Base.getChildObjectByName(gameObject, "music_round").GetComponent<AudioSource>().Play();
                    }

                    if (currentround.typround == RoundType.Boss)
                    {
                        Base.getChildObjectByName(gameObject, "music_round_boss").GetComponent<AudioSource>().Play();
                    }
                }
            }
            else
            {
                if (currentround.typround == RoundType.Standart || currentround.typround == RoundType.Manual || currentround.typround == RoundType.Claw)
                {
                    Base.getChildObjectByName(gameObject, "music_round").GetComponent<AudioSource>().Stop();
                }

                // curRoundobj and currentround refer to the same instance from OnLevelLoaded, so
                // both checks see the same round type.
                if (curRoundobj.GetComponent<Round>().typround == RoundType.Boss)
                {
                    Base.getChildObjectByName(gameObject, "music_round_boss").GetComponent<AudioSource>().Stop();
                }
            }
        }

        if (SceneManager.GetActiveScene().name == "Menu")
        {
            if (onoff == 1)
            {
                if (Base.dataController().GetMusicState() == 1)
                {
                    Base.getChildObjectByName(gameObject, "music_map").GetComponent<AudioSource>().Play();
                }
            }
            else
            {
                Base.getChildObjectByName(gameObject, "music_map").GetComponent<AudioSource>().Stop();
            }
        }
    }

    /// <summary>
    /// When music is enabled, this stops it and records that, so a later MusicResume can restart
    /// it.
    /// </summary>
    public void MusicMute()
    {
        if (Base.dataController().GetMusicState() == 1)
        {
            musicplaying = true;
            MusicOnOff(0);
        }
    }

    /// <summary>
    /// The flag is cleared after resuming, so repeated resume calls without a new mute do nothing.
    /// </summary>
    public void MusicResume()
    {
        if (musicplaying)
        {
            MusicOnOff(1);
            musicplaying = false;
        }
    }

    /// <summary>
    /// Target of the delayed Invoke calls in PhasesController; it passes the request on to
    /// InterfaceController by message.
    /// </summary>
    void OpenLevelDetails()
    {
        Base.sendMessageToObject("InterfaceController", "OpenLevelDetails");
    }
}
