/*
 * Shows the main menu's tooltip while the pointer is over this object and hides it when the
 * pointer leaves. Outside menus, it only does so while the game is paused. isInMenu selects which
 * tooltip MainMenu returns.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ShowTooltip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
	public string text;
	public string description;
    public bool isInMenu;

  	public void OnPointerEnter(PointerEventData eventData) {
        // Don't show up the tooltips if not in pause
        if (!isInMenu && !Singleton<MainMenu>.Instance.isPaused) {
            return;
        }
        
		// An empty text shows nothing, though leaving still calls HideTooltip.
		if (text != string.Empty) {
			// The tooltip is placed 20 pixels below the pointer.
			Vector3 position = eventData.position + new Vector2(0.0f, -20.0f);
			StartHover(position);
		}
    }
 
  	public void OnPointerExit(PointerEventData eventData) {
		StopHover();
    }

	private void StartHover(Vector3 position) {
        Singleton<MainMenu>.Instance.GetTooltip(isInMenu).ShowTooltip(text, description, position);
	}
  
  	private void StopHover() {        
        Singleton<MainMenu>.Instance.GetTooltip(isInMenu).HideTooltip();
    }
}
