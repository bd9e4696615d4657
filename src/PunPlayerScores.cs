using UnityEngine;
using System.Collections;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// Holds only the property key. The extension methods below read and write it on each PhotonPlayer.
/// </summary>
public class PunPlayerScores : MonoBehaviour
{
    public const string PlayerScoreProp = "score";
}


internal static class ScoreExtensions
{
	/// <summary>
	/// Replaces the score outright, whatever the current value.
	/// </summary>
	public static void SetScore(this PhotonPlayer player, int newScore)
	{
		Hashtable score = new Hashtable();  					// using PUN's implementation of Hashtable
		score[PunPlayerScores.PlayerScoreProp] = newScore;

		player.SetCustomProperties(score);  							// this locally sets the score and will sync it in-game asap.
	}

	public static void AddScore(this PhotonPlayer player, int scoreToAddToCurrent)
	{
		// Read-modify-write on the locally cached value, so the result builds on whatever this
		// client last saw.
		int current = player.GetScore();
		current = current + scoreToAddToCurrent;

		Hashtable score = new Hashtable();  // using PUN's implementation of Hashtable
		score[PunPlayerScores.PlayerScoreProp] = current;

		player.SetCustomProperties(score);  // this locally sets the score and will sync it in-game asap.
	}

	/// <summary>
	/// A player with no score property counts as 0.
	/// </summary>
	public static int GetScore(this PhotonPlayer player)
	{
		object score;
		if (player.customProperties.TryGetValue(PunPlayerScores.PlayerScoreProp, out score))
		{
			// The stored value must be a boxed int. Any other type makes this cast throw.
			return (int)score;
		}

		return 0;
	}
}
