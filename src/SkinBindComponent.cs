/*
 * Marks a part of an Efa model whose mesh is drawn by a skinned renderer (EfaRootComponent
 * gathers these and binds them in ApplySkinBind).
 */
using UnityEngine;

public class SkinBindComponent : MonoBehaviour
{
    /// <summary>Gives the part's skinned renderer the part's mesh when it has none yet.</summary>
    public void Bind()
    {
        var skinned = GetComponent<SkinnedMeshRenderer>();
        var filter = GetComponent<MeshFilter>();
        if (skinned != null && filter != null && skinned.sharedMesh == null)
            skinned.sharedMesh = filter.sharedMesh;
    }
}
