using UnityEngine;
using System;
using System.Collections.Generic;

public class PhotonMultiplayer : MonoBehaviour
{
    /// <summary>
    /// Per-player race progress, keyed by Photon player ID in mMatchState and rebuilt on every
    /// StartMatch.
    /// </summary>
    public class MatchState
    {
        public bool finished = false;
        public float distance = 0.0f;
        /// <summary>
        /// Stays at float.MaxValue until a finish arrives, so an unfinished entry never compares
        /// ahead of a finished time.
        /// </summary>
        public float finishTime = float.MaxValue;
        public string name = string.Empty;
    }

    public static PhotonMultiplayer Instance = null;

    public const float kMatchStartTimer = 10.0f;
    public const int kMinimumHumanCount = 1;
    public const int kMaximumHumanCount = 4;

    private PhotonView mPhotonView;
    private bool mInMatch = false;
    private bool mMatchDone = false;
    private Dictionary<int, MatchState> mMatchState = new Dictionary<int, MatchState>(); 
    private float mMatchTime = 0.0f;
    // game global start timer
    private float mStartTimer = kMatchStartTimer;


    // static interface

    // connect to the photon network
    public static void Connect()
    {
        if (Instance == null)
        {
            Instance = PhotonMultiplayerInstantiator.Instantiate();
            Debug.Log("Create Photon Multiplayer");
        }

        // Only a fully disconnected peer starts a new connection; calling Connect while connecting
        // or joined just reuses the instance.
        if (PhotonNetwork.connectionState == ConnectionState.Disconnected)
        {
            PhotonNetwork.ConnectUsingSettings("v0.1");
            Instance.mInMatch = false;

            // give the player a random name
            int rand = (int)((UnityEngine.Random.value * 9999));
            PhotonNetwork.playerName = "Player" + rand.ToString();
        }
    }
    
    // permanent mode over until next connect
    public static void DestroyInstance()
    {
        if (Instance != null)
        {
            Destroy(Instance.gameObject);
            Instance = null;
            Debug.Log("Destroy Photon Multiplayer");
        }
    }


    // more detailed methods that let script know what to do with the instance
    public bool ReadyToStartMatch()
    {
        // The master client counts down only while no match runs and the room holds at least
        // kMinimumHumanCount players.
        return
            !mInMatch &&
            PhotonNetwork.connectionStateDetailed == PeerState.Joined &&
            PhotonNetwork.playerList.Length >= PhotonMultiplayer.kMinimumHumanCount;
    }

    public float MatchStartTimer()
    {
        return mStartTimer;
    }

    public float MatchTime()
    {
        return mMatchTime;
    }
    
    // are we connected
    public bool Connected()
    {
        return PhotonNetwork.connectionStateDetailed == PeerState.Joined;
    }

    // are we totally disconnected
    public bool Disconnected()
    {
        // PeerCreated counts as disconnected because a fresh peer has not begun connecting yet.
        return 
            PhotonNetwork.connectionStateDetailed == PeerState.Disconnected ||
            PhotonNetwork.connectionStateDetailed == PeerState.PeerCreated;
    }

    // are we in a match
    public bool InMatch()
    {
        return mInMatch && PhotonNetwork.connectionStateDetailed == PeerState.Joined;
    }
    
    // are we done with our match
    // this is different than being out of a match. it means someone won, but may still
    // be some loosers to wait for.
    public bool MatchDone()
    {
        return mMatchDone;
    }

    // called locally to update others about our position
    public void PositionChanged(float distance)
    {
        // The local state is updated directly because PhotonTargets.Others does not loop the RPC
        // back to the sender.
        PlayerPostionChanged(PhotonNetwork.player.ID, distance);
        mPhotonView.RPC("PlayerPostionChanged", PhotonTargets.Others, PhotonNetwork.player.ID, distance);
    }

    // called locally to tell others we finished
    public void Finished()
    {
        // Guards against sending a second finish time; mMatchDone also freezes mMatchTime in
        // Update.
        if (mMatchDone)
        {
            return;
        }
        
        mMatchDone = true;
        PlayerFinished(PhotonNetwork.player.ID, mMatchTime);
        mPhotonView.RPC("PlayerFinished", PhotonTargets.Others, PhotonNetwork.player.ID, mMatchTime);
    }

    // returns the list of players on the server in their current state, sorted by place
    // [0] index is first place
    public List<int> PlaceList()
    {
        List<int> lPlaceList = new List<int>();
        lPlaceList.AddRange(mMatchState.Keys);
        lPlaceList.Sort(
            delegate(int id1, int id2)
            {
                MatchState lps1 = mMatchState[id1];
                MatchState lps2 = mMatchState[id2];

                if (lps1.finished)
                {
                    if (lps2.finished) // both are finished, sort by time
                    {
                        return lps1.finishTime.CompareTo(lps2.finishTime);
                    }
                    else // sort finished to front
                    {
                        return -1;
                    }
                }
                else
                {
                    if (lps2.finished) // sort finished to front
                    {
                        return 1;
                    }
                    else // both are unfinished, sort by distance
                    {
                        // Operands are swapped so a larger distance sorts earlier.
                        return lps2.distance.CompareTo(lps1.distance);
                    }
                }
            }
        );

        return lPlaceList;
    }

    public MatchState GetMatchState(int playerID)
    {
        MatchState lMatchState;
        if (mMatchState.TryGetValue(playerID, out lMatchState))
        {
            return lMatchState;
        }
        // Null for IDs never seen by StartMatch or an RPC.
        return null;
    }


