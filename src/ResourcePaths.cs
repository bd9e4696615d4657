/*
 * Folder prefixes ending in a slash, prepended to asset names for Resources.Load.
 */
using UnityEngine;

public class ResourcePaths {

    public const string STORE_ITEMS = "StoreChars/";
    public const string STORE_HATS = "Hats/";

}
