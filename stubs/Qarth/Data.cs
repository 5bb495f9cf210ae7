// Stand-in for Qarth's saved data: DataClassHandler<T> loads T from a JSON file under
// Application.persistentDataPath (or starts it empty), saves it when dirty and on quit; only
// public fields are saved. IDataClass, DataDirtyHandler and DataDirtyRecorder keep the dirty marks.
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Qarth
{
	public class DataDirtyRecorder
	{
		public bool isDirty { get; private set; }

		public void SetDirty(bool dirty)
		{
			isDirty = dirty;
		}
	}

	public class DataDirtyHandler
	{
		private DataDirtyRecorder m_Recorder;
		private bool m_IsDirty;

		public void SetDirtyRecorder(DataDirtyRecorder recorder)
		{
			m_Recorder = recorder;
		}

		public void SetDataDirty()
		{
			m_IsDirty = true;
			m_Recorder?.SetDirty(true);
		}

		public void ResetDataDirty()
		{
			m_IsDirty = false;
		}

		internal bool IsRecorderDirty()
		{
			return m_Recorder != null ? m_Recorder.isDirty : m_IsDirty;
		}

		internal void ClearRecorder()
		{
			m_IsDirty = false;
			m_Recorder?.SetDirty(false);
		}
	}

	public class IDataClass : DataDirtyHandler
	{
		public virtual void InitWithEmptyData()
		{
		}

		public virtual void OnDataLoadFinish()
		{
		}
	}

	public class DataClassHandler<T> where T : IDataClass, new()
	{
		protected static T m_Data;

		private static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

		static DataClassHandler()
		{
			Engine.OnReset(() => m_Data = null);
		}

		public static T data
		{
			get { return m_Data; }
		}

		public static string dataFilePath
		{
			get { return Path.Combine(Application.persistentDataPath, typeof(T).Name + ".json"); }
		}

		public void Load()
		{
			if (File.Exists(dataFilePath))
			{
				m_Data = JsonSerializer.Deserialize<T>(File.ReadAllText(dataFilePath), s_Options);
			}
			else
			{
				m_Data = new T();
				m_Data.InitWithEmptyData();
			}
			m_Data.OnDataLoadFinish();
		}

		/// <summary>
		/// Saves every second while something is dirty, and when the application quits.
		/// </summary>
		public void EnableAutoSave()
		{
			Application.quitting += () => Save();
			TMonoSingleton<Timer>.S.Post2Really(count =>
			{
				if (m_Data != null && m_Data.IsRecorderDirty())
				{
					Save();
				}
			}, 1, -1);
		}

		public static void Save(bool force = false)
		{
			if (m_Data == null)
			{
				return;
			}
			File.WriteAllText(dataFilePath, JsonSerializer.Serialize(m_Data, s_Options));
			m_Data.ClearRecorder();
		}
	}
}
