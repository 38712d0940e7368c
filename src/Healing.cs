/*
 * Spends healing charges. Each use removes one charge and one unit from this object's HealthBat,
 * and heals the Player-tagged object by 1 when starting from a full count and by 0.3 otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class Healing : MonoBehaviour
{
    public int maxHealingCount;
    public int currentHealingCount;

    HealthBat selfHealth;

    GameObject player;
    // Start is called before the first frame update
    void Start()
    {
        selfHealth = gameObject.GetComponent<HealthBat>();

        player = GameObject.FindGameObjectWithTag("Player");

        // The bar's maximum equals the charge limit, so one charge maps to one unit of bar.
        selfHealth.Init(maxHealingCount);
    }

    public void UseHealing()
    {
        if (currentHealingCount > 0)
        {
            currentHealingCount--;
            selfHealth.LoseHealth(1);

            //恢复
            if (currentHealingCount + 1 == maxHealingCount)
            {
                player.GetComponent<Health>().AddHealth(1);
            }
            else
            {
                player.GetComponent<Health>().AddHealth(.3f);
            }
        }

        t = 2;
    }

    float t;
}
