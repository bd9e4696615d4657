/*
 * Runs the coin purchase panel as a scene singleton: Awake keeps the first instance and destroys
 * any later one, and Start fills the price and amount labels. Both prompt methods open the panel
 * and block the rest of the GUI, and each purchase button handler only closes it again through
 * ClosePanel. Instance stays null until Awake has run.
 */
using UnityEngine;

public class BuyMoreCoins : MonoBehaviour 
{
	private const string COIN_STRING = "{0}\ncoins";

	[SerializeField] private GameObject buyMoreCoinsParent;
	
	[SerializeField] private float[] coinUSDCost;
	[SerializeField] private UILabel[] coinUSDLabels;
	[SerializeField] private int[] coinAmounts;
	[SerializeField] private UILabel[] coinAmountLabels;

	private static BuyMoreCoins instance;

	public static BuyMoreCoins Instance
	{
		get {return instance;}
	}

	void Awake()
	{
		if(instance != null)
		{
			Destroy(gameObject);
			Debug.LogWarning("Duplicate Buy More Coins created.  This is a Singleton class.");
			return;
		}

		instance = this;
	}

	public void OnSmallCoinButtonHit()
	{
		string[] skuNames = {"testitem"};
		ClosePanel();
	}

	public void OnMedCoinButtonHit()
	{
		ClosePanel();
	}

	public void OnBigCoinButtonHit()
	{
		ClosePanel();
	}

	void DebugCoins(int amount)
	{
		BankManager.Instance.DepositCoins(amount);
	}

	//	Called In script to show how much they are short.
	public void ShowYouDontHaveEnoughCoinsPrompt(int amountShort)
	{
		Debug.Log("Showing Buy More Coins Prompt.");
		BringInPanel();
	}

	//	Called by a button.
	public void ShowBuyMoreCoinsPrompt()
	{
		Debug.Log("Showing Buy More Coins");
		BringInPanel();
	}

	public void BringInPanel()
	{
		NGUITools.SetActive(buyMoreCoinsParent, true);
		GUIBlocker.Instance.BlockGUI();
	}

	public void ClosePanel()
	{
        NGUITools.SetActive(buyMoreCoinsParent, false);
		GUIBlocker.Instance.UnBlockGUI();
	}

	private void SetupLabels()
	{
		// The four inspector arrays are read in parallel by index, so coinUSDCost and both label
		// arrays need at least as many entries as coinAmounts.
		for(int i=0;i<coinAmounts.Length;i++)
		{
			// Example: in an English culture 12500 formats as 12,500, so the label shows 12,500
			// above coins; {0:c} writes the price in the current culture's currency format.
			var amountFormatted = string.Format("{0:#,###0}", coinAmounts[i]);
			coinAmountLabels[i].text = string.Format(COIN_STRING, amountFormatted);

			coinUSDLabels[i].text = string.Format("{0:c}", coinUSDCost[i]);
		}
	}

	void Start()
	{
		SetupLabels();
	}
}
