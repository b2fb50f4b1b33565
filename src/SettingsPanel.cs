/*
 * Back returns to the start menu, gives StartGameButton the selection back for keyboard and
 * gamepad navigation, and then stores the game configuration.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SettingsPanel : Singleton<SettingsPanel>  {
    public void Back() {
        Singleton<MainMenu>.Instance.StartMenuPanel.SetActive(true);
        gameObject.SetActive(false);

        // Shows back the outline
        GameObject.Find("EventSystem").GetComponent<EventSystem>().SetSelectedGameObject(GameObject.Find("StartGameButton"));
        
        // Save config between sessions
        Singleton<GameConfig>.Instance.Save();
    }
}
