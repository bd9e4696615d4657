// Replacement for Code Stage's Anti-Cheat Toolkit obscured types (ObscuredInt, ObscuredPrefs).
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredInt
	{
		int key, hidden;

		ObscuredInt(int value)
		{
			key = System.Random.Shared.Next(1, int.MaxValue);
			hidden = value ^ key;
		}

		public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
		public static implicit operator int(ObscuredInt value) { return value.hidden ^ value.key; }
		public override string ToString() { return ((int)this).ToString(); }
	}

	public static class ObscuredPrefs
	{
		/// <summary>
		/// Keys are stored under this readable prefix, whereas the real ObscuredPrefs also encrypts
		/// the key names, not just the values.
		/// </summary>
		const string Prefix = "obscured.";

		public static bool HasKey(string key) { return PlayerPrefs.HasKey(Prefix + key); }
		public static void SetBool(string key, bool value) { PlayerPrefs.SetString(Prefix + key, Mask(key, value ? 1 : 0)); }
		public static bool GetBool(string key, bool defaultValue = false)
		{
			return HasKey(key) ? Mask(key, PlayerPrefs.GetString(Prefix + key)) == 1 : defaultValue;
		}
		public static void DeleteAll() { PlayerPrefs.DeleteAll(); }

		static int KeyOf(string key) { int k = 17; foreach (char c in key) k = k * 31 + c; return k; }
		static string Mask(string key, int value) { return (value ^ KeyOf(key)).ToString(); }
		static int Mask(string key, string stored) { int v; return int.TryParse(stored, out v) ? v ^ KeyOf(key) : 0; }
	}
}
