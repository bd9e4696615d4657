/*
 * A lazily created singleton that holds the store catalog and the player's purchases. Construction
 * loads the catalog from the StartingStore text asset, copies purchased IDs from IDManager's user
 * object and marks those items purchased, so IDManager must already have a user object when
 * Instance is first read. Lookups scan characters, then hats, by itemID. PurchaseItem checks
 * ownership and balance, withdraws coins, marks the item, records its ID, saves through IDManager,
 * then unlocks achievements by item type and for two specific IDs.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Cloudbase;
using CodeStage.AntiCheat.ObscuredTypes;

public class Store
{
    const string STARTING_STORE_JSON_PATH = "StartingStore";

    public enum ItemType { CHAR, HAT };

    static Store instance;

    StoreInventory inventory;

    /// <summary>
    /// Kept in step with the purchased flags: filled from the user object at start and appended on
    /// each purchase. CBManager copies this list into the saved record.
    /// </summary>
    List<int> purchasedItemIDs;  //Replacing this data with the data inside UserObject

    // Returns the singleton instance for this class
    public static Store Instance {
        get {
            
            if(instance == null) {
                instance = new Store();
            }

            return instance;
        }
    }

    Store() {

        PopulateStore();
    }

    ///////////////////////////////////////
    ///////////Store Public API/////////////


    public List<int> PurchasedItemIDs {
        get {
            return purchasedItemIDs;
        }
    }

    public StoreItem[] GetCharacters() {
        // ToArray returns a new array, but its elements are the same StoreItem objects, so setting
        // purchased on them changes the catalog itself.
        return inventory.chars.ToArray();
    }

    public StoreItem[] GetHats() {
        return inventory.hats.ToArray();
    }

    public StoreItem GetCurrentCharacter() {
        // The value from CharSetupTracker is looked up with FindItemByID, so it is treated as an
        // item ID.
        int currentChar = CharSetupTracker.Instance.CurrentCharIndex;
        Debug.Log("ID: " + currentChar);
        return FindItemByID(currentChar);
    }

    public StoreItem GetCurrentHat() {
        int currentHat = CharSetupTracker.Instance.CurrentHatIndex;
        return FindItemByID(currentHat);
    }

    //Search the the items to see if the ID is in hats or chars
    public ItemType FindItemType(int itemID) {

        foreach(StoreItem item in inventory.chars) {
            if(item.itemID == itemID) {
                return ItemType.CHAR;
            }
        }

        foreach(StoreItem item in inventory.hats) {
            if(item.itemID == itemID) {
                return ItemType.HAT;
            }
        }

        // An ID in neither list logs an error and falls back to CHAR, so callers cannot tell a
        // missing item from a character.
        Debug.LogError("Item not Found!!");
        return ItemType.CHAR;
    }

    public void PurchaseItem(int itemID) {

        StoreItem itemToPurchase = FindItemByID(itemID);

        // Owned items and items costing more than the balance are rejected; a balance exactly
        // equal to the cost is enough.
        if(!CheckForValidSale(itemToPurchase)) {
            return;
        }
        BankManager.Instance.WithdrawCoins(itemToPurchase.coinCost);
        itemToPurchase.purchased = true;

        // The ID list, not the flag, is what gets persisted.
        purchasedItemIDs.Add(itemToPurchase.itemID);

        SaveInventory();

        // Achievements are unlocked after saving: a hat and a character each unlock their own, and
        // IDs 503 and 103 add one more each.
        if(FindItemType(itemID) == ItemType.HAT) {
            IDManager.Instance.UnlockAchievement("Riding in style");
        }
        if(FindItemType(itemID) == ItemType.CHAR) {
            IDManager.Instance.UnlockAchievement("Unlock Character");
        }
        if(itemID == 503) {
            IDManager.Instance.UnlockAchievement("Unlock FrankenHat");
        }
        if(itemID == 103) {
            IDManager.Instance.UnlockAchievement("Unlock Tough Guy");
        }
    }

    //Search the the items to see if the ID is in hats or chars
    public StoreItem FindItemByID(int itemID) {

        // Characters are searched before hats, so an ID present in both lists resolves to the
        // character.
        foreach(StoreItem item in inventory.chars) {
            if(item.itemID == itemID) {
                return item;
            }
        }

        foreach(StoreItem item in inventory.hats) {
            if(item.itemID == itemID) {
                return item;
            }
        }

        Debug.LogError("Somehow unable to find that item in the inventory!!");
        // Unknown IDs log an error and return null.
        return null;
    }



    bool CheckForValidSale(StoreItem itemToCheck) {

        if(itemToCheck.purchased) {
            Debug.LogWarning("Item already purchased!");
            return false;
        }
        else if(BankManager.Instance.Coins < itemToCheck.coinCost) {
            Debug.LogWarning("Item too expensive to purchase!");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Being public, calling this again reloads the catalog from the asset, dropping runtime
    /// purchased flags, and rebuilds them from the user object.
    /// </summary>
    public void PopulateStore() {

        InitializeStore();

        purchasedItemIDs = new List<int>();
        // The IDs come from IDManager's user object, not from CBManager's.
        purchasedItemIDs.AddRange(IDManager.Instance.UO.PurchasedItems);

        UnlockPurchasedItems();
    }

    void SaveInventory() {
        IDManager.Instance.SaveUser();
    }

    void InitializeStore() {
        Debug.Log("Initializing Store");
        // Resources.Load returns null when no asset exists at this path, and the as cast yields
        // null for an asset that is not text.
        TextAsset storeJSON = Resources.Load(STARTING_STORE_JSON_PATH) as TextAsset;
        inventory = JsonConvert.DeserializeObject<StoreInventory>(storeJSON.text);

        Debug.Log("InventoryOutput:" + storeJSON.text);

    }

    void UnlockPurchasedItems() {

        // Each stored ID is looked up in the catalog, and its item is flagged as owned.
        foreach(int itemID in purchasedItemIDs) {
            StoreItem item = FindItemByID(itemID);
            item.purchased = true;
        }
    }

    /// <summary>
    /// Marks everything owned in memory only; the ID list is untouched, so none of this is saved.
    /// </summary>
    public void DebugUnlockAll() {
        
        foreach(StoreItem item in inventory.chars) {
            item.purchased = true;
        }

        foreach(StoreItem item in inventory.hats) {
           item.purchased = true;
        }

    }
}
