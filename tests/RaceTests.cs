using System;
using System.Reflection;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class RaceTests : SceneTest
{
	readonly ITestOutputHelper log;
	public RaceTests(ITestOutputHelper log) { this.log = log; }

	static void Set(object target, string field, object value) =>
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

	// A guest (with analytics) sent straight to the race for level 0.
	static void Race()
	{
		IDManager id = null;
		Host.Build(() =>
		{
			id = new GameObject("IDManager").AddComponent<IDManager>();
			Set(id, "firstLevelToLoad", "MainDesert");
			var al = new GameObject("Analytics");
			al.tag = "Analytics";
			al.AddComponent<Analytics>().analytics = al.AddComponent<GoogleAnalyticsV3>();
		});
		PlayerPrefs.SetInt("Level To Load", 0);
		id.GuestLogin();
		Host.Frames(4);
	}

	static bool Hit(Bounds a, Bounds b) { for (int i = 0; i < 3; i++) if (a.min[i] > b.max[i] || a.max[i] < b.min[i]) return false; return true; }

	[Fact]
	public void Scratch()
	{
		var sw = new System.IO.StringWriter();
		Console.SetOut(sw);
		try
		{
			Race();
			GameObject.Find("btnStart").SendMessage("OnClick");
			Host.Wait(3.6f);
			var tc = TiltControls.MainPlayer;
			foreach (Transform k in tc.transform) Console.WriteLine("child " + k.name + " " + k.localPosition + " " + k.position);
			for (int i = 0; i < 40; i++)
			{
				for (int k = 0; k < 25; k++)
				{
					Host.Frames(1);
					foreach (ItemCollector ic in UnityEngine.Object.FindObjectsOfType<ItemCollector>())
						foreach (Collider c in UnityEngine.Object.FindObjectsOfType<Collider>())
							if (c.enabled && c.GetComponent<ItemObject>() == null && c.attachedRigidbody != ic.GetComponentInParent<Rigidbody>() && Hit(c.bounds, ic.GetComponent<Collider>().bounds))
								Console.WriteLine("collector " + ic.transform.parent.name + " x " + c.name + " " + c.bounds + " " + ic.GetComponent<Collider>().bounds + " rot " + ic.transform.parent.eulerAngles);
				}
				Console.WriteLine($"t={Time.time:F2} pos={tc.transform.position} v={tc.frame.velocity} ground={tc.transform.Find("WheelFront").GetComponent<WheelTouch>().isTouchingGround()} land={tc.LandingState} bail={tc.BailState} laps={tc.LapsCompleted} msg={InGamePanel.Instance.bottomMessageDisplay.text} place={InGamePanel.Instance.positionLabel.text} rot={tc.transform.eulerAngles}");
			}
		}
		finally { System.IO.File.WriteAllText("/tmp/scratch/out.txt", sw.ToString()); }
	}
}
