/*
 * Holds one boolean signal state, read and written through IsSignal.
 */
using UnityEngine;

public class Signalbars : MonoBehaviour {

    bool isSignal;

    public bool IsSignal
    {
        get { return isSignal; }
        set { isSignal = value; }
    }
}
