/*
 * Gathers references that many systems share into one asset: the event channels, prepared triggers
 * that raise them, a start position, input device data, mission marker art, consumable items and
 * UI prefabs. All are public fields that Unity serializes with the asset. Nothing here fills or
 * checks them, so a field left empty stays null for every reader.
 */
using PRIDETIX.Common.GameEvents;
using PRIDETIX.Common.Input;
using PRIDETIX.Common.Utility;
using UnityEngine;

/// <summary>
/// The one asset (Resources/GlobalReferences) that holds the game-wide event channels, the common
/// triggers that raise them, and shared prefabs.
/// </summary>
public class GlobalReferences : ScriptableObjectSingleton<GlobalReferences>
{
    /// <summary>
    /// Imported by name in the menus; the fades themselves are the fade triggers below.
    /// </summary>
    public class CameraFade { }

    #region Event channels
    /// <summary>
    /// Each channel is a GameEventData asset that components join with AddListener, as
    /// GameEventReceiver does in Awake. Raising the channel hands its info to every listener.
    /// </summary>
    public GameEventData quitToMenuEvent;
    public GameEventData changeSceneEvent;
    public GameEventData teleportPlayerToObjectEvent;
    public GameEventData teleportPlayerToPositionEvent;
    public GameEventData letterboxEvent;
    public GameEventData cellPhoneCallEvent;
    public GameEventData platformResumedEvent;
    public GameEventData progressAchievementEvent;
    public GameEventData FMODEvent;
    public GameEventData FMODEvent3D;
    public GameEventData FMODParameterEvent;
    public GameEventData playParticlesEvent;
    public GameEventData lightFlammableEvent;
    public GameEventData putOutFlammableEvent;
    public GameEventData gainItemEvent;
    public GameEventData removeItemEvent;
    public GameEventData useItemEvent;
    public GameEventData openMerchantEvent;
    public GameEventData closeMerchantEvent;
    public GameEventData openFastTravelEvent;
    public GameEventData acceptFastTravelEvent;
    public GameEventData chaseStartEvent;
    public GameEventData chaseResetEvent;
    public GameEventData decibelStartEvent;
    public GameEventData decibelCompleteEvent;
    public GameEventData decibelQuitEvent;
    public GameEventData missionGiveEvent;
    public GameEventData missionSetSelectedEvent;
    public GameEventData missionStartEvent;
    public GameEventData missionSetStepEvent;
    public GameEventData missionCompleteEvent;
    public GameEventData missionQuitEvent;
    public GameEventData missionQuitCurrentEvent;
    #endregion

    #region Triggers
    /// <summary>
    /// Fades come as to-black and from-black pairs in a normal and a fast speed, plus separate fast
    /// pairs named P1 and P2.
    /// </summary>
    public GameEventTrigger fadeToBlackTrigger;
    public GameEventTrigger fadeFromBlackTrigger;
    public GameEventTrigger fadeToBlackFastTrigger;
    public GameEventTrigger fadeFromBlackFastTrigger;
    public GameEventTrigger fadeToBlackFastP1Trigger;
    public GameEventTrigger fadeFromBlackFastP1Trigger;
    public GameEventTrigger fadeToBlackFastP2Trigger;
    public GameEventTrigger fadeFromBlackFastP2Trigger;
    /// <summary>
    /// Pausing and unpausing are separate triggers, so each needs raising on its own.
    /// </summary>
    public GameEventTrigger pauseGameTrigger;
    public GameEventTrigger unpauseGameTrigger;
    public GameEventTrigger newGameStartedTrigger;
    public GameEventTrigger passiveMissionTutorialPopupTrigger;
    public GameEventTrigger controllerDisconnectPopupTrigger;
    public GameEventTrigger genericSuspendedPopupTrigger;
    #endregion

    #region Places
    public PositionData gameStartPosition;
    #endregion

    #region Input devices
    public InputDeviceData keyboardDevice;
    public InputDeviceData xInputDevice;
    #endregion

    #region Mission markers
    /// <summary>
    /// Main, side and activity missions each have their own waypoint sprite, arrow sprite and
    /// TextMesh Pro vertex gradient, and below that their own map marker sprite.
    /// missionNotStartedSprite is the one sprite they share.
    /// </summary>
    public Sprite mainMissionWaypointSprite;
    public Sprite mainMissionArrowSprite;
    public TMPro.VertexGradient mainMissionVertexGradient;
    public Sprite sideMissionWaypointSprite;
    public Sprite sideMissionArrowSprite;
    public TMPro.VertexGradient sideMissionVertexGradient;
    public Sprite activityMissionWaypointSprite;
    public Sprite activityMissionArrowSprite;
    public TMPro.VertexGradient activityMissionVertexGradient;
    public Sprite mainMissionMapMarkerSprite;
    public Sprite sideMissionMapMarkerSprite;
    public Sprite activityMissionMapMarkerSprite;
    public Sprite missionNotStartedSprite;
    #endregion

    #region Items
    /// <summary>
    /// Health, luck and power consumables each come as a normal item and an XL item.
    /// </summary>
    public ItemData healthConsumableItem;
    public ItemData luckConsumableItem;
    public ItemData powerConsumableItem;
    public ItemData xlHealthConsumableItem;
    public ItemData xlLuckConsumableItem;
    public ItemData xlPowerConsumableItem;
    #endregion

    #region Prefabs
    /// <summary>
    /// Prefabs that code instantiates at runtime rather than places in scenes, including a second
    /// player.
    /// </summary>
    public GameObject fullScreenPromptUIPrefab;
    public GameObject fastTravelUIPrefab;
    public GameObject trailerToolsPrefab;
    public GameObject secondPlayerPrefab;
    #endregion
}
