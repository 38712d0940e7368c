/*
 * Scatters grass over this object's mesh when it wakes, and shares the result with a
 * GrassComputeScript found in the scene. CalcAreas turns the triangle areas into a running sum.
 * MeshSampleJob uses that sum to pick a triangle in proportion to its area, then a uniform point
 * inside it. GeneratePositions copies the mesh data into native arrays and calls the job once per
 * attempt. It drops samples rejected by vertex colour, blocking colliders or slope, stores the
 * rest, then disposes every array and asks the compute script to reset.
 */
using System.Collections.Generic;
using UnityEngine;
using Unity.Collections;
using Unity.Jobs;
using System;

public class GrassSpawener : MonoBehaviour
{
    /// <summary>
    /// Supplies density, cap, sizes, colour range, slope limit, blocking mask and vertex-colour
    /// modes, and must be assigned before Awake runs.
    /// </summary>
    public SO_GrassToolSettings toolSettings;

    private GameObject grassObject;
    public List<GrassData> grassData = new List<GrassData>();
    private int grassAmount;
    private GrassComputeScript grassCompute;
    public List<GrassData> localGrassData = new List<GrassData>();
    /// <summary>
    /// CalcAreas allocates these and the job reads them, and GeneratePositions disposes all three
    /// after sampling. total has one element so the running sum can travel inside the job struct.
    /// </summary>
    NativeArray<float> sizes;
    NativeArray<float> cumulativeSizes;
    NativeArray<float> total;

    /// <summary>
    /// A triangle's area is half the length of the cross product of two of its edges. For corners
    /// (0,0,0), (1,0,0) and (0,1,0) the cross product is (0,0,1), which gives 0.5. The returned
    /// array is Persistent and belongs to the caller.
    /// </summary>
    public NativeArray<float> GetTriSizes(int[] tris, Vector3[] verts)
    {
        int triCount = tris.Length / 3;
        NativeArray<float> sizes = new NativeArray<float>(triCount, Allocator.Persistent, NativeArrayOptions.UninitializedMemory);
        for (int i = 0; i < triCount; i++)
        {
            sizes[i] = .5f * Vector3.Cross(verts[tris[i * 3 + 1]] - verts[tris[i * 3 + 0]], verts[tris[i * 3 + 2]] - verts[tris[i * 3 + 0]]).magnitude;
        }
        return sizes;
    }

    /// <summary>
    /// A running sum lets a uniform value in [0, total] land in each triangle in proportion to its
    /// size. Areas 0.5, 1.5 and 2 give cumulative values 0.5, 2 and 4, with a total of 4. Each call
    /// replaces all three fields with new allocations.
    /// </summary>
    public void CalcAreas(Mesh mesh)
    {
        sizes = GetTriSizes(mesh.triangles, mesh.vertices);
        cumulativeSizes = new NativeArray<float>(sizes.Length, Allocator.Persistent, NativeArrayOptions.UninitializedMemory);
        total = new NativeArray<float>(1, Allocator.Persistent, NativeArrayOptions.UninitializedMemory);
        total[0] = 0;
        for (int i = 0; i < sizes.Length; i++)
        {
            total[0] += sizes[i];
            cumulativeSizes[i] = total[0];
        }
    }

    /// <summary>
    /// If the compute script already holds grass, that same list is adopted and new grass is
    /// appended to it. Otherwise the local list is emptied and handed over. With no compute script,
    /// generation still runs and RebuildMesh skips the reset.
    /// </summary>
    private void Awake()
    {
        if (grassObject == null)
            grassObject = FindObjectOfType<GrassComputeScript>()?.gameObject;

        if (grassObject != null)
        {
            grassCompute = grassObject.GetComponent<GrassComputeScript>();
            if (grassCompute.SetGrassPaintedDataList.Count > 0)
            {
                grassData = grassCompute.SetGrassPaintedDataList;
                grassAmount = grassData.Count;
            }
            else
            {
                grassData.Clear();
                grassCompute.SetGrassPaintedDataList = grassData;
            }
        }

        GeneratePositions(this.gameObject);
    }

