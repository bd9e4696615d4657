/*
 * Keeps the player's saved record in a Cloudbase collection, keyed by this device's unique
 * identifier. Awake registers the singleton and builds the helper. Start sets the hashed password
 * and searches for the record, inserting a default one when none is found; both paths end in
 * OnUserObjectRetrieved, which sets the loaded flag. Until then, UO hands out a placeholder and
 * SaveToServer does nothing. Once loaded, SaveToServer copies live values from the bank,
 * character, fame and store singletons into the record and updates the matching document.
 */
using Cloudbase;
using System;
using System.Security.Cryptography;
using System.Text;
using Cloudbase.UI;
using Newtonsoft.Json;
using Cloudbase.DataCommands;
using UnityEngine;

public class CBManager : MonoBehaviour {

    public const bool KONGREGATE = false;

    CBHelper helper;
    /// <summary>
    /// Set only in OnUserObjectRetrieved and never cleared; it gates both UO and SaveToServer.
    /// </summary>
    bool uoLoaded = false;
    /// <summary>
    /// Replaced with a blank object at the start of each retrieval, so its contents mean nothing
    /// until uoLoaded is true.
    /// </summary>
    UserObject uo;

    static CBManager instance;

    // Returns whether the current User Object has been loaded
    public bool IsUserObjectLoaded {
        get {
            return uoLoaded;
        }
    }

    // Returns current Users Stats
    public UserObject UO {
        get {

            // Each read before loading builds a new placeholder, so changes made to it are lost
            // and never reach the server.
            if(!uoLoaded) {
                Debug.Log("UO hasn't been initialized correctly, returning fake UO");
                return FakeUO();
            }
            return uo;
        }
    }

    // Returns the singleton instance for this class
    public static CBManager Instance {
        get {
            // Instance is assigned only in Awake, so reading it from another object's Awake may
            // hit this and return null, depending on script order.
            if(instance == null) {
                Debug.LogError("Attempting to load CBManager before it's initialized!");
            }
            return instance;
        }
    }

    /// <summary>
    /// The placeholder has the default character and hat, maximum fame and no purchases, but no
    /// deviceID.
    /// </summary>
    UserObject FakeUO() {
        return 
            new UserObject {
                Coins = 666666,
                CurrentChar = CharSetupTracker.DEFAULT_CHAR_ID,
                CurrentHat = CharSetupTracker.DEFAULT_HAT_ID,
                Fame = FameManager.MAX_FAME,
                PurchasedItems = new int[0]
            };
    }

    public void SaveToServer() {

        // Nothing is sent until a record has been retrieved or inserted.
        if(!uoLoaded) {
            return;
        }
        
        Debug.Log("Updating Stats");

        // Live values are pulled in first so the update carries them; the condition matches on the
        // same deviceID that InsertUser writes.
        UpdateUO();

        CBHelperSearchCondition searchCondition = new CBHelperSearchCondition("deviceID", CBConditionOperator.EQUALS, FetchUserID());
        helper.UpdateDocument("players", searchCondition, uo);
    }

    void UpdateUO() {
        uo.Coins = BankManager.Instance.Coins;
        uo.CurrentChar = CharSetupTracker.Instance.CurrentCharIndex;
        uo.CurrentHat = CharSetupTracker.Instance.CurrentHatIndex;
        uo.Fame = FameManager.Instance.PlayerFame;
        // ToBinary stores the DateTime's Kind along with its ticks, so DateTime.FromBinary can
        // restore it exactly.
        uo.lastFameTimestamp = FameManager.Instance.LastFameEarned.ToBinary();
        uo.PurchasedItems = Store.Instance.PurchasedItemIDs.ToArray();
    }

    string FetchUserID() {
        return SystemInfo.deviceUniqueIdentifier.ToString();
    }

    void Awake() {

        // Assigned in Awake rather than Start, so other components can reach Instance from their
        // own Start.
        instance = this;
        helper = new CBHelper("YOUR_APP_CODE", "YOUR_APP_UNIQUE_CODE");
    }

    void Start() {

        // Keeps the manager, and the record it has loaded, alive across scene loads.
        DontDestroyOnLoad(gameObject);

        // The password is passed as the lowercase hex MD5 digest that Md5Sum produces.
        helper.SetPassword(Md5Sum("YOUR_APP_PASSWORD"));

        RetrieveUser();

    }

    private void RetrieveUser() {

        Debug.Log("Retrieve User");

        uo = new UserObject();

        CBHelperSearchCondition searchCondition = new CBHelperSearchCondition("deviceID", CBConditionOperator.EQUALS, FetchUserID());
        helper.SearchDocument("players", searchCondition, delegate(CBResponseInfo searchResp) {

            // The response text is read as a JSON array of records; an empty array means this
            // device has no record yet.
            UserObject[] uoArray = JsonConvert.DeserializeObject<UserObject[]>(searchResp.OutputString);
            
            bool uoFound = uoArray.Length > 0;
            
            if(!uoFound) {
                InsertUser();
                return false;
            }
            else {
                // If several records share the deviceID, only the first is used.
                uo = uoArray[0];
                OnUserObjectRetrieved(uo);
            }
            return true;

        });
    }

    void InsertUser () {
        Debug.Log("Insert User");
        UserObject newUO = new UserObject();

        newUO.deviceID = FetchUserID();
        newUO.Fame = FameManager.MAX_FAME;
        newUO.Coins = 0;
        newUO.CurrentChar = CharSetupTracker.DEFAULT_CHAR_ID;
        newUO.CurrentHat = CharSetupTracker.DEFAULT_HAT_ID;

        newUO.lastFameTimestamp = DateTime.Now.ToBinary();

        newUO.PurchasedItems = new int[0];

        // The insert callback ignores the response, and the local record is adopted at once
        // without waiting for the server.
        helper.InsertDocument("players", newUO, delegate(CBResponseInfo resp) {
            return true;
        });
        uo = newUO;
        OnUserObjectRetrieved(uo);
    }

    void OnUserObjectRetrieved(UserObject uo) {

        Debug.Log("User Object Retrieved!!");
        uoLoaded = true;

        string debugString = "DeviceID: " + uo.deviceID + "\n";
        debugString += uo.Fame + "\n";
        debugString += uo.Coins + "\n";
        debugString += uo.CurrentChar + "\n";
        debugString += uo.CurrentHat + "\n";
        debugString += uo.lastFameTimestamp + "\n";

        if(uo.PurchasedItems != null) {
            foreach(int num in uo.PurchasedItems) {
                debugString += num.ToString() + ", ";
            }
        }
        // The summary is built on every call but printed only in debug builds.
        if(Debug.isDebugBuild) {
            Debug.Log(debugString);
        }
    }

    /// <summary>
    /// Hashes the UTF-8 bytes and writes each byte as two hex digits, so 16 bytes give 32 lowercase
    /// characters; for example, byte 0x0A becomes "a", which PadLeft turns into "0a". The final
    /// PadLeft(32) adds nothing, because the string is already 32 characters long.
    /// </summary>
    public string Md5Sum(string strToEncrypt)
    { 
        UTF8Encoding ue = new UTF8Encoding(); 
        byte[] bytes = ue.GetBytes(strToEncrypt); 

        // hash bytes 
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider(); 
        byte[] hashBytes = md5.ComputeHash(bytes);

        // Convert the hash bytes to a string (base 16)
        string hashString = "";
        for(int i = 0; i < hashBytes.Length; i++) {
            hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
        }

        return hashString.PadLeft(32, '0');
    }
}
