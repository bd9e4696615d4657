using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KongoIAPItemSet{
	public KongregateIAPItem[] items;
}

public class KongregateIAPItem{
	public int id;
	public string identifier;
	public string name;
	public int remainingUses;
}

public class KongregateAPI : MonoBehaviour 
{
	[SerializeField]private bool kongregateActive = false;
	[SerializeField]private string gameAPIKey;
	public const string KONGO_GET_INVENTORY_URL = "/api/user_items.json";
	public const string KONGO_USE_INVENTORY_URL = "/api/use_item.json";

	public KongoDebug debugGUI;
	
	private int userID = 0;
	private string token = string.Empty;
	private string userName = "Guest";
	
	/// <summary>
	/// Singleton instance.
	/// </summary>
	private static KongregateAPI instance;
	
	/// <summary>
	/// Gets a value indicating whether this instance is kongregate active.
	/// </summary>
	/// <value>
	/// <c>true</c> if this instance is kongregate active; otherwise, <c>false</c>.
	/// </value>
	private bool IsKongregateActive{ get{ return kongregateActive; } }
	public int KongregateID{ get{ return userID; } }
	public string KongregateUserName{ get{ return userName; } }
	
	/// <summary>
	/// Gets the instance of the Kongregate API.
	/// </summary>
	/// <value>
	/// Instance
	/// </value>
	public static KongregateAPI Instance 
	{ 
		get 
		{ 
			// Only logs. Callers still get null when no instance has woken yet.
			if( instance == null ) Debug.LogError("No Kongregate API in scene!  Please drop one in the first scene that loads in the game.");
			return instance; 
		} 
	}
 
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake ()
	{
		// A duplicate (the first scene loaded again) is destroyed; the first one stays.
		if( instance != null )
		{
			Destroy(this.gameObject);
			return;
		}
		// Persist between scenes
		DontDestroyOnLoad(this.gameObject);
		instance = this;
		RegisterExternalEvents();
		// Runs during Awake, before any sign-in callback, so the request uses the initial user
		// name.
		StartCoroutine( GetUserInventory() );
	}

	void OnApplicationFocus(bool focus)
	{
		if( !focus ) return;
		Debug.Log("Application Focused...");
	}
	
	#region Events
	/// <summary>
	/// Handle the API being loaded.  Which at this point is effectively just telling us if the game is in debug mode or live
	/// </summary>
	/// <param name="userInfo"> User info.</param>
	private void OnKongregateAPILoaded(string userInfo)
	{
		Debug.Log("Kongregate API Loaded!!");
		this.ParseUserInfo(userInfo);
	}
    
	/// <summary>
	/// Used for when the player is signed into kongregate, and then the api is loaded
	/// </summary>
	/// <param name="userInfo"></param>
	private void OnKongregateUserSignedIn(string userInfo)
	{
		Debug.Log("Kongregate User signed in!");
		this.ParseUserInfo(userInfo);
	}
	#endregion
	
	private void ParseUserInfo(string userInfo)
	{
		// Expects "id|name|token" as built by the join('|') scripts. "42|Rider|abc" gives userID
		// 42, userName "Rider", token "abc". Fewer than three parts throws
		// IndexOutOfRangeException. A non-numeric id throws FormatException.
		string[] split = userInfo.Split(new Char[] { '|' });

		this.userID = Convert.ToInt32(split[0]);
		this.userName = split[1];
		this.token = split[2];
		
		// Set only here, so the flag turns true only after a user info string was parsed.
		this.kongregateActive = true;
		
		if( Debug.isDebugBuild ) this.DebugDump();
	}
	
	private void DebugDump()
	{
		string debug_message = "Username: " + userName + "\n";
		debug_message+="User ID: " + userID + "\n";
		debug_message+="Token: " + ( string.IsNullOrEmpty( token ) ? "none" : "(hidden)" ) + "\n";
		Debug.Log(debug_message);
		// debugGUI must be assigned in debug builds. Unlike the log line above, the labels show
		// the token itself.
		debugGUI.SetDebugLabels( userName, userID, token );
	}
	
