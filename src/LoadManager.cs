using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Persistent scene loader: navigation and overlays are queued and done in the next Update; GameManager
/// is told of a navigated scene as its load is issued, and "TransitionScreenEnd" is posted once it is up.
/// </summary>
public class LoadManager : MonoBehaviour
{
	private static LoadManager m_instance;

	private int m_navigationFrame;
	private int m_overlayFrame;
	private string m_nextScene;
	private bool m_loading = false;
	private bool m_loaded = false;

	private bool m_overlayQueued = false;
	private string m_nextOverlay;
	private List<Transform> m_rootsBeforeOverlay;
	private List<GameObject> m_overlayObjects = new List<GameObject>();

	public static LoadManager Instance
	{
		get
		{
			if(m_instance == null)
			{
				m_instance = FindObjectOfType(typeof(LoadManager)) as LoadManager;
				if(m_instance == null)
					m_instance = new GameObject("LoadManager").AddComponent<LoadManager>();
			}
			return m_instance;
		}
	}

	public void Awake()
	{
		m_instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void QueueNavigation(string scene)
	{
		m_nextScene = scene;
		m_navigationFrame = Time.frameCount;
	}

	/// <summary>
	/// The level being played is the scene loaded beneath any overlay.
	/// </summary>
	public string GetCurrentLevel()
	{
		return Application.loadedLevelName;
	}

	public void ReloadLevel()
	{
		QueueNavigation(GetCurrentLevel());
	}

	/// <summary>
	/// A scene name loads that overlay over the current scene; null removes the overlay that is up.
	/// </summary>
	public void QueueOverlay(string scene)
	{
		m_overlayQueued = true;
		m_nextOverlay = scene;
		m_overlayFrame = Time.frameCount;
	}

	public void Update()
	{
		// Loads requested last frame have happened by now: the new scene is up.
		if(m_loading)
		{
			m_loading = false;
			m_loaded = true;
		}

		if(m_rootsBeforeOverlay != null)
		{
			foreach(Transform root in GetRoots())
			{
				if(!m_rootsBeforeOverlay.Contains(root))
					m_overlayObjects.Add(root.gameObject);
			}
			m_rootsBeforeOverlay = null;
		}

		// Requests wait for the frame after the one that made them.
		if(m_nextScene != null && Time.frameCount != m_navigationFrame)
		{
			Application.LoadLevel(m_nextScene);
			GameManager.Instance.OnSceneLoaded(m_nextScene);
			m_nextScene = null;
			m_loading = true;
			m_overlayObjects.Clear();
		}

		if(m_overlayQueued && Time.frameCount != m_overlayFrame)
		{
			m_overlayQueued = false;

			foreach(GameObject obj in m_overlayObjects)
			{
				if(obj != null)
					Destroy(obj);
			}
			m_overlayObjects.Clear();

			if(m_nextOverlay != null)
			{
				m_rootsBeforeOverlay = GetRoots();
				Application.LoadLevelAdditive(m_nextOverlay);
			}
		}
	}

	public void LateUpdate()
	{
		// Posted after the new scene's first Update, so its screens have registered by now.
		if(m_loaded)
		{
			m_loaded = false;
			EventSystem.Instance.PostEvent(new EventRequestData("TransitionScreenEnd", "TransitionScreenEnd", gameObject, 0f));
		}
	}

	List<Transform> GetRoots()
	{
		List<Transform> roots = new List<Transform>();
		foreach(Transform t in FindObjectsOfType(typeof(Transform)))
		{
			if(t.parent == null)
				roots.Add(t);
		}
		return roots;
	}
}
