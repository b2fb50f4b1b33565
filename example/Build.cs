using UnityEngine;

/// <summary>
/// Small helpers for the scene and prefab builders: what the engine's editor would have made by hand.
/// </summary>
public static class Build
{
	/// <summary>A new object named name under parent (or at the root), with the tag when one is given.</summary>
	public static GameObject Go(string name, Transform parent = null, string tag = null)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		if (tag != null) go.tag = tag;
		return go;
	}

	/// <summary>A new object under parent with one component, returned.</summary>
	public static T Go<T>(string name, Transform parent = null, string tag = null) where T : Component
	{
		return Go(name, parent, tag).AddComponent<T>();
	}

	/// <summary>A blank placeholder sprite named after what it stands for.</summary>
	public static Sprite Sprite(string name)
	{
		return new Sprite { name = name };
	}

	/// <summary>A silent placeholder clip named after what it stands for.</summary>
	public static AudioClip Clip(string name)
	{
		return new AudioClip { name = name };
	}
}
