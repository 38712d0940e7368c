/*
 * Shows a generated map either as a texture on a plane scaled to the texture's pixel size, or as a
 * mesh scaled by the terrain's uniformScale.
 */
using UnityEngine;

public class MapDisplay : MonoBehaviour
{
    public Renderer textureRender;
    public MeshFilter meshFilter;
    public MeshRenderer meshRenderer;
    public void DrawTexture(Texture2D texture)
    {
        // Setting it on sharedMaterial changes every renderer that uses this material.
        textureRender.sharedMaterial.mainTexture = texture;
        textureRender.transform.localScale = new Vector3(texture.width, 1, texture.height);

    }
    public void DrawMesh(MeshDate meshDate)
    {
        meshFilter.sharedMesh = meshDate.CreateMesh();
        meshFilter.mesh = meshDate.CreateMesh();
        meshFilter.transform.localScale = Vector3.one * FindObjectOfType<MapGenerator>().terrainData.uniformScale;

    }
}
