/*
 * Drives a cooldown fill image. While the tagged Player's bianShenTime is zero or below, t climbs
 * toward coldTime each frame, the fill tracks t/coldTime, and coldDown turns true once t reaches
 * coldTime; ResetTime empties the fill and clears coldDown.
 */
using UnityEngine;
using UnityEngine.UI;

//此脚本是控制变身的UI冷却效果的
public class BianShenUI : MonoBehaviour
{
    //冷却时间
    public float coldTime;
    private float t;
    public Image fill;
    public bool coldDown;
    void Start()
    {
        if(coldDown)
        {
            t = coldTime;
            fill.fillAmount = t / coldTime;
        } 
    }

    // Update is called once per frame
    void Update()
    {
        //根据player变身的剩余时间控制UI
        if(GameObject.FindGameObjectWithTag("Player").GetComponent<WELVAVEL_TPSControler>().bianShenTime<=0)
        {
            if (t < coldTime)
            {
                t += Time.deltaTime;
                // With coldTime 5 and t at 2.5, the image is half filled.
                fill.fillAmount = t / coldTime;
            }
            else
            {
                coldDown = true;
            }
        }
    }
    public void ResetTime()
    {
        t = 0;
        fill.fillAmount = 0;
        Debug.Log(fill.fillAmount);
        coldDown = false;
    }

}
