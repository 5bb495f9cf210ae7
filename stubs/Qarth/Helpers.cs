// Stand-ins for Qarth's helpers: random numbers, parsing and time formatting, the game's text
// tables (TDLanguageTable, TDConstTable from Resources/Tables), and BigInteger, a class whose
// arithmetic System.Numerics.BigInteger does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Qarth
{
	public static class RandomHelper
	{
		private static readonly System.Random s_Random = new System.Random();

		public static int Range(int min, int max)
		{
			return s_Random.Next(min, max);
		}

		public static float Range(float min, float max)
		{
			return min + (float)s_Random.NextDouble() * (max - min);
		}
	}

	public static class Helper
	{
		public static Vector3 String2Vector3(string value, char separator)
		{
			float[] v = value.Split(separator).Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
			return new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0);
		}
	}

	public static class DateFormatHelper
	{
		/// <summary>
		/// The two largest units of a span of seconds: "1h05m", "2m30s", "0m45s".
		/// </summary>
		public static string FormatMaxUnitTimeOutTwo(long seconds)
		{
			var span = TimeSpan.FromSeconds(Math.Max(seconds, 0));
			return span.TotalHours >= 1 ? $"{(int)span.TotalHours}h{span.Minutes:00}m" : $"{span.Minutes}m{span.Seconds:00}s";
		}
	}

	/// <summary>
	/// Reads a tab-separated table from Resources/Tables: a header line of field names, then one
	/// row a line; list fields take values separated by ';'.
	/// </summary>
	public static class TableReader
	{
		public static List<T> Read<T>(string tableName) where T : new()
		{
			string[] lines = File.ReadAllLines(Path.Combine(Prefabs.ResourcesPath, "Tables", tableName + ".txt"))
				.Where(l => l.Trim().Length > 0 && !l.StartsWith("#")).ToArray();
			string[] header = lines[0].Split('\t');
			var rows = new List<T>();
			foreach (var line in lines.Skip(1))
			{
				string[] cells = line.Split('\t');
				object row = new T();
				for (int i = 0; i < header.Length && i < cells.Length; i++)
				{
					FieldInfo field = typeof(T).GetField(header[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
					if (field != null)
					{
						field.SetValue(row, Convert(cells[i], field.FieldType));
					}
				}
				rows.Add((T)row);
			}
			return rows;
		}

		private class Pair
		{
			public string id;
			public string value;
		}

		/// <summary>
		/// A two-column table of ids and values.
		/// </summary>
		public static Dictionary<string, string> ReadPairs(string tableName)
		{
			return Read<Pair>(tableName).ToDictionary(p => p.id, p => p.value);
		}

		private static object Convert(string cell, Type type)
		{
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (var item in cell.Split(';'))
				{
					list.Add(Convert(item, type.GetGenericArguments()[0]));
				}
				return list;
			}
			return System.Convert.ChangeType(cell, type, CultureInfo.InvariantCulture);
		}
	}

	public static class TDLanguageTable
	{
		private static Dictionary<string, string> s_Texts;

		/// <summary>
		/// The text for a key; a key with no text is shown as it is.
		/// </summary>
		public static string Get(string key)
		{
			s_Texts = s_Texts ?? TableReader.ReadPairs("TDLanguage");
			return key != null && s_Texts.TryGetValue(key, out string text) ? text : key;
		}
	}

	public static class ConstType
	{
		public const string SOUND_DEFAULT_BUTTON = "SOUND_DEFAULT_BUTTON";
	}

	public static class TDConstTable
	{
		private static Dictionary<string, string> s_Values;

		public static string QueryString(string key, string defaultValue)
		{
			s_Values = s_Values ?? TableReader.ReadPairs("TDConst");
			return s_Values.TryGetValue(key, out string value) ? value : defaultValue;
		}
	}

	public class BigInteger
	{
		private readonly System.Numerics.BigInteger m_Value;

		public BigInteger(string value)
		{
			m_Value = System.Numerics.BigInteger.Parse(value, CultureInfo.InvariantCulture);
		}

		public BigInteger(long value)
		{
			m_Value = value;
		}

		private BigInteger(System.Numerics.BigInteger value)
		{
			m_Value = value;
		}

		public static implicit operator BigInteger(long value) { return new BigInteger(value); }

		public static BigInteger operator +(BigInteger a, BigInteger b) { return new BigInteger(a.m_Value + b.m_Value); }
		public static BigInteger operator -(BigInteger a, BigInteger b) { return new BigInteger(a.m_Value - b.m_Value); }
		public static BigInteger operator -(BigInteger a) { return new BigInteger(-a.m_Value); }
		public static BigInteger operator *(BigInteger a, BigInteger b) { return new BigInteger(a.m_Value * b.m_Value); }
		public static BigInteger operator /(BigInteger a, BigInteger b) { return new BigInteger(a.m_Value / b.m_Value); }
		public static bool operator <(BigInteger a, BigInteger b) { return a.m_Value < b.m_Value; }
		public static bool operator >(BigInteger a, BigInteger b) { return a.m_Value > b.m_Value; }
		public static bool operator <=(BigInteger a, BigInteger b) { return a.m_Value <= b.m_Value; }
		public static bool operator >=(BigInteger a, BigInteger b) { return a.m_Value >= b.m_Value; }

		public override string ToString()
		{
			return m_Value.ToString(CultureInfo.InvariantCulture);
		}
	}
}
