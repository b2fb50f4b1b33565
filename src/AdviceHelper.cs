/*
 * Queues advice bubbles by name and shows them one at a time over the player, remembering when
 * each was shown so one-off advice does not come back in later sessions. ShowAdvice queues
 * matching entries, putting forced ones ahead of ordinary ones. FixedUpdate finds the bubble under
 * the player's Advice child, scales a shown bubble in and out over adviceDuration, and otherwise
 * takes the head of the queue once the last bubble's time is over. Queued advice appears only if
 * it is forced or IsSituationCalm holds, and it is dropped after adviceTimeOutTime. Timestamps are
 * saved by array index, so Save and Load rely on the advices order staying stable.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class AdviceHelper : Singleton<AdviceHelper>
{
	public float adviceDuration = 5;
	public float adviceTimeOutTime = 11;
	/// <summary>
	/// Starts far in the past so the first queued advice is not held back by the adviceDuration
	/// gap.
	/// </summary>
	private float lastAdviceShownTS = -100;
	public Advice[] advices;
	/// <summary>
	/// Maps each advice name to its index in advices; Dictionary.Add throws on a repeated key, so
	/// duplicate names stop Start.
	/// </summary>
	public Dictionary<string, int> advicesMap;

	private float pauseFinishTS = 0;
	private List<Advice> advicesToShow;
	private bool isAdviceShown = false;
	private SpriteRenderer adviceBubble;
	private GameObject player;
	private string saveFile;

	public void Start ()
	{
		advicesToShow = new List<Advice> ();
		advicesMap = new Dictionary<string, int> ();
		int n = 0;
		foreach (Advice adv in advices) {
			advicesMap.Add (adv.name, n);
			n++;
		}

		saveFile = Application.persistentDataPath + "/advices.drs";
		Load ();
	}

	public void ShowAdvice (string name)
	{ 
		if (advicesMap.ContainsKey (name)) {
			Advice advice = advices [advicesMap [name]];
			// A shownTS of 0 means never shown, so advice without showEveryTime is queued at most
			// once until its timestamp is reset.
			if (advice.showEveryTime || advice.shownTS == 0) {

				if (advice.forceShow && !advicesToShow.Contains (advice)) {
					Debug.Log ("Forcing advice " + advice.name + "!");
					// Inserts before the first non-forced entry, so forced advice keeps its
					// request order but goes ahead of all ordinary advice; for example, [F1, A, B]
					// plus forced F2 becomes [F1, F2, A, B]. If every entry is forced, no slot is
					// found and the advice is appended.
					for (int i = 0; i < advicesToShow.Count; i++) {
						if (!advicesToShow [i].forceShow) {
							advicesToShow.Insert (i, advice);
							// Uses the later of now and the pause end, so paused time does not
							// count toward the timeout.
							advice.shownTS = Mathf.Max (Time.time, pauseFinishTS);
							return;
						}
					}
					advicesToShow.Add (advice);
				} else {
					advicesToShow.Add (advice);
				}

				advice.shownTS = Mathf.Max (Time.time, pauseFinishTS);
			}
		} else
			Debug.LogError ("Unknown advice: " + name);
	}

	public void FixedUpdate ()
	{ 
		// Nothing is shown during the first three seconds of a run.
		if (Singleton<GameController>.Instance.GetRunTime () < 3)
			return;

		if (Time.time < pauseFinishTS)
			return;

		// The bubble is looked up again on each tick until the player and its Advice child exist.
		if (!adviceBubble) {
			player = GameObject.FindWithTag ("Player");
			if (player) {
				if (player.transform.FindChild ("Advice")) {
					adviceBubble = player.transform.FindChild ("Advice").GetComponentInChildren<SpriteRenderer> ();
				} else {
					return;
				}
			} else {
				return;
			}
		}

		if (isAdviceShown) {	
			float timeDiff = Time.time - lastAdviceShownTS;
			// The bubble scales up during the first 10% of the duration and down during the last
			// 10%; with adviceDuration 5, it grows until 0.5 s and shrinks after 4.5 s.
			if (timeDiff < adviceDuration * 0.1) {
				adviceBubble.transform.localScale = Vector3.Lerp (adviceBubble.transform.localScale, new Vector3 (1, 1, 1), Time.fixedDeltaTime * 8);
			} else if (timeDiff > adviceDuration * 0.9) {
				adviceBubble.transform.localScale = Vector3.Lerp (adviceBubble.transform.localScale, new Vector3 (0, 0, 1), Time.fixedDeltaTime * 8);
			} else {
				adviceBubble.transform.localScale = new Vector3 (1, 1, 1);
			}
				
			if (timeDiff > adviceDuration) {
				adviceBubble.transform.localScale = new Vector3 (0, 0, 1);
				isAdviceShown = false;
				// Saving when a bubble ends stores the shownTS that marks it as seen.
				Save ();
			}
		} else if (advicesToShow.Count > 0 && Time.time - lastAdviceShownTS > adviceDuration) {

			// The next advice waits until adviceDuration has passed since the last one started,
			// which is also when that bubble was hidden.
			Advice advice = advicesToShow [0];
			// Advice not shown within adviceTimeOutTime of being queued is discarded, and its
			// shownTS is reset to 0 so it can be queued again.
			if (Time.time - advice.shownTS > adviceTimeOutTime) {
				advicesToShow.RemoveAt (0);
				advices [advicesMap [advice.name]].shownTS = 0;
				Debug.Log ("Advice " + advice.name + " timed out!");
				return;
			}

			if (advice.forceShow || IsSituationCalm ()) {
				adviceBubble.sprite = advice.bubble;
				advicesToShow.RemoveAt (0);
				isAdviceShown = true;
				lastAdviceShownTS = Time.time;
				Debug.Log ("Advice " + advice.name + " shown!");
			}
		}
	}

	public bool IsSituationCalm ()
	{
		// Not calm while entering the vault, while the player is dead or controls are disabled, or
		// while any enemy has seen the player; player is the field FixedUpdate sets.
		if (Singleton<GameController>.Instance.isEnteringTheVault)
			return false;
		if(player.GetComponent<PlayerController>().isDead || Singleton<GameController>.Instance.isControlDisabled())
			return false;

		var enemies = GameObject.FindGameObjectsWithTag ("Enemy");
		foreach (GameObject enemy in enemies) {
			if (enemy.GetComponent<EnemyBehaviour> ().isPlayerSeen)
				return false;
		}
		return true;
	}

	public void SetPause(float pause){
		// FixedUpdate does nothing until this time has passed.
		pauseFinishTS = Time.time + pause;
	}

	public void Save (bool reset = false)
	{
		// With reset, the array stays all zero, so every advice is saved as never shown while the
		// in-memory shownTS values stay as they are.
		float[] shownTimes = new float[this.advices.Length];
		if (!reset) {
			for (int i = 0; i < shownTimes.Length; i++) {
				shownTimes [i] = this.advices [i].shownTS;
			}
		}
				
		FileStream file = File.Open (saveFile, FileMode.OpenOrCreate);
		BinaryWriter writer = new BinaryWriter (file);
		writer.Write (shownTimes.Length);
		foreach (float shownTS in shownTimes)
			writer.Write (shownTS);
		writer.Flush ();
		file.Close ();
	}

	public void Load ()
	{
		if (File.Exists (saveFile)) {
			FileStream file = File.Open (saveFile, FileMode.Open);
			float[] shownTimes = new float[this.advices.Length];
			int count;
			try {
				BinaryReader reader = new BinaryReader (file);
				// Reads no more entries than there are advices; extra saved values are ignored,
				// and advices beyond a shorter file keep their current values.
				count = Mathf.Min (reader.ReadInt32 (), shownTimes.Length);
				for (int i = 0; i < count; i++) {
					shownTimes [i] = reader.ReadSingle ();
				}
			} catch (System.Exception) {
				// Returning here skips applying values, so a failed read changes no advice.
				return;
			} finally {
				file.Close ();
			}
			for (int i = 0; i < count; i++) {
				this.advices [i].shownTS = shownTimes [i];
			}
		}
	}
}

[System.Serializable]
public class Advice
{
	public string name;
	public Sprite bubble;
	public float shownTS;
	public bool forceShow;
	public bool showEveryTime;
}
