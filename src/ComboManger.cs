using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// One asset per attack step; WeaponConfig lists reference these assets.
/// </summary>
[CreateAssetMenu(fileName = "NewComboConfig", menuName = "ComboSystom/CreatNewComboConfig")]
//当角色是剑攻击时的连击
public class ComboConfig : ScriptableObject
{
    //攻击动画名
    public string m_animatorStateName;
    //攻击时间,在指定时间内按下攻击键才能攻击
    public float m_animatorTime;
}
/// <summary>
/// Lists start empty, so a new asset never holds a null list.
/// </summary>
[CreateAssetMenu(fileName = "NewWeaponConfig", menuName = "ComboSystom/CreatNewWeaponConfig")]
//不同武器拥有含不同动作的连击
public class WeaponConfig : ScriptableObject
{
    //三种连击配置
   public List<ComboConfig> m_lightComboConfigs = new List<ComboConfig>();
   public List<ComboConfig> m_heavyComboConfigs = new List<ComboConfig>();
   public List<ComboConfig> m_shiPoConfigs = new List<ComboConfig>();
}
/// <summary>
/// Holds the player's weapon configs; ChangeConfig(n) makes the n-th the current one.
/// </summary>
public class ComboManger : MonoBehaviour
{
    //每种武器的连击配置
    public List<WeaponConfig> weaponConfigs = new List<WeaponConfig>();
    //当前武器配置
    public WeaponConfig currentConfig;

    void Awake()
    {
        ChangeConfig(0);
    }

    public void ChangeConfig(int n)
    {
        currentConfig = weaponConfigs[n];
    }
}
