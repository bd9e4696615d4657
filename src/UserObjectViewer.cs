/*
 * Persists across scene loads and, while id.UO is set, copies its Coins, CurrentChar, CurrentHat,
 * Fame and PurchasedItems into public fields every frame.
 */
using UnityEngine;

public class UserObjectViewer : MonoBehaviour {
	public IDManager id;
	public int coins;
	public int character;
	public int hat;
	public int fame;
	public int[] items;

	void Awake () {
		DontDestroyOnLoad (this);
	}

	void Update() {
		if (id.UO != null) {
			coins = id.UO.Coins;
			character = id.UO.CurrentChar;
			hat = id.UO.CurrentHat;
			fame = id.UO.Fame;
			items = id.UO.PurchasedItems;
		}
	}
}
