/*
 * Stores legacy Transform animation as serializable keyframe arrays and rebuilds a playable legacy
 * clip from them. AddCurve copies the keys of an AnimationCurve into a ClipKeyFrame array filed
 * under a property name. ToAnimation turns each array back into a curve, binds it to RelativePath
 * on the Transform type, and adds the clip to an Animation component, creating the component if
 * absent. CopyFrom merges another instance's path, name and frames into this one.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VoxelBusters.RuntimeSerialization;

[RuntimeSerializable(null, true, false)]
public struct ClipKeyFrame
{
    public float time;
    public float value;
    public float inTangent;
    public float outTangent;
    public int tangentMode;

    public ClipKeyFrame(float time, float value)
    {
        this.time = time;
        this.value = value;
        this.inTangent = 0f;
        this.outTangent = 0f;
        this.tangentMode = 0;
    }
    public ClipKeyFrame(float time, float value, float inTangent, float outTangent)
    {
        this.time = time;
        this.value = value;
        this.inTangent = inTangent;
        this.outTangent = outTangent;
        this.tangentMode = 0;
    }
}

[RuntimeSerializable(typeof(MonoBehaviour), true, false)]
public class AnimationData : MonoBehaviour
{
    public string pathName;
    public string AnimationName;
    public Dictionary<string, ClipKeyFrame[]> FrameList = new Dictionary<string, ClipKeyFrame[]>();

    public string RelativePath
    {
        set { pathName = value; }
        get
        {
            // The part up to and including the first slash is put in front of the whole path, so
            // "A/B" becomes "A/A/B". A null pathName throws here.
            if (pathName.IndexOf('/') > -1)
                return pathName.Substring(0, pathName.IndexOf('/') + 1) + pathName;
            else
                return pathName;
        }
    }

    public void AddCurve(string name, AnimationCurve curve)
    {
        // Dictionary.Add throws if the name is already present, and tangentMode is left at 0.
        FrameList.Add(name, curve.keys.Select(x => new ClipKeyFrame(x.time, x.value, x.inTangent, x.outTangent)).ToArray());

    }


    public Animation ToAnimation()
    {

        Animation animation = GetComponent<Animation>();
        if (animation == null)
        {
            animation = gameObject.AddComponent<Animation>();
        }


        AnimationClip clip = new AnimationClip();
        clip.name = AnimationName;
        clip.wrapMode = WrapMode.ClampForever;
        clip.frameRate = 30f;
        // Unity accepts SetCurve at runtime only on legacy clips, and the Animation component
        // plays only legacy clips.
        clip.legacy = true;

        foreach (var frame in FrameList)
        {
            var curve = new AnimationCurve(
                                    frame.Value.Select(x => new Keyframe(x.time, x.value, x.inTangent, x.outTangent)).ToArray());


            // The key names the animated Transform property.
            clip.SetCurve(RelativePath, typeof(Transform), frame.Key, curve);
        }

        animation.AddClip(clip, AnimationName);
        animation.clip = clip;
        animation.playAutomatically = false;

        return animation;
    }

    public void CopyFrom(AnimationData source)
    {
        this.pathName = source.pathName;
        this.AnimationName = source.AnimationName;
        foreach (var item in source.FrameList)
        {
            // The arrays themselves are shared with the source, not copied, and a key this
            // instance already has makes Add throw.
            FrameList.Add(item.Key, item.Value);
        }
    }

}
