/*
 * Holds a list of bought item IDs, which starts empty.
 */
using System.Collections.Generic;

public class PurchasedItems
{
    public List<int> purchasedItemIDs = new List<int>();
}
