using UnityEngine;

public class InGamePanel : MonoBehaviour {


	private static InGamePanel instance;
	public static InGamePanel Instance {
		get {

			// The instance is set in Awake, so reading it earlier returns null after logging.
			if (instance == null)
			{
				Debug.LogError("You've tried to reference the Results Screen before Awake has run, please call this from Start or Update.");
			}

			return instance;
		}
	}


	//HUD
	/*
	 * Ok, let's line this up.
	 * 
	 * Item (HIDE WHEN OBSERVING)
	 * Lap [current] / [total]
	 * Timer (00:00:00)
	 * Position [current] / [total]
	 * 
	 */

	public GameObject parentObject;

	//Messages
	public UILabel bottomMessageDisplay;

	//HUD Display
	public UILabel lapLabel;
	public UILabel timeLabel;
	public UILabel positionLabel;

	public UILabel coins;

	public UILabel[] playertags;

	public UISprite itemButton;

	void Awake () {

		instance = this;
	}
}
