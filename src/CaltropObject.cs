/*
 * Drops a mine until a short downward raycast finds the track. It explodes when its caltropTimer
 * Invoke fires, or earlier when a rider enters its trigger, in which case that rider is also sent
 * "hitBarrier".
 */
using UnityEngine;

public class CaltropObject : MonoBehaviour {

    [SerializeField]
    LayerMask trackMask;
    public Transform landmineEffect;

	[SerializeField]
	private float caltropTimer;
	
    bool isGrounded;
    void Start()
    {
        Invoke("Detonate", caltropTimer);
    }

    void Update()
    {
        if (!isGrounded)
        {
            // A hit within 0.25 units against trackMask stops the fall for good; otherwise the
            // mine sinks 10 units per second.
            if (Physics.Raycast(transform.position, Vector3.down, .25f, trackMask))
                isGrounded = true;
            else
                transform.Translate(Vector3.down * 10 * Time.deltaTime);
        }
    }

	void OnTriggerEnter(Collider other)
    {
		if (other.tag == "Rider"  )
		{
            other.SendMessageUpwards("hitBarrier", true, SendMessageOptions.DontRequireReceiver);
            DarkTonic.MasterAudio.MasterAudio.PlaySound("Explosion");
            Instantiate(landmineEffect, transform.position, transform.rotation);
			// Destroying the object here ends it, so the pending Invoke from Start does not run
			// afterwards.
			Detonate();
		}
	}

    void Detonate()
    {
        DarkTonic.MasterAudio.MasterAudio.PlaySound("Explosion", 1f, 1f, 0f, "mine_explos");
        Destroy(gameObject);
    }
}
