using UnityEngine;

/// <summary>
/// Hat perk that widens the local main player's good-landing angle window by goodLandingBonus.
/// </summary>
public class TurnipHat : Hat
{
    [SerializeField]
    float goodLandingBonus = 2f;

    public override void HatPerk()
    {
        TiltControls.MainPlayer.CharStats.goodAngleLandingWindow += goodLandingBonus;
    }
}
