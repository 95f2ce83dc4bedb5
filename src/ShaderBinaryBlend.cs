/*
 * Declares only the nested Quality enum, R64 to R4096, and the Colorbits enum.
 */
using UnityEngine;

public class ShaderBinaryBlend : MonoBehaviour
{
    public enum Quality
    {
        R64,
        R128,
        R256,
        R512,
        R1024,
        R2048,
        R4096
    }

    public enum Colorbits
    {
        ARGB,
        RGB565,
        Default
    }
}
