/*
 * Sums track length lazily from the z bounds of direct children tagged TrackPiece; a zero result
 * is recomputed on every read.
 */
using UnityEngine;

public class TrackData : MonoBehaviour {
	
	
	float trackLength;
	
	

	
	public float TrackLength{
		get{
			if(trackLength == 0){
				foreach(Transform t in transform){
					if(t.tag == "TrackPiece"){
						trackLength += t.GetComponent<Renderer>().bounds.size.z;
					}
				}
			}
			
			return trackLength;
		}
	}
}
