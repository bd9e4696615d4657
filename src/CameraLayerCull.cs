/*
 * Sets a cull distance for one layer on this camera. The other layers stay at 0, so layerToCull
 * must be 0 to 31.
 */
using UnityEngine;

public class CameraLayerCull : MonoBehaviour {
	public int layerToCull;

	public float distance;

	void Start () {
		Camera c = GetComponent<Camera> ();
		float[] dis = new float[32];
		dis [layerToCull] = distance;
		c.layerCullDistances = dis;
	}
}
