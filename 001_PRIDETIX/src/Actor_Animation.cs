/*
 * Drives an Animator from the actor's movement, health, interaction and conversation behaviours.
 * Event handlers are subscribed only when an animator is assigned, so they can assume it exists.
 * Initialization swaps in a copy of the override controller, so conversation clips can be
 * reassigned per instance. Update sets move speed, falling and squash-and-stretch, and
 * conversation face flags. LateUpdate then turns the head bone after animation has posed it.
 * Conversation clips alternate between two numbered override slots.
 */
using PRIDETIX.Common.Utility;
using System;
using UnityEngine;

public class Actor_Animation : ActorBehaviour
{
	public Animator animator { get { return _animator; } }
	[SerializeField] protected Animator _animator;
	[SerializeField] protected AnimatorOverrideController _aoc;
	[SerializeField] protected Transform _headBone;
	[SerializeField] protected Vector3 _headBoneExtraRotation;
	protected Actor_Movement _movement;
	protected Actor_HealthAndDeath _healthAndDeath;
	protected Actor_Interaction _interaction;
	protected Actor_Conversation _conversation;
	/// <summary>
	/// Alternates between 0 and 1 and selects the Conversation_Base/Conversation_Loop slot pair.
	/// </summary>
	protected int _conversationClipIndex;
	/// <summary>
	/// 1 means no deformation. Values below 1 squash the body and values above 1 stretch it.
	/// </summary>
	protected float _targetSquashAndStretch;
	protected float _currentSquashAndStretch;
	protected float _startingAnimatorScale;
	protected float _currentLipFlapWeight;
	protected float _targetLipFlapWeight;
	/// <summary>
	/// The head is eased toward a pitched version of its animated rotation while _lookingAt is set.
	/// </summary>
	protected Quaternion _targetHeadRotation;
	protected Quaternion _currentHeadRotation;
	protected bool _lookingAt;
	protected Vector3 _lookAtPoint;

	public override void AssignActorReferences(Actor newActor)
	{
		base.AssignActorReferences(newActor);

		if (_animator != null)
		{
			_movement = GetBehaviour<Actor_Movement>();
			_healthAndDeath = GetBehaviour<Actor_HealthAndDeath>();
			_interaction = GetBehaviour<Actor_Interaction>();
			_conversation = GetBehaviour<Actor_Conversation>();

			// Because these handlers are only added when _movement exists, PlayJump can read
			// _movement without a null check.
			if (_movement != null)
			{
				_movement.customCharacterController.jumpEvent.AddListener(PlayJump);
				_movement.customCharacterController.bigLandEvent.AddListener(PlayLand);
			}

			if (_healthAndDeath != null)
			{
				_healthAndDeath.damageEvent.AddListener(PlayGetHit);
				_healthAndDeath.dieEvent.AddListener(PlayDie);
				_healthAndDeath.reviveEvent.AddListener(PlayRevive);
			}

			if (_interaction != null)
			{
				_interaction.interactEvent.AddListener(PlayInteract);
			}

			if (_conversation != null)
			{
				_conversation.conversationActionEvent.AddListener(ConversationActionReceived);
				_conversation.stopConversationEvent.AddListener(StopConversationReceived);
			}
		}
	}

	public override void InitializeBehaviour(Actor newActor)
	{
		base.InitializeBehaviour(newActor);

		// Instantiate makes a copy, so clips written into _aoc later affect only this actor.
		_aoc = Instantiate(_aoc);

		if (_animator != null)
		{
			_animator.runtimeAnimatorController = _aoc;
			// The x scale is taken as the uniform base that squash-and-stretch multiplies.
			_startingAnimatorScale = _animator.transform.localScale.x;
		}

		_targetSquashAndStretch = 1;
		_currentSquashAndStretch = 1;
	}

	public override void UpdateBehaviour()
	{
		base.UpdateBehaviour();

		if (_animator != null)
		{
			UpdateMoveSpeed();
			UpdateFalling();
			UpdateLipFlap();
		}
	}

