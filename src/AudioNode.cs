/*
 * Plays one AudioSource with an optional fade-in or fade-out and optional looping. Play sets a
 * target volume from the SoundManager's GlobalVolume, clamped to MaxVolume. It then starts the
 * source, reports itself through OnStartSoundNode and sets IsUpdating. Each Update call moves the
 * fade forward by Time.deltaTime and handles the end of the clip. The fade timer and the start and
 * target volumes are private state shared by Play, Update and SetVolume.
 */
using UnityEngine;
using System;

[System.Serializable]
public class AudioNode
{
	public enum Fade
	{
		None,
		In,
		Out
	}

	private GameObject m_audioObject;
	private AudioSource m_audioPlayer;

	private bool m_isUpdating;

	private SoundManager m_soundManager;

	public bool randomizePitch = false;

	private float m_initialVolume;

	public Fade fadeSetting = Fade.None;

	private float timer = 0;

	public float fadeSpeed = 1.0f;

	private float m_volume = 1.0f;
	private float m_desiredVolume = 1.0f;
	private float m_maxVolume = 1.0f;

	public bool loop = false;

	public GameObject AudioObject
	{
		get { return m_audioObject; }
		set { m_audioObject = value; }
	}

	public AudioSource AudioPlayer
	{
		get { return m_audioPlayer; }
		set { m_audioPlayer = value; }
	}

	public bool IsUpdating
	{
		get { return m_isUpdating; }
		set { m_isUpdating = value; }
	}

	public SoundManager SoundManager
	{
		get { return m_soundManager; }
		set { m_soundManager = value; }
	}

	public float MaxVolume
	{
		get { return m_maxVolume; }
		set { m_maxVolume = value; }
	}

	public void Update()
	{
		// The source gets the volume computed on the previous call, so each new fade value is
		// heard one Update later.
		m_audioPlayer.volume = m_volume;
		
		if(m_audioPlayer.isPlaying)
		{
			switch(fadeSetting)
			{
				case Fade.None:
				m_volume = m_desiredVolume;
				break;

				case Fade.In:
				{
				timer += Time.deltaTime;
				
				// The volume is interpolated from the start value to the target over fadeSpeed
				// seconds. For example, with fadeSpeed 1 and deltaTime 0.25 it reaches 25%, 50%
				// and 75%, then snaps to the target once timer reaches 1.
				m_volume = Mathf.Lerp(m_initialVolume, m_desiredVolume, timer/fadeSpeed);

				if(timer >= fadeSpeed)
				{
					timer = 0;
						m_volume = m_desiredVolume;
						// A finished fade sets the mode to None, so a looped replay starts at full
						// volume with no fade.
						fadeSetting = Fade.None;
				}
				break;
				}
					
				case Fade.Out:
				{
				timer += Time.deltaTime;
				
				m_volume = Mathf.Lerp(m_initialVolume, m_desiredVolume, timer/fadeSpeed);
				
				if(timer >= fadeSpeed)
				{
					timer = 0;
						m_volume = m_desiredVolume;
						fadeSetting = Fade.None;
				}
					break;
				}
			}
		}
		else
		{
			// This runs once the source is no longer playing: a looping node restarts through
			// Play, and any other node clears IsUpdating.
			OnNodeFinish();
		}
	}

	void OnNodeFinish()
	{
		if(loop)
		{
			Play();
			return;
		}
		else
		{
			m_isUpdating = false;
		}
	}

	public void Play()
	{
		if(m_audioPlayer.clip != null)
		{
			switch(fadeSetting)
			{
				case Fade.None:
				m_audioPlayer.volume = m_desiredVolume = Mathf.Clamp(m_soundManager.GlobalVolume, 0, m_maxVolume);
				break;
				
				case Fade.In:
				m_audioPlayer.volume = 0;
				m_desiredVolume = Mathf.Clamp(m_soundManager.GlobalVolume, 0, m_maxVolume);
				break;
				
				case Fade.Out:
				m_audioPlayer.volume = m_desiredVolume = Mathf.Clamp(m_soundManager.GlobalVolume, 0, m_maxVolume);
				// A fade-out starts at the resolved volume, which is stored as m_initialVolume
				// below, and moves toward zero.
				m_desiredVolume = 0;
				break;
			}
			
			m_audioPlayer.Play();
			
			m_soundManager.OnStartSoundNode(this);
			m_isUpdating = true;
			
			m_initialVolume = m_audioPlayer.volume;
			m_volume = m_audioPlayer.volume;
		}
	}

	public void SetVolume(float v)
	{
		// The call is ignored while a fade runs, so the fade's start and end volumes are not
		// overwritten.
		if(fadeSetting == Fade.None)
		{
			if(v > m_maxVolume)
				v = m_maxVolume;

			m_audioPlayer.volume = m_volume = m_desiredVolume = v;
			m_initialVolume = v;
		}
	}

	public void Stop()
	{
		m_audioPlayer.Stop ();
		// Once the clip is cleared, Play does nothing until a new clip is assigned.
		m_audioPlayer.clip = null;
		m_isUpdating = false;
	}

}
