/*
 * Shows a product object through a separate close-up camera. ShowProduct reparents the object
 * under the stage at the given local transform, saving its old parent and transform the first
 * time, and starts a coroutine that spins it around the centre of its combined renderer bounds
 * with an endless DOTween tween. ApplyProductNewSetting moves it again and restarts the spin.
 * HideProduct puts the saved transform back, stops the tween and drops the saved state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using VoxelBusters.RuntimeSerialization;

[RuntimeSerializable(typeof(MonoBehaviour), true, false)]
public class CloseUpCameraController : MonoBehaviour
{
    /// <summary>
    /// Snapshot of where the product was before the close-up, plus the spin tween started for it.
    /// </summary>
    private class ProductState
    {
        public ProductState(Transform target)
        {
            this.OldParent = target.parent;
            this.OldLocalPosition = target.localPosition;
            this.OldLocalRotation = target.localRotation;
            this.OldLocalScale = target.localScale;
        }
        
        public Transform OldParent {get; private set;}
        public Vector3 OldLocalPosition {get; private set;}
        public Quaternion OldLocalRotation {get; private set;}
        public Vector3 OldLocalScale {get; private set;}
        public Tweener Animation {get; set;}
    }
    
    public GameObject Stage;
    public Camera Camera;
    public float RotationSpeed = .8f;

    private Dictionary<EfaRootComponent, ProductState> _oldDictionary = new Dictionary<EfaRootComponent, ProductState>();

    /// <summary>
    /// The close-up camera starts hidden; ShowProduct turns it on, and HideProduct leaves it on, so
    /// callers switch it off through Enabled.
    /// </summary>
    void Start()
    {
        this.Camera.gameObject.SetActive(false);
    }
    
    public bool Enabled
    {
        get
        {
            return this.Camera.gameObject.activeSelf;
        }
        set
        {
            this.Camera.gameObject.SetActive(value);
        }
    }

    public void ShowProduct(EfaRootComponent efaRootComponent, Vector3 localPosition, Quaternion localRotation, Vector3 localScale)
    {
        if (!efaRootComponent)
        {
            return;
        }
        this.Camera.gameObject.SetActive(true);
        // State is saved only once per object, so showing an already shown object again still
        // restores its first, pre-close-up transform on hide.
        if (!_oldDictionary.ContainsKey(efaRootComponent))
        {
            _oldDictionary.Add(efaRootComponent, new ProductState(efaRootComponent.transform));
        }
        efaRootComponent.transform.parent = this.Stage.transform;
        efaRootComponent.transform.localPosition = localPosition;
        efaRootComponent.transform.localRotation = localRotation;
        efaRootComponent.transform.localScale = localScale;

        StartCoroutine(StartRotation(efaRootComponent));
    }

    public void ApplyProductNewSetting(EfaRootComponent efaRootComponent, Vector3 localPosition, Quaternion localRotation, Vector3 localScale)
    {
        efaRootComponent.transform.parent = this.Stage.transform;
        efaRootComponent.transform.localPosition = localPosition;
        efaRootComponent.transform.localRotation = localRotation;
        efaRootComponent.transform.localScale = localScale;
        // The old tween is killed and cleared so StartRotation builds a new one around the centre
        // of the moved object; without clearing it, the Animation == null check would skip the
        // restart.
        if (this._oldDictionary.TryGetValue(efaRootComponent, out ProductState value))
        {
            value.Animation.Kill();
            value.Animation = null;
        }
        StartCoroutine(StartRotation(efaRootComponent));
    }

    public void HideProduct(EfaRootComponent efaRootComponent)
    {
        if (!efaRootComponent)
        {
            Debug.LogError("Cannot hide a null object from CloseUpCameraController.");
            return;
        }
        if (!this._oldDictionary.TryGetValue(efaRootComponent, out ProductState value))
        {
            Debug.LogError("Cannot hide an object from CloseUpCameraController that is not showing.");
            return;
        }
        efaRootComponent.transform.parent = value.OldParent;
        efaRootComponent.transform.localPosition = value.OldLocalPosition;
        efaRootComponent.transform.localRotation = value.OldLocalRotation;
        efaRootComponent.transform.localScale = value.OldLocalScale;
        if (value.Animation != null)
        {
            value.Animation.Kill();
        }
        // Removing the entry also makes a StartRotation still waiting for its frame skip creating
        // a tween.
        _oldDictionary.Remove(efaRootComponent);
    }

    /// <summary>
    /// Waits one frame before measuring, so the bounds are read after the reparenting and the new
    /// local transform have been applied.
    /// </summary>
    IEnumerator StartRotation(EfaRootComponent efaRootComponent)
    {
        yield return null;
        try
        {
            // Calculate 3d bbox group for all meshRenderers, use it to derive center
            Bounds bounds = efaRootComponent.MeshRenderers[0].bounds;
            for (int i = 1; i < efaRootComponent.MeshRenderers.Length; i++)
            {
                bounds.Encapsulate(efaRootComponent.MeshRenderers[i].bounds);
            }
            Vector3 center = bounds.center;
            
            if (this._oldDictionary.TryGetValue(efaRootComponent, out ProductState value))
            {
                if (value.Animation == null)
                {
                    // The tweened value is ignored: each update rotates the object by
                    // RotationSpeed degrees around the bounds centre, so the speed follows the
                    // update rate rather than the 0 to 360 range. For example, 0.8 degrees at 60
                    // updates per second is 48 degrees per second. The linear ease with loops set
                    // to -1 keeps it running until Kill.
                    value.Animation = DOTween.To(() => 0, x =>
                        {
                            efaRootComponent.transform.RotateAround(center, Vector3.up, RotationSpeed);
                        }, 360, 10)
                        .SetEase(Ease.Linear)
                        .SetLoops(-1);
                }
            }
        }
        catch (Exception e)
        {
            // Any exception in measuring or starting the spin is logged along with a breadcrumb
            // naming the object, or noting that it is gone, instead of stopping the caller.
            if (efaRootComponent != null)
            {
                EvdaFen.Diagnostics.EvdaFenCrashReporter.StaticLogBreadCrumbs("efaRootComponent: " + efaRootComponent.name);
            }
            else
            {
                EvdaFen.Diagnostics.EvdaFenCrashReporter.StaticLogBreadCrumbs("CloseUp Camera Controller efaRootComponent is null");
            }

            Debug.LogException(e);
        }
    }
}
