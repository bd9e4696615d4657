/*
 * Runs the fame purchase panel as a scene singleton that keeps the first instance from Awake.
 * While fame is at the cap, BringInPanel does nothing. Otherwise it calls SpendFame(6), then shows
 * the panel and blocks the GUI; ClosePanel undoes both. In debug builds the buy button refills
 * fame to the cap and closes the panel, and in other builds it does nothing.
 */
using UnityEngine;

public class BuyMoreFame : MonoBehaviour 
{
    [SerializeField] private GameObject buyMoreFameParent;

    private FameManager fameManager;

	private static BuyMoreFame instance;

	public static BuyMoreFame Instance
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
	
	
	public void OnBuyMoreFameHit()
	{
        if(Debug.isDebugBuild)
        {
            RefillFame();
            ClosePanel();
            return;
        }
        
	}
	
	
	public void BringInPanel()
	{
        if(fameManager.IsFameMaxed())
        {
            Debug.Log("Fame is full, cancelling panel");
            return;
        }

        fameManager.SpendFame(6);
        NGUITools.SetActive(buyMoreFameParent, true);
		GUIBlocker.Instance.BlockGUI();
	}
	
	public void ClosePanel()
	{
        NGUITools.SetActive(buyMoreFameParent, false);
		GUIBlocker.Instance.UnBlockGUI();
	}

    void RefillFame()
    {
        FameManager.Instance.RestoreAllFame();
    }

    void Start()
    {
        // BringInPanel reads this cached reference, so it must not be called before Start has run.
        fameManager = FameManager.Instance;
    }
}
