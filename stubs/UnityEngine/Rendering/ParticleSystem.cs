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
        public bool isPaused { get { return _paused; } }
        public bool isStopped { get { return !_playing && !_paused; } }
        public bool isEmitting { get { return _playing && _emission.enabled; } }
        public bool IsAlive() { return _playing || _particleCount > 0; }
        public int particleCount { get { return _particleCount; } }
        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) { p._playing = true; p._paused = false; } }
        public void Stop() { Stop(true, ParticleSystemStopBehavior.StopEmitting); }
        public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (ParticleSystem p in Systems(withChildren))
            {
                p._playing = false;
                p._paused = false;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) p._particleCount = 0;
            }
        }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) { if (p._playing) { p._playing = false; p._paused = true; } } }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) p._particleCount = 0; }
        public void Emit(int count) { _particleCount += count; }
        public void Simulate(float t) { }

        private ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren && gameObject != null ? gameObject.GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        private sealed class MainData : System.ICloneable
        {
            public float duration = 5f, startLifetime = 5f, startSpeed = 5f, startSize = 1f, simulationSpeed = 1f;
            public bool loop = true, playOnAwake = true;
            public Color startColor = Color.white;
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
            public bool enabled = true;
            public ParticleSystemShapeType shapeType = ParticleSystemShapeType.Cone;
            public float radius = 1f, angle = 25f, arc = 360f;
            public Vector3 position, rotation, scale = Vector3.one;
            public Mesh mesh;
            public object Clone() { return MemberwiseClone(); }
        }

        /// <summary>The main settings, read and written through to the system.</summary>
        public struct MainModule
        {
            private readonly ParticleSystem _ps;
            internal MainModule(ParticleSystem ps) { _ps = ps; }
            public float duration { get { return _ps._main.duration; } set { _ps._main.duration = value; } }
            public bool loop { get { return _ps._main.loop; } set { _ps._main.loop = value; } }
            public bool playOnAwake { get { return _ps._main.playOnAwake; } set { _ps._main.playOnAwake = value; } }
            public MinMaxCurve startLifetime { get { return _ps._main.startLifetime; } set { _ps._main.startLifetime = value.constant; } }
            public float startLifetimeMultiplier { get { return _ps._main.startLifetime; } set { _ps._main.startLifetime = value; } }
            public MinMaxCurve startSpeed { get { return _ps._main.startSpeed; } set { _ps._main.startSpeed = value.constant; } }
            public float startSpeedMultiplier { get { return _ps._main.startSpeed; } set { _ps._main.startSpeed = value; } }
            public MinMaxCurve startSize { get { return _ps._main.startSize; } set { _ps._main.startSize = value.constant; } }
            public float startSizeMultiplier { get { return _ps._main.startSize; } set { _ps._main.startSize = value; } }
            public MinMaxGradient startColor { get { return _ps._main.startColor; } set { _ps._main.startColor = value.color; } }
            public float simulationSpeed { get { return _ps._main.simulationSpeed; } set { _ps._main.simulationSpeed = value; } }
        }

        /// <summary>The emission settings, read and written through to the system.</summary>
        public struct EmissionModule
        {
            private readonly ParticleSystem _ps;
            internal EmissionModule(ParticleSystem ps) { _ps = ps; }
            public bool enabled { get { return _ps._emission.enabled; } set { _ps._emission.enabled = value; } }
            public MinMaxCurve rateOverTime { get { return _ps._emission.rateOverTime; } set { _ps._emission.rateOverTime = value; } }
            public float rateOverTimeMultiplier { get { return _ps._emission.rateOverTime.constant; } set { _ps._emission.rateOverTime = value; } }
            public MinMaxCurve rateOverDistance { get { return _ps._emission.rateOverDistance; } set { _ps._emission.rateOverDistance = value; } }
            public float rateOverDistanceMultiplier { get { return _ps._emission.rateOverDistance.constant; } set { _ps._emission.rateOverDistance = value; } }
        }

        /// <summary>The emitter shape settings, read and written through to the system.</summary>
        public struct ShapeModule
        {
            private readonly ParticleSystem _ps;
            internal ShapeModule(ParticleSystem ps) { _ps = ps; }
            public bool enabled { get { return _ps._shape.enabled; } set { _ps._shape.enabled = value; } }
            public ParticleSystemShapeType shapeType { get { return _ps._shape.shapeType; } set { _ps._shape.shapeType = value; } }
            public float radius { get { return _ps._shape.radius; } set { _ps._shape.radius = value; } }
            public float angle { get { return _ps._shape.angle; } set { _ps._shape.angle = value; } }
            public float arc { get { return _ps._shape.arc; } set { _ps._shape.arc = value; } }
            public Vector3 position { get { return _ps._shape.position; } set { _ps._shape.position = value; } }
            public Vector3 rotation { get { return _ps._shape.rotation; } set { _ps._shape.rotation = value; } }
            public Vector3 scale { get { return _ps._shape.scale; } set { _ps._shape.scale = value; } }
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
            public MinMaxCurve(float min, float max) { constant = max; constantMin = min; constantMax = max; curve = null; curveMultiplier = 1f; }
            public MinMaxCurve(float multiplier, AnimationCurve curve) { constant = multiplier; constantMin = 0f; constantMax = multiplier; this.curve = curve; curveMultiplier = multiplier; }

            public float Evaluate(float time) { return curve != null ? curve.Evaluate(time) * curveMultiplier : constant; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        /// <summary>A colour given as a constant or a gradient.</summary>
        public struct MinMaxGradient
        {
            public Color color;
            public Gradient gradient;

            public MinMaxGradient(Color color) { this.color = color; gradient = null; }
            public MinMaxGradient(Gradient gradient) { color = gradient.Evaluate(0f); this.gradient = gradient; }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
            public static implicit operator MinMaxGradient(Gradient gradient) { return new MinMaxGradient(gradient); }
        }
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
    public enum ParticleSystemShapeType { Sphere = 0, Hemisphere = 2, Cone = 4, Box = 5, Mesh = 6, Circle = 10, Edge = 12 }
}
