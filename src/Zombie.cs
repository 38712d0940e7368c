using UnityEngine;

/// <summary>
/// Walks toward the Player-tagged object at speed, facing it. Health disables this on death.
/// </summary>
public class Zombie : MonoBehaviour
{
    public float speed;
    private Transform player;

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }

    void Update()
    {
        Vector3 target = player.position;
        target.y = transform.position.y;
        // Standing on the player, it has no direction to turn to and keeps its facing.
        if (target != transform.position)
        {
            transform.forward = target - transform.position;
        }
        transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
    }
}
