using Qarth;

namespace SydaTia.Game
{
	/// <summary>
	/// Short forms of large numbers: 12345 as "12.34K", then M, B, T and two-letter units.
	/// </summary>
	public static class BigIntToShortHelper
	{
		public enum ShortType
		{
			/// <summary>
			/// Number and unit on one line.
			/// </summary>
			ShortLine,
		}

		private static readonly string[] UNITS = { "", "K", "M", "B", "T" };

		public static string BigToShortString(this BigInteger value, string separator, ShortType type)
		{
			string digits = value.ToString();
			string sign = string.Empty;
			if (digits.StartsWith("-"))
			{
				sign = "-";
				digits = digits.Substring(1);
			}
			if (digits.Length <= 4)
			{
				return sign + digits;
			}
			int group = (digits.Length - 1) / 3;
			int whole = digits.Length - group * 3;
			return sign + digits.Substring(0, whole) + "." + digits.Substring(whole, 2) + Unit(group);
		}

		private static string Unit(int group)
		{
			if (group < UNITS.Length)
			{
				return UNITS[group];
			}
			int index = group - UNITS.Length;
			return ((char)('a' + index / 26)).ToString() + (char)('a' + index % 26);
		}
	}
}
