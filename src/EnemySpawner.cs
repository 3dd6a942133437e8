/*
 * Runs one gameplay scene. After an initial delay it spawns an enemy at one of two helicopter
 * points, and from then on FixedUpdate keeps one spawn coroutine going, with enemy stats taken
 * from the tier the current score falls into. Update drives the pause, gadgets and weapons menus
 * through three toggled flags, counts the shown score and coins up toward their real values, and
 * writes coins and gadget counts to PlayerPrefs every frame. When no object tagged Player remains,
 * a single GameOver coroutine saves the high score and the scene name, then loads the game over
 * scene. UI buttons call the trigger, gadget and weapon methods.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

[System.Serializable]

public class EnemySpawner : MonoBehaviour {

	/// <summary>
	/// Delay between enemies after the first; each Spawning coroutine waits this long before it
	/// spawns.
	/// </summary>
	public float theSpawnTime = 7f;
	public Transform[] enemyPrefabs;
	public Sprite[] enemySprites;
	/// <summary>
	/// These are parallel arrays indexed by tier. enemyProb holds score thresholds: tier p covers
	/// scores from enemyProb[p] to enemyProb[p+1], and the last tier covers scores above the last
	/// entry. enemySprites, enemyScore, enemyHealth and enemySpeed need at least as many entries as
	/// enemyProb.
	/// </summary>
	public float[] enemyProb;
	public float[] enemyScore;
	public float[] enemyHealth;
	public float[] enemySpeed;

	public int score;
	public Text scoreObj;
	public Text coinsObj;
	private bool isSpawning;
	/// <summary>
	/// Delay before the first spawn, which Start waits out.
	/// </summary>
	public float startSpawnTime = 1;
	public float bossScore;
	private bool isPaused;
	public GameObject[] pauseMenuObj;
	public float gameOverTime = 1.5f;
	public GameObject pauseButton;
	private bool isGadgets;
	private bool isWeapons;
	public GameObject[] gadgetsMenuObj;
	public GameObject[] weaponsMenuObj;
	private bool gameOver;
	private int highScore;
	public int scoreSpeed = 1;
	public int coinSpeed = 1;

	private int coinsAdd;
	private int coins;
	private Transform helicopter;
	private Transform helicopter2;
	private int startCoins;
	/// <summary>
	/// Shown score and coins, which step toward score and coins each frame so the counters animate
	/// instead of jumping.
	/// </summary>
	private int scoreT;
	private int coinsT;

	public Text hPNumberText;
	public Text shNumberText;
	public Text jPNumberText;
	public Text gHNumberText;

	private int healthPacks;
	private int shields;
	private int jetpacks;
	private int ghosts;

	public Color normalColor;
	public Color highScoreColor;

	public GameObject newHighScoreObj;

	/// <summary>
	/// Keeps the new-high-score banner and PlayerPrefs flag from being set more than once per run.
	/// </summary>
	private bool newHighScore;

	public Button jumpButton;
	public Image healthPlayer;
	public Sprite[] playerSprites;

	/// <summary>
	/// Coins earned per point of score; for example, score 30 with the default 2 adds 60 coins.
	/// </summary>
	public float coinsToScore = 2;

	public string[] weaponNames;

	public Button[] weaponButtons;

	public Button gadgetsButton;
	public Button weaponsButton;

	public virtual void Awake ()
	{
		// startCoins is the saved balance at scene load. Coins for the run are recomputed from it
		// each frame rather than added onto it.
		startCoins = PlayerPrefs.GetInt ("Coins");
		coinsT = PlayerPrefs.GetInt ("Coins");
		score = 0;
		coinsObj.text = coins.ToString ();

		healthPacks = PlayerPrefs.GetInt ("Health Packs");
		shields = PlayerPrefs.GetInt ("Shields");
		jetpacks = PlayerPrefs.GetInt ("Jetpacks");
		ghosts = PlayerPrefs.GetInt ("Ghosts");

		// The Suit preference picks the health icon sprite, and the same sprite is copied onto the
		// player's Sprite child so both match.
		healthPlayer.sprite = playerSprites [PlayerPrefs.GetInt ("Suit")];
		if(GameObject.FindGameObjectsWithTag("Player").Length > 0) {

			GameObject.FindGameObjectsWithTag("Player")[0].transform.Find("Sprite").GetComponent<SpriteRenderer>().sprite = healthPlayer.sprite;

		}

		// First HighScore is 1 only when a positive high score already existed at load; Update
		// checks it so a first-ever run does not show the new-high-score banner.
		if(PlayerPrefs.GetInt("Highscore") <= 0) {
			PlayerPrefs.SetInt("First HighScore", 0);
		} else{

			PlayerPrefs.SetInt("First HighScore", 1);
		}

		// Weapon 0 is always usable; every other weapon button is enabled only when its name is
		// stored as 1 in PlayerPrefs.
		for(int w = 0; w < weaponNames.Length; w++) {

			if(w > 0) {

				if(PlayerPrefs.GetInt(weaponNames[w]) == 1) {
					weaponButtons[w].interactable = true;
				}else {
					weaponButtons[w].interactable = false;

				}
			}else{
				weaponButtons[w].interactable = true;

			}
		}
	}

	public virtual IEnumerator Start ()
	{
		helicopter = GameObject.Find("Helicopter").transform;
		helicopter2 = GameObject.Find("Helicopter 2").transform;
		highScore = PlayerPrefs.GetInt ("Highscore");

		// The first enemy comes from here; later ones come from the Spawning coroutine started in
		// FixedUpdate.
		yield return new WaitForSeconds (startSpawnTime);
		Spawn ();

	}

	public virtual void Update ()
	{
		// Pausing forces timeScale to 0 and clears both menu flags, so closing the pause menu does
		// not reopen a gadgets or weapons menu.
		if(isPaused) {

			for(int p = 0; p < pauseMenuObj.Length; p++) {pauseMenuObj[p].SetActive(true);}

			Time.timeScale = 0;
			pauseButton.SetActive(false);
			isGadgets = false;
			isWeapons = false;


		}else {
			for(int p = 0; p < pauseMenuObj.Length; p++) {pauseMenuObj[p].SetActive(false);}

			Time.timeScale = 1;
			pauseButton.SetActive(true);

			// Each open menu sets timeScale to 0 and disables the other menu's button. The
			// !isWeapons and !isGadgets checks stop one menu's else branch from resuming time
			// while the other menu is open.
			if(isGadgets) {
				for(int g = 0; g < gadgetsMenuObj.Length; g++) {gadgetsMenuObj[g].SetActive(true);}
				Time.timeScale = 0;
				weaponsButton.interactable = false;
			}else {
				for(int g = 0; g < gadgetsMenuObj.Length; g++) {gadgetsMenuObj[g].SetActive(false);}
				if(!isWeapons){
					Time.timeScale = 1;
				}
				weaponsButton.interactable = true;

			}

			if(isWeapons) {
				
				for(int w = 0; w < weaponsMenuObj.Length; w++) {weaponsMenuObj[w].SetActive(true);}
				gadgetsButton.interactable = false;
				Time.timeScale = 0;
			} else {
				for(int w = 0; w < weaponsMenuObj.Length; w++) {weaponsMenuObj[w].SetActive(false);}
				gadgetsButton.interactable = true;

				if(!isGadgets){
					Time.timeScale = 1;
				}
			}
		}


		// scoreT climbs by scoreSpeed per frame and is clamped to score, so with scoreSpeed 1 a
		// jump from 0 to 5 shows over five frames.
		if(scoreT < score) {

			scoreT += scoreSpeed;

		}

		if(scoreT > score) {

			scoreT = score;

		}

		// Until coins exceeds the saved balance, the shown coins stay at startCoins; this also
		// covers the first frame, where coins is still 0. The coins value here is last frame's,
		// since it is recomputed below.
		if(coins > startCoins){

			if(coinsT < coins) {

				coinsT += coinSpeed;

			}

			if(coinsT > coins) {

				coinsT = coins;

			}
			
		}else{
			coinsT = startCoins;
		}

		scoreObj.text = scoreT.ToString ();


		// For example, startCoins 100, score 30 and coinsToScore 2 give coins 160, which is saved
		// to PlayerPrefs right away.
		coinsAdd = (int) (score * coinsToScore);
		coins = startCoins + coinsAdd;
		coinsObj.text = coinsT.ToString ();
		PlayerPrefs.SetInt("Coins", coins);

		// Only health packs and shields are saved here; jetpack and ghost counts are saved when
		// used.
		PlayerPrefs.SetInt("Health Packs", healthPacks);
		PlayerPrefs.SetInt("Shields", shields);

		hPNumberText.text = healthPacks.ToString();
		shNumberText.text = shields.ToString();
		jPNumberText.text = jetpacks.ToString();
		gHNumberText.text = ghosts.ToString();

		//check high score
		if(PlayerPrefs.GetInt("First HighScore") == 1) {
			// The score text turns highScoreColor while above the saved high score. The banner and
			// the New Highscore flag, which the game over scene reads, are set only the first
			// time.
			if (score > PlayerPrefs.GetInt("Highscore")) {
				scoreObj.color = highScoreColor;
				if (!newHighScore && PlayerPrefs.GetInt("First HighScore") == 1) {
					newHighScoreObj.SetActive (true);
					PlayerPrefs.SetInt ("New Highscore", 1);
					newHighScore = true;
				}
			} else {
				scoreObj.color = normalColor;
			}
		}
	}

	public virtual void FixedUpdate ()
	{
		// isSpawning stays set for the whole wait, so at most one Spawning coroutine runs at a
		// time.
		if (!isSpawning)
			StartCoroutine (Spawning (theSpawnTime));

		// The gameOver flag makes GameOver start only once after the last Player-tagged object is
		// gone.
		if(GameObject.FindGameObjectsWithTag("Player").Length == 0 && gameOver == false) {

			StartCoroutine (GameOver());
			gameOver = true;
		}


		if(GameObject.FindGameObjectsWithTag("Player").Length > 0) {

			// Jumping is disabled while the player's jetpack is active.
			if(GameObject.FindGameObjectsWithTag("Player")[0].GetComponent<PlayerControl>().jetpack) {

				jumpButton.interactable = false;
			}else{
				jumpButton.interactable = true;

			}
		}

	}

	public virtual void TriggerPauseMenu ()
	{
		isPaused = !isPaused;
	}

	public virtual void TriggerGadgetsMenu ()
	{
		isGadgets = !isGadgets;
	}

	public virtual void TriggerWeaponsMenu ()
	{
		isWeapons = !isWeapons;
	}

	public virtual IEnumerator Spawning (float spawnTime)
	{
		isSpawning = true;
		yield return new WaitForSeconds (spawnTime);
		Spawn ();
		// isSpawning is cleared only after the spawn, so the next FixedUpdate starts the next
		// wait.
		isSpawning = false;
	}

	public virtual void Spawn ()
	{
		Sprite thisSprite = null;
		float thisScore = 0;
		float thisHealth = 0;
		float thisSpeed = 0;
		Transform spawnPoint = null;
		// Integer arguments make Random.Range return 0 to 99, so each helicopter gets half the
		// spawns.
		float rng = Random.Range (0, 100);

		if(rng < 50) {
			spawnPoint = helicopter;
		}

		if(rng >= 50) {
			spawnPoint = helicopter2;
		}

		//pick the enemy stats for the current score
		for(int p = 0; p < enemyProb.Length; p++) {
			// Every matching tier overwrites the previous one, so a score equal to a threshold
			// takes the higher tier. With thresholds 0, 50 and 100, a score of 50 matches tiers 0
			// and 1 and ends on tier 1, while 120 matches only the last tier.
			if(p < enemyProb.Length-1) {
				if(score >= enemyProb[p] && score <= enemyProb[p+1]){
					thisSprite = enemySprites[p];
					thisScore = enemyScore[p];
					thisHealth = enemyHealth[p];
					thisSpeed = enemySpeed[p];
				}
			}else {
				if(score > enemyProb[enemyProb.Length - 1]) {
					thisSprite = enemySprites[enemyProb.Length - 1];
					thisScore = enemyScore[enemyProb.Length - 1];
					thisHealth = enemyHealth[enemyProb.Length - 1];
					thisSpeed = enemySpeed[p];
				}
			}
		}
		// Every enemy uses the first prefab; only its sprite and its EnemyControl score, health
		// and speed differ by tier.
		var enemy = (Transform)Instantiate(enemyPrefabs[0], spawnPoint.position, Quaternion.identity);
		enemy.Find("Sprite").GetComponent<SpriteRenderer>().sprite = thisSprite;
		enemy.gameObject.GetComponent<EnemyControl>().score = thisScore;
		enemy.gameObject.GetComponent<EnemyControl>().maxHealth = thisHealth;
		enemy.gameObject.GetComponent<EnemyControl>().walkSpeed = thisSpeed;
	}

	public virtual IEnumerator GameOver ()
	{
		yield return new WaitForSeconds (gameOverTime);
		// The high score is saved only here, after gameOverTime. The scene name is kept so the
		// game over menu can reload this level.
		if (score > PlayerPrefs.GetInt ("Highscore"))
			PlayerPrefs.SetInt ("Highscore", score);
		PlayerPrefs.SetString ("Level", Application.loadedLevelName);
		Application.LoadLevel ("Game Over Menu");
	}

	public virtual void Retry ()
	{
		// Reloading reruns Awake, so the new run starts from the coin balance saved so far.
		Application.LoadLevel (Application.loadedLevel);
	}

	public virtual void GoHome ()
	{
		Application.LoadLevel ("Title Screen");
	}

	//Gadgets

	public virtual void UseHealthPack ()
	{
		// A gadget is spent only when one is owned, a player exists and its effect is not already
		// on. A health pack also needs health below max, and it restores health fully.
		if(healthPacks > 0 && GameObject.FindGameObjectsWithTag("Player").Length > 0 && GameObject.FindGameObjectsWithTag("Player")[0].GetComponent<PlayerControl>().health < GameObject.FindGameObjectsWithTag("Player")[0].GetComponent<PlayerControl>().maxHealth) {

			healthPacks -= 1;
			PlayerPrefs.SetInt("Health Packs", healthPacks);
			GameObject.FindGameObjectsWithTag("Player")[0].GetComponent<PlayerControl>().health = GameObject.FindGameObjectsWithTag("Player")[0].GetComponent<PlayerControl>().maxHealth;
		}
	}

	public virtual void UseShield ()
	{
		if(shields > 0 && GameObject.FindGameObjectsWithTag("Player").Length > 0 && GameObject.FindGameObjectsWithTag("Player")[0].GetComponent<PlayerControl>().shield == false) {

			shields -= 1;
			PlayerPrefs.SetInt("Shields", shields);

			GameObject.FindGameObjectsWithTag("Player")[0].GetComponent<PlayerControl>().shield = true;
		}
	}

	public virtual void UseJetpack ()
	{
		if(jetpacks > 0 && GameObject.FindGameObjectsWithTag("Player").Length > 0 && GameObject.FindGameObjectsWithTag("Player")[0].GetComponent<PlayerControl>().jetpack == false) {

			jetpacks -= 1;
			PlayerPrefs.SetInt("Jetpacks", jetpacks);

			GameObject.FindGameObjectsWithTag("Player")[0].GetComponent<PlayerControl>().jetpack = true;
		}
	}

	public virtual void UseGhost ()
	{
		if(ghosts > 0 && GameObject.FindGameObjectsWithTag("Player").Length > 0 && GameObject.FindGameObjectsWithTag("Player")[0].GetComponent<PlayerControl>().ghost == false) {

			ghosts -= 1;
			PlayerPrefs.SetInt("Ghosts", ghosts);

			GameObject.FindGameObjectsWithTag("Player")[0].GetComponent<PlayerControl>().ghost = true;
		}
	}

	//Weapons

	public virtual void ChangeWeapon (int weapon)
	{
		PlayerPrefs.SetInt("Weapon", weapon);
	}

}
