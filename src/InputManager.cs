/*
 * Tracks the first touch as one-frame flags for begin, end and click, plus a flag that stays set
 * while the touch is held. Awake exposes the component as a static singleton. Update clears the
 * one-frame flags each frame and then sets them from touch 0. A touch that begins over a UI
 * element is ignored for the whole gesture.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InputManager : MonoBehaviour
{
	private const float DRAG_THRESHOLD_INCHES = 1.5f;

	private bool mIsClick;

	private bool mIsTouchBegin;
	private bool mIsTouchEnd;
	private bool mIsTouch;

	private Vector3 mTouchBeginPosition;

	private static InputManager smInstance;

	public static InputManager Instance
	{
		get { return smInstance; }
	}

	public bool IsClick()
	{
		return this.mIsClick;
	}

	public bool IsTouchBegin()
	{
		return this.mIsTouchBegin;
	}

	public bool IsTouchEnd()
	{
		return this.mIsTouchEnd;
	}

	public bool IsTouch()
	{
		return this.mIsTouch;
	}

	void Awake()
	{
		smInstance = this;
	}

	void Update()
	{
		this.mIsTouchBegin = false;
		this.mIsTouchEnd = false;
		this.mIsClick = false;

		if (this.IsInputBegin())
		{
			this.mTouchBeginPosition = Input.mousePosition;
			this.mIsTouchBegin = true;
			this.mIsTouch = true;
		}

		// An end counts only if a begin was recorded, so a touch that started over the UI never
		// produces an end or a click.
		if (this.IsInputEnd() && this.mIsTouch)
		{
			this.mIsTouchEnd = true;
			this.mIsTouch = false;

			float dragDistance = (Input.mousePosition - this.mTouchBeginPosition).sqrMagnitude;
			// A release within the threshold distance of the start position counts as a click.
			if (dragDistance <= DRAG_THRESHOLD_INCHES * DRAG_THRESHOLD_INCHES * Screen.dpi)
			{
				this.mIsClick = true;
			}
		}
	}

	private bool IsInputBegin()
	{
		return (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began &&
		        !EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId));
	}

	private bool IsInputEnd()
	{
		return (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended);
	}
}
