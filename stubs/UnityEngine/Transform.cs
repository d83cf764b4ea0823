// Stand-in for the Unity engine: Transform and RectTransform (hierarchy, local values composed through parents, rect maths).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		[NonSerialized] internal Transform mParent;
		[NonSerialized] internal List<Transform> mChildren = new List<Transform>();
		private Vector3 mLocalPosition;
		private Quaternion mLocalRotation = Quaternion.identity;
		private Vector3 mLocalScale = Vector3.one;

		public Vector3 localPosition { get { return mLocalPosition; } set { mLocalPosition = value; } }
		public Quaternion localRotation { get { return mLocalRotation; } set { mLocalRotation = value; } }
		public Vector3 localScale { get { return mLocalScale; } set { mLocalScale = value; } }

		public Vector3 position
		{
			get { return mParent == null ? mLocalPosition : mParent.TransformPoint(mLocalPosition); }
			set { mLocalPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
			set { mLocalRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}

		/// <summary>
		/// Scales are multiplied per axis, ignoring rotation. Unity derives lossyScale from the
		/// world matrix, so a rotated child under a non-uniformly scaled parent can read
		/// differently there. SetParent's scale step below works the same per-axis way.
		/// </summary>
		public Vector3 lossyScale { get { return mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale); } }

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = mLocalPosition + mLocalRotation * Vector3.Scale(mLocalScale, point);
			return mParent == null ? p : mParent.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = mParent == null ? point : mParent.InverseTransformPoint(point);
			p = Quaternion.Inverse(mLocalRotation) * (p - mLocalPosition);
			return new Vector3(Divide(p.x, mLocalScale.x), Divide(p.y, mLocalScale.y), Divide(p.z, mLocalScale.z));
		}

		private static float Divide(float a, float b) { return b == 0 ? 0 : a / b; }

		public void Rotate(Vector3 eulers) { mLocalRotation = mLocalRotation * Quaternion.Euler(eulers); }

		public Transform parent { get { return mParent; } set { SetParent(value, true); } }
		public int childCount { get { return mChildren.Count; } }
		public Transform GetChild(int index) { return mChildren[index]; }

		public void SetParent(Transform parent) { SetParent(parent, true); }

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			Vector3 worldPosition = position, worldScale = lossyScale;
			Quaternion worldRotation = rotation;
			bool wasActive = gameObject.activeInHierarchy;
			if (mParent != null)
			{
				mParent.mChildren.Remove(this);
			}
			mParent = parent;
			if (parent != null)
			{
				parent.mChildren.Add(this);
			}
			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				Vector3 parentScale = parent == null ? Vector3.one : parent.lossyScale;
				mLocalScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
			}
			bool isActive = gameObject.activeInHierarchy;
			if (!wasActive && isActive)
			{
				gameObject.ActivateTree();
			}
			else if (wasActive && !isActive)
			{
				gameObject.DeactivateTree();
			}
		}

		/// <summary>Direct child by name, or a '/' separated path; inactive children included.</summary>
		public Transform Find(string path)
		{
			Transform current = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in current.mChildren)
				{
					if (child.name == part)
					{
						next = child;
						break;
					}
				}
				if (next == null)
				{
					return null;
				}
				current = next;
			}
			return current;
		}

		/// <summary>Swaps this Transform for another (AddComponent&lt;RectTransform&gt;), keeping values and hierarchy.</summary>
		internal void ReplaceWith(Transform other)
		{
			other.mParent = mParent;
			other.mChildren = mChildren;
			other.mLocalPosition = mLocalPosition;
			other.mLocalRotation = mLocalRotation;
			other.mLocalScale = mLocalScale;
			if (mParent != null)
			{
				mParent.mChildren[mParent.mChildren.IndexOf(this)] = other;
			}
			foreach (Transform child in mChildren)
			{
				child.mParent = other;
			}
			gameObject.ReplaceTransform(other);
			mDestroyed = true;
		}
	}

	public class RectTransform : Transform
	{
		public enum Axis
		{
			Horizontal = 0,
			Vertical = 1
		}

		private Vector2 mAnchorMin = new Vector2(0.5f, 0.5f);
		private Vector2 mAnchorMax = new Vector2(0.5f, 0.5f);
		private Vector2 mSizeDelta = new Vector2(100, 100);
		private Vector2 mPivot = new Vector2(0.5f, 0.5f);

		// Anchor and pivot changes keep the anchored position, as in Unity.
		public Vector2 anchorMin { get { return mAnchorMin; } set { Vector2 a = anchoredPosition; mAnchorMin = value; anchoredPosition = a; } }
		public Vector2 anchorMax { get { return mAnchorMax; } set { Vector2 a = anchoredPosition; mAnchorMax = value; anchoredPosition = a; } }
		public Vector2 pivot { get { return mPivot; } set { Vector2 a = anchoredPosition; mPivot = value; anchoredPosition = a; } }
		public Vector2 sizeDelta { get { return mSizeDelta; } set { mSizeDelta = value; } }

		private Rect ParentRect { get { return parent is RectTransform p ? p.rect : new Rect(0, 0, 0, 0); } }

		/// <summary>Position of the pivot relative to the anchors (kept as the local position, as Unity derives it).</summary>
		public Vector2 anchoredPosition
		{
			get { return (Vector2)localPosition - AnchorReference(); }
			set
			{
				Vector2 p = AnchorReference() + value;
				localPosition = new Vector3(p.x, p.y, localPosition.z);
			}
		}

		private Vector2 AnchorReference()
		{
			Rect r = ParentRect;
			return new Vector2(
				r.xMin + r.width * (mAnchorMin.x + (mAnchorMax.x - mAnchorMin.x) * mPivot.x),
				r.yMin + r.height * (mAnchorMin.y + (mAnchorMax.y - mAnchorMin.y) * mPivot.y));
		}

		public Rect rect
		{
			get
			{
				Rect r = ParentRect;
				float w = r.width * (mAnchorMax.x - mAnchorMin.x) + mSizeDelta.x;
				float h = r.height * (mAnchorMax.y - mAnchorMin.y) + mSizeDelta.y;
				return new Rect(-mPivot.x * w, -mPivot.y * h, w, h);
			}
		}

		public Vector2 offsetMin
		{
			get { return anchoredPosition - new Vector2(mSizeDelta.x * mPivot.x, mSizeDelta.y * mPivot.y); }
			set
			{
				Vector2 offset = value - offsetMin;
				Vector2 position = anchoredPosition;
				mSizeDelta = mSizeDelta - offset;
				anchoredPosition = position + new Vector2(offset.x * (1 - mPivot.x), offset.y * (1 - mPivot.y));
			}
		}

		public Vector2 offsetMax
		{
			get { return anchoredPosition + new Vector2(mSizeDelta.x * (1 - mPivot.x), mSizeDelta.y * (1 - mPivot.y)); }
			set
			{
				Vector2 offset = value - offsetMax;
				Vector2 position = anchoredPosition;
				mSizeDelta = mSizeDelta + offset;
				anchoredPosition = position + new Vector2(offset.x * mPivot.x, offset.y * mPivot.y);
			}
		}

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			Rect r = ParentRect;
			if (axis == Axis.Horizontal)
			{
				mSizeDelta.x = size - r.width * (mAnchorMax.x - mAnchorMin.x);
			}
			else
			{
				mSizeDelta.y = size - r.height * (mAnchorMax.y - mAnchorMin.y);
			}
		}

		/// <summary>Corners in local space: bottom-left, top-left, top-right, bottom-right.</summary>
		public void GetLocalCorners(Vector3[] fourCornersArray)
		{
			Rect r = rect;
			fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0);
			fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0);
			fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0);
			fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0);
		}
	}
}
