/*
 * Item whose effect turns on training wheels for the activating player.
 */
using UnityEngine;

namespace Items {
	public class TrainingWheels : Item {

		public override void itemEffect (TiltControls activatingPlayer) {

			activatingPlayer.activateTrainingWheels ();
		}

	}

}
