/*
 * Root component of an imported Efa model (ElvoriaGameObject adds it to a wrapped model's root).
 * It keeps the model's textures and materials and caches its renderers, mesh filters and rig
 * components; ApplySkinBind binds each skin-bound part's mesh to its skinned renderer.
 */
using System.Collections.Generic;
using UnityEngine;

public class EfaRootComponent : MonoBehaviour
{
    /// <summary>Whether the component cleans the model's assets up itself when destroyed.</summary>
    public bool CleanUpOnDestroy = true;

    public List<Texture2D> Textures = new List<Texture2D>();
    public List<Material> Materials = new List<Material>();

    public SkinBindComponent[] SkinBindComponents = new SkinBindComponent[0];
    public MorphComponent[] MorphComponents = new MorphComponent[0];
    public MaterialComponent[] MaterialComponents = new MaterialComponent[0];
    public MeshFilter[] MeshFilters = new MeshFilter[0];
    public MeshRenderer[] MeshRenderers = new MeshRenderer[0];
    public SkinnedMeshRenderer[] SkinnedMeshRenderers = new SkinnedMeshRenderer[0];

    public void ApplySkinBind()
    {
        foreach (var skinBind in SkinBindComponents)
        {
            if (skinBind != null)
                skinBind.Bind();
        }
    }
}
