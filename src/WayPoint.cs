using UnityEngine;

// A point to walk to near its parent object; found by name ("outside_way_point") or by distance.
public class WayPoint : MonoBehaviour
{
}
