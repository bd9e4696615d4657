/*
 * In each LateUpdate, casts a ray 0.5 units straight down from the wheel against mask and stores
 * whether it hit. isTouchingGround then reports that result.
 */
using UnityEngine;

public class WheelTouch : MonoBehaviour
{
    public LayerMask mask;
    bool touchingGround;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void LateUpdate()
    {
        Ray groundRay = new Ray(transform.position, -Vector3.up);
        RaycastHit terrain;

        if (Physics.Raycast(groundRay, out terrain, .5f, mask))
        {
            touchingGround = true;
        }
        else
        {
            touchingGround = false;
        }
    }

    public bool isTouchingGround()
    {
        return touchingGround;
    }
}
