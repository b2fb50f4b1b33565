// Stands in for the Unity engine: sprites, renderers, camera, light, animator and audio hold the state scripts set.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Sprite : Object
	{
		public Bounds bounds = new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f));
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		public string sortingLayerName = "Default";
		public virtual Bounds bounds => new Bounds(transform.position, transform.lossyScale);
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public override Bounds bounds => sprite == null ? new Bounds(transform.position, Vector3.zero)
			: new Bounds(transform.TransformPoint(sprite.bounds.center), Vector3.Scale(sprite.bounds.size, transform.lossyScale));
	}

	public static class Screen
	{
		public static int width => 1920;
		public static int height => 1080;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public bool orthographic = true;

		// The one the engine calls main: the first enabled camera on an active object tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (var go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					var cam = go.GetComponent<Camera>();
					if (cam != null && cam.enabled) return cam;
				}
				return null;
			}
		}
		public float aspect => (float)Screen.width / Screen.height;

		// Orthographic rule: the screen spans 2*size*aspect by 2*size world units around the camera; z is the distance along its forward.
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			var local = new Vector3((p.x / Screen.width * 2f - 1f) * orthographicSize * aspect, (p.y / Screen.height * 2f - 1f) * orthographicSize, p.z);
			return transform.position + transform.rotation * local;
		}
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			var l = Quaternion.Inverse(transform.rotation) * (w - transform.position);
			return new Vector3((l.x / (orthographicSize * aspect) + 1f) / 2f * Screen.width, (l.y / orthographicSize + 1f) / 2f * Screen.height, l.z);
		}
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f, range = 10f;
	}

	// Remembers what the scripts ask for; there are no clips, so nothing moves by itself.
	public class Animator : Behaviour
	{
		[NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		[NonSerialized] readonly HashSet<string> triggers = new HashSet<string>();

		// Stand-in only: the last state played and the last trigger set.
		public string currentState { get; private set; }
		public string lastTrigger { get; private set; }

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { currentState = stateName; }
		public void SetTrigger(string name) { triggers.Add(name); lastTrigger = name; }
		public void SetBool(string name, bool value) => parameters[name] = value;
	}

	public class AudioClip : Object
	{
		// Settable in the stand-in; 0 means "unknown", and a source playing it then stays playing until Stop.
		public float length { get => m_Length; set => m_Length = value; }
		float m_Length;
	}

	// No sound: isPlaying is true from Play until Stop, or until a non-looping clip of known length has run out (real time).
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop, playOnAwake = true;
		[NonSerialized] bool playing;
		[NonSerialized] double startedAt;

		// Stand-in only: the last clip given to PlayOneShot and how many one-shots were played.
		public AudioClip lastOneShot { get; private set; }
		public int oneShotCount { get; private set; }

		public bool isPlaying => playing && (loop || clip == null || clip.length <= 0f || Time.unscaledD - startedAt < clip.length);
		public void Play() { if (!isActiveAndEnabled) return; playing = true; startedAt = Time.unscaledD; }
		public void PlayOneShot(AudioClip c) => PlayOneShot(c, 1f);
		public void PlayOneShot(AudioClip c, float volumeScale) { if (!isActiveAndEnabled) return; lastOneShot = c; oneShotCount++; }
		public void Stop() { playing = false; }
		public void Pause() { playing = false; }
		public void UnPause() { playing = true; }

		internal override void EngineEnable() { if (playOnAwake && clip != null) Play(); }
		internal override void EngineDisable() { playing = false; }
	}

	[RequireComponent(typeof(RectTransform))]
	public class Canvas : Behaviour { }
}

namespace UnityEngine.Rendering
{
	// GameController names this namespace in a using; nothing in it is called.
	public enum ShadowCastingMode { }
}
