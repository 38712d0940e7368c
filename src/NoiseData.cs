/*
 * Noise settings asset: scale, octaves, lacunarity, seed, offset, a normalize mode, and
 * persistence limited to 0..1 in the inspector.
 */
using UnityEngine;
//柏林噪声的参数，控制噪声平滑度
[CreateAssetMenu()]
public class NoiseData : UpdatableData
{

    public Noise.NormallizeMode normallizeMode;

    public float noiseScale;

    public int octaves;
    [Range(0, 1)]
    public float persistanse;
    public float lacunarity;

    public int seed;

    public Vector2 offset;

}
