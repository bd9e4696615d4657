/*
 * Per-button references, plus the item ID that StoreGUI sets and reads back on click.
 */
using UnityEngine;

public class StoreItemGUI : MonoBehaviour
{

    public int itemID;
    //Components
    public UISprite backgroundSprite;
    public UISprite lockedSprite;
	public UISprite charPreview;
	public UIButton mainButton;
    public UIButton infoButton;

}
