/*
 * Serializable subclass of PlatformInfo that adds no members of its own.
 */
using UnityEngine;
using System;

namespace EvdaFen
{
    [System.Serializable]
    public class IosPlatformInfo : PlatformInfo
    {
    }
}
