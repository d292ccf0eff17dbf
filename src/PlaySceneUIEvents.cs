/*
 * Runs the in-play UI: pause, resume, home and replay buttons, the slide-out consumables panel and
 * its tabs, buying consumables with saved tickets, using them as timed effects, and starting
 * ticket-pack purchases. The ticket balance and owned counts live in PlayerPrefs and are mirrored
 * in static GameManager counters, and GameManager.SetConsumeAbles is called after each purchase or
 * use to refresh them. Using an effect sets a GameManager flag, shows a badge and starts an
 * InvokeRepeating countdown, whose private timer method clears the flag and badge at zero. Update
 * writes the remaining countdown values to the labels every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using GameAnalyticsSDK;
using GAResourceFlowType = GameAnalyticsSDK.GA_Resource.GAResourceFlowType;

public class PlaySceneUIEvents : MonoBehaviour
{

	//Panels
	[SerializeField]
	private GameObject tramPanel;
	[SerializeField]
	private GameObject pedestrianPanel;
	[SerializeField]
	private GameObject pausePanel;
	[SerializeField]
	private GameObject pauseButton;
	[SerializeField]
	private GameObject resultPanel;
	[SerializeField]
	private GameObject ticketsPurchasePanel;
	[SerializeField]
	private GameObject consumeAblePanel;

	/// <summary>
	/// True while the arrow-toggled panel is open; OnArrowClick flips it on each click and picks
	/// the Go animator value and the button sprite from it.
	/// </summary>
	private bool isArrow;
	//Arrow Buttons Icon
	[SerializeField]
	private Sprite go;
	[SerializeField]
	private Sprite back;
	[SerializeField]	
	private Image button;
	//tabs
	[SerializeField]
	private GameObject[] tabPanels;
	[SerializeField]
	private Image ticketButton;
	[SerializeField]
	private Image upgradeButton;
	[SerializeField]
	private Image consumeableTabButton;
	[SerializeField]
	private Sprite[] ticketButtonSprite;
	[SerializeField]
	private Sprite[] upgradeButtonSprite;
	[SerializeField]
	private Sprite[] consumeableButtonSprite;
	//
	[SerializeField]
	private GameObject mainCamera;
	[SerializeField]
	private Text txtSignal;
	[SerializeField]
	private Text txtTram;
	[SerializeField]
	private Text txtpedstrain;
	[SerializeField]
	private Text txtFrustration;
	[SerializeField]
	private Text txtDoubleTicket;
	
	//
	[SerializeField]
	private GameObject imgSignal;
	[SerializeField]
	private GameObject imgTram;
	[SerializeField]
	private GameObject imgpedstrain;
	[SerializeField]
	private GameObject imgFrustration;
	[SerializeField]
	private GameObject imgDoubleticket;
	//timer vars
	private int fTimer;
	private int tTimer;
	private int pTimer;
	private int sTimer;
	
	/// <summary>
	/// Runs every frame, so the labels track the countdowns even when no effect is active; while
	/// double tickets are off the badge is hidden, and while on only its text is set.
	/// </summary>
	void Update()
	{
		txtSignal.text = sTimer.ToString();
		txtTram.text =tTimer.ToString();
		txtFrustration.text = fTimer.ToString();
		txtpedstrain.text = pTimer.ToString();
		
		if(GameManager.isTicketDouble)
		{
			txtDoubleTicket.text = "2x";
		}
		else
		{
			imgDoubleticket.SetActive(false);
		}
	}
	


	/// <summary>
	/// Plays the given panel's Go animation, hands it the consumables panel as TargetToActive and
	/// shows the pause button again, with the game at a timeScale of 2.
	/// </summary>
	public void OnCrossClick(GameObject panel)
	{
		Time.timeScale = 2;
		Animator animator=panel.GetComponent<Animator> ();
		animator.SetBool ("Go",true);
		PanelAnimationsEvents animationEvents=panel.GetComponent<PanelAnimationsEvents>();
		animationEvents.TargetToActive=consumeAblePanel;
		pauseButton.SetActive(true);
	}

	public void OnPauseClick()
	{
		// Pauses every AudioSource found on active objects so sound stops behind the pause panel;
		// OnResumeClick looks them up again to unpause them. Time.timeScale is left unchanged
		// here.
		AudioSource[] audioSources = FindObjectsOfType<AudioSource>();
		foreach(AudioSource source in audioSources)
			source.Pause();
		
		GameManager.isPause = true;
			pauseButton.SetActive(false);
		pausePanel.SetActive(true);
	}



	/// <summary>
	/// Unpauses audio, clears GameManager.isPause, sets timeScale to 2 and animates the pause panel
	/// out with the pause button as its TargetToActive.
	/// </summary>
	public void OnResumeClick(GameObject panel)
	{


		GC.Collect ();
		AudioSource[] audioSources = FindObjectsOfType<AudioSource>();
		foreach(AudioSource source in audioSources)
			source.UnPause();
		Time.timeScale = 2;
		GameManager.isPause = false;
		Animator animator=panel.GetComponent<Animator> ();
		animator.SetBool ("Go",true);
		PanelAnimationsEvents animationEvents=panel.GetComponent<PanelAnimationsEvents>();
		animationEvents.TargetToActive=pauseButton;
	}



	public void OnHomeClick()
	{
		// Sets timeScale before the scene change so the fade does not run at a paused or other
		// scale left by this screen.
		Time.timeScale = 2;
		AutoFade.LoadLevel("MainMenu",3,1,Color.white);
	}

	public void OnReplayClick()
	{
		Time.timeScale = 2;
		// Application.loadedLevel is the build index of the current scene, so this reloads the
		// level being played.
		AutoFade.LoadLevel(Application.loadedLevel,1,1,Color.white);

	}

	public void OnArrowClick(GameObject panel)
	{
		// Refreshes the consumable counts before toggling; any exception is caught and ignored,
		// for example when no MainCamera-tagged object has a GameManager, so the panel still
		// toggles.
		try{
			GameObject.FindGameObjectWithTag("MainCamera").GetComponent<GameManager>().SetConsumeAbles ();
		}
		catch(Exception)
		{
			
		}
		if (!isArrow) {
			Animator animator = panel.GetComponent<Animator> ();
			animator.SetBool ("Go", true);
			isArrow = true;
			button.sprite=go;
		} else {
			Animator animator = panel.GetComponent<Animator> ();
			animator.SetBool ("Go", false);
			isArrow=false;
			button.sprite=back;
		}
	}

	/// <summary>
	/// Every OnPlus handler follows one pattern: if the saved ticket balance covers the price, bump
	/// the GameManager counter, save it under its Total key, deduct the price and refresh;
	/// otherwise open the ticket purchase panel and hide the pause button and consumables panel.
	/// </summary>
	public void OnPlusNoPedestianClick()
	{
		GC.Collect ();
		// Tickets defaults to 1 when nothing is saved, so a new player fails this check. Example:
		// with 170 tickets, 170 >= 150 passes and 20 are saved back.
		if (PlayerPrefs.GetInt ("Tickets", 1) >= 150) {
			GameAnalytics.NewResourceEvent (GAResourceFlowType.GAResourceFlowTypeSource, "NoPedestian", 1, "IAP", "For 150 Tickets");
			GameManager.noPedestrianCounter++;
			PlayerPrefs.SetInt ("TotalNoPedestrian", GameManager.noPedestrianCounter);
			int tickets = PlayerPrefs.GetInt ("Tickets", 1);
			tickets -= 150;
			PlayerPrefs.SetInt ("Tickets", tickets);
			mainCamera.GetComponent<GameManager> ().SetConsumeAbles ();
		} else {
			ticketsPurchasePanel.SetActive (true);
			pauseButton.SetActive (false);
			consumeAblePanel.SetActive (false);
		}
	}
	/// <summary>
	/// Auto-signal costs 50 tickets and is saved under TotalAutoSignals.
	/// </summary>
	public void OnPlusAutoSignalClick()
	{
		GC.Collect ();
		if (PlayerPrefs.GetInt ("Tickets", 1) >= 50) {
			GameManager.autoSignalCounter++;
			GameAnalytics.NewResourceEvent (GAResourceFlowType.GAResourceFlowTypeSource, "AutoSignal", 1, "IAP", "For 50 Tickets");
			PlayerPrefs.SetInt ("TotalAutoSignals", GameManager.autoSignalCounter);
			int tickets = PlayerPrefs.GetInt ("Tickets", 1);
			tickets -= 50;
			PlayerPrefs.SetInt ("Tickets", tickets);
			mainCamera.GetComponent<GameManager> ().SetConsumeAbles ();
		} else {
			ticketsPurchasePanel.SetActive (true);
			pauseButton.SetActive (false);
			consumeAblePanel.SetActive (false);
		}
	}
	/// <summary>
	/// No-frustration costs 200 tickets and is saved under TotalFrustration.
	/// </summary>
	public void OnPlusFrustrationClick()
	{
		GC.Collect ();
		if (PlayerPrefs.GetInt ("Tickets", 1) >= 200) {
			GameManager.frustrationCounter++;
			GameAnalytics.NewResourceEvent (GAResourceFlowType.GAResourceFlowTypeSource, "NoFrustration", 1, "IAP", "For 200 Tickets");
			PlayerPrefs.SetInt ("TotalFrustration", GameManager.frustrationCounter);
			int tickets = PlayerPrefs.GetInt ("Tickets", 1);
			tickets -= 200;
			PlayerPrefs.SetInt ("Tickets", tickets);
			mainCamera.GetComponent<GameManager> ().SetConsumeAbles ();
		} else {
			ticketsPurchasePanel.SetActive (true);
			pauseButton.SetActive (false);
			consumeAblePanel.SetActive (false);
		}

	}
	/// <summary>
	/// Double tickets cost 100 and are saved under TotalDoubleTickets.
	/// </summary>
	public void OnPlusDoubleTicketClick()
	{
		GC.Collect ();
		if (PlayerPrefs.GetInt ("Tickets", 1) >= 100) {
			GameManager.ticketDoubleCounter++;
			GameAnalytics.NewResourceEvent (GAResourceFlowType.GAResourceFlowTypeSource, "DoubleTicket", 1, "IAP", "For 100 Tickets");
			PlayerPrefs.SetInt ("TotalDoubleTickets", GameManager.ticketDoubleCounter);
			int tickets = PlayerPrefs.GetInt ("Tickets", 1);
			tickets -= 100;
			PlayerPrefs.SetInt ("Tickets", tickets);
			mainCamera.GetComponent<GameManager> ().SetConsumeAbles ();
		} else {
			ticketsPurchasePanel.SetActive (true);
			pauseButton.SetActive (false);
			consumeAblePanel.SetActive (false);
		}
	}
	/// <summary>
	/// No-tram costs 80 tickets and is saved under TotalNoTram.
	/// </summary>
	public void OnPlusNoTramDoubleTicketClick()
	{
		if (PlayerPrefs.GetInt ("Tickets", 1) >= 80) {
			GameManager.tramCounter++;
			GameAnalytics.NewResourceEvent (GAResourceFlowType.GAResourceFlowTypeSource, "NoTram", 1, "IAP", "For 80 Tickets");
			PlayerPrefs.SetInt ("TotalNoTram", GameManager.tramCounter);
			int tickets = PlayerPrefs.GetInt ("Tickets", 1);
			tickets -= 80;
			PlayerPrefs.SetInt ("Tickets", tickets);
			mainCamera.GetComponent<GameManager> ().SetConsumeAbles ();
		} else {
			ticketsPurchasePanel.SetActive (true);
			pauseButton.SetActive (false);
			consumeAblePanel.SetActive (false);
		}

	}
	/// <summary>
	/// Each use handler spends one owned item: it decrements the GameManager counter, saves it,
	/// refreshes, shows the effect badge and sets the effect flag; with none owned it opens the
	/// ticket purchase panel instead.
	/// </summary>
	public void OnNoPedestianClick(GameObject obj)
	{
		// Does nothing while the effect is already running, so another click cannot spend a second
		// item or restart the countdown.
		if (!GameManager.isNoPedestrian) {
			// The saved total is checked but the static counter is decremented and saved, so the
			// two must hold the same value for the stored total to stay right.
			if (PlayerPrefs.GetInt ("TotalNoPedestrian", 0) > 0) {
				GameManager.noPedestrianCounter--;
                GameAnalytics.NewResourceEvent(GAResourceFlowType.GAResourceFlowTypeSink, "NoPedestian", 1, "IAP", "For 50 Tickets");
                PlayerPrefs.SetInt ("TotalNoPedestrian", GameManager.noPedestrianCounter);
				mainCamera.GetComponent<GameManager> ().SetConsumeAbles ();
				// Hides the clicked button; when the countdown ends it is pedestrianPanel that
				// gets activated, not obj.
				obj.SetActive (false);
				GameManager.isNoPedestrian = true;
				imgpedstrain.SetActive (true);
				// Ticks every 2 seconds of scaled time; pTimer starts at 29, so 29 ticks, about 58
				// scaled seconds, or 29 real seconds at a timeScale of 2.
				InvokeRepeating ("SetNoPedestirianTimer", 0f, 2f);
				pTimer = 29;
			} else {
				ticketsPurchasePanel.SetActive (true);
				pauseButton.SetActive (false);
				consumeAblePanel.SetActive (false);
			}
		}
	}
	public void OnAutoSignalClick()
	{

		if (!GameManager.isAutoSignal) {
			if (PlayerPrefs.GetInt ("TotalAutoSignals", 0) > 0) {
				GameManager.autoSignalCounter--;
                GameAnalytics.NewResourceEvent(GAResourceFlowType.GAResourceFlowTypeSink, "AutoSignal", 1, "IAP", "For 50 Tickets");
                PlayerPrefs.SetInt ("TotalAutoSignals", GameManager.autoSignalCounter);
				mainCamera.GetComponent<GameManager> ().SetConsumeAbles ();
				GameManager.isAutoSignal = true;
				imgSignal.SetActive (true);
				// Auto-signal gets a longer countdown: sTimer starts at 60, so 60 ticks of 2
				// scaled seconds each.
				InvokeRepeating ("SetAutosignalTimer", 0f, 2f);
				sTimer = 60;
			} else {
				ticketsPurchasePanel.SetActive (true);
				pauseButton.SetActive (false);
				consumeAblePanel.SetActive (false);
			}
		}
	}
	public void OnFrustrationClick()
	{
		if (!GameManager.isFrustaration) {
			if (PlayerPrefs.GetInt ("TotalFrustration", 0) > 0) {
				GameManager.frustrationCounter--;
                GameAnalytics.NewResourceEvent(GAResourceFlowType.GAResourceFlowTypeSink, "NOFrustration", 1, "IAP", "For 50 Tickets");
                PlayerPrefs.SetInt ("TotalFrustration", GameManager.frustrationCounter);
				mainCamera.GetComponent<GameManager> ().SetConsumeAbles ();
				GameManager.isFrustaration = true;
				imgFrustration.SetActive (true);
				InvokeRepeating ("SetFrustrationTimer", 0f, 2f);
				fTimer = 29;
			} else {
				ticketsPurchasePanel.SetActive (true);
				pauseButton.SetActive (false);
				consumeAblePanel.SetActive (false);
			}
		}
	}
	/// <summary>
	/// Double tickets start no countdown; nothing in this class clears GameManager.isTicketDouble
	/// once set.
	/// </summary>
	public void OnDoubleTicketClick()
	{
		if (!GameManager.isTicketDouble) {
			if (PlayerPrefs.GetInt ("TotalDoubleTickets", 0) > 0) {
				GameManager.ticketDoubleCounter--;
                GameAnalytics.NewResourceEvent(GAResourceFlowType.GAResourceFlowTypeSink, "OnDoubleTickets", 1, "IAP", "For 50 Tickets");
                PlayerPrefs.SetInt ("TotalDoubleTickets", GameManager.ticketDoubleCounter);
				mainCamera.GetComponent<GameManager> ().SetConsumeAbles ();
				imgDoubleticket.SetActive (true);
				GameManager.isTicketDouble = true;
			} else {
				ticketsPurchasePanel.SetActive (true);
				pauseButton.SetActive (false);
				consumeAblePanel.SetActive (false);
			}
		}
	}

	public void OnNoTramClick(GameObject obj)
	{
		GC.Collect ();
		if (!GameManager.isTram) {
			if (PlayerPrefs.GetInt ("TotalNoTram", 0) > 0) {
				GameManager.tramCounter--;
                GameAnalytics.NewResourceEvent(GAResourceFlowType.GAResourceFlowTypeSink, "NoTram", 1, "IAP", "For 50 Tickets");
                PlayerPrefs.SetInt ("TotalNoTram", GameManager.tramCounter);
				mainCamera.GetComponent<GameManager> ().SetConsumeAbles ();
				imgTram.SetActive (true);
				// tTimer starts at 29 ticks, the same length as the pedestrian and frustration
				// effects.
				InvokeRepeating ("SetNoTramTimer", 0f, 2f);
				tTimer = 29;
				GameManager.isTram = true;
			} else {
				ticketsPurchasePanel.SetActive (true);
				pauseButton.SetActive (false);
				consumeAblePanel.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Plays the panel's Go animation with the pause button as its TargetToActive, reopens the
	/// consumables panel and sets timeScale to 2.
	/// </summary>
	public void OnConsumeBackClick(GameObject panel)
	{
		Animator animator = panel.GetComponent<Animator> ();
		animator.SetBool ("Go", true);
		PanelAnimationsEvents animationEvents = panel.GetComponent<PanelAnimationsEvents> ();
		animationEvents.TargetToActive=pauseButton;
		consumeAblePanel.SetActive (true);
		Time.timeScale = 2;
	}


	/// <summary>
	/// Each tab handler resets every tab first, then marks its own button with sprite index 1 and
	/// shows the given panel, so only one tab appears selected.
	/// </summary>
	public void OnConsumeableTabClick(GameObject obj)
	{
		RestTab();
		consumeableTabButton.sprite=consumeableButtonSprite[1];
		obj.SetActive(true);
	}

	public void OnUpgradeTabClick(GameObject obj)
	{
		RestTab();
		upgradeButton.sprite=upgradeButtonSprite[1];
		obj.SetActive(true);
	}

	public void OnTicketsTabClick(GameObject obj)
	{
		RestTab();
		ticketButton.sprite=ticketButtonSprite[1];
		obj.SetActive(true);
	}

	/// <summary>
	/// Hides every tab panel and puts each tab button back on sprite index 0; each sprite array
	/// needs at least two entries, since the tab handlers use index 1.
	/// </summary>
	private void RestTab()
	{
		foreach(GameObject obj in tabPanels)
		{
			obj.SetActive(false);
		}
		
		ticketButton.sprite=ticketButtonSprite[0];
		upgradeButton.sprite=upgradeButtonSprite[0];
		consumeableTabButton.sprite=consumeableButtonSprite[0];
	}

	/// <summary>
	/// Countdown tick for no-pedestrian; at zero it stops its own repeat, clears the flag, hides
	/// the badge and reactivates pedestrianPanel.
	/// </summary>
	private void SetNoPedestirianTimer()
	{
		pTimer--;
		if(pTimer<=0)
		{
			imgpedstrain.SetActive(false);
			CancelInvoke("SetNoPedestirianTimer");
			GameManager.isNoPedestrian=false;
			pedestrianPanel.SetActive(true);
		}
	}
	private void SetNoTramTimer()
	{
		tTimer--;
		if(tTimer<=0)
		{
			GameManager.isTram=false;
			imgTram.SetActive(false);
			CancelInvoke("SetNoTramTimer");
		}
	}
	private void SetFrustrationTimer()
	{
		fTimer--;
		if(fTimer<=0)
		{
			imgFrustration.SetActive(false);
			CancelInvoke("SetFrustrationTimer");
			GameManager.isFrustaration = false;
			imgFrustration.SetActive(false);
		}
	}
	/// <summary>
	/// At zero the auto-signal end also clears isTram when the tram countdown is at or below zero,
	/// which includes a tTimer never started, since it starts at 0.
	/// </summary>
	private void SetAutosignalTimer()
	{
		sTimer--;
		if(sTimer<=0)
		{
			imgSignal.SetActive(false);
			CancelInvoke("SetAutosignalTimer");
			
			if(tTimer<=0)
			{
				GameManager.isTram = false;
			}
			GameManager.isAutoSignal=false;
		}
	}

	/// <summary>
	/// Each pack handler starts the store purchase for its product id and sets exactly one of the
	/// MainUIEventMenumanager pack flags, clearing the other three, so the purchase result can be
	/// matched to that pack.
	/// </summary>
	public void On1000PurchaseClick(GameObject obj)
	{
		GoogleIAB.purchaseProduct("com.jalletor.traffic.1000tickets");
		MainUIEventMenumanager.Is1000=true;
		MainUIEventMenumanager.Is2000=false;
		MainUIEventMenumanager.Is3000=false;
		MainUIEventMenumanager.Is4000=false;
	}
	public void On2000PurchaseClick(GameObject obj)
	{
		GoogleIAB.purchaseProduct("com.jalletor.traffic.2000tickets");
		MainUIEventMenumanager.Is2000=true;
		MainUIEventMenumanager.Is1000=false;
		MainUIEventMenumanager.Is3000=false;
		MainUIEventMenumanager.Is4000=false;
	}
	public void On3000PurchaseClick(GameObject obj)
	{
		GoogleIAB.purchaseProduct("com.jalletor.traffic.3000tickets");
		MainUIEventMenumanager.Is3000=true;
		MainUIEventMenumanager.Is2000=false;
		MainUIEventMenumanager.Is1000=false;
		MainUIEventMenumanager.Is4000=false;
	}
	public void On4000PurchaseClick(GameObject obj)
	{
		GoogleIAB.purchaseProduct("com.jalletor.traffic.4000tickets");
		MainUIEventMenumanager.Is4000=true;
		MainUIEventMenumanager.Is2000=false;
		MainUIEventMenumanager.Is3000=false;
		MainUIEventMenumanager.Is1000=false;
	}
}
