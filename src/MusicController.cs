/// Music Controller
/// 
/// Controls and manages the playing of all music throughout the game. 
/// 
using UnityEngine;
using System;

public class MusicController : MonoBehaviour 
{
	public enum MusicTrackEvent
	{
		None,
		MainMenuTrack,
		SpringTrack,
		SummerTrack,
		FallTrack,
		WinterTrack
	}
	
	[Serializable]
	public class MusicTrack
	{
		public MusicTrackEvent musicEvent;
		public string musicClipName = string.Empty;
	}
	
	public MusicTrack[] musicTrackList;
	
	public float mufflePercentage = 0.25f;
	
	private AudioSource audioPlayer;
	private float volume;
	private MusicTrackEvent currentTrack;
	
	private bool isEnabled = true;
	private bool muffled = false;

	public MusicTrackEvent CurrentTrack
	{
		get { return currentTrack; }
		set { currentTrack = value; }
	}
	
	public bool Muffled
	{
		get { return muffled; }
	}
	
	public void Start()
	{
		// Either use the AudioSource attached to this gameobject or
		// create a new one
		if(GetComponent<AudioSource>())
		{
			audioPlayer = GetComponent<AudioSource>();
		}
		else
		{
			audioPlayer = gameObject.AddComponent<AudioSource>(); 
		}
		
		// Make sure it loops
		audioPlayer.loop = true;
		
		// Make the default the same as what's in the editor
		volume = audioPlayer.volume;
		
		// Set this gameobject's transform to the same as the one for SoundManager
		gameObject.transform.position = SoundManager.Instance.transform.position;
		
		// This is a singleton class, so it shouldn't be destroyed upon
		// loading new levels
		DontDestroyOnLoad(gameObject);
		
		// Has the player enabled music?
		isEnabled = GameManager.Instance.game.musicOn;
	}

	// Update is called once per frame
	public void Update () 
	{
		// Check to see if music has been turned off
		if(audioPlayer.isPlaying && isEnabled == false)
		{
			audioPlayer.Stop();
		}
	}
	
	public void ChangeTrack(string track)
	{
		switch(track)
		{
			// Unrecognized names are ignored.
			case "None":
				ChangeTrack(MusicTrackEvent.None);
				break;
			case "Menu":
				ChangeTrack(MusicTrackEvent.MainMenuTrack);
				break;
			case "Spring":
				ChangeTrack(MusicTrackEvent.SpringTrack);
				break;
			case "Summer":
				ChangeTrack(MusicTrackEvent.SummerTrack);
				break;
			case "Fall":
				ChangeTrack(MusicTrackEvent.FallTrack);
				break;
			case "Winter":
				ChangeTrack(MusicTrackEvent.WinterTrack);
				break;
			default:
				break;
		}
	}

	// Changes the current music track being played
	public void ChangeTrack(MusicTrackEvent track)
	{
		// Only update the track if it's different than what we are currently playing
		// and it's enabled
		if(isEnabled == false || track == currentTrack)
			return;

		
		if(track == MusicTrackEvent.None)
		{
			audioPlayer.Stop();
			audioPlayer.clip = null;
		}
		else
		{
			// Find tracks that match this specifed event, are not null or empty, and do not match the current track
			System.Collections.Generic.List<string> musicClipChoices = new System.Collections.Generic.List<string>();
			foreach(MusicTrack musicTrack in musicTrackList)
			{
				if(string.IsNullOrEmpty(musicTrack.musicClipName) == false && 
				   musicTrack.musicEvent == track)
				{
					if(audioPlayer.clip != null)
					{
						// Skips the clip already loaded so the random pick changes track. If that
						// is the event's only clip, nothing is chosen and the old clip keeps
						// playing.
						if(musicTrack.musicClipName != audioPlayer.clip.name)
						{
							musicClipChoices.Add(musicTrack.musicClipName);
						}
					}
					else
					{
						musicClipChoices.Add(musicTrack.musicClipName);
					}
				}
			}

			// Pick a random track to play
			int numTracks = musicClipChoices.Count;
			if(numTracks > 0)
			{
				// The integer overload excludes the maximum, so the index is 0 to numTracks - 1.
				int myIndex = UnityEngine.Random.Range(0, numTracks);
				string trackName = musicClipChoices[myIndex];
				
				// Load the new track					
				audioPlayer.clip = Resources.Load("Audio/Tracks/"+trackName, typeof(AudioClip)) as AudioClip;

				// Set it to play
				if(IsEnabled())
				{
					audioPlayer.Play();
				}
				
				// Set only when a clip was chosen, so a failed change is retried on the next call.
				currentTrack = track;
			}
		}
	}
	
	// Play the current track
	public void Play()
	{
		audioPlayer.Play();
	}
	
	// Stop the current track
	public void Stop()
	{
		audioPlayer.Stop();
	}
	
	// Toggle the music on or off
	public void Toggle()
	{
		isEnabled = !isEnabled;
		if(isEnabled)
		{
			// Play the music
			audioPlayer.Play();
		}
		else
		{
			// Pause and stop the music
			audioPlayer.Pause();
			audioPlayer.Stop();
		}
		
		// Save the setting
		GameManager.Instance.game.musicOn = isEnabled;
	}
	
	public bool IsPlaying()
	{
		return audioPlayer.isPlaying;
	}

	public bool IsEnabled()
	{
		return isEnabled;
	}
	
	/// <summary>
	/// Switches only the AudioSource component and leaves isEnabled and the saved setting
	/// unchanged.
	/// </summary>
	public void SetisEnabled(bool active)
	{
		audioPlayer.enabled = active;
		
		if(active == false)
		{
			Stop();
		}
		else
		{
			Play();
		}
	}

	public void SetVolume(float percentage)
	{
		// Takes 0 to 100, e.g. 50 gives 0.5. This replaces any muffle without clearing the muffled
		// flag.
		volume = percentage/100f;
		audioPlayer.volume = volume;
	}
	
	public float GetVolume()
	{
		return volume;
	}
	
	public void Muffle()
	{
		muffled = true;
		// With volume 0.5 and the default 0.25, this plays at 0.125. The unmuffled level stays in
		// volume for Unmuffle.
		audioPlayer.volume = volume * mufflePercentage;
	}
	
	public void Unmuffle()
	{
		muffled = false;
		audioPlayer.volume = volume;
	}
	
	public bool Enabled()
	{
		return isEnabled;
	}
}
