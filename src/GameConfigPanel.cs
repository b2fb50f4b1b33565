/*
 * Lets the player pick a character on the main menu and start the game, or go back to the start
 * menu. On Start, an unlocked "Ironbraids" swaps the locked placeholder for the selectable entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameConfigPanel : MonoBehaviour
{
    public GameObject sirBucket;
    public GameObject ironbraids;

    public void Start()
    {
        if (Singleton<ProgressionHelper>.Instance.IsUnlocked("Ironbraids"))
        {
            GameObject.Find("CharacterSelect").transform.FindChild("IronbraidsLocked").gameObject.SetActive(false);
            GameObject.Find("CharacterSelect").transform.FindChild("Ironbraids").gameObject.SetActive(true);
        }
    }

    public void SelectCharacter(int characterIndex)
    {
        // Index 0 picks sirBucket and 1 picks ironbraids. Any other index leaves GameConfig.player
        // unchanged but still starts the game.
        switch (characterIndex)
        {
            case 0:
                Singleton<GameConfig>.Instance.player = sirBucket;
                break;
            case 1:
                Singleton<GameConfig>.Instance.player = ironbraids;
                break;
            default:
                break;
        }
        Singleton<MainMenu>.Instance.StartGame();
    }

    public void Back()
    {
        Singleton<MainMenu>.Instance.StartMenuPanel.SetActive(true);
        gameObject.SetActive(false);
        // Focus goes back to the start button so that keyboard or gamepad navigation has a
        // selected element on the restored menu.
        GameObject.Find("EventSystem").GetComponent<UnityEngine.EventSystems.EventSystem>().SetSelectedGameObject(GameObject.Find("StartGameButton"));
    }
}
