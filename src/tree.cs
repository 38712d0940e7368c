/*
 * Gives an object a health pool that loses 3 on each collision with anything on damLayer; at zero
 * it spawns dropItemCount drops above itself at random yaw and destroys itself.
 */
using UnityEngine;

public class tree : MonoBehaviour
{
    public GameObject dropItem;
    public int dropItemCount;
    public LayerMask damLayer;
    public int maxHealth;
    private int currenHealth;
    // Start is called before the first frame update
    void Start()
    {
        currenHealth = maxHealth;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Tests the colliding object's layer bit, e.g. layer 8 checks bit value 256 of the mask.
        if ((damLayer.value & (1 << collision.gameObject.layer)) != 0) {
            LoseHeatth(3);
        }
    }

    public void LoseHeatth(int dam) {
        if (currenHealth > 0)
        {
            currenHealth -= dam;
        }
        if (currenHealth <= 0)
        {
            currenHealth = 0;
            for (int i = 0; i < dropItemCount; i++) {
                // The integer Range excludes its max, so heights are 1 or 2 units, and the yaw
                // below is a whole degree from 0 to 359.
                float height = Random.Range(1, 3);
                GameObject item = Instantiate(dropItem, transform.position + Vector3.up * height, transform.rotation);
                float random = Random.Range(0, 360);
                item.transform.Rotate(Vector3.up, random);
                
            }
            Destroy(gameObject);
        }
    }
}