	public override void LateUpdateBehaviour()
	{
		base.LateUpdateBehaviour();
		
		if (_animator != null)
		{
			UpdateLookAt();
		}
	}

	protected virtual void UpdateMoveSpeed()
	{
		float moveSpeedChangeRate = 16;
		float targetSpeed = 0;
		float currentSpeed = _animator.GetFloat("MoveSpeed");

		if (targetSpeed < currentSpeed)
			moveSpeedChangeRate *= 0.5f;

		if (_movement != null)
		{
			// Cutscenes force the idle target whatever the movement state.
			if (_movement.movementSpeedType == Actor_Movement.MovementSpeedType.Idle || Cutscenes.inCutscene)
				targetSpeed = 0;
			else if (_movement.movementSpeedType == Actor_Movement.MovementSpeedType.Walk)
				targetSpeed = 0.5f;
			else if (_movement.movementSpeedType == Actor_Movement.MovementSpeedType.Run)
				targetSpeed = 1;

			// Eases toward the target. At 60 fps with rate 16, t is about 0.27, so going from 0
			// toward Walk gives 0.5 × 0.27 ≈ 0.13 on the first frame.
			_animator.SetFloat("MoveSpeed", Mathf.Lerp(currentSpeed, targetSpeed, Time.deltaTime * moveSpeedChangeRate));

			// Sliding is set only when grounded and on a slope at the same time.
			if (_movement.customCharacterController.grounded && _movement.customCharacterController.onSlope)
				_animator.SetBool("Sliding", true);
			else
				_animator.SetBool("Sliding", false);
		}
	}

	protected virtual void UpdateFalling()
	{
		if (_movement != null)
		{
			if (_movement.customCharacterController.grounded)
			{
				// A step of deltaTime / 0.2 moves the weight across the full 0-1 range in 0.2
				// seconds.
				_fallWeight = Mathf.MoveTowards(_fallWeight, 0, Time.deltaTime / 0.2f);
			}
			else
			{
				_fallWeight = Mathf.MoveTowards(_fallWeight, 1, Time.deltaTime / 0.2f);
			}

			// GetLayerIndex returns -1 when the controller has no Falling layer, and then no
			// weight is set.
			if (_animator.GetLayerIndex("Falling") != -1)
			{
				_animator.SetLayerWeight("Falling", _fallWeight);
			}

			float yVel = _movement.customCharacterController.GetComponent<Rigidbody>().velocity.y;
			yVel = Mathf.Clamp(ExtraMath.Map(yVel, 5, -5, -1, 1), -1, 1);

			_animator.SetFloat("JumpBlend", Mathf.Lerp(_animator.GetFloat("JumpBlend"), yVel, Time.deltaTime * 8));

			// A squash from landing (0.75) recovers fast at rate 10, while a stretch from jumping
			// (1.2) relaxes at rate 2. The current value then follows the target at rate 10, so
			// changes pass through two stages of smoothing.
			if (_targetSquashAndStretch < 1)
				_targetSquashAndStretch = Mathf.Lerp(_targetSquashAndStretch, 1, Time.deltaTime * 10);
			else
				_targetSquashAndStretch = Mathf.Lerp(_targetSquashAndStretch, 1, Time.deltaTime * 2);

			_currentSquashAndStretch = Mathf.Lerp(_currentSquashAndStretch, _targetSquashAndStretch, Time.deltaTime * 10);
			// Y scales by s while X and Z scale by 1/s. For example, s = 1.2 gives y = 1.2 and x =
			// z ≈ 0.83 times the starting scale.
			_animator.transform.localScale = _startingAnimatorScale * new Vector3(1f / _currentSquashAndStretch, _currentSquashAndStretch, 1f / _currentSquashAndStretch);
		}
	}

