/*
 * Hides the attached wig while a hat is worn and shows it again when the hat is removed; a null
 * wig is ignored.
 */
using UnityEngine;

public class HatJoint : MonoBehaviour 
{
	public GameObject wig;

    public void HatOn()
	{
		if(wig != null)
		{
			wig.SetActive(false);
		}
	}

    public void HatOff()
	{
		if(wig != null)
		{
			wig.SetActive(true);
		}
	}
}
