/*
 * Handles a player who dies while not every player is dead: the player becomes downed instead of
 * being reset. From there they get up through a nearby ally's revive interactable, get up on their
 * own when no enemies are present, or, in multiplayer with a distant ally, press interact after
 * three seconds to reappear beside that ally. The behaviour also keeps a last safe position, saved
 * after a second on safe ground out of aggro. When the all-players reset event fires, it fades to
 * black, teleports there and revives. UpdateBehaviour runs its checks in a fixed order because the
 * revive and reset checks read the ally data found just before them.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

using PRIDETIX.Common.Utility;
using PRIDETIX.Texto;

public class Actor_DeathReset : ActorBehaviour
{
    [SerializeField]
    private GameObject _reviveInteractable;

    [SerializeField]
    private TextoData _retryTexto;

    //References.
    private Actor_Player _player;

    private Actor_Teleport _teleport;

    private Actor_HealthAndDeath _healthAndDeath;

    private Actor_SafeGroundDetection _safeGroundDetection;

    private Actor_Input _input;

    private Actor_Movement _movement;


    //Position to teleport back to.
    private Vector3 _lastSafePosition;

    /// <summary>
    /// Set true two frames after a death, but only when not every player is dead. GetUp and any
    /// revive event clear it.
    /// </summary>
    public bool downed
    {
        get;
        private set;
    }

    /// <summary>
    /// Seconds spent downed, capped at 100 and set back to zero whenever not downed. The personal
    /// reset compares it with 3.
    /// </summary>
    private float _timeSinceDowned;

    //HUD.
    private bool _resetControlsPresent;

    /// <summary>
    /// Stays null until HUD.playerHUDs has an entry for this actor. While it is null, the reset
    /// prompt is not shown.
    /// </summary>
    private HUD_ExtraControls _extraControls;


    private HUD _hud;


    //Ally.
    private Actor _ally;

    //Distance of 50.
    private bool _allyIsClose;


    //Shared player reset.
    private float _timeSinceUnsafe;

    /// <summary>
    /// Non-null while the all-players reset coroutine runs, so repeated reset events during the
    /// fade start no second routine.
    /// </summary>
    private IEnumerator _resetPlayersRoutine;

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);

        _player = GetBehaviour<Actor_Player>();
        _teleport = GetBehaviour<Actor_Teleport>();
        _healthAndDeath = GetBehaviour<Actor_HealthAndDeath>();
        _safeGroundDetection = GetBehaviour<Actor_SafeGroundDetection>();
        _input = GetBehaviour<Actor_Input>();
        _movement = GetBehaviour<Actor_Movement>();

        if (_healthAndDeath != null)
        {
            // These listeners are added only when a health behaviour exists. The all-players reset
            // listener below is added in every case.
            _healthAndDeath.dieEvent.AddListener(DieReceived);
            _healthAndDeath.reviveEvent.AddListener(ReviveReceived);
        }

        Death.allPlayersResetEvent.AddListener(AllPlayersResetReceived);
    }


    public override void InitializeBehaviour(Actor newActor)
    {
        base.InitializeBehaviour(newActor);

        //Initial position.
        _lastSafePosition = ScriptableObjectSingleton<GlobalReferences>.instance.gameStartPosition.position;
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        //Get HUD elements if they haven't been set.
        if (_hud == null)
        {
            // Retried every frame until a HUD entry for this actor exists.
            GatherHUDElements();
        }

        //Keep track of downed time.
        if (downed)
        {
            // MoveTowards adds deltaTime up to a ceiling of 100, so a long downed time stops
            // growing there.
            _timeSinceDowned = Mathf.MoveTowards(_timeSinceDowned, 100f, Time.deltaTime);
        }
        else
        {
            _timeSinceDowned = 0f;
        }


        //Increment timers, etc.
        UpdateSafePositionCache();

        // Has to run before the revive and reset checks, which read _allyIsClose and _ally set
        // here.
        CheckIfAllyIsClose();

        CheckForReviveFriend();

        CheckForPersonalReset();

        CheckAutoRevive();
    }

    private void GatherHUDElements()
    {
        //Get references to HUD elements.
        if (HUD.playerHUDs.ContainsKey(actor))
        {
            _hud = HUD.playerHUDs[actor];

            if (_hud != null)
            {
                _extraControls = _hud.GetElement<HUD_ExtraControls>();
            }
        }
    }

    private void UpdateSafePositionCache()
    {
        //We add time to the timer if the player has no aggro. Allows the player to move around a bit for rolling movesets.
        if (_player != null && _healthAndDeath != null)
        {
            if (!_healthAndDeath.dead && !downed && !_player.HasAggro())
            {
                // Capped at 10. Death, being downed or having aggro sets it back to zero, so the
                // save below needs one unbroken second out of danger.
                _timeSinceUnsafe = Mathf.MoveTowards(_timeSinceUnsafe, 10f, Time.deltaTime);
            }
            else
            {
                _timeSinceUnsafe = 0f;
            }
        }


        //Save their position.
        if (_safeGroundDetection != null && _safeGroundDetection.onSafeGround)
        {
            //Position updated if out of aggro for 1 second.
            if (_timeSinceUnsafe >= 1f)
            {
                // For example, with no aggro on safe ground the position is first saved after 1.0
                // s. It is then saved every frame until aggro, death or downing resets the timer.
                _lastSafePosition = actor.transform.position;
            }
        }
    }

    private void CheckIfAllyIsClose()
    {
        // Cleared first so that, with no other player, both stay empty. _ally ends as the last
        // non-self player checked, and the loop stops at the first one within 50 units.
        _allyIsClose = false;
        _ally = null;

        //Find ally.
        foreach (Actor otherActor in Actor_Player.players)
        {
            if (otherActor != actor)
            {
                _ally = otherActor;

                float distance = Vector3.Distance(actor.transform.position, otherActor.transform.position);
                if (distance < 50f)
                {
                    _allyIsClose = true;

                    break;
                }
            }
        }
    }

    private void CheckForReviveFriend()
    {
        // Switched every frame: shown only while downed, with an ally within 50 units, and with
        // players unable to attack each other.
        if (downed && _allyIsClose && !Multiplayer.canAttackEachOther)
        {
            _reviveInteractable.SetActive(true);
        }
        else
        {
            _reviveInteractable.SetActive(false);
        }
    }

    private void CheckForPersonalReset()
    {
        if (Multiplayer.multiplayer)
        {
            if (downed && !_allyIsClose && !Multiplayer.canAttackEachOther)
            {
                if (_timeSinceDowned > 3f)
                {
                    // The prompt is added once, guarded by _resetControlsPresent, and cleared in
                    // the branches below when the condition stops holding.
                    if (_extraControls != null && _resetControlsPresent == false)
                    {
                        _resetControlsPresent = true;

                        //Present the window.
                        _extraControls.AddControl(_input.inputSystem_Character.deviceIndexPair.inputDeviceData.GetDeviceButtonIcon("Character.Interact"), _retryTexto);
                    }

                    //Resets the player and makes them get up.
                    if (_input.inputSystem_Character.interact.onDown)
                    {
                        GetUp();

                        // Places the player one unit above and one unit to the right of the ally,
                        // facing the ally's yaw, with no teleport event or delay.
                        _teleport.Teleport(_ally.transform.position + Vector3.up + _ally.transform.right, _ally.transform.eulerAngles.y, useEvent: false, useDelay: false);
                    }
                }
            }
            else
            {
                if (_extraControls != null && _resetControlsPresent == true)
                {
                    _resetControlsPresent = false;

                    //Remove the window.
                    _extraControls.ClearControls();
                }
            }
        }
        else
        {
            // Outside multiplayer, a prompt still on screen is removed.
            if (_resetControlsPresent == true)
            {
                _resetControlsPresent = false;

                //Remove the window.
                _extraControls.ClearControls();
            }
        }
    }

    private void CheckAutoRevive()
    {
        // With no enemies present, a downed player gets up on the next update without waiting.
        if (downed && !Actor_Enemy.enemiesArePresent && !Multiplayer.canAttackEachOther)
        {
            GetUp();
        }
    }

    public void GetUp()
    {
        downed = false;

        // Revive receives 0.333 here, while the all-players reset calls it with no argument.
        _healthAndDeath.Revive(0.333f);
    }

    public void SetLastSafePos(Vector3 pos)
    {
        _lastSafePosition = pos;
    }


    private void DieReceived(DamageInfo damageInfo)
    {
        // The downed decision is deferred so that Death.allPlayersDead can reflect the other
        // players first.
        base.StartCoroutine(DieRoutine());
    }

    private IEnumerator DieRoutine()
    {
        //Wait a frame to get the killzone/death tile/etc.
        yield return 0f;

        //Wait 1 frame for other actors to determine.
        yield return 0f;

        // When every player is dead, downed stays false.
        if (!Death.allPlayersDead)
        {
            downed = true;
        }
    }

    private void ReviveReceived()
    {
        downed = false;

        if (_extraControls != null && _resetControlsPresent == true)
        {
            _resetControlsPresent = false;

            //Remove the window.
            _extraControls.ClearControls();
        }
    }

    //Teleports all players to the last safe position if both players are dead.
    private void AllPlayersResetReceived()
    {
        //If we don't have a reset routine already, start one.
        if (_resetPlayersRoutine == null)
        {
            _resetPlayersRoutine = AllPlayersResetRoutine();
            base.StartCoroutine(_resetPlayersRoutine);
        }
    }

    private IEnumerator AllPlayersResetRoutine()
    {
        //Setup our reset position.
        Vector3 resetPosition = _lastSafePosition;


        //Fade to black immediately.
        ScriptableObjectSingleton<GlobalReferences>.instance.fadeToBlackFastTrigger.Trigger(true);

        // The teleport waits half a second after the fade to black starts, and the fade back waits
        // another half second.
        yield return new WaitForSeconds(0.5f);


        //Teleport.
        if (_teleport != null)
        {
            // The yaw points from the reset point toward the old position, and the added 180 turns
            // it to face the way from the old position to the reset point. For example, with the
            // old position at (0,0,10) and the reset point at the origin, diff is (0,0,1), Atan2
            // gives 0 and the heading is 180, facing -z. When the two positions match, the
            // normalized zero vector gives a heading of 180.
            Vector3 diff = this.actor.transform.position - resetPosition;
            diff.y = 0f;
            diff = diff.normalized;
            float headingAngle = Mathf.Atan2(diff.x, diff.z) * Mathf.Rad2Deg;

            _teleport.Teleport(resetPosition + Vector3.up, headingAngle + 180f, useEvent: true, useDelay: false);

            _healthAndDeath.Revive();
        }


        //Fade back.
        yield return new WaitForSeconds(0.5f);
        ScriptableObjectSingleton<GlobalReferences>.instance.fadeFromBlackFastTrigger.Trigger(true);


        //Clear the routine to None.
        _resetPlayersRoutine = null;
    }
}
