/*
 * Enables one coin batch, indexed by how many CoinBatch-tagged objects exist at wake. That count
 * must stay below the array length.
 */
using UnityEngine;

public class CoinBatches : MonoBehaviour {
	public GameObject[] coinBatches;

	void Awake () {

		foreach (GameObject go in coinBatches) {
			go.SetActive(false);
		}

		coinBatches [GameObject.FindGameObjectsWithTag ("CoinBatch").Length].SetActive (true);
	
	}
}
