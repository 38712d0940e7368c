/*
 * Each frame the output slot is empty, recipes are tried in list order, and the first whose inputs
 * lie in the craft slots is crafted and remembered. The inputs stay in place until RemoveItem()
 * has that recipe consume them; the other two members check and take inputs.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The crafting table. While outPutSlot is empty, the first recipe whose inputs lie in the craft
/// slots is crafted into it; taking the output uses those inputs up.
/// </summary>
public class MineCraft : MonoBehaviour
{
    //合成格子
    public List<InventorySlot> craftSlots;
    //输出格子，tag为outputSlot
    public InventorySlot outPutSlot;
    public List<ItemRecipe> recipes;
    public GameObject inventoryItemPrefab;
    private ItemRecipe currentRecipe;

    void Update()
    {
        if (outPutSlot.transform.childCount == 0)
        {
            for (int i = 0; i < recipes.Count; i++)
            {
                if (recipes[i].CanMineCraft(this))
                {
                    currentRecipe = recipes[i];
                    recipes[i].Craft(this);
                    break;
                }
            }
        }
    }

    //合成格子里是否有足够的原料
    public bool Contains(Item item, int count)
    {
        int countNow = 0;
        for (int i = 0; i < craftSlots.Count; i++)
        {
            InventoryItem inventoryItem = craftSlots[i].GetComponentInChildren<InventoryItem>();
            if (inventoryItem != null && inventoryItem.item == item)
            {
                // Counts are summed over all slots, so 3 in one slot and 4 in another meet a need
                // of 5. Only the first InventoryItem found under each slot counts.
                countNow += inventoryItem.count;
            }
        }
        return countNow >= count;
    }

    //从合成格子里拿走原料
    public void RemoveItem(Item item, int count)
    {
        for (int i = 0; i < craftSlots.Count && count > 0; i++)
        {
            InventoryItem inventoryItem = craftSlots[i].GetComponentInChildren<InventoryItem>();
            if (inventoryItem != null && inventoryItem.item == item)
            {
                // Taking from the slots in order, a need of 5 from stacks of 3 and 4 leaves 0 and
                // 2. If the slots hold too little, all of it is taken and the shortfall goes
                // unreported.
                int take = Mathf.Min(count, inventoryItem.count);
                inventoryItem.count -= take;
                count -= take;
                inventoryItem.RefresjCount();
            }
        }
    }

    //取走合成出来的输出物品时消耗原料，手放进去的不消耗
    public void RemoveItem()
    {
        if (currentRecipe != null)
        {
            currentRecipe.ReMoveInputItem(this);
            currentRecipe = null;
        }
    }

    public void SpawnNewItem(Item item, InventorySlot slot)
    {
        GameObject newItemGo = Instantiate(inventoryItemPrefab, slot.transform);
        newItemGo.GetComponent<InventoryItem>().InitializeItem(item);
    }
}
