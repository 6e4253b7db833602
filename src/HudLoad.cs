/*
 * Runs the loading-screen HUD. It lays out the button group, the load panel and the logo for the
 * current orientation at start, after a level load and on each rotation event. It also animates
 * the play and connect buttons when touched and acts on the pivot name passed to OnClickedEnd.
 * Play reads the score of level 1 and loads Round for a new player or Menu otherwise; connect
 * opens the social network menu.
 */
using UnityEngine;
using TMPro;

public class HudLoad : MonoBehaviour
{
    static DataController.ServDelegate dd;

    void OnEnable()
    {
        InterfaceController.OnRotateSecond += new InterfaceController.RotateActionSecond(SetOrientScreen);


    }
    void OnDisable()
    {
        InterfaceController.OnRotateSecond -= new InterfaceController.RotateActionSecond(SetOrientScreen);
    }

    /// <summary>
    /// Buttons go to the camera-relative point (50, 0) in both orientations and get
    /// Base.GetBoxScale; in landscape the load panel and logo are then shrunk and the panel moved
    /// near the centre, overriding the scale set just before.
    /// </summary>
    void SetOrientScreen()
    {
        if (Base.ScreenOrient() == GameOrient.Landscape)
        {
            Base.getChildObjectByName(gameObject, "Buttons").transform.position = Base.objPositionCam(gameObject, 50, 0);
        }
        else
        {
            Base.getChildObjectByName(gameObject, "Buttons").transform.position = Base.objPositionCam(gameObject, 50, 0);
        }
        Base.getChildObjectByName(gameObject, "Buttons").gameObject.transform.localScale = Base.GetBoxScale();

        Base.getChildObjectByName(gameObject, "LoadScene").transform.localScale = Base.GetBoxScale();

        // The logo is found by name in the whole scene, not under this object.
        GameObject.Find("logo").gameObject.transform.position = Base.objPositionCam(gameObject, 50, 100);

        if (Base.ScreenOrient() == GameOrient.Landscape)
        {
            GameObject loadpivot = Base.getChildObjectByName(gameObject, "LoadScene");
            loadpivot.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            loadpivot.transform.position = new Vector3(0, -0.3f, loadpivot.transform.position.z);

            GameObject.Find("logo").gameObject.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            GameObject.Find("logo").gameObject.transform.position = Base.objPositionCam(gameObject, 50, 100);
        }

    }

    void Start()
    {
        SetOrientScreen();

        checkStateBConnect();

    }
    /// <summary>
    /// Re-running the layout here keeps it right when this object is still present after a scene
    /// load.
    /// </summary>
    void OnLevelWasLoaded()
    {
        SetOrientScreen();

        checkStateBConnect();

    }

    void Update()
    {
        // A touch only moves the button animator to state 1; the action itself is taken in
        // OnClickedEnd, which matches on the pivot names and resets the state to 0.
        if (BaseController.touchEventBeganByObject(Base.getChildObjectByName(gameObject, "Buttons"), "b_play"))
        {
            Base.getChildObjectByName(Base.getChildObjectByName(gameObject, "Buttons"), "b_play_pivot").GetComponentInChildren<Animator>().SetInteger("StateButton", 1);

        }
        if (BaseController.touchEventBeganByObject(Base.getChildObjectByName(gameObject, "Buttons"), "b_connect"))
        {
            Base.getChildObjectByName(Base.getChildObjectByName(gameObject, "Buttons"), "b_connect_pivot").GetComponentInChildren<Animator>().SetInteger("StateButton", 1);

        }
    }

    void checkStateBConnect()
    {
    }

    private void OnClickedEnd(string namebutton)
    {
        if (namebutton == "b_play_pivot")
        {
            // WaitUser is the phase the map HUD scripts require before they react to taps.
            Base.GamePhase = Phases.WaitUser;

            Base.dataController().GetScore(1, sdata=>
            {
                // A score of 0 for level 1 sends the player straight into round 1; any other score
                // goes to the Menu map.
                if (sdata.score == 0)
                {
                    Base.curRound = 1;
                    UnityEngine.SceneManagement.SceneManager.LoadScene("Round");

                }
                else
                {
                    UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
                }
            });

            // The button animation is reset right away, without waiting for the score callback.
            Base.getChildObjectByName(Base.getChildObjectByName(gameObject, "Buttons"), "b_play_pivot").GetComponentInChildren<Animator>().SetInteger("StateButton", 0);
        }

        if (namebutton == "b_connect_pivot")
        {
            Base.sendMessageToObject("InterfaceController", "OpenSocialNetworkMenu");

            Base.getChildObjectByName(Base.getChildObjectByName(gameObject, "Buttons"), "b_connect_pivot").GetComponentInChildren<Animator>().SetInteger("StateButton", 0);

        }

    }



}
