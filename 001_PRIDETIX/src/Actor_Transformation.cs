/*
 * Swaps the actor between alien forms. It destroys the loaded Transformation object, instantiates
 * a new prefab under this transform, adds that prefab's behaviours to the actor and has the actor
 * re-resolve its references. Two static dictionaries, shared by every instance, record which
 * aliens are enabled and unlocked. The lead player fills them and quitting to the menu clears
 * them. Game events and public methods change those flags and fall back to _benAlien when the
 * current form stops being usable. UpdateBehaviour checks CanTransform before the four favorite
 * hotkeys act, opens the selection wheel, and auto-transforms out of _benAlien when the player has
 * aggro.
 */
using UnityEngine.Events;
using PRIDETIX.Common.GameEvents;
using PRIDETIX.Common.Utility;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Actor_Transformation : ActorBehaviour
{
    /// <summary>
    /// Default form: loaded first, used as the fallback whenever the current alien is disabled or
    /// locked, kept in downFavorite, and never chosen by auto-transform or AssignFavorite.
    /// </summary>
    [SerializeField]
    private AlienData _benAlien;
    /// <summary>
    /// Keys for the static dictionaries come only from this list. Every indexer read, including
    /// aliensUnlocked[_benAlien] in CheckAutoAssignFavorites, throws KeyNotFoundException for an
    /// AlienData that was never added.
    /// </summary>
    [SerializeField]
    private List<AlienData> _aliens;

    /// <summary>
    /// The single-alien events below read their target from the "Alien" object of the
    /// GameEventInfo. The "All" events apply to every entry of _aliens.
    /// </summary>
    [SerializeField]
    private GameEventData _enableEvent;
    [SerializeField]
    private GameEventData _disableEvent;
    [SerializeField]
    private GameEventData _enableAllEvent;
    [SerializeField]
    private GameEventData _disableAllEvent;

    [SerializeField]
    private GameEventData _unlockEvent;
    [SerializeField]
    private GameEventData _lockEvent;
    [SerializeField]
    private GameEventData _unlockAllEvent;
    [SerializeField]
    private GameEventData _lockAllEvent;

    [SerializeField]
    private GameEventData _transformEvent;

    /// <summary>
    /// Spawned only when TransformActor gets playParticles true, and destroyed 10 seconds later.
    /// </summary>
    [SerializeField]
    private GameObject _transformParticles;

    Actor_Input _input;
    Actor_HealthAndDeath _healthAndDeath;
    Actor_Conversation _conversation;
    Actor_Interaction _interaction;
    Actor_HeavyPickUp _heavyPickUp;
    Actor_Player _player;
    Actor_FreeRunning _freeRunning;
    Actor_RailGrind _railGrind;

    /// <summary>
    /// Set by ConversationStarted when a conversation forces _benAlien. ConversationStopped
    /// restores it if the conversation asks to transform back.
    /// </summary>
    AlienData _preConversationAlien;

    /// <summary>
    /// First Actor_Transformation among the behaviours of Actor_Player.players[0], which may be
    /// this instance. It stays null when no player is registered yet.
    /// </summary>
    Actor_Transformation _player1Transformation;
    /// <summary>
    /// Reset to 0 by TransformActor and raised by Time.deltaTime up to 10. Favorite hotkeys are
    /// ignored until it passes 0.5 seconds.
    /// </summary>
    float _timeSinceTransformation;

    public Transformation currentTransformation { get; private set; }

    public TransformationEvent transformationEvent { get; private set; } = new TransformationEvent();

    public BoolEvent selectionWheelEvent { get; private set; } = new BoolEvent();
    public SecureEvent alienLockChangedEvent { get; private set; } = new SecureEvent();

    /// <summary>
    /// Static, so every player reads and writes the same flags. The lead player seeds them with
    /// Add, which throws on a duplicate key, so QuitReceived must clear them before a lead player
    /// initializes again.
    /// </summary>
    static public Dictionary<AlienData, bool> aliensEnabled { get; private set; } = new Dictionary<AlienData, bool>();
    static public Dictionary<AlienData, bool> aliensUnlocked { get; private set; } = new Dictionary<AlienData, bool>();

    /// <summary>
    /// Static so listeners hear every player's transformations. Each call carries the transforming
    /// player's input device index.
    /// </summary>
    static public SecureEvent<int, Transformation> staticTransformationEvent { get; private set; } = new SecureEvent<int, Transformation>();

    public enum FavoriteDirection
    {
        Left,
        Right,
        Up,
        Down
    }

    public AlienData leftFavorite { get; private set; }
    public AlienData rightFavorite { get; private set; }
    public AlienData upFavorite { get; private set; }
    public AlienData downFavorite { get; private set; }

    public List<AlienData> aliens { get { return _aliens; } }

    public bool selectionWheelOpen { get; private set; } = false;

    public AlienData mostRecentAlien { get; private set; }

    public bool lastUseParticles { get; private set; }

    /// <summary>
    /// Needs a loaded transformation. currentTransformation is read without a null check.
    /// </summary>
    public bool isBen
    {
        get
        {
            return currentTransformation.alienData == _benAlien ? true : false;
        }
    }

    /// <summary>
    /// Caches the sibling behaviours used by CanTransform and the conversation hooks. A missing
    /// behaviour stays null and is skipped wherever it is checked.
    /// </summary>
    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);
        _input = GetBehaviour<Actor_Input>();
        _healthAndDeath = GetBehaviour<Actor_HealthAndDeath>();
        _conversation = GetBehaviour<Actor_Conversation>();
        _interaction = GetBehaviour<Actor_Interaction>();
        _heavyPickUp = GetBehaviour<Actor_HeavyPickUp>();
        _player = GetBehaviour<Actor_Player>();
        _freeRunning = GetBehaviour<Actor_FreeRunning>();
        _railGrind = GetBehaviour<Actor_RailGrind>();

        // Scans player 1's behaviours and keeps the first match.
        if (Actor_Player.players.Count > 0)
        {
            List<ActorBehaviour> b = Actor_Player.players[0].actorBehaviours;

            for (int i = 0; i < b.Count; i++)
            {
                if (b[i] is Actor_Transformation)
                {
                    _player1Transformation = (Actor_Transformation)b[i];
                    break;
                }
            }
        }

        if (_conversation != null)
        {
            _conversation.startConversationEvent.AddListener(ConversationStarted);
            _conversation.stopConversationEvent.AddListener(ConversationStopped);
        }

        // A static handler, so clearing the shared dictionaries does not depend on this instance.
        Quitting.quitToMenuEvent.AddListener(QuitReceived);
    }

    static void QuitReceived()
    {
        aliensEnabled.Clear();
        aliensUnlocked.Clear();
    }

    /// <summary>
    /// Seeding the dictionaries comes first, because every handler registered below indexes them.
    /// The initial _benAlien form then loads without particles.
    /// </summary>
    public override void InitializeBehaviour(Actor newActor)
    {
        base.InitializeBehaviour(newActor);

        if(_player != null && _player.isLeadPlayer)
        {
            for(int i = 0; i < _aliens.Count; i++)
            {
                aliensEnabled.Add(_aliens[i], true);
                aliensUnlocked.Add(_aliens[i], true);
            }
        }

        _enableEvent.AddListener(EnableAlienReceived);
        _disableEvent.AddListener(DisableAlienReceived);

        _enableAllEvent.AddListener(EnableAllAliensReceived);
        _disableAllEvent.AddListener(DisableAllAliensReceived);

        _unlockEvent.AddListener(UnlockAlienReceived);
        _lockEvent.AddListener(LockAlienReceived);

        _unlockAllEvent.AddListener(UnlockAllAliensReceived);
        _lockAllEvent.AddListener(LockAllAliensReceived);

        _transformEvent.AddListener(TransformAlienReceived);

        // Starting from _benAlien makes the first CheckAutoTransform search _aliens for a usable
        // alien.
        mostRecentAlien = _benAlien;

        // Actors without Actor_Player load no initial form here.
        if(_player != null)
        {
            if(_player.isLeadPlayer && !ApplicationConfigData.instance.forceKevin)
            {
                TransformActor(_benAlien.transformationPrefab, false);
            }
            else
            {
                TransformActor(_benAlien.transformationPrefabKevin, false);
            }
        }

        // AssignFavorite rejects the Down slot, so downFavorite only changes through the lock and
        // auto-assign checks.
        downFavorite = _benAlien;
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        // Capped at 10 so the value stays bounded. At 60 fps it gains about 0.0167 per frame and
        // passes 0.5 after roughly 30 frames.
        _timeSinceTransformation = Mathf.MoveTowards(_timeSinceTransformation, 10f, Time.deltaTime);

        if(!selectionWheelOpen)
        {
            CheckAutoTransform();

            if (_timeSinceTransformation > 0.5f)
            {
                // The else-if chain handles one direction per frame, in the order left, right, up,
                // down. Each branch does nothing if the slot is empty, CanTransform refuses, or
                // the actor is already that alien, so the current form is not reloaded.
                if (_input.inputSystem_Character.favoriteLeft.onDown)
                {
                    if (leftFavorite != null)
                    {
                        if (CanTransform(leftFavorite))
                        {
                            if (currentTransformation.alienData != leftFavorite)
                            {
                                if (_player.isLeadPlayer && !ApplicationConfigData.instance.forceKevin)
                                {
                                    TransformActor(leftFavorite.transformationPrefab, true);
                                }
                                else
                                {
                                    TransformActor(leftFavorite.transformationPrefabKevin, true);
                                }
                            }
                        }
                    }
                }
                else if (_input.inputSystem_Character.favoriteRight.onDown)
                {
                    if (rightFavorite != null)
                    {
                        if (CanTransform(rightFavorite))
                        {
                            if (currentTransformation.alienData != rightFavorite)
                            {
                                if (_player.isLeadPlayer && !ApplicationConfigData.instance.forceKevin)
                                {
                                    TransformActor(rightFavorite.transformationPrefab, true);
                                }
                                else
                                {
                                    TransformActor(rightFavorite.transformationPrefabKevin, true);
                                }
                            }
                        }
                    }
                }
                else if (_input.inputSystem_Character.favoriteUp.onDown)
                {
                    if (upFavorite != null)
                    {
                        if (CanTransform(upFavorite))
                        {
                            if (currentTransformation.alienData != upFavorite)
                            {
                                if (_player.isLeadPlayer && !ApplicationConfigData.instance.forceKevin)
                                {
                                    TransformActor(upFavorite.transformationPrefab, true);
                                }
                                else
                                {
                                    TransformActor(upFavorite.transformationPrefabKevin, true);
                                }
                            }
                        }
                    }
                }
                else if (_input.inputSystem_Character.favoriteDown.onDown)
                {
                    if (downFavorite != null)
                    {
                        if (CanTransform(downFavorite))
                        {
                            if (currentTransformation.alienData != downFavorite)
                            {
                                if (_player.isLeadPlayer && !ApplicationConfigData.instance.forceKevin)
                                {
                                    TransformActor(downFavorite.transformationPrefab, true);
                                }
                                else
                                {
                                    TransformActor(downFavorite.transformationPrefabKevin, true);
                                }
                            }
                        }
                    }
                }
            }
        }

        // CanTransform(null) skips the enable and unlock checks, so the wheel toggles whenever
        // only actor state such as death, interaction or grinding would block. Character and menu
        // input are then blocked for five frames.
        if (_input.inputSystem_Character.openAlienSelectionWheel.onDown && CanTransform(null))
        {
            _input.DisableCharacterInputForFrames(5);
            _input.DisableMenuInputForFrames(5);
            selectionWheelOpen = !selectionWheelOpen;

            selectionWheelEvent.Invoke(selectionWheelOpen);
        }

        UpdateDebug();
    }

    /// <summary>
    /// Acts only while in _benAlien with aggro, and not during a non-tutorial conversation. If
    /// mostRecentAlien is _benAlien or no longer usable, the scan keeps the last usable alien in
    /// list order. With [_benAlien, A, B, C] where only A and C are enabled and unlocked, C is
    /// picked. If none qualifies, the final check blocks the transform.
    /// </summary>
    void CheckAutoTransform()
    {
        if (_player != null && _player.HasAggro() && isBen)
        {
            bool preventAutoTransform = false;

            if (_conversation != null && _conversation.conversing)
            {
                preventAutoTransform = true;

                // Tutorial conversations let auto-transform run even while conversing.
                if (_conversation.currentConversation.conversationType == Conversation.ConversationType.Tutorial)
                {
                    preventAutoTransform = false;
                }
            }

            if (!preventAutoTransform)
            {
                if ((mostRecentAlien == _benAlien) || (aliensEnabled[mostRecentAlien] == false) || (aliensUnlocked[mostRecentAlien] == false))
                {
                    foreach(AlienData alienData in aliens)
                    {
                        if (alienData != _benAlien && aliensEnabled[alienData] && aliensUnlocked[alienData])
                        {
                            mostRecentAlien = alienData;
                        }
                    }
                }

                if (mostRecentAlien != _benAlien && aliensEnabled[mostRecentAlien] && aliensUnlocked[mostRecentAlien])
                {
                    if (_player.isLeadPlayer && !ApplicationConfigData.instance.forceKevin)
                    {
                        TransformActor(mostRecentAlien.transformationPrefab, true);
                    }
                    else
                    {
                        TransformActor(mostRecentAlien.transformationPrefabKevin, true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns false at the first blocking condition. A null alienData skips the per-alien
    /// dictionary checks, which is how the selection wheel asks whether transforming is possible at
    /// all.
    /// </summary>
    public bool CanTransform(AlienData alienData)
    {
        if (_healthAndDeath != null)
        {
            if (_healthAndDeath.dead)
            {
                return false;
            }
        }

        if(_conversation != null)
        {
            if (_conversation.gameplayStopped)
            {
                return false;
            }
        }

        if(_interaction != null)
        {
            if (_interaction.interacting == true)
            {
                return false;
            }
        }

        if (_heavyPickUp != null)
        {
            if (_heavyPickUp.holding == true)
            {
                return false;
            }
        }

        if(_freeRunning != null)
        {
            if (_freeRunning.currentElement != null)
            {
                return false;
            }
        }

        if (alienData != null)
        {
            if(aliensEnabled[alienData] == false)
            {
                return false;
            }

            if(aliensUnlocked[alienData] == false)
            {
                return false;
            }
        }

        if(_railGrind != null)
        {
            if (_railGrind.grinding == true)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// The target yaw is read before the unload and applied through a fresh GetBehaviour lookup
    /// after the load, so the heading carries over the swap. A null prefab unloads the old form and
    /// loads nothing in its place.
    /// </summary>
    public void TransformActor(GameObject transformationPrefab, bool playParticles)
    {
        float previousYawAngle = GetBehaviour<Actor_Movement>().targetYawAngle;

        lastUseParticles = playParticles;

        _timeSinceTransformation = 0f;

        UnloadTransformation();
        
        if(transformationPrefab != null)
        {
            GameObject alienTransformation = Instantiate(transformationPrefab, transform);
            LoadTransformation(alienTransformation.GetComponent<Transformation>());

            if(playParticles == true)
            {
                // Spawned 1.475 units above the actor's position, with the actor's rotation.
                GameObject particles = Instantiate(_transformParticles, actor.transform.position + Vector3.up * 1.475f, actor.transform.rotation);

                Destroy(particles, 10f);
            }
        }

        // Every transformation, including auto and event-driven ones, closes the selection wheel.
        SelectionWheelClosed();

        GetBehaviour<Actor_Movement>().AlignInputYaw(previousYawAngle);
    }

    public void SelectionWheelClosed()
    {
        if (selectionWheelOpen)
        {
            selectionWheelOpen = false;
            selectionWheelEvent.Invoke(selectionWheelOpen);
        }
    }

    /// <summary>
    /// The behaviours are removed from the actor before they are destroyed. The actor's dictionary
    /// and references are then rebuilt so that no behaviour keeps a cached reference to the old
    /// form. Unity defers Destroy until the end of the frame, so the objects still exist during the
    /// refresh.
    /// </summary>
    void UnloadTransformation()
    {
        if (currentTransformation != null)
        {
            actor.RemoveBehaviours(currentTransformation.behaviours);

            foreach (ActorBehaviour behaviour in currentTransformation.behaviours)
            {
                Destroy(behaviour.gameObject);
            }

            Destroy(currentTransformation.gameObject);

            actor.RefreshDictionary();
            actor.AssignActorReferences();
        }
    }

    /// <summary>
    /// Listeners are invoked after the new behaviours are added but before the actor refreshes its
    /// dictionary and references. mostRecentAlien skips _benAlien, so auto-transform returns to the
    /// last real alien used.
    /// </summary>
    void LoadTransformation(Transformation newTransformation)
    {
        currentTransformation = newTransformation;

        actor.AddBehaviours(newTransformation.behaviours);

        transformationEvent.Invoke(newTransformation);

        staticTransformationEvent?.Invoke(_input.inputSystem_Character.deviceIndexPair.index, newTransformation);

        actor.RefreshDictionary();
        actor.AssignActorReferences();

        if (currentTransformation.alienData != _benAlien)
        {
            mostRecentAlien = currentTransformation.alienData;
        }
    }

    /// <summary>
    /// Transforming to _benAlien here plays no particles.
    /// </summary>
    void ConversationStarted(Conversation conversation)
    {
        if(conversation.forceTransformToBen)
        {
            _preConversationAlien = currentTransformation.alienData;
            TransformToBen();
        }
    }

    /// <summary>
    /// For example, starting as alien A, a forcing conversation switches to _benAlien, and stopping
    /// it reloads A without particles. Nothing is reloaded if the actor already matches.
    /// </summary>
    void ConversationStopped(Conversation conversation)
    {
        if(conversation.forceTransformToBen && conversation.transformBackAfter)
        {
            if (currentTransformation.alienData != _preConversationAlien)
            {
                if (_player.isLeadPlayer && !ApplicationConfigData.instance.forceKevin)
                {
                    TransformActor(_preConversationAlien.transformationPrefab, false);
                }
                else
                {
                    TransformActor(_preConversationAlien.transformationPrefabKevin, false);
                }
            }
        }
    }

    /// <summary>
    /// Does not consult CanTransform or the flags, so it is a fallback that always applies while
    /// the current form is not _benAlien.
    /// </summary>
    public void TransformToBen()
    {
        if (currentTransformation.alienData != _benAlien)
        {
            if (_player.isLeadPlayer && !ApplicationConfigData.instance.forceKevin)
            {
                TransformActor(_benAlien.transformationPrefab, false);
            }
            else
            {
                TransformActor(_benAlien.transformationPrefabKevin, false);
            }
        }
    }

    /// <summary>
    /// Assumes currentTransformation and its alienData are set whenever actor.debug is true.
    /// </summary>
    void UpdateDebug()
    {
        if (actor.debug == true)
        {
            GetBehaviour<Actor_Debug>().DisplayText("\nCurrent Alien: " + currentTransformation.alienData.alienName);
        }
    }

    /// <summary>
    /// When the alien already sits in another slot, that slot takes the target slot's previous
    /// alien, so the two swap. With left=A and right=B, AssignFavorite(B, Left) sets right=A and
    /// left=B. _benAlien and the Down slot are refused.
    /// </summary>
    public void AssignFavorite(AlienData alienData, FavoriteDirection direction)
    {
        if(alienData == _benAlien)
        {
            return;
        }

        if(direction == FavoriteDirection.Down)
        {
            return;
        }

        if (direction == FavoriteDirection.Left)
        {
            if (rightFavorite == alienData)
            {
                rightFavorite = leftFavorite;
            }

            if (upFavorite == alienData)
            {
                upFavorite = leftFavorite;
            }

            if (downFavorite == alienData)
            {
                downFavorite = leftFavorite;
            }

            leftFavorite = alienData;
        }
        else if (direction == FavoriteDirection.Right)
        {
            if (leftFavorite == alienData)
            {
                leftFavorite = rightFavorite;
            }

            if (upFavorite == alienData)
            {
                upFavorite = rightFavorite;
            }

            if (downFavorite == alienData)
            {
                downFavorite = rightFavorite;
            }

            rightFavorite = alienData;
        }

        if (direction == FavoriteDirection.Up)
        {
            if (rightFavorite == alienData)
            {
                rightFavorite = upFavorite;
            }

            if (leftFavorite == alienData)
            {
                leftFavorite = upFavorite;
            }

            if (downFavorite == alienData)
            {
                downFavorite = upFavorite;
            }

            upFavorite = alienData;
        }
    }

    /// <summary>
    /// Searches only unlocked aliens and ignores the enabled flag. With no match, FirstOrDefault
    /// yields a default pair whose Key is null, so null is returned.
    /// </summary>
    public AlienData GetAlienDataByName(string name)
    {
        return aliensUnlocked.Where(a => a.Value == true).Where(a => a.Key.alienName == name).FirstOrDefault().Key;
    }

    /// <summary>
    /// Tells wheel listeners it is closed. The selectionWheelOpen property itself is left
    /// unchanged.
    /// </summary>
    public override void TerminateBehaviour()
    {
        base.TerminateBehaviour();
        selectionWheelEvent.Invoke(false);
    }

    /// <summary>
    /// The dictionary indexer setter adds the key when it is absent, so the assignment below never
    /// throws.
    /// </summary>
    private void EnableAlienReceived(GameEventInfo gameEventInfo)
    {
        AlienData alienData = (AlienData)gameEventInfo.GetObject("Alien");

        aliensEnabled[alienData] = true;
    }

    /// <summary>
    /// Unlike locking, disabling leaves the favorite slots untouched.
    /// </summary>
    private void DisableAlienReceived(GameEventInfo gameEventInfo)
    {
        AlienData alienData = (AlienData)gameEventInfo.GetObject("Alien");

        aliensEnabled[alienData] = false;

        if (currentTransformation.alienData == alienData)
        {
            TransformToBen();
        }
    }

    void EnableAllAliensReceived(GameEventInfo gameEventInfo)
    {
        foreach (AlienData alienData in aliens)
        {
            aliensEnabled[alienData] = true;
        }
    }

    /// <summary>
    /// TransformToBen bypasses CanTransform, so the fallback happens even if _benAlien is in
    /// _aliens and was just disabled too.
    /// </summary>
    void DisableAllAliensReceived(GameEventInfo gameEventInfo)
    {
        foreach (AlienData alienData in aliens)
        {
            aliensEnabled[alienData] = false;
        }

        if (currentTransformation.alienData != _benAlien)
        {
            TransformToBen();
        }
    }

    /// <summary>
    /// Favorites that point at locked aliens are cleared first, then the empty slots are refilled.
    /// </summary>
    void UnlockAlienReceived(GameEventInfo gameEventInfo)
    {
        AlienData alienData = (AlienData)gameEventInfo.GetObject("Alien");

        aliensUnlocked[alienData] = true;
        CheckFavoritedLockStates();
        CheckAutoAssignFavorites();
    }

    private void LockAlienReceived(GameEventInfo gameEventInfo)
    {
        AlienData alienData = (AlienData)gameEventInfo.GetObject("Alien");

        aliensUnlocked[alienData] = false;

        if (currentTransformation.alienData == alienData)
        {
            TransformToBen();
        }

        CheckFavoritedLockStates();
        CheckAutoAssignFavorites();
    }

    private void UnlockAllAliensReceived(GameEventInfo gameEventInfo)
    {
        foreach (AlienData alienData in aliens)
        {
            aliensUnlocked[alienData] = true;
        }

        CheckFavoritedLockStates();
        CheckAutoAssignFavorites();
    }

    private void LockAllAliensReceived(GameEventInfo gameEventInfo)
    {
        foreach (AlienData alienData in aliens)
        {
            aliensUnlocked[alienData] = false;
        }

        if (currentTransformation.alienData != _benAlien)
        {
            TransformToBen();
        }

        CheckFavoritedLockStates();
        CheckAutoAssignFavorites();
    }

    private void TransformAlienReceived(GameEventInfo gameEventInfo)
    {
        AlienData alienData = (AlienData)gameEventInfo.GetObject("Alien");

        if (_player.isLeadPlayer && !ApplicationConfigData.instance.forceKevin)
        {
            TransformActor(alienData.transformationPrefab, true);
        }
        else
        {
            TransformActor(alienData.transformationPrefabKevin, true);
        }
    }

    /// <summary>
    /// Sets the flags without raising any event or checking favorites.
    /// </summary>
    public void EnableAllAliens()
    {
        foreach (AlienData alienData in aliens)
        {
            aliensEnabled[alienData] = true;
        }
    }

    public void UnlockAlien(AlienData alienData)
    {
        aliensUnlocked[alienData] = true;
        CheckFavoritedLockStates();
        CheckAutoAssignFavorites();
    }

    /// <summary>
    /// Runs the favorite checks once for each alien as it is unlocked.
    /// </summary>
    public void UnlockAllAliens()
    {
        foreach (AlienData alienData in aliens)
        {
            UnlockAlien(alienData);
        }
    }

    /// <summary>
    /// Unlike LockAlienReceived, this does not call CheckAutoAssignFavorites. A slot it empties
    /// stays empty until the next unlock.
    /// </summary>
    public void LockAlien(AlienData alienData)
    {
        aliensUnlocked[alienData] = false;

        if (currentTransformation.alienData == alienData)
        {
            TransformToBen();
        }

        CheckFavoritedLockStates();
    }

    /// <summary>
    /// Only the unlocked flag matters here. Disabled but unlocked aliens keep their slots.
    /// </summary>
    void CheckFavoritedLockStates()
    {
        if (leftFavorite != null && aliensUnlocked[leftFavorite] == false)
        {
            leftFavorite = null;
        }

        if (rightFavorite != null && aliensUnlocked[rightFavorite] == false)
        {
            rightFavorite = null;
        }

        if (upFavorite != null && aliensUnlocked[upFavorite] == false)
        {
            upFavorite = null;
        }

        if (downFavorite != null && aliensUnlocked[downFavorite] == false)
        {
            downFavorite = null;
        }
    }

    /// <summary>
    /// Each unlocked, unslotted non-_benAlien alien in list order fills the first empty slot in the
    /// order left, up, right. With [_benAlien, A, B, C, D] all unlocked and every slot empty, the
    /// result is down=_benAlien, left=A, up=B, right=C, and D gets no slot.
    /// </summary>
    void CheckAutoAssignFavorites()
    {
        if (aliensUnlocked[_benAlien])
        {
            downFavorite = _benAlien;
        }

        foreach (AlienData alienData in _aliens)
        {
            if (aliensUnlocked[alienData])
            {
                if (alienData != _benAlien)
                {
                    if (leftFavorite != alienData &&
                        rightFavorite != alienData &&
                        upFavorite != alienData &&
                        downFavorite != alienData)
                    {
                        if (leftFavorite == null)
                        {
                            leftFavorite = alienData;
                        }
                        else if (upFavorite == null)
                        {
                            upFavorite = alienData;
                        }
                        else if (rightFavorite == null)
                        {
                            rightFavorite = alienData;
                        }
                    }
                }
            }
        }
    }
}
