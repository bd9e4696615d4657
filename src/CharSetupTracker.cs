/*
 * Tracks which character and hat item IDs are equipped, as a lazily created singleton that loads
 * both from IDManager's user object when it is constructed. EquipNewItem asks Store for the item's
 * type, writes the ID to the character or hat slot and then asks IDManager to save the user.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class CharSetupTracker 
{
    private const string SELECTED_CHAR_KEY = "Current Char";
    private const string SELECTED_HAT_KEY = "Current Hat";
    public const int DEFAULT_CHAR_ID = 100;
    public const int DEFAULT_HAT_ID = 499;

    private static CharSetupTracker instance;
    /// <summary>
    /// These defaults (100 and 499) are replaced at once, because field initializers run before the
    /// constructor calls LoadKeys.
    /// </summary>
    private ObscuredInt currentCharIndex = DEFAULT_CHAR_ID;
    private ObscuredInt currentHatIndex = DEFAULT_HAT_ID;

    private CharSetupTracker()
    {
        LoadKeys();
    }

    public static CharSetupTracker Instance
    {
        get{
            if(instance == null)
            {
                instance = new CharSetupTracker();
            }

            return instance;
        }
    }

    public int CurrentCharIndex
    {
        get { return currentCharIndex; }
        private set { currentCharIndex = value; }
    }

    public int CurrentHatIndex
    {
        get { return currentHatIndex; }
        private set { currentHatIndex = value; }
    }

    public void EquipNewItem(int itemID)
    {
        Store.ItemType type = Store.Instance.FindItemType(itemID);
        // Every type other than CHAR goes to the hat slot, so CurrentCharIndex changes only for
        // character items.
        if(type == Store.ItemType.CHAR)
        {
            CurrentCharIndex = itemID;
        }
        else
        {
            CurrentHatIndex = itemID;
        }

        SaveKeys();
    }

    void SaveKeys()
    {
        IDManager.Instance.SaveUser();
    }

    public void LoadKeys()
    {
        CurrentCharIndex =  IDManager.Instance.UO.CurrentChar;
        CurrentHatIndex = IDManager.Instance.UO.CurrentHat;

        Debug.Log("loading char key: " + currentCharIndex);
        Debug.Log("loading hat key: " + currentHatIndex);
    }
}
