/*
 * Flattens Unity vectors into plain float arrays, in x, y, z order, and rebuilds them. WorldLoader
 * stores the saved camera position this way.
 */
using UnityEngine;

public static class VectorConverter {

    public static float[] convert(Vector2 vector) {
        return new float[] { vector.x, vector.y };
    }

    public static float[] convert(Vector3 vector) {
        return new float[] { vector.x, vector.y, vector.z };
    }

    public static float[] convert(Vector2[] vectors) {
        // There are two floats per vector, so 3 vectors give 6 entries.
        float[] arr = new float[vectors.Length * 2];
        int i = 0;
        foreach (Vector2 v in vectors) {
            arr[i++] = v.x;
            arr[i++] = v.y;
        }

        return arr;
    }

    public static float[] convert(Vector3[] vectors) {
        float[] arr = new float[vectors.Length * 3];
        int i = 0;
        foreach (Vector3 v in vectors) {
            arr[i++] = v.x;
            arr[i++] = v.y;
            arr[i++] = v.z;
        }

        return arr;
    }

    public static Vector2 reverse_Vector2(float[] vector) {
        return new Vector2(vector[0], vector[1]);
    }

    /// <summary>
    /// Reads only the first three entries; a shorter array throws IndexOutOfRangeException.
    /// </summary>
    public static Vector3 reverse_Vector3(float[] vector) {
        return new Vector3(vector[0], vector[1], vector[2]);
    }


    public static Vector2[] reverse_Vector2Array(float[] vectors) {
        // Integer division drops a leftover value: 5 floats give 2 vectors, and the fifth float is
        // ignored.
        Vector2[] arr = new Vector2[vectors.Length / 2];

        for (int i = 0; i < arr.Length; i++) 
            arr[i] = new Vector2(vectors[i * 2], vectors[i * 2 + 1]);
        
        return arr;
    }

    public static Vector3[] reverse_Vector3Array(float[] vectors) {
        // The same applies to triples: 7 floats give 2 vectors.
        Vector3[] arr = new Vector3[vectors.Length / 3];

        for (int i = 0; i < arr.Length; i++) 
            arr[i] = new Vector3(vectors[i * 3], vectors[i * 3 + 1], vectors[i * 3 + 2]);
        
        return arr;
    }
}