	protected virtual void PlayJump()
	{
		// Index 0 is a jump from the ground and index 1 is a jump made while airborne.
		if (_movement.customCharacterController.grounded)
			_animator.SetInteger("JumpIndex", 0);
		else
			_animator.SetInteger("JumpIndex", 1);

		_animator.SetTrigger("Jump");
		// JumpBlend is reset so the blend restarts from -1 at takeoff, and UpdateFalling then
		// eases it.
		_animator.SetFloat("JumpBlend", -1);
		_targetSquashAndStretch = 1.2f;
	}

	protected virtual void PlayLand()
	{
		_animator.SetTrigger("Land");
		_targetSquashAndStretch = 0.75f;
	}

	protected virtual void PlayGetHit(DamageInfo damageInfo)
	{
		_animator.SetTrigger("GetHit");
	}

	protected virtual void PlayDie(DamageInfo damageInfo)
	{
		_animator.SetBool("Dead", true);
	}

	protected virtual void PlayRevive()
	{
		_animator.SetBool("Dead", false);
	}

	protected virtual void PlayInteract(Interactable interactable)
	{
		// None and any unlisted type play nothing. Grab and Press both fire the same trigger.
		if (interactable.interactableData.animationType == InteractableData.AnimationType.None)
		{ }
		else if (interactable.interactableData.animationType == InteractableData.AnimationType.Grab)
		{ 
			_animator.SetTrigger("Interact");
		}
		else if (interactable.interactableData.animationType == InteractableData.AnimationType.Press)
		{ 
			_animator.SetTrigger("Interact");
		}
	}

	protected virtual void ConversationActionReceived(ConversationAction action)
	{
		// Every action clears the lip-flap target, and only a speak action with useLipFlap raises
		// it again.
		_targetLipFlapWeight = 0;

		if (action is ConAct_Speak)
		{
			ConAct_Speak speak = (ConAct_Speak)action;

			// Head look-at is enabled only in mission dialogue.
			if (action.parentConversation.conversationType == Conversation.ConversationType.MissionDialogue)
				_lookingAt = speak.lookAt;
			else
				_lookingAt = false;

			// This branch runs when this actor is the speaker. In it, the speaker looks toward the
			// character it addresses.
			if (_conversation.characterData == speak.characterData)
			{
				if (speak.speakerAnimationClip != null)
				{
					// The new clip goes into the slot other than the one last written, so the
					// previous clip stays in place while the animator moves over.
					_conversationClipIndex = _conversationClipIndex == 0 ? 1 : 0;
					// These key strings must match clip names in the base controller for the
					// override to take effect.
					_aoc[$"Conversation_Base{ _conversationClipIndex }"] = speak.speakerAnimationClip;
					_animator.SetInteger("ConversationIndex", _conversationClipIndex);
					_animator.SetBool("ConversationLoop", speak.loopAnim);
					if (speak.loopAnim && speak.loopAnimationClip != null)
						_aoc[$"Conversation_Loop{_conversationClipIndex}"] = speak.loopAnimationClip;
					_animator.SetTrigger("Conversation");
					_animator.SetBool("ConversationFace", true);
				}
				else if (speak.playDefaultConvoAnim && _conversation.characterData.talkAnimations != null && _conversation.characterData.talkAnimations.Count > 0)
				{
					_conversationClipIndex = _conversationClipIndex == 0 ? 1 : 0;
					_aoc[$"Conversation_Base{ _conversationClipIndex }"] = _conversation.characterData.talkAnimations.Random();
					_animator.SetInteger("ConversationIndex", _conversationClipIndex);
					_animator.SetBool("ConversationLoop", speak.loopAnim);
					if (speak.loopAnim && speak.loopAnimationClip != null)
						_aoc[$"Conversation_Loop{_conversationClipIndex}"] = speak.loopAnimationClip;
					_animator.SetTrigger("Conversation");
					_animator.SetBool("ConversationFace", true);
				}

				if (speak.useLipFlap)
				{
					_targetLipFlapWeight = 0.5f;
				}

				if (speak.lookAt && _headBone != null && speak.speakingTo != null)
				{
					Actor_Conversation speakingTo = _conversation.currentConversation.actors.Find(x => x.characterData == speak.speakingTo);
					if (speakingTo != null)
					{
						// calc dist from head to root motion
						float dist = _headBone.position.y - actor.transform.position.y;
						// The target height blends this actor's head height with the listener's,
						// two-thirds toward the listener. For example, own 1.6 and listener 1.0
						// give 1.6 + (1.0 - 1.6) × 0.666 ≈ 1.2.
						_lookAtPoint = speakingTo.actor.transform.position + Mathf.Lerp(dist, speakingTo.headHeight, 0.666f) * Vector3.up;
					}
				}
			}
			else
			{
				// A listener turns toward the speaking character instead.
				if (speak.lookAt && _headBone != null && speak.characterData != null)
				{
					Actor_Conversation speakingTo = _conversation.currentConversation.actors.Find(x => x.characterData == speak.characterData);
					if (speakingTo != null)
					{
						// calc dist from head to root motion
						float dist = _headBone.position.y - actor.transform.position.y;
						_lookAtPoint = speakingTo.actor.transform.position + Mathf.Lerp(dist, speakingTo.headHeight, 0.666f) * Vector3.up;
					}
				}
			}
		}
		else if (action is ConAct_Animation)
		{
			ConAct_Animation anim = (ConAct_Animation)action;

			// Unlike speak actions, no loop clip is assigned here; only the loop flag is set.
			if (anim.animationClip != null && _conversation.characterData == anim.characterData)
			{
				_conversationClipIndex = _conversationClipIndex == 0 ? 1 : 0;
				_aoc[$"Conversation_Base{_conversationClipIndex}"] = anim.animationClip;
				_animator.SetInteger("ConversationIndex", _conversationClipIndex);
				_animator.SetBool("ConversationLoop", anim.loop);
				_animator.SetTrigger("Conversation");
				_animator.SetBool("ConversationFace", true);
			}
		}
	}

