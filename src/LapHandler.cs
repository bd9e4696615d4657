/*
 * Lengthens the level to the set number of laps by cloning the track and its background end to end
 * along negative z. It then moves the level-end prop to the last copy and gives the start and end
 * z to the position meter. LoadLaps must be called from outside, and it claims the static Instance
 * first.
 */
using UnityEngine;

public class LapHandler : MonoBehaviour {
	
	public int numberOfLaps = 1;
	float trackLength;
	[SerializeField]
	private GameObject track;
	[SerializeField]
	private GameObject backGround;
	[SerializeField]
	private GameObject endProp;
	
	Vector3 bgOffset;
	
	float startingZ;
	float endZ;

    public static LapHandler Instance { get; private set; }
	
	public float TrackLength
	{
		get {
			return trackLength;
		}
	}

    public void LoadLaps()
    {

        if (Instance != null && Instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        else
        {
            Instance = this;
        }
		
		startingZ = GameObject.Find("StartLine_Static").transform.position.z;

		
		// Counts below one are clamped, so zero or negative laps still yield one track.
		numberOfLaps = (numberOfLaps >= 1) ? numberOfLaps : 1;
		
		track = GameObject.FindWithTag("Track");
		backGround = GameObject.FindWithTag("BackGround");
		
		bgOffset = backGround.transform.position - track.transform.position;

		trackLength = track.GetComponent<TrackData>().TrackLength;

		
		Vector3 pos = new Vector3();
		
		GameObject lastTrack = track;
	
		// The original track is lap one, so copies start at i = 1. For example, three laps of
		// length 100 put copies 100 and 200 units behind it, each with a background at the
		// original offset.
		for(int i = 1; i < numberOfLaps; i++)
		{
			pos = track.transform.position + new Vector3(0,0, -trackLength * i);
			lastTrack = Instantiate(track, pos, Quaternion.identity);
			Instantiate(backGround, pos + bgOffset, Quaternion.identity);
		}
		
		Vector3 levelEndPos = lastTrack.transform.FindChild("LevelEndEmpty").position;
		
		endZ = levelEndPos.z;

		endProp = GameObject.FindWithTag("LevelEndProp");
		endProp.transform.position = levelEndPos;

       GamePlayUI.PositionMeter.Instance.Setup(startingZ , endZ);
		
	}
	
}
