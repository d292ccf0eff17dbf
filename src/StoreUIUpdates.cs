/*
 * Sells the three permanent upgrades for tickets and shows which are owned. Ownership is a
 * PlayerPrefs key per upgrade (Upgrade2, Upgrade3, Upgrade4) that reads 1 when unset and is saved
 * as 2 once bought. UpdateUI reads those keys at Start and after each purchase to swap the
 * matching button's look.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreUIUpdates : MonoBehaviour {
	[SerializeField]
	GameObject []upgrades;
	[SerializeField]
	Sprite []upgradeImeges;

	//ticket tab panel to activate
	[SerializeField]
	GameObject ticketPanel;
	// Use this for initialization
	void Start () {
		UpdateUI();
	}

	/// <summary>
	/// Maps the button's number to an upgrade: 1 costs 2000 and sets Upgrade2, 2 costs 4000 and
	/// sets Upgrade3, 3 costs 8000 and sets Upgrade4; any other number does nothing. Example: 5000
	/// tickets buying 2 leaves 1000.
	/// </summary>
	public void OnBuyUpgradeClick(int upgrade)
	{
		switch(upgrade)
		{
		case 1:
			if(PlayerPrefs.GetInt("Tickets",1)>=2000)
			{
				
				PlayerPrefs.SetInt("Upgrade2",2);
				int tickets=PlayerPrefs.GetInt("Tickets",1);
				tickets-=2000;
				PlayerPrefs.SetInt("Tickets",tickets);
				UpdateUI();
				
			}
			else
			{
				GameObject.FindGameObjectWithTag("MainCamera").GetComponent<MainUIEventMenumanager>().OnTicketsTabClick(ticketPanel);
				//not enough tickets , please buy more
				
			}
			break;
		case 2:
			if(PlayerPrefs.GetInt("Tickets",1)>=4000)
			{
				PlayerPrefs.SetInt("Upgrade3",2);
				Debug.Log("upgrade3 = "+PlayerPrefs.GetInt("Upgrade3",2));
				int tickets=PlayerPrefs.GetInt("Tickets",1);
				tickets-=4000;
				PlayerPrefs.SetInt("Tickets",tickets);
				UpdateUI();
				
			}
			else
			{
				GameObject.FindGameObjectWithTag("MainCamera").GetComponent<MainUIEventMenumanager>().OnTicketsTabClick(ticketPanel);
			}
			break;
		case 3:
			if(PlayerPrefs.GetInt("Tickets",1)>=8000)
			{
				PlayerPrefs.SetInt("Upgrade4",2);
				int tickets=PlayerPrefs.GetInt("Tickets",1);
				tickets-=8000;
				PlayerPrefs.SetInt("Tickets",tickets);
				UpdateUI();
			}
			else
			{
				GameObject.FindGameObjectWithTag("MainCamera").GetComponent<MainUIEventMenumanager>().OnTicketsTabClick(ticketPanel);
			}
			break;
		}
	}

	/// <summary>
	/// Index 0 to 2 of upgrades and upgradeImeges match Upgrade2 to Upgrade4, so both arrays need
	/// three entries and each upgrade object needs at least two children; an owned upgrade gets its
	/// sprite and child 1 is hidden.
	/// </summary>
	void UpdateUI()
	{
		//when the 2nd upgrade is purchased
		if(PlayerPrefs.GetInt("Upgrade2",1)>1)
		{
			upgrades[0].GetComponent<Image>().sprite=upgradeImeges[0];
			upgrades[0].transform.GetChild(1).gameObject.SetActive(false);
			Debug.Log(upgrades[0].transform.GetChild(1).name);
		}
		//when the 3rd upgrade is purchased
		if(PlayerPrefs.GetInt("Upgrade3",1)>1)
		{
			upgrades[1].GetComponent<Image>().sprite=upgradeImeges[1];
			upgrades[1].transform.GetChild(1).gameObject.SetActive(false);
		}
		//when the 4th upgrade is purchased
		if(PlayerPrefs.GetInt("Upgrade4",1)>1)
		{
			upgrades[2].GetComponent<Image>().sprite=upgradeImeges[2];
			upgrades[2].transform.GetChild(1).gameObject.SetActive(false);
		}
	}
}
