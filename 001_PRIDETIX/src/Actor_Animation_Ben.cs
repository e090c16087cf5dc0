/*
 * Drives the animator parameters for a fighter actor's scooter, phone call, dance and cart
 * push-pull poses, on top of the base fighter animation. When references are assigned, it
 * subscribes to the Actor_LordDecibel behaviour's trance and grab events and parents the phone to
 * the right hand. Each update then pushes scooter, phone and push-pull state into the animator.
 * Each update also tries to hook the alien selection wheel HUD, until it is found, so its open,
 * close and select events can fire animator triggers.
 */
using UnityEngine.Events;
using UnityEngine;


public class Actor_Animation_Ben : Actor_Animation_Fighter
{
    [SerializeField]
    private Transform _rHand;
    [SerializeField]
    private Transform _phone;

    /// <summary>
    /// Null when the actor has no Actor_Scooter; UpdateScooter then zeroes all three scooter
    /// parameters every frame.
    /// </summary>
    private Actor_Scooter _scooter;

    /// <summary>
    /// While scooting, _coasting flips each time _scootTimer runs out, so the kick animation
    /// alternates with coasting for random spans of 1 to 4 seconds.
    /// </summary>
    private bool _coasting;
    private float _scootTimer;

    private Actor_LordDecibel _decibel;

    /// <summary>
    /// Stays null until this actor's player HUD is registered and contains the wheel; once set,
    /// InitAlienWheel does nothing more.
    /// </summary>
    private HUD_AlienSelectionWheel _alienHud;

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);

        _scooter = GetBehaviour<Actor_Scooter>();

        // Custom stuff
        _decibel = GetBehaviour<Actor_LordDecibel>();
        // The behaviour is optional; only actors that have it get the dance and push-pull
        // reactions.
        if(_decibel != null)
        {
            _decibel.enterTranceEvent.AddListener(EnterDancingState);
            _decibel.exitTranceEvent.AddListener(ExitDancingState);

            _decibel.grabEvent.AddListener(StartPushPull);
            _decibel.releaseEvent.AddListener(StopPushPull);
        }

        if(_rHand != null && _phone != null)
        {
            // Reparenting keeps the world pose, so localPosition is zeroed afterwards to snap the
            // phone onto the hand's origin; its rotation is left as it was.
            _phone.parent = _rHand;
            _phone.localPosition = Vector3.zero;
        }
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();
        UpdateScooter();
        UpdateCellPhone();
        UpdateDecibel();
        InitAlienWheel();
    }

    private void InitAlienWheel()
    {
        // Because the listeners are added only on the frame _alienHud becomes non-null, they are
        // never added twice; if the HUD exists but has no wheel, the lookup repeats next frame.
        if (_alienHud == null)
            if(HUD.playerHUDs.ContainsKey(actor))
            {
                _alienHud = HUD.playerHUDs[actor].GetElement<HUD_AlienSelectionWheel>();

                if(_alienHud != null)
                {
                    _alienHud.alienWheelOpenEvent.AddListener(AlienSelectionOpen);
                    _alienHud.alienWheelCloseEvent.AddListener(AlienSelectionClose);
                    _alienHud.alienWheelSelectedEvent.AddListener(AlienSelectionMade);
                }
            }
    }

    protected virtual void UpdateScooter()
    {
        if(_scooter != null)
        {
            if (_scooter.scooting)
            {
                // Worked example: _coasting starts false and _scootTimer at 0, so on the first
                // scooting frame _coasting becomes true for, say, 2.5 s. After that it flips back
                // and the kick plays. The timer is not reset when scooting stops, so a later start
                // resumes the leftover count.
                if (_scootTimer <= 0)
                {
                    _coasting = !_coasting;
                    _scootTimer = Random.Range(1f, 4f);
                }
                else
                    _scootTimer -= Time.deltaTime;
            }
            else
                _coasting = false;

            _animator.SetBool("Ben/ScooterEnabled", _scooter.scooterEnabled);
            _animator.SetFloat("Ben/ScooterSpeed", _scooter.scooterSpeed);
            _animator.SetBool("Ben/ScooterScooting", _scooter.scooting && !_coasting);
        }
        else
        {
            _animator.SetBool("Ben/ScooterEnabled", false);
            _animator.SetFloat("Ben/ScooterSpeed", 0);
            _animator.SetBool("Ben/ScooterScooting", false);
        }
    }

    private void AlienSelectionOpen()
    {
        _animator.SetTrigger("Ben/OmnitrixOpen");
    }

    private void AlienSelectionClose()
    {
        _animator.SetTrigger("Ben/OmnitrixClose");
    }

    private void AlienSelectionMade()
    {
        _animator.SetTrigger("Ben/OmnitrixSlap");
    }

    private void EnterDancingState()
    {
        if(_animator != null)
        {
            // The integer overload of Random.Range excludes the upper bound, so the dance variant
            // is 0, 1 or 2.
            _animator.SetInteger("Ben/DancingInt", Random.Range(0, 3));
            _animator.SetBool("Ben/Dancing", true);
        }
    }

    private void ExitDancingState()
    {
        if(_animator != null)
        {
            _animator.SetBool("Ben/Dancing", false);
        }
    }

    private void UpdateCellPhone()
    {
        // Only a custom value of exactly 1 counts as on; any other value turns the phone pose off.
        if(CustomValues.GetCustomValue("CellPhone.Active") == 1)
            _animator.SetBool("Ben/CellPhone", true);
        else
            _animator.SetBool("Ben/CellPhone", false);

        if(CustomValues.GetCustomValue("CellPhone.Talking") == 1)
        {
            if(_conversation != null)
            {
                _animator.SetBool("ConversationFace", _conversation.IsSpeaking());
                _animator.SetBool("ConversationLoop", _conversation.IsSpeaking());

                float target = _conversation.IsSpeaking() ? 1 : 0;
                // MoveTowards at 2 per second eases the talk blend, so a full change between 0 and
                // 1 takes half a second. Outside a call the blend eases back to 0 the same way.
                _animator.SetFloat("Ben/CellPhoneTalk", Mathf.MoveTowards(_animator.GetFloat("Ben/CellPhoneTalk"), target, Time.deltaTime * 2));
            }
            else
            {
                _animator.SetBool("ConversationFace", false);
                _animator.SetFloat("Ben/CellPhoneTalk", Mathf.MoveTowards(_animator.GetFloat("Ben/CellPhoneTalk"), 0, Time.deltaTime * 2));
            }
        }
        else
            _animator.SetFloat("Ben/CellPhoneTalk", Mathf.MoveTowards(_animator.GetFloat("Ben/CellPhoneTalk"), 0, Time.deltaTime * 2));
    }

    private void UpdateDecibel()
    {
        if(_animator != null && _decibel != null)
        {
            // The blend is written only while a cart edge is held; StopPushPull zeroes it on
            // release.
            if(_decibel.grabbing)
            {
                _animator.SetFloat("FourArms/BlockPushPull", _decibel.pushPullValue);
            }
        }
    }

    private void StartPushPull()
    {
        if( _animator != null )
        {
            _animator.SetTrigger("FourArms/BlockGrab");
        }
    }

    private void StopPushPull()
    {
        if(_animator != null)
        {
            _animator.SetTrigger("FourArms/BlockRelease");
            _animator.SetFloat("FourArms/BlockPushPull", 0);
        }
    }
}
