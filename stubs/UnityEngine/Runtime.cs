// Stand-in for UnityEngine.Time, Screen, Input, Application, PlayerPrefs and Camera: the values
// the engine would give, set by the player loop (Engine) and by the host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1;
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1080 by 1920 in this stub, unlike Unity, where Screen gives the actual window
		/// size.
		/// </summary>
		public static int width { get; } = 1080;
		public static int height { get; } = 1920;
	}

	public static class Input
	{
		public static Vector3 mousePosition { get; set; }
	}

	public static class Application
	{
		private static string s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "unity-player");

		/// <summary>
		/// The folder saves go to; the host sets it.
		/// </summary>
		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(s_PersistentDataPath);
				return s_PersistentDataPath;
			}
			// Settable in this stub, unlike Unity, where persistentDataPath is read-only; setting
			// it also drops the cached prefs so they are read from the new folder next.
			set
			{
				s_PersistentDataPath = value;
				PlayerPrefs.Reload();
			}
		}

		/// <summary>
		/// Raised when the application quits, after OnApplicationQuit.
		/// </summary>
		public static event Action quitting;

		public static void Quit()
		{
			Engine.Quit();
		}

		internal static void RaiseQuitting()
		{
			quitting?.Invoke();
		}

		internal static void ClearQuitting()
		{
			quitting = null;
		}
	}

	/// <summary>
	/// Key-value settings kept in one JSON file under persistentDataPath.
	/// </summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, string> s_Values;

		private static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); }
		}

		internal static void Reload()
		{
			s_Values = null;
		}

		private static Dictionary<string, string> Values
		{
			get
			{
				if (s_Values == null)
				{
					s_Values = File.Exists(FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
						: new Dictionary<string, string>();
				}
				return s_Values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Values.TryGetValue(key, out string value) ? int.Parse(value) : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			SetString(key, value.ToString());
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Values.TryGetValue(key, out string value) ? value : defaultValue;
		}

		/// <summary>
		/// Writes the file on every set in this stub, whereas Unity keeps changes in memory until
		/// Save or quit.
		/// </summary>
		public static void SetString(string key, string value)
		{
			Values[key] = value;
			Save();
		}

		public static void Save()
		{
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}
	}

	/// <summary>
	/// An orthographic camera looking down z at its transform's position.
	/// </summary>
	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5;

		public static Camera main
		{
			get
			{
				var go = GameObject.s_All.Find(o => o.activeInHierarchy && o.CompareTag("MainCamera") && o.GetComponent<Camera>() != null);
				return go == null ? null : go.GetComponent<Camera>();
			}
		}

		private float HalfWidth
		{
			get { return orthographicSize * Screen.width / Screen.height; }
		}

		public Vector3 WorldToScreenPoint(Vector3 world)
		{
			Vector3 local = world - transform.position;
			return new Vector3((local.x / HalfWidth + 1) * Screen.width / 2, (local.y / orthographicSize + 1) * Screen.height / 2, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 screen)
		{
			Vector3 center = transform.position;
			return new Vector3(center.x + (screen.x * 2 / Screen.width - 1) * HalfWidth, center.y + (screen.y * 2 / Screen.height - 1) * orthographicSize, center.z + screen.z);
		}
	}
}
