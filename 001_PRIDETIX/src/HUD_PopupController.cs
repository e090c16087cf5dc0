using System;
using System.Collections.Generic;
using PRIDETIX.Common.GameEvents;
using PRIDETIX.Common.Platform;
using UnityEngine;

/// <summary>
/// Opens a popup prefab under this HUD when its event is raised, one at a time, and tells the
/// popup which actor answers it. While the platform is suspended its popup takes no answer.
/// </summary>
public class HUD_PopupController : HUD_Element
{
    [Serializable]
    public class Popup
    {
        public GameEventData popupEvent;
        public GameObject popupPrefab;
    }

    [SerializeField] private List<Popup> _popups = new List<Popup>();
    [SerializeField] private Transform _popupParent = null;

    private readonly List<(GameEventData data, UnityEngine.Events.UnityAction<GameEventInfo> listener)> _listeners =
        new List<(GameEventData, UnityEngine.Events.UnityAction<GameEventInfo>)>();
    private GameObject _currentPopup;

    /// <summary>True while a popup opened here is still on screen.</summary>
    public bool popupPresent { get { return _currentPopup != null; } }

    /// <summary>The actor whose input answers the popups.</summary>
    protected virtual Actor popupActor { get { return _currentActor; } }

    /// <summary>False for the controller whose popups report the suspension itself.</summary>
    protected virtual bool suspendsWithPlatform { get { return true; } }

    protected virtual void Awake()
    {
        foreach (Popup popup in _popups)
        {
            if (popup.popupEvent == null || popup.popupPrefab == null)
            {
                continue;
            }
            GameObject prefab = popup.popupPrefab;
            UnityEngine.Events.UnityAction<GameEventInfo> listener = info => OpenPopup(prefab);
            popup.popupEvent.AddListener(listener);
            _listeners.Add((popup.popupEvent, listener));
        }

        if (suspendsWithPlatform && Platform.suspension != null)
        {
            Platform.suspension.platformSuspendedEvent.AddListener(SuspendPopup);
            Platform.suspension.platformResumedEvent.AddListener(ResumePopup);
        }
    }

    protected virtual void OnDestroy()
    {
        foreach (var pair in _listeners)
        {
            pair.data.RemoveListener(pair.listener);
        }
        _listeners.Clear();

        if (suspendsWithPlatform && Platform.suspension != null)
        {
            Platform.suspension.platformSuspendedEvent.RemoveListener(SuspendPopup);
            Platform.suspension.platformResumedEvent.RemoveListener(ResumePopup);
        }
    }

    private void SuspendPopup()
    {
        if (popupPresent)
        {
            foreach (ISuspendable suspendable in _currentPopup.GetComponentsInChildren<ISuspendable>())
            {
                suspendable.Suspend();
            }
        }
    }

    private void ResumePopup()
    {
        if (popupPresent)
        {
            foreach (ISuspendable suspendable in _currentPopup.GetComponentsInChildren<ISuspendable>())
            {
                suspendable.Resume();
            }
        }
    }

    /// <summary>
    /// Ignored while another popup is open or when nobody could answer it.
    /// </summary>
    public void OpenPopup(GameObject popupPrefab)
    {
        if (popupPresent || popupActor == null)
        {
            return;
        }

        _currentPopup = Instantiate(popupPrefab, _popupParent != null ? _popupParent : transform);
        HUD_ChoicePopup choicePopup = _currentPopup.GetComponent<HUD_ChoicePopup>();
        if (choicePopup != null)
        {
            choicePopup.Initialize(popupActor);
        }
    }
}
