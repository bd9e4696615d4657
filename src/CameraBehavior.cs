using UnityEngine;

//Script to hold its own sets of behaviors for the 
//playercam so that it can switch more easily

public partial class CameraBehavior : MonoBehaviour {
	
	/// <summary>
	/// Sentinel telling subclasses no key was set.
	/// </summary>
	public const string UNSET_KEY = "UBNSET_KEY";
	
	public bool Active { get; set; }
	
	public bool autoActivate;
	
	public bool destroyOnFinish;
	
	public bool destroyOnDeactivate;
	
	public int behaviorPriority;
	
	public string idKey = UNSET_KEY;
	
	public float fade;
	
	public float blendLength;
	
	public float maxDuration;
	
	public string [] layerMasking;
	
	public enum onBeginningActions {NONE, RESET, JUMP}
	public onBeginningActions onBeginning = onBeginningActions.NONE;
	
	public string layerTag;
	public bool didSetTransformParent;
	public string rootNodeName;
	public bool forceZeroToLocation;
	
	//data bucket for behaviors
	[System.Serializable]
	public class BehaviorData {
		public string key;
		public string dataType;
		public string data;
	}
	public BehaviorData[] behaviorData;

	//called when the behavior is initiated by the PlayerCamera
	public virtual void CameraInit(){
		
	}

	//called when the behavior is ended by the PlayerCamera
	public virtual void CameraEnd(){
		
	}
	
	//Update for the camera behavior.
	//The bool returns whether or not the behavior update is complete.
	//If the behavior update returns true, it should never return false.
	//This function only gets called while the behavior is running.
	public virtual bool CameraUpdate( Camera cbCamera ) {
		return false;
	}
	
	//Gets data for the behavior
	protected object GetData(string key){
		if (cameraData.ContainsKey(key))
		{
			return cameraData[key];
		}
		foreach (BehaviorData behavData in behaviorData) {
			
			if(behavData.key == key){
				
				if(behavData.dataType == "GameObject"){
					return GameObject.Find(behavData.data);

				} else if(behavData.dataType == "Vector3"){
					
					string x, y, z;
					// Parses text of the form "(x, y, z)" with one space after each comma, as
					// Vector3.ToString writes it.
					x = behavData.data.Substring(1, behavData.data.IndexOf(',')-1);
					y = behavData.data.Substring(behavData.data.IndexOf(',')+2, behavData.data.IndexOf(',', behavData.data.IndexOf(',')+1)-1 - behavData.data.IndexOf(',')-1);
					z = behavData.data.Substring(behavData.data.IndexOf(',', behavData.data.IndexOf(',')+1)+2, behavData.data.Length-1 - behavData.data.IndexOf(',', behavData.data.IndexOf(',')+1)-2);
					
					return new Vector3(float.Parse(x),
					                   float.Parse(y),
					                   float.Parse(z));
					
				} else if(behavData.dataType == "int"){
					return int.Parse(behavData.data);
					
				} else if(behavData.dataType == "float"){
					return float.Parse(behavData.data);
				} else if(behavData.dataType == "bool"){
					// Only the exact text TRUE is true.
					return (behavData.data == "TRUE");
				} else if(behavData.dataType == "string"){
					return behavData.data;
				}

			}
			
		}
		
		// A missing key only logs; callers receive null.
		Debug.LogError("CameraBehavior key '" + key + "' does not have data set.");
		return null;
	}
	
	//Handles note that a camera behavior was ended and checks if we want to destroy non-reusable scripts on end
	public void OnCameraBehaviorEnd()
	{
		Active = false;
		
		if ( destroyOnFinish )
			Destroy( this.gameObject );
	}
}
