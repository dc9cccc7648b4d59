/*
 * On wake, sets this object looping forward along path L4W4InnerPath.
 */
using UnityEngine;
using Mr1;

public class WaypointTest : MonoBehaviour
{

    void Awake()
    {
        transform.FollowPath("L4W4InnerPath", 10, FollowType.Loop, FollowDirection.Forward);
    }

}
