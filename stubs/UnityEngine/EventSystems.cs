// Stands in for the Unity engine: EventSystem (the selected object), pointer event data and handler interfaces.
using System;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour { }

	public class EventSystem : UIBehaviour
	{
		static EventSystem active;
		public static EventSystem current { get => Alive(active) ? active : null; set => active = value; }

		public GameObject firstSelectedGameObject;
		public bool sendNavigationEvents = true;
		[NonSerialized] GameObject selected;

		public GameObject currentSelectedGameObject => selected;
		public bool alreadySelecting => false;
		public void SetSelectedGameObject(GameObject go) { selected = go; }
		public void SetSelectedGameObject(GameObject go, BaseEventData pointer) { selected = go; }

		internal override void EngineEnable() { active = this; if (selected == null) selected = firstSelectedGameObject; }
		internal override void EngineDisable() { if (active == this) active = null; }
	}

	public abstract class AbstractEventData
	{
		public bool used { get; private set; }
		public void Use() { used = true; }
		public void Reset() { used = false; }
	}

	public class BaseEventData : AbstractEventData
	{
		public BaseEventData(EventSystem eventSystem) { currentInputModule = null; this.eventSystem = eventSystem; }
		public EventSystem eventSystem { get; }
		public object currentInputModule { get; }
		public GameObject selectedObject { get => eventSystem?.currentSelectedGameObject; set => eventSystem?.SetSelectedGameObject(value); }
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left, Right, Middle }
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public Vector2 position { get; set; }
		public InputButton button { get; set; }
		public GameObject pointerEnter { get; set; }
		public int clickCount { get; set; }
	}

	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
	public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
	public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
}
