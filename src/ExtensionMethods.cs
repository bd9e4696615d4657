/*
 * Finds the first direct child (not deeper descendants) with a tag, or logs a warning and returns
 * null.
 */
using UnityEngine;

public static class ExtensionMethods
{
	public static Transform FindChildByTag(this Transform root, string tag)
	{
		foreach (Transform child in root)
		{
			if (child != root)
			{
				if (child.tag == tag)
				{
					return child;
				}
			}
		}
		Debug.LogWarning("Tag " + tag + " not found in any children of " + root.name);
		return null;
	}
}
