using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty engine with the example's scenes and prefabs registered, fresh
// PlayerPrefs and services (their files deleted), and the game's singletons cleared.
public abstract class SceneTest : IDisposable
{
	protected SceneTest()
	{
		foreach (string setting in new[] { "PLAYERPREFS_FILE", "IDNET_FILE", "CLOUDBASE_FILE" })
		{
			string file = Path.Combine(Path.GetTempPath(), "game-tests-" + setting + ".json");
			Environment.SetEnvironmentVariable(setting, file);
			File.Delete(file);
		}
		Host.Reset();
		foreach (Type t in typeof(IDManager).Assembly.GetTypes())
			if (t.Namespace == null || t.Namespace == "Items" || t.Namespace == "GamePlayUI")
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsInitOnly && !f.IsLiteral && f.FieldType.IsAssignableFrom(t) && !t.ContainsGenericParameters)
						f.SetValue(null, null);
		PlayerPrefs.Reset();
		PhotonNetwork.Reset();
		Idnet.Idnet.Reset();
		Cloudbase.CBHelper.Reset();
		Program.Register();
	}

	public void Dispose() => Host.Reset();

	// As scene 0 does: an IDManager (with Analytics, if asked) signs in a guest, who goes on to firstLevel.
	protected static IDManager Guest(string firstLevel = "", bool analytics = false)
	{
		IDManager id = null;
		Host.Build(() =>
		{
			id = new GameObject("IDManager").AddComponent<IDManager>();
			Program.Set(id, "firstLevelToLoad", firstLevel);
			if (analytics)
			{
				GameObject al = new GameObject("Analytics") { tag = "Analytics" };
				al.AddComponent<Analytics>().analytics = al.AddComponent<GoogleAnalyticsV3>();
			}
		});
		id.GuestLogin();
		return id;
	}

	// What the game printed while run ran.
	protected static string Logged(Action run)
	{
		TextWriter before = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try { run(); }
		finally { Console.SetOut(before); }
		return log.ToString();
	}

}
