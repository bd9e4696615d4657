// Stand-in for Dark Tonic's Master Audio (audio output): sounds and playlists print what would play.
using UnityEngine;

namespace DarkTonic.MasterAudio
{
	public static class MasterAudio
	{
		public static void PlaySound(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f,
			string variationName = null, bool isChaining = false, bool isSingleSubscribedPlay = false)
		{
			// Plays nothing and only writes the request to the log, while Master Audio plays a
			// variation of the named sound group; the 3D overloads below do the same.
			Debug.Log("MasterAudio: play '" + sType + "'" + (variationName != null ? " variation '" + variationName + "'" : "")
				+ (volumePercentage != 1f ? " volume " + volumePercentage : "") + (pitch.HasValue && pitch.Value != 1f ? " pitch " + pitch.Value : "")
				+ (delaySoundTime > 0f ? " after " + delaySoundTime + " s" : ""));
		}

		public static void PlaySoundAndForget(string sType) { PlaySound(sType); }

		public static void PlaySound3DAndForget(string sType) { PlaySound(sType); }

		public static void PlaySound3DAtVector3(string sType, Vector3 sourcePosition)
		{
			Debug.Log("MasterAudio: play '" + sType + "' at " + sourcePosition);
		}
	}

	public class PlaylistController : MonoBehaviour
	{
		float volume = 1f;
		AudioSource source;

		public static PlaylistController InstanceByName(string playlistControllerName)
		{
			foreach (PlaylistController pc in FindObjectsOfType<PlaylistController>())
				if (pc.name == playlistControllerName)
					return pc;
			Debug.LogError("MasterAudio: no Playlist Controller named '" + playlistControllerName + "'");
			return null;
		}

		void Start() { Debug.Log("MasterAudio: playlist '" + name + "' playing"); }

		public float PlaylistVolume
		{
			get { return volume; }
			set { volume = value; Debug.Log("MasterAudio: playlist '" + name + "' volume " + value); }
		}

		public AudioSource ActiveAudioSource
		{
			get
			{
				if (source == null)
					source = GetComponent<AudioSource>();
				if (source == null)
					source = gameObject.AddComponent<AudioSource>();
				return source;
			}
		}
	}
}
