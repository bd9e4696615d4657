/*
 * Unity component whose Start and Update bodies are empty.
 */
using UnityEngine;

public class IAPManager : MonoBehaviour {

	void Start () {
    }
	
	void Update () {
	
	}
}
