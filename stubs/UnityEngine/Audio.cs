// Stand-in for the game engine's audio: nothing is heard; a source "plays" for its clip's length
// of game time.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length = 1f;
		public AudioClip() { }
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		float startedAt = -1f, pausedAfter = -1f;

		public bool isPlaying
		{
			get
			{
				if (startedAt < 0 || pausedAfter >= 0 || clip == null) return false;
				return loop || Time.time - startedAt < clip.length;
			}
		}

		public void Play()
		{
			startedAt = pausedAfter >= 0 ? Time.time - pausedAfter : Time.time;
			pausedAfter = -1f;
		}

		public void Pause()
		{
			if (isPlaying) pausedAfter = Time.time - startedAt;
		}

		public void Stop() { startedAt = -1f; pausedAfter = -1f; }
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}
}
