/*
 * Raises startEvent with the header, body and buttons. It then either waits _duration seconds or
 * steps through _buttons, polling the source actor's character input each frame and raising
 * pressEvent with each index once it is pressed. endEvent follows completion. Cancel raises
 * cancelEvent only while the prompt is running, and _running marks that window.
 */
using System.Collections;
using PRIDETIX.Common.Input;
using PRIDETIX.Common.Utility;
using PRIDETIX.Texto;
using UnityEngine;

/// <summary>
/// Shows a tutorial window and waits until the player who started the conversation has pressed
/// each of its buttons in turn; a prompt without buttons stays up for its duration.
/// </summary>
public class ConAct_TutorialPrompt : ConversationAction
{
    /// <summary>
    /// NONE as the first button selects the timed path. Pressed returns true for NONE and any
    /// unlisted value, so a NONE later in the list passes after one frame.
    /// </summary>
    public enum ButtonPress
    {
        NONE,
        Move,
        Camera,
        Jump,
        Interact,
        Dodge,
        AttackLight,
        AttackHeavy,
        AlienAbility1,
        AlienAbility2,
        AlienSelectionWheel
    }

    public class StartEvent : SecureEvent<TextoData, TextoData, ButtonPress[]> { }
    public class PressEvent : SecureEvent<int> { }

    [SerializeField] private TextoData _header = null;
    [SerializeField] private TextoData _body = null;
    [SerializeField] private ButtonPress[] _buttons = null;
    [SerializeField] private float _duration = 3f;

    private bool _running;

    public StartEvent startEvent { get; private set; } = new StartEvent();
    public PressEvent pressEvent { get; private set; } = new PressEvent();
    public SecureEvent endEvent { get; private set; } = new SecureEvent();
    public SecureEvent cancelEvent { get; private set; } = new SecureEvent();

    protected override IEnumerator Perform()
    {
        _running = true;
        startEvent.Invoke(_header, _body, _buttons);

        // With no source actor or no Actor_Input, input is null and the prompt falls back to the
        // timed wait.
        Actor_Input input = parentConversation.sourceActor != null ? parentConversation.sourceActor.GetBehaviour<Actor_Input>() : null;

        // An empty array takes the timed path too.
        if (_buttons.Length == 0 || _buttons[0] == ButtonPress.NONE || input == null)
        {
            yield return new WaitForSeconds(_duration);
        }
        else
        {
            for (int i = 0; i < _buttons.Length; i++)
            {
                // Waits a frame first so the press that started the prompt is not counted.
                do
                {
                    yield return null;
                }
                while (!Pressed(input.inputSystem_Character, _buttons[i]));

                // Example: buttons [Jump, Dodge] raise pressEvent(0) on the first jump press and
                // pressEvent(1) on a later dodge press; dodge presses before the jump are ignored.
                pressEvent.Invoke(i);
            }
        }

        // _running is cleared before endEvent, so a Cancel from this point on does nothing.
        _running = false;
        endEvent.Invoke();
    }

    public override void Cancel()
    {
        if (_running)
        {
            _running = false;
            cancelEvent.Invoke();
        }
    }

    private static bool Pressed(InputSystem_Character input, ButtonPress button)
    {
        switch (button)
        {
            // Axes count once their magnitude passes 0.5; for Camera, either the joystick axis or
            // the mouse axis may pass it.
            case ButtonPress.Move: return input.moveAxis.axis.magnitude > 0.5f;
            case ButtonPress.Camera: return input.joystickCameraAxis.axis.magnitude > 0.5f || input.mouseCameraAxis.magnitude > 0.5f;
            case ButtonPress.Jump: return input.jump.onDown;
            case ButtonPress.Interact: return input.interact.onDown;
            case ButtonPress.Dodge: return input.dodge.onDown;
            case ButtonPress.AttackLight: return input.attackLight.onDown;
            case ButtonPress.AttackHeavy: return input.attackHeavy.onDown;
            case ButtonPress.AlienAbility1: return input.alienAbility1.onDown;
            case ButtonPress.AlienAbility2: return input.alienAbility2.onDown;
            case ButtonPress.AlienSelectionWheel: return input.openAlienSelectionWheel.onDown;
            default: return true;
        }
    }
}
