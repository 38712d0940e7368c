/*
 * On Start, finds the InventoryManger by tag and spawns one recipesListUI entry per recipe under
 * this object. Contains totals matching items across inventory slots, and CraftRecipe asks each
 * ItemRecipe whether those totals are enough, logging each one that can be crafted.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
//这是一个合成系统，但是暂时放到吃东西那里去用了
public class Craft : MonoBehaviour
{
    //存储所有合成格子
    public List<ItemRecipe> recipes;
    public GameObject recipesListUI;
    private InventoryManger inventoryManger;
    void Start()
    {
        //获取背包管理器
        inventoryManger = GameObject.FindGameObjectWithTag("InventoryManger").GetComponent<InventoryManger>();
        OpenRecipeTable();
    }

    //背包是否含有item，用户合成时判断原料是否足够
    public bool Contains(Item item,int count)
    {
        int containCount = 0;
        //统计在背包里的用于合成的原料数量
        for (int i = 0; i < inventoryManger.inventorySlots.Count; i++)
        {
            InventorySlot slot=inventoryManger.inventorySlots[i];
            //slot首位必为有item的icon
            if (slot.transform.childCount > 0)
            {
                //获取item属性
                InventoryItem inventoryItem = slot.GetComponentInChildren<InventoryItem>();
                //判断背包是否有这个item
                if (inventoryItem.item == item) 
                {
                    containCount += inventoryItem.count ;
                    // Counts add up across slots, so 3 in one slot and 2 in another satisfy a
                    // request for 5; it returns as soon as the running total reaches count.
                    if (containCount >= count)
                    {
                        return true;
                    }
                }
            }

        }
        return false;
    }
    public void CraftRecipe()
    {
        //执行合成
        for(int i=0;i<recipes.Count;i++)
        {
            //判断每个格子的合成
            if(recipes[i].CanCraft(gameObject.GetComponent<Craft>()))
            {
                Debug.Log("可以合成" + recipes[i].outputItem.item.itemName);
            }
        }
    }
    //打开格子
    public void OpenRecipeTable()
    {
        for(int i=0;i<recipes.Count;i++)
        {
            GameObject obj = Instantiate(recipesListUI);
            obj.transform.SetParent(transform);
            // SetParent keeps the world transform by default, which can change local scale under a
            // scaled UI parent; resetting it gives each entry its own size.
            obj.transform.localScale = Vector3.one;
            obj.GetComponent<RecipeItem>().InitializeItem(recipes[i]);
        }
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
