/*
 * Spawns a networked bomb two units toward −z of the activating player, enabling its BombObject
 * script only on the owning client.
 */
using UnityEngine;

namespace Items {
	public class RollingBomb : Item {

		[SerializeField] private GameObject bombReference;

		public override void itemEffect (TiltControls activatingPlayer) {

			GameObject newBomb = PhotonNetwork.Instantiate ("Bomb_Object", activatingPlayer.transform.position + Vector3.back * 2, Quaternion.identity, 0);

			if (newBomb.GetPhotonView().isMine)
			{
				newBomb.GetComponent<BombObject> ().enabled = true;
			}
		}

	}

}
