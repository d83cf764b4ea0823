// Stand-in for the Unity engine: UnityEngine.UI widgets (nothing is drawn or laid out; values are kept;
// a scroll view moves its content with a drag).
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		private Material mMaterial;

		public virtual Color color { get; set; } = Color.white;
		/// <summary>Unity hands out a default material when none was set.</summary>
		public virtual Material material { get { return mMaterial ?? (mMaterial = new Material()); } set { mMaterial = value; } }
	}

	public class Text : Graphic
	{
		[System.NonSerialized] private TextGenerator mGenerator;

		public virtual string text { get; set; } = "";
		public int fontSize { get; set; } = 14;
		public TextGenerator cachedTextGenerator { get { return mGenerator ?? (mGenerator = new TextGenerator(this)); } }
	}

	public class Image : Graphic
	{
		public Sprite sprite { get; set; }
		public float fillAmount { get; set; } = 1f;
	}

	public class RawImage : Graphic
	{
		public Texture texture { get; set; }
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable { get; set; } = true;
	}

	public class Button : Selectable
	{
		[System.Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		[System.Serializable]
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		private bool mIsOn;

		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

		/// <summary>Raises onValueChanged only when the value actually changes, as Unity does.</summary>
		public bool isOn
		{
			get { return mIsOn; }
			set
			{
				if (mIsOn == value)
				{
					return;
				}
				mIsOn = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	/// <summary>
	/// Moves its content, a child of the view, sideways with a drag (no inertia, no elasticity). The
	/// horizontal normalized position is 0 with the content's left edge on the view's, 1 with its right
	/// edge on the view's.
	/// </summary>
	public class ScrollRect : MonoBehaviour, EventSystems.IDragHandler
	{
		public RectTransform content { get; set; }
		public float verticalNormalizedPosition { get; set; }

		public float horizontalNormalizedPosition
		{
			get { return (View.xMin - ContentMin) / HiddenWidth; }
			set { content.localPosition += new Vector3(View.xMin - value * HiddenWidth - ContentMin, 0, 0); }
		}

		private Rect View { get { return ((RectTransform)transform).rect; } }
		private float ContentMin { get { return content.localPosition.x + content.rect.xMin; } }
		private float HiddenWidth { get { return content.rect.width - View.width; } }

		public void OnDrag(EventSystems.PointerEventData eventData)
		{
			content.localPosition += new Vector3(eventData.delta.x, 0, 0);
		}
	}

	public class GridLayoutGroup : MonoBehaviour
	{
		public Vector2 cellSize { get; set; } = new Vector2(100, 100);
	}

	public class CanvasScaler : MonoBehaviour
	{
		public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
	}
}
