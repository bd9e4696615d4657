using UnityEngine;
using System.Collections.Generic;

public class CameraBehavior : MonoBehaviour {
	/// <summary>
	/// Sentinel key; subclasses replace it in Awake so that Start registers them under their own
	/// key.
	/// </summary>
	protected static string UNSET_KEY = "[use default key]";

	public string idKey = UNSET_KEY;

	protected Dictionary<string, object> cameraData = new Dictionary<string, object>();

	public void SetData(string key, object data)
	{
		cameraData[key] = data;
	}

	/// <summary>
	/// Runs after Awake, so subclass default keys are already set. Requires the CameraManager
	/// instance to exist.
	/// </summary>
	public void Start()
	{
		CameraManager.EnlistCameraBehavior(idKey, this);
	}

	protected object GetData(string key)
	{
		if (cameraData.ContainsKey(key))
		{
			return cameraData[key];
		}
		// A missing key only logs; callers receive null.
		Debug.LogError("CameraBehavior key '" + key + "' does not have data set.");
		return null;
	}

	public virtual void CameraInit() { }
	public virtual void CameraExit() { }

	/// <summary>
	/// Return true when the camera behavior is complete.
	/// </summary>
	public virtual bool CameraUpdate(Camera camera)
	{
		// The base behavior finishes on its first update.
		return true;
	}
}
