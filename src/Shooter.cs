/*
 * Runs a countdown that plays the "Shoot" animation trigger when it expires, and a public Shoot
 * method spawns and launches a bullet. A flower counts down every frame. Any other shooter counts
 * down only while its forward ray hits a zombie-layer collider that has a Health component.
 */
using UnityEngine;

public class Shooter : MonoBehaviour
{
    public bool isFlower;

    public float shootInterval;
    public float shootDistance;
    public float bulletSpeed;

    public LayerMask zombieLayer;

    public GameObject bullet;
    public Transform bulletPos;
    public bool isF;
    public bool isI;
    public bool isN;

    /// <summary>
    /// Seconds left until the next trigger; starts full at shootInterval.
    /// </summary>
    float t;

    Animator animator;
    // Start is called before the first frame update
    void Start()
    {
        animator = gameObject.GetComponent<Animator>();
        t = shootInterval;
    }

    public void Shoot()
    {
        
            GameObject x = Instantiate(bullet, bulletPos.position, bulletPos.rotation);
            x.GetComponent<Rigidbody>().velocity = bulletSpeed * bulletPos.forward;
            // Bullets without a bullet component are still fired, just without SetMaterial.
            if (x.GetComponent<bullet>())
            {
                x.GetComponent<bullet>().SetMaterial(isF,isI,isN);
            }
    }
    // Update is called once per frame
    void Update()
    {
        if(isFlower)
        {
            t -= Time.deltaTime;
        }
        else
        {
            Ray ray = new Ray(bulletPos.position, transform.forward);
            Debug.DrawRay(bulletPos.position, transform.forward * shootDistance, Color.red); 
            // When the ray hits nothing, t keeps its value, so the countdown pauses rather than
            // resets.
            if (Physics.Raycast(ray, out RaycastHit hit, shootDistance, zombieLayer))
            {
                if (hit.collider.gameObject.GetComponent<Health>())
                {
                    t -= Time.deltaTime;
                }
                else
                {
                    // A hit on a zombie-layer collider without Health restarts the full interval.
                    t = shootInterval;
                }
            }
        }


        // Update never spawns a bullet itself; it only sets the animator trigger. With
        // shootInterval 2, the trigger fires about every two seconds of countdown.
        if (t < 0)
        {
            t = shootInterval;
            animator.SetTrigger("Shoot");
        }
    }
}
