// The host's part, as Unity would play it: builds in code the objects that a scene of the terrain
// world holds, sends the player's move action forward to its PlayerInput and runs frames for ten
// simulated seconds, printing what the game's own code made of it each second.
using System;
using System.Collections.Generic;
using StarterAssets;
using UnityEngine;
using UnityEngine.InputSystem;

static class Program
{
    static GameObject Make(string name, params Type[] components)
    {
        GameObject go = new GameObject(name);
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    static void Main()
    {
        Host.Clear();

        // The player, with the inventory that spreads the grass around it.
        GameObject player = Make("player", typeof(PlayerInput), typeof(StarterAssetsInputs), typeof(ThirdPersonController), typeof(PlayerInventory));
        player.tag = "Player";
        player.transform.position = new Vector3(0, 30, 0);
        ThirdPersonController controller = player.GetComponent<ThirdPersonController>();
        controller.moveSpeed = 8;
        controller.CinemachineCameraTarget = new GameObject("camera target");
        PlayerInventory playerInventory = player.GetComponent<PlayerInventory>();

        // The map generator and its data.
        MapGenerator generator = Make("map generator", typeof(MapGenerator)).GetComponent<MapGenerator>();
        generator.noiseData = ScriptableObject.CreateInstance<NoiseData>();
        generator.noiseData.noiseScale = 40;
        generator.noiseData.octaves = 4;
        generator.noiseData.persistanse = 0.5f;
        generator.noiseData.lacunarity = 2;
        generator.noiseData.normallizeMode = Noise.NormallizeMode.Global;
        generator.terrainData = ScriptableObject.CreateInstance<TerrainData>();
        generator.terrainData.heightMultiplier = 15;
        generator.textureData = ScriptableObject.CreateInstance<TextureData>();
        generator.textureData.bassTextures = new Texture2D[5];
        generator.textureData.bassColors = new[] { Color.black, Color.black, Color.white, Color.white, Color.white };
        generator.textureData.bassStartHeights = new[] { 0f, 0.2f, 0.4f, 0.6f, 0.8f };
        generator.terrainMaterial = new Material(Shader.Find("Custom/Terrain"));

        // The endless terrain around the player, with its trees and flowers.
        EndlessTerrain terrain = Make("terrain", typeof(EndlessTerrain)).GetComponent<EndlessTerrain>();
        terrain.viewer = player.transform;
        terrain.mapMaterial = generator.terrainMaterial;
        terrain.lod = new[]
        {
            new EndlessTerrain.LODInfo { lod = 0, visibleDesThreshold = 60 },
            new EndlessTerrain.LODInfo { lod = 2, visibleDesThreshold = 110 },
        };
        terrain.Trees = new List<GameObject> { Host.Prefab(new GameObject("tree") { tag = "tree" }) };
        terrain.Flowers = new List<GameObject> { Host.Prefab(new GameObject("flower") { tag = "flower" }) };

        // The grass.
        GrassComputeScript grass = Make("grass", typeof(GrassComputeScript)).GetComponent<GrassComputeScript>();
        GrassSpawener spawner = Make("grass spawner", typeof(GrassSpawener)).GetComponent<GrassSpawener>();
        spawner.toolSettings = ScriptableObject.CreateInstance<SO_GrassToolSettings>();
        spawner.toolSettings.grassAmountToGenerate = 300;
        spawner.toolSettings.normalLimit = 0.4f;
        playerInventory.grassSpawner = spawner.gameObject;

        // Ten seconds of walking forward, fifty frames a second: the first frame wakes the scene,
        // then the stick is pushed forward.
        PlayerInput playerInput = player.GetComponent<PlayerInput>();
        for (int frame = 1; frame <= 500; frame++)
        {
            Host.Tick(0.02f);
            if (frame == 1)
            {
                Host.Action(playerInput, "Move", new Vector2(0, 1));
            }
            System.Threading.Thread.Sleep(2);
            if (frame % 50 != 0)
            {
                continue;
            }
            int shown = 0;
            for (int i = 0; i < terrain.transform.childCount; i++)
            {
                if (terrain.transform.GetChild(i).gameObject.activeSelf) shown++;
            }
            Console.WriteLine($"{frame / 50,2} s: chunks shown {shown}, trees {GameObject.FindGameObjectsWithTag("tree").Length}, " +
                $"flowers {GameObject.FindGameObjectsWithTag("flower").Length}, grass blades {grass.drawnGrass.Count}, player at {player.transform.position}");
        }
    }
}
