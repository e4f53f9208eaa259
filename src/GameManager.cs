/*
 * Keeps one persistent object holding the session and the saved game data. Instance finds or makes
 * it, and Awake on any copy takes over the static, survives scene loads, parses the level list and
 * reads PlayerPrefs. World and level numbers start at 1 and become zero-based indices in XML
 * paths; looking up a scene by name scans every world and level. Saving waits for the next Update
 * after QueueGameSave. Pausing stores the time scale in the session before zeroing it.
 */
using UnityEngine;

/// <summary>
/// Persistent game state: the session, the saved game data and the level list from
/// Resources/Levels.xml (worlds and levels numbered from 1). One made by Instance stays
/// temporary, so a level opened on its own still runs.
/// </summary>
public class GameManager : MonoBehaviour
{
	public enum ScoreType
	{
		Apple
	}

	/// <summary>
	/// While true, Start reports the already open scene to OnSceneLoaded itself.
	/// </summary>
	public bool temporaryGameManager = true;

	public SessionData session;
	public GameData game;

	private static GameManager m_instance;

	private XMLNode m_levelData;
	private bool m_saveQueued = false;
	private bool m_inLevel = false;

	public static GameManager Instance
	{
		get
		{
			if(m_instance == null)
			{
				m_instance = FindObjectOfType(typeof(GameManager)) as GameManager;
				if(m_instance == null)
					m_instance = new GameObject("GameManager").AddComponent<GameManager>();
			}
			return m_instance;
		}
	}

	public void Awake()
	{
		m_instance = this;
		DontDestroyOnLoad(gameObject);

		// Needs a TextAsset named Levels under Resources; all world and level counts read the tree
		// parsed here.
		TextAsset levels = Resources.Load("Levels", typeof(TextAsset)) as TextAsset;
		m_levelData = new XMLParser().Parse(levels.text);

		session = new SessionData();
		// Runs after parsing, because it walks the world and level counts from m_levelData.
		LoadGame();
	}

	public void Start()
	{
		// Nothing navigated here, so the scene already open counts as loaded.
		if(temporaryGameManager)
			OnSceneLoaded(Application.loadedLevelName);
	}

	public void Update()
	{
		// Level time grows only while a listed level is open and the time scale is not zero.
		if(m_inLevel && !IsPaused())
			session.timeSpentOnlevel += Time.deltaTime;

		// A save is deferred to here, so several QueueGameSave calls in one frame write
		// PlayerPrefs once.
		if(m_saveQueued)
		{
			m_saveQueued = false;
			SaveGame();
		}
	}

	/// <summary>
	/// Called by LoadManager as a navigated scene's load is issued, before its scripts start; a level
	/// scene starts a fresh session and plays its world's music.
	/// </summary>
	public void OnSceneLoaded(string scene)
	{
		int world, level, numRotations;
		GetLevelInfo(scene, out world, out level, out numRotations);
		// GetLevelInfo gives world 0 for a scene missing from the level list, so menus and
		// overlays are not levels.
		m_inLevel = world > 0;

		if(m_inLevel)
		{
			session.Reset();
			session.selectedWorld = world;
			session.selectedLevel = level;

			MusicController music = FindObjectOfType(typeof(MusicController)) as MusicController;
			if(music != null)
				music.ChangeTrack(m_levelData.GetValue("levels>0>world>" + (world - 1) + ">@music"));
		}

		// Set for every reported scene, level or not.
		session.gameStarted = true;
	}

	public void ScoreAdd(ScoreType type, int amount)
	{
		switch(type)
		{
		case ScoreType.Apple:
			session.appleCount += amount;
			break;
		}
	}

	public int GetWorldCount()
	{
		XMLNodeList worlds = m_levelData.GetNodeList("levels>0>world");
		return worlds == null ? 0 : worlds.Count;
	}

	public int GetLevelCount(int world)
	{
		// An out-of-range world gives 0 levels, so GetLevelInfo(world, level, ...) then returns
		// false for it.
		if(world < 1 || world > GetWorldCount())
			return 0;

		XMLNodeList levels = m_levelData.GetNodeList("levels>0>world>" + (world - 1) + ">level");
		return levels == null ? 0 : levels.Count;
	}

	public bool GetLevelInfo(int world, int level, out string scene, out int numRotations)
	{
		scene = string.Empty;
		numRotations = 0;

		if(level < 1 || level > GetLevelCount(world))
			return false;

		// World 2, level 3 reads the path "levels>0>world>1>level>2".
		XMLNode node = m_levelData.GetNode("levels>0>world>" + (world - 1) + ">level>" + (level - 1));
		scene = node.GetValue("@scene");
		numRotations = int.Parse(node.GetValue("@rotations"));
		return true;
	}

