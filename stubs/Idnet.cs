// Stand-in for the id.net SDK (sign-in, cloud save, leaderboards, achievements): plain, in-process, one local user.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace Idnet
{
	public class User
	{
		public string Nickname;
		public string Email = "";
		public static User Current;

		public static bool LoggedIn() { return Current != null; }
	}

	public class AchievementUnlocker
	{
		public string name, key;
		public AchievementUnlocker(string name, string key) { this.name = name; this.key = key; }
	}

	public class Leaderboard
	{
		public string name;
		public List<KeyValuePair<string, int>> scores = new List<KeyValuePair<string, int>>();
	}

	public class Idnet
	{
		public static Idnet I = new Idnet();
		const string SessionKey = "idnet_session";
		public string GameName;

		// The service's data, kept in the file named by IDNET_FILE (default Idnet.json beside the PlayerPrefs file): read at
		// first use, written on each change.
		class Cloud
		{
			public Dictionary<string, string> saves = new Dictionary<string, string>();
			public Dictionary<string, Leaderboard> boards = new Dictionary<string, Leaderboard>();
			public Dictionary<string, List<string>> achievements = new Dictionary<string, List<string>>();
		}
		static Cloud data;
		// For tests: the next sign-in, fetch or achievements list fails with this error, as when the service can't be reached.
		internal static Exception failNext;
		static Exception Failure() { Exception e = failNext; failNext = null; return e; }
		static string FilePath => Environment.GetEnvironmentVariable("IDNET_FILE") ?? Path.Combine(Path.GetDirectoryName(PlayerPrefs.FilePath), "Idnet.json");
		static Cloud D => data ??= File.Exists(FilePath) ? JsonConvert.DeserializeObject<Cloud>(File.ReadAllText(FilePath)) : new Cloud();
		static void Write() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(D, Formatting.Indented));

		// Signs out and forgets the data in memory (it is read again from the file).
		internal static void Reset()
		{
			User.Current = null;
			data = null;
			failNext = null;
		}

		/// <summary>
		/// The app ID is only logged and debug is ignored, whereas the real SDK uses the ID to
		/// connect this game to the id.net service.
		/// </summary>
		public void Initialize(string appID, bool debug)
		{
			Debug.Log("id.net: initialized app " + appID);
		}

		static void SignIn(string nickname)
		{
			User.Current = new User { Nickname = nickname };
			PlayerPrefs.SetString(SessionKey, nickname);
			Debug.Log("id.net: signed in " + nickname);
		}

		static string LocalName()
		{
			string name = Environment.GetEnvironmentVariable("IDNET_USER");
			return string.IsNullOrEmpty(name) ? "Player" : name;
		}

		public void AutoLogin(Action<User, Exception> callback)
		{
			Host.Later(() => {
				string remembered = PlayerPrefs.GetString(SessionKey);
				if (remembered != "")
					SignIn(remembered);
				callback(User.Current, null);
			});
		}

		/// <summary>
		/// No login or register dialog appears here: through Host.Later the player is signed in
		/// under the IDNET_USER name or Player, unless failNext is set. The real SDK waits for the
		/// player to finish its dialog.
		/// </summary>
		public void LoginRegister(Action<Exception> callback)
		{
			Exception error = Failure();
			Host.Later(() => { if (error == null) SignIn(LocalName()); callback(error); });
		}

		public void Register(Action<Exception> callback) { LoginRegister(callback); }

		public void Logout(Action<Exception> callback)
		{
			if (User.Current != null)
				Debug.Log("id.net: signed out " + User.Current.Nickname);
			User.Current = null;
			PlayerPrefs.DeleteKey(SessionKey);
			if (callback != null)
				Host.Later(() => callback(null));
		}

		/// <summary>
		/// This only logs, since no id.net window is ever opened in this stub.
		/// </summary>
		public void CloseGui() { Debug.Log("id.net: GUI closed"); }

		static string SaveKey(string key) { return User.Current.Nickname + "/" + key; }

		public void Post<T>(string key, T value, Action<T, Exception> callback)
		{
			if (User.Current == null) { Host.Later(() => callback(value, new InvalidOperationException("Not logged in"))); return; }
			D.saves[SaveKey(key)] = JsonConvert.SerializeObject(value);
			Write();
			Host.Later(() => callback(value, null));
		}

		public void Get<T>(string key, Action<KeyValuePair<string, T>, Exception> callback)
		{
			string json = null;
			Exception error = null;
			if (User.Current == null)
				error = new InvalidOperationException("Not logged in");
			else if (failNext != null)
				error = Failure();
			else if (!D.saves.TryGetValue(SaveKey(key), out json))
				error = new KeyNotFoundException("No data saved for key '" + key + "'");
			Host.Later(() => callback(new KeyValuePair<string, T>(key, json == null ? default(T) : JsonConvert.DeserializeObject<T>(json)), error));
		}

		public void SubmitScore(int score, string board, Action<Leaderboard, Exception> callback)
		{
			Leaderboard lb;
			if (!D.boards.TryGetValue(board, out lb))
				D.boards[board] = lb = new Leaderboard { name = board };
			string who = User.Current != null ? User.Current.Nickname : "guest";
			lb.scores.Add(new KeyValuePair<string, int>(who, score));
			Write();
			Debug.Log("id.net: score " + score + " by " + who + " submitted to '" + board + "'");
			if (callback != null)
				Host.Later(() => callback(lb, null));
		}

		/// <summary>
		/// Scores are written to the log instead of being shown on screen as the real SDK's
		/// leaderboard view does, and they keep insertion order, unsorted.
		/// </summary>
		public void ShowLeaderboard(string board, Action<Leaderboard, Exception> callback)
		{
			Leaderboard lb;
			if (!D.boards.TryGetValue(board, out lb))
				lb = new Leaderboard { name = board };
			Debug.Log("id.net: leaderboard '" + board + "'");
			foreach (KeyValuePair<string, int> s in lb.scores)
				Debug.Log("  " + s.Key + ": " + s.Value);
			Host.Later(() => callback(lb, null));
		}

		public void UnlockAchievement(AchievementUnlocker achievement, Action<Exception> callback)
		{
			List<string> list;
			if (!D.achievements.TryGetValue(User.Current.Nickname, out list))
				D.achievements[User.Current.Nickname] = list = new List<string>();
			if (!list.Contains(achievement.name))
				list.Add(achievement.name);
			Write();
			Debug.Log("id.net: achievement '" + achievement.name + "' (" + achievement.key + ") unlocked for " + User.Current.Nickname);
			Host.Later(() => callback(null));
		}

		public void ListAchievements(Action<Exception> callback)
		{
			Exception error = Failure();
			List<string> list;
			D.achievements.TryGetValue(User.Current.Nickname, out list);
			if (error == null)
				Debug.Log("id.net: achievements of " + User.Current.Nickname + ": " + (list == null ? "none" : string.Join(", ", list)));
			Host.Later(() => callback(error));
		}
	}

	public static class I
	{
		public static string GameName { get { return Idnet.I.GameName; } set { Idnet.I.GameName = value; } }
		public static void Logout(Action<Exception> callback) { Idnet.I.Logout(callback); }
		public static void CloseGui() { Idnet.I.CloseGui(); }
		public static void Register(Action<Exception> callback) { Idnet.I.Register(callback); }
	}
}