    public void RemovePositionsNearRaycastHit(GameObject selection) 
    {
        // Keeps only entries closer than 125 units to the selection's position; every entry at 125
        // or beyond is removed.
        grassData.RemoveAll((GrassData pos) => Vector3.Distance(pos.position, selection.transform.position) >= 125);
    }

    public void GeneratePositions(GameObject selection)
    {
        //makes sure we have a mesh filter
        if (selection.TryGetComponent<MeshFilter>(out MeshFilter filter))
        {
            // The selection must carry a HasGrass component. Its flag is set before sampling, so
            // later calls on the same object add nothing.
            if (!selection.GetComponent<HasGrass>().has)
            {
                selection.GetComponent<HasGrass>().has = true;
                selection.GetComponent<HasGrass>().SetTag("GrassGround");


                CalcAreas(filter.sharedMesh);



                Matrix4x4 toWorld = filter.transform.localToWorldMatrix;

                int[] tris = filter.sharedMesh.triangles;
                Vector3[] verts = filter.sharedMesh.vertices;
                Color[] color = filter.sharedMesh.colors;
                Vector3[] normals = filter.sharedMesh.normals;

                NativeArray<int> t = new NativeArray<int>(tris.Length, Allocator.Persistent, NativeArrayOptions.UninitializedMemory);
                NativeArray<Vector4> v = new NativeArray<Vector4>(verts.Length, Allocator.Persistent, NativeArrayOptions.UninitializedMemory);
                // The colour array is sized by vertex count. A mesh without colours gets black at
                // every vertex, so colour masks never reject and fade factors stay at 1.
                NativeArray<Color> c = new NativeArray<Color>(verts.Length, Allocator.Persistent, NativeArrayOptions.UninitializedMemory);
                NativeArray<Vector3> no = new NativeArray<Vector3>(normals.Length, Allocator.Persistent, NativeArrayOptions.UninitializedMemory);

                for (int i = 0; i < t.Length; i++)
                    t[i] = tris[i];
                for (int i = 0; i < v.Length; i++)
                {
                    v[i] = verts[i];
                    // Normals and colours are read with the vertex index, so both arrays are
                    // expected to match the vertex count.
                    no[i] = normals[i]; 
                    if (color.Length == 0)
                        c[i] = Color.black;
                    else
                        c[i] = color[i];
                }

                NativeArray<Vector3> p = new NativeArray<Vector3>(1, Allocator.Persistent, NativeArrayOptions.UninitializedMemory);
                NativeArray<Vector3> normals2 = new NativeArray<Vector3>(1, Allocator.Persistent, NativeArrayOptions.UninitializedMemory);
                NativeArray<float> f = new NativeArray<float>(1, Allocator.Persistent, NativeArrayOptions.UninitializedMemory);
                var job = new MeshSampleJob
                {
                    CumulativeSizes = cumulativeSizes,
                    MeshColors = c,
                    MeshTriangles = t,
                    MeshVertices = v,
                    MeshNormals = no,
                    Total = total,
                    Sizes = sizes,
                    Point = p,
                    Normals = normals2,
                    VertexColorSettings = toolSettings.VertexColorSettings,
                    VertexFade = toolSettings.VertexFade,
                    LengthWidth = f
                };


                Bounds bounds = filter.sharedMesh.bounds;
                // Adding one per axis to the scaled bounds keeps flat meshes from giving zero
                // volume. A 10 by 0 by 10 plane at unit scale gives 11 * 1 * 11 = 121, and a
                // generationDensity of 2 makes 242 attempts unless grassAmountToGenerate is lower.
                Vector3 colliderBoundariesNoFloor = new Vector3(bounds.size.x * filter.transform.lossyScale.x, bounds.size.y * filter.transform.lossyScale.y, bounds.size.z * filter.transform.lossyScale.z);
                colliderBoundariesNoFloor += Vector3.one;

                int limit = Mathf.Min(Mathf.FloorToInt(colliderBoundariesNoFloor.x * colliderBoundariesNoFloor.y * colliderBoundariesNoFloor.z * toolSettings.generationDensity), toolSettings.grassAmountToGenerate);
                // Each pass is one attempt and rejected samples are not retried, so at most limit
                // entries are added.
                for (int i = 0; i < limit; i++)
                {
                    //Create a job and execute it
                    job.Execute();

                    GrassData grassData = new GrassData();
                    Vector3 point = p[0];
                    grassData.position = toWorld.MultiplyPoint3x4(point);

                    // Half extents of 0.2 test a 0.4-unit cube around the world position against
                    // paintBlockMask colliders. Any hit zeroes the point, the same marker the job
                    // writes for a colour rejection.
                    if (Physics.OverlapBox(grassData.position, Vector3.one * .2f, Quaternion.identity, toolSettings.paintBlockMask).Length > 0)
                        point = Vector3.zero;

                    Vector3 worldNormal = selection.transform.TransformDirection(normals2[0]);
                    // TransformDirection ignores scale, so a unit normal's y never exceeds 1 and
                    // the lower bound does the filtering. A normalLimit of 0.3 keeps normals with
                    // y of at least 0.7, about 46 degrees from vertical or less.
                    if (worldNormal.y <= 1 + toolSettings.normalLimit && worldNormal.y >= 1 - toolSettings.normalLimit && point != Vector3.zero)
                                {
                                    grassData.color = GetRandomColor();
                                    // Width and length are both scaled by the job's fade factor:
                                    // width 0.1, length 1 and a factor of 0.7 give (0.07, 0.7).
                                    grassData.length = new Vector2( toolSettings.sizeWidth,toolSettings.sizeLength) * f[0];
                                    grassData.normal = worldNormal ;
                                    this.grassData.Add(grassData);
                    }
                }

                // Dispose NativeArrays
                sizes.Dispose();
                // After this the area fields are unusable until CalcAreas runs again.
                cumulativeSizes.Dispose();
                total.Dispose();
                c.Dispose();
                t.Dispose();
                v.Dispose();
                no.Dispose();
                p.Dispose();
                normals2.Dispose();
                f.Dispose();
                RebuildMesh();
            }
        }

    }

