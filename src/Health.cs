/*
 * Tracks a character's health: it counts down a no-damage timer, applies damage along with
 * one-time death effects, and heals by a fraction of maxHealth.
 */
using UnityEngine;

public class Health : MonoBehaviour
{
    public float maxHealth;
    public GameObject hurtPartical;
    public float currentHealth;
    public bool isHalf;
    public bool isDead;
    public HealthBat healthBar;
    public float wuDiTime;
    public float yOffest = 1.5f;
    public GameObject enderUI;
    // Start is called before the first frame update
    void Start()
    {
        currentHealth = maxHealth;
        if (healthBar != null)
            healthBar.Init(maxHealth);
    }

    // Update is called once per frame
    void Update()
    {
        // While wuDiTime is above zero, LoseHealth ignores damage completely.
        if (wuDiTime > 0)
        {
            wuDiTime -= Time.deltaTime;
        }
    }
    /// <summary>
    /// Subtracts x only when wuDiTime is not positive. Death handling runs once, because isDead is
    /// set on the first drop to zero or below; later hits only spawn particles.
    /// </summary>
    public void LoseHealth(int x,Transform halfTransform)
    {
        if (healthBar != null&&wuDiTime<=0)
        {
            healthBar.LoseHealth(x);
        }
        if(wuDiTime <= 0)
        {
            currentHealth -= x;
            if (currentHealth <= 0 && !isDead)
            {
                // Only an object tagged Zombie shows enderUI and frees the cursor.
                if( this.gameObject.tag=="Zombie")
                {
                    enderUI.SetActive(true);
                    Cursor.visible = true;
                    Cursor.lockState = CursorLockMode.Confined;
                }
                isDead = true;

                gameObject.GetComponent<Animator>().SetBool("dead", true);
                gameObject.GetComponent<Animator>().SetTrigger("deadd");
                if (gameObject.GetComponent<DropItem>() !=null)
                {
                    gameObject.GetComponent<DropItem>().DropDown();
                }
                
                // An object with a Zombie component loses its collider and script at once and is
                // destroyed five seconds later.
                if (gameObject.GetComponent<Zombie>())
                {
                    if (x != 6)
                        gameObject.GetComponent<Animator>().SetTrigger("dead");
                    gameObject.GetComponent<Collider>().enabled = false;
                    gameObject.GetComponent<Zombie>().enabled = false;
                    Destroy(gameObject, 5);

                }
                if (hurtPartical != null)
                {
                    // halfTransform is read only when isHalf is set.
                    if (isHalf)
                        Instantiate(hurtPartical, halfTransform.transform.position + Vector3.up * yOffest, halfTransform.rotation);
                    else
                        Instantiate(hurtPartical, transform.position, transform.rotation);
                }
            }
            else
            {
                if (hurtPartical != null)
                {
                    if (isHalf)
                        Instantiate(hurtPartical, halfTransform.transform.position + Vector3.up * yOffest, halfTransform.rotation);
                    else
                        Instantiate(hurtPartical, transform.position, transform.rotation);
                }
            }
        }
        
    }
    public void AddHealth(float n)
    {
        // n is a fraction of maxHealth: n = 0.25 with maxHealth 100 adds 25, and the result is
        // capped at maxHealth.
        currentHealth +=maxHealth*n;
        if(healthBar != null)
        {
            healthBar.AddHealth(maxHealth * n);
        }
        if (currentHealth >= maxHealth)
        {
            currentHealth = maxHealth;
        }
        
    }
}
