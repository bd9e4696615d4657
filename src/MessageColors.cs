using UnityEngine;

/// <summary>
/// Holds the colours MessageBoard uses for each message type. Instance logs an error and returns
/// null if it is read before any MessageColors has run Awake.
/// </summary>
public class MessageColors : MonoBehaviour {

	private static MessageColors instance;
	public Color defaultMessageColor, goodLandingMessageColor, rampBoostMessageColor, barrierPopMessageColor, slopeBoostColor, bailColor, takeOutColor;

	public static MessageColors Instance
	{	get{
			if (instance == null)
				Debug.LogError("Null Message Colors: Don't attempt to access this before the Awake phase.  Make sure there is a MessageColors Alive in the scene.");
			return instance;
		}
	}

    void Awake()
    {
        // The most recently awakened MessageColors becomes the shared instance.
        instance = this;
    }
}
