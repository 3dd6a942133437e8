/*
 * Shows a gadget's price and colours it each frame by whether the StoreControl on the main camera
 * holds at least that many coins.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]

public class GadgetButton : MonoBehaviour {

	public Text priceText;
	public int price = 1000;
	public Color canBuyColor;
	public Color canntBuyColor;

	public virtual void Awake ()
	{
		priceText.text = "$" + price.ToString ();
	}

	public virtual void Update ()
	{
		priceText.text = "$" + price.ToString ();

		if (Camera.main.gameObject.GetComponent<StoreControl>().coins >= price) {
			priceText.color = canBuyColor;
		}else{
			priceText.color = canntBuyColor;
		}
	}

}
