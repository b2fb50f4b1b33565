/*
 * Plays the game through Play's scripted input and checks the advice bubble, which is the sprite
 * under the player's "Advice" child. Shown samples that sprite once per frame and records each
 * change to a non-null sprite. The first test follows HelloWorld: it appears at run start, shrinks
 * to zero scale, is written to advices.drs and is not shown again after a restart. The second test
 * queues several advices and checks their order, duplicates, a time-out and suppression while
 * control is disabled.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class AdviceTests
{
	static AdviceHelper Helper => AdviceHelper.Instance;

	/// <summary>
	/// Looked up again on each use, so it follows the player object when a run replaces it.
	/// </summary>
	static SpriteRenderer Bubble => Play.Player.transform.FindChild("Advice").GetComponentInChildren<SpriteRenderer>();

	static Advice Get(string name) => Helper.advices.Single(a => a.name == name);

	/// <summary>Runs the frames and lists the advice bubbles shown over the player, in turn.</summary>
	static List<string> Shown(int frames)
	{
		var shown = new List<string>();
		// Starting from the current sprite means a bubble already showing when Shown is called is
		// not recorded.
		Sprite last = Bubble.sprite;
		for (int i = 0; i < frames; i++)
		{
			Play.Input("frames 1");
			// The same sprite on consecutive frames counts once. With a null frame between two
			// appearances it counts twice: A, null, A records A and A again.
			if (Bubble.sprite != last && Bubble.sprite != null) shown.Add(Bubble.sprite.name.Replace("advice_", ""));
			last = Bubble.sprite;
		}
		return shown;
	}

	[Fact]
	public void HelloWorldIsShownOverThePlayerAtTheRunStartAndOnceOnlySinceItsTimeIsSaved()
	{
		Play.ToMenu();
		Play.Input("click StartGameButton\nframes 5\nclick TutorialPanel\nframes 110");
		Assert.Equal(new[] { "HelloWorld" }, Shown(50));
		Assert.Equal(Vector3.one, Bubble.transform.localScale);
		Play.Input("frames 230");
		Assert.Equal(0f, Bubble.transform.localScale.x);
		Assert.True(File.Exists(Path.Combine(Play.Saves, "advices.drs")));

		Play.Start();
		Play.Input("frames 70");
		Assert.NotEqual(0f, Get("HelloWorld").shownTS);
		Play.StartRun();
		Play.Input("frames 30");
		Assert.NotEqual("advice_HelloWorld", Bubble.sprite?.name);
	}

	[Fact]
	public void ForcedAdviceGoesFirstInTurnCalmWaitsAndLongWaitsTimeOut()
	{
		Play.ToMenu();
		// A shorter display time and time-out let the whole queue play out within the 220 frames
		// sampled below.
		Helper.adviceDuration = 1;
		Helper.adviceTimeOutTime = 2.5f;
		Play.StartRun();
		// All enemies are killed first, so the advice is queued with no living enemy in the room.
		foreach (GameObject e in GameObject.FindGameObjectsWithTag("Enemy"))
			e.GetComponent<EnemyBehaviour>().GetDamage(1000, Vector3.zero);
		Play.Input("frames 150");

		// Five requests, of which three are expected to show: WeaponBreak and AmmoDepleted ahead
		// of ChestOpen, the second ChestOpen merged with the first, and Traps never shown.
		foreach (string name in new[] { "ChestOpen", "WeaponBreak", "AmmoDepleted", "ChestOpen", "Traps" }) Helper.ShowAdvice(name);
		Assert.Equal(new[] { "WeaponBreak", "AmmoDepleted", "ChestOpen" }, Shown(220));
		Assert.Equal(0f, Get("Traps").shownTS); // waited past the time-out: it may come again
		Assert.NotEqual(0f, Get("ChestOpen").shownTS);

		Helper.ShowAdvice("WeaponBreak");
		Helper.ShowAdvice("AmmoDepleted");
		Assert.Equal(new[] { "WeaponBreak", "AmmoDepleted" }, Shown(120));

		// While control disabling is forced, no bubble appears in 60 frames. Once it is cleared,
		// the queued Traps shows within 10 frames.
		GameController.Instance.forceControlDisabling = true;
		Helper.ShowAdvice("Traps");
		Assert.Empty(Shown(60));
		GameController.Instance.forceControlDisabling = false;
		Assert.Equal(new[] { "Traps" }, Shown(10));
	}
}
