using UnityEngine;

/// <summary>
/// The clip events of a sliding panel.
/// </summary>
public class PanelAnimationsEvents : MonoBehaviour {

    private GameObject targetToActive;

    public GameObject TargetToActive
    {
        get
        {
            return targetToActive;
        }

        set
        {
            targetToActive = value;
        }
    }

    // End of the opening clip of the pause and tickets panels: game time stands still.
    public void StopTime()
    {
        Time.timeScale = 0;
    }

    // End of the "Go" clip: the panel has slid out and its target comes back.
    public void DisablePanel()
    {
        this.gameObject.SetActive(false);
        targetToActive.SetActive(true);
    }
}
