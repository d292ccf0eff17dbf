/*
 * Drives one traffic vehicle: each physics step it moves along its own facing while grounded,
 * unblocked and the game is running, may turn toward an assigned left or right turn point, and
 * casts rays ahead to stop behind signals, cars or people. Substrings in the GameObject's name
 * select behaviour: Tram, Bus, Truck, faster and the CarUp/CarDown/CarRyt/CarLeft lane tokens.
 * Start picks speed and direction, SetTurningPoints supplies the turn targets, and the shared
 * signal flag links ray detection to movement. Contact with a car or person sets
 * GameManager.isGameOver and points the camera at the object that was hit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.Utility;

public class vehicleMovements : MonoBehaviour
{
    /// <summary>
    /// Every clip is played through the one AudioSource added in Start, so assigning a new clip
    /// cuts off the previous sound.
    /// </summary>
    [SerializeField]
    private AudioClip truckStopClip, truckRunClip, carCrash, tireSkidClip, ambulanceHornClip;
    /// <summary>
    /// Units per second along local forward; Start overwrites it for every non-Tram vehicle, and
    /// cars ahead or in the same lane can replace it later.
    /// </summary>
    [SerializeField]
    private float speed = 50f;
    /// <summary>
    /// Each point casts a 5-unit ray along its own forward in DetectFrontObjects.
    /// </summary>
    public Transform[] frontDetector;
    /// <summary>
    /// Its GroundDetection component must report isGround before the vehicle moves at all.
    /// </summary>
    public GameObject floorDetector;
    /// <summary>
    /// Scales the Lerp factor in TakeTurn; at 50 with a 0.02 s step the factor is 1, so the vehicle
    /// snaps straight to the turn point's rotation.
    /// </summary>
    public float rotateSpeed = 50f;
    private Transform rytTurnpoint;
    private Transform leftTurnPoint;
    [HideInInspector]
    public GameObject myparent;
    /// <summary>
    /// True while something blocks the way ahead; FixedUpdate skips moving and turning while it is
    /// set.
    /// </summary>
    [SerializeField]
    private bool signal;
    /// <summary>
    /// Written with the name of each object a front ray hits; nothing in this class reads it.
    /// </summary>
    [SerializeField]
    string hitter;

    /// <summary>
    /// Layers that the front rays test, assigned through the LayerMask property.
    /// </summary>
    LayerMask layerMask;
    Direction direction;
    public float Speed
    {
        get
        {
            return speed;
        }

        set
        {
            speed = value;
        }
    }

    public LayerMask LayerMask
    {
        get
        {
            return layerMask;
        }

        set
        {
            layerMask = value;
        }
    }

    /// <summary>
    /// Set once the truck stop clip has played for the current stop.
    /// </summary>
    bool isSoundAttach;
    /// <summary>
    /// Set at the first destructor hit so that score and spawner counter change once per vehicle.
    /// </summary>
    bool isPassed;
    /// <summary>
    /// Member order matters: Start casts Random.Range(0, 3), so 0 is left, 1 is ryt and 2 is
    /// forward, each equally likely.
    /// </summary>
    enum Direction
    {
        left,
        ryt,
        forward
    }

    // Use this for initialization
    void Start()
    {
        this.gameObject.AddComponent<AudioSource>();
        
        if (!this.name.Contains("Tram"))
        {
            // The integer overload of Random.Range excludes its maximum, so speed becomes 7, 8 or
            // 9.
            speed = Random.Range(7, 10);
            direction = (Direction)Random.Range(0, 3);
        }

        // Vehicles named faster get a fixed speed of 9, a blink tween every 0.2 s after 0.5 s, and
        // the horn clip when sound is on.
        if (this.name.Contains("faster"))
        {
            InvokeRepeating("ColorBlinkWhite", 0.5f, 0.2f);
            speed = 9;

            if (!GameManager.isSoundOFF)
            {
                AudioSource audio = this.gameObject.GetComponent<AudioSource>();
                audio.clip = ambulanceHornClip;
                audio.volume = 0.4f;
                audio.Play();
            }
        }

        System.GC.Collect();
    }
    /// <summary>
    /// Movement is gated by ground contact, signal and game state, but detection still runs for
    /// non-Tram vehicles while they are stopped, which is what clears signal again; a Tram never
    /// runs detection, so its signal keeps its Inspector value.
    /// </summary>
    private void FixedUpdate()
    {
        if (floorDetector.GetComponent<GroundDetection>().isGround && !signal && !GameManager.isGameOver)
        {
            MoveForward();

            // Only vehicles that are not Tram, Bus or Truck turn.
            if (!this.name.Contains("Tram") && !this.name.Contains("Bus") && !this.name.Contains("Truck"))
            {
                TakeTurn();
            }
        }

        if (!this.name.Contains("Tram"))
        {
            DetectFrontObjects();
        }
    }

    void MoveForward()
    {
        // Translate works in local space by default, so the vehicle advances along its current
        // facing; inside FixedUpdate Time.deltaTime is the fixed step, e.g. speed 8 over 0.02 s
        // moves 0.16 units.
        this.transform.Translate(Vector3.forward * Time.deltaTime * speed);
    }
    /// <summary>
    /// Rotates only within 7 units of the chosen turn point, and forward vehicles never turn;
    /// SetTurningPoints must have run before a left or right vehicle gets here.
    /// </summary>
    void TakeTurn()
    {
        if (direction == Direction.ryt)
        {
            if (Vector3.Distance(rytTurnpoint.position, this.transform.position) < 7)
            {
                if (this.name.Contains("faster"))
                {
                    // Checking the current clip makes the skid start once per turn instead of
                    // restarting every step.
                    if (!GameManager.isSoundOFF && this.gameObject.GetComponent<AudioSource>().clip != tireSkidClip)
                    {
                        AudioSource audio = this.gameObject.GetComponent<AudioSource>();
                        audio.clip = tireSkidClip;
                        audio.volume = 0.1f;
                        audio.Play();
                    }
                }
                this.transform.rotation = Quaternion.Lerp(this.transform.rotation, rytTurnpoint.rotation, rotateSpeed * Time.deltaTime);
            }
        }
        else if (direction == Direction.left)
        {
            if (Vector3.Distance(leftTurnPoint.position, this.transform.position) < 7)
            {
                this.transform.rotation = Quaternion.Lerp(this.transform.rotation, leftTurnPoint.rotation, rotateSpeed * Time.deltaTime);
                if (this.name.Contains("faster"))
                {
                    if (!GameManager.isSoundOFF && this.gameObject.GetComponent<AudioSource>().clip != tireSkidClip)
                    {
                        AudioSource audio = this.gameObject.GetComponent<AudioSource>();
                        audio.clip = tireSkidClip;
                        audio.volume = 0.1f;
                        audio.Play();
                    }
                }
            }
        }
    }

    /// <summary>
    /// The parameters come left first, then ryt.
    /// </summary>
    public void SetTurningPoints(Transform left, Transform ryt)
    {
        rytTurnpoint = ryt;
        leftTurnPoint = left;

    }


    /// <summary>
    /// A physical hit with a car or person ends the game, and a person's HumanWalk is switched to
    /// ragdoll first; isGameOver then stops every vehicle's movement in FixedUpdate.
    /// </summary>
    private void OnCollisionEnter(Collision obj)
    {
        if (obj.transform.tag.Equals("car") || obj.transform.tag.Equals("man"))
        {
            Debug.Log("cars");
            if (!GameManager.isSoundOFF)
            {

                AudioSource audio = this.gameObject.GetComponent<AudioSource>();
                audio.clip = carCrash;
                audio.volume = 0.8f;
                audio.Play();
            }

            if (obj.transform.tag.Equals("man"))
            {
                obj.gameObject.GetComponent<HumanWalk>().SetRagDoll();
            }

            GameManager.isGameOver = true;

            // Enables SmoothFollow and aims the main camera at the object that was hit.
            GameObject.FindGameObjectWithTag("MainCamera").GetComponent<SmoothFollow>().enabled = true;
            GameObject.FindGameObjectWithTag("MainCamera").GetComponent<SmoothFollow>().target = obj.transform;
        }
    }

    /// <summary>
    /// Lane tokens in the names decide the outcome: a car sharing this vehicle's token takes on
    /// this vehicle's speed instead of crashing, while a car without it ends the game through
    /// TriggerEnter. Tokens are tested in the order CarUp, CarDown, CarRyt, CarLeft, and only this
    /// vehicle's first matching token counts. Every other case also reaches TriggerEnter, which
    /// acts only on objects tagged car.
    /// </summary>
    private void OnTriggerEnter(Collider obj)
    {
        if (this.name.Contains("CarUp") && obj.tag == "car")
        {
            if (!obj.name.Contains("CarUp"))
            {
                TriggerEnter(obj.gameObject);

            }
            else
            {
                obj.GetComponent<vehicleMovements>().Speed = this.speed;
            }
        }
        else if (this.name.Contains("CarDown") && obj.tag == "car")
        {
            if (!obj.name.Contains("CarDown"))
            {
                TriggerEnter(obj.gameObject);

            }
            else
            {
                obj.GetComponent<vehicleMovements>().Speed = this.speed;
            }
        }
        else if (this.name.Contains("CarRyt") && obj.tag == "car")
        {
            if (!obj.name.Contains("CarRyt"))
            {
                TriggerEnter(obj.gameObject);

            }
            else
            {
                obj.GetComponent<vehicleMovements>().Speed = this.speed;
            }
        }
        else if (this.name.Contains("CarLeft") && obj.tag == "car")
        {
            if (!obj.name.Contains("CarLeft"))
            {
                TriggerEnter(obj.gameObject);

            }
            else
            {
                obj.GetComponent<vehicleMovements>().Speed = this.speed;
            }
        }
       
        else
        {
            TriggerEnter(obj.gameObject);

        }
    }

    /// <summary>
    /// The same crash handling as OnCollisionEnter, without the ragdoll step.
    /// </summary>
    void TriggerEnter(GameObject obj)
    {
        if (obj.transform.tag.Equals("car"))
        {
            Debug.Log("cars");
            if (!GameManager.isSoundOFF)
            {

                AudioSource audio = this.gameObject.GetComponent<AudioSource>();
                audio.clip = carCrash;
                audio.volume = 0.8f;
                audio.Play();
            }

            GameManager.isGameOver = true;

            GameObject.FindGameObjectWithTag("MainCamera").GetComponent<SmoothFollow>().enabled = true;
            GameObject.FindGameObjectWithTag("MainCamera").GetComponent<SmoothFollow>().target = obj.transform;
        }
    }

    /// <summary>
    /// Rays are tested in array order: a blocking hit sets signal and returns, while a ray that
    /// hits nothing or an unrelated object sets signal false. Any exception is logged and ends the
    /// scan for that step.
    /// </summary>
    void DetectFrontObjects()
    {
        try
        {
            foreach (Transform point in frontDetector)
            {
                Vector3 rayDirection = point.TransformDirection(Vector3.forward);
                RaycastHit hit;

                if (Physics.Raycast(point.position, rayDirection, out hit, 5, layerMask))
                {
                    hitter = hit.transform.name;

                    // A vehicle is counted once, at the first ray that touches the destructor.
                    if (hit.transform.name.Contains("Distructor"))
                    {
                        if (isPassed)
                        {
                            continue;
                        }
                        isPassed = true;
                        if (!this.name.Contains("Tram"))
                        {
                            // Hands one slot back to the spawner through its counter; myparent
                            // must carry a GenrateVehicle component.
                            myparent.GetComponent<GenrateVehicle>().counter--;
                        }

                        GameManager.score++;
                    }
                    else if (hit.transform.name.Contains("Signal") || hit.transform.tag.Contains("car") || hit.transform.tag.Contains("man"))
                    {
                        // A faster vehicle lifts a signal 10 units up instead of stopping for it.
                        if (this.name.Contains("faster") && hit.transform.name.Contains("Signal"))
                        {
                            Vector3 pos = hit.transform.position;
                            pos.y += 10;
                            hit.transform.position = pos;
                        }
                        else
                        {
                            if (hit.transform.tag.Contains("car"))
                            {
                                // Copies the speed of the car ahead, so the vehicle follows at
                                // that pace once the way clears.
                                speed = hit.transform.gameObject.GetComponent<vehicleMovements>().speed;
                            }

                            if (this.name.Contains("Truck"))
                            {
                                // The stop sound plays once per stop: a clear way ahead
                                // clears isSoundAttach.
                                if (!GameManager.isSoundOFF && !isSoundAttach)
                                {
                                    AudioSource audio = this.gameObject.GetComponent<AudioSource>();
                                    audio.clip = truckStopClip;
                                    audio.volume = 0.5f;
                                    audio.Play();
                                    isSoundAttach = true;
                                }
                            }
                            signal = true;
                            // Returning here keeps signal true, because later rays in the array
                            // are not tested in this step.
                            return;
                        }

                    }
                    else
                    {
                        // A hit on anything else counts as a clear way.
                        signal = false;
                    }
                }
                else
                {
                    if (this.name.Contains("Truck"))
                    {
                        // The run clip starts once the way ahead is clear and plays on while it stays clear.
                        if (!GameManager.isSoundOFF && this.gameObject.GetComponent<AudioSource>().clip != truckRunClip)
                        {
                            AudioSource audio = this.gameObject.GetComponent<AudioSource>();
                            audio.clip = truckRunClip;
                            audio.volume = 0.4f;
                            audio.Play();
                        }
                        isSoundAttach = false;
                    }
                    signal = false;
                }
            }
        }
        catch (System.Exception ex)
        {
            Debug.Log(ex.Message);
        }
    }


    /// <summary>
    /// Starts a looping iTween spring colour tween toward red over 0.3 s; because Start repeats
    /// this every 0.2 s, a fresh tween is launched each time.
    /// </summary>
    void ColorBlinkWhite()
    {
        Hashtable hash = new Hashtable();
        hash.Add("color", Color.red);
        hash.Add("time", 0.3f);
        hash.Add("looptype", "loop");
        hash.Add("easetype", "spring");
        try
        {
            iTween.ColorTo(this.gameObject, hash);
        }
        catch (System.Exception ex)
        {
            Debug.Log(ex.Message);
        }
    }
    /// <summary>
    /// Waits 2.3 s, then reactivates the given object.
    /// </summary>
    IEnumerator SetSignallOffForAmbulance(GameObject signal)
    {
        yield return new WaitForSeconds(2.3f);
        signal.SetActive(true);
    }
}
