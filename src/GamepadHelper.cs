/*
 * Static wrappers that turn gamepad input into game actions. They use Windows axis names and
 * button codes on Windows platforms and the Mac set on every other platform. Trigger actions count
 * as pressed once the axis reaches 0.6. GetAim returns a normalized aim direction and keeps it
 * between calls.
 */
using UnityEngine;

public class GamepadHelper : MonoBehaviour
{
	private static Vector2 lastAim;
	private static Vector3 lastMousePos;

	private static bool IsOnMac ()
	{
		return Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.OSXDashboardPlayer;
	}

	private static bool IsOnWindows ()
	{
		return Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer;
	}

	public static bool Charge ()
	{
		// Any platform that IsOnWindows does not match, not only macOS, reads the Mac axis names.
		if (IsOnWindows ())
			return Input.GetAxis ("GamepadRightTriggerWin") >= 0.6f;
		else
			return Input.GetAxis ("GamepadRightTriggerMac") >= 0.6f;
	}

	public static bool SecondaryCharge ()
	{
		if (IsOnWindows ())
			return Input.GetAxis ("GamepadLeftTriggerWin") >= 0.6f;
		else
			return Input.GetAxis ("GamepadLeftTriggerMac") >= 0.6f;
	}

	public static bool ZoomOut ()
	{
		// ZoomOut reports the press of a button and ZoomIn the release of that same button, so
		// together they bracket one hold.
		if (IsOnWindows ())
			return Input.GetKeyDown (KeyCode.JoystickButton4);
		else
			return Input.GetKeyDown (KeyCode.JoystickButton13);
	}

	public static bool ZoomIn ()
	{
		if (IsOnWindows ())
			return Input.GetKeyUp (KeyCode.JoystickButton4);
		else
			return Input.GetKeyUp (KeyCode.JoystickButton13);
	}

	public static bool DrinkPotion ()
	{
		if (IsOnWindows ())
			return Input.GetKeyDown (KeyCode.JoystickButton1);
		else
			return Input.GetKeyDown (KeyCode.JoystickButton17);
	}

	public static bool Interact ()
	{
		if (IsOnWindows ())
			return Input.GetKeyDown (KeyCode.JoystickButton0);
		else
			return Input.GetKeyDown (KeyCode.JoystickButton16);
	}

	public static bool UseAbility ()
	{
		if (IsOnWindows ())
			return Input.GetKeyDown (KeyCode.JoystickButton5);
		else
			return Input.GetKeyDown (KeyCode.JoystickButton14);
	}

	public static bool Start ()
	{
		if (IsOnWindows ())
			return Input.GetKeyDown (KeyCode.JoystickButton7);
		else
			return Input.GetKeyDown (KeyCode.JoystickButton9);
	}

	public static bool Restart ()
	{
		if (IsOnWindows ())
			return Input.GetKeyDown (KeyCode.JoystickButton6);
		else
			return Input.GetKeyDown (KeyCode.JoystickButton10);
	}

	public static Vector2 GetAim ()
	{
		float x, y;
		if (IsOnWindows ()) {
			x = Input.GetAxis ("HorizontalAimWin");
			y = Input.GetAxis ("VerticalAimWin");
		} else {
			x = Input.GetAxis ("HorizontalAimMac");
			y = Input.GetAxis ("VerticalAimMac");
		}


		// Normalize leaves a zero vector at zero, so a magnitude of 0 means the aim axes are
		// centred.
		Vector2 aim = new Vector2 (x, y);
		aim.Normalize ();
		// With the stick centred, the last aim is kept unless the mouse moved since the previous
		// call, in which case zero is returned; releasing the stick keeps the old direction, but
		// moving the mouse clears it.
		if (aim.magnitude == 0 && lastMousePos == Input.mousePosition) {
			aim = lastAim;
		}

		// Updated on every call, so the mouse check always compares two calls in a row.
		lastMousePos = Input.mousePosition;
		
		lastAim = aim;
		return aim;
	}
}
