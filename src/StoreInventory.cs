/*
 * Catalog shapes as Json.NET fills them: lists of characters and hats, each item holding its ID,
 * display, price and ownership data.
 */
using System.Collections.Generic;

public class StoreInventory
{
    public List<StoreItem> chars { get; set; }
    public List<StoreItem> hats { get; set; }

}

public class StoreItem{

    public int itemID;
    public string displayName;
    public string spriteName;
    public string modelPrefab;
    public int coinCost;

    public bool purchased;
    public bool humanOnly;
    public string itemDetails;

}
