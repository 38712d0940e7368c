/*
 * Creates afterimages by baking the current pose of each SkinnedMeshRenderer into a new mesh on a
 * hidden GameObject. Each copy gets a GhostItem that destroys it, and its mesh, when its lifetime
 * ends. The three spawn methods differ only in material, lifetime and parenting. ChangeT and
 * ChangeR swap the live renderers between touming and their per-index materials. MeshSpawn and
 * ReStone set and clear isStone on this object's HXF.
 */
using UnityEngine;

public class GhostShadow : MonoBehaviour
{
    public float interval = 0.1f;
    [Range(-1, 2)]
    public float Intension = 1f;
    public float duration;
    private Vector3 lastPos = Vector3.zero;
    public SkinnedMeshRenderer[] meshRender;
    public Material[] materials;
    public Material TailMaterial;
    public Material touming;
    public Material dingSheng;
    public Material trail;
    float t;
    float lastTime;
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void ChangeT()
    {
        for (int i = 0; i < meshRender.Length; i++)
        {
            meshRender[i].material = touming;
        }
    }

    /// <summary>
    /// materials is read by index, so it needs at least as many entries as meshRender.
    /// </summary>
    public void ChangeR()
    {
        for (int i = 0; i < meshRender.Length; i++)
        {
            meshRender[i].material = materials[i];
        }
    }

    public void ReStone()
    {
        gameObject.GetComponent<HXF>().isStone = false;
    }

    /// <summary>
    /// Clears the BeAttack animator flag and marks HXF as stone before spawning. Each ghost lasts
    /// duration seconds, for example 3 s if duration is 3.
    /// </summary>
    public void MeshSpawn()
    {
        GetComponent<Animator>().SetBool("BeAttack", false);
        gameObject.GetComponent<HXF>().isStone = true;
        for (int i = 0; i < meshRender.Length; i++)
        {
            Mesh mesh = new Mesh();
            // BakeMesh captures the skinned pose of this frame, so the ghost stays frozen in that
            // pose.
            meshRender[i].BakeMesh(mesh);
            GameObject go = new GameObject();
            // HideAndDontSave keeps the ghost out of the hierarchy and out of saved scenes, so
            // only its GhostItem removes it.
            go.hideFlags = HideFlags.HideAndDontSave;
            GhostItem ghostItem = go.AddComponent<GhostItem>();
            ghostItem.deleteTime = Time.time + duration;
            go.AddComponent<MeshFilter>().mesh = mesh;
            MeshRenderer meshrenderer = go.AddComponent<MeshRenderer>();
            meshrenderer.material = TailMaterial;
            go.transform.localScale = meshRender[i].transform.localScale;
            go.transform.position = meshRender[i].transform.position;
            go.transform.rotation = meshRender[i].transform.rotation;
            // GhostItem only needs deleteTime to work; meshRenderer is stored for reference.
            ghostItem.meshRenderer = meshrenderer;
        }
    }

    public void MeshSpawnDingshen()
    {
        for (int i = 0; i < meshRender.Length; i++)
        {
            Mesh mesh = new Mesh();
            meshRender[i].BakeMesh(mesh);
            GameObject go = new GameObject();
            go.hideFlags = HideFlags.HideAndDontSave;
            GhostItem ghostItem = go.AddComponent<GhostItem>();
            // Lives two seconds less than duration. For example, duration 3 gives 1 s. If duration
            // is 2 or less, deleteTime is already reached and the ghost is removed on its first
            // Update.
            ghostItem.deleteTime = Time.time + duration - 2;
            go.AddComponent<MeshFilter>().mesh = mesh;
            MeshRenderer meshrenderer = go.AddComponent<MeshRenderer>();
            meshrenderer.material = dingSheng;
            // The ghost is parented to this object so it moves with it. After parenting it gets a
            // fixed uniform local scale of 0.625, while position and rotation are copied in world
            // space.
            go.transform.SetParent(transform);
            go.transform.localScale = Vector3.one * 0.625f;
            go.transform.position = meshRender[i].transform.position;
            go.transform.rotation = meshRender[i].transform.rotation;
            ghostItem.meshRenderer = meshrenderer;
        }
    }

    public void MeshSpawnShanBi()
    {
        for (int i = 0; i < meshRender.Length; i++)
        {
            Mesh mesh = new Mesh();
            meshRender[i].BakeMesh(mesh);
            GameObject go = new GameObject();
            go.hideFlags = HideFlags.HideAndDontSave;
            GhostItem ghostItem = go.AddComponent<GhostItem>();
            ghostItem.deleteTime = Time.time + duration - 2;
            go.AddComponent<MeshFilter>().mesh = mesh;
            MeshRenderer meshrenderer = go.AddComponent<MeshRenderer>();
            meshrenderer.material = dingSheng;
            // Same as MeshSpawnDingshen, but the ghost stays unparented in the world and keeps the
            // renderer's own local scale.
            go.transform.localScale = meshRender[i].transform.localScale;
            go.transform.position = meshRender[i].transform.position;
            go.transform.rotation = meshRender[i].transform.rotation;
            ghostItem.meshRenderer = meshrenderer;
        }
    }
}
