/*
 * Handles the store screen's buttons: a click sound and buying consumables with saved tickets.
 * Each buy handler checks the PlayerPrefs ticket balance against a fixed price, then bumps the
 * static GameManager counter, saves it under its Total key, deducts the price and spawns the
 * onePlus object at the clicked button. When the balance is short it calls OnTicketsTabClick on
 * the MainUIEventMenumanager of the MainCamera-tagged object so the player can buy tickets.
 */
using UnityEngine;
using GameAnalyticsSDK;
using GAResourceFlowType = GameAnalyticsSDK.GA_Resource.GAResourceFlowType;

public class StoreUIEvents : MonoBehaviour {
	//tab ticket panels to activate
	[SerializeField]
	GameObject ticketPanel;
	[SerializeField]
	GameObject onePlus;

	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Plays the clip on this object unless sound is switched off, adding an AudioSource the first
	/// time none exists; each click replaces the previous clip.
	/// </summary>
	public void OnButtonClick(AudioClip clip)
	{
		if (!GameManager.isSoundOFF) {
			AudioSource source=gameObject.GetComponent<AudioSource>();
			if (source == null) source = gameObject.AddComponent<AudioSource>();
			source.clip=clip;
			source.Play ();
		}
	}
	public void OnPlusAutoSignalClick(Transform pos)
	{
		// Tickets defaults to 1 when unsaved. Example: 120 tickets passes the 50 check and leaves
		// 70.
		if (PlayerPrefs.GetInt ("Tickets", 1) >= 50) {
			GameManager.autoSignalCounter++;
			GameAnalytics.NewResourceEvent (GAResourceFlowType.GAResourceFlowTypeSource, "AutoSignal", 1, "IAP", "For 50 Tickets");
			PlayerPrefs.SetInt ("TotalAutoSignals", GameManager.autoSignalCounter);
			int tickets = PlayerPrefs.GetInt ("Tickets", 1);
			tickets -= 50;
			PlayerPrefs.SetInt ("Tickets", tickets);
			// The onePlus copy is created at the button's position and then parented to it, so it
			// follows that button.
			GameObject obj=Instantiate(onePlus, pos.position, Quaternion.identity);
			Time.timeScale=2;
			obj.transform.parent=pos;
		}
		else {
			// Needs a MainCamera-tagged object with a MainUIEventMenumanager, or this line throws.
			GameObject.FindGameObjectWithTag("MainCamera").GetComponent<MainUIEventMenumanager>().OnTicketsTabClick(ticketPanel);
		}
	}
	public void OnBuyNoPedestianClick(Transform pos)
	{
		if (PlayerPrefs.GetInt ("Tickets", 1) >= 150) {
			GameManager.noPedestrianCounter++;
			GameAnalytics.NewResourceEvent (GAResourceFlowType.GAResourceFlowTypeSource, "NoPedestian", 1, "IAP", "For 150 Tickets");
			PlayerPrefs.SetInt ("TotalNoPedestrian", GameManager.noPedestrianCounter);
			int tickets = PlayerPrefs.GetInt ("Tickets", 1);
			tickets -= 150;
			PlayerPrefs.SetInt ("Tickets", tickets);
			GameObject obj=Instantiate(onePlus, pos.position, Quaternion.identity);
			Time.timeScale=2;
			obj.transform.parent=pos;
		}
		else {
			GameObject.FindGameObjectWithTag("MainCamera").GetComponent<MainUIEventMenumanager>().OnTicketsTabClick(ticketPanel);
		}
	}
	public void OnBuyNoTramClick(Transform pos)
	{
		// No-tram costs 80; no-pedestrian above costs 150.
		if (PlayerPrefs.GetInt ("Tickets", 1) >= 80) {
			GameManager.tramCounter++;
			GameAnalytics.NewResourceEvent (GAResourceFlowType.GAResourceFlowTypeSource, "NoTram", 1, "IAP", "For 80 Tickets");
			PlayerPrefs.SetInt ("TotalNoTram", GameManager.tramCounter);
			int tickets = PlayerPrefs.GetInt ("Tickets", 1);
			tickets -= 80;
			PlayerPrefs.SetInt ("Tickets", tickets);
			GameObject obj=Instantiate(onePlus, pos.position, Quaternion.identity);
			Time.timeScale=2;
			obj.transform.parent=pos;
		}
		else {
			GameObject.FindGameObjectWithTag("MainCamera").GetComponent<MainUIEventMenumanager>().OnTicketsTabClick(ticketPanel);
		}
	}
	public void OnBuyFrustrationClick(Transform pos)
	{
		// No-frustration costs 200 tickets; double tickets below cost 100.
		if (PlayerPrefs.GetInt ("Tickets", 1) >= 200) {
			GameManager.frustrationCounter++;
			PlayerPrefs.SetInt ("TotalFrustration", GameManager.frustrationCounter);
			int tickets = PlayerPrefs.GetInt ("Tickets", 1);
			GameAnalytics.NewResourceEvent (GAResourceFlowType.GAResourceFlowTypeSource, "NoFrustration", 1, "IAP", "For 200 Tickets");
			tickets -= 200;
			PlayerPrefs.SetInt ("Tickets", tickets);
			GameObject obj=Instantiate(onePlus, pos.position, Quaternion.identity);
			Time.timeScale=2;
			obj.transform.parent=pos;
		}
		else {
			GameObject.FindGameObjectWithTag("MainCamera").GetComponent<MainUIEventMenumanager>().OnTicketsTabClick(ticketPanel);
		}
	}
	public void OnBuyDoubleTicketClick(Transform pos)
	{
		if (PlayerPrefs.GetInt ("Tickets", 1) >= 100) {
			GameManager.ticketDoubleCounter++;
			PlayerPrefs.SetInt ("TotalDoubleTickets", GameManager.ticketDoubleCounter);
			GameAnalytics.NewResourceEvent (GAResourceFlowType.GAResourceFlowTypeSource, "DoubleTickets", 1, "IAP", "For 100 Tickets");
			int tickets = PlayerPrefs.GetInt ("Tickets", 1);
			tickets -= 100;
			PlayerPrefs.SetInt ("Tickets", tickets);
			GameObject obj=Instantiate(onePlus, pos.position, Quaternion.identity);
			Time.timeScale=2;
			obj.transform.parent=pos;
		}
		else {
			GameObject.FindGameObjectWithTag("MainCamera").GetComponent<MainUIEventMenumanager>().OnTicketsTabClick(ticketPanel);
		}
	}
}
