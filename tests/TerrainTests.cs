/*
 * Builds a map generator with fixed noise, height and texture settings. It then checks the endless
 * terrain around a moving viewer, the editor preview in three draw modes, grass spread on tagged
 * ground, and the noise and mesh builders directly. Maps are 49 by 49 heights, and the checks
 * compare vertex counts, colliders, tagged trees and flowers, texture pixels and blade positions.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The endless terrain, its preview, and the grass.</summary>
public class TerrainTests : Scene
{
    /// <summary>
    /// Uses Global normalization, the mode whose chunk edges the noise test expects to match, and
    /// five color bands starting at heights 0 to 0.8.
    /// </summary>
    static MapGenerator Generator()
    {
        var generator = Add<MapGenerator>("map generator");
        var noise = ScriptableObject.CreateInstance<NoiseData>();
        (noise.noiseScale, noise.octaves, noise.persistanse, noise.lacunarity, noise.normallizeMode) = (30, 3, 0.5f, 2, Noise.NormallizeMode.Global);
        generator.noiseData = noise;
        generator.terrainData = ScriptableObject.CreateInstance<TerrainData>();
        generator.terrainData.heightMultiplier = 10;
        var texture = ScriptableObject.CreateInstance<TextureData>();
        texture.bassTextures = new Texture2D[5];
        texture.bassColors = new[] { Color.black, Color.red, Color.white, Color.black, Color.white };
        texture.bassStartHeights = new[] { 0, 0.2f, 0.4f, 0.6f, 0.8f };
        generator.textureData = texture;
        generator.terrainMaterial = new Material(Shader.Find("terrain"));
        return generator;
    }

    [Fact]
    public void EndlessTerrain_ShowsChunksByDistanceWithLodsColliderAndTrees()
    {
        var generator = Generator();
        var viewer = new GameObject("viewer").transform;
        var terrain = Add<EndlessTerrain>("terrain");
        terrain.viewer = viewer;
        // There are two LOD bands: LOD 0 within 60 and LOD 2 within 110. The shown chunks must
        // form 25 in all, with 9 at 49 by 49 vertices and 16 at 13 by 13.
        terrain.lod = new[] { new EndlessTerrain.LODInfo { lod = 0, visibleDesThreshold = 60 }, new EndlessTerrain.LODInfo { lod = 2, visibleDesThreshold = 110 } };
        terrain.Trees = new List<GameObject> { Prefab("tree") };
        terrain.Flowers = new List<GameObject> { Prefab("flower") };
        List<MeshFilter> Shown() => Enumerable.Range(0, terrain.transform.childCount).Select(i => terrain.transform.GetChild(i))
            .Where(t => t.gameObject.activeSelf).Select(t => t.GetComponent<MeshFilter>()).ToList();
        void Wait()
        {
            // Polls in 0.02 s ticks with a 2 ms sleep until 25 chunks are shown and every one has
            // a mesh. It gives up after 500 rounds, so the asserts below fail instead of hanging.
            for (int i = 0; i < 500 && (Shown().Count < 25 || Shown().Any(f => f.sharedMesh == null)); i++)
            {
                Host.Tick(0.02f);
                System.Threading.Thread.Sleep(2);
            }
        }
        Wait();
        // A heightMultiplier of 10 must give a _maxHeight of 20. The second color is red and the
        // fifth start height is 0.8.
        Assert.Equal(20f, generator.terrainMaterial.GetFloat("_maxHeight"));
        Assert.Equal(Color.red, generator.terrainMaterial.GetColor("_bassColor2"));
        Assert.Equal(0.8f, generator.terrainMaterial.GetFloat("_bassHeight5"));
        var shown = Shown();
        Assert.Equal(25, shown.Count);
        Assert.Equal(9, shown.Count(f => f.sharedMesh.vertices.Length == 49 * 49));
        Assert.Equal(16, shown.Count(f => f.sharedMesh.vertices.Length == 13 * 13));
        // Only the chunk at the origin gets a collider, and it shares the render mesh. Trees under
        // it must stand within 0.001 of one of its world-space vertices, and no two flowers may
        // share an x and z.
        var centre = shown.Single(f => f.transform.position == Vector3.zero);
        Assert.Equal(centre.sharedMesh, centre.GetComponent<MeshCollider>().sharedMesh);
        Assert.Single(shown, f => f.GetComponent<MeshCollider>().sharedMesh != null);
        var trees = GameObject.FindGameObjectsWithTag("tree");
        var flowers = GameObject.FindGameObjectsWithTag("flower").Select(f => (f.transform.position.x, f.transform.position.z)).ToList();
        Assert.NotEmpty(flowers);
        Assert.Equal(flowers.Count, flowers.Distinct().Count());
        Assert.All(trees.Where(t => t.transform.parent == centre.transform), t =>
            Assert.Contains(centre.sharedMesh.vertices, v => (centre.transform.localToWorldMatrix.MultiplyPoint3x4(v) - t.transform.position).magnitude < 1e-3f));
        Assert.Contains(trees, t => t.transform.parent == centre.transform);

        // Moving to 600 and then 2400 along x hides the old centre, and 25 chunks must still be
        // shown after each move.
        viewer.position = new Vector3(600, 0, 0);
        Run(1, 0.02f);
        Wait();
        Assert.False(centre.gameObject.activeSelf);
        Assert.Equal(25, Shown().Count);
        viewer.position = new Vector3(2400, 0, 0);
        Run(1, 0.02f);
        Wait();
        Assert.Equal(25, Shown().Count);
    }

    [Fact]
    public void DrawMapInEditor_DrawsNoiseFalloffAndMesh()
    {
        var generator = Generator();
        var display = Add<MapDisplay>("display");
        display.textureRender = display.gameObject.AddComponent<MeshRenderer>();
        display.textureRender.sharedMaterial = new Material(Shader.Find("preview"));
        display.meshFilter = Add<MeshFilter>("mesh");
        // Noise mode draws a texture on a plane scaled 49, with varying red. Falloff mode must
        // read 0 at centre pixel (24, 24) and 1 at the corner. Mesh mode gives 49 * 49 vertices on
        // a mesh scaled 2.
        generator.DrawMapInEditor();
        var noise = (Texture2D)display.textureRender.sharedMaterial.mainTexture;
        Assert.True(display.transform.localScale == new Vector3(49, 1, 49));
        Assert.True(noise.GetPixels().Max(c => c.r) > noise.GetPixels().Min(c => c.r));
        generator.drawMode = MapGenerator.DrawMode.FalloffMap;
        generator.DrawMapInEditor();
        var falloff = ((Texture2D)display.textureRender.sharedMaterial.mainTexture).GetPixels();
        Assert.Equal(0, falloff[24 * 49 + 24].r, 3);
        Assert.Equal(1, falloff[0].r, 3);
        generator.drawMode = MapGenerator.DrawMode.Mesh;
        generator.DrawMapInEditor();
        Assert.Equal(49 * 49, display.meshFilter.sharedMesh.vertices.Length);
        Assert.True(display.meshFilter.transform.localScale == Vector3.one * 2);
    }

    /// <summary>
    /// Builds a 10 by 10 quad tagged Ground, tilted so that y = slope * x. A slope of 1 is a 45
    /// degree incline, with normals from RecalculateNormals.
    /// </summary>
    static GameObject Ground(Vector3 at, float slope)
    {
        var ground = Make("ground", typeof(MeshFilter), typeof(HasGrass));
        ground.tag = "Ground";
        ground.transform.position = at;
        var mesh = new Mesh();
        mesh.vertices = new[] { new Vector3(-5, -5 * slope, -5), new Vector3(-5, -5 * slope, 5), new Vector3(5, 5 * slope, 5), new Vector3(5, 5 * slope, -5) };
        mesh.triangles = new[] { 0, 1, 2, 0, 2, 3 };
        mesh.RecalculateNormals();
        ground.GetComponent<MeshFilter>().sharedMesh = mesh;
        return ground;
    }

    [Fact]
    public void Grass_SpreadOnceOnNearFlatGroundAndFarBladesRemoved()
    {
        var compute = Add<GrassComputeScript>("compute");
        var settings = ScriptableObject.CreateInstance<SO_GrassToolSettings>();
        (settings.normalLimit, settings.AdjustedColor, settings.rangeG, settings.sizeLength) = (0.1f, new Color(0.1f, 0.5f, 0.1f), 0.2f, 2);
        var spawner = Add<GrassSpawener>("spawner");
        spawner.toolSettings = settings;
        // Flat ground near the player at the origin, a 45 degree slope at x 20, and flat ground
        // 300 along x.
        GameObject flat = Ground(new Vector3(0, 0, 10), 0), steep = Ground(new Vector3(20, 0, 0), 1), far = Ground(new Vector3(300, 0, 0), 0);
        var player = Add<PlayerInventory>("player");
        player.grassSpawner = spawner.gameObject;
        Run(3);
        // Only the flat ground gets blades: 121 of them inside its 10 by 10 area, green between
        // 0.5 and 0.7, pointing up and sized 1 by 2. The steep ground is still retagged, while the
        // far one stays Ground until the player comes nearer.
        Assert.Equal(121, compute.drawnGrass.Count);
        Assert.All(compute.drawnGrass, g =>
        {
            Assert.InRange(g.position.x, -5, 5);
            Assert.InRange(g.position.z, 5, 15);
            Assert.InRange(g.color.y, 0.5f, 0.7f);
            Assert.True(g.normal == Vector3.up && g.length == new Vector2(1, 2));
        });
        Assert.Equal("GrassGround", flat.tag);
        Assert.Equal("GrassGround", steep.tag);
        Assert.Equal("Ground", far.tag);
        // Calling GeneratePositions again on the flat ground still leaves 121 painted blades.
        // After the player moves to x 200, the list holds 121 blades around x 300 instead.
        spawner.GeneratePositions(flat);
        Assert.Equal(121, compute.SetGrassPaintedDataList.Count);
        player.transform.position = new Vector3(200, 0, 0);
        Run(3);
        Assert.Equal("GrassGround", far.tag);
        Assert.Equal(121, compute.SetGrassPaintedDataList.Count);
        Assert.All(compute.SetGrassPaintedDataList, g => Assert.InRange(g.position.x, 295, 305));
    }

    [Fact]
    public void Grass_SpreadsWithoutAComputeScript()
    {
        var spawner = Add<GrassSpawener>("spawner");
        spawner.toolSettings = ScriptableObject.CreateInstance<SO_GrassToolSettings>();
        Run(1);
        spawner.GeneratePositions(Ground(Vector3.zero, 0));
        // With no compute script, the spawner keeps the 121 blades in its own grassData.
        Assert.Equal(121, spawner.grassData.Count);
    }

    [Fact]
    public void NoiseAndMesh_ChunksMeetAndLodsThinTheVertices()
    {
        var data = ScriptableObject.CreateInstance<NoiseData>();
        (data.noiseScale, data.octaves, data.persistanse, data.lacunarity, data.normallizeMode) = (20, 3, 0.5f, 2, Noise.NormallizeMode.Global);
        // Maps offset by 48 must share their edge values: column 48 of the origin map equals
        // column 0 of the east map, and row 0 equals row 48 of the north map.
        float[,] a = Noise.GenerateNoiseMap(49, data, Vector2.zero), east = Noise.GenerateNoiseMap(49, data, new Vector2(48, 0)), north = Noise.GenerateNoiseMap(49, data, new Vector2(0, 48));
        for (int i = 0; i < 49; i++)
        {
            Assert.Equal(a[48, i], east[0, i], 5);
            Assert.Equal(a[i, 0], north[i, 48], 5);
        }
        // Local normalization must stretch the map to exactly 0 through 1.
        data.normallizeMode = Noise.NormallizeMode.Local;
        var local = Noise.GenerateNoiseMap(49, data, Vector2.zero).Cast<float>().ToList();
        Assert.Equal(0, local.Min());
        Assert.Equal(1, local.Max());
        // Each LOD must give side * side vertices and six indices per grid cell. For example, lod
        // 2 gives 13 by 13 vertices and 12 * 12 * 6 = 864 indices.
        foreach (var (lod, side) in new[] { (0, 49), (1, 25), (2, 13), (5, 5) })
        {
            Mesh mesh = new MeshDate(new float[49, 49], 10, lod).CreateMesh();
            Assert.Equal(side * side, mesh.vertices.Length);
            Assert.Equal((side - 1) * (side - 1) * 6, mesh.triangles.Length);
        }
    }
}
