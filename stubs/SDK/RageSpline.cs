// Stand-in for the RageSpline vector-shape component: a plain component with nothing drawn (the code only requires it).
using UnityEngine;

public class RageSpline : MonoBehaviour
{
}
