/*
 * Runs one timed traffic round. Each frame, Update checks for too many pedestrians, restores the
 * signal barriers, manages the auto-signal power-up, counts down to the next tram, refreshes the
 * HUD text and, once isGameOver is set, scores the round once. Round state lives in public static
 * fields so the vehicle and pedestrian scripts can read and change it, and Start resets them
 * because statics survive scene reloads. The four direction handlers share the signal field and
 * the per-direction flags with SetSingalOn, SetSingalOff and SmoothSingnalSwitch. Auto-signal mode
 * drives those same handlers from lane counts read off the car generators.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {

    public static bool isGameOver;
    public static int score = 0;
    public static int vehiclesPass = 0;
    public static int frustrted = 0;
    public static int triumphTimer;
    public static bool isTram;
    public static bool isTicketDouble;
    public static bool isFrustaration;
    public static bool isAutoSignal;
    public static bool isNoPedestrian;
    public static bool isSoundOFF;
    public static bool isPause;
    public static int tramCounter;
    public static int ticketDoubleCounter;
    public static int noPedestrianCounter;
    public static int autoSignalCounter;
    public static int frustrationCounter;
    public static float delayTram;
    /// <summary>
    /// Holds the direction toggled most recently. Each click handler sets it before calling
    /// SetSingalOn or SetSingalOff, which branch on it, and switching a direction off resets it to
    /// no.
    /// </summary>
    enum Signal {up,down,ryt,left,no}
[SerializeField]
    private GameObject[] agerySmils;
    [SerializeField]
    private GameObject[] pedestrainPoints;
    [SerializeField]
    private GameObject[] signalBarsTriggers;
    public GameObject[] signalBars;
    public Light[] lifgts;
    [SerializeField]
    private float time = 60;
    [SerializeField]
    private GameObject resultPopUp;
    [SerializeField]
    private Sprite[] buttonsimages;
    [SerializeField]
    private Image[] buttons;
    [SerializeField]
    private Text[] resultTexts;
    [SerializeField]
    private TextMesh txtTimerTriumph;
    [SerializeField]
    private TextMesh txtTimeTriumph;
    [SerializeField]
    private TextMesh txtScoreTriumph;
    [SerializeField]
    private Transform warning;
    [SerializeField]
    private Image[] consumeables;
    [SerializeField]
    private Sprite[] consumeableSprites;
    [SerializeField]
    private Text[] consumeAbelsTexts;
    [SerializeField]
    private Text txttotalTickets;
    [SerializeField]
    private AudioClip backgroundClip;
    [SerializeField]
    private AudioClip tramAlarm;
    [SerializeField]
    private int[] pedestrainsvalus = new int[4];

    AudioSource audioSource;
    Signal signal;
    int bonus = 4;
    bool isTimeOver = false;
    bool isGameEnd = false;
    bool isAutoSignalCall;
    bool isAudioPlay;
    /// <summary>
    /// Latch for the pedestrian check in Update. It is set once the total reaches 15 and cleared
    /// only after the total drops below 13, so ManagePedstrian runs once per overflow instead of
    /// every frame.
    /// </summary>
    bool pedstrianOverFlow;

	void Start () {
        isTram = false;
        isNoPedestrian = false;
        isTicketDouble = false;
        isFrustaration = false;
        isAutoSignal = false;
        vehiclesPass = 0;
        // Random.Range with int arguments returns 40 to 49. The countdown runs at half speed, so
        // the first tram arrives after about 80 to 98 seconds.
        delayTram = UnityEngine.Random.Range(40, 50);
        isPause = false;
        this.gameObject.AddComponent<AudioSource>();
        signal = Signal.no;
        isGameOver = false;
        SetConsumeAbles();
        score = 0;
        audioSource = this.gameObject.GetComponent<AudioSource>();
    }

    private void Update()
    {
        if (HumanCreations.counter >= 15 && !pedstrianOverFlow)
        {
            ManagePedstrian();
            Debug.Log("couner = " + HumanCreations.counter);
            pedstrianOverFlow = true;
        }
            else if (HumanCreations.counter < 13)
        {
            pedstrianOverFlow = false;
        }
        SmoothSingnalSwitch();
        GameDuration();

        // The repeat is started once per activation: the first auto pass runs after 1 second, then
        // every 12 seconds. When the flag is cleared, the repeat is cancelled and every signal is
        // forced red.
        if (isAutoSignal && !isAutoSignalCall)
        {
            InvokeRepeating("CalculateAutoSignals", 1, 12);
            isAutoSignalCall = true;
        }else if (!isAutoSignal && isAutoSignalCall)
        {
            isAutoSignalCall = false;
            CancelInvoke("CalculateAutoSignals");
            SetSignalOff();
        }

        // While no tram is active and auto-signal is off, the countdown is shown. Below 10 the
        // alarm loops, started once because isAudioPlay stops it restarting each frame, and the
        // text turns red, shakes and shows the warning.
        if (!isTram && !isAutoSignal)
        {
            triumphTimer = (int)delayTram;
            txtTimerTriumph.text = "Tram Time :" + triumphTimer.ToString();
            if (delayTram < 10)
            {
                if (!isSoundOFF && !isAudioPlay)
                {
                    audioSource.loop = true;
                    audioSource.clip = tramAlarm;
                    audioSource.volume = 0.5f;
                    audioSource.Play();
                    isAudioPlay = true;
                }
                txtTimerTriumph.color = Color.red;
                Vector3 strength = new Vector3(0.003f, 0.003f, 0.0f);
                try
                {
                    iTween.ShakeScale(txtTimerTriumph.gameObject, strength, 0.1f);
                }
                catch (Exception ex)
                {
                    Debug.Log(ex.Message);
                }
                warning.gameObject.SetActive(true);
               
            }
            else
            {
                if (!isSoundOFF)
                {
                    audioSource.Stop();
                }
                isAudioPlay = false;
                txtTimerTriumph.color = Color.yellow;
                warning.gameObject.SetActive(false);
            }
        }
        else
        {
            // While a tram runs or auto-signal is on, the countdown is re-rolled every frame, so
            // it starts again from 40 to 49 once both end.
            delayTram = UnityEngine.Random.Range(40, 50);
            txtTimerTriumph.text = string.Empty;
            audioSource.Stop();
            warning.gameObject.SetActive(false);
        }
       
        

        if(delayTram >0 && !isGameOver && !isTram &&!isAutoSignal)
        {
            // Halving deltaTime makes each displayed tram second last two real seconds. The tram
            // generator handles values at or below zero.
            delayTram -= Time.deltaTime/2;
        }
        txttotalTickets.text = PlayerPrefs.GetInt("Tickets", 1).ToString();
        txtScoreTriumph.text = "Score :" + score.ToString();
        txtTimeTriumph.text = "Time :" + time.ToString();
        // Because GameOver sets isGameEnd, this block runs once: it shows the ad and cancels every
        // pending Invoke, including the auto-signal repeat.
        if (isGameOver && !isGameEnd)
        {
            GameOver();
            HZInterstitialAd.show("default");
            CancelInvoke();
           
        }
    }


    /// <summary>
    /// Finds the spawner holding the most pedestrians and resets the matching angry-smile object.
    /// maxValue is first the highest count and then reused as the index of its first occurrence.
    /// For example, counts {3, 7, 2, 7} give 7, then index 1, so agerySmils[1] is reset.
    /// </summary>
    private void ManagePedstrian()
    {
        int counter = 0;
        foreach (var point in pedestrainPoints)
        {
            pedestrainsvalus[counter] = point.GetComponent<HumanCreations>().CurrentObjects;
            counter++;
            Debug.Log(point.GetComponent<HumanCreations>().CurrentObjects);
        }
        int maxValue = pedestrainsvalus.Max();
        counter = 0;
        foreach (var item in pedestrainsvalus)
        {
            if (maxValue == item)
            {
                maxValue = counter;
                break;
            }
            counter++;
        }
        agerySmils[maxValue].GetComponent<AngerySmile>().RestValues();
    }
   

    /// <summary>
    /// Clears all four direction flags so the next click on any direction takes its switch-on
    /// branch. It then marks every bar as not signalled, turns all lights red and sets all buttons
    /// to sprite 0.
    /// </summary>
    void SetSignalOff()
    {
        isBottom = isLeft = isRight = isUp = false;
        foreach (var item in signalBars)
        {
            item.GetComponent<Signalbars>().IsSignal = false;
        }
        foreach (var item in lifgts)
        {
            item.color = Color.red;
        }
        foreach (var item in buttons)
        {
            item.sprite = buttonsimages[0];
        }
    }

    /// <summary>
    /// The click handlers set signal to a direction just before calling this, so the first branch
    /// runs: the bar is hidden, its trigger shown, the light set green and the button set to sprite
    /// 2. SmoothSingnalSwitch later restores the bar.
    /// </summary>
    void SetSingalOn(int index)
    {
        signalBars[index].GetComponent<Signalbars>().IsSignal = true;
        if (signal != Signal.no)
        {
            signalBars[index].SetActive(false);
            signalBarsTriggers[index].SetActive(true);
            lifgts[index].color = Color.green;
            buttons[index].sprite = buttonsimages[2];
        }
        else
        {
            lifgts[index].color = Color.red;
            buttons[index].sprite = buttonsimages[0];
        }

    }
    /// <summary>
    /// Called after signal is set to no, so it turns the light red and the button to sprite 0. It
    /// leaves the bar and trigger to SmoothSingnalSwitch.
    /// </summary>
    void SetSingalOff(int index)
    {
        if (signal != Signal.no)
        {
            signalBars[index].SetActive(false);
            signalBarsTriggers[index].SetActive(true);
            lifgts[index].color = Color.green;
            buttons[index].sprite = buttonsimages[2];
        }
        else
        {
            lifgts[index].color = Color.red;
            buttons[index].sprite = buttonsimages[0];
        }
    }


    /// <summary>
    /// resultTexts slots are 0 for vehicles passed, 1 for bonus and 2 for tickets earned. Bonus is
    /// written after CalculateScores so it shows the reduced value.
    /// </summary>
    void GameOver()
    {
        resultTexts[0].text = vehiclesPass.ToString();
        CalculateScores();
        resultTexts[1].text = bonus.ToString();
        StartCoroutine(SetGameOverPopupActive());
        isGameEnd = true;
    }
    IEnumerator SetGameOverPopupActive()
    {
        yield return new WaitForSeconds(2.5f);
        resultPopUp.SetActive(true);
    }
    /// <summary>
    /// Bonus starts at 4 and loses one per frustrated lane, with zero as the floor. Example: a
    /// score of 600 with 1 frustrated lane gives bonus 3, score 900 and 45 tickets (5 percent,
    /// truncated), or 90 with double tickets, which is used up here. The earned tickets are added
    /// to the saved total, which defaults to 1.
    /// </summary>
    void CalculateScores()
    {
        bonus -= frustrted;
        bonus = Mathf.Max(0, bonus);
        score += (bonus * 100);
        Debug.Log("score = " + score);
        int tickets = (int)(score * 0.05f);
        if (isTicketDouble)
        {
            tickets = tickets * 2;
            isTicketDouble = false;
        }
        resultTexts[2].text = tickets.ToString();
        tickets += PlayerPrefs.GetInt("Tickets",1);
        txttotalTickets.text = tickets.ToString();
        PlayerPrefs.SetInt("Tickets", tickets);
    }


    /// <summary>
    /// Counts the round time down in real seconds and latches isTimeOver at zero.
    /// </summary>
    void GameDuration()
    {
        if (!isTimeOver)
        {
            if (time <= 0)
            {
                isTimeOver = true;
            }
            else
            {
                time -= Time.deltaTime;
            }
           
           
        }
    }

    bool isUp = false;
    /// <summary>
    /// Each direction handler toggles its flag. Going on records the direction and calls
    /// SetSingalOn; going off sets signal to no and calls SetSingalOff. The index mapping is up 0,
    /// left 1, right 2 and bottom 3, shared by lifgts, buttons, signalBars and signalBarsTriggers.
    /// </summary>
    public void OnUpSignalClick()
    {
        if (!isUp)
        {
            signal = Signal.up;
            isUp = true;
            lifgts[0].color = Color.yellow;
            buttons[0].sprite = buttonsimages[1];
            SetSingalOn(0);
        }
        else
        {
            isUp = false;
            lifgts[0].color = Color.yellow;
            buttons[0].sprite = buttonsimages[1];
            signal = Signal.no;
            SetSingalOff(0);
        }
    }

    bool isBottom = false;
    public void OnBottomSignalClick()
    {
        if (!isBottom)
        {
            isBottom = true;
            signal = Signal.down;
            lifgts[3].color = Color.yellow;
            buttons[3].sprite = buttonsimages[1];
            SetSingalOn(3);
        }
        else
        {
            isBottom = false;
            lifgts[3].color = Color.yellow;
            buttons[3].sprite = buttonsimages[1];
            signal = Signal.no;
            SetSingalOff(3);
        }
    }
    bool isLeft = false;
    public void OnLeftSignalClick()
    {
        if (!isLeft)
        {
            isLeft = true;
            signal = Signal.left;
            lifgts[1].color = Color.yellow;
            buttons[1].sprite = buttonsimages[1];
            SetSingalOn(1);
        }
        else
        {
            isLeft = false;
            lifgts[1].color = Color.yellow;
            buttons[1].sprite = buttonsimages[1];
            signal = Signal.no;
            SetSingalOff(1);
        }
    }

    bool isRight = false;
    public void OnRightSignalClick()
    {
        if (!isRight)
        {
            isRight = true;
            signal = Signal.ryt;
            lifgts[2].color = Color.yellow;
            buttons[2].sprite = buttonsimages[1];
            SetSingalOn(2);
        }
        else
        {
            isRight = false;
            lifgts[2].color = Color.yellow;
            buttons[2].sprite = buttonsimages[1];
            signal = Signal.no;
            SetSingalOff(2);
        }
    }


    /// <summary>
    /// A bar comes back only when its direction is off and its trigger's MakeSignalSmooth reports
    /// IsTrigger false. While IsTrigger stays true, the trigger stays active and the bar stays
    /// hidden, even after switch-off.
    /// </summary>
    private void SmoothSingnalSwitch()
    { 
        if (!isUp && !signalBarsTriggers[0].GetComponent<MakeSignalSmooth>().IsTrigger)
        {
            signalBars[0].SetActive(true);
            signalBarsTriggers[0].SetActive(false);
        }
        if (!isBottom && !signalBarsTriggers[3].GetComponent<MakeSignalSmooth>().IsTrigger)
        {
            signalBars[3].SetActive(true);
            signalBarsTriggers[3].SetActive(false);
        }
        if (!isLeft && !signalBarsTriggers[1].GetComponent<MakeSignalSmooth>().IsTrigger)
        {
            signalBars[1].SetActive(true);
            signalBarsTriggers[1].SetActive(false);
        }
        if (!isRight && !signalBarsTriggers[2].GetComponent<MakeSignalSmooth>().IsTrigger)
        {
            signalBars[2].SetActive(true);
            signalBarsTriggers[2].SetActive(false);
        }
    }


    /// <summary>
    /// Loads the five power-up counts, defaulting to 0, and shows them. Sprites come in pairs: icon
    /// i gets consumeableSprites[2*i], or the odd sprite 2*i+1 when its count is above zero. For
    /// example, the frustration icon in slot 3 uses sprite 6, or 7 when owned.
    /// </summary>
    public void SetConsumeAbles()
    {
        GC.Collect();
        tramCounter = PlayerPrefs.GetInt("TotalNoTram", 0);
        noPedestrianCounter = PlayerPrefs.GetInt("TotalNoPedestrian", 0);
        autoSignalCounter = PlayerPrefs.GetInt("TotalAutoSignals", 0);
        frustrationCounter = PlayerPrefs.GetInt("TotalFrustration", 0);
        ticketDoubleCounter = PlayerPrefs.GetInt("TotalDoubleTickets", 0);
        consumeAbelsTexts[0].text = tramCounter.ToString();
        consumeAbelsTexts[1].text = noPedestrianCounter.ToString();
        consumeAbelsTexts[2].text = autoSignalCounter.ToString();
        consumeAbelsTexts[3].text = frustrationCounter.ToString();
        consumeAbelsTexts[4].text = ticketDoubleCounter.ToString();

        int spriteIndex = 0;
        foreach (var item in consumeables)
        {
            item.sprite = consumeableSprites[spriteIndex];
            spriteIndex += 2;
        }

        if (frustrationCounter > 0)
        {
            consumeables[3].sprite = consumeableSprites[7];
        }
        if (noPedestrianCounter > 0)
        {
            consumeables[1].sprite = consumeableSprites[3];
        }
        if (ticketDoubleCounter > 0)
        {
            consumeables[4].sprite = consumeableSprites[9];
        }
        if (tramCounter > 0)
        {
            consumeables[0].sprite = consumeableSprites[1];
        }
        if (autoSignalCounter > 0)
        {
            consumeables[2].sprite = consumeableSprites[5];
        }

    }
    [SerializeField]
    private GameObject[] carGenraters;
    [SerializeField]
    private int[] FMvalus;
    /// <summary>
    /// One auto-signal pass: it clears the signals, copies each generator's carOnlanes into FMvalus
    /// and switches on the busiest direction. It then schedules SwitchAutoSignal to turn everything
    /// off 9 seconds later, 3 seconds before the next pass.
    /// </summary>
    void CalculateAutoSignals(){
        SetSignalOff();
        int counter = 0;
        foreach (var generator in carGenraters)
        {
            FMvalus[counter] = generator.GetComponent<GenrateVehicle>().carOnlanes;
            counter++;
        }
        AutoSignalSwitch();
        StartCoroutine("SwitchAutoSignal");

    }
    IEnumerator SwitchAutoSignal()
    {
        yield return new WaitForSeconds(9) ;
        SetSignalOff();
    }


    /// <summary>
    /// On ties, the first busiest generator wins. Generators 0 to 3 map to up, bottom, left and
    /// right. Because SetSignalOff cleared every flag, the chosen handler always switches on.
    /// </summary>
    private void AutoSignalSwitch()
    {
        switch (Array.IndexOf(FMvalus, FMvalus.Max()))
        {
            case 0:
                OnUpSignalClick();
                break;
            case 1:
                OnBottomSignalClick();
                break;
            case 2:
                OnLeftSignalClick();
                break;
            case 3:
                OnRightSignalClick();
                break;
         
        }
    }

}
