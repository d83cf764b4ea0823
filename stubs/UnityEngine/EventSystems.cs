// Stand-in for the Unity engine: UnityEngine.EventSystems (the current EventSystem, drag data and handler interfaces).
namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current { get; set; }

		private void OnEnable() { current = this; }

		/// <summary>
		/// Stand-in only: nothing is drawn, so no raycast finds the UI under the pointer; the host names
		/// the graphics that cover the whole screen and take every touch while they show.
		/// </summary>
		public UI.Graphic[] coveringGraphics { get; set; } = new UI.Graphic[0];

		/// <summary>True while a covering graphic is active and enabled; no other UI is hit.</summary>
		public bool IsPointerOverGameObject(int pointerId) { return System.Array.Exists(coveringGraphics, g => g.isActiveAndEnabled); }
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
