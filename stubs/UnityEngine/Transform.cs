// Stand-in for Unity's transforms: a UI hierarchy whose positions map to screen pixels (the canvas fills the screen).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform m_parent;
		public Vector3 localScale = Vector3.one;
		public Vector3 localEulerAngles;

		public Transform parent { get { return m_parent; } set { SetParent(value); } }
		public Transform root { get { return m_parent == null ? this : m_parent.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		/// <summary>
		/// worldPositionStays is ignored: anchoredPosition and localScale keep their values, unlike
		/// Unity, which by default adjusts them so the world position stays.
		/// </summary>
		public void SetParent(Transform value, bool worldPositionStays = true)
		{
			m_parent?.children.Remove(this);
			m_parent = value;
			value?.children.Add(this);
			if (value != null && value.gameObject.awake) Engine.awaken(gameObject);
		}
		public void DetachChildren() { foreach (var child in children.ToArray()) child.SetParent(null); }
		public void SetAsFirstSibling() { if (m_parent != null) { m_parent.children.Remove(this); m_parent.children.Insert(0, this); } }
		public void SetAsLastSibling() { if (m_parent != null) { m_parent.children.Remove(this); m_parent.children.Add(this); } }
		public void Rotate(Vector3 eulers) { localEulerAngles += eulers; }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		public Transform Find(string name) { return children.Find(c => c.name == name || c.gameObject.name == name); }

		internal float worldScale { get { return localScale.x * (m_parent == null ? 1f : m_parent.worldScale); } }
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta;

		/// <summary>Screen position of the pivot; a root sits at the middle of the screen.</summary>
		public Vector2 position
		{
			get
			{
				RectTransform up = parent as RectTransform;
				if (up == null) return new Vector2(Screen.width / 2f, Screen.height / 2f);
				return up.position + anchoredPosition * up.worldScale;
			}
		}
	}
}
