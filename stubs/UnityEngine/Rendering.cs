// Stands in for the Unity engine: sprites, renderers, camera, light, animator and audio hold the state scripts set.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Sprite : Object
	{
		public Bounds bounds = new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f));
		public float pixelsPerUnit = 100f;
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Material() { }
		public Material(Material source) { color = source.color; name = source.name; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		public string sortingLayerName = "Default";
		public Material sharedMaterial;
		public Material material { get => sharedMaterial ?? (sharedMaterial = new Material()); set => sharedMaterial = value; }
		public bool isVisible => enabled && gameObject.activeInHierarchy;
		public virtual Bounds bounds => new Bounds(transform.position, transform.lossyScale);
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX, flipY;
		public override Bounds bounds => sprite == null ? new Bounds(transform.position, Vector3.zero)
			: new Bounds(transform.TransformPoint(sprite.bounds.center), Vector3.Scale(sprite.bounds.size, transform.lossyScale));
	}

	public static class Screen
	{
		public static int width => 1920;
		public static int height => 1080;
		public static bool fullScreen { get; set; } = true;
	}

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f, fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, depth;
		public bool orthographic = true;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;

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
		public int pixelWidth => Screen.width;
		public int pixelHeight => Screen.height;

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
		public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
		public Vector3 ViewportToWorldPoint(Vector3 v) => ScreenToWorldPoint(new Vector3(v.x * Screen.width, v.y * Screen.height, v.z));
		public Vector3 WorldToViewportPoint(Vector3 w) { var s = WorldToScreenPoint(w); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
	}

	public enum LightType { Spot, Directional, Point, Area }

	public class Light : Behaviour
	{
		public LightType type = LightType.Point;
		public Color color = Color.white;
		public float intensity = 1f, range = 10f, spotAngle = 30f;
	}

	public class RuntimeAnimatorController : Object { }

	// Remembers what the scripts ask for; there are no clips, so nothing moves by itself.
	public class Animator : Behaviour
	{
		public float speed = 1f;
		public RuntimeAnimatorController runtimeAnimatorController;
		public bool applyRootMotion;
		[NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		[NonSerialized] readonly HashSet<string> triggers = new HashSet<string>();

		// Stand-in only: the last state played and the last trigger set.
		public string currentState { get; private set; }
		public string lastTrigger { get; private set; }
		public bool IsTriggerSet(string name) => triggers.Contains(name);

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { currentState = stateName; }
		public void SetTrigger(string name) { triggers.Add(name); lastTrigger = name; }
		public void ResetTrigger(string name) { triggers.Remove(name); }
		public void SetBool(string name, bool value) => parameters[name] = value;
		public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
		public void SetFloat(string name, float value) => parameters[name] = value;
		public float GetFloat(string name) => parameters.TryGetValue(name, out var v) && v is float f ? f : 0f;
		public void SetInteger(string name, int value) => parameters[name] = value;
		public int GetInteger(string name) => parameters.TryGetValue(name, out var v) && v is int i ? i : 0;
	}

	public class AudioClip : Object
	{
		// Settable in the stand-in; 0 means "unknown", and a source playing it then stays playing until Stop.
		public float length { get => m_Length; set => m_Length = value; }
		float m_Length;
	}

	public static class AudioListener
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}

	// No sound: isPlaying is true from Play until Stop, or until a non-looping clip of known length has run out (real time).
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f, spatialBlend;
		public bool loop, mute, playOnAwake = true;
		[NonSerialized] bool playing;
		[NonSerialized] double startedAt;

		// Stand-in only: the last clip given to PlayOneShot and how many one-shots were played.
		public AudioClip lastOneShot { get; private set; }
		public int oneShotCount { get; private set; }

		public bool isPlaying => playing && (loop || clip == null || clip.length <= 0f || Time.unscaledD - startedAt < clip.length);
		public void Play() { if (!isActiveAndEnabled) return; playing = true; startedAt = Time.unscaledD; }
		public void Play(ulong delay) => Play();
		public void PlayDelayed(float delay) => Play();
		public void PlayOneShot(AudioClip c) => PlayOneShot(c, 1f);
		public void PlayOneShot(AudioClip c, float volumeScale) { if (!isActiveAndEnabled) return; lastOneShot = c; oneShotCount++; }
		public void Stop() { playing = false; }
		public void Pause() { playing = false; }
		public void UnPause() { playing = true; }
		public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume = 1f) { }

		internal override void EngineEnable() { if (playOnAwake && clip != null) Play(); }
		internal override void EngineDisable() { playing = false; }
	}

	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

	[RequireComponent(typeof(RectTransform))]
	public class Canvas : Behaviour
	{
		public RenderMode renderMode;
		public int sortingOrder;
		public Camera worldCamera;
	}
}

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
