using UnityEngine;

/// <summary>
/// Called by Health on death: leaves dropCount copies of dropItem where this object stands.
/// </summary>
public class DropItem : MonoBehaviour
{
    public GameObject dropItem;
    public int dropCount = 1;

    public void DropDown()
    {
        for (int i = 0; i < dropCount; i++)
        {
            Instantiate(dropItem, transform.position, transform.rotation);
        }
    }
}
