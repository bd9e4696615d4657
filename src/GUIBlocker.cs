using UnityEngine;

public class GUIBlocker : MonoBehaviour {

	//Used for making sure we dont prematurely unblock the screen while another thread is busy
	UISprite faderSprite;

	//Singleton
	private static GUIBlocker instance;
	public static GUIBlocker Instance {
		get {
			return instance;
		}
	}

	// blocker is a singleton that gets reused each scene.
	//It is created this way, so as not to create soviet amounts of duplicate gameobjects.

	public GameObject loading;

	/// <summary>
	/// A duplicate is destroyed and the first blocker stays the instance.
	/// </summary>
	void Awake () {

		if (instance != null)
		{
			GameObject.Destroy (gameObject);
			return;
		}
		
		instance = this;

		faderSprite = gameObject.GetComponent<UISprite> ();

		UnBlockGUI ();
	}

	// Provides the public access to turn the blocker on and off when needed.

	public void BlockGUI() {

		faderSprite.enabled = true;
		GetComponent<Collider>().enabled = true;

		//We cant show loading unless the blocker is on,
		//so this is a recent checkup.
		if (loading != null)
			loading.SetActive (true);
	}

	/// <summary>
	/// Starts unblocked. The collider is what stops input; the sprite is only the visual.
	/// </summary>
	public void UnBlockGUI() {

		//We need to add in a check here, since there are some
		//cases where the sprite is removed before unblock is called.
		//Could cause null reference.
		if (faderSprite != null)
		{
			faderSprite.enabled = false;
			GetComponent<Collider>().enabled = false;

			if (loading != null)
				loading.SetActive (false);
		}
	}

}
