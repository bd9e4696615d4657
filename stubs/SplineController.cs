// Stand-in for the SplineController script (moves an object along a spline): the component, which the scripts only enable.
using UnityEngine;

public class SplineController : MonoBehaviour
{
}
