/*
 * Shows a rewarded-video coin button on the map up to four times per daily window. The data
 * controller stores the count of watched videos and the start date of the window; once more than
 * 24 hours have passed since that date, -4 is applied to the count and the date is renewed. The
 * button shows while fewer than four videos were watched and a rewarded video is loaded. A tap in
 * the WaitUser phase asks the interface controller to open the video window.
 */
using UnityEngine;
using System.Collections;
using System;
using TMPro;

public class HudMapVideoCoins : MonoBehaviour
{
    bool active;
    string dateVideo;

    int count_video;
    public GameObject coinsprefab;

    void OnEnable()
    {
    }
    void OnDisable()
    {
    }
    void OnLevelWasLoaded()
    {


    }
    void Start()
    {
        // Hidden first so nothing shows before the checks below decide.
        SetDisabled();
        CheckStateVideoCoins();
    }

    void CheckStateVideoCoins()
    {
        dateVideo = Base.dataController().GetDataVideCoins();
        TimeSpan deltaDate = DateTime.Now - DateTime.Parse(dateVideo);
        int dm = (deltaDate.Days * 24 * 60) + (deltaDate.Hours * 60) + deltaDate.Minutes;
        // 24*60 = 1440 minutes; -4 is passed the same way OnVideoFinish passes 1 for one watched
        // video.
        if (dm > 24 * 60)
        {
            Base.dataController().SetCountVideoCoins(-4);
            Base.dataController().SetDataVideoCoins();

        }

        count_video = Base.dataController().GetCountVideoCoins();
        if (count_video < 4)
        {
            SetActive();
        }
        else
        {
            SetDisabled();
        }

        // Checked last so a missing video hides the button even under the limit.
        if (!Base.adsController().isRewardedVideoLoaded())
        {
            SetDisabled();
        }

    }

    public void SetDisabled()
    {
        active = false;
        Base.getChildObjectByName(gameObject, "box_pivot").SetActive(false);

    }
    public void SetActive()
    {
        active = true;
        Base.getChildObjectByName(gameObject, "box_pivot").SetActive(true);
    }

    /// <summary>
    /// Counts one view and, on reaching four, restarts the window from now; it then rechecks the
    /// button and opens the earned-coins menu showing 5 coins.
    /// </summary>
    void OnVideoFinish()
    {
        Base.dataController().SetCountVideoCoins(1);
        if (Base.dataController().GetCountVideoCoins() >= 4)
        {
            Base.dataController().SetDataVideoCoins();
        }
        CheckStateVideoCoins();

        GameObject w = Base.interfaceController().OpenMenu(Base.interfaceController().earnedCoinsMenu);
        w.GetComponent<MenuEarnedCoins>().SetCoins(5);

    }
    void Update()
    {
        if (BaseController.touchEventBeganByObject(gameObject, "box_pivot")  && Base.GamePhase == Phases.WaitUser && active) 
        { 
            Base.sendMessageToObject("InterfaceController", "OpenVideoCoins");

        }
    }

    /// <summary>
    /// Coroutine that spawns five coin prefabs at the camera's x and y with z -6, one every 0.1
    /// seconds.
    /// </summary>
    IEnumerator CoinsRun()
    {
        for (int i=0;i<5; i++)
        {
            GameObject coins = Instantiate(coinsprefab, new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, -6f), transform.rotation) as GameObject;
            yield return new WaitForSeconds(0.1f);
        }


    }

}
