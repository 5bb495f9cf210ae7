// Stand-in for UnityEngine.UI, UnityEngine.Events, the pointer and drag interfaces of
// UnityEngine.EventSystems, and TextMeshPro (TMPro): the controls keep their state and call their
// listeners; a click reaches a Button or Toggle through IPointerClickHandler, as the event system
// would send it.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		private readonly List<UnityAction> m_Listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { m_Listeners.Add(call); }
		public void RemoveListener(UnityAction call) { m_Listeners.Remove(call); }
		public void RemoveAllListeners() { m_Listeners.Clear(); }

		public void Invoke()
		{
			foreach (var call in m_Listeners.ToArray())
			{
				call();
			}
		}
	}

	public class UnityEvent<T0>
	{
		private readonly List<UnityAction<T0>> m_Listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { m_Listeners.Add(call); }

		public void Invoke(T0 arg0)
		{
			foreach (var call in m_Listeners.ToArray())
			{
				call(arg0);
			}
		}
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Graphic : Behaviour
	{
	}

	public class Image : Graphic
	{
		public Sprite sprite { get; set; }
		public float fillAmount { get; set; } = 1;

		public void SetNativeSize()
		{
		}
	}

	public class Text : Graphic
	{
		public string text { get; set; } = string.Empty;
	}

	public class Selectable : Behaviour
	{
		public bool interactable { get; set; } = true;
		public Graphic targetGraphic { get; set; }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

		public void OnPointerClick(PointerEventData eventData)
		{
			if (isActiveAndEnabled && interactable)
			{
				onClick.Invoke();
			}
		}
	}

	/// <summary>
	/// A toggle made here gets an Image as child 0, its background.
	/// </summary>
	public class Toggle : Selectable, IPointerClickHandler
	{
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		private bool m_IsOn;

		public ToggleEvent onValueChanged { get; } = new ToggleEvent();

		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn != value)
				{
					m_IsOn = value;
					if (value && group != null)
					{
						group.NotifyToggleOn(this);
					}
					onValueChanged.Invoke(value);
				}
			}
		}

		/// <summary>
		/// The ToggleGroup on the parent, where the layout puts the toggle in one.
		/// </summary>
		private ToggleGroup group
		{
			get { return transform.parent == null ? null : transform.parent.GetComponent<ToggleGroup>(); }
		}

		internal override void OnAdded()
		{
			if (transform.childCount == 0)
			{
				var background = new GameObject("Background", true);
				background.transform.SetParent(transform, false);
				background.AddComponent<Image>();
			}
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (isActiveAndEnabled && interactable && !(isOn && group != null))
			{
				isOn = !isOn;
			}
		}
	}

	/// <summary>
	/// Groups the toggles that are its children: one turning on turns the others off.
	/// </summary>
	public class ToggleGroup : Behaviour
	{
		internal void NotifyToggleOn(Toggle toggle)
		{
			for (int i = 0; i < transform.childCount; i++)
			{
				var other = transform.GetChild(i).GetComponent<Toggle>();
				if (other != null && other != toggle)
				{
					other.isOn = false;
				}
			}
		}
	}

	public class Slider : Selectable
	{
		public float value { get; set; }
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public GameObject selectedObject { get; set; }
		public GameObject pointerEnter { get; set; }
	}

	public interface IPointerClickHandler
	{
		void OnPointerClick(PointerEventData eventData);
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

namespace TMPro
{
	using UnityEngine;

	public class TextMeshPro : Behaviour
	{
		public string text { get; set; } = string.Empty;
	}
}
