// Stand-in for UnityEngine's rendering, camera, audio, animation, particle and text components (they hold their values; nothing is drawn or heard; audio and animation print what plays).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		// Takes the size from a PNG header (the pixels are not kept).
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			return true;
		}
	}

	public class Material : Object
	{
		internal Renderer owner;
		public Texture mainTexture;
		public Material() { }
		public Material(Material source) { name = source.name; mainTexture = source.mainTexture; }
	}

	public class Renderer : Component
	{
		Material mat;
		Bounds? box;
		public bool enabled { get; set; } = true;
		// As in Unity, reading material gives this renderer its own copy first.
		public Material material
		{
			get { if (mat == null || mat.owner != this) { mat = mat == null ? new Material() : new Material(mat); mat.owner = this; } return mat; }
			set => mat = value;
		}
		// A unit cube's box at the transform unless the host sets one.
		public Bounds bounds { get => box ?? new Bounds(transform.position, transform.lossyScale); set => box = value; }
		// Seen when enabled and in front of the main camera.
		public bool isVisible
		{
			get
			{
				Camera c = Camera.main;
				return enabled && c != null && Vector3.Dot(bounds.center - c.transform.position, c.transform.forward) > 0;
			}
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public float[] layerCullDistances = new float[32];
		public static Camera main
		{
			get { GameObject go = GameObject.FindWithTag("MainCamera"); return go != null ? go.GetComponent<Camera>() : null; }
		}
	}

	public class AudioClip : Object
	{
		public float length { get; }
		public AudioClip(string name = "clip", float length = 1f) { this.name = name; this.length = length; }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}

	public class AudioSource : Behaviour
	{
		float started = -1;
		public AudioClip clip;
		public bool mute, loop;
		public float pitch = 1f;
		// Prints what plays, as the MasterAudio stand-in does.
		public void Play()
		{
			started = clip != null ? Time.time : -1;
			if (clip != null) Debug.Log("AudioSource: '" + name + "' plays '" + clip.name + "'");
		}
		public void Pause() => started = -1;
		public bool isPlaying => started >= 0 && clip != null && (loop || Time.time - started < clip.length);
	}

	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class Animation : Behaviour
	{
		string playing;
		public WrapMode wrapMode;
		// Prints a clip as it starts playing, as the MasterAudio stand-in does.
		public bool Play(string animation)
		{
			if (playing != animation) Debug.Log("Animation: '" + name + "' plays " + (animation == "" ? "its default clip" : "'" + animation + "'"));
			playing = animation;
			return true;
		}
		public bool Play() => Play("");
		public bool isPlaying => playing != null;
		public bool IsPlaying(string name) => playing == name;
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> flags = new Dictionary<string, bool>();
		public void SetTrigger(string name) => flags[name] = true;
		public bool GetBool(string name) => flags.TryGetValue(name, out bool b) && b;
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	public class TextMesh : Component
	{
		public string text;
	}

	public class GUITexture : Behaviour { }
}
