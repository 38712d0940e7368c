using UnityEngine;

/// <summary>
/// The boss's state: isStone while it is turned to stone by GhostShadow.MeshSpawn.
/// </summary>
public class HXF : MonoBehaviour
{
    public bool isStone;

    //定身时生成定身残影
    public void InstantiateDingshen()
    {
        GetComponent<GhostShadow>().MeshSpawnDingshen();
    }
}
