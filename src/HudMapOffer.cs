/*
 * Runs the timed special offer on the menu map. The public InitOffer either resumes a stored
 * active offer or, when the stored offer date is more than three days old, picks a new offer from
 * the player's furthest round, saves it with a fresh date and shows it; otherwise it hides the
 * offer. While the offer is active, each second shows a d:hh:mm:ss countdown to hoursRenew hours
 * after the offer date and hides the offer when time runs out. Tapping the box in the WaitUser
 * phase opens the offer window.
 */
using UnityEngine;
using TMPro;
using System;

public class HudMapOffer : MonoBehaviour
{
    /// <summary>
    /// Set by SetActive and SetDisabled; gates both the per-second countdown and the tap.
    /// </summary>
    public bool active;
    int numOffer;
    string dateOffer;
    /// <summary>
    /// Lifetime of the current offer in hours, looked up from the interface controller by offer
    /// number.
    /// </summary>
    int hoursRenew;
    TextMeshPro textTime;

    void OnEnable()
    {
        InterfaceController.OnEverySecond += new InterfaceController.EverySecond(CheckOfferState);
    }
    void OnDisable()
    {
        InterfaceController.OnEverySecond -= new InterfaceController.EverySecond(CheckOfferState);
    }

    void OnLevelWasLoaded()
    {
        

    }
    void Start()
    {


    }
    public void InitOffer()
    {
        // Works only in the Menu scene; textTime is assigned here and nowhere else, so the
        // countdown needs this call first.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Menu")
        {
            textTime = Base.getChildObjectByName(gameObject, "textTime").GetComponent<TextMeshPro>();


            // A stored active state skips the three-day wait and resumes with the saved number and
            // date.
            if (!Base.dataController().GetStateOffer())
            {
                dateOffer = Base.dataController().GetDataOffer();
                TimeSpan deltaDate = DateTime.Now - DateTime.Parse(dateOffer);
                // Elapsed whole minutes; 3*24*60 = 4320, so a new offer appears only after more
                // than three days since the stored offer date.
                int dm = (deltaDate.Days * 24 * 60) + (deltaDate.Hours * 60) + deltaDate.Minutes;
                if (dm > 3 * 24 * 60)
                {
                    numOffer = GetRandomOffer();
                    Base.dataController().SetNumOffer(numOffer);
                    Base.dataController().SetDataOffer();
                    Base.dataController().SetStateOffer(true);
                    // Re-read after SetDataOffer so the countdown starts from the date actually
                    // stored.
                    dateOffer = Base.dataController().GetDataOffer();
                    hoursRenew = Base.interfaceController().GetOfferHoursRenew(numOffer);

                    SetActive();
                }
                else
                {
                    SetDisabled();
                }
            }
            else
            {
                dateOffer = Base.dataController().GetDataOffer();
                numOffer = Base.dataController().GetNumOffer();
                hoursRenew = Base.interfaceController().GetOfferHoursRenew(numOffer);



                SetActive();
            }
        }



    }

    void Update()
    {
        if (BaseController.touchEventBeganByObject(gameObject, "box_pivot") && Base.GamePhase == Phases.WaitUser && active) 
        { 
            Base.sendMessageToObject("InterfaceController", "OpenOffer");
        }
    }

    public void SetActive()
    {
        Base.getChildObjectByName(gameObject, "time_back").GetComponent<SpriteRenderer>().enabled = true;
        Base.getChildObjectByName(gameObject, "textTime").GetComponent<MeshRenderer>().enabled = true;

        Base.getChildObjectByName(Base.getChildObjectByName(gameObject, "box_pivot_local"), "box").GetComponent<SpriteRenderer>().enabled = true;
        Base.getChildObjectByName(gameObject, "box_pivot_local").GetComponent<Animator>().enabled = true;
        Base.getChildObjectByName(Base.getChildObjectByName(gameObject, "box_pivot_local"), "sale").GetComponent<SpriteRenderer>().enabled = true;
        active = true;
    }

