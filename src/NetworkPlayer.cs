/*
 * Sets up a networked racer when it spawns by choosing its character entry, passing that entry's
 * stats to TiltControls, placing a hat, skinning the bike and filling in its race tag and position
 * icon. Bodies owned by the master client take characters in turn through
 * Client.Instance.aiPlayers. Any such body whose index differs from the master's own character is
 * treated as AI. Bodies owned by other peers ease each frame toward the position and pitch
 * received in OnPhotonSerializeView.
 */
using UnityEngine;

public class NetworkPlayer : Photon.MonoBehaviour
{
	//Movement vars
	private  Vector3 correctPlayerPos;
	private  float correctPlayerRotAxis;
	public GameObject bike;
	public float AISpeedMultiplier = 1.5f;
	private bool isAI;
	private TiltControls playerTC;
	public Client.CharacterObject co;
	

	private void Start()
	{
		string ownerChar = photonView.owner.customProperties["CharName"].ToString();

		if (photonView.owner.isMasterClient)
		{
			// The value -1 means unset, so the first master-owned body takes the master's own
			// character index. Later bodies step through the list and wrap to 0 past the end; with
			// 4 characters and a pick of 2, that gives 2, 3, 0, 1.
			if (Client.Instance.aiPlayers == -1)
				Client.Instance.aiPlayers = Client.Instance.CharacterManager.FindIndex(w => w.name == ownerChar);
			else if (Client.Instance.aiPlayers > Client.Instance.CharacterManager.Count - 1)
				Client.Instance.aiPlayers = 0;
			co = Client.Instance.CharacterManager[Client.Instance.aiPlayers];
			Client.Instance.aiPlayers++;
		}
		else
		{
			co = Client.Instance.CharacterManager.Find(w => w.name == ownerChar);
		}


		GameObject character = transform.FindChildByTag("Character").gameObject;

		playerTC = GetComponent<TiltControls>();
		//gets the a list of stats from the master dontdestroy object; before the hat, whose perk adds to them
		playerTC.CharStats = co.CharacterStats;

		// aiPlayers was already incremented, so aiPlayers - 1 is the index just used.
		if (photonView.owner.isMasterClient && Client.Instance.aiPlayers - 1 != Client.Instance.CharacterManager.FindIndex(w => w.name == ownerChar))
		{
			HatPopper.PlaceRandomHat(character);
			isAI = true;
		}
		else
		{
			HatPopper.PlaceClientHat(character, photonView.owner.customProperties["CharHat"].ToString(), photonView.isMine);
		}
		Client.Instance.startingLine.onStart += playerTC.onStart;

		bike.GetComponent<Renderer>().material.mainTexture = co.bikeTexture;


		//moves the character inside the main the prefab
		character.transform.parent = transform;
		character.transform.localPosition = new Vector3(0, 0, 0);
		character.transform.localRotation = Quaternion.identity;

		if (GetComponent<AIController>().enabled)
		{
			// Scales a copy of the character entry's stats, so with 1.5 a maxSpeed of 20 becomes 30
			// for this rider alone.
			playerTC.CharStats = playerTC.CharStats.Clone();
			playerTC.CharStats.maxSpeed *= AISpeedMultiplier;
			playerTC.CharStats.speedAcceleration *= AISpeedMultiplier;
		}

		//gets the animator from the character
		GetComponent<ProxyAnimator>().animController[0] = character.GetComponent<Animator>();
		

		
		// RacerID indexes both the position meter and the player tag arrays.
		GamePlayUI.PositionMeter.Instance.positionIndicators[playerTC.RacerID].icon.spriteName = co.name;
		InGamePanel.Instance.playertags[playerTC.RacerID].GetComponent<UIFollowTarget>().target = transform.FindChild("TagTarget");

		string playerTag = string.Empty;

		if(photonView.owner.isMasterClient && isAI)
		{
			playerTag = co.name;
		}
		else
		{
			playerTag = photonView.owner.customProperties["Nickname"].ToString();
		}

		InGamePanel.Instance.playertags[playerTC.RacerID].text = playerTag;

		Client.Instance.PushStatus(playerTag + " has joined the race");
		
		
		////show the player tag
		InGamePanel.Instance.playertags[playerTC.RacerID].gameObject.SetActive(true);
		if (playerTC == TiltControls.MainPlayer)
		{
			// The local player's own tag fades to alpha 0 over 10 seconds.
			TweenAlpha.Begin(InGamePanel.Instance.playertags[playerTC.RacerID].gameObject, 10, 0);
		}
	}

	private void Update()
	{
		if (!photonView.isMine)
		{
			// A factor of deltaTime * 5 closes about 8% of the gap per frame at 60 fps.
			transform.position = Vector3.Lerp(transform.position, correctPlayerPos, Time.deltaTime * 5);
			
			Vector3 euler = transform.eulerAngles;
			
			// Only the pitch is synced, so the other axes keep their local values.
			euler.x = Mathf.LerpAngle(euler.x, correctPlayerRotAxis, Time.deltaTime * 5f);
			
			transform.eulerAngles = euler;
			
			GetComponent<AudioSource>().mute = false;
		}
	}
	
	
	public void netBail () 
	{
		// PhotonTargets.All includes the sender, so every copy runs hitBarrier(true).
		photonView.RPC ("Bail",PhotonTargets.All);
	}
	
	[PunRPC]
	void Bail () 
	{
		playerTC.hitBarrier(true);
	}
	
	
	
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting)
		{
			//our player
			stream.SendNext(transform.position);
			// The reader must take values in this same order: position, then pitch.
			stream.SendNext(transform.eulerAngles.x);
		}
		else
		{
			//someone else's player
			correctPlayerPos = (Vector3)stream.ReceiveNext();
			correctPlayerRotAxis = (float)stream.ReceiveNext();
		}
	}
}
