/*
 * Counts collisions, ignoring the Character and Bike layers and any hit within half a second of
 * the last counted one.
 */
using UnityEngine;

public class HeadCollision : MonoBehaviour {

    private const float hitDelayTime = 0.5f;
    public GameObject panel;

    public int hitsToDeath;

    private float lastHitTime;
    private int numberOfHits;


    void Start()
    {
        numberOfHits = 0;
        // Starting at minus the delay lets a hit at level time 0 count.
        lastHitTime = -hitDelayTime;
    }


	void OnCollisionEnter(Collision collision)
	{
        if ((collision.gameObject.layer == LayerMask.NameToLayer("Character")) ||
            (collision.gameObject.layer == LayerMask.NameToLayer("Bike")))
        {
            return;
        }

        if ((Time.timeSinceLevelLoad - lastHitTime) < hitDelayTime)
        {
            return;
        }

        lastHitTime = Time.timeSinceLevelLoad;
        ++numberOfHits;
	}

}
