// Stand-in for the third-party grass tool: the blade data, the tool's settings asset, and the
// compute script that draws the painted blades (here it keeps them as the blades it draws).
using System.Collections.Generic;
using UnityEngine;

public struct GrassData
{
    public Vector3 position;
    public Vector3 color;
    public Vector2 length;
    public Vector3 normal;
}

public class SO_GrassToolSettings : ScriptableObject
{
    public enum VertexColorSetting { None, Red, Green, Blue }
    public VertexColorSetting VertexColorSettings;
    public VertexColorSetting VertexFade;
    public float generationDensity = 1;
    public int grassAmountToGenerate = 100000;
    public LayerMask paintBlockMask;
    public float normalLimit = 1;
    public float sizeWidth = 1, sizeLength = 1;
    public Color AdjustedColor = Color.white;
    public float rangeR, rangeG, rangeB;
}

public class GrassComputeScript : MonoBehaviour
{
    [SerializeField] List<GrassData> grassData = new List<GrassData>();
    public List<GrassData> drawnGrass = new List<GrassData>();
    public List<GrassData> SetGrassPaintedDataList { get => grassData; set => grassData = value; }
    /// <summary>Takes the painted list as the blades it draws.</summary>
    public void Reset() => drawnGrass = new List<GrassData>(grassData);
}
