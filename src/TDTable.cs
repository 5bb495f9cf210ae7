using System.Collections.Generic;
using System.Linq;
using Qarth;

namespace SydaTia.Game
{
	/// <summary>
	/// A game table read once from Resources/Tables/&lt;row class&gt;.txt; rows are found by their id.
	/// </summary>
	public class TDTable<T> where T : new()
	{
		private static List<T> s_DataList;
		private static Dictionary<int, T> s_DataMap;

		public static List<T> dataList
		{
			get
			{
				Load();
				return s_DataList;
			}
		}

		public static int count
		{
			get { return dataList.Count; }
		}

		/// <summary>
		/// The row with this id, or null.
		/// </summary>
		public static T GetData(int id)
		{
			Load();
			T row;
			return s_DataMap.TryGetValue(id, out row) ? row : default(T);
		}

		private static void Load()
		{
			if (s_DataList == null)
			{
				s_DataList = TableReader.Read<T>(typeof(T).Name);
				s_DataMap = s_DataList.ToDictionary(row => (int)typeof(T).GetField("id").GetValue(row));
			}
		}
	}
}
