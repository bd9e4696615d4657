/*
 * Holds an array of Animators as a component, with no behaviour.
 */
using UnityEngine;

public class ProxyAnimator : MonoBehaviour {
	public Animator[] animController;
}
