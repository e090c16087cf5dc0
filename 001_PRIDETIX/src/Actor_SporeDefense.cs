/*
 * Spawns a timed copy of a template object at the actor whenever the nearer of the first two
 * players comes within the threat distance. It then waits out a cooldown before it can spawn
 * again.
 */
using UnityEngine;
using UnityEngine.Events;

public class Actor_SporeDefense : ActorBehaviour
{
    [SerializeField]
    private GameObject _spawnObject;
    [SerializeField]
    private float _threatDistance;
    [SerializeField]
    private float _cooldownDuration;
    [SerializeField]
    private float _defenseDuration;

    private Actor_FrogMovementControl _frogMovementControl;
    float _timer;

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);
        _frogMovementControl = GetBehaviour<Actor_FrogMovementControl>();
    }

    public override void InitializeBehaviour(Actor newActor)
    {
        base.InitializeBehaviour(newActor);
        // Starting at the full cooldown delays the first possible spawn by that long.
        _timer = _cooldownDuration;
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();
        _timer = Mathf.MoveTowards(_timer,0.0f,Time.deltaTime);
        // Once the timer reaches zero, Attack runs every frame until a player is close enough,
        // because only a successful spawn resets the timer.
        if(_timer<0.01f)
        {
            Attack();
        }
    }

    void Attack()
    {
        if(Actor_Player.players.Count==0)
        {
            return;
        }
        Actor playerPosition = Actor_Player.players[0];
        float playerDistance = Vector3.Distance(actor.transform.position, playerPosition.transform.position);
        float distance = playerDistance;
        if(Actor_Player.players.Count>1)
        {
            Actor otherPlayerPosition = Actor_Player.players[1];
            float otherPlayerDistance = Vector3.Distance(actor.transform.position, otherPlayerPosition.transform.position);
            if(otherPlayerDistance<playerDistance)
            {
                playerPosition = otherPlayerPosition;
                distance = otherPlayerDistance;
            }
        }

        if(distance <_threatDistance)
        {
            var spawn = Instantiate(_spawnObject, transform.position, Quaternion.identity);
            // The copy is activated explicitly, so an inactive template still yields an active
            // spawn. Destroy removes the copy after _defenseDuration seconds.
            spawn.SetActive(true);
            Destroy(spawn, _defenseDuration);
            _timer = _cooldownDuration;
        }
    }
}
