using System;
using Qarth;
using UnityEngine;

namespace SydaTia.Game
{
	public static class GameExtensions
	{
		/// <summary>
		/// Now, in Unix seconds as a string.
		/// </summary>
		public static string GetTimeStamp()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
		}

		/// <summary>
		/// Seconds from the timestamp until now.
		/// </summary>
		public static long GetSecFromTimestamps(this string timestamp)
		{
			return long.Parse(GetTimeStamp()) - long.Parse(timestamp);
		}

		/// <summary>
		/// Seconds from now until the timestamp; negative once it has passed.
		/// </summary>
		public static long GetLeftFromTimestamp(string timestamp)
		{
			return -GetSecFromTimestamps(timestamp);
		}

		public static string GetTimeStampAfterSec(string timestamp, int sec)
		{
			return (long.Parse(timestamp) + sec).ToString();
		}

		/// <summary>
		/// A UI position as a position in the gameplay scene, on the scene's plane (z = 0).
		/// </summary>
		public static Vector3 UIPosToScenePos(Camera sceneCamera, Camera uiCamera, Vector3 uiPos)
		{
			Vector3 pos = sceneCamera.ScreenToWorldPoint(uiCamera.WorldToScreenPoint(uiPos));
			pos.z = 0;
			return pos;
		}

		/// <summary>
		/// A screen position as a UI position at the depth of the given UI object.
		/// </summary>
		public static Vector3 ScreenPosition2UIPosition(Camera sceneCamera, Camera uiCamera, Vector3 screenPos, Transform trans)
		{
			Vector3 pos = uiCamera.ScreenToWorldPoint(screenPos);
			pos.z = trans.position.z;
			return pos;
		}

		/// <summary>
		/// The angle from v1 to v2 in degrees, positive when it turns counter-clockwise about n.
		/// </summary>
		public static float AngleSigned(Vector3 v1, Vector3 v2, Vector3 n)
		{
			return Mathf.Atan2(Vector3.Dot(n, Vector3.Cross(v1, v2)), Vector3.Dot(v1, v2)) * Mathf.Rad2Deg;
		}

		/// <summary>
		/// A number as a reduced fraction, numerator and denominator, to four decimal places:
		/// 0.3 gives "3" and "10".
		/// </summary>
		public static string[] decimalToFraction(this float value)
		{
			decimal numerator = Math.Round((decimal)value, 4);
			long denominator = 1;
			while (numerator != decimal.Truncate(numerator))
			{
				numerator *= 10;
				denominator *= 10;
			}
			long gcd = Gcd((long)Math.Abs(numerator), denominator);
			return new[] { ((long)numerator / gcd).ToString(), (denominator / gcd).ToString() };
		}

		private static long Gcd(long a, long b)
		{
			return b == 0 ? Math.Max(a, 1) : Gcd(b, a % b);
		}

		public static void PlayAd(string tag, Action onReward)
		{
			AdsMgr.S.PlayRewardAd(Define.AD_PLACEMENT_REWARD, tag, onReward);
		}

		/// <summary>
		/// An instance of the class with this full name, or null when there is none.
		/// </summary>
		public static T CreateHandler<T>(string className) where T : class
		{
			Type type = Type.GetType(className);
			if (type == null)
			{
				Log.e("Not Find Handler Class:" + className);
				return null;
			}
			return Activator.CreateInstance(type) as T;
		}

		public static T GetStringEnum<T>(string value) where T : struct
		{
			return (T)Enum.Parse(typeof(T), value);
		}

		public static string GetEnumName(this Enum value)
		{
			return value.ToString();
		}
	}
}
