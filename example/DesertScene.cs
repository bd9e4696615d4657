// Scene builder (filled by its issue).
using UnityEngine;

public static class DesertScene
{
	public static void Build()
	{
	}

	public static void Prefabs()
	{
	}
}
