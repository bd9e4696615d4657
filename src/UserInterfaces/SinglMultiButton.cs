/*
 * On release, stores Mode in PlayerPrefs as 1 for the single button and 0 otherwise.
 */
using UnityEngine;

namespace UserInterfaces{
	public class SinglMultiButton : MonoBehaviour {
		[SerializeField]
		bool isSingleButton =  true;

		void OnPress(bool pressed)
		{
			if (!pressed){
				PlayerPrefs.SetInt("Mode", isSingleButton ? 1:0);
            }
		}
	}
}
