// Stand-in for Unity's Transform and RectTransform: positions follow the parent's position and
// lossy scale (rotation is kept, not applied); a rect is centred on its pivot.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion rotation = Quaternion.identity;

		public Transform parent { get { return parentTransform; } set { SetParent(value); } }
		public Transform root { get { return parent == null ? this : parent.root; } }
		public Vector3 lossyScale { get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); } }

		public Vector3 position {
			get { return parent == null ? localPosition : parent.TransformPoint(localPosition); }
			set { localPosition = parent == null ? value : parent.InverseTransformPoint(value); }
		}

		public void SetParent(Transform newParent, bool worldPositionStays = true)
		{
			Vector3 worldPosition = position;
			Vector3 worldScale = lossyScale;
			if (parentTransform != null) {
				parentTransform.children.Remove(this);
			}
			parentTransform = newParent;
			if (newParent != null) {
				newParent.children.Add(this);
			}
			if (worldPositionStays) {
				position = worldPosition;
				localScale = newParent == null ? worldScale : Vector3.Divide(worldScale, newParent.lossyScale);
			}
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			return position + Vector3.Scale(lossyScale, point);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			return Vector3.Divide(point - position, lossyScale);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;

		public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }

		/// <summary>
		/// Offsets here are measured from the parent's origin, with the rect centred on
		/// localPosition; Unity measures them from the anchors.
		/// </summary>
		public Vector2 offsetMin {
			get { return (Vector2)localPosition - sizeDelta / 2; }
			set { SetCorners(value, offsetMax); }
		}

		public Vector2 offsetMax {
			get { return (Vector2)localPosition + sizeDelta / 2; }
			set { SetCorners(offsetMin, value); }
		}

		void SetCorners(Vector2 min, Vector2 max)
		{
			sizeDelta = max - min;
			localPosition = new Vector3((min.x + max.x) / 2, (min.y + max.y) / 2, localPosition.z);
		}
	}
}
