/*
 * Keyed data store for camera behaviors, plus registration with CameraManager under idKey at Start
 * so the manager can look the behavior up.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class CameraBehavior : MonoBehaviour {
	protected Dictionary<string, object> cameraData = new Dictionary<string, object>();

	public void SetData(string key, object data)
	{
		// A repeated key overwrites its earlier value.
		cameraData[key] = data;
	}

	public void Start()
	{
		CameraManager.EnlistCameraBehavior(idKey, this);
	}

	public virtual void CameraExit() { }
}
