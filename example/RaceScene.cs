// Scene builder (filled by its issue).
using UnityEngine;

public static class RaceScene
{
	public static void Build()
	{
	}

	public static void Prefabs()
	{
	}
}
