/*
 * Decides whether a player's pause press may open the game menu, and if so raises the pause and
 * menu events. UpdateBehaviour watches the pause button each frame. CanOpenMenu checks the
 * blocking states of the behaviours cached in AssignActorReferences, plus the game-wide
 * time-freeze and cutscene flags. OpenMenu records which player opened the menu and starts a
 * coroutine that raises the triggers one frame later. In multiplayer the pause goes ahead only
 * when every player's CanOpenMenu passes. Only the lead player opens the menu; any other player
 * raises the multiplayer prompt trigger instead.
 */
using UnityEngine;
using PRIDETIX.Common.GameEvents;

public class Actor_GameMenu : ActorBehaviour
{
    [SerializeField] private GameEventTrigger _pauseGameTrigger;
    [SerializeField] private GameEventTrigger _gameMenuTrigger;
    [SerializeField] private GameEventTrigger _multiplayerPromptTrigger;

    private Actor_Input _input;
    private Actor_Player _player;
    private Actor_Conversation _conversation;
    private Actor_HealthAndDeath _healthAndDeath;
    private Actor_DeathReset _deathReset;
    private Actor_CellPhone _cellPhone;
    private Actor_Transformation _transformation;
    private Actor_Teleport _teleport;

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);

        _input = GetBehaviour<Actor_Input>();
        _player = GetBehaviour<Actor_Player>();
        _conversation = GetBehaviour<Actor_Conversation>();
        _healthAndDeath = GetBehaviour<Actor_HealthAndDeath>();
        _deathReset = GetBehaviour<Actor_DeathReset>();
        _cellPhone = GetBehaviour<Actor_CellPhone>();
        _transformation = GetBehaviour<Actor_Transformation>();
        _teleport = GetBehaviour<Actor_Teleport>();
    }

    /// <summary>
    /// Returns false as soon as any blocking state holds and true otherwise. Behaviours this actor
    /// lacks are skipped, so an actor with none of them is blocked only by a HUD popup, frozen time
    /// or a cutscene.
    /// </summary>
    public bool CanOpenMenu()
    {
        // The popup check runs only when this actor has a HUD entry.
        if (HUD.playerHUDs[actor] != null)
        {
            HUD_PopupController popupController = HUD.playerHUDs[actor].GetElement<HUD_PopupController>();

            if (popupController != null && popupController.popupPresent)
            {
                return false;
            }
        }

        if (_conversation != null && _conversation.gameplayStopped)
        {
            return false;
        }

        if (_healthAndDeath != null && _healthAndDeath.dead)
        {
            return false;
        }

        if (_deathReset != null && _deathReset.downed)
        {
            return false;
        }

        if (_cellPhone != null)
        {
            if (_cellPhone.cellPhoneRinging)
            {
                return false;
            }

            if (_cellPhone.phoneQueued)
            {
                return false;
            }
        }

        if (_transformation != null && _transformation.selectionWheelOpen)
        {
            return false;
        }

        if (_teleport != null && _teleport.teleporting)
        {
            return false;
        }

        if (GameTime.TimeFrozen())
        {
            return false;
        }

        if (Cutscenes.inCutscene)
        {
            return false;
        }

        return true;
    }

    private void OpenMenu()
    {
        if (_player != null)
        {
            // The menu trigger's first int carries this player's position in Actor_Player.players,
            // so the menu can tell which player opened it. Actors without Actor_Player leave the
            // previous value in place.
            _gameMenuTrigger.ints[0].value = Actor_Player.players.IndexOf(actor);
        }

        StartCoroutine(PauseGameRoutine());
    }

    private System.Collections.IEnumerator PauseGameRoutine()
    {
        // Yielding a plain value makes Unity resume on the next frame, so the triggers fire one
        // frame after the press.
        yield return 0f;
        // Character input is ignored for ten frames while the menu opens.
        _input.DisableCharacterInputForFrames(10);

        // The pause trigger fires before the menu trigger.
        _pauseGameTrigger.Trigger(true);
        _gameMenuTrigger.Trigger(true);
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        if (_input.inputSystem_Character.pause.onDown)
        {
            if (Multiplayer.multiplayer)
            {
                // Starts true, and the first player whose CanOpenMenu fails clears it and ends the
                // loop. Players without an Actor_GameMenu never block the pause.
                bool everyPlayerWantsToPause = true;

                foreach (Actor player in Actor_Player.players)
                {
                    Actor_GameMenu playerGameMenu = player.GetBehaviour<Actor_GameMenu>();

                    if (playerGameMenu != null)
                    {
                        if (!playerGameMenu.CanOpenMenu())
                        {
                            everyPlayerWantsToPause = false;
                            break;
                        }
                    }
                }

                if (everyPlayerWantsToPause)
                {
                    bool isMonkey = false;

                    // Any player who is not the lead player takes the prompt branch below.
                    if (!_player.isLeadPlayer)
                    {
                        isMonkey = true;
                    }

                    if (isMonkey)
                    {
                        _multiplayerPromptTrigger.Trigger(true);
                    }
                    else
                    {
                        OpenMenu();
                    }
                }
            }
            else if (CanOpenMenu())
            {
                // In single player only this actor's own blockers are checked.
                OpenMenu();
            }
        }
    }
}
