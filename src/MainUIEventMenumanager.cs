/*
 * Switches menu tabs: a click hides every panel in tabPanels, then shows the given one, even if it
 * is not among them.
 */
using UnityEngine;

public class MainUIEventMenumanager : MonoBehaviour {

    // The ticket pack last asked of the billing service.
    public static bool Is1000;
    public static bool Is2000;
    public static bool Is3000;
    public static bool Is4000;

    [SerializeField]
    private GameObject[] tabPanels;

    public void OnTicketsTabClick(GameObject panel)
    {
        foreach (GameObject obj in tabPanels)
        {
            obj.SetActive(false);
        }
        panel.SetActive(true);
    }
}
