/*
 * Holds the inventory slots and currentItem, the icon held in hand. Number keys select a slot;
 * AddItem places one picked-up item by stacking first and otherwise into the first empty slot;
 * Contains counts an item across all slots; and GetSelectedItem reads or consumes the selected
 * item.
 */
using System.Collections.Generic;
using UnityEngine;

public class InventoryManger : MonoBehaviour
{
    public List<InventorySlot> inventorySlots;
    public GameObject inventoryItemPrefab;

    /// <summary>
    /// -1 means no slot has been selected yet, and GetSelectedItem returns null in that state.
    /// </summary>
    int selectedSlot = -1;
    public GameObject currentItem;
    void Update()
    {

        // inputString holds the characters typed this frame; a single key 1 to 6 maps to slots 0
        // to 5, while two digits typed in the same frame parse to a number outside that range.
        if (int.TryParse(Input.inputString, out int number))//监视键盘按下值，并将其转化为int类型
        {
            if (number > 0 && number < 7)
            {
                ChangeSelectedSlot(number - 1);
            }
        }
    }
    /// <summary>
    /// 检测合成器是否发送需求的名称对应数量的方法
    /// </summary>
    /// <param name="item"></param>
    /// <param name="count"></param>
    /// <returns></returns>
    public bool Contains(Item item, int count)
    {
        int countNow = 0;
        {
            for (int i = 0; i < inventorySlots.Count; i++)
            {
                InventoryItem inventoryItem = inventorySlots[i].GetComponentInChildren<InventoryItem>();//遍历物体下的物体是否与之相符
                if (inventoryItem != null && inventoryItem.item == item)//检测单前物体的名字和数量是否与发送者相同，shift了六个木材，只能拿出来
                {
                    // Counts add up across slots; for example, needing 6 with stacks of 4 and 3
                    // returns true at the second slot.
                    countNow = countNow + inventoryItem.count;
                    if (countNow >= count)//相同就返回true
                    {
                        return true;
                    }
                }
            }
            return false;//找不到返回false
        }

    }
    void ChangeSelectedSlot(int slotValue)//滑轮挑选slot
    {
        if (selectedSlot >= 0)//如果之前已经选择了背包列表中的物体就关闭高亮
        {
            inventorySlots[selectedSlot].UnSelect();
        }
        inventorySlots[slotValue].Select();//数字挑选栏目不关闭
        selectedSlot = slotValue;
    }
    /// <summary>
    /// Adds exactly one unit: onto the first matching, stackable stack below stackCount, otherwise
    /// into the first empty slot; returns false when neither exists.
    /// </summary>
    public bool AddItem(Item item, int quantity)//增加物品
    {
        for (int i = 0; i < inventorySlots.Count; i++)
        {

            InventoryItem itemInSlot = inventorySlots[i].GetComponentInChildren<InventoryItem>();//栏目对应物体下是否有图标
            if (itemInSlot != null && itemInSlot.item == item && itemInSlot.count < item.stackCount && item.stackable)//是否找到物体，捡起的物体和卡槽内部是不是相同，没有满，栈是否能叠加
            {
                itemInSlot.count++;
                itemInSlot.RefresjCount();
                return true;
            }
        }//先将物体叠加上去

        for (int i = 0; i < inventorySlots.Count; i++)//再寻找空的卡槽
        {
            InventorySlot inventorySlot = inventorySlots[i];

            InventoryItem itemInSlot = inventorySlot.GetComponentInChildren<InventoryItem>();//栏目对应物体下是否有图标
            if (itemInSlot == null)//如果没有创造一个
            {
                SpawnNewItem(item, inventorySlot);
                return true;
            }

        }
        return false;
    }
    void SpawnNewItem(Item item, InventorySlot slot)//将预制体生成到卡槽位置
    {
        GameObject newItemGo = Instantiate(inventoryItemPrefab, slot.transform);
        InventoryItem inventoryItem = newItemGo.GetComponent<InventoryItem>();//获取图标脚本
        inventoryItem.InitializeItem(item);//初始化
    }
    public Item GetSelectedItem(bool use)
    {
        if (selectedSlot < 0)
        {
            return null;
        }
        InventorySlot slot = inventorySlots[selectedSlot];//获取选择栏目
        InventoryItem itemInSlot = slot.GetComponentInChildren<InventoryItem>();
        if (itemInSlot != null)
        {
            Item item = itemInSlot.item;
            // With use set, one unit is consumed; the icon is destroyed when the count reaches
            // zero, but the item is still returned.
            if (use)
            {
                itemInSlot.count--;
                if (itemInSlot.count <= 0)
                {
                    Destroy(itemInSlot.gameObject);
                    return item;
                }
                else
                {
                    itemInSlot.RefresjCount();
                }
            }
            return item;
        }
        return null;
    }
}
