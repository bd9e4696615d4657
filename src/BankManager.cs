/*
 * Keeps the player's coin balance in a lazily created singleton, which reads its starting value
 * from IDManager's user object the first time Instance is used. Deposits and withdrawals change
 * the in-memory balance. A withdrawal larger than the balance is logged and ignored. Only changes
 * of more than 100 coins ask IDManager to save the user.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class BankManager 
{
    private const string COIN_STORAGE_KEY = "Coins";

    private static BankManager instance;
    private ObscuredInt coins;

    private BankManager()
    {
        LoadCoins();
    }

    public static BankManager Instance
    {
        get {
            if(instance == null)
            {
                instance = new BankManager();
            }

            return instance;
        }
    }

    public int Coins
    {
        get{
            return coins;
        }
    }

    public void DepositCoins(int amount)
    {
        coins = coins + amount;
        // Example: a deposit of 100 saves nothing, while 101 saves; smaller changes stay in memory
        // until a later save.
        if(amount > 100)
        {
            SaveCoins();
        }
    }

    public void WithdrawCoins(int amount)
    {
        if(amount > Coins)
        {
            Debug.LogWarning("Attempt to withdraw more coins than we have.  Please check logic. Cancelling.");
            return;
        }

        coins = coins - amount;
        if(amount > 100)
        {
            SaveCoins();
        }
    }

    public void LoadCoins()
    {
        coins = IDManager.Instance.UO.Coins;
    }

    private void SaveCoins()
    {
        IDManager.Instance.SaveUser();
    }
}