	private void StopConversationReceived(Conversation conversation)
	{
		_lookingAt = false;
	}

	private void UpdateLipFlap()
	{
		// if the conversation manager no longer says you're speaking, and you're still talking, then stop the anim
		if (_conversation != null)
		{
			if (_conversation.IsSpeaking() == false)
			{
				// Both face and loop flags are cleared every frame while not speaking, so looping
				// stops once the line ends.
				_animator.SetBool("ConversationFace", false);
				_animator.SetBool("ConversationLoop", false);
			}
		}
		else
		{
			// Without a conversation behaviour the face flag stays off.
			_animator.SetBool("ConversationFace", false);
		}
	}

	private void UpdateLookAt()
	{
		if (_headBone != null)
		{
			if (_lookingAt)
			{
				Debug.DrawRay(_lookAtPoint, Vector3.up, Color.magenta);
				// The pitch comes from the vertical offset and the horizontal distance to the
				// target.
				float angle = new Vector2(_lookAtPoint.y - _headBone.position.y, (_lookAtPoint - _headBone.position).XZ().magnitude).AngleInDegrees();
				// The pitch is applied on top of this frame's animated rotation, so the turn works
				// alongside the animation instead of replacing it.
				_targetHeadRotation = _headBone.rotation * Quaternion.Euler(-angle, 0, 0);
			}
			else
			{
				// With no target, the head eases back to its animated pose instead of snapping.
				_targetHeadRotation = _headBone.rotation;
			}

			// A slerp at rate 10 smooths both turning toward the target and releasing from it.
			_currentHeadRotation = Quaternion.Slerp(_currentHeadRotation, _targetHeadRotation, Time.deltaTime * 10);
			_headBone.rotation = _currentHeadRotation;
		}
	}

	public void ResetAnimation()
	{
		if (_animator != null)
		{
			_animator.SetBool("ConversationLoop", false);
		}
	}

	/// <summary>
	/// 0 when grounded and 1 when airborne; this is the weight given to the Falling layer.
	/// </summary>
	private float _fallWeight;
}
