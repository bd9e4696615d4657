/*
 * Plain data for one racer's result: name, place, character and finishing time.
 */
using UnityEngine;

public class FinishData
{
    public string racerName;
    public int place;
    public string character;
    public float time;
}
