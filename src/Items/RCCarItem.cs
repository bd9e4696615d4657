/*
 * Spawns a networked RC car three units toward −z of the activating player and, on the owning
 * client only, enables its NewRCCar script aimed at that player.
 */
using UnityEngine;
using Items;

namespace Items {
	public class RCCarItem : Item {
	
		[SerializeField] private GameObject carReference;

		public override void itemEffect (TiltControls activatingPlayer) {

			GameObject newCar = PhotonNetwork.Instantiate ("RCCar_Object", activatingPlayer.transform.position + Vector3.back * 3, Quaternion.identity, 0);
		
			if (newCar.GetPhotonView().isMine)
			{
				newCar.GetComponent<NewRCCar> ().enabled = true;

				newCar.GetComponent<NewRCCar> ().thisPlayer = activatingPlayer.transform;
			}
		}

	}

}