    /// <summary>
    /// Also clears the stored state, so the next InitOffer waits three days counted from the stored
    /// date, which is the day this offer began.
    /// </summary>
    public void SetDisabled()
    {
        active = false;
        Base.dataController().SetStateOffer(false);
        Base.getChildObjectByName(gameObject, "time_back").GetComponent<SpriteRenderer>().enabled = false;
        Base.getChildObjectByName(gameObject, "textTime").GetComponent<MeshRenderer>().enabled = false;

        Base.getChildObjectByName(Base.getChildObjectByName(gameObject, "box_pivot_local"), "box").GetComponent<SpriteRenderer>().enabled = false;
        Base.getChildObjectByName(gameObject, "box_pivot_local").GetComponent<Animator>().enabled = false;
        Base.getChildObjectByName(Base.getChildObjectByName(gameObject, "box_pivot_local"), "sale").GetComponent<SpriteRenderer>().enabled = false;

    }

    void CheckOfferState()
    {
        if(active)
        {
            TimeSpan deltaDate = DateTime.Now - DateTime.Parse(dateOffer);
            int td = deltaDate.Days;
            int th = (deltaDate.Days*24)+ deltaDate.Hours;
            int tm = deltaDate.Minutes;
            int ts = deltaDate.Seconds;
            int dm = (deltaDate.Days * 24 * 60) + (deltaDate.Hours * 60) + deltaDate.Minutes;
            // Past hoursRenew*60 elapsed minutes the offer ends; the countdown below is still
            // computed this tick.
            if (dm > hoursRenew * 60)
            {
                SetDisabled();
            }

            // Splits the remaining time into days and leftover hours; with hoursRenew 48 and 5h
            // 10m 20s elapsed: d = 2-1-0 = 1, h = 48-1-5-24 = 18, m = 49, s = 39, shown as
            // 1d:18:49:39.
            int d = (hoursRenew/24) - 1 - td;
            int h = hoursRenew - 1 -th -d*24;
            int m = 59 - tm;
            int s = 59 - ts;


            string hhs;
            if (h < 10) { hhs = "0" + h.ToString(); } else { hhs = h.ToString(); }
            string mms;
            if (m < 10) { mms = "0" + m.ToString(); } else { mms = m.ToString(); }
            string sss;
            if (s < 10) { sss = "0" + s.ToString(); } else { sss = s.ToString(); }

            // A negative part leaves the previous text on screen.
            if (d >= 0 & h >= 0 & m >= 0 & s >= 0)
            {
                textTime.text = d.ToString()+"d:" + hhs + ":" + mms + ":" + sss;
            }

            // All four parts reaching exactly zero also ends the offer.
            if (d == 0 & h == 0 & m == 0 & s == 0)
            {
                SetDisabled();
            }

        }
    }

    /// <summary>
    /// Offer number from the highest round reached: below 13 gives 1, 13 to 15 gives 2, 16 to 20
    /// gives 3, 21 to 23 gives 4, 24 gives 5, 25 to 38 gives 6 and 39 to 44 gives 7. From 45 on it
    /// is random from 1 to 7, since integer Random.Range excludes the upper bound 8.
    /// </summary>
    int GetRandomOffer()
    {
        int randomoffer = 0;
        int maxRound= Base.map().GetMaxRound();
        if (maxRound < 13)
        {
            randomoffer = 1;
        }
        if (maxRound >= 13 && maxRound < 16)
        {
            randomoffer = 2;
        }
        if (maxRound >= 16 && maxRound < 21)
        {
            randomoffer = 3;
        }
        if (maxRound >= 21 && maxRound < 24)
        {
            randomoffer = 4;
        }
        if (maxRound >= 24 && maxRound < 25)
        {
            randomoffer = 5;
        }
        if (maxRound >= 25 && maxRound < 39)
        {
            randomoffer = 6;
        }
        if (maxRound >= 39 && maxRound< 45)
        {
            randomoffer = 7;
        }
        if (maxRound >= 45)
        {
            randomoffer = UnityEngine.Random.Range(1, 8);
        }

        return randomoffer;
    }

}
