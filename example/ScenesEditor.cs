/*
 * Builds scene 2, the level editor, in one pass: a camera at orthographic size 10.5 with a
 * ControllableCameraBehaviour, an event system, the grid sprite, an empty LevelObjects object, and
 * a canvas that holds the selector and editor help panels, the selected level label and a
 * two-second floating message; the controller and the GamePrefabs wiring come last.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>Scene 2: the level editor with its selector and editor panels.</summary>
public static partial class Scenes
{
	static void BuildEditor()
	{
		MainCamera(10.5f).gameObject.AddComponent<ControllableCameraBehaviour>();
		Events();
		Build.Go("EditorGrid").AddComponent<SpriteRenderer>().sprite = Build.Sprite("editor_grid_19x19");
		Build.Go("LevelObjects");

		GameObject canvas = Ui("EditorCanvas", null);
		canvas.AddComponent<Canvas>();
		Transform c = canvas.transform;
		Transform selector = Ui("SelectorPanel", c).transform;
		Txt("SelectorHelp", selector, "Left/Right: browse levels   N: new level   Return: edit   Escape: main menu");
		Transform editor = Ui("EditorPanel", c).transform;
		Txt("EditorHelp", editor, "1 small pillar  2 big pillar  3 monster spawn  4 waypoint  5 player spawn  6 chest  7 portal"
			+ "  9 collectible   Click: place or erase   S: save   X: save as new   Escape: back");
		Txt("SelectedLevel", c, "Selected level: ");
		Txt("FloatingMessage", c).gameObject.AddComponent<FloatingMessage>().flashDuration = 2f;

		Build.Go<LevelEditorController>("LevelEditorController");

		// Called only after every object above has been created.
		GamePrefabs.WireEditorScene();
	}
}
