/*
 * Shows the saved score, high score and coins once on entry, plus the new-high-score marker if
 * flagged, then resets Score and New Highscore for the next run; Retry reloads the stored scene
 * name.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]

public class GameOverMenu : MonoBehaviour {
	public Text scoreObj;
	public Text highScoreObj;
	public Text coins;
	public GameObject newHighScore;

	public virtual void Start ()
	{
		scoreObj.text = "Your Score: " + PlayerPrefs.GetInt ("Score").ToString ();
		highScoreObj.text = PlayerPrefs.GetInt ("Highscore").ToString ();
		coins.text = PlayerPrefs.GetInt ("Coins").ToString();
		PlayerPrefs.SetInt ("Score", 0);

		if(PlayerPrefs.GetInt("New Highscore") == 1) {

			newHighScore.SetActive(true);

		}
	
		PlayerPrefs.SetInt ("New Highscore", 0);
	
	}

	public virtual void Retry ()
	{
		Application.LoadLevel (PlayerPrefs.GetString ("Level"));
	}

	public virtual void GoHome ()
	{
		Application.LoadLevel ("Title Screen");
	}

}
