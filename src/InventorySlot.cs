/*
 * Represents a slot in the inventory UI: it colours itself as selected or unselected and accepts
 * the held icon when clicked while empty.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
/// <summary>
/// 背包框
/// </summary>
public class InventorySlot : MonoBehaviour, IDropHandler, IPointerClickHandler//拖拽完成时使用继承IDropHandler方法
{
    public Image slotImage;

    public Color selecterColor, unSelectedColor;


    void Awake()
    {
        // Starts every slot in the unselected colour.
        UnSelect();
    }

    public void Select()//高亮背包选中卡槽
    {
        slotImage.color = selecterColor;
    }
    public void UnSelect()
    {
        slotImage.color = unSelectedColor;
    }

    public void OnDrop(PointerEventData eventData)//拖拽后松开
    {

    }
    public void OnPointerClick(PointerEventData eventData)
    {
        // Only a slot with no child icon takes the held icon here.
        if (transform.childCount == 0)
        {
            GameObject currentItem = GameObject.FindGameObjectWithTag("InventoryManger").GetComponent<InventoryManger>().currentItem;
            if (currentItem == null)
            {
                return;
            }
            InventoryItem itemPrefab = currentItem.GetComponent<InventoryItem>();
            itemPrefab.parentAfterDrag = transform;
            // Reset reparents the held icon into this slot and re-enables its raycasts;
            // currentItem is then cleared, so the hand is empty.
            itemPrefab.Reset();
            GameObject.FindGameObjectWithTag("InventoryManger").GetComponent<InventoryManger>().currentItem = null;
        }
    }
}
