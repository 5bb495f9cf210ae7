// Stand-in for UnityEngine.Transform and RectTransform: a parent/child hierarchy with local
// position, euler angles (turns about z, as a 2D game uses them) and scale.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		private Transform m_Parent;
		private readonly List<Transform> m_Children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Vector3 localEulerAngles { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		public int childCount
		{
			get { return m_Children.Count; }
		}

		public Transform GetChild(int index)
		{
			return m_Children[index];
		}

		public void SetParent(Transform newParent, bool worldPositionStays = true)
		{
			if (newParent == m_Parent)
			{
				return;
			}
			Vector3 position = this.position;
			Vector3 euler = eulerAngles;
			bool wasActive = gameObject.activeInHierarchy;
			if (m_Parent != null)
			{
				m_Parent.m_Children.Remove(this);
			}
			m_Parent = newParent;
			if (newParent != null)
			{
				newParent.m_Children.Add(this);
			}
			if (worldPositionStays)
			{
				this.position = position;
				eulerAngles = euler;
			}
			bool isActive = gameObject.activeInHierarchy;
			if (wasActive != isActive && gameObject.activeSelf)
			{
				gameObject.OnHierarchyActiveChanged(isActive);
			}
		}

		public void SetAsLastSibling()
		{
			if (m_Parent != null)
			{
				m_Parent.m_Children.Remove(this);
				m_Parent.m_Children.Add(this);
			}
		}

		public Transform Find(string childName)
		{
			// Only direct children are matched by exact name, unlike Unity, which also accepts a
			// slash-separated path.
			return m_Children.Find(child => child.name == childName);
		}

		private float WorldAngle
		{
			get { return localEulerAngles.z + (m_Parent == null ? 0 : m_Parent.WorldAngle); }
		}

		public Vector3 lossyScale
		{
			get { return m_Parent == null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale); }
		}

		public Vector3 eulerAngles
		{
			// Only z turns add up through the parents here, unlike Unity, which combines full 3D
			// rotations.
			get { return new Vector3(localEulerAngles.x, localEulerAngles.y, WorldAngle); }
			set { localEulerAngles = new Vector3(value.x, value.y, value.z - (m_Parent == null ? 0 : m_Parent.WorldAngle)); }
		}

		public Vector3 position
		{
			get { return m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition); }
			set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Vector3 up
		{
			get { return Rotate(Vector3.up, WorldAngle); }
		}

		public Vector3 TransformPoint(Vector3 local)
		{
			return position + Rotate(Vector3.Scale(lossyScale, local), WorldAngle);
		}

		public Vector3 InverseTransformPoint(Vector3 world)
		{
			Vector3 local = Rotate(world - position, -WorldAngle);
			Vector3 scale = lossyScale;
			return new Vector3(Divide(local.x, scale.x), Divide(local.y, scale.y), Divide(local.z, scale.z));
		}

		/// <summary>
		/// Moves along the object's own axes.
		/// </summary>
		public void Translate(Vector3 translation)
		{
			position += Rotate(translation, WorldAngle);
		}

		private static float Divide(float value, float scale)
		{
			return scale == 0 ? 0 : value / scale;
		}

		private static Vector3 Rotate(Vector3 v, float degrees)
		{
			float rad = degrees * Mathf.Deg2Rad;
			float cos = Mathf.Cos(rad);
			float sin = Mathf.Sin(rad);
			return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
		}
	}

	public class RectTransform : Transform
	{
	}
}