	public void GetLevelInfo(string scene, out int world, out int level, out int numRotations)
	{
		string levelScene;
		// On a match it returns with world, level and numRotations already holding that entry's
		// values.
		for(world = 1; world <= GetWorldCount(); ++world)
		{
			for(level = 1; level <= GetLevelCount(world); ++level)
			{
				if(GetLevelInfo(world, level, out levelScene, out numRotations) && levelScene == scene)
					return;
			}
		}

		// An unlisted scene gives all three as 0.
		world = level = numRotations = 0;
	}

	public void GetPlayerProgress(out int world, out int level)
	{
		world = game.progressWorld;
		level = game.progressLevel;
	}

	public void UnlockLevel(int world, int level)
	{
		// Compares world first, then level: (2,1) replaces (1,5), but an earlier level never
		// lowers the progress.
		if(world > game.progressWorld || (world == game.progressWorld && level > game.progressLevel))
		{
			game.progressWorld = world;
			game.progressLevel = level;
		}
	}

	public GameObject GetPlayer()
	{
		return GameObject.FindGameObjectWithTag("Player");
	}

	public bool IsMobileDevice()
	{
		return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
	}

	public void PauseGame()
	{
		// The guard stops a second pause from saving the zero time scale and losing the real one.
		if(!IsPaused())
		{
			session.savedTimeScale = Time.timeScale;
			Time.timeScale = 0;
		}
	}

	public void UnPauseGame()
	{
		if(IsPaused())
			Time.timeScale = session.savedTimeScale;
	}

	public bool IsPaused()
	{
		// Any code that sets the time scale to 0 also counts as paused here.
		return Time.timeScale == 0;
	}

	public void OnPlayerDeath()
	{
		LoadManager.Instance.ReloadLevel();
	}

	public void OnCompleteLevel(float hudDelay, float overlayDelay)
	{
		Invoke("HideHUD", hudDelay);
		Invoke("ShowLevelCompleted", overlayDelay);
	}

	void HideHUD()
	{
		GUIManager.Instance.MainHUD.SetVisibility(false);
	}

	void ShowLevelCompleted()
	{
		LoadManager.Instance.QueueOverlay("LevelCompleted");
	}

	/// <summary>
	/// Goes to the next level of the world, else level 1 of the next world; after the last level
	/// of the last world it goes back to the world select.
	/// </summary>
	public void AdvanceLevel()
	{
		int world = session.selectedWorld;
		int level = session.selectedLevel + 1;
		string scene;
		int numRotations;

		// With 3 levels in world 1, level 3 tries level 4, fails and moves on to world 2, level 1.
		if(!GetLevelInfo(world, level, out scene, out numRotations))
		{
			world++;
			level = 1;
		}

		if(GetLevelInfo(world, level, out scene, out numRotations))
		{
			session.selectedWorld = world;
			session.selectedLevel = level;
			LoadManager.Instance.QueueNavigation(scene);
		}
		else
		{
			LoadManager.Instance.QueueNavigation("WorldSelect");
		}
	}

	public void QueueGameSave()
	{
		m_saveQueued = true;
	}

	void LoadGame()
	{
		game = new GameData();
		// Settings that were never saved default to the current screen, music and sound on and
		// progress at world 1, level 1.
		game.screenWidth = PlayerPrefs.GetInt("ScreenWidth", Screen.width);
		game.screenHeight = PlayerPrefs.GetInt("ScreenHeight", Screen.height);
		game.fullScreenMode = PlayerPrefs.GetInt("FullScreen", Screen.fullScreen ? 1 : 0) == 1;
		game.musicOn = PlayerPrefs.GetInt("MusicOn", 1) == 1;
		game.soundOn = PlayerPrefs.GetInt("SoundOn", 1) == 1;
		game.progressWorld = PlayerPrefs.GetInt("ProgressWorld", 1);
		game.progressLevel = PlayerPrefs.GetInt("ProgressLevel", 1);

		for(int world = 1; world <= GetWorldCount(); ++world)
		{
			// Key "2-3" is read from "GoldenApples_2-3"; an entry is made for every listed level,
			// so SaveGame writes them all.
			for(int level = 1; level <= GetLevelCount(world); ++level)
				game.goldenAppleCount[world + "-" + level] = PlayerPrefs.GetInt("GoldenApples_" + world + "-" + level, 0);
		}
	}

	void SaveGame()
	{
		PlayerPrefs.SetInt("ScreenWidth", game.screenWidth);
		PlayerPrefs.SetInt("ScreenHeight", game.screenHeight);
		PlayerPrefs.SetInt("FullScreen", game.fullScreenMode ? 1 : 0);
		PlayerPrefs.SetInt("MusicOn", game.musicOn ? 1 : 0);
		PlayerPrefs.SetInt("SoundOn", game.soundOn ? 1 : 0);
		PlayerPrefs.SetInt("ProgressWorld", game.progressWorld);
		PlayerPrefs.SetInt("ProgressLevel", game.progressLevel);

		// Writes every key in the dictionary, including any added after loading.
		foreach(string key in game.goldenAppleCount.Keys)
			PlayerPrefs.SetInt("GoldenApples_" + key, game.goldenAppleCount[key]);

		PlayerPrefs.Save();
	}
}
