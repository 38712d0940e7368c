/*
 * Drives a two-layer bar in which health shows the value and healthEffect trails or leads it.
 * LoseHealth drops health at once and AddHealth raises healthEffect at once. Update then moves the
 * other layer after them.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBat : MonoBehaviour
{
    public Image health;
    public Image healthEffect;

    public float maxHealth;
    public float currentHealth;

    public float duringTime = .5f;
    public float duringTime2;

    private void Update()
    {
        // After a loss, the trailing bar waits 0.5 s, then drains one full bar per second; while a
        // heal eases in, it holds the healed value.
        if (duringTime > 0)
        {
            duringTime -= Time.deltaTime;
        }
        else if (duringTime2 <= 0)
        {
            if (healthEffect.fillAmount > health.fillAmount)
            {
                healthEffect.fillAmount -= Time.deltaTime;
            }
            else
            {
                healthEffect.fillAmount = health.fillAmount;
            }
        }


        if (duringTime2 > 0)
        {
            duringTime2 -= Time.deltaTime;
            // The weight runs from 1 down to 0 over half a second, pulling health toward
            // healthEffect. At duringTime2 0.25 health moves halfway each frame, and once the
            // weight reaches 0 the two match.
            health.fillAmount = Mathf.Lerp(healthEffect.fillAmount, health.fillAmount, duringTime2 * 2);
        }
    }


    public void Init(float max)
    {
        maxHealth = max;
        currentHealth = maxHealth;
    }

    public void LoseHealth(float h)
    {
        // Restarts the delay before the trailing bar drains; the value is clamped at zero.
        duringTime = .5f;
        currentHealth -= h;
        if (currentHealth <= 0)
        {
            currentHealth = 0;
        }
        health.fillAmount = currentHealth / maxHealth;
    }

    public void AddHealth(float h)
    {
        duringTime2 = .5f;
        currentHealth += h;
        if (currentHealth >= maxHealth)
        {
            currentHealth = maxHealth;
        }
        healthEffect.fillAmount = currentHealth / maxHealth;
    }
}
