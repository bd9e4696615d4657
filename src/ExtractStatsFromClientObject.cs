/*
 * Turns each character's raw physics tuning into whole-number scores and logs them as JSON once,
 * on Awake. For every character in the client target's CharacterManager, each name in
 * StoredStats.STAT_NAMES is resolved by its position through GetStatByIndex to one Calculate
 * method. Each method maps raw values to a fraction of a fixed min–max band with CalculateRangeVal
 * and averages those fractions. The result is scaled by BASE and rounded up before going into that
 * character's dictionary.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

public class ExtractStatsFromClientObject : MonoBehaviour
{
    [SerializeField]
    private Client clientTarget;

    /// <summary>
    /// Scales a band fraction to a score, so a raw value anywhere inside its band scores from 0 to
    /// 10.
    /// </summary>
    private const float BASE = 10f;

    /// <summary>
    /// Each MIN/MAX pair below is the raw-value band that CalculateRangeVal maps onto 0..1.
    /// </summary>
    private const float TOP_SPEED_MIN = 21f;
    private const float TOP_SPEED_MAX = 24f;

    private const float ACCEL_MIN = 1500f;
    private const float ACCEL_MAX = 2500f;

    private const float INAIRGRAV_MIN = 300000f;
    private const float INAIRGRAV_MAX = 400000f;
    private const float BUNNY_HOP_MIN = 5f;
    private const float BUNNY_HOP_MAX = 15f;

    private const float GROUND_BOOST_MIN = 30f;
    private const float GROUND_BOOST_MAX = 40f;

    private const float GOOD_LANDING_BOOST_MIN = 25f;
    private const float GOOD_LANDING_BOOST_MAX = 35f;
    private const float GOOD_LANDING_MIN = 5f;
    private const float GOOD_LANDING_MAX = 10f;
    private const float POOR_LANDING_MIN = 0f;
    private const float POOR_LANDING_MAX = 5f;
    private const float BAD_LANDING_MIN = 0f;
    private const float BAD_LANDING_MAX = 5f;

    private const float BAIL_TAP_TIME_MIN = 0f;
    private const float BAIL_TAP_TIME_MAX = 5f;
    private const float BAILGETUP_MIN = 0f;
    private const float BAILGETUP_MAX = 0.5f;

    private const float FLIP_BACK_SPEED_MIN = 150f;
    private const float FLIP_BACK_SPEED_MAX = 400f;
    private const float FLIP_FORWARD_SPEED_MIN = 175f;
    private const float FLIP_FORWARD_SPEED_MAX = 400f;
    private const float FLIP_LANDING_BOOST_MIN = 25f;
    private const float FLIP_LANDING_BOOST_MAX = 45f;

    private void Awake()
    {
        // The extraction runs once here, so clientTarget must already be assigned in the
        // inspector.
        UpdateJSON();
    }

    private void UpdateJSON()
    {
        StoredStats ss = new StoredStats();
        List<StoredStats.StoredStatBlock> statBlocks = new List<StoredStats.StoredStatBlock>();

        for (int i = 0; i < clientTarget.CharacterManager.Count; i++)
        {
            StoredStats.StoredStatBlock block = new StoredStats.StoredStatBlock();
            block.charName = clientTarget.CharacterManager[i].name;
            block.stats = new Dictionary<string, int>();

            for (int j = 0; j < StoredStats.STAT_NAMES.Count; j++)
            {
                // Score is ceil(BASE × fraction): a fraction of 0.55 gives CeilToInt(5.5) = 6. Add
                // throws if STAT_NAMES holds the same name twice.
                block.stats.Add(StoredStats.STAT_NAMES[j], Mathf.CeilToInt(BASE * GetStatByIndex(j, clientTarget.CharacterManager[i])));
            }

            statBlocks.Add(block);
        }

        ss.stats = statBlocks;

        //Convert to JSON
        string json = JsonConvert.SerializeObject(ss);
        // The JSON is only written to the log, not stored or returned.
        Debug.Log(json);
    }

    /// <summary>
    /// Position j in STAT_NAMES is matched against StoredStats' index constants, so the list order
    /// and those constants must stay in step. An index with no case logs an error and returns -1,
    /// which becomes a score of -10.
    /// </summary>
    private float GetStatByIndex(int index, Client.CharacterObject charObj)
    {
        switch (index)
        {
            case StoredStats.TOP_SPEED_INDEX: return CalculateTopSpeed(charObj);
            case StoredStats.JUMP_INDEX: return CalculateJump(charObj);
            case StoredStats.RECOVERY_INDEX: return CalculateRecovery(charObj);
            case StoredStats.FLIP_SPEED_INDEX: return CalculateFlipSpeed(charObj);
            case StoredStats.LANDING_INDEX: return CalculateLanding(charObj);
            case StoredStats.BOOST_INDEX: return CalculateBoost(charObj);
        }

        Debug.LogError("Stat not supported!");
        return -1.0f;
    }

    /// <summary>
    /// Gives how far statVal lies from rangeMin as a share of the band width: min 21, max 24, speed
    /// 22.5 gives 1.5 / 3 = 0.5. Passing the max as rangeMin reverses the scale.
    /// </summary>
    private float CalculateRangeVal(float rangeMin, float rangeMax, float statVal)
    {
        float range = Mathf.Abs(rangeMin - rangeMax);
        float distance = Mathf.Abs(rangeMin - statVal);

        return distance / range;
    }

    /// <summary>
    /// Plain mean with equal weights; an empty array returns 0 rather than dividing by zero.
    /// </summary>
    private float AverageValues(float[] values)
    {
        if (values.Length == 0)
            return 0;

        float total = 0;

        foreach (var i in values)
        {
            total += i;
        }

        return total / values.Length;
    }

    private float CalculateTopSpeed(Client.CharacterObject charObj)
    {
        // Speed and acceleration count equally: maxSpeed 22.5 (0.5) and acceleration 2500 (1.0)
        // average to 0.75, scored 8.
        float speed = CalculateRangeVal(TOP_SPEED_MIN, TOP_SPEED_MAX, charObj.CharacterStats.maxSpeed);
        float accel = CalculateRangeVal(ACCEL_MIN, ACCEL_MAX, charObj.CharacterStats.speedAcceleration);

        return AverageValues( new float[] { speed, accel } );
    }

    /// <summary>
    /// With the bounds swapped, gravity 300000 gives 1.0 and 400000 gives 0, and that is averaged
    /// with the bunny-hop fraction.
    /// </summary>
    private float CalculateJump(Client.CharacterObject charObj)
    {
        //Range values are backwards on this.  Lowest Gravity is "The Highest Jump"
        float airGravity = CalculateRangeVal(INAIRGRAV_MAX, INAIRGRAV_MIN, charObj.CharacterStats.inAirGravity);
        float bunnyJump = CalculateRangeVal(BUNNY_HOP_MIN, BUNNY_HOP_MAX, charObj.CharacterStats.bunnyHopUpVelocity);

        return AverageValues(new float[] { airGravity, bunnyJump });
    }

    /*
        1+ The time it takes to get you out of bail state (HIGHER IS BETTER)
            0.0 - 5.0
        2+ speed from standing up (HIGHER IS BETTER)
            0.0 - 0.5
    */
    private float CalculateRecovery(Client.CharacterObject charObj)
    {
        float tapTime = CalculateRangeVal(BAIL_TAP_TIME_MIN, BAIL_TAP_TIME_MAX, charObj.CharacterStats.tapTimeAdded);
        float bailSpeed = CalculateRangeVal(BAILGETUP_MIN, BAILGETUP_MAX, charObj.CharacterStats.minBailSpeed);

        return AverageValues(new float[] { tapTime, bailSpeed });
    }

	/// <summary>
	/// Each of the three fractions weighs a third: back 275 (0.5), forward 400 (1.0), landing boost
	/// 35 (0.5) average 0.667, scored 7.
	/// </summary>
	private float CalculateFlipSpeed(Client.CharacterObject charObj) {
        float flipBack = CalculateRangeVal(FLIP_BACK_SPEED_MIN, FLIP_BACK_SPEED_MAX, charObj.CharacterStats.flipSpeedBackward);
        float flipForward = CalculateRangeVal(FLIP_FORWARD_SPEED_MIN, FLIP_FORWARD_SPEED_MAX, charObj.CharacterStats.flipSpeedForward);
        float flipBoost = CalculateRangeVal(FLIP_LANDING_BOOST_MIN, FLIP_LANDING_BOOST_MAX, charObj.CharacterStats.goodFlipLandingBoostSpeed);

        return AverageValues(new float[] { flipBack, flipForward, flipBoost });
	}

    /// <summary>
    /// Four fractions averaged; poor and bad landing windows share the same 0–5 band.
    /// </summary>
    private float CalculateLanding(Client.CharacterObject charObj)
    {
        float landBoost = CalculateRangeVal(GOOD_LANDING_BOOST_MIN, GOOD_LANDING_BOOST_MAX, charObj.CharacterStats.goodLandingBoostSpeed);
        float goodLanding = CalculateRangeVal(GOOD_LANDING_MIN, GOOD_LANDING_MAX, charObj.CharacterStats.goodAngleLandingWindow);
        float poorLanding = CalculateRangeVal(POOR_LANDING_MIN, POOR_LANDING_MAX, charObj.CharacterStats.poorLandingAngleWindow);
        float badLanding = CalculateRangeVal(BAD_LANDING_MIN, BAD_LANDING_MAX, charObj.CharacterStats.badLandingAngleWindow);

        return AverageValues(new float[] { landBoost, goodLanding, poorLanding, badLanding });
    }

    private float CalculateBoost(Client.CharacterObject charObj)
    {
        // A single raw value with no averaging: ground boost 35 gives 0.5, scored 5.
        return CalculateRangeVal(GROUND_BOOST_MIN, GROUND_BOOST_MAX, charObj.CharacterStats.groundBoostSpeed);
    }
}
