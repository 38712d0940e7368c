using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A plant card: its plant and price. After planting it cools down for coldTime, shown on the
/// cold image's fill.
/// </summary>
public class plantSlot : MonoBehaviour
{
    public GameObject currentPlant;
    public int price;
    public bool canPlant = true;
    public float coldTime;
    public Image coldImage;
    //选中时的高亮
    public GameObject chosenImage;
    private float t;

    void Update()
    {
        if (t > 0)
        {
            t -= Time.deltaTime;
            coldImage.fillAmount = t / coldTime;
            if (t <= 0)
            {
                canPlant = true;
            }
        }
    }

    public void ResetColeDown()
    {
        //冷却时间为0时立即可用
        canPlant = coldTime <= 0;
        t = coldTime;
        coldImage.fillAmount = canPlant ? 0 : 1;
    }

    public void ChoseSlot()
    {
        chosenImage.SetActive(true);
    }

    public void NotChoseSlot()
    {
        chosenImage.SetActive(false);
    }
}
