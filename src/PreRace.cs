/*
 * Pre-race camera behavior that cycles through shots. The camera eases toward the current shot's
 * end position. Within 1 unit of it, the next shot, wrapping back to the first, cuts in at its
 * start position and rotation. The first shot begins from wherever the camera already is.
 */
using UnityEngine;

public class PreRace : CameraBehavior {
	[System.Serializable]
	public class CameraCut {
		
		public Vector3 startPosition;
		public Vector3 endPosition;
		public float moveSpeed;
		public Vector3 cutRotation;
	}
	public CameraCut[] CameraCuts;
	private int currentCut;
	
	void Awake () {
		if( idKey == UNSET_KEY )
			idKey = "PreRace";
	}
	
	
	public override bool CameraUpdate( Camera cbCamera ) {
		if(Vector3.Distance(cbCamera.transform.position, CameraCuts[currentCut].endPosition) > 1) {
			// The Lerp fraction is moveSpeed times frame time, so motion slows near the end. The
			// 1-unit threshold is what lets a shot finish.
			cbCamera.transform.position = Vector3.Lerp(cbCamera.transform.position, CameraCuts[currentCut].endPosition, CameraCuts[currentCut].moveSpeed * Time.deltaTime);
		}
		else {
			if (currentCut < CameraCuts.Length - 1) {
				
				currentCut++;
			}
			else {
				currentCut = 0;
			}
			cbCamera.transform.position = CameraCuts[currentCut].startPosition;
			cbCamera.transform.rotation = Quaternion.Euler(CameraCuts[currentCut].cutRotation);
		}	
		return false;
	}
	
}
