// Scene 4 "Kongregate": the Kongregate/Cloudbase boot (job 2).
using System;
using System.IO;
using System.Linq;
using Cloudbase;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

public class KongregateTests : SceneTest
{
	/// <summary>
	/// Searches the players collection by device ID and deserializes the hits. One frame lets the
	/// result come back.
	/// </summary>
	static UserObject[] Players()
	{
		UserObject[] found = null;
		new CBHelper("", "").SearchDocument("players", new CBHelperSearchCondition("deviceID", CBConditionOperator.EQUALS, SystemInfo.deviceUniqueIdentifier),
			r => { found = JsonConvert.DeserializeObject<UserObject[]>(r.OutputString); return true; });
		Host.Frames(1);
		return found;
	}

	[Fact]
	public void SlowServer_ConnectionLabelPastTimeout_ThenNewProfileInsertedAndSignInLoads()
	{
		// The 11 s server latency set here is cleared in the finally block so later tests run at
		// normal speed.
		Environment.SetEnvironmentVariable("CLOUDBASE_LATENCY", "11");
		try
		{
			Host.LoadFirst("Kongregate");
			// The connection label is still absent at 9.9 s, appears by 10.1 s while the
			// Kongregate scene is still loaded, and Login follows once the reply arrives.
			Host.Wait(9.9f);
			Assert.Null(GameObject.Find("ConnectionLabel"));
			Host.Wait(0.2f);
			Assert.NotNull(GameObject.Find("ConnectionLabel"));
			Assert.Equal("Kongregate", Application.loadedLevelName);
			Host.Wait(1f);
		}
		finally { Environment.SetEnvironmentVariable("CLOUDBASE_LATENCY", null); }
		Assert.Equal("Login", Application.loadedLevelName);
		UserObject uo = Players().Single();
		// A new profile is inserted with these defaults: 5 fame, no coins, rider 100, hat 499 and
		// no purchases.
		Assert.Equal((5, 0, 100, 499, 0), (uo.Fame, uo.Coins, uo.CurrentChar, uo.CurrentHat, uo.PurchasedItems.Length));
	}

	[Fact]
	public void ProfileFoundAfterARestart_SignInThenTitle_SaveToServerWritesTheCurrentState()
	{
		// The inserted profile carries values that differ from the defaults, so the loaded ones
		// can be told apart.
		new CBHelper("", "").InsertDocument("players", new UserObject { deviceID = SystemInfo.deviceUniqueIdentifier, Coins = 7, Fame = 2, CurrentChar = 101, CurrentHat = 500, PurchasedItems = new[] { 101 } }, null);
		CBHelper.Reset(); // a restart: the documents are read again from the file
		string log = Logged(() =>
		{
			Host.LoadFirst("Kongregate");
			Host.Frames(2);
			Assert.Equal("Login", Application.loadedLevelName);
			// The guest sign-in leads to the title scene with no exception, and the inserted
			// profile is loaded.
			GameObject.Find("GuestLoginButton").SendMessage("OnClick");
			Host.Frames(3);
		});
		Assert.Equal("Title Menu", Application.loadedLevelName);
		Assert.DoesNotContain("Exception", log);
		Assert.Equal((7, 101), (CBManager.Instance.UO.Coins, CBManager.Instance.UO.PurchasedItems[0]));

		// The title's managers read IDManager's profile (the guest's).
		BankManager.Instance.DepositCoins(150);
		CBManager.Instance.SaveToServer();
		UserObject saved = Players().Single();
		// The saved document holds the guest profile's defaults with 150 coins, not the 7 coins
		// loaded from the server.
		Assert.Equal((5, 150, 100, 499, 0), (saved.Fame, saved.Coins, saved.CurrentChar, saved.CurrentHat, saved.PurchasedItems.Length));
	}

	[Fact]
	public void KongregateApi_UserInfoFillsDebugLabels_StatAndPurchaseCalls_ResultRefetchesInventory()
	{
		Debug.isDebugBuild = true;
		// Startup must log the JavaScript calls that load the API and register the sign-in
		// callback.
		string boot = Logged(() => Host.LoadFirst("Kongregate"));
		Assert.Contains("kongregateUnitySupport.initAPI('KongregateAPI', 'OnKongregateAPILoaded')", boot);
		Assert.Contains("SendMessage('KongregateAPI', 'OnKongregateUserSignedIn', params)", boot);
		KongregateAPI api = KongregateAPI.Instance;
		TextMesh[] labels = GameObject.Find("KongoDebug").GetComponentsInChildren<TextMesh>();
		Assert.True(GameObject.Find("KongoDebugCamera").GetComponent<Camera>().enabled);
		// Before any user info arrives, the debug label shows No Kongo.
		Assert.Equal("Username: No Kongo", labels[0].text);

		string log = Logged(() =>
		{
			// User info arrives as id|name|token and fills the ID, the name and all three debug
			// labels.
			api.gameObject.SendMessage("OnKongregateAPILoaded", "42|Rider|abc");
			api.SubmitStat("Wins", 3);
			api.PurchaseConsumable(new[] { "coins100", "fame5" });
			api.gameObject.SendMessage("OnPurchaseResult", "42|Rider|abc");
			Host.Frames(1);
		});
		Assert.Equal((42, "Rider"), (api.KongregateID, api.KongregateUserName));
		Assert.Equal(new[] { "Username: Rider", "Kongo ID: 42", "Token: abc" }, labels.Select(t => t.text));
		// The log shows the token as (hidden).
		Assert.Contains("Token: (hidden)", log);
		Assert.Contains("Application.ExternalCall(kongregate.stats.submit, Wins, 3)", log);
		Assert.Contains("Application.ExternalCall(kongregate.mtx.purchaseItems(['coins100', 'fame5'], function(){", log);
		Assert.Contains("SendMessage('KongregateAPI', 'OnPurchaseResult', params);})", log);
		Assert.Contains("Purchase Complete!", log);
		Assert.DoesNotContain("Exception", log);
	}

	[Fact]
	public void ParseUserInfo_ShortInfoSetsIdAndNameThenThrows_NonNumericIdThrowsFirst()
	{
		Host.LoadFirst("Kongregate");
		GameObject api = GameObject.Find("KongregateAPI");
		// With no token field, the ID and name are set before parsing throws
		// IndexOutOfRangeException.
		string log = Logged(() => api.SendMessage("OnKongregateAPILoaded", "42|Rider"));
		Assert.Contains("IndexOutOfRangeException", log);
		Assert.Equal((42, "Rider"), (KongregateAPI.Instance.KongregateID, KongregateAPI.Instance.KongregateUserName));
		// A non-numeric ID throws FormatException before anything changes, so the ID and name from
		// the first call remain.
		log = Logged(() => api.SendMessage("OnKongregateUserSignedIn", "x|Other|abc"));
		Assert.Contains("FormatException", log);
		Assert.Equal((42, "Rider"), (KongregateAPI.Instance.KongregateID, KongregateAPI.Instance.KongregateUserName));
	}
}
