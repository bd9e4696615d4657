/*
 * Blocks, unblocks or toggles the GUI on click, according to the action set per instance in the
 * Inspector.
 */
using UnityEngine;

public class BlockerToggle : MonoBehaviour {

	enum Action{Toggle, Block, Unblock}
	[SerializeField] Action ClickAction;
	/// <summary>
	/// Static, so every instance shares it; a Toggle button flips whatever state a Block or Unblock
	/// button last set.
	/// </summary>
	public static bool blocked = false;
	
	void OnClick(){
		switch(ClickAction){
		case Action.Toggle:
			if(blocked){
				Unblock();
			} else {
				Block();
			}
			break;
		case Action.Block:
			Block();
			break;

		case Action.Unblock:
			Unblock();
			break;
		}
	}

	void Block(){
		GUIBlocker.Instance.BlockGUI();
		blocked = true;
	}

	void Unblock(){
		GUIBlocker.Instance.UnBlockGUI();
		blocked = false;
	}
}
