/*
 * Lays a height map out as a grid of vertices centred on the origin, with UVs running from 0 to 1
 * and two triangles per square, skipping vertices by level of detail. The constructor only fills
 * arrays, which MapGenerator does on a worker thread; CreateMesh then builds the Unity Mesh, which
 * Unity allows only on the main thread.
 */
using UnityEngine;

/// <summary>
/// A chunk's mesh built from its height map at a level of detail: every vertex at lod 0, every
/// 2*lod-th one after that.
/// </summary>
public class MeshDate
{
    Vector3[] vertices;
    int[] triangles;
    Vector2[] uvs;

    public MeshDate(float[,] heightMap, float heightMultiplier, int lod)
    {
        int size = heightMap.GetLength(0);
        float halfSize = (size - 1) / 2f;
        int increment = lod == 0 ? 1 : lod * 2;
        // With size 49 and lod 2 the step is 4, giving 48 / 4 + 1 = 13 vertices per row, 169 in
        // all, and 12 * 12 * 6 = 864 triangle indices.
        int verticesPerLine = (size - 1) / increment + 1;
        vertices = new Vector3[verticesPerLine * verticesPerLine];
        uvs = new Vector2[vertices.Length];
        triangles = new int[(verticesPerLine - 1) * (verticesPerLine - 1) * 6];

        int vertexIndex = 0;
        int triangleIndex = 0;
        for (int y = 0; y < size; y += increment)
        {
            for (int x = 0; x < size; x += increment)
            {
                vertices[vertexIndex] = new Vector3(x - halfSize, heightMap[x, y] * heightMultiplier, halfSize - y);
                uvs[vertexIndex] = new Vector2(x / (float)(size - 1), y / (float)(size - 1));
                //每个方格两个三角形，顺时针朝上
                if (x + increment < size && y + increment < size)
                {
                    // A square starts only where a full step remains to the right and below, which
                    // matches the verticesPerLine - 1 squares per side that the array was sized
                    // for.
                    triangles[triangleIndex++] = vertexIndex;
                    triangles[triangleIndex++] = vertexIndex + verticesPerLine + 1;
                    triangles[triangleIndex++] = vertexIndex + verticesPerLine;
                    triangles[triangleIndex++] = vertexIndex + verticesPerLine + 1;
                    triangles[triangleIndex++] = vertexIndex;
                    triangles[triangleIndex++] = vertexIndex + 1;
                }
                vertexIndex++;
            }
        }
    }

    public Mesh CreateMesh()
    {
        Mesh mesh = new Mesh();
        mesh.vertices = vertices;
        mesh.triangles = triangles;
        mesh.uv = uvs;
        mesh.RecalculateNormals();
        return mesh;
    }
}
