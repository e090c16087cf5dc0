// Stand-in for FMODUnity.StudioEventEmitter (outside code: FMOD Unity integration).
using UnityEngine;

namespace FMODUnity
{
    /// <summary>
    /// Plays its event on Play or on its PlayEvent, and stops it on Stop or on its StopEvent
    /// (start, enable, disable and destroy of the object). The instance is made once and restarted.
    /// </summary>
    public class StudioEventEmitter : MonoBehaviour
    {
        [EventRef] public string Event = "";
        public EmitterGameEvent PlayEvent = EmitterGameEvent.None;
        public EmitterGameEvent StopEvent = EmitterGameEvent.None;
        public bool AllowFadeout = true;
        public bool TriggerOnce = false;
        public ParamRef[] Params = new ParamRef[0];

        private FMOD.Studio.EventInstance _instance;
        private bool _hasTriggered;

        public FMOD.Studio.EventInstance EventInstance
        {
            get { return _instance; }
        }

        private void Start()
        {
            HandleGameEvent(EmitterGameEvent.ObjectStart);
        }

        private void OnEnable()
        {
            HandleGameEvent(EmitterGameEvent.ObjectEnable);
        }

        private void OnDisable()
        {
            HandleGameEvent(EmitterGameEvent.ObjectDisable);
        }

        private void OnDestroy()
        {
            HandleGameEvent(EmitterGameEvent.ObjectDestroy);
            Stop();
        }

        private void HandleGameEvent(EmitterGameEvent gameEvent)
        {
            if (PlayEvent == gameEvent)
            {
                Play();
            }

            if (StopEvent == gameEvent)
            {
                Stop();
            }
        }

        public void Play()
        {
            if ((TriggerOnce && _hasTriggered) || string.IsNullOrEmpty(Event))
            {
                return;
            }

            if (!_instance.isValid())
            {
                _instance = RuntimeManager.CreateInstance(Event);
            }

            // Position is set only once per Play; FMOD's emitter instead attaches the instance to
            // its object, so the sound follows the object each frame.
            _instance.set3DAttributes(RuntimeUtils.To3DAttributes(transform));
            foreach (ParamRef param in Params)
            {
                SetParameter(param.Name, param.Value);
            }

            _instance.start();
            _hasTriggered = true;
        }

        public void Stop()
        {
            if (_instance.isValid())
            {
                _instance.stop(AllowFadeout ? FMOD.Studio.STOP_MODE.ALLOWFADEOUT : FMOD.Studio.STOP_MODE.IMMEDIATE);
                _instance.release();
                _instance = default(FMOD.Studio.EventInstance);
            }
        }

        public void SetParameter(string name, float value)
        {
            if (_instance.getParameter(name, out FMOD.Studio.ParameterInstance parameter) == FMOD.RESULT.OK)
            {
                parameter.setValue(value);
            }
        }
    }
}
