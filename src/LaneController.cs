using UnityEngine;

public class LaneController : MonoBehaviour    
{
	public int numberOfLanes;
	public int racers;
    /// <summary>
    /// Lane n is centred at -2.625 + 1.75n: lane 0 at -2.625, lane 3 at 2.625.
    /// </summary>
    private float laneOffset = -2.625f;
	
	
	// Singleton data member and property
	public static LaneController Instance { get; private set; }
	
	/// <summary>
	/// Sets up singleton instance
	/// </summary>
	void Awake()
	{
		if( Instance != null && Instance != this )
		{
			Destroy (this.gameObject);
			return;
		}
		Instance = this;
	}
	
	void Start()
	{
		if(numberOfLanes == 0)
		{
			Debug.LogError("Number of Lanes Not Set");
			return;
		}
        // this sets the random throughout the game, but as many clients don't necessarily call Manager, 
        //    it won't be able to do that, so it's considered here as well, but only here, not in manager
        UnityEngine.Random.seed = UnityEngine.Random.Range(0, 100000);
    }
	
	/**
        Each player will call this method and assign themselves a lane. 
	*/
	public int RequestLane()
	{
		//Keep track of amount of racers that have called this method. 
		//If racers is more than the number of lanes begin to start over assigning positions (0-n)
		racers %= numberOfLanes;
		return racers++;
	}
	
	/**
		Given a lane get the offset
	*/
	public float GetOffsetFromtLane(int currentLane)
	{
		return laneOffset + 1.75f*(currentLane);
	}
	
	/*
		given a offset get the lane the racer is in
	*/
	public int GetLaneFromOffset(float xCoord)
	{
		// Bounds are ±3 and multiples of 1.75 around centre 0; x outside ±3 gives -1.
		if((xCoord >= -3.0f) && (xCoord < -1.75f))
		{
			return 0;
		}
		else if((xCoord >= -1.75f) && (xCoord < 0.0f))
		{
			return 1;	
		}
		else if((xCoord >= 0.0f) && (xCoord <= 1.75f))
		{
			return 2;	
		}
		else if((xCoord > 1.75f) && (xCoord <= 3.0f))
		{
			return 3;	
		}
		
		return -1;
	}
	
	public float GetOffsetFromLaneCenter(float xCoord, int currentLane)
	{
		// Distance from the lane's centre; e.g. x -2.125 in lane 0 (centred at -2.625) gives 0.5.
		return Mathf.Abs(xCoord - (laneOffset + 1.75f*(currentLane)));
	}
	
	public int MoveLaneDown(int currentLane)
	{
		if(currentLane == 0)
		{
			return currentLane;
		}
		else
		{
		    return currentLane - 1;
		}
	}
	
	public int MoveLaneUp(int currentLane)
	{
		if(currentLane == numberOfLanes-1)
		{
			return currentLane;
		}
		else
		{
		    return currentLane + 1;
		}
	}
}
