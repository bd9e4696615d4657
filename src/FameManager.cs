/*
 * Tracks a regenerating count of fame, capped at MAX_FAME (5), in a singleton that survives scene
 * loads. Awake keeps the first instance, loads the count and the last-earned timestamp from
 * IDManager's user object, and grants any fame earned while the game was closed. While the count
 * is below the cap, Update checks every frame whether whole refill intervals have passed. Spending
 * from a full count restarts the refill clock, and every change asks IDManager to save the user.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System; 

public class FameManager : MonoBehaviour 
{
    private const string FAME_KEY = "Fame";
    private const string START_TIME_KEY = "Start Time";
    public const int MAX_FAME = 5;

    [SerializeField] private int fameRespawnDurationInSeconds;

    private static FameManager instance;

    public bool debugNewPlayer;
    private ObscuredInt playerFame = 0;
    private DateTime lastFameEarned;

    public int FameRespawnDurationInSeconds{get{return fameRespawnDurationInSeconds;}}
    public static FameManager Instance
    {
        get {return instance;}
    }
    public int PlayerFame
    {
        get {return playerFame;}
    }

    public DateTime LastFameEarned
    {
        get{return lastFameEarned;}
    }

    public TimeSpan TimeToNextFame
    {
        get{
            // The result is the full duration minus the time elapsed since lastFameEarned. With a
            // 600-second duration and 200 seconds elapsed it is 400 seconds, and it goes negative
            // once the interval has passed.
            TimeSpan wholeDuration = new TimeSpan(0,0,fameRespawnDurationInSeconds);
            wholeDuration -= DateTime.UtcNow.Subtract(lastFameEarned); 

            return wholeDuration;
        }
    }
    
    public bool IsFameAvailable()
    {
        if(playerFame > 0)
        {
            return true;
        }

        return false;
    }

    public bool IsFameMaxed()
    {
        if(playerFame >= MAX_FAME)
        {
            return true;
        }

        return false;
    }

    public void RestoreAllFame()
    {
        playerFame = MAX_FAME;

        SaveFame();
    }

    public void RestoreFame(int amount)
    {
        playerFame = playerFame + amount;
        if(playerFame >= MAX_FAME)
        {
            playerFame = MAX_FAME;
        }

        SaveFame();
    }
    
    //  Return false if not enough fame.
    public bool SpendFame(int amount)
    {
        // A request larger than the current count leaves both the count and the refill clock
        // untouched.
        if(playerFame < amount)
        {
            Debug.LogWarning("No Fame left, fame spend cancelled");
            return false;
        }

        // The refill clock starts when fame drops below the cap.
        if(playerFame >= MAX_FAME)
        {
            lastFameEarned = DateTime.UtcNow;
        }
        playerFame = playerFame - amount;
        SaveFame();
        return true;
    }

    private void SaveFame()
    {
        IDManager.Instance.SaveUser();
    }
    
    public void LoadFame()
    {
        playerFame = IDManager.Instance.UO.Fame;
        // The timestamp is stored as a long in DateTime's binary form.
        lastFameEarned = DateTime.FromBinary(IDManager.Instance.UO.lastFameTimestamp);
        CheckForNewFame();
    }

    void CheckForNewFame()
    {
        TimeSpan timeBetweenEarnings = DateTime.UtcNow.Subtract(lastFameEarned);
        // The comparison is strict, so an elapsed time of exactly one duration grants nothing
        // until the next check.
        if(timeBetweenEarnings.TotalSeconds > fameRespawnDurationInSeconds)
        {
            CalculateNewFameValue(timeBetweenEarnings.TotalSeconds);
        }
    }

    void CalculateNewFameValue(double totalSeconds)
    {
        if(totalSeconds == 0)
        {
            return;
        }

        Debug.Log("Old Fame: " + playerFame);
        // Example: with a 300-second duration and 950 seconds elapsed, the count is floor(3.17) =
        // 3. Fame 1 becomes 4, and because the clock then resets to now, the leftover 50 seconds
        // are not carried over.
        int numberOfIntervals = Mathf.FloorToInt((float)totalSeconds/fameRespawnDurationInSeconds);
       
        //  Calculate and add to existing fame
        playerFame = playerFame + numberOfIntervals;
        //  Cap Fame at the maximum
        if(playerFame > MAX_FAME)
        {
            playerFame = MAX_FAME;
        }

        lastFameEarned = DateTime.UtcNow;
        Debug.Log("New Fame: " + playerFame);
        SaveFame();
    }

	void Update () 
    {
        // At the cap no check runs and the clock stays still; SpendFame restarts it when the count
        // drops below the cap.
        if(playerFame < MAX_FAME)
        {
            CheckForNewFame();
        }
	}

    void Awake()
    {
        if(instance != null)
        {
            DestroyDuplicate();
            return;
        }

        // Fame keeps counting across scene changes because the first instance is never destroyed.
        DontDestroyOnLoad(gameObject);
        instance = this;
		
		// Loading here means IDManager.Instance and its user object must already be usable when
		// this component wakes.
		LoadFame();
    }

    void DestroyDuplicate()
    {
        Debug.LogWarning("Deleting Duplicate Fame Manager!");
        Destroy(gameObject);
    }
}
