/*
 * Fires a bullet on left click, with a shootRate-second cooldown between shots.
 */
using UnityEngine;

public class wapen_shoot : MonoBehaviour
{
    public GameObject bullet;
    public Transform bulletPos;
    public float bulletSpeed;
    public float shootRate;
    private float t;
    private void Start()
    {
        t = shootRate;
    }
    private void Update()
    {
        // A click is only read once t has reached zero, so clicks during the cooldown are dropped,
        // not queued.
        if (t > 0)
        {
            t -= Time.deltaTime;
        }
        else
        {
            if(Input.GetMouseButtonDown(0))
            {
                GameObject x = Instantiate(bullet, bulletPos.position, bulletPos.rotation);
                // The speed comes from the bullet's own forward axis.
                x.GetComponent<Rigidbody>().velocity = x.transform.forward * bulletSpeed;
                t = shootRate;
            }

        }
    }
}
