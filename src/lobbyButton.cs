/*
 * Holds the three labels LobbyMenu fills for each room button: host name, player count and level.
 */
using UnityEngine;

public class lobbyButton : MonoBehaviour {
	public UILabel hostName;
	public UILabel players;
	public UILabel level;

}
