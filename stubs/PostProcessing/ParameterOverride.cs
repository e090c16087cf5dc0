// Stand-in for UnityEngine.Rendering.PostProcessing parameter overrides (outside code: Unity Post Processing package).
using System;

namespace UnityEngine.Rendering.PostProcessing
{
    /// <summary>A setting of an effect: its value and whether the profile overrides it.</summary>
    [Serializable]
    public abstract class ParameterOverride : ICloneable
    {
        public bool overrideState;

        /// <summary>A copy, so that an instantiated effect does not share its parameters.</summary>
        public object Clone() { return MemberwiseClone(); }
    }

    [Serializable]
    public class ParameterOverride<T> : ParameterOverride
    {
        public T value;

        public ParameterOverride() : this(default(T), false) { }
        public ParameterOverride(T value, bool overrideState) { this.value = value; this.overrideState = overrideState; }
    }

    [Serializable] public sealed class FloatParameter : ParameterOverride<float> { }
    [Serializable] public sealed class IntParameter : ParameterOverride<int> { }
    [Serializable] public sealed class BoolParameter : ParameterOverride<bool> { }
    [Serializable] public sealed class ColorParameter : ParameterOverride<Color> { }
    [Serializable] public sealed class Vector2Parameter : ParameterOverride<Vector2> { }
}
