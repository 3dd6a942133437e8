/*
 * Runs the store scene. It restores the saved stage, weapon and suit selections from PlayerPrefs
 * and shows coins and gadget counts. UI buttons call its methods to switch between the stage,
 * weapon, suit and gadget menus and to pick items. A purchase takes three calls in order: ItemName
 * stores the item name, a ShowBuy method stores the price and opens either the confirm message or
 * the not-enough-money message, and BuyItem spends the stored price. Coins are written back to
 * PlayerPrefs every frame, and the other purchases are saved when they are made.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class StoreControl : MonoBehaviour
{
    [HideInInspector]private int myPrice;
    [HideInInspector]private string myName;
    [HideInInspector]private string stageName;
    [HideInInspector]private int healthPacks;
    [HideInInspector]private int shields;
    [HideInInspector]private int jetpacks;
    [HideInInspector]private int ghosts;
    /// <summary>
    /// Scene loaded by StartGame; it stays "Streets" unless a stage is selected, either in Awake
    /// from the saved "Level" or through ChangeLevel.
    /// </summary>
    [HideInInspector]private string currentLevel = "Streets";
    [HideInInspector]private int currentWeapon;
    [HideInInspector]private int currentSuit;
	
	[Header("Buy Stages")]
	public GameObject[] stageBorders;
	public string[] stageNames;
    [Header("Buy Weapons")]
	public GameObject[] weaponBorders;
	public string[] weaponNames;
	public GameObject[] WeaponMenu;
    [Header("Buy Suits")]
	public GameObject[] suitBorders;
	public string[] suitNames;
	public GameObject[] SuitsMenu;
	public Text coinsObj;
	public Button[] stageButtons;
	
	[Header("Coins")]
	public int coins;
	
	[Header("Warning Message")]
	public GameObject msg;
	public Text msgText;
	
	[Header("Other Warning Message")]
	public GameObject otherMsg;
	public Text otherMsgText;
	
	[Header("Gadgets")]
	public Text healthPacksTxt;
	public Text shieldsTxt;
	public Text jetpacksTxt;
	public Text ghostsTxt;

	[Header("UI Components")]
	public Text selectText;
	public GameObject gadgetsMenu;

	public void Awake ()
	{
		// Finds the saved "Level" string among stageNames; if nothing matches, no border is shown
		// and currentLevel keeps its default.
		for(var i = 0; i < stageNames.Length; i++)
		{
			if(PlayerPrefs.GetString("Level") == stageNames[i])
			{
				ActivateBorder(i);
				break;
			}
		}
        // Equivalent to highlighting the saved weapon index whenever it is below
        // weaponNames.Length; the same holds for suits below.
        for (var i = 0; i < weaponNames.Length; i++)
        {
            if (PlayerPrefs.GetInt("Weapon") == i)
            {
                ActivateWeaponBorder(i);
                break;
            }
        }
        for (var i = 0; i < suitNames.Length; i++)
        {
            if (PlayerPrefs.GetInt("Suit") == i)
            {
                ActivateSuitBorder(i);
                break;
            }
        }

		selectText.text = "Select a Stage";
		
		coins = PlayerPrefs.GetInt("Coins");

	    healthPacks = PlayerPrefs.GetInt("Health Packs");
	    shields = PlayerPrefs.GetInt("Shields");
	    jetpacks = PlayerPrefs.GetInt("Jetpacks");
	    ghosts = PlayerPrefs.GetInt("Ghosts");
		
		coinsObj.text = coins.ToString();
	}
	
	public void Update ()
	{
		// Coins are shown and saved every frame, so each BuyItem deduction is stored without any
		// separate save call.
		coinsObj.text = coins.ToString();
		
		// Holding C wipes all saved progress every frame it is held, then resets coins and gadgets.
		if(Input.GetKey (KeyCode.C))
		{
			PlayerPrefs.DeleteAll();
			coins = 0;
			healthPacks = shields = jetpacks = ghosts = 0;
		}
		
		PlayerPrefs.SetInt("Coins", coins);

	    healthPacksTxt.text = healthPacks.ToString();
	    shieldsTxt.text = shields.ToString();
	    jetpacksTxt.text = jetpacks.ToString();
	    ghostsTxt.text = ghosts.ToString();
	}
	
	public void StartGame ()
	{
		Application.LoadLevel(currentLevel);
	}

	public void GoBack ()
	{
		// Only the first element of each menu array is checked to decide whether a submenu is
		// open; if one is, every submenu closes, and otherwise the title screen loads.
		if(WeaponMenu[0].activeSelf || SuitsMenu[0].activeSelf || gadgetsMenu.activeSelf)
		{
			for (var i = 0; i < SuitsMenu.Length; i++)
				SuitsMenu [i].SetActive (false);
	
			for (var i = 0; i < WeaponMenu.Length; i++)
				WeaponMenu [i].SetActive (false);

		    gadgetsMenu.SetActive(false);

			selectText.text = "Select a Stage";
		}
		else Application.LoadLevel("Title Screen");
	}
	

	public void ChangeLevel(string level)
	{
		currentLevel = level;
		// Saved so Awake can restore the selection the next time the store opens.
		PlayerPrefs.SetString("Level", level);
	}

	public void ChangeWeapon(int weapon)
	{
		currentWeapon = weapon;
		PlayerPrefs.SetInt("Weapon", weapon);
		ActivateWeaponBorder(weapon);
	}

	public void ChangeSuit(int suit)
	{
		currentSuit = suit;
		PlayerPrefs.SetInt("Suit", suit);		
		ActivateSuitBorder(suit);
	}
	

	public void ActivateBorder(int index)
	{
		for (var i = 0; i < stageBorders.Length; i++)
	    	stageBorders[i].SetActive(false);
		    // Only the first line after the for statement is in its loop; this line and the next
		    // run once, after every border has been hidden.
		    stageBorders[index].SetActive(true);
			// Selecting a stage border also makes it the level that StartGame loads.
			ChangeLevel(stageNames[index]);
	}

	public void ActivateWeaponBorder(int index)
	{
		for (var i = 0; i < weaponBorders.Length; i++)
			weaponBorders[i].SetActive(false);
			weaponBorders[index].SetActive(true);
	}

	public void ActivateSuitBorder(int index)
	{
		for (var i = 0; i < suitBorders.Length; i++)
			suitBorders[i].SetActive(false);
			suitBorders[index].SetActive(true);
	}

	
	
	public void ShowBuyStage(int price)
	{
		// The price is kept in myPrice because BuyItem, called later from the confirm message,
		// takes no argument.
		myPrice = price;
		
		if(coins >= price)
		{
			msgText.text = "Are you sure you want to purchase this stage for $" + price + "?";
			msg.SetActive (true);
		}
		else
		{
			otherMsgText.text = "You don't have enough money to buy this stage!";
			otherMsg.SetActive(true);
		}
		
	}

	public void ShowBuyWeapon(int price)
	{
		myPrice = price;
		
		if(coins >= price)
		{
			msgText.text = "Are you sure you want to purchase this weapon for $" + price + "?";
			msg.SetActive (true);
		}
		else
		{
			otherMsgText.text = "You don't have enough money to buy this weapon!";
			otherMsg.SetActive(true);
		}
		
	}

	public void ShowBuySuit(int price)
	{
		myPrice = price;
		
		if(coins >= price)
		{
			msgText.text = "Are you sure you want to purchase this suit for $" + price + "?";
			msg.SetActive (true);
		}
		else
		{
			otherMsgText.text = "You don't have enough money to buy this suit!";
			otherMsg.SetActive(true);
		}
		
	}

    public void ShowBuyItem(int price)
    {
        myPrice = price;

        if (coins >= price)
        {
            // myName comes from an earlier ItemName call; "Ghost" gets its own wording.
            msgText.text = "Are you sure you want to purchase a " + myName + " for $" + price + "?";

            if (myName == "Ghost") msgText.text = "Are you sure you want to purchase a Ghost Power for $" + price + "?";

            msg.SetActive(true);
        }
        else
        {
            otherMsgText.text = "You don't have enough money to buy a " + myName + "!";

            if (myName == "Ghost") otherMsgText.text = "You don't have enough money to buy a Ghost Power!";

            otherMsg.SetActive(true);
        }
    }

    public void ItemName(string name)
    {
        myName = name;
    }

	public void BuyItem ()
	{
		// Deducts the last price stored by a ShowBuy method, with no check of its own; the
		// affordability check happened when that method opened the confirm message.
		coins -= myPrice;
		
		// Gadgets are matched by exact name and counted in PlayerPrefs keys of their own.
		if(myName == "Health Pack")
		{
		    healthPacks++;
		    PlayerPrefs.SetInt("Health Packs", healthPacks);
		}
		else if(myName == "Shield")
		{
		    shields++;
		    PlayerPrefs.SetInt("Shields", shields);
		}
		else if(myName == "Jetpack")
		{
		    jetpacks++;
		    PlayerPrefs.SetInt("Jetpacks", jetpacks);
		}
		else if(myName == "Ghost")
		{
		    ghosts++;
		    PlayerPrefs.SetInt("Ghosts", ghosts);
		}
		else
		{
            // Any other name is marked as owned under a PlayerPrefs key equal to the name itself;
            // the loops below then select it if it is a stage, weapon or suit.
            PlayerPrefs.SetInt(myName, 1);

		    for(var i = 0; i < stageNames.Length; i++)
		    {
                if(myName == stageNames[i])
                {
                    ActivateBorder(i);
                    ChangeLevel(stageNames[i]);
                    break;
                }
		    }

            for (var i = 0; i < weaponNames.Length; i++)
            {
                if (myName == weaponNames[i])
                {
                    ActivateWeaponBorder(i);
                    ChangeWeapon(i);
                    break;
                }
            }

            for (var i = 0; i < suitNames.Length; i++)
            {
                if (myName == suitNames[i])
                {
                    ActivateSuitBorder(i);
                    ChangeSuit(i);
                    break;
                }
            }
		}
	}
	
	public void GoToWeapons ()
	{
		// Each menu switch hides the other two menus before showing its own, so only one submenu
		// is visible at a time.
		for (var i = 0; i < SuitsMenu.Length; i++)
			SuitsMenu[i].SetActive(false);

	    gadgetsMenu.SetActive(false);
		
		for(var i = 0; i < WeaponMenu.Length; i++)
			WeaponMenu[i].SetActive(true);
		
		selectText.text = "Select a Weapon";
	}

	public void GoToSuits()
	{
		for (var i = 0; i < WeaponMenu.Length; i++)
			WeaponMenu[i].SetActive(false);

	    gadgetsMenu.SetActive(false);
		
		for(var i = 0; i < SuitsMenu.Length; i++)
			SuitsMenu[i].SetActive(true);
		
		selectText.text = "Select a Suit";
	}

    public void GoToGadgets()
    {
        for (var i = 0; i < WeaponMenu.Length; i++)
            WeaponMenu[i].SetActive(false);

        for (var i = 0; i < SuitsMenu.Length; i++)
            SuitsMenu[i].SetActive(false);

        gadgetsMenu.SetActive(true);
        
        selectText.text = "Select your Gadgets";
    }
	
	public void CloseMsg ()
	{
		msg.SetActive(false);
	}

	public void CloseOtherMsg ()
	{
		otherMsg.SetActive(false);
	}
}
