// Stand-in for Unity's UI components and events; a button's listeners are invoked by the start's `click` command.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
	public abstract class UnityEventBase
	{
		internal abstract UnityEventBase copy(Func<Delegate, Delegate> remap);
	}

	public class UnityEvent : UnityEventBase
	{
		readonly List<Action> listeners = new List<Action>();
		public void AddListener(Action call) { listeners.Add(call); }
		public void RemoveAllListeners() { listeners.Clear(); }
		public void Invoke() { foreach (var call in listeners.ToList()) call(); }
		internal override UnityEventBase copy(Func<Delegate, Delegate> remap)
		{
			var clone = (UnityEvent)Activator.CreateInstance(GetType());
			clone.listeners.AddRange(listeners.Select(l => (Action)remap(l)));
			return clone;
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class RawImage : Graphic
	{
		public Texture texture;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Button : Behaviour
	{
		public class ButtonClickedEvent : Events.UnityEvent {}
		public bool interactable = true;
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class ScrollRect : Behaviour
	{
		/// <summary>
		/// A plain field here: setting it scrolls no content, unlike Unity, where it moves the
		/// view.
		/// </summary>
		public float verticalNormalizedPosition;
	}

	public class Outline : Behaviour
	{
		public Color effectColor;
	}
}
