/*
 * Hat perk that gives the local main player the Lightning item.
 */
using UnityEngine;

public class FrankensteinHat : Hat {

    public override void HatPerk()
    {
        TiltControls.MainPlayer.assignItem(Items.ItemManager.Instance.ItemList[(int)Items.ItemManager.ItemTypes.Lightning]);
    }
}
