/*
 * Base for pickups, which ItemCollector activates by calling OnPickup.
 */
using UnityEngine;

public abstract class ItemObject : MonoBehaviour
{
    public abstract void OnPickup(TiltControls tControl);
}
