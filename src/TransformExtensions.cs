/*
 * Recursively searches a Transform and its descendants for components of type T, depth-first, with
 * each node checked before its children.
 */
using System.Collections.Generic;
using UnityEngine;

public static class TransformExtensions
{
    public static IList<T> GetComponentsInAllChildren<T>(this Transform root) where T : MonoBehaviour
    {
        var list = new List<T>();

        var component = root.GetComponent<T>();
        
        if (component != null)
        {
            list.Add(component);
        }

        // The result lists the root first, then each child's subtree in child index order, with at
        // most one component per GameObject.
        for (int i = 0; i < root.childCount; i++)
        {
            list.AddRange(GetComponentsInAllChildren<T>(root.GetChild(i)));
        }

        return list;
    }

    public static T GetComponentInAllChildren<T>(this Transform root) where T : MonoBehaviour
    {
        var component = root.GetComponent<T>();

        if (component != null)
        {
            return component;
        }

        for (int i = 0; i < root.childCount; i++)
        {
            component = GetComponentInAllChildren<T>(root.GetChild(i));
            if (component != null)
            {
                // The search stops at the first child subtree with a match. If none matches,
                // component is still null after the last child, and null is returned.
                break;
            }
        }

        return component;
    }
}
