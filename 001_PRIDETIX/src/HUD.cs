using System.Collections.Generic;
using PRIDETIX.Common.Utility;
using UnityEngine;

/// <summary>
/// One player's HUD canvas: registers itself under its player in playerHUDs once that player
/// exists, hands every child HUD_Element its parent and actor, and shows or hides as a whole.
/// </summary>
public class HUD : MonoBehaviour
{
    /// <summary>Every live player HUD by the actor it follows.</summary>
    public static Dictionary<Actor, HUD> playerHUDs = new Dictionary<Actor, HUD>();

    /// <summary>The popup that is open now (set by the popup itself; null once it is destroyed).</summary>
    public static GameObject currentPopup;

    /// <summary>Raised by each HUD once it has its actor, so global pieces can attach to it.</summary>
    public static SecureEvent<HUD> initEvent = new SecureEvent<HUD>();

    [SerializeField] private Canvas _canvas = null;
    [SerializeField] private int _playerIndex = 0;

    private readonly List<HUD_Element> _elements = new List<HUD_Element>();

    public Canvas canvas { get { return _canvas; } }
    public Actor currentActor { get; private set; }
    public HUD_Global globalHud { get; private set; }
    public bool isActive { get; private set; } = true;

    /// <summary>The camera this HUD's canvas draws for, else the main camera.</summary>
    public Camera currentCamera
    {
        get { return _canvas != null && _canvas.worldCamera != null ? _canvas.worldCamera : Camera.main; }
    }

    /// <summary>
    /// Players may spawn after the HUD, so the HUD looks for its player every frame until found,
    /// and lets go again when that player is destroyed. Its HUD_Multiplayer element keeps it to
    /// its player's part of the screen.
    /// </summary>
    private void Update()
    {
        if (currentActor == null)
        {
            if (_playerIndex < Actor_Player.players.Count && Actor_Player.players[_playerIndex] != null)
            {
                Initialize(Actor_Player.players[_playerIndex]);
            }
        }

        // Every frame, so the split follows a second player joining and leaving; a HUD without
        // its player is pushed off screen.
        HUD_Multiplayer multiplayerHud = GetComponentInChildren<HUD_Multiplayer>();
        if (multiplayerHud != null)
        {
            if (currentActor != null)
            {
                multiplayerHud.SetUIScaling(Actor_Player.players.Count, _playerIndex);
            }
            else
            {
                multiplayerHud.DisableUI();
            }
        }
    }

    /// <summary>
    /// Binds this HUD to an actor, registers it and initializes every element under it.
    /// </summary>
    public void Initialize(Actor actor)
    {
        Unregister();
        currentActor = actor;
        playerHUDs[actor] = this;

        _elements.Clear();
        _elements.AddRange(GetComponentsInChildren<HUD_Element>(true));
        foreach (HUD_Element element in _elements)
        {
            element.Initialize(this);
        }

        initEvent.Invoke(this);
    }

    public T GetElement<T>() where T : HUD_Element
    {
        foreach (HUD_Element element in _elements)
        {
            if (element is T found)
            {
                return found;
            }
        }
        return null;
    }

    public void SetGlobalHud(HUD_Global newGlobalHud)
    {
        globalHud = newGlobalHud;
    }

    /// <summary>
    /// Shows or hides the canvas. With ignoreCutscenes (full-screen menus and tools rather than a
    /// cutscene) the global HUD follows too, and each element's own SetActive is called for the
    /// pieces it keeps outside the cutscene rules.
    /// </summary>
    public void SetActive(bool active, bool ignoreCutscenes = false)
    {
        isActive = active;
        if (_canvas != null)
        {
            _canvas.enabled = active;
        }

        if (ignoreCutscenes)
        {
            if (globalHud != null)
            {
                globalHud.SetActive(active);
            }
            foreach (HUD_Element element in _elements)
            {
                if (element != null)
                {
                    element.gameObject.SendMessage("SetActive", active, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }

    private void OnDestroy()
    {
        Unregister();
    }

    private void Unregister()
    {
        if (currentActor != null && playerHUDs.TryGetValue(currentActor, out HUD registered) && registered == this)
        {
            playerHUDs.Remove(currentActor);
        }
        // A destroyed actor compares equal to null but is still the dictionary key.
        List<Actor> stale = new List<Actor>();
        foreach (KeyValuePair<Actor, HUD> pair in playerHUDs)
        {
            if (pair.Value == this || pair.Key == null)
            {
                stale.Add(pair.Key);
            }
        }
        foreach (Actor key in stale)
        {
            playerHUDs.Remove(key);
        }
    }
}
