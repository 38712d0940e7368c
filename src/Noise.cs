using UnityEngine;

public static class Noise
{
    /// <summary>
    /// Local scales each map by its own lowest and highest value; Global by the highest value the
    /// octaves can reach, so neighbouring chunks meet.
    /// </summary>
    public enum NormallizeMode { Local, Global };

    /// <summary>
    /// A height map of mapSize x mapSize around centre, in map units: x grows with the map's x, and
    /// z falls as the map's y grows, as the mesh lays its vertices out.
    /// </summary>
    public static float[,] GenerateNoiseMap(int mapSize, NoiseData noiseData, Vector2 centre)
    {
        float[,] noiseMap = new float[mapSize, mapSize];
        //根据种子生成每个八度的偏移
        System.Random prng = new System.Random(noiseData.seed);
        Vector2[] octaveOffsets = new Vector2[noiseData.octaves];
        float maxPossibleHeight = 0;
        float amplitude = 1;
        for (int i = 0; i < noiseData.octaves; i++)
        {
            octaveOffsets[i] = new Vector2(prng.Next(-100000, 100000) + noiseData.offset.x, prng.Next(-100000, 100000) + noiseData.offset.y);
            maxPossibleHeight += amplitude;
            amplitude *= noiseData.persistanse;
        }

        float halfSize = (mapSize - 1) / 2f;
        float minLocalHeight = float.MaxValue;
        float maxLocalHeight = float.MinValue;
        for (int y = 0; y < mapSize; y++)
        {
            for (int x = 0; x < mapSize; x++)
            {
                amplitude = 1;
                float frequency = 1;
                float noiseHeight = 0;
                for (int i = 0; i < noiseData.octaves; i++)
                {
                    float sampleX = (centre.x + x - halfSize) / noiseData.noiseScale * frequency + octaveOffsets[i].x;
                    float sampleY = (centre.y + halfSize - y) / noiseData.noiseScale * frequency + octaveOffsets[i].y;
                    noiseHeight += (Mathf.PerlinNoise(sampleX, sampleY) * 2 - 1) * amplitude;
                    amplitude *= noiseData.persistanse;
                    frequency *= noiseData.lacunarity;
                }
                minLocalHeight = Mathf.Min(minLocalHeight, noiseHeight);
                maxLocalHeight = Mathf.Max(maxLocalHeight, noiseHeight);
                noiseMap[x, y] = noiseHeight;
            }
        }

        //归一化到0到1
        for (int y = 0; y < mapSize; y++)
        {
            for (int x = 0; x < mapSize; x++)
            {
                if (noiseData.normallizeMode == NormallizeMode.Local)
                {
                    noiseMap[x, y] = Mathf.InverseLerp(minLocalHeight, maxLocalHeight, noiseMap[x, y]);
                }
                else
                {
                    noiseMap[x, y] = Mathf.Clamp01((noiseMap[x, y] + maxPossibleHeight) / (2 * maxPossibleHeight));
                }
            }
        }
        return noiseMap;
    }
}
