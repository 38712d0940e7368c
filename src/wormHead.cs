/*
 * Moves a worm head at constant speed along a four-point path around the player and shakes the
 * camera when near the player. Each frame it turns toward the current waypoint with its turn rate
 * capped, then moves to the next waypoint once within 10 units. After the last point it builds a
 * new random path.
 */
using UnityEngine;
using System.Collections.Generic;
using Cinemachine;
public class wormHead : MonoBehaviour
{
    public float MaximumRotationSpeed = 320; // градусов за секунду
    private GameObject Target;
    public LayerMask Ground = 10;
    private float t;
    public List<Vector3> path;
    private Vector3 StartPostion;
    private Vector3 EndtPostion;
    public float speed = 30;
    [SerializeField] private GameObject Partical;
    private void Start()
    {
        Target = GameObject.FindGameObjectWithTag("Player");
        // Four placeholder entries so ChangeWayPoint can write path[0] to path[3] by index.
        path.Add(transform.position);
        path.Add(transform.position);
        path.Add(transform.position);
        path.Add(transform.position);
        ChangeWayPoint();
    }
    private Vector3 offset;
    int i = 0;
    void Update()
    {
        // Velocity is reset every frame, so the head always moves at speed along its facing.
        GetComponent<Rigidbody>().velocity = transform.forward*speed;
        if(Vector3.Distance(Target.transform.position, transform.position) < 100f)
        {
            // Generates an impulse every frame while within 100 units of the player.
            transform.GetChild(0).gameObject.GetComponent<CinemachineImpulseSource>().GenerateImpulse();
        }
        if(Vector3.Distance(path[i], transform.position) > 10f)
        {
            offset = (path[i] - transform.position).normalized;
        }
        else if (i + 1 < path.Count)
        {
            // On the frame the index moves on, offset keeps its old direction until the next
            // frame.
            i += 1;
        }
        else
        {
            i = 0;
            ChangeWayPoint();
        }
        {
            // turnTime is the seconds the turn takes at MaximumRotationSpeed degrees per second. For
            // example, 160° at 320 gives 0.5 s, so each frame slerps deltaTime / 0.5 of the way.
            float turnTime = Vector3.Angle(transform.forward, offset) / MaximumRotationSpeed;

            if (turnTime < 0.001f)
            {
                transform.forward = offset;
            }
            else
            {
                transform.forward = Vector3.Slerp(transform.forward, offset, Time.deltaTime / turnTime).normalized;
            }
        }
    }
    private void ChangeWayPoint()
    {

        RaycastHit hit;
        Vector3 player = Target.transform.position;
        // Lifting the player point to at least y = 10 gives the downward raycast a start point.
        player.y = Mathf.Max(10, player.y);
        // With y zeroed, the offset is horizontal and at most 300 long, and Start and End lie
        // mirrored on either side of the player.
        Vector3 newStartPostion = Random.insideUnitSphere * 300;
        newStartPostion.y = 0;
        StartPostion = player + newStartPostion;
        EndtPostion = player - newStartPostion;
        // Each point snaps to the Ground hit below it and keeps its raised position when the ray
        // hits nothing.
        if (Physics.Raycast(StartPostion, Vector3.down, out hit, 1011, Ground))
        {
            StartPostion = hit.point;
        }
        if (Physics.Raycast(EndtPostion, Vector3.down, out hit, 1011, Ground))
        {
            EndtPostion = hit.point;
        }
        if (Physics.Raycast(player, Vector3.down, out hit, 1011, Ground))
        {
            player = hit.point;
        }
        // The integer overload excludes the maximum, so this picks 0 or 1.
        switch (Random.Range(0, 2))
        {
            case 0:
                // Enters 40 below the start point, passes the player's ground point, rises 180
                // above it, then heads to the end point.
                path[0] = StartPostion - new Vector3(0, 40, 0);
                path[1] = player;
                path[2] = player + new Vector3(0, 180, 0);
                path[3] = EndtPostion;
                break;
            case 1:
                // Rises from 30 under the player to the start point, arcs 100 above the player,
                // then goes to the end point.
                path[0] = player - new Vector3(0, 30, 0);
                path[1] = StartPostion;
                path[2] = player + new Vector3(0, 100, 0);
                path[3] = EndtPostion;
                break;
        }
    }
    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.layer == 3)
        {
            Instantiate(Partical,transform.position,transform.rotation);
        }
    }
}
