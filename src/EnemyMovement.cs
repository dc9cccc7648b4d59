/*
 * Moves an object around a list of waypoints in a loop, but only while the game is playing and
 * movement is not restricted. Each frame it works out the current target, which is either absolute
 * or an offset from a reference transform. It moves toward that target at the waypoint's speed or
 * the default speed. Once within 0.03 units, it waits out the stay time, snaps onto the point and
 * moves to the next index, wrapping to 0 after the last. AllowMovement activates the object and
 * lifts the restriction.
 */
using System.Collections.Generic;
using UnityEngine;

public class  EnemyMovement : MonoBehaviour
{

    public float speed;

    [SerializeField]
    public List<EnemyMovementWaypoint> waypoints;
    [SerializeField]
    private int currWaypointIndex;
    [SerializeField]
    private int prevWaypointIndex;
    [SerializeField]
    private float stayInWaypointTimer;
    [SerializeField]
    public bool movementRestricted;

    [SerializeField]
    public Color pathColor = Color.white;


    // Use this for initialization
    void Start()
    {
        // Starts the previous index at the last waypoint, since the loop reaches the first point
        // coming from the last one.
        prevWaypointIndex = waypoints.Count-1;
    }

    // Update is called once per frame
    void Update()
    {
        if (waypoints.Count > 0 && PauseManager.current.isPlaying && !movementRestricted)
        {
            // The wrap check comes before indexing, because advancing past the last waypoint
            // leaves the index equal to Count.
            if (currWaypointIndex == waypoints.Count)
            {
                currWaypointIndex = 0;
            }

            Vector2 CurrWaypoint;
            if (!waypoints[currWaypointIndex].moveRelativly)
            {
                CurrWaypoint = waypoints[currWaypointIndex].waypoint;
            }
            else
            {
                Transform objectRelative = waypoints[currWaypointIndex].objectRelative;
                // The offset is added to the reference object's current position each frame, so
                // the target follows that object.
                CurrWaypoint = new Vector2(objectRelative.transform.position.x + waypoints[currWaypointIndex].waypoint.x, objectRelative.transform.position.y + waypoints[currWaypointIndex].waypoint.y);
            }

            Vector2 transformPos = transform.position;
            if (Vector2.Distance(transform.position, CurrWaypoint) > 0.03)
            {
                StepTowardsNextWaypoint(CurrWaypoint, transformPos);
                // The stay timer is armed while still travelling, so it is ready on arrival. It is
                // re-armed only once it has run out, so a wait in progress is not restarted.
                SetStayInWaypointTimer();
            }
            else
            { 
                //allow movement to children of this, normaly used to allow activating of next enemy after this one is destoryed
                if (waypoints[currWaypointIndex].allowMovementToChildren)
                {
                    // Sent every frame the object waits here, to this object and all of its
                    // children.
                    BroadcastMessage("AllowMovement");
                }


                if (DetermineSwitchingToNextWaypoint())
                {
                   // Snapping removes the leftover gap of up to 0.03 units before the next leg
                   // starts.
                   transform.position = CurrWaypoint;
                   prevWaypointIndex = currWaypointIndex;
                   currWaypointIndex++;
                
                }

            }
        }
    }

    private void StepTowardsNextWaypoint(Vector2 dest, Vector2 currentPos)
    {
       
        float movementSpeed=0;
        // A negative waypoint speed, -1 by default, falls back to the component's own speed.
        if(waypoints[currWaypointIndex].speed<0)
        {
            movementSpeed = speed;
        }
        else
        {
            movementSpeed = waypoints[currWaypointIndex].speed;
        }

        transform.position = Vector3.MoveTowards(transform.position, dest, movementSpeed * Time.deltaTime);
    }

    private void SetStayInWaypointTimer()
    {
        if (waypoints[currWaypointIndex].stayTime > 0 && stayInWaypointTimer <= 0)
        {
            if (waypoints[currWaypointIndex].randomStayTime)
            {
                // Example: a stayTime of 4 gives a random wait of 1 to 4 seconds.
                stayInWaypointTimer = Random.Range(1.0f, waypoints[currWaypointIndex].stayTime);
            }
            else
            {
                stayInWaypointTimer = waypoints[currWaypointIndex].stayTime;
            }
        }
    }

    private bool DetermineSwitchingToNextWaypoint()
    {
        // The timer only counts down while the object sits at a waypoint; it switches on the first
        // frame after the timer reaches 0 or below.
        if (stayInWaypointTimer <= 0)
        {
            return true;
        }
        else
        {
            stayInWaypointTimer -= Time.deltaTime;
            return false;
        }
    }

    public void AllowMovement()
    {
        // Activating the object as well makes an inactive enemy that was waiting its turn appear.
        gameObject.SetActive(true);
        movementRestricted = false;
    }

}
