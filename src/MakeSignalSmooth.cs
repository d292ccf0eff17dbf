using UnityEngine;

/// <summary>
/// Sits on a lane's signal trigger, just past the signal bar. A vehicle leaving it has passed the signal.
/// </summary>
public class MakeSignalSmooth : MonoBehaviour {

    int vehiclesInside;

    public bool IsTrigger
    {
        get
        {
            return vehiclesInside > 0;
        }
    }

    // Each vehicle is counted once, by its own trigger collider.
    void OnTriggerEnter(Collider obj)
    {
        if (obj.tag == "car" && obj.isTrigger)
        {
            vehiclesInside++;
        }
    }

    void OnTriggerExit(Collider obj)
    {
        if (obj.tag == "car" && obj.isTrigger)
        {
            vehiclesInside--;
            GameManager.vehiclesPass++;
            obj.GetComponent<vehicleMovements>().myparent.GetComponent<GenrateVehicle>().carOnlanes--;
        }
    }
}
