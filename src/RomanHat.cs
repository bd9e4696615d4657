using UnityEngine;

/// <summary>
/// Hat perk that adds flipSpeedBonus to both the forward and backward flip speeds of the local main
/// player.
/// </summary>
public class RomanHat : Hat
{
    [SerializeField]
    float flipSpeedBonus = 40f;

    public override void HatPerk()
    {
        TiltControls.MainPlayer.CharStats.flipSpeedForward += flipSpeedBonus;
        TiltControls.MainPlayer.CharStats.flipSpeedBackward += flipSpeedBonus;
    }
}
