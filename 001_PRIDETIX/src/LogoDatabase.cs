/*
 * A singleton asset that lists logo sprites by system language. It returns the first entry for the
 * current system language and otherwise falls back to the first entry in the list, so the list
 * must not be empty.
 */
using System.Linq;
using PRIDETIX.Common.Utility;
using System.Collections.Generic;
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "LogoDatabase", menuName = "PRIDETIX/Singletons/Logo Database", order = 0)]
public class LogoDatabase : ScriptableObjectSingleton<LogoDatabase>
{
    [Serializable]
    public class LogoInfo
    {
        public SystemLanguage language;
        public Sprite sprite;
    }

    [SerializeField] private List<LogoInfo> _logos = default;

    public LogoInfo GetSystemLanguageLogo()
    {
        LogoInfo logo = _logos.FirstOrDefault(l => l.language == Application.systemLanguage);
        if (logo == null)
        {
            logo = _logos[0];
        }
        return logo;
    }
}
