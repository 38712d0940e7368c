/*
 * Destroys its own GameObject and the mesh in its MeshFilter once Time.time reaches deleteTime.
 */
using UnityEngine;

public class GhostItem : MonoBehaviour
{
    public float duration;
    public float deleteTime;
    public MeshRenderer meshRenderer;
    void Update()
    {
        if (deleteTime - Time.time <= 0)
        {
            Destroy(GetComponent<MeshFilter>().sharedMesh);
            Destroy(gameObject);
        }
    }
}
