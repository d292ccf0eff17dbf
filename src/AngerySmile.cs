using UnityEngine;

/// <summary>
/// The smile over one pedestrian point. When too many pedestrians wait, its pedestrians cross whatever the traffic.
/// </summary>
public class AngerySmile : MonoBehaviour {
    [SerializeField]
    private HumanCreations humanCreations;

    public void RestValues()
    {
        humanCreations.OnPedestrainSignalClick(true);
    }
}
