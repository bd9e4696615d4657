/*
 * Holds one level slide's widgets and level data, which LevelSelectGUI fills when it builds the
 * list and reads back when a slide is selected.
 */
using UnityEngine;

public class LevelSelectSlide : MonoBehaviour 
{
	public UISprite levelPreivewSprite;
	public string levelDisplayName;
	public int levelIndex;
    public string fullPreviewSpriteString;
    public UIDragScrollView dragScrollView;
    public UISprite comingSoonOverlay;
    public UILabel trackNumber;
    public	UIButton button;
}
