using UnityEngine;

/// <summary>
/// The popup controller for platform popups (controller disconnected, game suspended): one for the
/// whole game, answered by the platform's own actor, so menus can ask whether one is open.
/// </summary>
public class HUD_PlatformPopupController : HUD_PopupController
{
    public static HUD_PlatformPopupController instance { get; private set; }

    [SerializeField] private HUD_GlobalPlatform _globalPlatform = null;

    protected override Actor popupActor
    {
        get { return _globalPlatform != null ? _globalPlatform.actor : null; }
    }

    protected override bool suspendsWithPlatform { get { return false; } }

    protected override void Awake()
    {
        instance = this;
        base.Awake();
    }

    protected override void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
        base.OnDestroy();
    }
}
