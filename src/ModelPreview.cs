/*
 * Shows a store character model, with an optional hat, under a rotating parent. UpdateModelPreview
 * destroys the previous model, instantiates the new one from the store items folder in Resources
 * and centres it under the rotater. With a non-empty hat path it places the hat model on the
 * character's HatJoint and hides the wig; otherwise it shows the wig. Each Awake overwrites
 * Instance, and reading Instance earlier logs an error.
 */
using UnityEngine;

public class ModelPreview : MonoBehaviour 
{
	[SerializeField] SimpleRotate rotater;
	
	private GameObject storeItemPreview;
	private GameObject hatItemPreview;
	private static ModelPreview instance;
	
	public static ModelPreview Instance
	{
		get {
			if( instance == null)
			{
				Debug.LogError("Attempting to find Model Preview before Awake phase has run."+
				               "  Please put this request in the Start phase or after.");
			}
			return instance;
		}
	}
	
	void Awake()
	{
		instance = this;
	}
	
	public void DestroyModelPreview()
	{
		if(storeItemPreview != null)
		{
			Destroy(storeItemPreview);
		}
	}
	
	public void UpdateModelPreview(string modelPrefabPath, string hatPrefabPath)
	{
		Debug.Log("Setting Up Store Preview Model: " + modelPrefabPath + " | Hat: " + hatPrefabPath);
		
		// The hat is a child of the base model's HatJoint, so destroying the base model here
		// removes the old hat too.
		if(storeItemPreview != null)
		{
			Destroy(storeItemPreview);
		}
		
		UpdateBaseModel(modelPrefabPath);
		
		// An empty string means no hat. The path must not be null, because Length is read
		// directly.
		if(hatPrefabPath.Length > 0)
		{
			UpdateHatModel(hatPrefabPath);
		}
		else
		{
			storeItemPreview.GetComponentInChildren<HatJoint>().HatOff();
		}
	}
	
	private void UpdateBaseModel(string modelPrefabPath)
	{
		storeItemPreview = (GameObject)Instantiate(Resources.Load(ResourcePaths.STORE_ITEMS + modelPrefabPath));
		storeItemPreview.transform.parent = rotater.transform;
		storeItemPreview.transform.localPosition = Vector3.zero;
		storeItemPreview.transform.localRotation = Quaternion.identity;
	}
	
	private void UpdateHatModel(string hatPrefabPath)
	{
		HatJoint hat = storeItemPreview.GetComponentInChildren<HatJoint>();
		hat.HatOn();
		// Hat prefabs load from the store items path followed by the hats subfolder. The hat
		// spawns at the joint's position and rotation before it is parented.
		hatItemPreview = (GameObject)Instantiate(Resources.Load(ResourcePaths.STORE_ITEMS + ResourcePaths.STORE_HATS + hatPrefabPath), hat.transform.position, hat.transform.rotation);
		hatItemPreview.transform.parent = hat.transform;
		hatItemPreview.transform.localScale = Vector3.one;
	}
}
