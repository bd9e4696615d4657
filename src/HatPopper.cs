/*
 * Attaches a hat model loaded from Resources to the HatJoint found under a rider. A caller either
 * passes a hat prefab name or lets PlaceRandomHat choose among the store's hats that aren't marked
 * humanOnly. Only a hat placed with the main-rider flag gets its HatPerk applied.
 */
using UnityEngine;
using System.Collections.Generic;

public static class HatPopper {

    public static void PlaceClientHat(GameObject rider, string prefab, bool mainRider = false)
    {
        HatJoint hatJoint = GetHatJoint(rider);
        SetHat(hatJoint, prefab, mainRider);
    }

    public static void PlaceRandomHat(GameObject rider)
    {
        HatJoint hatJoint = GetHatJoint(rider);
        
        // A copy is filtered so the store's own list is left untouched.
        List<StoreItem> itemsCopy = new List<StoreItem>();
        itemsCopy.AddRange(Store.Instance.GetHats());

        // Walking backward means a removal never shifts an unchecked item into the current index.
        for (int i = itemsCopy.Count - 1; i >= 0; i--)
        {
            if (itemsCopy[i].humanOnly)
            {
                itemsCopy.Remove(itemsCopy[i]);
            }
        }

        // Range with integers excludes Count, so n is a valid index, provided at least one hat
        // isn't humanOnly.
        int n = UnityEngine.Random.Range(0, itemsCopy.Count);

        SetHat(hatJoint, itemsCopy[n].modelPrefab);
    }

    static void SetHat(HatJoint joint, string hatPrefab, bool main = false)
    {
        // An empty prefab name means no hat, so nothing is spawned and HatOn isn't called.
        if (hatPrefab.Length == 0) return;
        GameObject hatObj = (GameObject)Object.Instantiate(Resources.Load(ResourcePaths.STORE_ITEMS + ResourcePaths.STORE_HATS + hatPrefab), joint.transform.position, joint.transform.rotation);
        // The hat is spawned at the joint's pose, then parented with unit local scale so it
        // follows the joint and takes on its scale.
        hatObj.transform.parent = joint.transform;
        hatObj.transform.localScale = Vector3.one;
        joint.HatOn();

        if (main)
        {
            hatObj.GetComponent<Hat>().HatPerk();
        }
        
    }

    static HatJoint GetHatJoint(GameObject rider)
    {
        HatJoint hatJoint = rider.GetComponentInChildren<HatJoint>();
        // A missing joint is only logged; null is still returned, and SetHat needs a joint to
        // place the hat.
        if (hatJoint == null)
        {
            Debug.LogError("No Hat joint found on character!");
        }

        return hatJoint;
    }

}
