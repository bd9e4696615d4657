/*
 * Keeps the player's Idnet account session and saved UserObject across scenes as a persistent
 * singleton. Start either uses an existing login or tries auto login; a successful login stores
 * the nickname and calls GetUser, which loads the profile, asks the game managers to reload, and
 * then opens the first level. Game state flows back the other way in SaveUser through UpdateUO,
 * and race results pass through SubmitScore into track times, leaderboards and a save. uo,
 * uoLoaded and TrackScores are the shared state, handed from the old instance to the new one in
 * Awake.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Idnet;

public class IDManager : MonoBehaviour {
    public string appID = "YOUR_IDNET_APP_ID";
    
    private bool uoLoaded = false;
    private UserObject uo;
    private static IDManager instance;
    public List<TrackTime> TrackScores;
    private bool windowOpen = false;
    [SerializeField] private string firstLevelToLoad;
    private bool instanceLoaded = false;
    public List<AchievementObject> AchievementList = new List<AchievementObject>();
    [Serializable]
    public class AchievementObject
    {
        public string name;
        public string key;
    };

    /// <summary>
    /// Reading this before GetUser has succeeded only logs a message and returns the current value,
    /// which may still be null.
    /// </summary>
    public UserObject UO
    {
        get
        {
            if (uoLoaded == false)
                Debug.Log("UO hasn't been initialized correctly");
            return uo;
        }
    }

    public static IDManager Instance
    {
        get
        {
            if (instance == null)
                Debug.LogError("Attempting to load IDManager before it's initialized!");
            
            return instance;
        }
    }
    
    /// <summary>
    /// If an instance already exists, this one takes over its state and sets instanceLoaded, so
    /// Start skips the login attempt.
    /// </summary>
    void Awake()
    {
        if (instance != null)
        {
            instanceLoaded = true;
            // Takes over the signed-in user's loaded profile from the instance it replaces.
            uo = instance.uo;
            uoLoaded = instance.uoLoaded;
            TrackScores = instance.TrackScores;
        }

        // Keeps this object alive through Application.LoadLevel, so the profile outlives scene
        // changes.
        DontDestroyOnLoad(this);
        instance = this;
        Idnet.Idnet.I.Initialize(appID, false);
    }

    void Start()
    {
        if (!instanceLoaded)
        {
            if (Idnet.User.LoggedIn())
            {
                onLoginSuccess();
            }
            else
            {
                TryAutoLogin();
            }
        }
    }

    public void TryAutoLogin()
    {
        Idnet.Idnet.I.AutoLogin((user, autoLoginException) =>
        {
            if (autoLoginException != null)
            {
                Debug.LogError("Auto login failed.");
            }
            else if (Idnet.User.LoggedIn())
            {
                Debug.Log("Auto login success. Nickname: " + User.Current.Nickname + " Email: " + User.Current.Email);
                onLoginSuccess();
            }
            else
            {
                Debug.Log("User cancelled AutoLogin.");
            }
        });
    }

    public void onLoginSuccess()
    {
        // Runs on every login path, so this unlock is requested on each successful login.
        UnlockAchievement("VIP");
        // Client reads this key for the room's hostName and the player's Nickname property.
        PlayerPrefs.SetString("PlayerNickname", Idnet.User.Current.Nickname);
        Debug.Log(PlayerPrefs.GetString("PlayerNickname"));
        GetUser();
    }

    public void TryLogin()
    {
        if (Idnet.User.LoggedIn())
        {
            onLoginSuccess();
            return;
        }

        // Outside the game scene the GUI is blocked while the login dialog is open, and both
        // outcomes of the callback unblock it.
        if (Application.loadedLevel != (int)CommonScenes.Game)
            GUIBlocker.Instance.BlockGUI();

        Idnet.Idnet.I.LoginRegister((loginRegisterException) =>
        {
            if (loginRegisterException != null)
            {
                Debug.Log("Login / Register failed.");
                if (Application.loadedLevel != (int)CommonScenes.Game)
                GUIBlocker.Instance.UnBlockGUI();
            }
            else
            {
                if (User.LoggedIn())
                {
                    onLoginSuccess();
                    Debug.Log("User logged in");
                }
                else
                {
                    Debug.Log("User decided not to login.");
                }

                if (Application.loadedLevel != (int)CommonScenes.Game)
                GUIBlocker.Instance.UnBlockGUI();
            }
        });
    }

    private void UpdateUO()
    {
        // Copies the managers' current values into the profile; unlike UpdateGameData, this
        // doesn't check whether each manager exists.
        uo.Coins = BankManager.Instance.Coins;
        uo.CurrentChar = CharSetupTracker.Instance.CurrentCharIndex;
        uo.CurrentHat = CharSetupTracker.Instance.CurrentHatIndex;
        uo.Fame = FameManager.Instance.PlayerFame;
        uo.lastFameTimestamp = FameManager.Instance.LastFameEarned.ToBinary();
        uo.PurchasedItems = Store.Instance.PurchasedItemIDs.ToArray();
    }

    private void UpdateGameData()
    {
        // Each manager present is asked to reload its data; managers missing from the scene are
        // skipped.
        if (BankManager.Instance != null)
        BankManager.Instance.LoadCoins();

        if (CharSetupTracker.Instance != null)
        CharSetupTracker.Instance.LoadKeys();

        if (FameManager.Instance != null)
        FameManager.Instance.LoadFame();

        if (Store.Instance != null)
        Store.Instance.PopulateStore();
    }

    public void SaveUser()
    {
        // Guests and sessions whose profile never loaded are not posted.
        if (!Idnet.User.LoggedIn() || !uoLoaded)
        {
            return;
        }

        // The CoinSave key is zeroed before the deposit, so pending coins are added to the bank
        // only once.
        if (PlayerPrefs.GetInt("CoinSave") > 0)
        {
            int savedCoins = PlayerPrefs.GetInt("CoinSave");
            PlayerPrefs.SetInt("CoinSave", 0);
            BankManager.Instance.DepositCoins(savedCoins);
        }


        UpdateUO();

        Idnet.Idnet.I.Post<UserObject>("UserObject", this.uo, (value, postException) =>
        {
            if (postException != null)
            {
                Debug.LogError("Posting '" + value + "' failed.");
            }
            else
            {
                Debug.Log("Posting '" + value + "' succeeded.");
            }
        });
    }

    public void SaveEmptyUser()
    {
        if (!Idnet.User.LoggedIn())
        {
            return;
        }
        // After the empty profile is posted, onLoginSuccess runs GetUser again, which can now find
        // a saved record.
        Idnet.Idnet.I.Post<UserObject>("UserObject", EmptyUO(), (value, postException) =>
        {
            if (postException != null)
            {
                Debug.LogError("COULDN'T SAVE EMPTY DATA");
            }
            else
            {
                onLoginSuccess();
                Debug.Log("SAVED EMPTY DATA");
            }
        });
    }

    public void Won()
    {
        if (uoLoaded)
        {
            // Achievements fire only when the count reaches exactly 1, 5 or 50; the new count is
            // kept in uo and not posted here.
            uo.wins++;
            MonoBehaviour.print(uo.wins);
            switch(uo.wins)
            {
                case 1:
                    UnlockAchievement("First Place");
                    break;
                case 5:
                    UnlockAchievement("Lose the training wheels");
                    break;
                case 50:
                    UnlockAchievement("Wheelie Legend");
                    break;
            }
        }
    }

    public void GetUser()
    {
        if (!Idnet.User.LoggedIn())
            return;

        Idnet.Idnet.I.Get<UserObject>("UserObject", (keyValuePair, getException) =>
        {
            if (getException != null)
            {
                Debug.Log("Failed to get UserObject");
                // Only a user with no saved record gets an empty one; other failures leave the saved one alone.
                if (getException is KeyNotFoundException)
                    SaveEmptyUser();
                Debug.Log(getException);
            }
            else
            {
                Debug.Log("IDManager: Retrieved UserObject");
                uoLoaded = true;
                uo = keyValuePair.Value;
                // A list copy of the array lets SubmitScore add times, and the array is only
                // replaced when it is assigned back.
                TrackScores = new List<TrackTime>(uo.trackTimes);
                UpdateGameData();
                // Inside the game scene the profile is reloaded without leaving the race.
                if (Application.loadedLevel != (int)CommonScenes.Game)
                    Application.LoadLevel(firstLevelToLoad);
            }
        });
    }

    public void ShowLeaderboard(string board = "Main Leaderboard")
    {
        Idnet.Idnet.I.ShowLeaderboard(board, (leaderboard, leaderboardException) =>
        {
            if (leaderboardException != null)
            {
                Debug.LogError("Leaderboard was unable to load.");
                Debug.LogException(leaderboardException);
            }
            else
            {
                Debug.Log("User has seen and closed Leaderboard.");
            }
            // The GUI is unblocked whether the leaderboard opened or failed.
            GUIBlocker.Instance.UnBlockGUI();
        });
    }

    public void SubmitScore(TrackTime newtime)
    {
        if (!Idnet.User.LoggedIn())
        {
            // Without a login the leaderboard title is hidden and nothing is recorded.
            GameObject.Find("LeaderboardTitle").SetActive(false);
            return;
        }

        int avgScore = 0;
        TrackScores.Add(newtime);
        int trackcount = 0;
        foreach(TrackTime t in TrackScores)
        {
            // A time above zero adds just itself; a time of zero or below also adds 180000, so
            // times 60000 and 0 sum to 240000 and average to 120000.
            avgScore += t.time;
            if (t.time > 0)
                trackcount++;
            else
            {
                avgScore += 180000;
            }
        }
        // Integer division over every stored time, the one just added included.
        avgScore /= TrackScores.Count;
        
        uo.trackTimes = TrackScores.ToArray();
        Instance.SaveUser();
        Idnet.Idnet.I.SubmitScore(avgScore, "Main Leaderboard", null);
        
        // Set leaderboard title
        GameObject.Find("LeaderboardTitle").GetComponent<UILabel>().text = "Level " + ((int)PhotonNetwork.room.customProperties["level"] + 1);
        // submit race time
        Idnet.Idnet.I.SubmitScore(newtime.time, "Level " + (newtime.trackID + 1), (response, responseException) =>
        {
            if (responseException != null)
            {
                Debug.Log(responseException);
            }
            else
            {
                // show leaderboard for that track
                ShowLeaderboard("Level " + (newtime.trackID + 1));
            }
        });
    }

    /// <summary>
    /// A guest gets a fresh local profile but uoLoaded stays false, so SaveUser never posts it.
    /// </summary>
    public void GuestLogin()
    {
        if (Idnet.User.LoggedIn())
            return;

        uo = EmptyUO();
        UpdateGameData();
        Application.LoadLevel(firstLevelToLoad);
    }

    public void UnlockAchievement(string name)
    {
        if (!Idnet.User.LoggedIn())
        {
            return;
        }
        // The name must exist in AchievementList, or achievement is null and building the unlocker
        // fails.
        AchievementObject achievement = AchievementList.Find(w => w.name == name);

        Idnet.AchievementUnlocker unlocker = new Idnet.AchievementUnlocker(achievement.name, achievement.key);

        Idnet.Idnet.I.UnlockAchievement(unlocker, (unlockAchievementsException) =>
        {
            if (unlockAchievementsException != null)
            {
                Debug.LogError("Unable to unlock achievement.");
                Debug.LogException(unlockAchievementsException);
            }
            else
            {
                Debug.Log("Achievement unlocked successfully.");
            }
        });
    }

    public void ShowAchievements() 
    {
        if (!Idnet.User.LoggedIn())
        {
            return;
        }

        Idnet.Idnet.I.ListAchievements((listAchievementsException) =>
        {
            if (listAchievementsException != null)
            {
                Debug.LogError("ListAchievements were unable to be displayed.");
                Debug.LogException(listAchievementsException);
            }
            else
            {
                Debug.Log("User has seen and closed their achievements.");
            }
            GUIBlocker.Instance.UnBlockGUI();
        });
    }

    private UserObject EmptyUO()
    {
        // Also resets TrackScores, so later scores average over this empty history. A new profile
        // starts at maximum fame with its fame timestamp set to now.
        TrackScores = new List<TrackTime>();
        return new UserObject
        {
            deviceID = SystemInfo.deviceUniqueIdentifier,
            Fame = FameManager.MAX_FAME,
            Coins = 0,
            CurrentChar = CharSetupTracker.DEFAULT_CHAR_ID,
            CurrentHat = CharSetupTracker.DEFAULT_HAT_ID,
            lastFameTimestamp = System.DateTime.UtcNow.ToBinary(),
            PurchasedItems = new int[] { },
            trackTimes = new TrackTime[] { },
            wins = 0,
            landings = 0,
            bails = 0,
            flips = 0,
            lightnings = 0
        };
    }


}
