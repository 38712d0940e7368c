/*
 * Freezes the Animator in ani for two seconds whenever the ding input arrives while the BianShenUI
 * cooldown is ready. Update counts stopTime down and holds the animator speed and s at 0 during
 * the freeze, then puts both back to 1. Nothing runs while ani is null.
 */
using UnityEngine;
using StarterAssets;

public class Dingshen : MonoBehaviour
{
    public Animator ani;
    public float stopTime;
    public float s = 1;
    
    bool isS;
    StarterAssetsInputs starterAssetsInputs;
    public BianShenUI ding;
    void Start()
    {
        starterAssetsInputs = GetComponent<StarterAssetsInputs>();
    }

    // Update is called once per frame
    void Update()
    {
        if (ani != null)
        {
            if (stopTime > 0)
            {
                // isS makes InstantiateDingshen on ani's HXF run only once per freeze, not every
                // frame. It is cleared when stopTime runs out.
                if (!isS)
                {
                    ani.gameObject.GetComponent<HXF>().InstantiateDingshen();
                    isS =  true;
                }

                stopTime -= Time.deltaTime;
                ani.speed = 0;
                s = 0;
            }
            else
            {
                isS = false;
                ani.speed = 1;
                stopTime = 0;
                s = 1;
            }


            // The flag is consumed and stopTime is set here, after the countdown block, so the
            // freeze begins on the next frame.
            if (starterAssetsInputs.ding && ding.coldDown)
            {
                starterAssetsInputs.ding = false;
                stopTime = 2f;
                ding.ResetTime();
            }
        }
    
        
    }
}
