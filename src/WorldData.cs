/*
 * Root of a world's level JSON: a display name and its ordered list of levels.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldData 
{
	public string worldName;
	public List<LevelData> levelData {get;set;}
}
