/*
 * Lays a grid of networked caltrops in four lanes, starting 2 units ahead of the activating
 * player. The row is repeated once for each lap the player still has to run, shifted back one
 * track length per lap.
 */
using UnityEngine;

namespace Items
{
    public class Caltrop : Item {

        [SerializeField]
        GameObject caltropReference;
        int numberOfLanes = 4;
        float laneStartPos = -2.6f;
        float laneWidth = 1.75f;

        public override void itemEffect(TiltControls activatingPlayer)
        {
            Vector3 startingSpawnPos = activatingPlayer.transform.position + Vector3.forward * 2f;

            // Example: with 3 laps and 1 completed, two rows are spawned, so 8 caltrops in total.
            for (int lap = 0; lap < (LapHandler.Instance.numberOfLaps - activatingPlayer.LapsCompleted); lap++)
            {
                for (int lane = 0; lane < numberOfLanes; lane++)
                {
                    float xAxis;
                    // The lane x positions come out as -2.6, -0.85, 0.9 and 2.65.
                    xAxis = laneStartPos + laneWidth * lane;
                    Vector3 spawnPosition = new Vector3(xAxis, startingSpawnPos.y, startingSpawnPos.z);
                    // Row n is moved n TrackLengths along negative z, so later rows lie on the
                    // same lane spot of later laps.
                    spawnPosition = spawnPosition + new Vector3(0,0, (-LapHandler.Instance.TrackLength * lap));
                    PhotonNetwork.Instantiate("Caltrop_Object", spawnPosition, Quaternion.identity, 0);
                }
            }
        }
    }
}
