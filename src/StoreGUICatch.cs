/*
 * Button handlers that set the store's category and rebuild its screen, using the required
 * StoreGUI on the same object, which is fetched in Awake.
 */
using UnityEngine;

[RequireComponent(typeof(StoreGUI))]
public class StoreGUICatch : MonoBehaviour
{

    public MainMenuSorter mmSorter;

    StoreGUI storeGUI;

    public void OnHatsButtonHit()
    {
        storeGUI.CurrentCategory = Store.ItemType.HAT;
        storeGUI.SetupStoreScreen();
    }

    public void OnCharsButtonHit()
    {
        storeGUI.CurrentCategory = Store.ItemType.CHAR;
        storeGUI.SetupStoreScreen();
    }

    void Awake() {
        storeGUI = gameObject.GetComponent<StoreGUI>();
    }
}
