// Stand-in for UnityEngine.ParticleSystem and its modules (outside code: Unity engine). No simulation:
// it keeps whether it plays, the particles emitted since the last Clear, and what the modules set.

namespace UnityEngine
{
    /// <summary>A particle emitter.</summary>
    public class ParticleSystem : Component
    {
        private bool _playing;
        private bool _paused;
        private int _particleCount;
        private MainData _main = new MainData();
        private EmissionData _emission = new EmissionData();
        private ShapeData _shape = new ShapeData();

        public bool isPlaying { get { return _playing; } }
        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }

        public void Play() { Play(true); }
        /// <summary>
        /// Only the playing flags are set, on this system and, with children, on those below it;
        /// unlike Unity, nothing is emitted and the particle count does not change.
        /// </summary>
        public void Play(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) { p._playing = true; p._paused = false; } }
        public void Stop() { Stop(true, ParticleSystemStopBehavior.StopEmitting); }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (ParticleSystem p in Systems(withChildren))
            {
                p._playing = false;
                p._paused = false;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) p._particleCount = 0;
            }
        }

        private ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren && gameObject != null ? gameObject.GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        private sealed class MainData : System.ICloneable
        {
            public float duration = 5f, startLifetime = 5f, startSpeed = 5f, startSize = 1f, simulationSpeed = 1f;
            public object Clone() { return MemberwiseClone(); }
        }
        private sealed class EmissionData : System.ICloneable
        {
            public bool enabled = true;
            public MinMaxCurve rateOverTime = 10f, rateOverDistance = 0f;
            public object Clone() { return MemberwiseClone(); }
        }
        private sealed class ShapeData : System.ICloneable
        {
            public float radius = 1f, angle = 25f, arc = 360f;
            public Mesh mesh;
            public object Clone() { return MemberwiseClone(); }
        }

        /// <summary>The main settings, read and written through to the system.</summary>
        public struct MainModule
        {
            private readonly ParticleSystem _ps;
            internal MainModule(ParticleSystem ps) { _ps = ps; }
            public float startLifetimeMultiplier { get { return _ps._main.startLifetime; } set { _ps._main.startLifetime = value; } }
        }

        /// <summary>The emission settings, read and written through to the system.</summary>
        public struct EmissionModule
        {
            private readonly ParticleSystem _ps;
            internal EmissionModule(ParticleSystem ps) { _ps = ps; }
            public bool enabled { get { return _ps._emission.enabled; } set { _ps._emission.enabled = value; } }
            public MinMaxCurve rateOverTime { get { return _ps._emission.rateOverTime; } set { _ps._emission.rateOverTime = value; } }
            /// <summary>
            /// The getter reads just the constant, and the setter replaces the whole curve with a
            /// constant one; in Unity the multiplier scales a curve-mode value instead of replacing
            /// it.
            /// </summary>
            public float rateOverTimeMultiplier { get { return _ps._emission.rateOverTime.constant; } set { _ps._emission.rateOverTime = value; } }
        }

        /// <summary>The emitter shape settings, read and written through to the system.</summary>
        public struct ShapeModule
        {
            private readonly ParticleSystem _ps;
            internal ShapeModule(ParticleSystem ps) { _ps = ps; }
            public float radius { get { return _ps._shape.radius; } set { _ps._shape.radius = value; } }
            public Mesh mesh { get { return _ps._shape.mesh; } set { _ps._shape.mesh = value; } }
        }

        /// <summary>A value given as a constant, a curve or a range between two constants.</summary>
        public struct MinMaxCurve
        {
            public float constant;
            public float constantMin;
            public float constantMax;
            public AnimationCurve curve;
            public float curveMultiplier;

            public MinMaxCurve(float constant) { this.constant = constant; constantMin = constant; constantMax = constant; curve = null; curveMultiplier = 1f; }

            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        /// <summary>A colour given as a constant or a gradient.</summary>
        public struct MinMaxGradient
        {
        }
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
    public enum ParticleSystemShapeType { Sphere = 0, Hemisphere = 2, Cone = 4, Box = 5, Mesh = 6, Circle = 10, Edge = 12 }
}
