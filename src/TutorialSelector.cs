/*
 * Picks the tutorial image on Awake by platform: iPhone and Android use the iOS texture and every
 * other platform uses the web one, both loaded from the Tutorial folder in Resources.
 */
using UnityEngine;

public class TutorialSelector : MonoBehaviour 
{
	private const string TEXTURE_PATH = "Tutorial/";
	private const string IOS_TEXTURE = "iOSTutorial";
	private const string WEB_TEXTURE = "WebTutorial";
	
	[SerializeField] private UITexture _texture;
	
	private void Awake()
	{
		SetTexture();
	}
	
	private void SetTexture()
	{
		string texturePath = TEXTURE_PATH;
		switch(Application.platform)
		{
		case RuntimePlatform.IPhonePlayer:
		case RuntimePlatform.Android:
			texturePath += IOS_TEXTURE;
			break;
		default:
			texturePath += WEB_TEXTURE;
			break;
		}
		// Resources.Load returns null for a missing texture, which leaves the UITexture without an
		// image.
		_texture.mainTexture = Resources.Load<Texture2D>(texturePath);
	}
}
