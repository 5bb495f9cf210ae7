// Stand-in for the Unity player itself: the player loop that the host (the example or a test)
// drives frame by frame, application pause and quit, a renderer that prints the active UI as
// text, and a reset that clears the whole world between tests. Not a Unity API.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public static class Engine
	{
		private static readonly List<Action> s_ResetActions = new List<Action>();

		/// <summary>
		/// Seconds of unscaled time that one frame lasts.
		/// </summary>
		public static float frameTime = 1 / 30f;

		/// <summary>
		/// Registers what must be cleared when the world is reset (singletons, handlers, timers).
		/// </summary>
		public static void OnReset(Action action)
		{
			s_ResetActions.Add(action);
		}

		public static void Step()
		{
			Time.unscaledDeltaTime = frameTime;
			Time.deltaTime = frameTime * Time.timeScale;
			foreach (var behaviour in ActiveBehaviours())
			{
				if (!behaviour.isActiveAndEnabled)
				{
					continue;
				}
				if (!behaviour.m_Started)
				{
					behaviour.m_Started = true;
					behaviour.Message("Start");
				}
				if (behaviour.isActiveAndEnabled)
				{
					behaviour.Message("Update");
				}
			}
			DG.Tweening.DOTween.Step(Time.deltaTime, Time.unscaledDeltaTime);
			Physics2D.Step();
		}

		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds / frameTime);
			for (int i = 0; i < frames; i++)
			{
				Step();
			}
		}

		public static void Pause(bool paused)
		{
			foreach (var behaviour in ActiveBehaviours())
			{
				behaviour.Message("OnApplicationPause", paused);
			}
		}

		internal static void Quit()
		{
			foreach (var behaviour in ActiveBehaviours())
			{
				behaviour.Message("OnApplicationQuit");
			}
			Application.RaiseQuitting();
		}

		private static MonoBehaviour[] ActiveBehaviours()
		{
			return GameObject.s_All.Where(go => go.activeInHierarchy)
				.SelectMany(go => go.GetComponents<MonoBehaviour>()).ToArray();
		}

		/// <summary>
		/// Clears every object, tween, trigger contact and registered singleton, and starts time
		/// again; PlayerPrefs are read again from the save folder.
		/// </summary>
		public static void Reset()
		{
			foreach (var go in GameObject.s_All.ToArray())
			{
				go.m_Destroyed = true;
			}
			GameObject.s_All.Clear();
			Physics2D.Reset();
			DG.Tweening.DOTween.Clear();
			foreach (var action in s_ResetActions)
			{
				action();
			}
			Time.timeScale = 1;
			Input.mousePosition = Vector3.zero;
			Application.ClearQuitting();
			PlayerPrefs.Reload();
		}

		/// <summary>
		/// The active UI as text: each open panel, its texts, toggles and buttons.
		/// </summary>
		public static string Render()
		{
			var text = new StringBuilder();
			foreach (var panel in GameObject.s_All.Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<Qarth.AbstractPanel>()))
			{
				text.AppendLine("== " + panel.name + " ==");
				foreach (var go in panel.gameObject.SelfAndDescendants(true))
				{
					string path = PathFrom(panel.transform, go.transform);
					foreach (var com in go.Components)
					{
						string line = com switch
						{
							UI.Text label when label.text.Length > 0 => path + ": " + label.text.Replace("\n", " "),
							TMPro.TextMeshPro label when label.text.Length > 0 => path + ": " + label.text.Replace("\n", " "),
							UI.Toggle toggle => path + (toggle.isOn ? " [x]" : " [ ]"),
							UI.Button button => path + (button.interactable ? " (button)" : " (button, off)"),
							UI.Slider slider => path + ": " + slider.value.ToString("0.00"),
							_ => null
						};
						if (line != null)
						{
							text.AppendLine("  " + line);
						}
					}
				}
			}
			foreach (var group in GameObject.s_All.Where(go => go.activeInHierarchy && go.GetComponent<Collider2D>() != null).GroupBy(go => go.name))
			{
				text.AppendLine("scene: " + group.Key + " x" + group.Count());
			}
			return text.ToString();
		}

		private static string PathFrom(Transform root, Transform node)
		{
			return node == root ? "." : node.parent == root ? node.name : PathFrom(root, node.parent) + "/" + node.name;
		}
	}
}
