/*
 * Keeps static sets shared by all instances: every live enemy, and which enemies are aggroed on
 * which actor. Each update runs one enemy's aggro logic. An unaggroed enemy takes the nearest
 * eligible player in range. An aggroed one may drop or switch its target. AssignActorReferences
 * subscribes to damage, death, quit-to-menu and scene-change events, and death raises the static
 * enemyKilledEvent and rolls loot. The enemy destroys its own actor when it enters a kill-zone
 * box, falls far below its spawn height or the scene changes. TerminateBehaviour removes it from
 * the shared collections.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using PRIDETIX.Common.GameEvents;

public class Actor_Enemy : ActorBehaviour
{
    public static HashSet<Actor_Enemy> allEnemies { get; private set; } = new HashSet<Actor_Enemy>();
    /// <summary>
    /// Keys are aggro targets, and each set holds the enemies currently aggroed on that target. A
    /// key is added on first aggro and stays after its set empties, until QuitReceived clears
    /// everything.
    /// </summary>
    public static Dictionary<Actor, HashSet<Actor_Enemy>> aggroedEnemies = new Dictionary<Actor, HashSet<Actor_Enemy>>();
    /// <summary>
    /// Checks each set's Count rather than the key count, because targets whose enemies all lost
    /// aggro keep an empty set.
    /// </summary>
    public static bool enemiesAreAggroed
    {
        get
        {
            foreach (Actor actor in aggroedEnemies.Keys)
            {
                if (aggroedEnemies[actor].Count > 0)
                {
                    return true;
                }
            }
            return false;
        }
    }
    public static bool enemiesArePresent { get { return allEnemies.Count > 0; } }

    public static DamageInfoEvent enemyKilledEvent { get; private set; } = new DamageInfoEvent();

    public Actor.ActorEvent gainAggroEvent { get; private set; } = new Actor.ActorEvent();
    public Actor.ActorEvent loseAggroEvent { get; private set; } = new Actor.ActorEvent();

    public Actor aggroTarget { get; protected set; }
    public bool aggroed { get { return aggroTarget != null; } }

    [SerializeField] private bool _elite;
    [SerializeField] private EnemyType _enemyType;

    [SerializeField] private List<LootProbability> lootProbabilities;

    /// <summary>
    /// An actor that drops more than this below _startingSpawnHeight is destroyed; e.g. spawned at
    /// y = 10, it goes once below y = -190.
    /// </summary>
    protected float _deathHeightOffset = 200f;

    protected Actor_Targeting _targeting;
    protected Actor_HealthAndDeath _healthAndDeath;
    protected Actor_Attack _attack;

    protected string _sceneSpawnedIn;
    protected float _startingSpawnHeight;

    protected float _aggroDistance = 50f;
    /// <summary>
    /// Seconds before a switch to another player may be tried; drawn from 6 to 20 at start and
    /// again after each switch.
    /// </summary>
    protected float _timeUntilSwitchAggro;

    public EnemyZone enemyZone;

    public bool elite { get { return _elite; } }

    public EnemyType enemyType { get { return _enemyType; } }

    public override void InitializeBehaviour(Actor newActor)
    {
        base.InitializeBehaviour(newActor);
        _startingSpawnHeight = actor.transform.position.y;
        allEnemies.Add(this);
        _timeUntilSwitchAggro = UnityEngine.Random.Range(6f, 20f);
    }

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);
        _targeting = GetBehaviour<Actor_Targeting>();
        _healthAndDeath = GetBehaviour<Actor_HealthAndDeath>();
        _attack = GetBehaviour<Actor_Attack>();
        // Without Actor_HealthAndDeath the enemy never reacts to damage or death, so it never
        // raises enemyKilledEvent or drops loot.
        if (_healthAndDeath != null)
        {
            _healthAndDeath.damageEvent.AddListener(DamageReceived);
            _healthAndDeath.dieEvent.AddListener(DieReceived);
        }
        Quitting.quitToMenuEvent.AddListener(QuitReceived);
        GlobalReferences.instance.changeSceneEvent.AddListener(ChangeSceneReceived);
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        if (aggroed)
        {
            CheckForSwitchAggro();
            CheckForLoseAggro();
        }
        else
        {
            CheckForAggro();
        }

        CheckForKillCollider();

        if (actor.transform.position.y < _startingSpawnHeight - _deathHeightOffset)
        {
            Destroy(actor.gameObject);
        }
    }

    public override void TerminateBehaviour()
    {
        base.TerminateBehaviour();
        // Removes this enemy from every target's set but leaves the keys in place.
        foreach (Actor enemy in aggroedEnemies.Keys)
        {
            aggroedEnemies[enemy].Remove(this);
        }
        allEnemies.Remove(this);
    }

    /// <summary>
    /// Picks the closest player that is within _aggroDistance and passes CanAggro; if none
    /// qualifies, the enemy stays unaggroed this update.
    /// </summary>
    protected virtual void CheckForAggro()
    {
        float nearestAggroDistance = float.PositiveInfinity;
        Actor nearestAggroTarget = null;

        foreach (Actor player in Actor_Player.players)
        {
            float dist = Vector3.Distance(actor.transform.position, player.transform.position);
            if (dist < nearestAggroDistance && dist < _aggroDistance && CanAggro(player))
            {
                nearestAggroTarget = player;
                nearestAggroDistance = dist;
            }
        }

        if (nearestAggroTarget != null)
        {
            GainAggro(nearestAggroTarget);
        }
    }

    /// <summary>
    /// Runs only with more than one player. The timer moves toward -1 by frame time and is reset
    /// only on a switch, so after reaching zero a switch is retried each update until the enemy is
    /// not attacking and another eligible player is in range. Without Actor_Attack no switch ever
    /// happens.
    /// </summary>
    protected virtual void CheckForSwitchAggro()
    {
        if (Actor_Player.players.Count > 1)
        {
            _timeUntilSwitchAggro = Mathf.MoveTowards(_timeUntilSwitchAggro, -1f, Time.deltaTime);
            if (_timeUntilSwitchAggro <= 0f)
            {
                if (_attack != null && !_attack.attacking)
                {
                    // Captured before the loop because aggroTarget changes inside it whenever a
                    // switch is made.
                    Actor previousTarget = aggroTarget;
                    foreach (Actor player in Actor_Player.players)
                    {
                        if (player != previousTarget && Vector3.Distance(actor.transform.position, player.transform.position) < _aggroDistance && CanAggro(player))
                        {
                            LoseAggro();
                            GainAggro(player);
                            _timeUntilSwitchAggro = UnityEngine.Random.Range(6f, 20f);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rejects targets whose conversation has stopped gameplay or who are dead; a target lacking
    /// either behaviour passes that check.
    /// </summary>
    protected virtual bool CanAggro(Actor newTarget)
    {
        if (newTarget.GetBehaviour<Actor_Conversation>() != null && 
            newTarget.GetBehaviour<Actor_Conversation>().gameplayStopped)
        {
            return false;
        }
        if (newTarget.GetBehaviour<Actor_HealthAndDeath>() != null && 
            newTarget.GetBehaviour<Actor_HealthAndDeath>().dead)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Distance alone never ends aggro; only a failed CanAggro does here.
    /// </summary>
    protected virtual void CheckForLoseAggro()
    {
        if(!CanAggro(aggroTarget))
        {
            LoseAggro();
        }
    }

    protected virtual void LoseAggro()
    {
        if (aggroTarget != null)
        {
            aggroedEnemies[aggroTarget].Remove(this);
        }

        // Listeners receive the old target, which is cleared only after they run.
        loseAggroEvent.Invoke(aggroTarget);
        aggroTarget = null;
    }

    protected virtual void GainAggro(Actor newTarget)
    {
        aggroTarget = newTarget;

        // The first enemy to aggro on a target creates its set.
        if (!aggroedEnemies.ContainsKey(aggroTarget))
        {
            aggroedEnemies.Add(aggroTarget, new HashSet<Actor_Enemy>());
        }
        aggroedEnemies[aggroTarget].Add(this);

        gainAggroEvent.Invoke(aggroTarget);
    }

    /// <summary>
    /// Only an already-aggroed enemy reacts: when a player other than its current target damages
    /// it, aggro moves to that player. Damage from non-players, or to an unaggroed enemy, changes
    /// nothing here.
    /// </summary>
    protected virtual void DamageReceived(DamageInfo damageInfo)
    {
        if (damageInfo.source != null)
        {
            Actor_Player player = damageInfo.source.GetBehaviour<Actor_Player>();
            if (aggroed && player != null && damageInfo.source != aggroTarget)
            {
                LoseAggro();
                GainAggro(damageInfo.source);
            }
        }
    }

    protected virtual void DieReceived(DamageInfo damageInfo)
    {
        enemyKilledEvent.Invoke(damageInfo);
        GiveLoot();
    }

    /// <summary>
    /// Normalizes the weights in place, then adds them up in order until the sum reaches a uniform
    /// roll in 0..1. E.g. weights 2, 1, 1 become 0.5, 0.25, 0.25; a roll of 0.6 passes 0.5 and
    /// stops at 0.75, picking the second entry. The first entry is the fallback if rounding keeps
    /// the sum below the roll. An empty list drops nothing.
    /// </summary>
    public virtual void GiveLoot()
    {
        if (lootProbabilities.Count > 0)
        {
            NormalizeLootProbabilities();
            float lootRoll = UnityEngine.Random.value;
            float cumulativeProbability = 0;
            LootProbability chosenLoot = lootProbabilities[0];

            foreach (LootProbability lootProb in lootProbabilities)
            {
                cumulativeProbability += lootProb.probability;
                if (cumulativeProbability >= lootRoll)
                {
                    chosenLoot = lootProb;
                    break;
                }
            }

            float startingAngle = UnityEngine.Random.Range(0f, 360f);
            int count = chosenLoot.count;
            if (chosenLoot.isCoins)
            {
                // Coin drops gain Stats.luck extra pieces.
                count += Stats.luck;
            }

            for (int i = 0; i < count; i++)
            {
                // Random.Range with int arguments returns an integer from -5 to 4.
                float angleOffset = UnityEngine.Random.Range(-5, 5);
                float lootAngle = PRIDETIX.Common.Utility.ExtraMath.Map(i, 0, count, 0, 360);
                lootAngle += startingAngle + angleOffset;
                // Spawning as a child places the loot at the actor. It is then detached so
                // destroying the actor doesn't take it along. If a scene was assigned, it is moved
                // into the scene the enemy was spawned in.
                GameObject loot = Instantiate(chosenLoot.prefab, actor.transform);
                loot.transform.parent = null;
                if (!string.IsNullOrEmpty(_sceneSpawnedIn))
                {
                    SceneManager.MoveGameObjectToScene(loot, SceneManager.GetSceneByName(_sceneSpawnedIn));
                }
                // Each piece gets its own yaw from its index through ExtraMath.Map, plus the
                // shared startingAngle and its own offset.
                loot.transform.rotation = Quaternion.Euler(0, lootAngle, 0);
            }
        }
    }

    private void CheckForKillCollider()
    {
        // The box is centred one unit above this component's transform with half extents 0.5, 1,
        // 0.5, so it spans from the transform up to two units above it. Any collider on the
        // EnemyKillZone layer inside it destroys the actor.
        Collider[] hits = Physics.OverlapBox(base.transform.position + Vector3.up, new Vector3(0.5f, 1f, 0.5f), Quaternion.identity, (1 << LayerMask.NameToLayer("EnemyKillZone")));

        if (hits.Length > 0)
        {
            Destroy(actor.gameObject);
        }
    }

    /// <summary>
    /// One loot entry. probability is a relative weight until NormalizeLootProbabilities rescales
    /// it. count is how many prefab instances spawn, and isCoins adds the luck bonus.
    /// </summary>
    [Serializable]
    private class LootProbability
    {
        public float probability;
        public GameObject prefab;
        public int count;
        public bool isCoins;
    }

    public void AssignSceneSpawnedIn(string sceneName)
    {
        _sceneSpawnedIn = sceneName;
    }

    /// <summary>
    /// Any scene-change event destroys the enemy, whatever the target scene.
    /// </summary>
    private void ChangeSceneReceived(GameEventInfo gameEventInfo)
    {
        Destroy(actor.gameObject);
    }

    public void AssignEnemyZone(EnemyZone newEnemyZone)
    {
        enemyZone = newEnemyZone;
    }

    /// <summary>
    /// When the game is quit, clear the list of aggroed enemies to avoid objects holding onto references that have been destroyed
    /// </summary>
    private void QuitReceived()
    {
        aggroedEnemies.Clear();
    }

    /// <summary>
    /// Divides each weight by the total so they sum to 1. It rewrites the serialized values, so
    /// repeat calls leave them unchanged. It can also be run from the inspector's context menu.
    /// </summary>
    [ContextMenu("Normalize Loot Probabilities")]
    private void NormalizeLootProbabilities()
    {
        float totalProbability = 0;
        foreach (LootProbability lootProbability in lootProbabilities)
        {
            totalProbability += lootProbability.probability;
        }
        foreach (LootProbability lootProbability in lootProbabilities)
        {
            lootProbability.probability /= totalProbability;
        }
    }
}
