/*
 * Shows a short tinted text message that fades in after Launch and fades out once flashDuration
 * seconds have passed since that launch.
 */
using UnityEngine;
using UnityEngine.UI;

public class FloatingMessage : Singleton<FloatingMessage> {
	private float flashStartedTS;
	public float flashDuration;

	private bool launched = false;

	private void Start() {
		GetComponent<Text>().color = new Color(1, 1, 1, 0);
	}

	private void Update() {
		if (launched) {
			GetComponent<Text>().color = new Color(
				GetComponent<Text>().color.r,
				GetComponent<Text>().color.g,
				GetComponent<Text>().color.b,
				Mathf.Lerp(GetComponent<Text>().color.a, 1, Time.deltaTime * 20)
			);
		}

		// This runs every frame past the deadline, not only while launched, so alpha keeps easing
		// toward 0; before the first Launch the timestamp is 0.
		if (Time.time > flashStartedTS + flashDuration) {
			GetComponent<Text>().color = new Color(
				GetComponent<Text>().color.r,
				GetComponent<Text>().color.g,
				GetComponent<Text>().color.b,
				Mathf.Lerp(GetComponent<Text>().color.a, 0, Time.deltaTime * 9)
			);
			launched = false;
		}
	}

	public void Launch(string text, bool isError = false) {
		GetComponent<Text>().text = text;
		// Alpha starts at 0 so that Update fades the text in; errors get a red tint and other
		// messages a green one.
		GetComponent<Text>().color = isError ? new Color(1, 0.8f, 0.8f, 0) : new Color(0.8f, 1, 0.8f, 0);
		flashStartedTS = Time.time;
		launched = true;
	}
}
