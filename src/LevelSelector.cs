/*
 * Per-scene singleton that instantiates one of the inspector-assigned level root prefabs by index.
 * A second copy logs an error and destroys itself, leaving the first as Instance.
 */
using UnityEngine;
using System;

public class LevelSelector : MonoBehaviour
{
	public bool debugMode = false;
	public int levelToLoadInDebug = 0;

	public GameObject[] levelRoots;

	private static LevelSelector instance;

	public static LevelSelector Instance
	{
		get
		{
			return instance;
		}
	}

	private void Awake()
	{
		if (instance != null)
		{
			Debug.LogError("Duplicate LevelSelector detected!  This is a singleton that should be setup in each scene.");
			GameObject.Destroy(gameObject);
			return;
		}

		instance = this;
	}

	public void ActivateLevel(int levelIndex)
	{
		// An index past the end falls back to levelRoots[0] and returns without unloading unused
		// assets.
		if (levelIndex >= levelRoots.Length)
		{
			Debug.LogError("Invalid Index passed.  Level " + levelIndex + " is not setup with the Level Selector yet!");
			Instantiate(levelRoots[0]);
			return;
		}

		Instantiate(levelRoots[levelIndex]);

		Resources.UnloadUnusedAssets();
	}
}
