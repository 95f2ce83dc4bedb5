// Stands in for VoxelBusters' runtime serialization asset: the [RuntimeSerializable] class
// attribute and the UIDSystem component, which gives every object in its hierarchy a unique id.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VoxelBusters.RuntimeSerialization
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    public class RuntimeSerializableAttribute : Attribute
    {
        public RuntimeSerializableAttribute(Type type, bool serializeAllPublicVariables, bool serializeAllNonPublicVariables)
        {
        }
    }

    public class UIDSystem : MonoBehaviour
    {
        private static long lastId;
        private readonly Dictionary<GameObject, long> ids = new Dictionary<GameObject, long>();

        /// <summary>Objects added to the hierarchy since the last call get an id; removed ones lose theirs.</summary>
        public void UpdateUIDs()
        {
            var seen = new HashSet<GameObject>();
            foreach (var t in GetComponentsInChildren<Transform>(true))
            {
                seen.Add(t.gameObject);
                if (!ids.ContainsKey(t.gameObject)) ids[t.gameObject] = ++lastId;
            }
            foreach (var go in new List<GameObject>(ids.Keys))
                if (!seen.Contains(go)) ids.Remove(go);
        }
    }
}
