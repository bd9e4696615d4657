/*
 * Holds the icon and player label that PositionMeter moves, tints and shows for each racer.
 */
using UnityEngine;

public class PositionIndicator : MonoBehaviour {
    public UISprite icon;
    public UILabel p1Label;
}
