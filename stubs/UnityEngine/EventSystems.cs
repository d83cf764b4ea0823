// Stand-in for the Unity engine: UnityEngine.EventSystems (the current EventSystem, drag data and handler interfaces).
namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current { get; set; }

		private void OnEnable() { current = this; }

		/// <summary>No UI is drawn, so no pointer is ever over a UI object.</summary>
		public bool IsPointerOverGameObject(int pointerId) { return false; }
	}

	public class PointerEventData
	{
		public Vector2 delta { get; set; }
	}

	public interface IBeginDragHandler
	{
		void OnBeginDrag(PointerEventData eventData);
	}

	public interface IDragHandler
	{
		void OnDrag(PointerEventData eventData);
	}

	public interface IEndDragHandler
	{
		void OnEndDrag(PointerEventData eventData);
	}
}
