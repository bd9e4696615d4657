/*
 * Plain data holders with auto-properties and no logic: TrackTime pairs an integer time with a
 * track ID, and UserObject gathers coin, fame, item, track and stat counters plus an array of
 * TrackTime.
 */
using UnityEngine;


public class TrackTime
{
	public TrackTime(int dTime, int dID)
	{
		time = dTime;
		trackID = dID;
	}
	public int time
	{
		get;
		set;
	}
	public int trackID
	{
		get;
		set;
	}
}

public class UserObject {
	public string deviceID 
	{
		get;
		set;
	}
	
	public int Coins 
	{
		get;
		set;
	}

	public int Fame 
	{
		get;
		set;
	}

	public long lastFameTimestamp 
	{
		get;
		set;
	}
	
	public int CurrentHat 
	{
		get;
		set;
	}

	public int CurrentChar
	{
		get;
		set;
	}
	
	/// <summary>
	/// Array properties stay null until something assigns them.
	/// </summary>
	public int[] PurchasedItems 
	{
		get;
		set;
	}
	
	public int[] unlockedTracks 
	{
		get;
		set;
	}
	
	public int currentTrack
	{
		get;
		set;
	}
	
	public int wins
	{
		get;
		set;
	}
	
	public int landings
	{
		get;
		set;
	}
	
	public int flips
	{
		get;
		set;
	}
	
	public int bails
	{
		get;
		set;
	}
	
	public int lightnings
	{
		get;
		set;
	}
	
	public TrackTime[] trackTimes
	{
		get;
		set;
	}
}
