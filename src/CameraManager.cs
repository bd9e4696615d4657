using UnityEngine;
using System.Collections.Generic;

public class CameraManager : MonoBehaviour {
	#region Static Methods

	private static CameraManager _instance;

	public static CameraManager Instance
	{
		get
		{
			if (_instance == null)
			{
				// Only logs; callers still receive null.
				Debug.LogError("CameraManager does not have an instance attached to a camera or is being accessed before Unity's Start().");
			}

			return _instance;
		}
		private set
		{
			_instance = value;
		}
	}

	private CameraBehavior currentBehavior;
	public Dictionary<string,CameraBehavior> cameraBehaviorList = new Dictionary<string, CameraBehavior>();
	private Queue<CameraBehavior> cameraBehaviorQueue = new Queue<CameraBehavior>();
	private List<CameraBehavior> layeredBehaviors = new List<CameraBehavior>();

	#endregion

	#region Unity Functions
	void Awake()
	{
		// The first instance wins; a duplicate stays alive but is never used as the instance.
		if (_instance == null)
		{
			_instance = this;
		}
		else
		{
			Debug.LogError("CameraManager duplicate instance on object " + gameObject.name);
		}
	}

	void Update()
	{
		// A finished current behavior is exited and the next queued one starts in the same frame.
		if (currentBehavior != null && currentBehavior.CameraUpdate(Camera.main))
		{
			DequeueCurrentBehavior();
		}

		// Indices are collected first because removing from the list inside the foreach would
		// throw.
		List<int> removableCBs = new List<int>();
		int index = 0;
		foreach (var cb in layeredBehaviors)
		{
			if (cb.CameraUpdate(Camera.main))
			{
				// Its own slot, so a behavior added twice is removed from each slot that finished.
				removableCBs.Add(index);
			}
			index++;
		}

		// Removing the highest indices first keeps the lower ones valid.
		removableCBs.Reverse();
		foreach (var i in removableCBs)
		{
			layeredBehaviors.RemoveAt(i);
		}
	}
	#endregion

	#region the normal stuff

	public static void EnlistCameraBehavior(string behaviorKey, CameraBehavior cbAttachedToGameObject)
	{
		// A second behavior with the same key replaces the earlier one.
		Instance.cameraBehaviorList[behaviorKey] = cbAttachedToGameObject;
	}

	public static void SetData(string behaviorKey, string dataKey, object data)
	{
		// Unknown keys fall through to the error log and the data is not stored.
		if ((Instance.cameraBehaviorList.ContainsKey(behaviorKey)) &&
			(Instance.cameraBehaviorList[behaviorKey].GetComponent<CameraBehavior>() != null) &&
			(Instance.cameraBehaviorList[behaviorKey].GetComponent<CameraBehavior>() != null))
		{
			Instance.cameraBehaviorList[behaviorKey].GetComponent<CameraBehavior>().SetData(dataKey, data);
		}
		else
		{
			Debug.LogError("CameraManager SetData() failed - behaviorKey : " + behaviorKey + ", dataKey : "
						+ dataKey + ", data : + " + data.ToString());
		}
	}

	/// <summary>
	/// Clears the Camera Behavior Queue and sets the cbKey's CameraBehavior as the current CB in lifecycle.
	/// </summary>
	/// <param name="cbKey">Cb key.</param>
	public static void SetCameraBehavior(string cbKey)
	{
		// Unknown keys are ignored and the queue is left unchanged.
		if ((Instance.cameraBehaviorList.ContainsKey(cbKey)) && (Instance.cameraBehaviorList[cbKey].GetComponent<CameraBehavior>() != null))
		{
			Instance.cameraBehaviorQueue.Clear();
			Instance.cameraBehaviorQueue.Enqueue(Instance.cameraBehaviorList[cbKey].GetComponent<CameraBehavior>());
			// Exits the current behavior and inits the new one immediately instead of waiting for
			// Update.
			DequeueCurrentBehavior();
		}
	}

	/// <summary>
	/// Adds this camera behavior to the current Queue for the client to hit when the current behavior has been finished.
	/// </summary>
	/// <param name="cbKey">CB Key.</param>
	public static void EnqueueCameraBehavior(string cbKey)
	{
		if ((Instance.cameraBehaviorList.ContainsKey(cbKey)) && (Instance.cameraBehaviorList[cbKey].GetComponent<CameraBehavior>() != null))
		{
			Instance.cameraBehaviorQueue.Enqueue(Instance.cameraBehaviorList[cbKey].GetComponent<CameraBehavior>());
		}
	}

	public static void DequeueCurrentBehavior()
	{
		// CameraExit always runs before the next behavior's CameraInit.
		if (Instance.currentBehavior != null)
		{
			Instance.currentBehavior.CameraExit();
			Instance.currentBehavior = null;
		}

		// With an empty queue, no current behavior remains and Update skips it.
		if (Instance.cameraBehaviorQueue.Count >= 1)
		{
			Instance.currentBehavior = Instance.cameraBehaviorQueue.Dequeue();
			Instance.currentBehavior.CameraInit();
		}
	}

	public static void EnableLayeredCameraBehavior(string cbKey)
	{
		if((Instance.cameraBehaviorList.ContainsKey(cbKey))&&(Instance.cameraBehaviorList[cbKey].GetComponent<CameraBehavior>() != null)){
			// add the CB first, in case CameraInit changes something (and doesn't update the CB in the Update before the first frame)
			Instance.layeredBehaviors.Add(Instance.cameraBehaviorList[cbKey].GetComponent<CameraBehavior>());

			// init the CB (in case the update is called before init)
			Instance.layeredBehaviors[Instance.layeredBehaviors.Count - 1].CameraInit();
		}
	}

	public static void RemoveLayeredCameraBehavior(string cbKey)
	{
		if((Instance.cameraBehaviorList.ContainsKey(cbKey))&&(Instance.cameraBehaviorList[cbKey].GetComponent<CameraBehavior>() != null)){
			// CameraExit is called even when the behavior is not in the layered list.
			Instance.cameraBehaviorList[cbKey].GetComponent<CameraBehavior>().CameraExit();
			Instance.layeredBehaviors.Remove(Instance.cameraBehaviorList[cbKey].GetComponent<CameraBehavior>());
		}
	}

	public static void ClearLayeredCameraBehaviors()
	{
		// Every layered behavior gets CameraExit before the list is emptied.
		foreach (var cb in Instance.layeredBehaviors)
		{
			cb.CameraExit();
		}
		Instance.layeredBehaviors.Clear();
	}
	#endregion
}
