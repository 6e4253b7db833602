/*
 * Shows one booster slot. It asks the data controller for this booster's stored count and date,
 * then shows either the count or a "used" overlay. When hoursRenew is positive, it also checks
 * every second whether enough hours have passed since the stored date to grant one more. Using or
 * activating a booster changes the stored count through DataController.SetBoosterCount, and each
 * callback re-reads the state through InitBooster, so the display follows the stored values rather
 * than local arithmetic. CheckBoosterState does nothing until a read has returned and set isInit.
 */
using UnityEngine;
using TMPro;
using System;

public class Booster : MonoBehaviour
{
    private DataController datacontroller;
    /// <summary>
    /// Index into the booster_count and booster_date arrays of DataResult; zero makes Start skip
    /// loading entirely.
    /// </summary>
    public int numbooster;
    /// <summary>
    /// Hours after dateBooster until a free booster is granted; zero or less means the per-second
    /// check is never subscribed.
    /// </summary>
    public int hoursRenew;
    public int countBooster;
    /// <summary>
    /// Kept as text and parsed with DateTime.Parse on every check.
    /// </summary>
    public string dateBooster;
    /// <summary>
    /// False while a count request is in flight, so the timer check does not act on an old count or
    /// date.
    /// </summary>
    private bool isInit;

    void OnEnable()
    {
        // Subscribe and unsubscribe are gated by the same condition, so hoursRenew must stay
        // unchanged while the object is enabled for the two to pair up.
        if(hoursRenew>0)
          InterfaceController.OnEverySecond += new InterfaceController.EverySecond(CheckBoosterState);
    }
    void OnDisable()
    {
        if(hoursRenew>0)
           InterfaceController.OnEverySecond -= new InterfaceController.EverySecond(CheckBoosterState);
    }
    void Start()
    {
        // Found by name at Start; the scene needs an object named DataController carrying that
        // component.
        datacontroller = GameObject.Find("DataController").GetComponent<DataController>();

        if (numbooster != 0)
        {
            InitBooster();

        }
    }
    void CheckBoosterState()
    {
        if(isInit)
        {
            if (countBooster < 1)
            {
                // Elapsed time since the stored date; th folds whole days into hours, e.g. 1 day 3
                // hours gives 27.
                TimeSpan deltaDate = DateTime.Now - DateTime.Parse(dateBooster);
                int th = deltaDate.Days * 24 + deltaDate.Hours;
                int tm = deltaDate.Minutes;
                int ts = deltaDate.Seconds;
                if (th >= hoursRenew)
                {
                    datacontroller.SetBoosterCount(numbooster, 1, SetActiveBoosterCallback);
                }
                // Remaining time as h:m:s counted down to the renew moment; with hoursRenew 24 and
                // 23h 59m 59s elapsed, h = 24-1-23 = 0, m = 0, s = 0, so a grant is requested on
                // that second as well.
                int h = hoursRenew - 1 - th;
                int m = 59 - tm;
                int s = 59 - ts;
                // Non-short-circuit & on bools: all three comparisons are evaluated, with the same
                // result as &&.
                if (h == 0 & m == 0 & s == 0)
                {
                    datacontroller.SetBoosterCount(numbooster, 1, SetActiveBoosterCallback);
                }
            }

        }

    }
    void SetCountText(int count)
    {
        // Written only from InitCallback when the count is above zero, so a used booster keeps its
        // last number under the overlay.
        Base.getChildObjectByName(gameObject, "count_text").GetComponent<TextMeshPro>().text = count.ToString();
    }
    public void UseBooster()
    {
        datacontroller.SetBoosterCount(numbooster, -1, SetUseBoosterCallback);
    }
    void SetUseBoosterCallback(DataResult sdata)
    {
        SetUsed();
    }

    public void ActivateBooster()
    {
        datacontroller.SetBoosterCount(numbooster, 1, SetActiveBoosterCallback);
    }
    void SetActiveBoosterCallback(DataResult sdata)
    {
        SetActive();
    }

    /// <summary>
    /// SetActive and SetUsed change the overlay and then re-read the stored state; the Init
    /// variants only change the overlay, since InitCallback calls them and a re-read there would
    /// start another request.
    /// </summary>
    void SetActive()
    {
        Base.getChildObjectByName(gameObject, "back_used").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
        Base.getChildObjectByName(gameObject, "plus_used").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;

        InitBooster();
    }
    void SetActiveInit()
    {
        Base.getChildObjectByName(gameObject, "back_used").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
        Base.getChildObjectByName(gameObject, "plus_used").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;

    }

    void SetUsed()
    {
        Base.getChildObjectByName(gameObject, "back_used").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = true;
        Base.getChildObjectByName(gameObject, "plus_used").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = true;

        InitBooster();
    }
    void SetUsedInit()
    {
        Base.getChildObjectByName(gameObject, "back_used").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = true;
        Base.getChildObjectByName(gameObject, "plus_used").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = true;

    }
    /// <summary>
    /// The used state is read back from whether the back_used renderer is on, not from
    /// countBooster.
    /// </summary>
    public bool IsUsed()
    {
        return Base.getChildObjectByName(gameObject, "back_used").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled;
    }

    void Update()
    {
        // In the Menu scene, tapping a booster that shows as used asks the interface controller to
        // open the matching window, e.g. OpenBooster2 for numbooster 2.
        if (BaseController.touchEventBeganByObject(gameObject))
        {
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Menu")
            {
                if (IsUsed())
                {
                    Base.sendMessageToObject("InterfaceController", "OpenBooster" + numbooster.ToString());
                }
            }
            


        }
    }

    public void InitBooster()
    {
        // Cleared first so CheckBoosterState waits for the new count and date.
        isInit = false;
        Base.dataController().GetBoosterCount(numbooster, InitCallback);
    }
    /// <summary>
    /// A stored count above zero shows the number; zero or less shows the used overlay.
    /// </summary>
    void InitCallback(DataResult sdata)
    {
            countBooster = sdata.booster_count[numbooster];
            dateBooster = sdata.booster_date[numbooster];
            isInit = true;
            if (countBooster > 0)
            {
                SetActiveInit();
                SetCountText(countBooster);
            }
            else
            {
                SetUsedInit();
            }
    }



}
