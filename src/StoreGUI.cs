/*
 * Drives the store screen: it shows the current category's catalog as a grid of buttons, previews
 * the selected item with the rest of the current outfit, and switches the confirm button between
 * buying and proceeding. SetupStoreScreen fetches the Store and CharSetupTracker singletons on
 * first use, then FillInventory tears down old buttons, spawns one prefab per item, wires its
 * click handlers and selects the equipped item. Selecting an item refreshes the model, name, price
 * and stats overlay and swaps cameras. Buying goes through Store.PurchaseItem, then equips the
 * item and refills the grid. The category must be set before SetupStoreScreen, as StoreGUICatch
 * does.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreGUI : MonoBehaviour {

	const string STORE_BUY_SPRITE = "Button - Buy";
    const string STORE_SELECT_BUTTON = "Select Button";

    const string STORE_ITEM_PREFAB = "Store Item";

    [SerializeField]
    UILabel characterName;
    [SerializeField]
    UILabel coinCostsLabel;
    [SerializeField]
    GameObject modelPreviewPosition;
    [SerializeField]
    UIGrid storeGrid;
    [SerializeField]
    UIScrollBar scrollBar;
    [SerializeField]
    UIButton iapCoinsButton;
    [SerializeField]
    UISprite confirmSprite;
    [SerializeField]
    UIEventListener confirmButtonListener;
    [SerializeField]
    InfoDisplayer infoDisplayer;
    [SerializeField]
    BuyMoreCoins buyMoreCoins;
    [SerializeField]
    GameObject errorObj;
    [SerializeField]
    ModelPreview modelPreview;
    [SerializeField]
    StatsOverlay statsOverlay;
    [SerializeField]
    Camera fullModelCam;
    [SerializeField]
    Camera hatModelCam;

    Store store;
    CharSetupTracker charSetup;
    /// <summary>
    /// Starts as CHAR, the enum's first value, until it is set.
    /// </summary>
    Store.ItemType  currentCategory;

    StoreItem selectedStoreItem;
    /// <summary>
    /// Items of the shown category; positions in this array also pick the stats overlay entry.
    /// </summary>
    StoreItem[] currentItems;

    /// <summary>
    /// Buttons spawned by the last fill, kept so their handlers can be removed and their objects
    /// destroyed.
    /// </summary>
    List<StoreItemGUI> guiItems = new List<StoreItemGUI>();

    /// <summary>
    /// The next fill rebuilds the grid, so the lock icon and confirm button show the new ownership.
    /// </summary>
    int gridUpdateIndex;

    bool clickOnSelectedItemNextFrame;

    public Store.ItemType CurrentCategory {
        get {
            return currentCategory;
        }

        set {
            currentCategory = value;
        }
    }
    /// <summary>
    /// Pairs the selection with the equipped item of the other category: a selected character is
    /// shown wearing the current hat, and a selected hat is shown on the current character.
    /// </summary>
    public void RefreshModelPreview() {

        Debug.Log("Selected Store Item " + selectedStoreItem.modelPrefab + " ID: " + selectedStoreItem.itemID);
        string charPrefabName;
        string hatPrefabName;
        if(store.FindItemType(selectedStoreItem.itemID) == Store.ItemType.CHAR) {
            charPrefabName = selectedStoreItem.modelPrefab;
            hatPrefabName = store.GetCurrentHat().modelPrefab;
        }
        else {
            charPrefabName = store.GetCurrentCharacter().modelPrefab;
            hatPrefabName = selectedStoreItem.modelPrefab;
        }
        modelPreview.UpdateModelPreview(charPrefabName, hatPrefabName);

    }

    public void PurchaseCurrentItem(GameObject sender) {

        // The balance is also checked here, so an unaffordable item plays the error animation and
        // sends OnClick to the coin purchase button instead of calling the store.
        if(BankManager.Instance.Coins >= selectedStoreItem.coinCost) {
            store.PurchaseItem(selectedStoreItem.itemID);
            charSetup.EquipNewItem(selectedStoreItem.itemID);

            FillInventory();
            return;
        } 
        else {
            errorObj.GetComponent<Animator>().SetTrigger("PlayAnim");
            iapCoinsButton.SendMessage("OnClick");
        }

    }

    public void SetupStoreScreen() {
        
        // The singletons are fetched lazily on the first setup, not in Awake.
        if(store == null) {
            Initialize();
        }

        if(currentCategory == Store.ItemType.CHAR) {
            SetupCharInventory();
        }
        if(currentCategory == Store.ItemType.HAT) {
            SetupHatInventory();
        }

    }

    /// <summary>
    /// Hides the stats, restores the full-model camera and removes the grid buttons.
    /// </summary>
    public void ClearStore() {
        statsOverlay.HideStats();
        fullModelCam.enabled = true;
        hatModelCam.enabled = false;
        ResetStoreDisplayItems();
    }

    public void OnStoreItemButtonHit(GameObject sender) {
        Debug.Log("Item: " + sender.name + " hit!!");

        // The clicked object carries the StoreItemGUI whose itemID was set in SetupStoreItem.
        StoreItemGUI storeItemGUI = sender.transform.GetComponent<StoreItemGUI>();
        int selectedItemID = storeItemGUI.itemID;
        StoreItem storeItem = store.FindItemByID(selectedItemID);

        // Owned items are equipped at once; unowned ones are only previewed.
        if(storeItem.purchased) {
            charSetup.EquipNewItem(storeItemGUI.itemID);
        }
        
        SetupItemPreview(storeItem);
    }

    public void OnStoreItemInfoButtonHit(GameObject sender) {
        Debug.Log("Info Button: " + sender.transform.parent.name + " hit!!");
        // The info button is a child of the item object, so its parent holds the StoreItemGUI.
        int selectedItemID = sender.transform.parent.gameObject.GetComponent<StoreItemGUI>().itemID;
        StoreItem storeItem = store.FindItemByID(selectedItemID);

        infoDisplayer.DisplayInfo(storeItem.itemDetails);
    }

    static StoreGUI instance;
    // Returns the singleton instance for this class
    public static StoreGUI Instance
    {
        get {
            
            return instance;
        }
    }
    void Awake() {
        // A second StoreGUI destroys its own GameObject and leaves the first one as the instance.
        if(instance != null) {
            Destroy(gameObject);
            Debug.LogError("Attempting to load second instance of StoreGUI, this is a Singleton.  Please resolve this.");
            return;
        }
        instance = this;
    }
    void Initialize() {
        store = Store.Instance;
        charSetup = CharSetupTracker.Instance;
    }
    
    // Update is called once per frame
    void Update () {
            
    }

    void SetupHatInventory() {
        currentItems = store.GetHats();
        FillInventory();
    }

    void SetupCharInventory() {

        currentItems = store.GetCharacters();
        FillInventory();
    }

    void FillInventory() {

        ResetStoreDisplayItems();

        // Chosen before spawning, so the equipped item becomes the first selection.
        StoreItem startedSelectedItem = GetCurrentItem();

        for (int i = 0; i < currentItems.Length; i++) {

            // Each button is a new prefab instance parented under the grid. Setting
            // transform.parent keeps the world scale, so localScale is reset to one afterwards.
            GameObject storeItemGameObj = (GameObject)Instantiate(Resources.Load(ResourcePaths.STORE_ITEMS + STORE_ITEM_PREFAB));
            storeItemGameObj.transform.parent = storeGrid.transform;
            storeItemGameObj.transform.localScale = Vector3.one;

            StoreItemGUI storeItem = storeItemGameObj.GetComponent<StoreItemGUI>();
            guiItems.Add(storeItem);
            SetupStoreItem(storeItem, currentItems[i]);
        }
        SetupItemPreview(startedSelectedItem);
       
        clickOnSelectedItemNextFrame = true;

        // Reposition lays out the grid's children now that the new buttons are attached.
        storeGrid.Reposition();
    }

    StoreItem GetCurrentItem() {
        //Look at the CharSetup tracker to get the ID of the current char, find index of that char and return the itemPreview
        //Since the order isn't guaranteed, we need to loop through the currentItems and check the ID

        int index = 0;
        // The category decides which equipped ID to look for; the default branch leaves index 0.
        switch (currentCategory) {
            
        case Store.ItemType.CHAR: 
            index = FindItemIndex(charSetup.CurrentCharIndex);
            break;
        case Store.ItemType.HAT: 
            index = FindItemIndex(charSetup.CurrentHatIndex);
            break;
        default:
                Debug.LogWarning("Get Current Item has not been setup for this new item Category!");
            break;
        }
 
        // An equipped ID that is not in the list falls back to the first item; for example, a
        // saved hat ID missing from the hats shows hats[0].
        return currentItems[index];
    }

    int FindItemIndex(int itemID) {

        for(int i = 0; i < currentItems.Length; i++) {
            if(currentItems[i].itemID == itemID) {
                return i;
            }
        }

        Debug.LogWarning("CharSetup has an invalid ItemID " + itemID + "saved!");
        return 0;
    }

    void ResetStoreDisplayItems() {

        // With no buttons there is nothing to tear down, and the model preview is left in place
        // too.
        if(guiItems.Count <= 0) {
            return;
        }

        modelPreview.DestroyModelPreview();

        foreach(StoreItemGUI item in guiItems) {

            // Removes the two handlers that SetupStoreItem added to each button.
            UIEventListener MainButtonCatch = item.mainButton.gameObject.GetComponent<UIEventListener>();
            MainButtonCatch.onClick -= OnStoreItemButtonHit;

            UIEventListener InfoButtonCatch = item.infoButton.gameObject.GetComponent<UIEventListener>();
            InfoButtonCatch.onClick -= OnStoreItemInfoButtonHit;
        }

        for(int i = 0; i < guiItems.Count; i++) {
            // Destroy takes effect at the end of the frame, so detaching first takes the buttons
            // out of the grid at once, before the next Reposition.
            guiItems[i].transform.parent = null;
            Destroy(guiItems[i].gameObject);
        }

        guiItems.Clear();
    }

    void SetupStoreItem(StoreItemGUI gui, StoreItem item) {

        UIEventListener mainButton = gui.mainButton.gameObject.GetComponent<UIEventListener>();
        mainButton.onClick += OnStoreItemButtonHit;

        // The info button is activated, and its handler wired, only when the item has detail text.
        if(item.itemDetails.Length > 0) {
            NGUITools.SetActive(gui.infoButton.gameObject, true);
            UIEventListener infoButton = gui.infoButton.gameObject.GetComponent<UIEventListener>();
            infoButton.onClick += OnStoreItemInfoButtonHit;
        }

        gui.charPreview.spriteName = item.spriteName;
        gui.itemID = item.itemID;

        // The locked sprite is only ever enabled here, never disabled; each fill works on new
        // prefab instances.
        if(!item.purchased) {
            gui.lockedSprite.enabled = true;
        }

    }

    void SetupItemPreview(StoreItem storeItem) {

        selectedStoreItem = storeItem;
        RefreshModelPreview();
        UpdateCharLabel(storeItem.displayName);
        UpdateBuyButton(storeItem.purchased, storeItem.coinCost);

        int newStatsIndex = 0;
        // Finds the item's position by reference in the current list, leaving 0 if none matches;
        // for example, the third character gives ShowStats the index 2.
        for(int i = 0; i < currentItems.Length; i++) {
            if(currentItems[i] == storeItem) {
                newStatsIndex = i;
            }
        }

        // Characters use the full-model camera and show stats; hats use the hat camera and hide
        // the stats.
        if(currentCategory == Store.ItemType.CHAR) {
            fullModelCam.enabled = true;
            hatModelCam.enabled = false;
            statsOverlay.ShowStats(newStatsIndex);
        }
        else {
            fullModelCam.enabled = false;
            hatModelCam.enabled = true;
            statsOverlay.HideStats();
        }

    }

    void UpdateCharLabel(string charDisplayName)
    {
        characterName.text = charDisplayName;
    }

    void UpdateBuyButton(bool owned, int cost)
    {

        // Both handlers are removed first, so exactly one is attached after the branch; removing a
        // handler that is not attached does nothing.
        confirmButtonListener.onClick -= NavigateToWorld;
        confirmButtonListener.onClick -= PurchaseCurrentItem;


        if (owned)
        {   
            NGUITools.SetActive(coinCostsLabel.gameObject, false);
            confirmSprite.spriteName = STORE_SELECT_BUTTON;
            confirmButtonListener.onClick += NavigateToWorld;
        }
        else
        {
            confirmSprite.spriteName = STORE_BUY_SPRITE;
            confirmButtonListener.onClick += PurchaseCurrentItem;

            NGUITools.SetActive(coinCostsLabel.gameObject, true);
            // N0 adds group separators and no decimals, so a cost of 1500 shows as 1,500 under an
            // English culture.
            coinCostsLabel.text = string.Format("{0:N0}", cost);
        }
    }

    void NavigateToWorld(GameObject sender)
    {
        // For an owned item, the confirm button moves on to joining a game through MainMenuSorter.
        MainMenuSorter.Instance.CharSelectToJoinGame(sender);
    }
}
