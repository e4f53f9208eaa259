/*
 * Plays sounds for posted events: EvaluateEvent plays every list entry whose eventID matches, but
 * only while sound is on. The first firing of an entry creates a child object with an AudioSource
 * for its node. Every firing loads the clip again from Resources/Audio. Nodes added through
 * OnStartSoundNode are updated each frame while IsUpdating holds and dropped once it turns false.
 * Toggle flips soundOn in GameData, stops the updating nodes when sound is turned off, and queues
 * a save.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Persistent sound player: a posted event whose ID is listed plays that entry's AudioNode while
/// sound is on, and playing nodes are updated here until they finish.
/// </summary>
public class SoundManager : MonoBehaviour
{
	[System.Serializable]
	public class SoundEvent
	{
		public string eventID;
		// Clip name under Resources/Audio/
		public string clipName;
		public AudioNode audioNode = new AudioNode();
		// Taken at the first firing: the node clears its own fade once a fade ends.
		[System.NonSerialized] public AudioNode.Fade configuredFade;
	}

	public List<SoundEvent> soundEventList = new List<SoundEvent>();

	private float m_globalVolume = 1.0f;

	private static SoundManager m_instance;

	private List<AudioNode> m_updatingNodes = new List<AudioNode>();

	public float GlobalVolume
	{
		get { return m_globalVolume; }
		set { m_globalVolume = value; }
	}

	public static SoundManager Instance
	{
		get
		{
			if(m_instance == null)
			{
				m_instance = FindObjectOfType(typeof(SoundManager)) as SoundManager;
				if(m_instance == null)
					m_instance = new GameObject("SoundManager").AddComponent<SoundManager>();
			}
			return m_instance;
		}
	}

	public void Awake()
	{
		m_instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void Update()
	{
		// Walks a copy, so nodes can be removed from the list during the loop.
		foreach(AudioNode node in m_updatingNodes.ToArray())
		{
			if(node.IsUpdating)
				node.Update();
			else
				m_updatingNodes.Remove(node);
		}
	}

	public void OnStartSoundNode(AudioNode node)
	{
		// A node already in the list is not added twice.
		if(!m_updatingNodes.Contains(node))
			m_updatingNodes.Add(node);
	}

	public void EvaluateEvent(EventRequestData data)
	{
		// With sound off, nothing is created or played.
		if(!IsEnabled())
			return;

		foreach(SoundEvent soundEvent in soundEventList)
		{
			// Several entries may share one eventID, and each of them plays.
			if(soundEvent.eventID == data.eventID)
			{
				AudioNode node = soundEvent.audioNode;
				if(node.AudioObject == null)
				{
					node.AudioObject = new GameObject("Sound_" + soundEvent.eventID);
					node.AudioObject.transform.parent = transform;
					node.AudioPlayer = node.AudioObject.AddComponent<AudioSource>();
					soundEvent.configuredFade = node.fadeSetting;
				}
				// Each firing starts from the fade as first configured.
				node.fadeSetting = soundEvent.configuredFade;
				node.SoundManager = this;
				node.AudioPlayer.clip = Resources.Load("Audio/" + soundEvent.clipName, typeof(AudioClip)) as AudioClip;
				node.Play();
			}
		}
	}

	public void Toggle()
	{
		GameData game = GameManager.Instance.game;
		game.soundOn = !game.soundOn;

		if(!game.soundOn)
		{
			// Only nodes still in the update list are stopped.
			foreach(AudioNode node in m_updatingNodes)
				node.Stop();
		}

		GameManager.Instance.QueueGameSave();
	}

	public bool IsEnabled()
	{
		return GameManager.Instance.game.soundOn;
	}
}
