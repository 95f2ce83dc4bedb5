/*
 * Exposes the most recently started instance through the static Instance, which is null before any
 * Start. On start it warms up the assigned shader variants and, when DefaultAvatarMaterial is set,
 * takes DefaultAvatarStandardShader from it.
 */
using UnityEngine;

public class ShaderCollection : MonoBehaviour
{
    public Shader DefaultAvatarStandardShader;
    public ShaderVariantCollection ShaderVariants;
    public Material DefaultAvatarMaterial;

    private static ShaderCollection _Instance;

    public static ShaderCollection Instance
    {
        get
        {
            return _Instance;
        }
    }

	// Use this for initialization
	void Start ()
	{
	    _Instance = this;
	    if (ShaderVariants != null)
	    {
            ShaderVariants.WarmUp();
	    }
	    if (DefaultAvatarMaterial != null)
	    {
	        DefaultAvatarStandardShader = DefaultAvatarMaterial.shader;
	    }
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    [ContextMenu("AddToShaderVariant")]
    public void AddToShaderVariants()
    {
    }
}
