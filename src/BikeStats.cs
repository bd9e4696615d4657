/*
 * Holds per-bike tuning values and audio clip sets, plus a copy method; being serializable, its
 * fields can be edited in the Unity inspector when a component holds it.
 */
using UnityEngine;


[System.Serializable]
public class BikeStats 
{
    public float flipSpeedBackward = 100.0f;
    public float flipSpeedForward = 100.0f;
    public float maxSpeed = 22.0f;
    public float speedAcceleration = 1750.0f;
    public float laneSwitchTime = 0.25f;
    public float inAirGravity = 11000.0f;
    public float bounceLimitGravity = 6500.0f;
    public float bunnyHopUpVelocity = 15.0f;
    public int bunnyHopsAllowedBeforeLanding = 2;
	public float groundBoostSpeed = 32.0f;
    public float rampBoostSpeed = 18.0f;
    public float goodLandingBoostSpeed = 28.0f;
    public float goodFlipLandingBoostSpeed = 30.0f;
    public float rampUpTime = 0.0001f;
    public float boostHoldTime = 1.0f;
    public float rampDownTime = 0.95f;
    public float goodAngleLandingWindow = 8.0f;
    public float poorLandingAngleWindow = 1.0f;
    public float badLandingAngleWindow = 1.0f;
    public float bailTime = 2.0f;
    public float tapTimeAdded = 0.1f;
    public float minBailSpeed = 1.0f;
    public AudioClip[] BailSounds;
    public AudioClip[] VictorySounds;

    /// <summary>
    /// MemberwiseClone copies shallowly: the numbers become independent, but BailSounds and
    /// VictorySounds still point at the same arrays as the original.
    /// </summary>
    public BikeStats Clone()
    {
        return (BikeStats)MemberwiseClone();
    }
}
