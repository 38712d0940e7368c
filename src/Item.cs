/*
 * Item asset data: a name, an ItemType and an ActionType, a stack count, a sprite, and whether the
 * item stacks, which defaults to true.
 */
using UnityEngine;
//创建ScriptableObject扩展菜单
[CreateAssetMenu(menuName = "Scriptable object/Item")]
public class Item : ScriptableObject//它不是挂载的脚本，通过继承ScriptableObject类实现数据存储,作为这个脚本的数据存储类
{

    [Header("游戏物体属性")]
    //物品名称
    public string itemName;
    //枚举型的物体类型
    public ItemType type;
    //动作类型
    public ActionType actionType;

    //数量
    public int stackCount;
    [Header("Both")]
    //图片
    public Sprite image;
    [Header("UI属性")]
    //物品状态，是否可合并
    public bool stackable = true;
}
