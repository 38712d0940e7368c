/*
 * Stores a range and an integer damage as inspector fields, with no behaviour.
 */
using UnityEngine;
//对范围内物体伤害脚本
public class DamageRange : MonoBehaviour
{
    public float range;
    public int damage;
}
