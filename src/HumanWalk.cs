/*
 * Walks a pedestrian forward at speed units per second each frame, unless the game is over or
 * SetRagDoll has tipped it. While its signal bar lies between 0 and 1 unit ahead, it waits if its
 * point's signal is off or pedestrians are switched off. Within half a unit of its turn point it
 * takes that point's rotation, once, and lowers the shared and per-point counts.
 */
using UnityEngine;

/// <summary>
/// A pedestrian: walks to its crossing, waits before the signal bar while its point's signal is off,
/// crosses, turns at its turn point and leaves.
/// </summary>
public class HumanWalk : MonoBehaviour {
    [SerializeField]
    private float speed = 2f;
    [HideInInspector]
    public GameObject myparent;
    private Transform signalBar;
    private Transform turnPoint;
    bool isTurned;
    bool isRagDoll;

    public Transform SignalBar
    {
        get
        {
            return signalBar;
        }

        set
        {
            signalBar = value;
        }
    }

    public void SetTurningPoints(Transform left, Transform ryt)
    {
        // Integer Range excludes 2, so each turn point is picked half the time.
        turnPoint = UnityEngine.Random.Range(0, 2) == 0 ? left : ryt;
    }

    void Update()
    {
        if (isRagDoll || GameManager.isGameOver)
        {
            return;
        }
        HumanCreations creations = myparent.GetComponent<HumanCreations>();
        // Measured along its facing, a bar already passed gives a negative value, so the
        // pedestrian never stops again.
        float toSignal = Vector3.Dot(signalBar.position - this.transform.position, this.transform.TransformDirection(Vector3.forward));
        if (toSignal > 0 && toSignal < 1 && (!creations.IsSignal || GameManager.isNoPedestrian))
        {
            return;
        }
        this.transform.Translate(Vector3.forward * Time.deltaTime * speed);
        if (!isTurned && Vector3.Distance(turnPoint.position, this.transform.position) < 0.5f)
        {
            this.transform.rotation = turnPoint.rotation;
            isTurned = true;
            HumanCreations.counter--;
            creations.CurrentObjects--;
        }
    }

    public void SetRagDoll()
    {
        isRagDoll = true;
        this.transform.rotation = this.transform.rotation * Quaternion.Euler(90, 0, 0);
    }
}
