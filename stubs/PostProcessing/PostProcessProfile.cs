// Stand-in for UnityEngine.Rendering.PostProcessing.PostProcessProfile (outside code: Unity Post Processing package).
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing
{
    /// <summary>A set of effect settings, at most one of each type.</summary>
    public sealed class PostProcessProfile : ScriptableObject
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        public bool HasSettings(Type type) { return settings.Exists(s => s != null && s.GetType() == type); }

        public T GetSetting<T>() where T : PostProcessEffectSettings
        {
            foreach (PostProcessEffectSettings s in settings)
            {
                if (s is T t) return t;
            }
            return null;
        }

        public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings
        {
            outSetting = GetSetting<T>();
            return outSetting != null;
        }

        public T AddSettings<T>() where T : PostProcessEffectSettings { return (T)AddSettings(typeof(T)); }
        public PostProcessEffectSettings AddSettings(Type type)
        {
            if (HasSettings(type)) throw new InvalidOperationException("Effect already exists in the stack");
            // The package's AddSettings also hides the new effect, turns its enabled setting on
            // and marks the profile dirty; this stub only names and adds it.
            var effect = (PostProcessEffectSettings)CreateInstance(type);
            effect.name = type.Name;
            settings.Add(effect);
            return effect;
        }
    }
}
