/*
 * Wraps Perlin noise with a sampling scale and a percentage that serves as a weight or a
 * threshold. The mapNoises layers are combined into a height, while typed entries pair a Placeable
 * type with a threshold.
 */
using UnityEngine;

[System.Serializable]
public class NoiseData
{
    public System.Type type;
    public float percentage;
    public float scale;

    public NoiseData(float percentage, float scale)
    {
        this.percentage = percentage;
        this.scale = scale;
    }

    public NoiseData(System.Type type, float percentage, float scale)
    {
        this.type = type;
        this.percentage = percentage;
        this.scale = scale;
    }

    public float getNoise(int x, int z)
    {
        // A larger scale stretches the noise: at scale 64, x = 32 is sampled at 0.5.
        return Mathf.PerlinNoise(x / scale, z / scale);
    }

    public bool getNoiseState(int x, int z)
    {
        // True where the noise falls below the threshold, so a higher percentage covers more
        // cells.
        return getNoise(x, z) < percentage;
    }

    public static float getHeight(int x, int z)
    {
        float sum = 0;
        foreach (var noise in WorldLoader.gameData.mapNoises)
            sum += noise.getNoise(x, z) * noise.percentage;
        // Divides by the number of layers, not by the sum of weights; with three layers of weight
        // 1 this is their mean. An empty list gives 0/0, which is NaN.
        return sum / WorldLoader.gameData.mapNoises.Count;
    }
}
