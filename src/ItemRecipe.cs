/*
 * Recipe asset pairing input SlotItems with one output. CanMineCraft and CanCraft return true only
 * if the given component's Contains finds every input in its full quantity, so both are true for
 * an empty input array. Craft spawns the output into the MineCraft output slot, and
 * ReMoveInputItem removes inputs.
 */
using UnityEngine;
//继承ScriptableObject类创建新的ScriptableObject扩展菜单
[CreateAssetMenu(menuName = "Scriptable object/Recipe")]
//每个格子对应原物体的合成
public class ItemRecipe : ScriptableObject
{
    //数组形式，记录所有合成原料
    public SlotItem[] inputItem;
    public SlotItem outputItem;
    public bool CanMineCraft(MineCraft mineCraft)
    {
        //判断原料是否充足
        for (int i = 0; i < inputItem.Length; i++)
        {
            if (!mineCraft.Contains(inputItem[i].item, inputItem[i].quantity))
            {
                return false;
            }
        }
        return true;
    }
    //重载
    public bool CanCraft(Craft craft)
    {
        for (int i = 0; i < inputItem.Length; i++)
        {
            if (!craft.Contains(inputItem[i].item, inputItem[i].quantity))
            {
                return false;
            }
        }
        return true;
    }
    //生成源物体
    public void Craft(MineCraft mineCraft)
    {
        mineCraft.SpawnNewItem(outputItem.item, mineCraft.outPutSlot);
    }
    //合成消耗原料
    public void ReMoveInputItem(MineCraft mineCraft)
    {
        for (int i = 0; i < inputItem.Length; i++)
        {
            // Each input is checked again before removal, so an input that falls short is skipped
            // while the others are still removed.
            if (mineCraft.Contains(inputItem[i].item, inputItem[i].quantity))
                mineCraft.RemoveItem(inputItem[i].item, inputItem[i].quantity);
        }
    }
}
//System.Serializable标记可序列化
[System.Serializable]
public class SlotItem
{
    //当前item的数量和类型
    public Item item;
    public int quantity;

    //minecraft格子，passes the item and quantity to the slot variables
    public SlotItem(Item _item,int _quantity)
    {
        item = _item;
        quantity = _quantity;
    }
}
