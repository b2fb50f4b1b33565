using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tooltip box of the menu or the HUD: its "Text" child takes the title and its "Description"
/// child the description. It is shown at the given screen position and hidden by deactivating it.
/// </summary>
public class TooltipView : MonoBehaviour {
	public void ShowTooltip(string text, string description, Vector3 position) {
		transform.FindChild("Text").GetComponent<Text>().text = text;
		transform.FindChild("Description").GetComponent<Text>().text = description;
		transform.position = position;
		gameObject.SetActive(true);
	}

	public void HideTooltip() {
		gameObject.SetActive(false);
	}
}
