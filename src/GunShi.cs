/*
 * Fills a gauge through AddGunShi and turns it into up to three charges: going past maxGunshi with
 * fewer than three charges adds a charge and zeroes the gauge.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GunShi : MonoBehaviour
{
    public Image GunShiBar;

    public List<GameObject> GunShiDou;
    public int GunShiCount;
    float currentGunShi;
    public float maxGunshi = 1000;

    float t;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Shows one GunShiDou object per charge, so the list needs at least three entries.
        for (int i = 0; i < 3; i++)
        {
            if (i < GunShiCount)
            {
                GunShiDou[i].SetActive(true);
            }
            else
            {
                GunShiDou[i].SetActive(false);
            }
        }

        if (t > 0)
        {
            t -= Time.deltaTime;
        }
        else
        {
            // After 3 idle seconds the gauge loses 1. That call to AddGunShi restarts the timer,
            // so each further loss comes 3 seconds later.
            if (currentGunShi > 0)
                AddGunShi(-1);
        }
        GunShiBar.fillAmount = currentGunShi / maxGunshi;
    }

    public void AddGunShi(float n)
    {
        currentGunShi += n;

        if (currentGunShi > maxGunshi)
        {
            if (GunShiCount < 3)
            {
                GunShiCount++;
                currentGunShi = 0;
            }
        }

        t = 3;
    }
}