	#region Kongregate Stuff bridge
	/// <summary>
    /// This is how you submit stats to the kongregate server, which can be viewed in the "Top Players" section of stats on Kongregate
    /// </summary>
    /// <param name="stat"></param>
    /// <param name="value"></param>
    public void SubmitStat(string stat, int value)
    {
    	Application.ExternalCall("kongregate.stats.submit",stat,value);
    }

	// Call this function from Unity to brink up the kongregate window to start the purchase process.
	// identifiers is the IAP Identifier
	public void PurchaseConsumable( string[] identifiers ){
		// Throws on an empty array.
		Debug.Log("Purchase Request..." + identifiers[0] );

		string identifierList = string.Empty;
		for( int i = 0; i < identifiers.Length; i++ ){
			identifierList += identifiers[i];
			// Joins entries into a JavaScript array literal: {"a","b"} becomes ['a', 'b'] once
			// wrapped by the quotes in the call below.
			if( ( i + 1 ) < identifiers.Length ) identifierList += "', '";
		}
	
		// The game object's name is the SendMessage target, so renaming it breaks this callback.
		string callback = "function(){var services = kongregate.services;var params=[services.getUserId(), services.getUsername(), services.getGameAuthToken()].join('|');kongregateUnitySupport.getUnityObject().SendMessage('" + this.gameObject.name + "', 'OnPurchaseResult', params);}";

		// Hits the Kongregate API to start the purchasing process.
		Application.ExternalCall ("kongregate.mtx.purchaseItems(['" + identifierList + "'], " + callback + ")");

	}

	// This is the return once they've attempted to make a purchase from Kong.  May or may not have gone through!
	public void OnPurchaseResult( string userinfo ){
		Debug.Log( "Purchase Complete!" );
		// The user info argument is not used. The inventory is fetched again instead, whether or
		// not the purchase went through.
		this.StartCoroutine( GetUserInventory() );
	}
    #endregion
	
    #region Kongo Inventory Management
    private IEnumerator GetUserInventory()
    {
		// The relative URL resolves against the page hosting the game.
		string detailsUrl = string.Format("/api/user_info.json?username={0}", userName);
		WWW www = new WWW(detailsUrl);
        yield return www;
        // The response is only logged.
        string responseText = www.text; 
		Debug.Log (responseText);
    }

	private void UseItem( string itemIdentifier )
	{

	}

    #endregion
	
    #region Private Methods
    
    /// <summary>
    /// Registers the external events.  The Kongregate Unity API handles a lot of events that you can't get normally in Unity.
    /// These Events are within the "SendMessage" method, which means it'll call a method you define with whatever string
    /// you send it.  
    ///
    /// Kongregate says first thing you want to do after your game is loaded is call:
    ///
    /// if(typeof(kongregateUnitySupport) != 'undefined'){
    /// kongregateUnitySupport.initAPI('ObjectNameHere', 'MethodNameHere');
    /// }
    ///
    /// </summary>
    private void RegisterExternalEvents()
    {
    	// Both scripts bind to the object name and method names as strings. Renaming either breaks
    	// the callbacks, since SendMessage finds methods by name.
    	Application.ExternalEval("if(typeof(kongregateUnitySupport) != 'undefined') { kongregateUnitySupport.initAPI('" + this.gameObject.name + "', 'OnKongregateAPILoaded');};");
        Application.ExternalEval("kongregate.services.addEventListener('login', function(){   var services = kongregate.services;   var params=[services.getUserId(), services.getUsername(), services.getGameAuthToken()].join('|');   kongregateUnitySupport.getUnityObject().SendMessage('" + this.gameObject.name + "', 'OnKongregateUserSignedIn', params);});");
    }    
    
    #endregion
}
