/*
 * Runs the title and credits screens. Start makes sure one "Background Music" object exists, shows
 * the saved high score and resets the current score. Update scrolls the credits panel in a loop
 * between its starting height and maxPos. The remaining methods are button handlers that load
 * scenes or open a URL.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class TitleScreen : MonoBehaviour
{
    [HideInInspector] private float startPos;
    [HideInInspector] private bool scrollCredits;
    [HideInInspector] private Transform bgMusic;

	[Header("Misc")]
	public Text highScoreObj;
	
	
	[Header("Credit Scrolling")]
	public RectTransform creditsObj;
	public float creditsSpeed = 1;
	public float maxPos = 677;

	[Header("Audio")]
	public Transform musicPrefab;

	public void Start ()
	{
		// Reuses a music object already in the scene when one exists; otherwise the prefab is
		// spawned and given that name, so later lookups find it and no second copy is made.
		if(GameObject.Find("Background Music"))
			bgMusic = GameObject.Find("Background Music").transform;
		
		if(creditsObj) startPos = creditsObj.anchoredPosition.y;
		
		if(highScoreObj)
		{
			highScoreObj.text = PlayerPrefs.GetInt ("Highscore").ToString ();
			// Score is reset to 0 only in a scene that shows the high score.
			PlayerPrefs.SetInt("Score", 0);
		}
		
		if(!bgMusic)
		{
			bgMusic = (Transform)Instantiate (musicPrefab, Vector3.zero, Quaternion.identity);
			bgMusic.gameObject.name = "Background Music";
		}
	}
	
	public void Update ()
	{
		//Controls the movement of the credits
		
		if(creditsObj && !scrollCredits)
		{
			// Moves the credits up by creditsSpeed units each frame. Past maxPos they jump back to
			// startPos, and below startPos they jump to maxPos, so a negative speed also loops.
			var creditsPos = creditsObj.anchoredPosition;
			creditsPos.y += creditsSpeed;
			creditsObj.anchoredPosition = creditsPos;
			if(creditsObj.anchoredPosition.y > maxPos) creditsObj.anchoredPosition = new Vector2(creditsObj.anchoredPosition.x, startPos);
			if(creditsObj.anchoredPosition.y < startPos) creditsObj.anchoredPosition = new Vector2(creditsObj.anchoredPosition.x, maxPos);
		}
	}
	
	public void TriggerScroll (bool scroll)
	{
		// Passing true stops the credits movement in Update, and passing false resumes it.
		scrollCredits = scroll;
	}
	
	public void StartGame ()
	{
		Application.LoadLevel("Store");
	}

	public void LoadPage (string url)
	{
		Application.OpenURL(url);
	}
	
	public void GoToCredits ()
	{
		Application.LoadLevel("Credits");
	}
	
	public void GoBack ()
	{
		Application.LoadLevel("Title Screen");
	}
}
