/*
 * Runs the second stage of the Hex fight as a chain of listeners on
 * CustomValues.valueUpdatedEvent. When HexFight_Stage2_HexPosition is 1, the hex moves inside its
 * shield. While HexFight_Stage2_HexAttacking is 1, a coroutine creates projectiles around the hex
 * and fires them at the first player in volleys. Once three crystals are smashed, the attack ends
 * and the hex moves to the fight start. Reaching the platform starts Stage2_Fight, and the hex's
 * first death revives it, sets the stairs stage and raises stairsEvent.
 */
using UnityEngine;
using System.Collections.Generic;
using PRIDETIX.Common.Utility;
using PRIDETIX.Common.GameEvents;
using System.Collections;

public class HexFight_HexAttack : MonoBehaviour
{
    [SerializeField] Actor_EnemyAI_Hex _hexAi;
    [SerializeField] Actor_HealthAndDeath _hexHealth;

    [SerializeField] GameObject _projectileParent;
    [SerializeField] Projectile_Arced _projectilePrefab;
    [SerializeField] float _timeBetweenCreateProjectile = 1;
    [SerializeField] HexFight_EarlyWarningRing _earlyWarningPrefab;
    [SerializeField] float _attackDiameter;
    [SerializeField] Vector2 _timeBetweenVolleyRange;
    [SerializeField] Vector2 _timeBetweenShotsRange;
    [SerializeField] Vector2Int _projectileAmtRange;

    [SerializeField] Transform _inShieldPos;

    [SerializeField] Transform _fightStartPos;
    [SerializeField] List<Transform> _fightPositions;

    [SerializeField] List<GameEventTrigger> _StartHexFightTriggers;
    [SerializeField] List<GameEventTrigger> _Stage_2_StartFight_Triggers;
    [SerializeField] List<GameEventTrigger> _endStage_2_Triggers;

    Actor _player;

    /// <summary>
    /// Highest HexFight_Stage2_CrystalsSmashed seen so far; it never decreases, and it scales the
    /// projectile count and timings.
    /// </summary>
    int _previousCrystalsDestroyedValue;
    /// <summary>
    /// Projectiles created but not yet fired; the firing loop always takes index 0 and removes it
    /// only after a successful shot.
    /// </summary>
    List<Projectile_Arced> _castedProjectiles = new List<Projectile_Arced>();

    private void Start() {

        // Requires at least one registered player by Start; that first player is the target of
        // every shot.
        _player = Actor_Player.players[0];

        CustomValues.valueUpdatedEvent.AddListener(UpdateValues);
        //when the hex has reached the spawn point inside the shield, allow the crystals to be shot at
        CustomValues.valueUpdatedEvent.AddListener(UpdateHexPosition);
        //update attacking projectiles state
        CustomValues.valueUpdatedEvent.AddListener(InitiateAttack);

    }

    void HexDeath(DamageInfo info) {
        _hexHealth.dieEvent.RemoveListener(HexDeath);
        // The hex is revived before it moves to the stairs stage; the listener removes itself
        // first, so only the first death is handled here.
        _hexHealth.Revive();
        _hexAi.SetStage(Actor_EnemyAI_Hex.HexStage.Stage3_Stairs);
        GameEventManager.Execute(_endStage_2_Triggers);
        stairsEvent?.Invoke();
    }

    void UpdateValues() {
        int currentValue = CustomValues.GetCustomValue("HexFight_Stage2_CrystalsSmashed");
        // Keeps the maximum, so a lower value arriving later is ignored.
        if (_previousCrystalsDestroyedValue < currentValue) {
            _previousCrystalsDestroyedValue = currentValue;
            Debug.Log("previouscrystaldestroyedvalue updated: " + _previousCrystalsDestroyedValue);
        }

        // More than 2 means at least 3 crystals: the stage ends, the attack listener and both
        // flags are cleared, and the projectile parent is destroyed.
        if (_previousCrystalsDestroyedValue > 2) {

            CustomValues.valueUpdatedEvent.RemoveListener(UpdateValues);

            CustomValues.SetCustomValue("HexFight_Stage2_HexAttacking", 0);
            CustomValues.SetCustomValue("HexFight_Stage2_HexShield", 0);
            CustomValues.valueUpdatedEvent.RemoveListener(InitiateAttack);
            Destroy(_projectileParent.gameObject);

            // HexCombatSetup runs only when MoveToPoint invokes the callback, while the death
            // listener is added right away.
            _hexAi.MoveToPoint(_fightStartPos.position, () => {
                HexCombatSetup();
            }, 10);

            _hexHealth.dieEvent.AddListener(HexDeath);
        }
    }

    void HexCombatSetup() {
        // Waits for HexFight_reachedPlatform, after running the stage-two fight start triggers.
        CustomValues.valueUpdatedEvent.AddListener(ListenForTrigger);

        GameEventManager.Execute(_Stage_2_StartFight_Triggers);
    }

    void ListenForTrigger() {
        if(CustomValues.GetCustomValue("HexFight_reachedPlatform") == 1) {
            CustomValues.valueUpdatedEvent.RemoveListener(ListenForTrigger);
            BeginFight();
        }
    }

    void BeginFight() {
        _hexAi.SetCombatZonePoints(_fightPositions);
        _hexAi.SetStage(Actor_EnemyAI_Hex.HexStage.Stage2_Fight);
    }

