/*
 * Spins its object about one local axis while rotating is set. Transform.Rotate takes Euler
 * degrees in local space, and scaling by deltaTime makes speed degrees per second.
 */
using UnityEngine;

public class SimpleRotate : MonoBehaviour {

    public enum Direction {X, Y, Z};
    public Direction rotation;
    public bool forward;
    public bool rotating;
    public float speed;

	// Update is called once per frame
	void Update () {

        if(rotating) {
            RotateUpdate();
        }
	}

    void RotateUpdate() {
        transform.Rotate(GetDir() * Time.deltaTime * speed);
    }

    /// <summary>
    /// Returns a unit vector for the chosen axis; a negative speed turns the other way.
    /// </summary>
    Vector3 GetDir() {

        switch(rotation) {

            case Direction.X:
                return new Vector3(1, 0, 0);

            case Direction.Y:
                return new Vector3(0, 1, 0);

            case Direction.Z:
                return new Vector3(0, 0, 1);

            default:
                return Vector3.zero;

        }

    }

}
