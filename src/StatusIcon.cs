/*
 * Holds a named status sprite and the scene object that shows it, which Destroy removes.
 */
using UnityEngine;

[System.Serializable]
public class StatusIcon {
	public string name;
	public Sprite icon;
	public GameObject obj;

	public StatusIcon(string _name, Sprite _icon) {
		name = _name;
		icon = _icon;
	}

	public void Destroy() {
		Object.Destroy (obj);
	}
}
