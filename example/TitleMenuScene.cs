// Scene builder (filled by its issue).
using UnityEngine;

public static class TitleMenuScene
{
	public static void Build()
	{
	}

	public static void Prefabs()
	{
	}
}
