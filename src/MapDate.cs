/*
 * Holds one chunk's height map and, when built, samples it every six vertices into world points,
 * with trees and flowers on two interleaved lattices. MapGenerator builds it from Noise's map, on
 * a worker thread for chunk requests.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One chunk's height map, with the world points on its surface where trees and flowers may
/// stand.
/// </summary>
public class MapDate
{
    //每隔spacing个顶点取一个点
    const int spacing = 12;

    public readonly float[,] heightMap;
    public readonly List<Vector3> treePositionMap = new List<Vector3>();
    public readonly List<Vector3> flowerPositionMap = new List<Vector3>();

    public MapDate(float[,] heightMap, Vector2 centre, TerrainData terrainData)
    {
        this.heightMap = heightMap;
        int size = heightMap.GetLength(0);
        float halfSize = (size - 1) / 2f;
        //右边和下边与相邻区块共用，留给相邻区块取点
        for (int y = 0; y < size - 1; y += spacing / 2)
        {
            // On a 49-vertex map, x and y take 0, 6, …, 42, so trees land where both are 6, 18, 30
            // or 42 and flowers where both are 0, 12, 24 or 36: 16 of each.
            for (int x = 0; x < size - 1; x += spacing / 2)
            {
                Vector3 point = new Vector3(centre.x + x - halfSize, heightMap[x, y] * terrainData.heightMultiplier, centre.y + halfSize - y) * terrainData.uniformScale;
                //树和花错开排列
                if (x % spacing == spacing / 2 && y % spacing == spacing / 2)
                {
                    treePositionMap.Add(point);
                }
                else if (x % spacing == 0 && y % spacing == 0)
                {
                    flowerPositionMap.Add(point);
                }
            }
        }
    }
}