    Vector3 GetRandomColor()
    {
        // Each channel gets its own random share of its range, from zero up to the full range,
        // with no clamping. Base red 0.2, rangeR 0.3 and a draw of 0.5 give 0.35. Alpha is dropped
        // from the returned vector.
        Color color = new Color(toolSettings.AdjustedColor.r + UnityEngine.Random.Range(0, 1f) * toolSettings.rangeR,
            toolSettings.AdjustedColor.g + UnityEngine.Random.Range(0, 1f) * toolSettings.rangeG,
            toolSettings.AdjustedColor.b + UnityEngine.Random.Range(0, 1f) * toolSettings.rangeB,
            1);
        return new Vector3(color.r, color.g, color.b);

    }


    void RebuildMesh()
    {
        grassAmount = grassData.Count;
        grassCompute?.Reset();
    }

    /// <summary>
    /// Picks one area-weighted random point per Execute; here it is called directly on the calling
    /// thread rather than scheduled.
    /// </summary>
    struct MeshSampleJob : IJob
    {
        //We can mark this as read only
        [ReadOnly]
        public NativeArray<float> Sizes;

        [ReadOnly]
        public NativeArray<float> Total;

        [ReadOnly]
        public NativeArray<float> CumulativeSizes;

        [ReadOnly]
        //These allow us to sample a mesh
        public NativeArray<Color> MeshColors;
        [ReadOnly]
        public NativeArray<Vector4> MeshVertices;
        [ReadOnly]
        public NativeArray<Vector3> MeshNormals;
        [ReadOnly]
        public NativeArray<int> MeshTriangles;

        //We mark the result to be only written to
        [WriteOnly]
        public NativeArray<Vector3> Point;
        [WriteOnly]
        public NativeArray<float> LengthWidth;
        [WriteOnly]
        public NativeArray<Vector3> Normals;

        //A few other variables
        public SO_GrassToolSettings.VertexColorSetting VertexColorSettings;
        public SO_GrassToolSettings.VertexColorSetting VertexFade;


