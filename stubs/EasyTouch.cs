// Stand-in for the EasyTouch touch-input script: the component with its static instance (scripts only enable/disable it).
using UnityEngine;

public class EasyTouch : MonoBehaviour
{
	public static EasyTouch instance;

	void Awake() { instance = this; }
}
