/*
 * Spawns vehicles for one lane at random intervals and measures that lane's frustration from
 * carOnlanes, which CreateObject raises by one per car. Behaviour depends on the object's name. A
 * name containing "Tramgenrator" spawns a tram only when GameManager.delayTram runs out. Names
 * without "Tram" spawn cars, drive the progress bar and percentage text, and become frustrated
 * once counter reaches totalObjectsTocreate. GameManager reads carOnlanes for auto-signals, and
 * each frustration adds to its shared frustrted count.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class GenrateVehicle : MonoBehaviour {
    [SerializeField]
    GameObject frustrationDetector;
    [SerializeField]
    private int layer;
    [SerializeField]
    private AudioClip frustratedClip;
    [SerializeField]
    private AudioClip tramClip;
    [SerializeField]
    private AudioClip truckRunClip;

    [HideInInspector]
    public int counter;
    int truckCounter;
    [SerializeField]
    private Image progressBar;
    [SerializeField]
    private Sprite[] progressBarSprites;
    [SerializeField]
    private Text frusTexts;
    public float delay = 10;
    public GameObject[] prefab;
    public int totalObjectsTocreate;
    public Transform pos;
    public Transform rytTurnpoint;
    public Transform leftTurnPoint;
    public Light blinkLight;
    [HideInInspector]
    public int carOnlanes;
    bool isFrustrated = false;
    float deltaFMValue;
    int fMValue;
    bool isCreatetram;
    public int TruckCounter
    {
        get
        {
            return truckCounter;
        }

        set
        {
            truckCounter = value;
        }
    }
    public int FMValue
    {
        get
        {
            return fMValue;
        }

        set
        {
            fMValue = value;
        }
    }

    // Use this for initialization
    void Start()
    {
        // 100 / 6 is about 16.67. It is truncated to 16 when used as the frustration step per
        // extra car.
        deltaFMValue = (100.0f / 6.0f);
    }

    // Update is called once per frame
    void Update()
    {

        if (!this.name.Contains("Tramgenrator"))
        {
            try
            {
                frustrationDetector.SetActive(isFrustrated);
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
                Debug.Log("name = " + this.name);
            }
            
        }
        if (!this.name.Contains("Tram"))
        {
            if (carOnlanes > 0)
            {
                // While the frustration power-up is active, the lane shows 0 percent and its value
                // is held at zero.
                if (GameManager.isFrustaration)
                {
                    progressBar.sprite = progressBarSprites[0];
                    frusTexts.text = "0%";
                    fMValue = 0;
                }
                else
                {
                    if (carOnlanes > 1)
                    {
                        // Frustration is 16 per car beyond the first, plus one per car beyond the
                        // third. So 3 cars give 32, 5 give 64 + 2 = 66, and 7 give 96 + 4 = 100.
                        // The text shows the previous frame's value, and anything above 100 is
                        // clamped on a later frame.
                        if (fMValue <= 100)
                        {
                            frusTexts.text = fMValue.ToString() + "%";
                            if (carOnlanes > 3)
                            {
                                fMValue = ((int)(deltaFMValue) * (carOnlanes - 1)) + (carOnlanes - 3);
                            }
                            else
                            {
                                fMValue = ((int)(deltaFMValue) * (carOnlanes - 1));
                            }

                        }
                        else if (fMValue > 100)
                        {
                            fMValue = 100;
                        }
                    }
                    else
                    {
                        frusTexts.text = "0%";
                        fMValue = 0;
                    }

                    if (carOnlanes < totalObjectsTocreate)
                    {
                        if (!GameManager.isSoundOFF)
                        {
                            try
                            {
                                AudioSource source = this.gameObject.GetComponent<AudioSource>();
                                source.Stop();
                            }
                            catch (Exception ex)
                            {
                                Debug.Log(ex.Message);
                            }
                        }

                    }
                    // Bar sprites 0 to 6 cover 1 to 7 cars. With 8 or more, the last sprite set
                    // stays.
                    if (carOnlanes < 8)
                    {
                        progressBar.sprite = progressBarSprites[carOnlanes - 1];
                    }
                }
                
            }
        }

        // The spawn timer runs at two-thirds speed. Each time it expires, a car lane re-rolls it
        // to 4 to 9 and then either spawns a car or, once counter has reached
        // totalObjectsTocreate, turns frustrated.
        if (delay <= 0 && !GameManager.isGameOver)
        {
            if (!this.name.Contains("Tram"))
            {
                delay = UnityEngine.Random.Range(4, 10);
                if (counter < totalObjectsTocreate)
                {

                    CreateObject();
                    this.tag = "Untagged";
                    isFrustrated = false;
                }
                else
                {
                    StartCoroutine(BlinkLight());
                    // isFrustrated makes frustrted rise once per frustrated spell. A successful
                    // spawn clears it.
                    if (!isFrustrated)
                    {
                        GameManager.frustrted++;
                        
                    }
                    isFrustrated = true;
                    if (carOnlanes >= totalObjectsTocreate && !GameManager.isSoundOFF)
                    {
                        AudioSource source = this.gameObject.GetComponent<AudioSource>();
                        source.clip = frustratedClip;
                        source.volume = 0.1f;

                        source.Play();
                    }
                }


            }

        }
        else if (!GameManager.isGameOver)
        {
            delay -= (Time.deltaTime / 1.5f);

        }

        // For the tram generator: once delayTram reaches zero, it drops by one per frame and is
        // re-rolled to 40 to 49 at -2 or below. isCreatetram lets only one tram spawn per expiry
        // and is cleared once the countdown is positive again.
        if (this.name.Contains("Tramgenrator") && !GameManager.isTram && !GameManager.isAutoSignal)
        {
            if (GameManager.delayTram <= 0)
            {
                GameManager.delayTram--;
                if (GameManager.delayTram <= -2)
                {
                    GameManager.delayTram = UnityEngine.Random.Range(40, 50);
                }
                if (!isCreatetram)
                {
                    if (!GameManager.isSoundOFF)
                    {
                        AudioSource source = this.gameObject.GetComponent<AudioSource>();
                        if (source == null) source = this.gameObject.AddComponent<AudioSource>();
                        source.clip = tramClip;
                        source.volume = 0.3f;
                        source.Play();
                    }
                    if (carOnlanes < 7)
                    {
                        CreateObject();
                    }
                    isCreatetram = true;
                }

            }
            else
            {
                isCreatetram = false;
            }

        }
    }

    void CreateObject()
    {
        GameObject newVehicle;
        if (this.name.Contains("Tramgenrator"))
        {
            newVehicle = Instantiate(prefab[0], pos.position, this.transform.rotation);
            newVehicle.SetActive(true);
        }
        else
        {
            if (carOnlanes < totalObjectsTocreate)
            {
                // Random.Range with ints excludes maxlimit, so prefabs 1 to 5 are used normally,
                // and only 1 to 2 once this lane has sent a truck or bus. Prefab 0 is the tram's.
                // truckCounter returns to zero only when counter is zero or less.
                int maxlimit = 6;
                if (truckCounter >= 1)
                {
                    maxlimit = 3;
                }
                
                if (counter <= 0)
                {
                    truckCounter = 0;
                }
                int indexofPrefab = UnityEngine.Random.Range(1, maxlimit);

                newVehicle = Instantiate(prefab[indexofPrefab], pos.position, this.transform.rotation);
                newVehicle.GetComponent<vehicleMovements>().myparent = this.gameObject;
                counter++;
                carOnlanes++;
                newVehicle.GetComponent<vehicleMovements>().SetTurningPoints(leftTurnPoint, rytTurnpoint);
                newVehicle.SetActive(true);
                newVehicle.layer = layer;
                // The vehicle and its direct children go on this lane's layer. Its LayerMask is
                // the single bit for that layer, so layer 9 gives 512.
                newVehicle.GetComponent<vehicleMovements>().LayerMask = 1 << layer;
                foreach (Transform child in newVehicle.transform)
                {
                    child.gameObject.layer = layer;
                }
                if (newVehicle.name.Contains("Truck") || newVehicle.name.Contains("Bus"))
                {
                    truckCounter++;
                }

                // An ambulance that is the lane's first vehicle gets "faster" added to its name,
                // but only while auto-signal is off and the tram countdown is above 10.
                if (newVehicle.name.Contains("carAmb") && counter == 1 && !GameManager.isAutoSignal && GameManager.delayTram > 10)
                {
                    newVehicle.name = newVehicle.name + "faster";
                }
            }
        }
       
    }
    /// <summary>
    /// Flashes blinkLight white for 0.1 s and back to red. The yield break ends it after one flash,
    /// and each spawn-timer expiry while frustrated starts another flash.
    /// </summary>
    IEnumerator BlinkLight()
    {
        while (isFrustrated)
        {
            yield return new WaitForSeconds(0.2f);
            blinkLight.color = Color.white;
            yield return new WaitForSeconds(0.1f);
            blinkLight.color = Color.red;
            yield break;
        }
        
    }
}
