//物品类型
public enum ItemType
{
    Material,
    Tool
}

//物品的动作类型
public enum ActionType
{
    None,
    Use
}
