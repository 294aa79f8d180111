/*
 * Stores a mesh as plain arrays so it can be serialized. set converts Unity vectors through
 * VectorConverter, and ToMesh converts them back into a new Mesh.
 */
using UnityEngine;

[System.Serializable]
public class SMesh
{
    public float[] vertices = new float[0];
    public int[] triangles = new int[0];
    public float[] uv = new float[0];
    public float[] normals = new float[0];

    public void set(Vector3[] vertices, int[] triangles, Vector2[] uv, Vector3[] normals)
    {
        this.vertices = VectorConverter.convert(vertices);
        this.triangles = triangles;
        this.uv = VectorConverter.convert(uv);
        this.normals = VectorConverter.convert(normals);
    }

    public Mesh ToMesh()
    {
        Mesh newMesh = new Mesh
        {
            vertices = VectorConverter.reverse_Vector3Array(vertices),
            triangles = triangles,
            uv = VectorConverter.reverse_Vector2Array(uv)
        };
        // Normals are recomputed from the triangles, so the stored normals array isn't used here.
        newMesh.RecalculateNormals();
        return newMesh;
    }

    public override string ToString()
    {
        // Reports the lengths of the stored arrays.
        return $"Verts: {vertices.Length}, Triangles: {triangles.Length}, Uvs: {uv.Length}, Normals: {normals.Length}";
    }

}
