/*
 * Writes terrain shading data into a material. ApppluToMaterial sets the saved min and max heights
 * and, for five layers, a colour, a start height and a texture under numbered shader property
 * names. UpdateMeshHeights only stores the two heights, so they stay zero unless it was called
 * earlier.
 */
using UnityEngine;
[CreateAssetMenu]
public class TextureData : UpdatableData
{
    //着色器参数
    //shader最高高度参数
    float savedMinHeight;
    float savedMaxHeight;

    //基础纹理数组
    public Texture2D[] bassTextures;
    public Color[] bassColors;
    /// <summary>
    /// The range applies to each element, so each start height is set between 0 and 1 in the
    /// inspector.
    /// </summary>
    [Range(0, 1)]
    public float[] bassStartHeights;

    public void ApppluToMaterial(Material material)
    {
        UpdateMeshHeights(material, savedMinHeight, savedMaxHeight);
        material.SetFloat("_minHeight", savedMinHeight);
        material.SetFloat("_maxHeight", savedMaxHeight);
        // Indexes 0 to 4 are read directly, so each of the three arrays needs at least five
        // entries or an IndexOutOfRangeException is thrown.
        material.SetColor("_bassColor1", bassColors[0]);
        material.SetFloat("_bassHeight1", bassStartHeights[0]);
        material.SetTexture("_bassTexture1", bassTextures[0]);
        material.SetColor("_bassColor2", bassColors[1]);
        material.SetFloat("_bassHeight2", bassStartHeights[1]);
        material.SetTexture("_bassTexture2", bassTextures[1]);
        material.SetColor("_bassColor3", bassColors[2]);
        material.SetFloat("_bassHeight3", bassStartHeights[2]);
        material.SetTexture("_bassTexture3", bassTextures[2]);
        material.SetColor("_bassColor4", bassColors[3]);
        material.SetFloat("_bassHeight4", bassStartHeights[3]);
        material.SetTexture("_bassTexture4", bassTextures[3]);
        material.SetColor("_bassColor5", bassColors[4]);
        material.SetFloat("_bassHeight5", bassStartHeights[4]);
        material.SetTexture("_bassTexture5", bassTextures[4]);
    }
    /// <summary>
    /// Shader最高高度的更新
    /// </summary>
    public void UpdateMeshHeights(Material material, float minHeight, float maxHeight)
    {
        savedMaxHeight = maxHeight;
        savedMinHeight = minHeight;
    }

    
}
