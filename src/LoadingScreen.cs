/*
 * Runs a timed loading sequence from Update and animates a dot label at the same time. It waits
 * m_loadStartTime, spawns the game manager prefab, waits m_gameLoadTime, spawns the music prefab,
 * waits m_musicLoadTime, then queues navigation to the main menu. One m_timer serves every wait
 * and is reset on each exit, so with the default values the menu is queued after about 1 + 3 + 1 =
 * 5 seconds.
 */
using UnityEngine;

public class LoadingScreen : MonoBehaviour
{
	/// <summary>
	/// Order matters: the waiting states advance with ++, so each On state must sit directly before
	/// the state that follows it.
	/// </summary>
	public enum LoadingState
	{
		Idle,
		OnLoadingGame,
		LoadingGame,
		OnLoadingMusic,
		LoadingMusic,
		OnLoadComplete,
		LoadComplete
	};
	LoadingState m_loadingState;

	public float m_loadStartTime = 1.0f;
	public float m_musicLoadTime = 1.0f;
	public float m_gameLoadTime = 3.0f;

	public GameObject m_musicPrefab;
	public GameObject m_gameManagerPrefab;
	float m_timer;

	public TextMesh m_ellipsis;
	float m_ellipsisTimer;
	int m_ellipsisCount;

	// Update is called once per frame
	public void Update ()
	{
		LoadingStateUpdate();
		EllipsisUpdate();
	}

	void EllipsisUpdate()
	{
		m_ellipsisTimer += Time.deltaTime;
		// The count shows 1, 2 and 3 dots, then wraps back to 1, one step per full second.
		if( m_ellipsisTimer >= 1.0f )
		{
			m_ellipsisCount++;
			if( m_ellipsisCount > 3 )
				m_ellipsisCount = 1;

			string ellipsis = string.Empty;
			for( int i = 0; i < m_ellipsisCount; ++i )
				ellipsis += ".";
			m_ellipsis.text = ellipsis;
			m_ellipsisTimer = 0.0f;
		}
	}

	void LoadingStateUpdate()
	{
		switch( m_loadingState )
		{
		case LoadingState.Idle:
			m_timer += Time.deltaTime;
			if( m_timer >= m_loadStartTime )
			{
				m_timer = 0.0f;
				m_loadingState++;
			}
			break;
		case LoadingState.OnLoadingGame:
			{
				// The state advances before the spawn, so the prefab is created in one frame only;
				// the next frame is already in LoadingGame.
				m_loadingState++;
				if( m_gameManagerPrefab != null )
				{
					GameObject gameManager = Instantiate( m_gameManagerPrefab ) as GameObject;
					GameManager manager = gameManager.GetComponent<GameManager>();
					if( manager != null )
						manager.temporaryGameManager = false;
					gameManager.transform.position = Vector3.zero; 
				}
			} break;
		case LoadingState.LoadingGame:
			m_timer += Time.deltaTime;
			if( m_timer >= m_gameLoadTime )
			{
				m_timer = 0.0f;
				m_loadingState++;
			}
			break;
		case LoadingState.OnLoadingMusic:
			{
				m_loadingState++;
				if( m_musicPrefab != null )
				{
					GameObject music = Instantiate( m_musicPrefab ) as GameObject;
					music.transform.position = Vector3.zero; 
				}
			}
			break;
		case LoadingState.LoadingMusic:
			m_timer += Time.deltaTime;
			if( m_timer > m_musicLoadTime )
			{
				m_timer = 0.0f;
				m_loadingState++;
			}
			break;
		case LoadingState.OnLoadComplete:

			// load main menu
			LoadManager.Instance.QueueNavigation("MainMenu");
			// LoadComplete has no case, so navigation is queued once and later updates do nothing.
			m_loadingState = LoadingState.LoadComplete;
			break;
		};
	}
}
