// Stands in for the Unity engine: EventSystem (the selected object), pointer event data and handler interfaces.
using System;

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		static EventSystem active;
		public static EventSystem current { get => Alive(active) ? active : null; set => active = value; }

		public GameObject firstSelectedGameObject;
		[NonSerialized] GameObject selected;

		public void SetSelectedGameObject(GameObject go) { selected = go; }

		internal override void EngineEnable() { active = this; if (selected == null) selected = firstSelectedGameObject; }
		internal override void EngineDisable() { if (active == this) active = null; }
	}

	public class PointerEventData
	{
		/// <summary>
		/// The event system argument is ignored in this stub, whereas Unity stores it in the event
		/// data.
		/// </summary>
		public PointerEventData(EventSystem eventSystem) { }
		public Vector2 position { get; set; }
	}

	public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
}
