/*
 * The box hides itself, gives the biker an item drawn uniformly from ItemManager's list, and plays
 * the pickup sound only for the main player.
 */
using UnityEngine;

namespace Items {
	public class RandomItemBox : ItemObject {

		public override void OnPickup (TiltControls biker) {

			Item randomItem = ItemManager.Instance.ItemList [Random.Range (0, ItemManager.Instance.ItemList.Length)];

			gameObject.SetActive (false);
			biker.assignItem (randomItem);

			if (biker == TiltControls.MainPlayer)
			{
				DarkTonic.MasterAudio.MasterAudio.PlaySound ("powerup", 1f, null, 0f, null, false, false);
			}
		}

	}

}
