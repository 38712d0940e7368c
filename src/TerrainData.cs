using UnityEngine;
//地形的缩放和高度参数
[CreateAssetMenu()]
public class TerrainData : UpdatableData
{
    //地形整体缩放
    public float uniformScale = 2f;
    //高度乘数
    public float heightMultiplier;
}
