/*
 * Chooses which character data a player's conversation uses, based on lead-player status, and only
 * then runs the base conversation initialization.
 */
using System.Collections;

using UnityEngine;

public class Actor_Conversation_Player : Actor_Conversation
{
    [SerializeField]
    private CharacterData _player1Data;

    [SerializeField]
    private CharacterData _player2Data;

    //Player behaviour.
    private Actor_Player _player;

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);

        _player = GetBehaviour<Actor_Player>();
    }

    public override void InitializeBehaviour(Actor newActor)
    {
        // Initialization is deferred by one frame. Until the coroutine resumes, the base
        // initialization has not happened at all.
        base.StartCoroutine(InitializeRoutine());
    }

    private IEnumerator InitializeRoutine()
    {
        //Wait a frame to initialize based on lead player status.
        yield return 0f;

        //Determine character for this conversation.
        if (_player != null)
        {
            // The lead player gets the first data set and any other player gets the second. With
            // no player behaviour, the character data is left unchanged.
            if (_player.isLeadPlayer)
            {
                _characterData = _player1Data;
            }
            else
            {
                _characterData = _player2Data;
            }
        }

        //Base initialization.
        base.InitializeBehaviour(actor);
    }
}
