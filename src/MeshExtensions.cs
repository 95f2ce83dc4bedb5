/*
 * Mesh helpers of the model import: GetSubmesh copies one submesh of a mesh into a mesh of its
 * own (ElvoriaGameObject splits multi-material FBX meshes this way).
 */
using UnityEngine;

public static class MeshExtensions
{
    /// <summary>A new mesh with the source's vertex data and only the triangles of the given submesh.</summary>
    public static Mesh GetSubmesh(this Mesh mesh, int index)
    {
        var submesh = new Mesh();
        submesh.vertices = mesh.vertices;
        submesh.normals = mesh.normals;
        submesh.uv = mesh.uv;
        submesh.triangles = mesh.GetTriangles(index);
        return submesh;
    }
}
