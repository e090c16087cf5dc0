/*
 * Serializable holder for polygon, draw call, texture memory and loaded-scene counts.
 */
using UnityEngine;
using PRIDETIX.Common.Utility;

[System.Serializable]
public class BenchMarkInfo
{
    public int polyCount;
    public int drawCalls;
    public int textureMemory;
    public int scenesLoaded;
}
