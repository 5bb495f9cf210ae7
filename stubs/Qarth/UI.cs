// Stand-in for Qarth's UI: UIMgr makes each registered panel from its prefab layout once
// (OnUIInit) and opens it with its args (OnPanelOpen); panels close themselves, drop the events
// they registered, and hide with a short animation. Also the grid list view and its cells.
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Qarth
{
	public class UIRoot : MonoBehaviour
	{
		public Camera uiCamera { get; internal set; }
		public Transform panelRoot { get; internal set; }
	}

	public class UIMgr : TMonoSingleton<UIMgr>
	{
		private readonly Dictionary<int, string> m_PrefabNames = new Dictionary<int, string>();
		private readonly Dictionary<string, AbstractPanel> m_Panels = new Dictionary<string, AbstractPanel>();
		private UIRoot m_UIRoot;

		public UIRoot uiRoot
		{
			get
			{
				if (!m_UIRoot)
				{
					var root = new GameObject("UIRoot", true);
					m_UIRoot = root.AddComponent<UIRoot>();
					var cam = new GameObject("UICamera");
					cam.transform.SetParent(root.transform, false);
					cam.transform.localPosition = new Vector3(0, 0, -100);
					m_UIRoot.uiCamera = cam.AddComponent<Camera>();
					m_UIRoot.uiCamera.orthographicSize = Screen.height / 2f;
					var panels = new GameObject("Panels", true);
					panels.transform.SetParent(root.transform, false);
					m_UIRoot.panelRoot = panels.transform;
				}
				return m_UIRoot;
			}
		}

		/// <summary>
		/// Which prefab layout a panel id opens.
		/// </summary>
		public void RegisterPanel<T>(T uiID, string prefabName) where T : IConvertible
		{
			m_PrefabNames[uiID.ToInt32(null)] = prefabName;
		}

		public AbstractPanel OpenPanel<T>(T uiID, params object[] args) where T : IConvertible
		{
			return OpenPanel(m_PrefabNames[uiID.ToInt32(null)], args);
		}

		public AbstractPanel OpenTopPanel<T>(T uiID, Action<AbstractPanel> listener, params object[] args) where T : IConvertible
		{
			var panel = OpenPanel(uiID, args);
			listener?.Invoke(panel);
			return panel;
		}

		internal AbstractPanel OpenPanel(string prefabName, object[] args)
		{
			if (!m_Panels.TryGetValue(prefabName, out var panel) || !panel)
			{
				var go = Prefabs.Build(prefabName);
				go.name = prefabName;
				go.transform.SetParent(uiRoot.panelRoot, false);
				panel = go.GetComponent<AbstractPanel>();
				m_Panels[prefabName] = panel;
				panel.Init();
			}
			panel.Open(args ?? new object[0]);
			return panel;
		}

		internal void ClosePanel(string prefabName)
		{
			if (m_Panels.TryGetValue(prefabName, out var panel) && panel.gameObject.activeSelf)
			{
				panel.CloseSelfPanel();
			}
		}
	}

	public class AbstractPanel : MonoBehaviour
	{
		private readonly List<(int key, OnEvent fun)> m_Events = new List<(int, OnEvent)>();

		internal void Init()
		{
			OnUIInit();
		}

		internal void Open(object[] args)
		{
			gameObject.SetActive(true);
			transform.SetAsLastSibling();
			transform.DOKill();
			transform.localScale = Vector3.one;
			OnPanelOpen(args);
		}

		protected virtual void OnUIInit()
		{
		}

		protected virtual void OnPanelOpen(params object[] args)
		{
		}

		protected virtual void OnClose()
		{
		}

		public void CloseSelfPanel()
		{
			OnClose();
			foreach (var (key, fun) in m_Events)
			{
				EventSystem.S.UnRegister(key, fun);
			}
			m_Events.Clear();
			gameObject.SetActive(false);
		}

		/// <summary>
		/// Registers a handler that is removed when the panel closes.
		/// </summary>
		public void RegisterEvent<T>(T key, OnEvent fun) where T : IConvertible
		{
			if (EventSystem.S.Register(key, fun))
			{
				m_Events.Add((key.ToInt32(null), fun));
			}
		}

		public void ShowSubElements(string name)
		{
			SetSubElement(name, true);
		}

		public void HideSubElements(string name)
		{
			SetSubElement(name, false);
		}

		private void SetSubElement(string name, bool active)
		{
			foreach (var node in gameObject.SelfAndDescendants(false))
			{
				if (node.name == name)
				{
					node.SetActive(active);
				}
			}
		}

		public Sprite FindSprite(string spriteName, bool global = false)
		{
			return new Sprite(spriteName);
		}
	}

	public class AbstractAnimPanel : AbstractPanel
	{
		/// <summary>
		/// Shrinks the panel away, then OnPanelHideComplete.
		/// </summary>
		public void HideSelfWithAnim()
		{
			transform.DOKill();
			transform.DOScale(Vector3.zero, 0.2f).OnComplete(OnPanelHideComplete);
		}

		protected virtual void OnPanelHideComplete()
		{
		}
	}

	public class UListItemView : MonoBehaviour
	{
	}

	/// <summary>
	/// A list whose first child is the cell template; SetDataCount makes that many cells from it
	/// and hands each to the cell renderer.
	/// </summary>
	public class UGridListView : MonoBehaviour
	{
		private readonly List<GameObject> m_Cells = new List<GameObject>();
		private Action<Transform, int> m_CellRenderer;

		public void SetCellRenderer(Action<Transform, int> renderer)
		{
			m_CellRenderer = renderer;
		}

		public void SetDataCount(int count)
		{
			var template = transform.GetChild(0).gameObject;
			while (m_Cells.Count < count)
			{
				var cell = Instantiate(template, transform);
				m_Cells.Add(cell);
			}
			for (int i = 0; i < m_Cells.Count; i++)
			{
				m_Cells[i].SetActive(i < count);
				if (i < count)
				{
					m_CellRenderer?.Invoke(m_Cells[i].transform, i);
				}
			}
		}
	}
}
