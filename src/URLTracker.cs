/*
 * Enables a link button unless, in y8 mode, the page URL contains a listed domain. In y8 mode,
 * clicks open URLStart plus page host plus URLEnd plus GameName; otherwise they open the ID Net
 * site.
 */
using UnityEngine;

public class URLTracker : MonoBehaviour {
	public string URLStart;
	public string URLEnd;
	public string GameName;
	public bool y8;
	public GameObject label;
	public UIButton buttonScript;
	public UIButtonScale scaler;
	private string currentURL;
	public static string[] DomainsToIgnore = new string[] 
	{
					"id.net",
					"dollmania.com",
					"y8.com",
					"pog.com",
					"gamepost.com",
					"media2.y8.com",
					"static2.y8.com"
	};
	private bool canClick = true;
	
	void Start () {
		// When absoluteURL is empty, currentURL stays null.
		if (Application.absoluteURL != string.Empty) {
			var uri = new System.Uri(Application.absoluteURL);
			currentURL = uri.Host;
		}
		if (y8) {
			foreach (string domain in DomainsToIgnore) {
				// This is a substring match on the whole URL, so a listed domain in a path or
				// query also disables clicking.
				if (Application.absoluteURL.Contains(domain)) {
					canClick = false;
				}
			}
		}
		// The button components are only enabled here; without a label, they keep their scene
		// settings.
		if (canClick && label != null) {
			label.SetActive(true);
			buttonScript.enabled = true;
			scaler.enabled = true;
			}
	}
	
	void OnClick () {
		Idnet.I.GameName = "Pop A Wheelie";
		if (y8 && canClick) {
		Application.OpenURL(URLStart + currentURL + URLEnd + GameName);
		}
		else if (!y8) {
			Application.OpenURL ("https://www.id.net/");
		}
	}
		
}
