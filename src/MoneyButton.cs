/*
 * Keeps a store item's button in step with PlayerPrefs every frame. The button is usable only when
 * the item's name is stored as 1, lock objects show while it is not, and the price text is
 * coloured by whether the main camera's StoreControl has enough coins.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]

public class MoneyButton : MonoBehaviour {

	public GameObject[] lockObjects;
	public Text textObj;
	public int price;
	public Button myButton;
	public string myName;
	public Color canBuy;
	public Color canntBuy;
	private GameObject storeController;

	public virtual void Awake ()
	{
		textObj.text = price.ToString ();
		storeController = Camera.main.gameObject;

		if (PlayerPrefs.GetInt (myName) == 1) {

			myButton.interactable = true;
		} else {

			myButton.interactable = false;
		}
	}
	public virtual void Update ()
	{
		if (PlayerPrefs.GetInt (myName) == 1) {

			myButton.interactable = true;
		} else {

			myButton.interactable = false;
		}

		if (!myButton.interactable) {

						foreach (GameObject lockObj in lockObjects) {

								lockObj.SetActive (true);
						}

		} else {

			foreach (GameObject lockObj in lockObjects) {

				lockObj.SetActive (false);
			}

		}


		if (Camera.main.gameObject.GetComponent<StoreControl>().coins >= price) {
			textObj.color = canBuy;
		}else{
			textObj.color = canntBuy;
		}

	}


}
