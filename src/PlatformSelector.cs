/*
 * Exposes a platform chosen in the inspector through a static Instance set in Awake. The last
 * selector to wake wins, and Instance is null before any Awake.
 */
using UnityEngine;

public class PlatformSelector : MonoBehaviour {
	
	public enum Platform {iOS, Web};
	[SerializeField]
	private Platform currentPlatform;
	public Platform CurrentPlatform{
		get{
			return currentPlatform;
			}
	}
	private static PlatformSelector instance; 
	public static PlatformSelector Instance{
		get{
			return instance;
		}
	}
	
	public void Awake(){
		instance = this;
	}

}
