/*
 * Keeps the map's energy counter and refill timer current. Once the first data read sets isInit,
 * each second it shows Base.count_energy and shows a full label at 5 or more. Below 5 it counts
 * down to the next unit from Base.date_energy and asks the data controller to add units for
 * elapsed time. Every add request re-reads the stored state through InitEnergy, which clears
 * isInit until the read returns.
 */
using UnityEngine;
using TMPro;
using System;

public class HudMapEnergy : MonoBehaviour
{
    private TextMeshPro textenergy;
    private TextMeshPro texttimer;
    private DataController datacontroller;

    /// <summary>
    /// Filled by InitCallback; the display itself reads Base.count_energy and Base.date_energy
    /// instead.
    /// </summary>
    public int countEnergy;
    public string dateEnergy;
    private bool isInit;

    void OnEnable()
    {
        InterfaceController.OnEverySecond += new InterfaceController.EverySecond(CheckEnergyState);
    }
    void OnDisable()
    {
        InterfaceController.OnEverySecond -= new InterfaceController.EverySecond(CheckEnergyState);
    }
    void Start()
    {
        datacontroller = GameObject.Find("DataController").GetComponent<DataController>();

        textenergy = GameObject.Find("textEnergy").GetComponent<TextMeshPro>();
        texttimer = GameObject.Find("textTimerEnergy").GetComponent<TextMeshPro>();
        InitEnergy();
    }
    void Update()
    {
        // The plus button opens the refill window only below the cap of 5.
        if (BaseController.touchEventBeganByTag("b_map_plus_lives") && Base.GamePhase == Phases.WaitUser && Base.count_energy<5) 
        { 
            Base.sendMessageToObject("InterfaceController", "OpenEnergyPlus");
        }
    }

    void CheckEnergyState()
    {
        if (isInit)
        {
            textenergy.text = Base.count_energy.ToString();

            if (Base.count_energy >= 5)
            {
                // A label is set only for language states 1 and 2; any other value leaves the
                // previous text.
                if(Base.dataController().GetLanguageState()==1)
                {
                    texttimer.text = "Full";
                }
                if (Base.dataController().GetLanguageState() == 2)
                {
                    texttimer.text = "Полно";
                }
            }
            else
            {
                TimeSpan deltaDate = DateTime.Now - DateTime.Parse(Base.date_energy);

                int th = deltaDate.Days * 24 + deltaDate.Hours;
                int tm = deltaDate.Minutes;
                int ts = deltaDate.Seconds;

                // Elapsed whole minutes; each full 15 minutes earns one unit, e.g. 47 minutes
                // gives 3.
                int te = (deltaDate.Days * 24 * 60) + (deltaDate.Hours * 60) + deltaDate.Minutes;
                int addenergy = te / 15;

                // Countdown within the current 15-minute slot, e.g. after 6m 20s m = 8 and s = 39,
                // shown as 08:39.
                int h = 0 - th;
                int m = 14 - tm;
                int s = 59 - ts;
                

                // The callback runs InitEnergy, which pauses this check until the new values
                // arrive.
                if (addenergy != 0)
                {
                    datacontroller.SetEnergyCount(addenergy, SetEnergyCountCallback);
                }



                string mms;
                if (m < 10) { mms = "0" + m.ToString(); } else { mms = m.ToString(); }
                string sss;
                if (s < 10) { sss = "0" + s.ToString(); } else { sss = s.ToString(); }

                // Once the minutes or hours run past the slot a part goes negative and the last
                // text stays on screen.
                if (h >= 0 & m >= 0 & s >= 0)
                {
                    texttimer.text = mms + ":" + sss;
                }

                // At 14m 59s into the first hour all three parts reach zero and one unit is
                // requested as well.
                if (h == 0 & m == 0 & s == 0)
                {
                    datacontroller.SetEnergyCount(1, SetEnergyCountCallback);

                }

            }

        }

    }

    void InitEnergy()
    {
        isInit = false;
        datacontroller.GetEnergyCount(InitCallback);

    }

    void InitCallback(DataResult sdata)
    {
        countEnergy = sdata.energy_count;
        dateEnergy = sdata.energy_date;
        isInit = true;
    }
    void SetEnergyCountCallback(DataResult sdata)
    {
        InitEnergy();
    }

}
