/*
 * A pickup that, for the main player only, plays a coin sound, adds one to the match coins and
 * refreshes the on-screen total. It is destroyed whoever touches it.
 */
using UnityEngine;

public class CoinObject : ItemObject
{
	public Transform coinEffect;
	public int coinValue = 1;

	public override void OnPickup(TiltControls tControl)
	{
		if ( tControl == TiltControls.MainPlayer )
		{
			DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtVector3( "coins", this.transform.position );

			MessageBoard.Instance.matchCoins++;
			
			InGamePanel.Instance.coins.text = MessageBoard.Instance.matchCoins.ToString();

		}
		Destroy( this.gameObject );

	}
}
