/*
 * Shows Kongregate account labels through a debug camera in debug builds; in other builds it
 * removes that camera and this object.
 */
using UnityEngine;

public class KongoDebug : MonoBehaviour 
{
	[SerializeField]
	private Camera kongoDebugCamera;

	[SerializeField]
	private TextMesh userName;

	[SerializeField]
	private TextMesh kongoID;

	[SerializeField]
	private TextMesh token;
	
	void Awake()
	{
		if( Debug.isDebugBuild ) kongoDebugCamera.enabled = true;
		else
		{
			Destroy(kongoDebugCamera.gameObject);
			Destroy(this.gameObject);
		}
		
		// This runs in both branches; Destroy is deferred until the end of the frame, so the
		// labels can still be set.
		SetDebugLabels( "No Kongo", 0, "none" );
	}
	
	public void SetDebugLabels (string userName, int kongoID, string token) 
	{
		this.userName.text = "Username: " + userName;
		this.kongoID.text = "Kongo ID: " + kongoID;
		this.token.text = "Token: " + token;
	}
}
