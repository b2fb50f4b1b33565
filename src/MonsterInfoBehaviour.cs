/*
 * Shows one enemy's portrait, level shield, name, class and perk icons, and fills the perk icons
 * incrementally as the enemy gains perks. SetMonster resets the perk state and UpdateInfo fills
 * it. Both call Start themselves if Unity has not run it yet, so the list exists before first use.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MonsterInfoBehaviour : MonoBehaviour {

	private EnemyBehaviour monster;
	private List<GameObject> perkIcons;
	private bool isStarted = false;
	/// <summary>
	/// Number of perk icons already filled for the current monster; UpdateInfo only touches icons
	/// from this index upward.
	/// </summary>
	private int lastPerkCount;

	public void Start() {
		perkIcons = new List<GameObject>();
		isStarted = true;
	}

	public void SetMonster(EnemyBehaviour newMonster) {
		if (!isStarted) {
			Start();
		}
		monster = newMonster;
		lastPerkCount = 0;
		perkIcons.Clear();
		UpdateInfo();
	}

	public void ShowDead() {
		if (monster.isDead) {
			transform.FindChild("Portrait/Dead").gameObject.SetActive(true);
		} else {
			transform.FindChild("Portrait/Dead").gameObject.SetActive(false);
		}
	}

	public void HideDead() {
		transform.FindChild("Portrait/Dead").gameObject.SetActive(false);
	}

	public void UpdateInfo() {
		if (!isStarted) {
			Start();
		}
		transform.FindChild("Portrait").GetComponent<Image>().sprite = monster.portrait;

		// level
		string prevIcon = transform.FindChild("Level").GetComponent<Image>().sprite.name;
		// The level shield animates only when its sprite name differs from the previous one.
		transform.FindChild("Level").GetComponent<Image>().sprite = Singleton<LevelHelper>.Instance.GetShieldForLevel(monster.level);
		if (transform.FindChild("Level").GetComponent<Image>().sprite.name != prevIcon) {
			transform.FindChild("Level").GetComponent<Animator>().Play("BillboardElementChange");
		}

		transform.FindChild("Name").GetComponent<Text>().text = monster.displayName;
		transform.FindChild("Class").GetComponent<Text>().text = monster.className;

		// After SetMonster clears the list, the Perks children are collected, blanked and sorted
		// by name, so icon order follows child names compared as strings.
		if (perkIcons.Count == 0) {
			foreach (Transform child in transform.FindChild("Perks")) {
				perkIcons.Add(child.gameObject);
				child.GetComponent<Image>().color = Color.clear;
				child.GetComponent<ShowTooltip>().text = string.Empty;
			}
			perkIcons.Sort(delegate(GameObject x, GameObject y) {
				if (x.name == null && y.name == null) return 0;
				else if (x.name == null) return -1;
				else if (y.name == null) return 1;
				else return x.name.CompareTo(y.name);
			});
		}

		int currentPerkCount = monster.activePerks.Count;
		// Perks are treated as appended: with lastPerkCount 1 and 3 active perks, icons 1 and 2
		// are lit and described. The indexing needs at least as many Perks children as active
		// perks.
		if (lastPerkCount != currentPerkCount) {
			for (int i = lastPerkCount; i < currentPerkCount; i++) {
				perkIcons[i].GetComponent<Image>().color = Color.white;
				perkIcons[i].GetComponent<Animator>().Play("BillboardElementChange");
				PerkInfo info = Singleton<PerkHelper>.Instance.perkInfo[monster.activePerks[i]];
				perkIcons[i].GetComponent<ShowTooltip>().text = info.name;
				perkIcons[i].GetComponent<ShowTooltip>().description = info.description;
				if (info.icon) {
					perkIcons[i].GetComponent<Image>().sprite = info.icon;
				}
			}
			lastPerkCount = currentPerkCount;
		}
	}
}
