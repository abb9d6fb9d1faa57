/*
 * Runs one round of the game as a scene singleton. The GameState property raises the static
 * GameStateChanged event on each real change. Play moves from PrepareGame to PlayingGame, then to
 * Revive or GameOver, and SetContinueGame resumes play. PlayingGame starts coroutines that spawn
 * missiles, items and clouds, add score and shift the camera background colour. Each of those
 * loops checks gameState, so leaving Playing ends all but the colour loop, which runs until
 * GameOver. Spawned objects come from per-kind lists that reuse inactive instances before
 * instantiating prefabs, and the static isRestart flag set by GameOver makes the next PrepareGame
 * go straight into play.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BeltezaGames;
using BeltezaGames.UI;

public enum GameState
{
	Prepare,
	Playing,
	Revive,
	GameOver,
}

public class GameManager : MonoBehaviour
{
	/// <summary>
	/// Starts with an empty handler, so raising it needs no null check even when nothing has
	/// subscribed.
	/// </summary>
	public static event Action<GameState> GameStateChanged = (GameState) => { return; };

	/// <summary>
	/// Static, so it keeps its value across a scene reload; PrepareGame reads it to skip waiting in
	/// Prepare.
	/// </summary>
	public static bool isRestart = false;

	/// <summary>
	/// Gets the singleton.
	/// </summary>
	/// <value>The Instance.</value>
	public static GameManager Instance { get; private set; }

	[SerializeField]
	private Color[] backgroundColors;

	#region Gameplay Varriables
	[Header("Gameplay References")]
	[SerializeField]
	private GameObject missileExplosionPrefab;
	[SerializeField]
	private GameObject boostPrefab;
	[SerializeField]
	private GameObject bombPrefab;
	[SerializeField]
	private GameObject shieldPrefab;
	[SerializeField]
	private GameObject[] missiles;
	[SerializeField]
	private List<GameObject> CoinPrefabs = new List<GameObject>();
	[SerializeField]
	private List<GameObject> firstClouds;
	[SerializeField]
	private GameObject[] cloudPrefabs;
	/// <summary>
	/// Next position in cloudPrefabs for GetCloud, wrapped back to 0 when it reaches the array
	/// length.
	/// </summary>
	private int cloudIndex = 0;

	[Header("Gameplay Config")]
	[SerializeField]
	private int maxActiveMissile = 5;
	[SerializeField]
	private int maxActiveCoins = 5;
	[SerializeField]
	private int maxActiveShields = 5;
	[SerializeField]
	private int maxActiveClouds = 5;
	[SerializeField, Range(0f, 1f)]
	private float coinFrequency = 0.6f;
	[SerializeField, Range(0f, 1f)]
	private float shieldFrequency = 0.2f;
	[SerializeField, Range(0f, 1f)]
	private float boostFrequency = 0.2f;
    [SerializeField]
    private float colorLerpTime = 20f;   // cycle time in second
	[SerializeField]
	private float minSpamMissileDelay = 0.5f;  // min time start spam missile in second (low level)
	[SerializeField]
	private float maxSpamMissileDelay = 2f;  // max time start spam missile in second (high level)
	/// <summary>
	/// Score points per extra missile type; with 30, a score of 65 gives level 65/30 + 1 = 3, so
	/// difficulty indices 0 to 2 can spawn.
	/// </summary>
	[SerializeField]
	private int timeToAddMissiles = 30;

    /// <summary>
    /// Gets the state of the game: Prepare, Playing, Revive, GameOver.
    /// </summary>
    /// <value>The state of the game.</value>
    public GameState gameState = GameState.GameOver;
    public float reviveCountDownTime = 4f;
	#endregion

	#region List to save missiles and coins
	/// <summary>
	/// Pool of every missile created here; GetMissile reuses inactive entries and KillAllMissles
	/// walks the whole list.
	/// </summary>
	private List<MissileController> listMissilesControl = new List<MissileController>();
	private List<GameObject> listMissileExplosion = new List<GameObject>();
	private List<GameObject> listCoin = new List<GameObject>();
	private List<GameObject> listBoost = new List<GameObject>();
	private List<GameObject> listBombs = new List<GameObject>();
	private List<GameObject> listShield = new List<GameObject>();
	/// <summary>
	/// Also holds the scene's first clouds, added by PrepareGame, so they count toward
	/// maxActiveClouds.
	/// </summary>
	private List<GameObject> listClouds = new List<GameObject>();
    #endregion

	public GameState GameState
	{
		get => gameState;
		// Assigning the current state again does nothing and raises no event.
		private set
		{
			if (value != gameState)
			{
				gameState = value;
				GameStateChanged(gameState);
			}
		}
	}

	public bool IsRevived { get; private set; }

    private void Awake()
    {
        // A newer manager replaces an older one rather than destroying itself.
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            DestroyImmediate(Instance.gameObject);
            // Assigned after the destroy, because the old instance's OnDestroy runs inside
            // DestroyImmediate and sets Instance to null.
            Instance = this;
        }
    }

	

	private void OnDestroy() {
		// Stops a destroyed manager from clearing a reference that already points at a newer one.
		if(Instance == this)
		{
			Instance = null;
		}
	}
    
    private void Start()
    {
        // Caps rendering at 60 frames per second.
        Application.targetFrameRate = 60;
        ScoreManager.Instance.Reset();
        PrepareGame();
        StartBackgroundMusic(0.5f);
    }

    /// <summary>
    /// Game prepare.
    /// Executed when start.
    /// </summary>
    public void PrepareGame()
    {
        GameState = GameState.Prepare;
		IsRevived = false;
		
		// Seeds the cloud pool with clouds placed in the scene; each call adds them again, so a
		// second call lists them twice.
		foreach(GameObject cloud in firstClouds)
		{
			listClouds.Add(cloud);
		}

        // After GameOver has set isRestart, a reloaded scene starts playing without waiting for
        // the first touch.
        if (GameManager.isRestart)
        {
            PlayingGame();
        }
    }

    /// <summary>
    /// Playing game. 
    /// Executed when player touchs first time.
    /// </summary>
    public void PlayingGame()
    {
        GameState = GameState.Playing;
        // Each coroutine checks gameState before its first yield, so the state must already be
        // Playing here or they would end at once.
        StartCoroutine(SpawnMissiles());
        StartCoroutine(SpawnItems());
        StartCoroutine(CountScore());
        // The colour lerp runs on through Revive, so a continued game keeps the one it has.
        if (!IsRevived)
        {
            StartCoroutine(LerpBackgroundColor());
        }
		StartCoroutine(CreateClouds());
    }

    /// <summary>
    /// Monkey revive, continue playing.
    /// </summary>
    public void Revive()
    {
        // Leaving Playing stops the spawning, scoring and cloud loops at their next check, but the
        // colour loop keeps running.
        GameState = GameState.Revive;
		StopBackgroundMusic(0.5f);
    }

    /// <summary>
    /// Game over.
    /// Executed when monkey dies.
    /// </summary>
    public void GameOver()
    {
        GameState = GameState.GameOver;
		StopBackgroundMusic(0.5f);
		// Read by PrepareGame once the scene has loaded again.
		GameManager.isRestart = true;
    }

    public void LoadScene(string sceneName, float delay, bool isAdditive = false)
    {
        StartCoroutine(LoadingScene(sceneName, delay, isAdditive));
    }

    /// <summary>
    /// Waits delay seconds, then either loads the scene additively and hides the main UI once
    /// loading is done, or replaces the current scene at once.
    /// </summary>
    IEnumerator LoadingScene(string sceneName, float delay, bool isAdditive)
    {
        yield return new WaitForSeconds(delay);
        
        if(isAdditive) 
        {
             // Start an asynchronous operation to load the scene additively.
                AsyncOperation async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneName, UnityEngine.SceneManagement.LoadSceneMode.Additive);

                // While the asynchronous operation to load the new scene is not yet complete, continue waiting until it's done.
                while (!async.isDone)
                {
                    yield return null;
                }
                // Runs only after async.isDone, so the added scene exists before the main UI is
                // turned off.
                SceneLoader.Instance.DisableMainUI();
        }
        else
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
        }
    }

	/// <summary>
	/// Starts play background music.
	/// </summary>
	/// <param name="delay">Delay time.</param>
	public void StartBackgroundMusic(float delay)
	{
		StartCoroutine(PlayBackgroundMusic(delay));
	}
	IEnumerator PlayBackgroundMusic(float delay)
	{
		yield return new WaitForSeconds(delay);
		// Skips playback when SoundManager has no background clip assigned.
		if(SoundManager.Instance.background != null)
		{
			SoundManager.Instance.PlayMusicBackGround(SoundManager.Instance.background, true);
		}
	}
	/// <summary>
	/// Stops play background music.
	/// </summary>
	/// <param name="delay">Delay time.</param>
	private void StopBackgroundMusic(float delay)
	{
		StartCoroutine(PauseBackgroundMusic(delay));
	}
	IEnumerator PauseBackgroundMusic(float delay)
	{
		yield return new WaitForSeconds(delay);
		if(SoundManager.Instance.background != null)
		{
			SoundManager.Instance.StopMusic();
		}
	}

    #region IEnumarator
    private IEnumerator SpawnMissiles()
    {
		while(gameState == GameState.Playing)
		{
			// Each round waits a random delay between the min and max before it checks the cap.
			yield return new WaitForSeconds(UnityEngine.Random.Range(minSpamMissileDelay, maxSpamMissileDelay));
			// Finds only active objects, so a missile that has been deactivated no longer counts
			// toward maxActiveMissile.
			MissileController[] activeMissiles = FindObjectsOfType<MissileController>();
            if(activeMissiles.Length < maxActiveMissile)
			{
				List<Vector2> listPos = ListPosition();
				Vector2 pos = listPos[UnityEngine.Random.Range(0, listPos.Count)];
				// Level rises by one per timeToAddMissiles points and is clamped to the number of
				// missile prefabs.
				int missileLevel = Mathf.FloorToInt(ScoreManager.Instance.Score/timeToAddMissiles) + 1;
				if(missileLevel>missiles.Length) {
					missileLevel=missiles.Length;
				}
				// The integer Random.Range excludes its upper bound, so level 3 picks difficulty
				// 0, 1 or 2, matched against each prefab's difficultyIndex.
				GameObject newMissile = GetMissile(UnityEngine.Random.Range(0,missileLevel));
				newMissile.transform.position = pos;
			}
		}
    }

	private List<Vector2> ListPosition()
	{
		// The four points lie just outside the screen corners, 10% past each edge in viewport
		// units, so missiles enter from off-screen.
		List<Vector2> list = new List<Vector2>
		{
			Camera.main.ViewportToWorldPoint(new Vector2(-0.1f,-0.1f)),
			Camera.main.ViewportToWorldPoint(new Vector2(-0.1f,1.1f)),
			Camera.main.ViewportToWorldPoint(new Vector2(1.1f,-0.1f)),
			Camera.main.ViewportToWorldPoint(new Vector2(1.1f,1.1f)),
		};
		return list;
	}
    
    private IEnumerator SpawnItems()
    {
		// Reseeds Unity's shared generator from the current millisecond, 0 to 999, which affects
		// every other Random call as well.
		UnityEngine.Random.InitState(DateTime.Now.Millisecond);
    	while(gameState == GameState.Playing)
		{
			ItemController[] items = FindObjectsOfType<ItemController>();
			if(UnityEngine.Random.value <= coinFrequency)
			{
				int itemNumber = 0;
				foreach(ItemController itemCtrl in items)
				{
					// Coins and speed boosts share one cap.
					if(itemCtrl.itemType==ItemType.Coin || itemCtrl.itemType == ItemType.SpeedBoost)
					{
						itemNumber++;
					}
				}
				if(itemNumber < maxActiveCoins)
				{
					//Spawn ahead of player!
				 	Vector2 Direction = PlayerController.Instance.FlyingDirection;
					// Places the item 15 world units ahead along the player's flying direction.
					Vector2 position = (Vector2)PlayerController.Instance.transform.position + 15f*Direction.normalized;
					// Range(0, 100) gives 0 to 99: 0 to 20 (21 values) picks a boost, 21 to 80 (60
					// values) a coin, and 81 to 99 (19 values) a bomb.
					int itemRandom = UnityEngine.Random.Range(0, 100);
					if(itemRandom >20 && itemRandom <=80) {
						GameObject coin = GetCoin();
						coin.transform.position = position;
					} else if(itemRandom <=20) {
						GameObject boost = GetBoost();
						boost.transform.position = position;
					}  else if(itemRandom >80) {
						GameObject bomb = GetBomb();
						bomb.transform.position = position;
					}
				}
			}
			else if(UnityEngine.Random.value <= shieldFrequency)
			{
				int shieldNum = 0;
				foreach(ItemController itemCtrl in items)
				{
					if(itemCtrl.itemType == ItemType.Shield)
					{
						shieldNum++;
					}
				}
				if(shieldNum < maxActiveShields)
				{
					//Spawn ahead of player!
				 	Vector2 Direction = PlayerController.Instance.FlyingDirection;
					Vector2 position = (Vector2)PlayerController.Instance.transform.position + 15f*Direction.normalized;

					GameObject shield = GetShield();
					shield.transform.position = position;
				}
			}
			// One spawn attempt every 1.5 seconds.
			yield return new WaitForSeconds(1.5f);
		}
    }

    private IEnumerator CountScore()
    {
        while (gameState == GameState.Playing)
        {
            // Adds one point per second of play; the first point comes a second after play starts.
            yield return new WaitForSeconds(1);
            ScoreManager.Instance.AddScore(1);
        }
    }

    private IEnumerator LerpBackgroundColor()
    {
		UnityEngine.Random.InitState(DateTime.Now.Millisecond);
		int index = UnityEngine.Random.Range(0, backgroundColors.Length);

        // Ends only at GameOver, and the state is checked only between blends, so a GameOver
        // mid-blend lets that blend finish first.
        while (gameState != GameState.GameOver)
        {
			Color startColor = backgroundColors[index];
			// Wraps the index, so with 3 colours starting at 2 the blends go 2 to 0, then 0 to 1.
			if(index == backgroundColors.Length - 1) 
			{
				index = 0;
			}
			else
			{
				index = index + 1;
			}
			Color endcolor = backgroundColors[index];
            float t = 0;
            while (t < colorLerpTime)
            {
                t += Time.deltaTime;
                // factor can pass 1 on the last frame; Color.Lerp clamps it, so the blend ends
                // exactly at endcolor.
                float factor = t/colorLerpTime;
                Camera.main.backgroundColor = Color.Lerp(startColor, endcolor, factor);
                yield return null;
            }
        }
    }
    private IEnumerator CreateClouds()
	{
		while(gameState == GameState.Playing)
		{
			// Counts only clouds in listClouds that are active in the hierarchy.
			if(GetActiveCloudsNumber() < maxActiveClouds)
			{
				//Spawn ahead of player!
				Vector2 Direction = PlayerController.Instance.FlyingDirection;
				Vector2 position = (Vector2)PlayerController.Instance.transform.position + 15f*Direction.normalized;
				GameObject Cloud = GetCloud();
				// GetCloud returns clouds inactive, so this line is what makes the cloud appear.
				Cloud.SetActive(true);
				Cloud.transform.position = position;
			}
			yield return new WaitForSeconds(1);
		}
	}

	private int GetActiveCloudsNumber()
	{
		int activeClouds = 0;
		foreach(GameObject cloud in listClouds)
		{
			if(cloud.activeInHierarchy)
			{
				activeClouds++;
			}
		}
		return activeClouds;
	}
    # endregion
    
	/// <summary>
	/// Kills all missles.
	/// </summary>
	public void KillAllMissles()
	{
		// Only active pooled missiles are told to die; inactive ones are skipped.
		foreach(MissileController missCtrl in listMissilesControl)
		{
			if(missCtrl.gameObject.activeSelf)
			{
				missCtrl.Die();
			}
		}
	}

    # region Get gameobject
    private GameObject GetMissile(int difficultyIndex)
    {
		foreach (MissileController missile in listMissilesControl)
		{
			// Reuse takes the first inactive pooled missile with the same difficultyIndex.
			if(!missile.gameObject.activeInHierarchy && missile.difficultyIndex == difficultyIndex)
			{
				missile.gameObject.SetActive(true);
				return missile.gameObject;
			}
		}
		foreach(GameObject selectedMissile in missiles)
		{
			MissileController missile = selectedMissile.GetComponent<MissileController>();
			if(missile.difficultyIndex == difficultyIndex)
			{
				// A new missile comes from the first prefab whose difficultyIndex matches and is
				// added to the pool.
				GameObject newMissile = Instantiate(selectedMissile, Vector2.zero, Quaternion.identity);
				MissileController missControl = newMissile.GetComponent<MissileController>();
				listMissilesControl.Add(missControl);
				return missControl.gameObject;
			}
		}
		// Returns null when no prefab has the requested difficultyIndex.
		return null;
    }

	private GameObject GetMissileExplosion()
    {
		foreach (GameObject explosion in listMissileExplosion)
		{
			// The Unity null check skips explosions that have been destroyed, though they stay in
			// the list.
			if(explosion && !explosion.activeInHierarchy)
			{
				explosion.SetActive(true);
				return explosion;
			}
		}
		GameObject newExplosion = Instantiate(missileExplosionPrefab, Vector2.zero, Quaternion.identity);
		listMissileExplosion.Add(newExplosion);
		return newExplosion;
    }

	private GameObject GetCoin()
	{
		foreach (GameObject coin in listCoin)
		{
			if(!coin.activeInHierarchy)
			{
				coin.SetActive(true);
				return coin;
			}
		}
		// A new coin uses a random prefab from CoinPrefabs, while a reused coin keeps the prefab
		// it came from.
		GameObject newCoin = Instantiate(CoinPrefabs[UnityEngine.Random.Range(0, CoinPrefabs.Count)], Vector2.zero, Quaternion.identity);
		listCoin.Add(newCoin);
		return newCoin;
	}

	private GameObject GetBoost()
	{
		foreach (GameObject boost in listBoost)
		{
			if(!boost.activeInHierarchy)
			{
				boost.SetActive(true);
				return boost;
			}
		}
		GameObject newBoost = Instantiate(boostPrefab, Vector2.zero, Quaternion.identity);
		listBoost.Add(newBoost);
		return newBoost;
	}

	private GameObject GetBomb()
	{
		foreach (GameObject bomb in listBombs)
		{
			if(!bomb.activeInHierarchy)
			{
				bomb.SetActive(true);
				return bomb;
			}
		}
		GameObject newBomb = Instantiate(bombPrefab, Vector2.zero, Quaternion.identity);
		listBombs.Add(newBomb);
		return newBomb;
	}

	private	GameObject GetShield()
	{
		foreach (GameObject shield in listShield)
		{
			if(!shield.activeInHierarchy)
			{
				shield.SetActive(true);
				return shield;
			}
		}
		GameObject newShield = Instantiate(shieldPrefab, Vector2.zero, Quaternion.identity);
		listShield.Add(newShield);
		return newShield;
	}

	private	GameObject GetCloud()
	{
		foreach (GameObject cloud in listClouds)
		{
			// Unlike the other getters, this returns the cloud still inactive; CreateClouds
			// activates it.
			if(!cloud.activeInHierarchy)
			{
				return cloud;
			}
		}
		// Cycles through cloudPrefabs in order, one new cloud per call, wrapping back to the
		// first.
		if(cloudIndex >= cloudPrefabs.Length)
		{
			cloudIndex = 0;
		}
		GameObject newCloud = Instantiate(cloudPrefabs[cloudIndex], Vector2.zero, Quaternion.identity);
		listClouds.Add(newCloud);
		// Deactivated straight after creation, so a new cloud is returned in the same inactive
		// state as a reused one.
		newCloud.SetActive(false); // Create and push to list
		cloudIndex++;
		return newCloud;
	}
    #endregion

    #region Play the effect
    /// <summary>
    /// Plays the exposion effect.
    /// </summary>
    /// <param name="pos">Position.</param>
    public void PlayMissileExplosion(Vector2 pos)
    {
        // Reuses or creates an explosion, moves it to pos, then starts its particles through
        // ParticleController.
        GameObject explosion = GetMissileExplosion();
        explosion.transform.position = pos;
        explosion.GetComponent<ParticleController>().StartExposion();
    }
    #endregion

	#region Utilities
	/// <summary>
	/// Reads texture(.png) from local app data path (Application.persistentDataPath)
	/// </summary>
	/// <returns>The loaded texture.</returns>
	public Texture LoadedScrenshot()
	{
        // Reads the PNG saved at ShareManager's screenshot path; LoadImage resizes the texture to
        // the image, so the screen size is only a starting value.
        byte[] bytes = System.IO.File.ReadAllBytes(ShareManager.Instance.ScreenshotPath);
        Texture2D texture = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false);
        texture.LoadImage(bytes);
        return texture;
	}
	#endregion

    /// <summary>
    /// Resumes a round after Revive; the score is not reset, so counting continues from its current
    /// value.
    /// </summary>
    public void SetContinueGame()
    {
        // Set before PlayingGame, which then keeps the running colour lerp; the spawner coroutines
        // exited when the state left Playing and must be started again.
        IsRevived = true;
        PlayingGame();
    }
}
