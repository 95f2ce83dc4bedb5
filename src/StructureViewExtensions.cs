/*
 * Extension helpers for structure objects. They find child colliders by exact GameObject name,
 * then enable them, relayer them, wire gesture forwarding, or push their bounds into the active A*
 * pathfinding graph. The single-collider graph methods flush immediately by default, while the
 * collection overloads queue one update per collider and flush once at the end.
 */
using Pathfinding;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class StructureViewExtensions
{
    /// <summary>
    /// Adds a trigger box centred on the object's local origin, so the object receives touch events
    /// without physical collisions.
    /// </summary>
    public static BoxCollider CreateFingerCollider(this GameObject gameObject, Vector3 size)
    {
        BoxCollider col = gameObject.AddComponent<BoxCollider>();
        col.center = new Vector3(0, 0, 0);
        col.size = size;
        col.isTrigger = true;
        return col;
    }

    public static void AddGestureForwardEvents(this IEnumerable<Collider> fromList, GameObject to, bool canTap, bool canDrag, bool canLongPress, bool canHoldPress)
    {
        foreach (Collider collider in fromList)
            collider.AddGestureForwardEvents(to, canTap, canDrag, canLongPress, canHoldPress);
    }

    public static void AddGestureForwardEvents(this Component addTo, GameObject to, bool canTap, bool canDrag, bool canLongPress, bool canHoldPress)
    {
        // Reuses any existing GestureForwardEvents, so calling this again overwrites the target
        // and flags instead of stacking components.
        GestureForwardEvents forward = addTo.gameObject.GetComponent<GestureForwardEvents>();
        if (!forward)
            forward = addTo.gameObject.AddComponent<GestureForwardEvents>();

        forward.target = to;
        forward.onFingerTap = canTap;
        forward.onFingerDrag = canDrag;
        forward.onFingerLongPress = canLongPress;
        forward.onFingerHoldPress = canHoldPress;
    }

    public static void SetEnabled(this IEnumerable<Collider> colliders, bool enabled)
    {
        foreach (Collider collider in colliders)
            collider.SetEnabled(enabled);
    }

    public static void SetEnabled(this Collider collider, bool enabled)
    {
        collider.enabled = enabled;
    }

    public static void SetLayer(this IEnumerable<Collider> colliders, int layer)
    {
        foreach (Collider collider in colliders)
            collider.SetLayer(layer);
    }

    public static void SetLayer(this Collider collider, int layer)
    {
        collider.gameObject.layer = layer;
    }

    public static IEnumerable<Collider> GetPathFindingColliders(this GameObject gameObject)
    {
        return gameObject.GetComponentsByName<Collider>("Collider");
    }

    public static IEnumerable<Collider> GetPathFindingColliders(this Transform transform)
    {
        return transform.GetComponentsByName<Collider>("Collider");
    }

    public static IEnumerable<Collider> GetTouchColliders(this GameObject gameObject)
    {
        return gameObject.GetComponentsByName<Collider>("Touch");
    }

    public static IEnumerable<Collider> GetTouchColliders(this Transform transform)
    {
        return transform.GetComponentsByName<Collider>("Touch");
    }

    public static IEnumerable<Collider> GetPhysicalObjectColliders(this GameObject gameObject)
    {
        return gameObject.GetComponentsByName<Collider>("PhysicalObject");
    }

    public static IEnumerable<Collider> GetPhysicalObjectColliders(this Transform transform)
    {
        return transform.GetComponentsByName<Collider>("PhysicalObject");
    }

    public static IEnumerable<Collider> GetPodiumColliders(this GameObject gameObject)
    {
        return gameObject.GetComponentsByName<Collider>("Podium");
    }

    public static IEnumerable<Collider> GetPodiumColliders(this Transform transform)
    {
        return transform.GetComponentsByName<Collider>("Podium");
    }

    public static IEnumerable<MeshRenderer> GetNonBlobRenderers(this GameObject gameObject)
    {
        // GetComponentsInChildren includes the object itself and skips inactive children. The
        // array is captured at call time, while the "Blob" name filter runs lazily each time the
        // result is enumerated.
        return gameObject.GetComponentsInChildren(typeof(MeshRenderer)).Where(x => x.name != "Blob").Cast<MeshRenderer>();
    }

    public static IEnumerable<MeshRenderer> GetNonBlobRenderers(this Transform transform)
    {
        return transform.GetComponentsInChildren(typeof(MeshRenderer)).Where(x => x.name != "Blob").Cast<MeshRenderer>();
    }

    public static IEnumerable<T> GetComponentsByName<T>(this GameObject gameObject, string name) where T : Component
    {
        // The match is exact and case-sensitive, and the root object is included when its own name
        // matches.
        return gameObject.GetComponentsInChildren(typeof(T)).Where(x => x.name == name).Cast<T>();
    }

    public static IEnumerable<T> GetComponentsByName<T>(this Transform transform, string name) where T : Component
    {
        return transform.GetComponentsInChildren(typeof(T)).Where(x => x.name == name).Cast<T>();
    }

    public static void SetWalkability(this IEnumerable<Collider> colliders, bool isWalkable)
    {
        // Each collider queues its update without flushing, and a single flush follows. Three
        // colliders give three UpdateGraphs calls and one FlushGraphUpdates, while an empty
        // sequence gives no flush at all.
        bool hasCollider = false;
        foreach (Collider collider in colliders)
        {
            collider.SetWalkability(isWalkable, false);
            hasCollider = true;
        }

        if (hasCollider && AstarPath.active)
            AstarPath.active.FlushGraphUpdates();
    }

    public static void SetWalkability(this Collider collider, bool isWalkable, bool flush = true)
    {
        // Without an active AstarPath instance, the call returns without doing anything.
        if (!AstarPath.active)
            return;

        var guo = new GraphUpdateObject();
        // Uses the collider's world-space bounding box. With updatePhysics false, nodes inside are
        // forced to the requested walkability and geometry is not rechecked.
        guo.bounds = collider.bounds;
        guo.updatePhysics = false;
        guo.resetPenaltyOnPhysics = false;
        guo.modifyWalkability = true;
        guo.setWalkability = isWalkable;

        AstarPath.active.UpdateGraphs(guo);
        if (flush)
            AstarPath.active.FlushGraphUpdates();
    }

    public static void UpdateGraph(this IEnumerable<Collider> colliders)
    {
        bool hasCollider = false;
        foreach (Collider collider in colliders)
        {
            collider.UpdateGraph(false);
            hasCollider = true;
        }

        if (hasCollider && AstarPath.active)
            AstarPath.active.FlushGraphUpdates();
    }

    public static void UpdateGraph(this Collider collider, bool flush = true)
    {
        if (!AstarPath.active)
            return;

        var guo = new GraphUpdateObject();
        guo.bounds = collider.bounds;
        // Expand adds 2 to the total size, 1 unit on each side, so bounds of size (4, 1, 4) become
        // (6, 3, 6). Physics checks are then rerun over that area, and walkability is left to
        // those checks.
        guo.bounds.Expand(2f);
        guo.updatePhysics = true;
        guo.resetPenaltyOnPhysics = false;
        guo.modifyWalkability = false;

        AstarPath.active.UpdateGraphs(guo);
        if (flush)
            AstarPath.active.FlushGraphUpdates();
    }
}