        public void Execute()
        {
            //We'll use this to store a random triangle
            int triIndex = -1;

            //Figure out where we are on the cumulative distribution
            float sample = UnityEngine.Random.value * Total[0];


            // /Figure out which triangle this represents
            for (int i = 0; i < Sizes.Length; i++)
            {
                // Linear scan for the first cumulative value at or above the sample. With
                // cumulative values 0.5, 2 and 4, a sample of 2.7 selects index 2, which happens
                // with probability 2/4, that triangle's share of the area.
                if (sample <= CumulativeSizes[i])
                {
                    triIndex = i;
                    break;
                }
            }

            // Only reached when no cumulative value reaches the sample, as with a mesh that has no
            // triangles; the error is logged and execution continues.
            if (triIndex == -1)
                Debug.LogError("triIndex should never be -1");

            // The mask checks only the triangle's first vertex. A rejection writes a zero point
            // and returns before Normals and LengthWidth are written, so they keep old values that
            // the caller then ignores.
            switch (VertexColorSettings)
            {
                case SO_GrassToolSettings.VertexColorSetting.Red:
                    if (MeshColors[MeshTriangles[triIndex * 3 + 0]].r > .5f)
                    {
                        Point[0] = Vector3.zero;
                        return;
                    }
                    break;
                case SO_GrassToolSettings.VertexColorSetting.Green:
                    if (MeshColors[MeshTriangles[triIndex * 3 + 0]].g > .5f)
                    {
                        Point[0] = Vector3.zero;
                        return;
                    }
                    break;
                case SO_GrassToolSettings.VertexColorSetting.Blue:
                    if (MeshColors[MeshTriangles[triIndex * 3 + 0]].b > .5f)
                    {
                        Point[0] = Vector3.zero;
                        return;
                    }
                    break;
                default:
                    break;
            }
            // The fade adds the channel over all three corners, multiplies by 0.3 and subtracts
            // the result from 1: corners all at 1 give 0.1, and corners all at 0 give 1. A setting
            // with no case leaves LengthWidth unchanged.
            switch (VertexFade)
            {
                case SO_GrassToolSettings.VertexColorSetting.Red:
                    float r = MeshColors[MeshTriangles[triIndex * 3 + 0]].r;
                    float r2 = MeshColors[MeshTriangles[triIndex * 3 + 1]].r;
                    float r3 = MeshColors[MeshTriangles[triIndex * 3 + 2]].r;
                    LengthWidth[0] = 1 - (r + r2 + r3) * .3f;
                    break;
                case SO_GrassToolSettings.VertexColorSetting.Green:
                    float g = MeshColors[MeshTriangles[triIndex * 3 + 0]].g;
                    float g2 = MeshColors[MeshTriangles[triIndex * 3 + 1]].g;
                    float g3 = MeshColors[MeshTriangles[triIndex * 3 + 2]].g;
                    LengthWidth[0] = 1 - (g + g2 + g3) * .3f;
                    break;
                case SO_GrassToolSettings.VertexColorSetting.Blue:
                    float b = MeshColors[MeshTriangles[triIndex * 3 + 0]].b;
                    float b2 = MeshColors[MeshTriangles[triIndex * 3 + 1]].b;
                    float b3 = MeshColors[MeshTriangles[triIndex * 3 + 2]].b;
                    LengthWidth[0] = 1 - (b + b2 + b3) * .3f;
                    break;
                case SO_GrassToolSettings.VertexColorSetting.None:
                    LengthWidth[0] = 1;
                    break;
                default:
                    break;
            }

            //Get the 3 points of a random triangle
            Vector3 p0 = MeshVertices[MeshTriangles[triIndex * 3 + 0]];
            Vector3 p1 = MeshVertices[MeshTriangles[triIndex * 3 + 1]];
            Vector3 p2 = MeshVertices[MeshTriangles[triIndex * 3 + 2]];

            //Get a random point in the space
            float t1 = UnityEngine.Random.value;
            float t2 = UnityEngine.Random.value;

            // Two uniform draws cover a parallelogram. When their sum reaches 1 the point lies in
            // the far half, and reflecting both draws folds it back into the triangle while
            // keeping the spread uniform. For example, 0.7 and 0.6 become 0.3 and 0.4.
            if (t1 + t2 >= 1)
            {
                t1 = 1 - t1;
                t2 = 1 - t2;
            }

            // The normal comes from the second corner alone and is not interpolated across the
            // triangle.
            Normals[0] = MeshNormals[MeshTriangles[triIndex*3 + 1]];
            Point[0] = p0 + t1 * (p1 - p0) + t2 * (p2 - p0);
        }
    }

}
