/*
 * Drives a bomb that flies backward at bombSpeed, is pulled down hard each physics step, and is
 * held near that speed. Solid contact with a rider sends "netBail" up that rider's hierarchy.
 * Trigger contact with a rider other than the local main player sends "hitBarrier" and plays an
 * explosion. Contact with a Breakable, Obstacle, Barrier or Bouncy object removes the bomb. A
 * coroutine started in Start removes it after seven seconds if nothing else does.
 */
using UnityEngine;
using System.Collections;
using DarkTonic.MasterAudio;

public class BombObject : MonoBehaviour {

	[SerializeField]
	private float bombSpeed = 10f;
		
	public Transform bombEffect;

    void Start()
    {	GetComponent<Rigidbody>().velocity = Vector3.back*bombSpeed;
        StartCoroutine(deathCountDown());
	}

	void FixedUpdate()
	{	GetComponent<Rigidbody>().AddForce(Vector3.down*500f);
		// Squared lengths avoid a square root. With bombSpeed 10 the threshold is 100: below it
		// the bomb is pushed backward, otherwise its velocity is scaled back to exactly 10.
		if (GetComponent<Rigidbody>().velocity.sqrMagnitude < (bombSpeed*bombSpeed))
		{	GetComponent<Rigidbody>().AddForce(Vector3.back*200);
		}else{
			GetComponent<Rigidbody>().velocity = GetComponent<Rigidbody>().velocity.normalized*bombSpeed;
		}
			
	}

    void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.tag == "Rider")
        {
            collision.transform.SendMessageUpwards("netBail", SendMessageOptions.DontRequireReceiver);
            // Destroy completes later in the frame, so the bomb is deactivated first and fires no
            // further contact events before then.
            gameObject.SetActive(false);
            Destroy(gameObject);
        }
        else if (collision.collider.tag == "Breakable" ||
                 collision.collider.tag == "Obstacle"  ||
                 collision.collider.tag == "Barrier" ||
                 collision.collider.tag == "Bouncy")
        {
            gameObject.SetActive(false);
            Destroy(gameObject);
        }
    }
	void OnTriggerEnter(Collider other)
    {
		if (other.tag == "Breakable"  ||
			other.tag == "Obstacle"   ||
			other.tag == "Barrier" ||
			other.tag == "Bouncy")
		{
			gameObject.SetActive(false);
            MasterAudio.PlaySound("Explosion");
            Instantiate(bombEffect, transform.position, transform.rotation);
			Destroy(gameObject);
        }
		// Excluding TiltControls.MainPlayer means the local player's own rider never triggers this
		// branch.
		if (other.tag == "Rider" && TiltControls.MainPlayer != other.GetComponent<TiltControls>())
		{	other.transform.SendMessageUpwards("hitBarrier", true, SendMessageOptions.DontRequireReceiver);
            gameObject.SetActive(false);
            MasterAudio.PlaySound("Explosion", 1f, 1f, 0f, "bomb_explos");
            Instantiate(bombEffect, transform.position, transform.rotation);
            Destroy(gameObject);
		}
	}

	/// <summary>
	/// Fixed seven-second lifetime cap, started from Start.
	/// </summary>
	IEnumerator deathCountDown()
	{	yield return new WaitForSeconds(7f);
        Destroy(gameObject);
	}
}
