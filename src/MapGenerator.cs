/*
 * Turns chunk requests into height and mesh data off the main thread and hands them back. Each
 * request starts its own thread, which puts its result, paired with the caller's callback, on a
 * locked queue. Update empties both queues, so every callback runs on the main thread. Mesh data
 * is built from a MapDate, so a chunk's mesh request can only follow its map result. Start gives
 * the terrain material its height range and textures, and DrawMapInEditor draws one preview
 * through a MapDisplay found in the scene.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

/// <summary>
/// Builds chunk map and mesh data on worker threads and hands each result to its callback on the
/// main thread, in Update. Also draws the editor preview through MapDisplay.
/// </summary>
public class MapGenerator : MonoBehaviour
{
    public enum DrawMode { NoiseMap, Mesh, FalloffMap };
    public DrawMode drawMode;

    //区块顶点数，与EndlessTerrain的chunkSize一致
    public const int mapChunkSize = 49;

    public NoiseData noiseData;
    public TerrainData terrainData;
    public TextureData textureData;
    public Material terrainMaterial;

    Queue<MapThreadInfo<MapDate>> mapDateThreadInfoQueue = new Queue<MapThreadInfo<MapDate>>();
    Queue<MapThreadInfo<MeshDate>> meshDateThreadInfoQueue = new Queue<MapThreadInfo<MeshDate>>();

    /// <summary>
    /// The top of the height range is uniformScale * heightMultiplier, the world height that a
    /// noise value of 1 reaches: 2 * 15 = 30 with the settings Program gives.
    /// </summary>
    void Start()
    {
        //把高度范围和纹理数据传给地形材质
        textureData.UpdateMeshHeights(terrainMaterial, 0, terrainData.uniformScale * terrainData.heightMultiplier);
        textureData.ApppluToMaterial(terrainMaterial);
    }

    public void DrawMapInEditor()
    {
        MapDate mapDate = GenerateMapDate(Vector2.zero);
        MapDisplay display = FindObjectOfType<MapDisplay>();
        if (drawMode == DrawMode.NoiseMap)
        {
            display.DrawTexture(TextureGenerator.TextureFromHeightMap(mapDate.heightMap));
        }
        else if (drawMode == DrawMode.Mesh)
        {
            display.DrawMesh(new MeshDate(mapDate.heightMap, terrainData.heightMultiplier, 0));
        }
        else if (drawMode == DrawMode.FalloffMap)
        {
            display.DrawTexture(TextureGenerator.TextureFromHeightMap(FalloffGenerator.GenerateFallofMap(mapChunkSize)));
        }
    }

    public void RequestMapDate(Vector2 centre, Action<MapDate> callback)
    {
        // The worker reads noiseData and terrainData as they stand when it runs, so those settings
        // have to stay fixed while requests are pending.
        new Thread(() =>
        {
            MapDate mapDate = GenerateMapDate(centre);
            lock (mapDateThreadInfoQueue)
            {
                mapDateThreadInfoQueue.Enqueue(new MapThreadInfo<MapDate>(callback, mapDate));
            }
        }).Start();
    }

    public void RequestMehsDate(MapDate mapDate, int lod, Action<MeshDate> callback)
    {
        new Thread(() =>
        {
            MeshDate meshDate = new MeshDate(mapDate.heightMap, terrainData.heightMultiplier, lod);
            lock (meshDateThreadInfoQueue)
            {
                meshDateThreadInfoQueue.Enqueue(new MapThreadInfo<MeshDate>(callback, meshDate));
            }
        }).Start();
    }

    /// <summary>
    /// Callbacks run while the lock is held. A worker that finishes meanwhile waits at its own lock
    /// until the queue is empty, and a callback that starts a new request cannot deadlock, because
    /// the new thread only enqueues after the lock is released.
    /// </summary>
    void Update()
    {
        //主线程里回调线程的结果
        lock (mapDateThreadInfoQueue)
        {
            while (mapDateThreadInfoQueue.Count > 0)
            {
                MapThreadInfo<MapDate> threadInfo = mapDateThreadInfoQueue.Dequeue();
                threadInfo.callback(threadInfo.parameter);
            }
        }
        lock (meshDateThreadInfoQueue)
        {
            while (meshDateThreadInfoQueue.Count > 0)
            {
                MapThreadInfo<MeshDate> threadInfo = meshDateThreadInfoQueue.Dequeue();
                threadInfo.callback(threadInfo.parameter);
            }
        }
    }

    MapDate GenerateMapDate(Vector2 centre)
    {
        float[,] noiseMap = Noise.GenerateNoiseMap(mapChunkSize, noiseData, centre);
        return new MapDate(noiseMap, centre, terrainData);
    }

    /// <summary>
    /// Pairs a result with the callback that asked for it, so Update can deliver it without knowing
    /// the caller.
    /// </summary>
    struct MapThreadInfo<T>
    {
        public readonly Action<T> callback;
        public readonly T parameter;

        public MapThreadInfo(Action<T> callback, T parameter)
        {
            this.callback = callback;
            this.parameter = parameter;
        }
    }
}
