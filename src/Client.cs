/*
 * Runs one online race session over Photon, from entering a room to the finish board. On Awake it
 * picks the local rider's name, then connects, creates a room for a level stored by level select,
 * or joins a named or random room, creating one on a random level if no random room is free. Once
 * in a room it publishes player properties and hands out lanes in NetRacers, and the master client
 * sends each player its lane through the JoinRace RPC, where that client spawns its own networked
 * rider. StartRace, PlayerFinish and EndRace arrive as RPCs: StartRace can fill empty lanes with
 * AI riders on the master, and PlayerFinish ranks riders in the order their finish messages
 * arrive. NetRacers and Finishes are four-slot arrays in which a null entry marks a free slot.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using Items;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class Client : Photon.MonoBehaviour {

	public Transform loadingScreen;
	public GameObject startMatch;			
	public StartingLine startingLine;
	public Transform spawnPoint;
	public bool singlePlayer = false;
	[HideInInspector] public int aiPlayers = -1;
    [SerializeField] private string[] prefabNames;
    public bool aiIsOn = false;
    /// <summary>
    /// StartRace indexes this list by lane number up to 3, so it needs at least four entries, and
    /// each entry's name must be a prefab name that PhotonNetwork.Instantiate can spawn.
    /// </summary>
    public List<CharacterObject> CharacterManager;
    [HideInInspector] public bool finished = false;
    [SerializeField] private UILabel statusLabel;
    public int playersFinished = 0;
    [HideInInspector] public string selectedRider;
    public Hashtable customPlayerProps = new Hashtable();
    public Hashtable customRoomProps = new Hashtable();
    /// <summary>
    /// These keys are passed as lobby-listed properties to CreateRoom, so they can be read from the
    /// room list before joining, as GetRooms does for level and hostName.
    /// </summary>
    private string[] lobbyProps = new string[] { "level", "map", "hostName" };
    /// <summary>
    /// Indexed by lane number; a null entry is a free lane that OnPhotonPlayerConnected or the AI
    /// spawner can take.
    /// </summary>
    public PhotonPlayer[] NetRacers = new PhotonPlayer[4];
    [HideInInspector] public int bails;
    /// <summary>
    /// Filled in finish order; the slot index also picks the matching finish box on the message
    /// board.
    /// </summary>
    private FinishData[] Finishes = new FinishData[4];
    private FinishData playerFinishData = new FinishData();
    private static Client instance;
    [HideInInspector] public int playerPlace;

    public static Client Instance
    {
        get
        {
            // Falls back to a scene search when Instance is read before this object's Awake has
            // run.
            if (instance == null)
                instance = FindObjectOfType<Client>();
            
            return instance;
        }
    }
    
    //Initial Setup
    void Awake()
    {
        instance = this;
        InitializeClient();
    }

    private void InitializeClient()
    {
        // The name stored here is later used as the prefab name in JoinRace, so it must match a
        // spawnable rider prefab.
        selectedRider = GetCurrentChar();
        playersFinished = 0;        
        EnterGameRoom();       
    }

    public void ConnectToLobby()
    {
        // Photon's callback OnJoinedLobby then calls EnterGameRoom again, which takes the
        // connected branch.
        PhotonNetwork.ConnectUsingSettings("v1.1");
        int ranName = (int)(Random.value * 9999f);
    }

    private String GetCurrentChar()
    {
        int c = CharSetupTracker.Instance.CurrentCharIndex;
        Debug.Log("charindex: " + c);
        // Maps the stored character index to a rider name: 100 gives Rick, 101 Yami, 102 El
        // Volcan, 103 Tough Guy, and any other value falls back to Rick.
        switch(c)
        {
            case 100:
                return "Rick";
            case 102:
                return "El Volcan";
            case 101:
                return "Yami";
            case 103:
                return "Tough Guy";
        }
        return "Rick";
    }

    private String GetRandomChar()
    {
        // The integer overload of Range excludes its upper bound, so c is 0 to 3.
        int c = UnityEngine.Random.Range(0, 4);
        switch (c)
        {
            case 0:
                return "Rick";
            case 1:
                return "El Volcan";
            case 2:
                return "Yami";
            case 3:
                return "Tough Guy";
        }
        return "Rick";
    }

    private void OnJoinedLobby()
    {
        EnterGameRoom();
    }

    private void EnterGameRoom()
    {
        
        if (PhotonNetwork.connected)
        {
            Debug.Log("Connected. Entering room");
            // A stored level means the player chose to host. The key is deleted right after use,
            // so the next entry, such as after EndRace reloads the scene, takes the quickplay
            // path.
            if (PlayerPrefs.HasKey(LevelSelectGUI.LEVEL_TO_LOAD_KEY))
            {
                customRoomProps["level"] = PlayerPrefs.GetInt(LevelSelectGUI.LEVEL_TO_LOAD_KEY);
                customRoomProps["hostName"] = PlayerPrefs.GetString("PlayerNickname");
                PlayerPrefs.DeleteKey(LevelSelectGUI.LEVEL_TO_LOAD_KEY);

                // A null room name lets the server assign one; the room is visible, open and
                // capped at four players, with level and hostName listed in the lobby.
                PhotonNetwork.CreateRoom(null, true, true, 4, customRoomProps, lobbyProps);
            }
            else
            {
                Debug.Log("No Room Properties(Quickplay): Joining a Random Room");

                // The default "rand" stands for no stored room name, which means any open room
                // will do.
                if (PlayerPrefs.GetString("RoomName", "rand") == "rand")
                {
                    PhotonNetwork.JoinRandomRoom();
                }
                else
                {
                    PhotonNetwork.JoinRoom(PlayerPrefs.GetString("RoomName"));
                }
            }
        }

        else
        {
            Debug.Log("Not Connected. Connecting to Lobby");
            ConnectToLobby();
        }
    }
    
    /// <summary>
    /// Photon calls this when the lobby's room list changes; the list is only logged.
    /// </summary>
    private void OnReceivedRoomListUpdate()
    {
        GetRooms();
    }

    private void GetRooms()
    {
        print("Fetching Room List");
        RoomInfo[] rooms = PhotonNetwork.GetRoomList();
        foreach (RoomInfo room in rooms)
        {
            print(room.name);
            print(room.playerCount);
            print(room.customProperties["level"]);
            print(room.customProperties["hostName"]);
        }
    }

    private void OnPhotonRandomJoinFailed()
    {
        Debug.Log("Could not join a random room: Creating a room on a random level");
        // Range with integers excludes its upper bound, so with 5 level roots the level is 0 to 4.
        customRoomProps["level"] = UnityEngine.Random.Range(0, LevelSelector.Instance.levelRoots.Length);
        customRoomProps["hostName"] = PlayerPrefs.GetString("PlayerNickname");

        PhotonNetwork.CreateRoom(null,true,true,4,customRoomProps,lobbyProps);
    }

    private void OnJoinedRoom()
    {
        // Only the master sets the player cap and pushes customRoomProps as room properties, since
        // UpdateRoom also checks for the master.
        if (PhotonNetwork.isMasterClient)
        {
            PhotonNetwork.room.maxPlayers = 4;
            UpdateRoom();
        }

        // These properties are only stored here; JoinRace publishes them once the rider has been
        // spawned.
        customPlayerProps["CharName"] = selectedRider;
        customPlayerProps["CharHat"] = Store.Instance.GetCurrentHat().modelPrefab;

        if (PlayerPrefs.HasKey("PlayerNickname"))
            customPlayerProps["Nickname"] = PlayerPrefs.GetString("PlayerNickname");
        else
            customPlayerProps["Nickname"] = "Player" + (UnityEngine.Random.Range(0,999).ToString());

        // Players already in the room are listed too, so that their leaving finds their entry.
        foreach (PhotonPlayer player in PhotonNetwork.playerList)
            OnPhotonPlayerConnected(player);

        // The level comes from the room's properties, which the room's creator set, so every
        // client loads the same track.
        LevelSelector.Instance.ActivateLevel((int)PhotonNetwork.room.customProperties["level"]);
        Camera.main.GetComponent<LapHandler>().LoadLaps();
        loadingScreen.gameObject.SetActive(false);
        CameraManager.SetCameraBehavior("PreRace");

        ToggleRaceButton();
    }

    private void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        // Clearing the slot lets the next player who connects reuse this lane.
        NetRacers[Array.IndexOf(NetRacers, player)] = null;
        ToggleRaceButton();
    }

    private void OnPhotonPlayerConnected(PhotonPlayer player)
    {        
        // Takes the lowest free lane: with lanes [A, null, B, null] the newcomer gets lane 1.
        // During OnJoinedRoom this also runs for the local player, so the master sends JoinRace to
        // itself.
        int nextFreeLane = Array.IndexOf(NetRacers, null);
        NetRacers[nextFreeLane] = player;
        
        if (PhotonNetwork.isMasterClient)
        {
            // send the player an RPC so they can instantiate an avatar facing the right way
            photonView.RPC("JoinRace", player, nextFreeLane);                               
        }
    }

    private void UpdateRoom()
    {
        UnityEngine.Debug.Log("Update Room");
        if (PhotonNetwork.isMasterClient)
        {
            PhotonNetwork.room.SetCustomProperties(customRoomProps);
        }
    }

    /// <summary>
    /// Changes Status UIText on screen
    /// </summary>
    public void PushStatus(string status)
    {
        // Restarts whatever tweener is current, then shows the text and fades the label to
        // transparent over 4 seconds.
        if (UITweener.current)
        {
            UITweener.current.ResetToBeginning();            
        }
        statusLabel.text = status;
        TweenAlpha.Begin(statusLabel.gameObject, 4f, 0f);
    }

    /// <summary>
    /// Enables Start Button if Master Client
    /// </summary>
    public void ToggleRaceButton()
    {
        // Only ever shows the button, and only for the master client; it never hides it.
        if (PhotonNetwork.isMasterClient)
        {
            startMatch.SetActive(true);
        }
    }

    [PunRPC]
    private void LightningOthers() 
    {
        Items.ItemEffectHandler.Instance.allPlayerItemEffect(new TiltControls());
    }


    [PunRPC]
    private void StartRace()
    {        
        // MainPlayer is the local rider that JoinRace assigned.
        TiltControls.MainPlayer.enabled = true;

        // Only the master spawns AI riders, and it closes the room first so no human can join into
        // a lane an AI has taken.
        if (aiIsOn && PhotonNetwork.isMasterClient)
        {
            PhotonNetwork.room.open = false;

            // Fills the lanes left after the humans: with 2 players, i runs 2 and 3 and spawns
            // CharacterManager[2] and CharacterManager[3].
            int numOfRidersFilled = PhotonNetwork.playerList.Length;
            for (int i = numOfRidersFilled; i < 4; i++)
            {
                GameObject spawnedRider = PhotonNetwork.Instantiate(CharacterManager[i].name, new Vector3(0, spawnPoint.position.y, spawnPoint.position.z), Quaternion.Euler(new Vector3(0, 180, 0)), 0);
                TiltControls rider = spawnedRider.GetComponent<TiltControls>();
                rider.enabled = true;
                rider.Lane = Array.IndexOf(NetRacers, null);
                // Because the master instantiates each AI rider, its lane is recorded under the
                // master's own PhotonPlayer.
                NetRacers[rider.Lane] = PhotonNetwork.player;
                spawnedRider.GetComponent<AIController>().enabled = true;
            }
        }

        // kills Start Race Button from view and start the starting line
        NGUITools.SetActive(startMatch.transform.parent.gameObject, false);
        // Starting the countdown and switching the camera to follow MainPlayer happen on every
        // client that receives this RPC.
        startingLine.StartCountdown();
        CameraManager.SetData("TransitionToFollow", "rider", TiltControls.MainPlayer.gameObject);
        CameraManager.SetCameraBehavior("TransitionToFollow");
    }

    /// <summary>
    /// On Player Finish race
    /// </summary>
    [PunRPC]
    private void PlayerFinish(bool mainplayer, string character, float finishTime, PhotonMessageInfo info)
    {
        FinishData playerFinish = new FinishData();
        playerFinish.character = character;
        playerFinish.time = finishTime;
        // Each client counts finishes itself, so a place is the order in which this client
        // received the messages: the third PlayerFinish call gives place 3.
        playersFinished++;
        playerFinish.place = playersFinished;

        if (mainplayer)
        {
            // This is set for every finish flagged mainplayer, including those sent by other
            // clients; only the local sender's branch below runs RaceResult.
            playerFinishData = playerFinish;
            playerPlace = playerFinish.place;
            
            // FinishData is held by reference, so the name set here also appears in
            // playerFinishData, which was assigned just above.
            playerFinish.racerName = info.sender.customProperties["Nickname"].ToString();

            // The sender is this client, so this finish is the local rider's own.
            if (info.sender == PhotonNetwork.player)
            {
                RaceResult();
                // The finish time is cut down to an int before it is submitted along with the
                // room's level.
                IDManager.Instance.SubmitScore(new TrackTime((int)finishTime, (int)PhotonNetwork.room.customProperties["level"]));
                PlayerPrefs.SetInt("CompletedRaces", PlayerPrefs.GetInt("CompletedRaces") + 1);
            }
        }
        else
        {
            // Entries not flagged mainplayer are labelled with their character name.
            playerFinish.racerName = character;
        }

        // Stores the finish in the first free slot; the next line finds the same object again so
        // the finish box index equals that slot.
        Finishes[Array.IndexOf(Finishes, null)] = playerFinish;
        MessageBoard.Instance.finishBoxes[Array.IndexOf(Finishes, playerFinish)].finishData = playerFinish;

        // Once the local rider has finished, each later finish refreshes the finish menu.
        if (finished)
            MessageBoard.Instance.showFinishMenu(playersFinished - 1);
    }

    public void SubmitPlayerScore()
    {
        // Submits whichever finish was last stored in playerFinishData.
        IDManager.Instance.SubmitScore(new TrackTime((int)playerFinishData.time, (int)PhotonNetwork.room.customProperties["level"]));
        Debug.Log("SAVE TIME");
    }

    private void RaceResult()
    {        
        // Set first so that PlayerFinish calls arriving later refresh the finish menu.
        finished = true;
        // stops player controls
        EasyTouch.instance.enabled = false;
        //Show Race Result Board      
        MessageBoard.Instance.showFinishScreen(playersFinished);
        // freeze the rider on the ground and stop his trail FX
        TiltControls.MainPlayer.FreezeFinish(playersFinished - 1);

        // hides the player nametags on finish
        foreach (UILabel playertag in InGamePanel.Instance.playertags)
            playertag.gameObject.SetActive(false);

        
    }

    /// <summary>
    /// RPC For joining players to instantiate bikes for already connected players
    /// </summary>
    [PunRPC]
    private void JoinRace(int lane)
    {
        // Runs on the joining client. The rider is spawned from the locally chosen prefab name,
        // and PhotonNetwork.Instantiate creates it for every client with this player as owner.
        GameObject joiningRider = PhotonNetwork.Instantiate(customPlayerProps["CharName"].ToString(), new Vector3(0, spawnPoint.position.y, spawnPoint.position.z), Quaternion.Euler(new Vector3(0, 180, 0)), 0);
        // The owner here is the local player, so the character, hat and nickname become visible to
        // the others, and PlayerFinish reads the nickname from them.
        joiningRider.GetPhotonView().owner.SetCustomProperties(customPlayerProps);
        TiltControls riderControls = joiningRider.GetComponent<TiltControls>();
        riderControls.Lane = lane;
        TiltControls.MainPlayer = riderControls;
        GamePlayUI.LaneChangeButton.mainBikeControls = riderControls;
        // The rider prefab must have a child named CamTrack for the camera to track it.
        Camera.main.GetComponent<CameraLogic>().CamTrack = joiningRider.transform.FindChild("CamTrack").gameObject;
    }

    [PunRPC]
    private void EndRace()
    {
        PhotonNetwork.LeaveRoom();
        // Reloading the scene runs Awake again, and so rejoins through EnterGameRoom.
        Application.LoadLevel(Application.loadedLevel);
    }

    /// <summary>
    /// One entry per selectable rider; name doubles as the Photon prefab name that StartRace
    /// spawns.
    /// </summary>
    [Serializable]
    public class CharacterObject
    {
        public string name;
        public Texture2D bikeTexture;
        public BikeStats CharacterStats;
        public int price;
    }
}
