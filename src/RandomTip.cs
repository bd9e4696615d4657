using UnityEngine;

/// <summary>
/// Puts a random entry from Tips into the UILabel on this object.
/// </summary>
public class RandomTip : MonoBehaviour {

    public string[] Tips;

    UILabel tipLabel;

	void Start () {
        tipLabel = GetComponent<UILabel>();
        // The integer Random.Range excludes its upper bound, so every index is valid; an empty
        // array fails here.
        tipLabel.text = Tips[Random.Range(0, Tips.Length)];
	}
	
	
}
