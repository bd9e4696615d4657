/*
 * Extension methods that store a player's team as a byte in Photon custom properties under
 * PunTeams.PlayerPropertyKey, and read it back as PunTeams.Team or none when absent.
 */
using UnityEngine;
using System.Collections;
using Hashtable = ExitGames.Client.Photon.Hashtable;

internal static class TeamExtensions
{
	public static PunTeams.Team GetTeam(this PhotonPlayer player)
	{
		object teamId;
        if (player.customProperties.TryGetValue(PunTeams.PlayerPropertyKey, out teamId))
		{
			return (PunTeams.Team)((byte)teamId);
		}
		
		return PunTeams.Team.none;
	}

	public static void SetTeam(this PhotonPlayer player, PunTeams.Team team)
	{
		// This only warns; the property is still set when not connected.
		if (!PhotonNetwork.connectedAndReady)
		{
			Debug.LogWarning("JoinTeam was called in state: "+PhotonNetwork.connectionStateDetailed+". Not connectedAndReady.");
		}

		PunTeams.Team current = TeamExtensions.GetTeam(player);
		// Skips sending when the team is unchanged.
		if (current != team)
		{
			Hashtable props = new Hashtable() { { PunTeams.PlayerPropertyKey, (byte)team } };
			player.SetCustomProperties(props);
		}
	}
}