    // remote calls

    // start the mini game
    [PunRPC]
    private void StartMatch()
    {
        mInMatch = true;
        mMatchTime = 0.0f;
        // State is cleared so results from the previous match cannot leak into the new ranking.
        mMatchState.Clear();

        foreach (PhotonPlayer player in PhotonNetwork.playerList)
        {
            FindOrAddState(player.ID);
        }
    }

    // send the number of metres travelled by a player
    [PunRPC]
    private void PlayerPostionChanged(int playerID, float distance)
    {
        MatchState lps = FindOrAddState(playerID);
        lps.distance = distance;
    }

    // send over the time it took for a player to complete the match
    [PunRPC]
    private void PlayerFinished(int playerID, float time)
    {
        MatchState lps = FindOrAddState(playerID);
        lps.finishTime = time;
        lps.finished = true;
    }

    // force everone to see the same timer
    [PunRPC]
    private void MatchTimerTime(float fTime)
    {
        mStartTimer = fTime;
    }


    // life cycle

    void Start() 
    {
		Instance = this;
        mPhotonView = GetComponent<PhotonView>();
    }

    void Awake()
    {
        DontDestroyOnLoad(this);
    }

    // update the timer, start match at end of timer
    void Update() 
    {
        // is there a match about to start?
        if (PhotonNetwork.isMasterClient && ReadyToStartMatch())
        {
            // Only the master decrements; other clients take its value through MatchTimerTime each
            // frame.
            mStartTimer -= Time.deltaTime;
            if (mStartTimer <= 0.0f) // start the match
            {
                // Sent to All, including the master, so every client resets mMatchTime and states
                // on the same message.
                mPhotonView.RPC("StartMatch", PhotonTargets.All);
            }
            else // assure match timer is consistent across players
            {
                // Sent every frame while counting, so remote timers follow the master rather than
                // their own frame times.
                mPhotonView.RPC("MatchTimerTime", PhotonTargets.Others, mStartTimer);
            }
        }

        // are we in a match and not finished
        if (!mMatchDone && InMatch())
        {
            // update match time
            mMatchTime += Time.deltaTime;            
        }
    }


	// photon callbacks

    // joined lobby, join a room
    void OnJoinedLobby()
    {
        PhotonNetwork.JoinRandomRoom();
    }

    // joining a room failed, so create one
    void OnPhotonRandomJoinFailed() 
    {
        // Room has no name, is visible and open, and holds at most kMaximumHumanCount players.
        PhotonNetwork.CreateRoom(null, true, true, PhotonMultiplayer.kMaximumHumanCount);
    }

    // called when joining a room is successful
    void OnJoinedRoom() 
    {
        mInMatch = false;
        mMatchDone = false;
        // A fresh room restarts the countdown from the full kMatchStartTimer of 10 seconds.
        mStartTimer = kMatchStartTimer;
    }

    void OnPhotonPlayerConnected()
    {
    }

    // this is server side so we need to tell somone else what happened
    void OnPhotonPlayerDisconnected()
    {
        // make everyone wait around for the player count to reach the minimum again
        if (PhotonNetwork.playerList.Length < PhotonMultiplayer.kMinimumHumanCount)
        {
            // With kMinimumHumanCount at 1 this branch runs only once the room is empty.
            mStartTimer = kMatchStartTimer;
        }        
    }

    // disconnect called by successful walking away from match, so clean up instance interface
    void OnDisconnected()
    {
        mInMatch = false;
        mMatchDone = false;

        DestroyInstance();
    }

    
    // helpers

    private MatchState FindOrAddState(int playerID)
    {
        MatchState lMatchState;
        if (mMatchState.TryGetValue(playerID, out lMatchState))
        {
            return lMatchState;
        }
        lMatchState = new MatchState();
        
        // add a name for reporting
        List<PhotonPlayer> lPlayers = new List<PhotonPlayer>();
        lPlayers.AddRange(PhotonNetwork.playerList);
        // Find returns null when the ID has left the player list, so reading its name then throws.
        PhotonPlayer lPlayer = lPlayers.Find(
            delegate(PhotonPlayer x) 
            {
                return (x.ID == playerID);
            }
        );
        lMatchState.name = lPlayer.name;
        mMatchState.Add(playerID, lMatchState);
        return lMatchState;
    }
}

// this is used to instantiate a photon multiplayer, which is a mediator 
public class PhotonMultiplayerInstantiator : MonoBehaviour
{
    public GameObject prefab;
    
	private static PhotonMultiplayerInstantiator Instance;
	public static PhotonMultiplayer Instantiate() 
	{
		// Requires an instantiator's Start to have set Instance beforehand.
		GameObject multiplayerObject = UnityEngine.Object.Instantiate<GameObject>(Instance.prefab);
        PhotonMultiplayer pm = multiplayerObject.GetComponent<PhotonMultiplayer>();
		if (pm == null)
		{
			Debug.LogError("PhotonMultiplayer prefab could not be instantiated");
		}
		else
		{
			PhotonView lView = multiplayerObject.GetComponent<PhotonView>();
            // The prefab's view takes a fixed ID so every client addresses the same object with
            // its RPCs.
            lView.viewID = 1;
		}
        return pm;
	}
	
	void Start() 
	{
		Instance = this;
	}
}
