/*
 * Spawns a random pedestrian model every 20 to 29 seconds at its own position and toggles the
 * pedestrian crossing button. The static counter is shared by all spawners and caps the total at
 * 15. currentObjects counts only this spawner's pedestrians, and GameManager compares it to pick
 * the busiest crossing.
 */
using UnityEngine;
using UnityEngine.UI;

public class HumanCreations : MonoBehaviour {

    float delay;
    public Transform leftTurnPoint;
    public Transform rytTurnpoint;
    public Transform signalBar;
    [SerializeField]
    private int currentObjects;
    [SerializeField]
    private GameObject[] models;
    [SerializeField]
    private Sprite[] signelSprite;
    [SerializeField]
    private Image signelbutton;

    bool isSignal;

    public int CurrentObjects
    {
        get
        {
            return currentObjects;
        }

        set
        {
            currentObjects = value;
        }
    }

    public bool IsSignal
    {
        get
        {
            return isSignal;
        }

        set
        {
            isSignal = value;
        }
    }

    /// <summary>
    /// Shared by every spawner and reset to 0 by each one's Start. GameManager reads it for its
    /// overflow check.
    /// </summary>
    public static int counter;

    // Use this for initialization
    void Start () {
        counter = 0;
    }
	
	// Update is called once per frame
	void Update () {
        // delay starts at 0, so the first pedestrian appears on the first frame.
        if (delay <= 0)
        {
            delay = UnityEngine.Random.Range(20, 30);

            if (counter < 15)
            {
                CreateObject();
            }
        }
        else
        {
            delay -= Time.deltaTime;
        }
        Debug.Log("men = " + counter);
    }

    void CreateObject()
    {

        // Random.Range(0, 3) picks model 0 to 2, so models needs at least three entries.
        GameObject newPedestrain = Instantiate(models[UnityEngine.Random.Range(0, 3)], this.transform.position, this.transform.rotation);
        newPedestrain.GetComponent<HumanWalk>().SetTurningPoints(leftTurnPoint, rytTurnpoint);

        newPedestrain.GetComponent<HumanWalk>().SignalBar = signalBar;
        newPedestrain.GetComponent<HumanWalk>().myparent = this.gameObject;
        newPedestrain.SetActive(true);
        counter++;
        currentObjects++;
    }

    public void OnPedestrainSignalClick(GameObject arg)
    {
        // Toggles the signal. Switching on shows sprite 0 and retags arg "Normal"; switching off
        // shows sprite 1 and leaves the tag unchanged.
        if (!isSignal)
        {
            signelbutton.sprite = signelSprite[0];

            isSignal = true;

            arg.tag = "Normal";

        }
        else
        {
            signelbutton.sprite = signelSprite[1];

            isSignal = false;
        }
    }

    /// <summary>
    /// This overload can only switch the signal on; passing false changes nothing.
    /// </summary>
    public void OnPedestrainSignalClick(bool isAngry)
    {
        if (isAngry)
        {
            signelbutton.sprite = signelSprite[0];

            isSignal = true;
        }
    }
}
