/*
 * The material of one renderer of an Efa model, as ElvoriaGameObject assigns it: the model's
 * name, the root component and the material the renderer draws with.
 */
using UnityEngine;

public class MaterialComponent : MonoBehaviour
{
    public string MaterialName;
    public EfaRootComponent EfaComponent;
    public Material Material;
}
