/*
 * Shows the bank's coin total on a label that survives scene loads, refreshed from BankManager
 * every frame.
 */
using UnityEngine;

public class BankGUI : MonoBehaviour {

	public UILabel coinLabel;
	private BankManager bankManager;

	private void UpdateCoins() {

		coinLabel.text = string.Format ("{0:#,###0}", bankManager.Coins);
	}

	private void Update () {

		UpdateCoins ();
	}

	private void Awake () {

		DontDestroyOnLoad (this.gameObject);
		bankManager = BankManager.Instance;
	}
}
