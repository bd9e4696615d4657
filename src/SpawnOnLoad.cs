/*
 * On scene start, spawns the racers and then switches the GUI to the in-game page.
 */
using UnityEngine;

public class SpawnOnLoad : MonoBehaviour
{
		void Start(){
				Spawner.SpawnRacers();
		
				GuiInfo.setPage(GuiInfo.EGuiPage.InGame);
		}
}
