/*
 * Hat perk that adds bonusAcceleration to the local main player's speedAcceleration.
 */
using UnityEngine;

public class CowboyHat : Hat
{
    [SerializeField]
    float bonusAcceleration = 150f;

    public override void HatPerk()
    {
        TiltControls.MainPlayer.CharStats.speedAcceleration += bonusAcceleration;
    }
}
