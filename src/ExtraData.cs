using UnityEngine;
using VoxelBusters.RuntimeSerialization;

[RuntimeSerializable(typeof(MonoBehaviour), true, false)]
public class ExtraData : MonoBehaviour
{
    public ElvoriaGameObjectTag Tag;

    public bool IsTransparentCutout; //if material of this object is ASE shader "Transparent Cutout".

   

	/// <summary>
	/// Data-only component; these empty callbacks do no work.
	/// </summary>
	void Start () {
	
	}
	
	void Update () {
	
	}
}
