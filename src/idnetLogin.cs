/*
 * Shows itself only while the user is not logged in, as checked in Awake or OpenButton, and starts
 * a login attempt when clicked.
 */
using UnityEngine;

public class idnetLogin : MonoBehaviour {

	void Awake()
	{
		OpenButton();
	}

	void OnClick()
	{
		IDManager.Instance.TryLogin();
	}
	
	public void OpenButton()
	{
		if(!Idnet.User.LoggedIn())
		{
        	this.gameObject.SetActive(true);
		}
		else
		{
			this.gameObject.SetActive(false);
		}
	}
	
	public void CloseButton()
	{
		this.gameObject.SetActive(false);
	}
}
