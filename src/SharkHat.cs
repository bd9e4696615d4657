using UnityEngine;

/// <summary>
/// Hat perk that gives the local main player the Bomb item.
/// </summary>
public class SharkHat : Hat {

    public override void HatPerk()
    {
        TiltControls.MainPlayer.assignItem(Items.ItemManager.Instance.ItemList[(int)Items.ItemManager.ItemTypes.Bomb]);
    }
}