    /// <summary>
    /// Passed as MoveToPoint's third argument for the move into the shield; the move to the fight
    /// start passes 10 instead.
    /// </summary>
    public float hexMovementSpeedToShield;

    void UpdateHexPosition() {

        Debug.Log("Check UpdateHexPosition");

        if (CustomValues.GetCustomValue("HexFight_Stage2_HexPosition") == 1) {

            Debug.Log("Value is correct, update hex's position");

            CustomValues.valueUpdatedEvent.RemoveListener(UpdateHexPosition);

            // HexFight_Stage2_HexShield becomes 1 only when MoveToPoint invokes this callback.
            _hexAi.MoveToPoint(_inShieldPos.transform.position, () =>
            {
                CustomValues.SetCustomValue("HexFight_Stage2_HexShield", 1);
            }, hexMovementSpeedToShield);
        }
    }

    /// <summary>
    /// Runs on every custom value update, not only when the attacking flag changes, so each update
    /// while the flag is 1 restarts the routine.
    /// </summary>
    void InitiateAttack() {
        if(CustomValues.GetCustomValue("HexFight_Stage2_HexAttacking") == 1) {
            StartAttackRoutine();
        } else {
            StopAttackRoutine();
        }
    }

    IEnumerator _attackRoutine;

    void StartAttackRoutine() {
        // Stops any running routine first, so only one attack loop is active.
        if(_attackRoutine != null) {
            StopCoroutine(_attackRoutine);
        }
        _attackRoutine = AttackRoutine();
        StartCoroutine(_attackRoutine);
    }

    IEnumerator AttackRoutine() {
        while (true) {

            //projectiles left unfired by a restarted routine stay in the list and count toward this attack
            //create all projectiles
            for (int i = _castedProjectiles.Count; i < (int)Map.map(_previousCrystalsDestroyedValue, 0, 2, _projectileAmtRange.x, _projectileAmtRange.y); i++) {
                yield return new WaitForSeconds(_timeBetweenCreateProjectile);
                _castedProjectiles.Add(CreateProjectile());
            }
            //fire all projectiles
            while (_castedProjectiles.Count > 0) {
                // Shot and volley gaps use the same mapping into their own ranges. A shot that
                // finds no ground under the player is retried with the same projectile after
                // another gap.
                yield return new WaitForSeconds(Map.map(_previousCrystalsDestroyedValue, 0, 2, _timeBetweenShotsRange.x, _timeBetweenShotsRange.y));
                while (!FireProjectile(_castedProjectiles[0])) {
                    yield return new WaitForSeconds(Map.map(_previousCrystalsDestroyedValue, 0, 2, _timeBetweenShotsRange.x, _timeBetweenShotsRange.y));
                }
                _castedProjectiles.RemoveAt(0);
            }
            yield return new WaitForSeconds(Map.map(_previousCrystalsDestroyedValue, 0, 2, _timeBetweenVolleyRange.x, _timeBetweenVolleyRange.y));
        }
    }

    void StopAttackRoutine() {
        if(_attackRoutine != null) {
            StopCoroutine(_attackRoutine);
        }
    }



    bool FireProjectile(Projectile_Arced p) {

        Vector3 playerPos = _player.transform.position;

        // The ring is spawned at the player's position; its downward raycast decides whether this
        // shot happens.
        HexFight_EarlyWarningRing earlyWarningRing = Instantiate(_earlyWarningPrefab, playerPos, Quaternion.identity);

        earlyWarningRing.SetTarget(playerPos);

        if (earlyWarningRing.FoundTarget()) {
            playerPos = earlyWarningRing.ReturnTargetPos();
        } else {
            // No ground within 5 units above or below the player: the ring is discarded, and false
            // makes AttackRoutine retry.
            Destroy(earlyWarningRing.gameObject);
            return false;
        }

        float targetYValue = playerPos.y;
        // The arc's vertical pair runs from the hex's height, not the projectile's, to the ground
        // point's height.
        float fromYValue = transform.position.y;

        //rotate the ball in the direction of the player
        p.transform.rotation = GetRotationTowardsPlayer();
        p.Fire();
        //start arc
        p.StartArcRoutine(p.transform.position, playerPos, new Vector2(fromYValue, targetYValue));

        return true;
    }

    Quaternion GetRotationTowardsPlayer() {
        // Negating hex minus player gives the direction from the hex to the player, measured from
        // the hex rather than from the projectile.
        Vector3 directionToPlayer = -(transform.position - _player.transform.position).normalized;
        return Quaternion.LookRotation(directionToPlayer, Vector3.up);
    }

    Projectile_Arced CreateProjectile() {
        // Parenting under _projectileParent means destroying that object in UpdateValues also
        // removes every unfired projectile.
        Projectile_Arced p = Instantiate(_projectilePrefab, _projectileParent.transform);
        p.transform.position = ReturnRandomPosition();
        return p;
    }

    Vector3 ReturnRandomPosition() {
        // insideUnitSphere has radius 1, so positions fall up to _attackDiameter units from the
        // hex in any direction, including above and below it.
        Vector3 randomPos = Random.insideUnitSphere * _attackDiameter + transform.position;
        return randomPos;
    }

    /// <summary>
    /// Raised by HexDeath when the hex first dies and moves to the stairs stage.
    /// </summary>
    public SecureEvent stairsEvent { get; private set; } = new SecureEvent();
}
