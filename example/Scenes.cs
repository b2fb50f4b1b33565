using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The scenes as the engine would load them: 0 the splash, 1 the menu and the game, 2 the level editor.
/// Each builder makes the objects, components and inspector values the scripts expect.
/// </summary>
public static partial class Scenes
{
	public static void Register()
	{
		EngineHost.RegisterScene(0, BuildSplash);
		EngineHost.RegisterScene(1, BuildMenu);
		EngineHost.RegisterScene(2, BuildEditor);
	}

	/// <summary>Scene 0: the studio splash for a second, and the save version check.</summary>
	static void BuildSplash()
	{
		MainCamera(5f);
		Transform canvas = Ui("SplashCanvas", null).transform;
		canvas.gameObject.AddComponent<Canvas>();
		Img("SplashImage", canvas, Build.Sprite("splash_logo"));
		Build.Go<StartSplash>("StartSplash");
		Build.Go<VersionChecker>("VersionChecker").currentVersion = "1.0";
	}

	// ---- small builders shared by the scenes ----

	static Camera MainCamera(float size)
	{
		Camera camera = Build.Go<Camera>("Main Camera", null, "MainCamera");
		camera.orthographic = true;
		camera.orthographicSize = size;
		camera.transform.position = new Vector3(0f, 0f, -10f);
		return camera;
	}

	static EventSystem Events()
	{
		return Build.Go<EventSystem>("EventSystem");
	}

	/// <summary>A UI object (with a RectTransform), inactive when asked.</summary>
	static GameObject Ui(string name, Transform parent, bool active = true)
	{
		GameObject go = Build.Go(name, parent);
		go.AddComponent<RectTransform>();
		if (!active) go.SetActive(false);
		return go;
	}

	static Text Txt(string name, Transform parent, string text = "")
	{
		Text t = Ui(name, parent).AddComponent<Text>();
		t.text = text;
		return t;
	}

	static Image Img(string name, Transform parent, Sprite sprite = null)
	{
		Image i = Ui(name, parent).AddComponent<Image>();
		i.sprite = sprite;
		return i;
	}

	/// <summary>An image with an Animator (hearts, seals, billboard elements).</summary>
	static Image AnimImg(string name, Transform parent, Sprite sprite = null)
	{
		Image i = Img(name, parent, sprite);
		i.gameObject.AddComponent<Animator>();
		return i;
	}

	static Text AnimTxt(string name, Transform parent, string text = "")
	{
		Text t = Txt(name, parent, text);
		t.gameObject.AddComponent<Animator>();
		return t;
	}

	/// <summary>A button (image, button, label) whose onClick calls what the scene wires to it.</summary>
	static Button Btn(string name, Transform parent, string label, UnityAction click, bool active = true)
	{
		GameObject go = Ui(name, parent, active);
		go.AddComponent<Image>().sprite = Build.Sprite("button");
		Button b = go.AddComponent<Button>();
		b.onClick.AddListener(click);
		Txt("Text", go.transform, label);
		return b;
	}

	/// <summary>An image with a tooltip and an Animator: a seal, a perk or a bonus slot.</summary>
	static ShowTooltip TipImg(string name, Transform parent, Sprite sprite, bool inMenu)
	{
		ShowTooltip tip = AnimImg(name, parent, sprite).gameObject.AddComponent<ShowTooltip>();
		tip.text = string.Empty;
		tip.description = string.Empty;
		tip.isInMenu = inMenu;
		return tip;
	}

	/// <summary>The tooltip box: inactive, with its "Text" and "Description" children.</summary>
	static GameObject Tooltip(string name, Transform parent)
	{
		GameObject go = Ui(name, parent);
		go.AddComponent<Image>().sprite = Build.Sprite("tooltip_back");
		go.AddComponent<TooltipView>();
		Txt("Text", go.transform);
		Txt("Description", go.transform);
		go.SetActive(false);
		return go;
	}

	/// <summary>A sound source; sound effects (not music, not the volume preview) follow the SFX volume.</summary>
	static AudioSource Audio(GameObject go, string clip, float volume = 1f, bool sfx = true)
	{
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = clip == null ? null : Build.Clip(clip);
		source.playOnAwake = false;
		source.volume = volume;
		if (sfx) go.AddComponent<VolumeControl>();
		return source;
	}

	/// <summary>count placeholder sprites named prefix1..prefixN (two digits when there are ten or more).</summary>
	static Sprite[] Sprites(string prefix, int count)
	{
		var sprites = new Sprite[count];
		for (int i = 0; i < count; i++) sprites[i] = Build.Sprite(prefix + (i + 1).ToString(count >= 10 ? "00" : "0"));
		return sprites;
	}

	static AudioClip[] Clips(string prefix, int count)
	{
		var clips = new AudioClip[count];
		for (int i = 0; i < count; i++) clips[i] = Build.Clip(prefix + (i + 1));
		return clips;
	}
}
