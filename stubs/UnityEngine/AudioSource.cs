// Stand-in for the engine's AudioSource: keeps the playing state (a play lasts the clip's length
// unless it loops); no sound is made.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		bool playing;
		float started;

		public bool isPlaying
		{
			get { return playing && enabled && clip != null && (loop || Time.time - started < clip.length); }
		}

		public void Play()
		{
			playing = true;
			started = Time.time;
		}

		public void Stop()
		{
			playing = false;
		}

		public void Pause()
		{
			playing = false;
		}
	}
}
