/*
 * Base class whose HatPerk override applies a hat's bonus.
 */
using UnityEngine;

public abstract class Hat : MonoBehaviour {

    public abstract void HatPerk();
}
