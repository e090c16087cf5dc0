/*
 * Three editable curves with default shapes, each 0 at time 0.
 */
using PRIDETIX.Common.Utility;
using UnityEngine;

/// <summary>
/// Shared curves for UI animations, over 0 to 1.
/// </summary>
public class AnimationCurves : ScriptableObjectSingleton<AnimationCurves>
{
    public AnimationCurve ease = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
    /// <summary>
    /// Slope 2 at the start and 0 at the end give a fast rise with a flat finish at 1.
    /// </summary>
    public AnimationCurve easeOut = new AnimationCurve(new Keyframe(0f, 0f, 2f, 2f), new Keyframe(1f, 1f, 0f, 0f));
    public AnimationCurve pingPong = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));
}
