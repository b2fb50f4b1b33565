/*
 * Fills the pause panel in one of two variants: the normal pause view, or a stage-completed view
 * that names the stage in Roman numerals. Both use UpdateSeals, which maps each seal image to the
 * unlock entry at the same index. The stage view runs it on a delay matched to the billboard
 * timings, so the seals change after the billboard updates.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PauseMenu : MonoBehaviour {

	List<Image> seals;
	private GameObject pauseVariant;
	private GameObject stageInfoVariant;

	public void Start() {
		// Start must run before LaunchPause or LaunchStageInfo, which both use these two
		// references.
		pauseVariant = transform.FindChild("PauseVersion").gameObject;
		stageInfoVariant = transform.FindChild("StageVersion").gameObject;
	}

	public void UpdateSeals() {
		seals = new List<Image>();
		foreach (Transform child in transform.FindChild("SealsPanel")) {
			seals.Add(child.gameObject.GetComponent<Image>());
		}
		// Seals are matched to unlocksInfo by sorted position, so child names compared as strings
		// set the order; e.g. Seal10 sorts before Seal2.
		seals.Sort(delegate(Image x, Image y) {
			if (x.gameObject.name == null && y.gameObject.name == null) return 0;
			else if (x.gameObject.name == null) return -1;
			else if (y.gameObject.name == null) return 1;
			else return x.gameObject.name.CompareTo(y.gameObject.name);
		});

		// unlocks
		int i = 0;
		// Only the first locked seal gets the Locked tooltip with the experience still needed;
		// later locked seals keep their current sprite and tooltip.
		bool lockMsgShown = false;
		foreach (Image seal in seals) {
			// update icon
			string prevIcon = seal.sprite.name;

			UnlockInfo unlock = Singleton<ProgressionHelper>.Instance.unlocksInfo[i];
			if (unlock.isUnlocked()) {
				seal.sprite = Singleton<ProgressionHelper>.Instance.unlocksInfo[i].seal;
				seal.gameObject.GetComponent<ShowTooltip>().text = unlock.name;
				seal.gameObject.GetComponent<ShowTooltip>().description = unlock.description;

			} else if (!lockMsgShown) {
				seal.gameObject.GetComponent<ShowTooltip>().text = "Locked";
				int expReq = Singleton<ProgressionHelper>.Instance.GetExpTillNextLevel();
				seal.gameObject.GetComponent<ShowTooltip>().description = "Earn " + expReq + " more experience points for next unlock.";
				lockMsgShown = true;
			}
			i++;

			// A changed sprite plays the change animation, and plays the sound only while this
			// panel is active.
			if (seal.sprite.name != prevIcon) {
				seal.gameObject.GetComponent<Animator>().Play("BillboardElementChange");
				if (gameObject.activeSelf) {
					GetComponent<AudioSource>().Play();
				}
			}
		}
	}

	public void LaunchPause() {
		pauseVariant.SetActive(true);
		stageInfoVariant.SetActive(false);
		UpdateSeals();
	}

	public void LaunchStageInfo() {
		pauseVariant.SetActive(false);
		stageInfoVariant.SetActive(true);

		string msg = "Stage ";
		int stageNumber = Singleton<StageHelper>.Instance.GetCurrentStageNumber(true);

		// Numbers 1 to 10 become Roman numerals, e.g. 4 gives Stage IV; any other value gives
		// Stage ???.
		switch(stageNumber) {
		case 1: {
				msg += "I";
				break;
			}
		case 2: {
				msg += "II";
				break;
			}
		case 3: {
				msg += "III";
				break;
			}
		case 4: {
				msg += "IV";
				break;
			}
		case 5: {
				msg += "V";
				break;
			}
		case 6: {
				msg += "VI";
				break;
			}
		case 7: {
				msg += "VII";
				break;
			}
		case 8: {
				msg += "VIII";
				break;
			}
		case 9: {
				msg += "IX";
				break;
			}
		case 10: {
				msg += "X";
				break;
			}
		default: {
				msg += "???";
				break;
			}
		}

		stageInfoVariant.transform.FindChild("StageCompletedNumber").GetComponent<Text>().text = msg;
		// Seals update once the billboard's launch, update and unlocks-update delays have passed.
		Invoke("UpdateSeals", Singleton<BillboardBehaviour>.Instance.launchDelay + Singleton<BillboardBehaviour>.Instance.updateDelay + Singleton<BillboardBehaviour>.Instance.unlocksUpdateDelay);
	}
}
