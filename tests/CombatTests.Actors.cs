/*
 * Builds players, enemies, attacks and health from inactive objects with named fields set, then
 * runs engine time and checks combat results. These cover a light-light-heavy combo and its
 * knockback, recharge, death, revive and checkpoint respawn, enemy aggro, aggro switching and
 * loot, and enemy health bars. They also cover the Hex boss stages and volleys, enemy projectiles,
 * and stagger. AddHealth and SwingPrefab are the shared builders, FighterPlayer joins them on a
 * player, and Click presses a mouse button for a short hold. Tests that touch CustomValues clear
 * them before and after, since those values are set through static calls.
 */
using Example;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Example.PlayerBuilder;

namespace PRIDETIX.Tests
{
    /// <summary>The combat jobs through actors built as their prefabs join the classes.</summary>
    public partial class CombatTests
    {
        /// <summary>Tunes the health a player's prefab carries, or gives another actor health fed by one hitbox root of the team (a body-sized box on the Hitbox layer).</summary>
        private static Actor_HealthAndDeath AddHealth(GameObject actor, DamageTeam team, float maxHealth, float rechargeWait = 2f, float rechargeRate = 50f)
        {
            // A player from the builder already has health, so it is only tuned; any other actor
            // gets a new hitbox and health here.
            var health = actor.GetComponent<Actor_HealthAndDeath>();
            if (health == null)
            {
                var body = new GameObject("Hitbox");
                body.layer = LayerMask.NameToLayer("Hitbox");
                body.transform.SetParent(actor.transform, false);
                // Raised one unit, the box of height 2 spans from the actor's feet up to 2 units,
                // so it meets a hurtbox centred 1 unit up.
                body.transform.localPosition = Vector3.up;
                body.AddComponent<BoxCollider>().size = new Vector3(1f, 2f, 1f);
                body.AddComponent<HitboxCollider>();
                HitboxRoot root = body.AddComponent<HitboxRoot>();
                // The root carries the team, and damage reaches the health through it (see the Hit
                // calls in the tests).
                Set(root, "_damageTeam", team);
                health = actor.AddComponent<Actor_HealthAndDeath>();
                Set(health, "_hitboxRoot", root);
            }
            Set(health, "_maxHealth", maxHealth);
            Set(health, "_rechargeWaitTime", rechargeWait);
            Set(health, "_rechargeRate", rechargeRate);
            // A fixed stagger of 0.3 s; the stagger test waits 0.4 s so that it has passed.
            Set(health, "_staggerTime", 0.3f);
            return health;
        }

        /// <summary>An attack prefab: one hurtbox box 1.5 ahead over 0.1-0.3 s of a 0.4 s swing.</summary>
        private static Attack SwingPrefab(string name, float damage, DamageTeam team)
        {
            GameObject go = Inactive(name, typeof(Attack));
            // 0.4 s long and 0.5 s alive, with combo start at 0.2 s. The combo test's clicks start
            // 0.25 s apart (0.05 s hold plus 0.2 s wait), which lands after 0.2 and before the 0.4
            // s swing ends.
            Set(go.GetComponent<Attack>(), "_length", 0.4f);
            Set(go.GetComponent<Attack>(), "_lifetime", 0.5f);
            Set(go.GetComponent<Attack>(), "_comboStartTime", 0.2f);
            var hurtbox = new GameObject("Hurtbox").AddComponent<AttackAction_Hurtbox>();
            hurtbox.transform.SetParent(go.transform, false);
            // Placed 1 unit up and 1.5 ahead and scaled to 2, it covers a target standing at
            // (0,1,1.5) in front of an actor at the origin.
            hurtbox.transform.localPosition = new Vector3(0f, 1f, 1.5f);
            hurtbox.transform.localScale = new Vector3(2f, 2f, 2f);
            // The hurtbox acts only from 0.1 s to 0.3 s into the swing.
            Set(hurtbox, "_range", new Vector2(0.1f, 0.3f));
            Set(hurtbox, "_damageAmount", damage);
            // A force of 5 is what the combo test checks as knockback above 4.9 along z.
            Set(hurtbox, "_force", 5f);
            Set(hurtbox, "_damageTeam", team);
            // Active like a prefab asset, so its clones run; the prefab itself is never played.
            go.SetActive(true);
            return go.GetComponent<Attack>();
        }

        private static GameObject FighterPlayer(List<Attack> light, List<Attack> heavy)
        {
            GameObject player = PlayerBuilder.Player("Player", Vector3.zero);
            AddHealth(player, DamageTeam.Player1, 100f);
            var control = player.GetComponent<Actor_PlayerAttackControl>();
            Set(control, "_lightAttacks", light);
            Set(control, "_heavyAttacks", heavy);
            return player;
        }

        private static void Click(int button, float hold = 0.05f)
        {
            // KeyCode.Mouse0 plus the button index picks the key: 0 gives Mouse0 (light), 1 gives
            // Mouse1 (heavy).
            Input.SetKey(KeyCode.Mouse0 + button, true);
            EngineHost.Seconds(hold);
            Input.SetKey(KeyCode.Mouse0 + button, false);
        }

        [Fact]
        public void Job10_LightLightHeavyComboRunsItsAttacksAndTheHurtboxKnocksTheEnemyBack()
        {
            PlayerBuilder.Ground(Vector3.zero, new Vector3(50f, 1f, 50f));
            // Two light and three heavy prefabs. The asserts expect the heavy that ends a
            // light-light chain to be Heavy3, the third in its list, matching the combo's third
            // step.
            var light = new List<Attack> { SwingPrefab("Light1", 10f, DamageTeam.Player1), SwingPrefab("Light2", 10f, DamageTeam.Player1) };
            var heavy = new List<Attack> { SwingPrefab("Heavy1", 30f, DamageTeam.Player1), SwingPrefab("Heavy2", 30f, DamageTeam.Player1), SwingPrefab("Heavy3", 30f, DamageTeam.Player1) };
            GameObject player = FighterPlayer(light, heavy);
            player.SetActive(true);
            var hits = new List<DamageInfo>();
            // The enemy body stands where the hurtbox reaches, and hits it takes are collected in
            // the list.
            Body("Enemy", DamageTeam.Enemy, new Vector3(0f, 1f, 1.5f), hits);
            var started = new List<string>();
            player.GetComponent<Actor_Attack>().attackStartEvent.AddListener(a => started.Add(a.name));
            // Half a second lets the player settle on the ground before any input.
            EngineHost.Seconds(0.5f);

            Click(0);
            EngineHost.Seconds(0.2f);
            Click(0);
            EngineHost.Seconds(0.2f);
            Click(1);
            EngineHost.Seconds(1f);

            Assert.Equal(3, started.Count);
            Assert.StartsWith("Light1", started[0]);
            Assert.StartsWith("Light2", started[1]);
            Assert.StartsWith("Heavy3", started[2]);
            // One hit per swing; the third one, from a heavy, carries at least 30.
            Assert.Equal(3, hits.Count);
            Assert.True(hits[2].amount >= 30f);
            Assert.True(hits[0].force.z > 4.9f, "knockback " + hits[0].force);
        }

        [Fact]
        public void Job11_DamageRechargesThenDeathReviveAndTheDeathBoxSendsPlayersToTheCheckpoint()
        {
            EngineHost.Boot(typeof(Death).Assembly, null);
            PlayerBuilder.Ground(Vector3.zero, new Vector3(200f, 1f, 200f));
            GameObject player = PlayerBuilder.Player("Player", Vector3.zero);
            Actor_HealthAndDeath health = AddHealth(player, DamageTeam.Player1, 100f);
            Set(player.AddComponent<Actor_DeathReset>(), "_reviveInteractable", new GameObject("Revive"));
            player.SetActive(true);
            // No damage has been taken yet, so health starts at its 100 maximum.
            EngineHost.Seconds(0.5f);

            health.hitboxRoot.Hit(new DamageInfo { amount = 30f, damageTeam = DamageTeam.Enemy });
            // 30 damage leaves 70 out of 100.
            Assert.Equal(70f, health.currentHealth, 3);
            EngineHost.Seconds(1.5f);
            // After 1.5 s the 2 s recharge wait has not ended, so health is unchanged.
            Assert.Equal(70f, health.currentHealth, 3);
            EngineHost.Seconds(1.5f);
            // At 3 s, 1 s of recharge at 50 per second would add 50, but health reads exactly 100,
            // so it stops at the maximum.
            Assert.Equal(100f, health.currentHealth, 3);

            // Killed away from the last safe ground: all players are dead, and the shared reset brings him back there.
            player.transform.position = new Vector3(20f, 0f, 0f);
            // 500 is far over the maximum, so it kills, and with one player that is every player.
            health.hitboxRoot.Hit(new DamageInfo { amount = 500f, damageTeam = DamageTeam.Enemy });
            EngineHost.Frame();
            Assert.True(Death.allPlayersDead);
            EngineHost.Seconds(3.6f);
            Assert.False(health.dead);
            // After 3.6 s he is alive again at full health and back near x 0, where the ground he
            // stood on before being moved is.
            Assert.Equal(100f, health.currentHealth, 3);
            Assert.True(player.transform.position.x < 1f, "at " + player.transform.position);

            GameObject set = Inactive("CheckPoints", typeof(CheckPointSet));
            var checkpoint = new GameObject("CheckPoint").AddComponent<TriggerObject_CheckPoint>();
            checkpoint.transform.SetParent(set.transform, false);
            var respawn = new GameObject("Respawn");
            respawn.transform.position = new Vector3(30f, 0f, 30f);
            Set(checkpoint, "_respawnLocation", respawn.transform);
            var deathBox = new GameObject("DeathBox").AddComponent<TriggerObject_DeathBox>();
            deathBox.transform.SetParent(set.transform, false);
            set.SetActive(true);

            // The triggers are fired through their events directly, with no physics contact: first
            // the checkpoint, then the death box.
            checkpoint.triggerEvent.Invoke(checkpoint);
            deathBox.triggerEvent.Invoke(deathBox);
            EngineHost.Seconds(3f);

            // Within 3 s the player ends up within 1.5 of the checkpoint's respawn point at
            // (30,0,30).
            Assert.True(Vector3.Distance(respawn.transform.position, player.transform.position) < 1.5f, "at " + player.transform.position);
        }

        [Fact]
        public void Job12_EnemyTakesAggroOnTheNearestPlayerAndDropsLootOnDeath()
        {
            PlayerBuilder.Ground(Vector3.zero, new Vector3(200f, 1f, 200f));
            GameObject far = PlayerBuilder.Player("Far", new Vector3(0f, 0f, 20f));
            GameObject near = PlayerBuilder.Player("Near", new Vector3(0f, 0f, -8f));
            GameObject enemy = Inactive("Enemy", typeof(Actor), typeof(Actor_Enemy));
            Actor_HealthAndDeath enemyHealth = AddHealth(enemy, DamageTeam.Enemy, 20f);
            var coin = new GameObject("Coin");
            // The loot entry type is non-public and nested in the enemy class, so it is created
            // and filled by reflection.
            var loot = System.Activator.CreateInstance(typeof(Actor_Enemy).GetNestedType("LootProbability", System.Reflection.BindingFlags.NonPublic));
            // Probability 1 makes the drop certain, and count 3 gives three coins.
            Set(loot, "probability", 1f);
            Set(loot, "prefab", coin);
            Set(loot, "count", 3);
            var lootList = (System.Collections.IList)System.Activator.CreateInstance(typeof(List<>).MakeGenericType(loot.GetType()));
            lootList.Add(loot);
            Set(enemy.GetComponent<Actor_Enemy>(), "lootProbabilities", lootList);
            far.SetActive(true);
            near.SetActive(true);
            enemy.SetActive(true);
            EngineHost.Seconds(0.5f);

            // Near is 8 away and Far is 20, so aggro goes to Near.
            Assert.Same(near.GetComponent<Actor>(), enemy.GetComponent<Actor_Enemy>().aggroTarget);
            Assert.True(near.GetComponent<Actor_Player>().HasAggro());

            // Every object has one Transform, so counting Transforms counts objects; the coin has
            // no children, so each copy adds one.
            int coinsBefore = Object.FindObjectsOfType<Transform>().Length;
            // 50 damage against 20 maximum health kills the enemy.
            enemyHealth.hitboxRoot.Hit(new DamageInfo { amount = 50f, damageTeam = DamageTeam.Player1 });
            EngineHost.Frame();

            Assert.True(enemyHealth.dead);
            Assert.Equal(coinsBefore + 3, Object.FindObjectsOfType<Transform>().Length);
        }

        [Fact]
        public void Job12_InCoOpTheEnemySwitchesAggroToTheOtherPlayerWhenItsTimerRunsOut()
        {
            PlayerBuilder.Ground(Vector3.zero, new Vector3(200f, 1f, 200f));
            GameObject other = PlayerBuilder.Player("Other", new Vector3(0f, 0f, 20f));
            GameObject near = PlayerBuilder.Player("Near", new Vector3(0f, 0f, -8f));
            GameObject enemy = Inactive("Enemy", typeof(Actor), typeof(Actor_Enemy), typeof(Actor_Attack));
            Set(enemy.GetComponent<Actor_Attack>(), "_yawRotator", enemy.transform);
            other.SetActive(true);
            near.SetActive(true);
            enemy.SetActive(true);
            EngineHost.Seconds(0.5f);
            Assert.Same(near.GetComponent<Actor>(), enemy.GetComponent<Actor_Enemy>().aggroTarget);

            // Setting the switch timer to zero makes it run out on the next frame.
            Set(enemy.GetComponent<Actor_Enemy>(), "_timeUntilSwitchAggro", 0f);
            EngineHost.Frame();

            // The test expects aggro to move to the other player even though that player is
            // farther away.
            Assert.Same(other.GetComponent<Actor>(), enemy.GetComponent<Actor_Enemy>().aggroTarget);
        }

        [Fact]
        public void Job12_ShieldStunnedEnemyThatSwitchesAggroRecoversFromTheStun()
        {
            PlayerBuilder.Ground(Vector3.zero, new Vector3(200f, 1f, 200f));
            GameObject other = PlayerBuilder.Player("Other", new Vector3(0f, 0f, 20f));
            GameObject near = PlayerBuilder.Player("Near", new Vector3(0f, 0f, -8f));
            GameObject enemy = Inactive("Shield", typeof(CharacterController), typeof(Actor), typeof(Actor_MovementSimple), typeof(Actor_Enemy), typeof(Actor_Attack), typeof(Actor_EnemyAI_Shield));
            Set(enemy.GetComponent<Actor_MovementSimple>(), "_characterController", enemy.GetComponent<CharacterController>());
            Set(enemy.GetComponent<Actor_Attack>(), "_yawRotator", enemy.transform);
            var shield = enemy.GetComponent<Actor_EnemyAI_Shield>();
            Set(shield, "_weight", 1f);
            // The shield's own attack deals 0 damage, so it cannot harm the players during the
            // test.
            Set(shield, "_attackPrefab", SwingPrefab("Bash", 0f, DamageTeam.Enemy));
            Set(shield, "_shieldStunParticles", new GameObject("Stars").AddComponent<ParticleSystem>());
            Set(shield, "_dizzyEffect", new GameObject("Dizzy"));
            // Health this large keeps the enemy alive through up to 200 hits of 1.
            Actor_HealthAndDeath health = AddHealth(enemy, DamageTeam.Enemy, 100000f);
            other.SetActive(true);
            near.SetActive(true);
            enemy.SetActive(true);
            EngineHost.Seconds(0.5f);

            // Sourceless hits strike the shield; past the buildup each one may stun.
            for (int i = 0; i < 200 && !shield.shieldStunned; i++)
            {
                health.hitboxRoot.Hit(new DamageInfo { amount = 1f, damageTeam = DamageTeam.Player1 });
                EngineHost.Seconds(0.1f);
            }
            Assert.True(shield.shieldStunned);
            // The enemy is switched to the other player while still stunned.
            Set(enemy.GetComponent<Actor_Enemy>(), "_timeUntilSwitchAggro", 0f);
            EngineHost.Seconds(5f);

            // Five seconds after the switch, the stun is over.
            Assert.False(shield.shieldStunned);
        }

        [Fact]
        public void Job12_HealthBarsWaitForAnEnemyToAggroThenShowOneBarForIt()
        {
            PlayerBuilder.Ground(Vector3.zero, new Vector3(200f, 1f, 200f));
            GameObject player = PlayerBuilder.Player("Player", new Vector3(0f, 0f, -8f));
            player.SetActive(true);
            GameObject bar = new GameObject("Bar", typeof(RectTransform), typeof(CanvasGroup), typeof(HUD_EnemyHealthBar));
            // Parented under an inactive object, the bar prefab stays inactive and does not run
            // itself.
            bar.transform.SetParent(Inactive("Prefabs").transform);
            Set(bar.GetComponent<HUD_EnemyHealthBar>(), "_fader", bar.GetComponent<CanvasGroup>());
            Set(bar.GetComponent<HUD_EnemyHealthBar>(), "_bar", new GameObject("Fill").AddComponent<UnityEngine.UI.Slider>());
            Set(bar.GetComponent<HUD_EnemyHealthBar>(), "_damageBar", new GameObject("Damage").AddComponent<UnityEngine.UI.Slider>());
            Set(bar.GetComponent<HUD_EnemyHealthBar>(), "_crit", new GameObject("Crit", typeof(RectTransform)).transform);
            var bars = (RectTransform)new GameObject("Bars", typeof(RectTransform)).transform;
            HUD hud = HudTests.Hud<HUD_EnemyHealthBars>(out _, e => { Set(e, "_healthBarPrefab", bar); Set(e, "_parent", bars); });
            // The HUD canvas renders with the player's camera.
            hud.canvas.worldCamera = player.GetComponent<Actor_Camera2>().camera;
            EngineHost.Seconds(0.5f);

            GameObject enemy = Inactive("Enemy", typeof(Actor), typeof(Actor_Enemy));
            AddHealth(enemy, DamageTeam.Enemy, 20f);
            enemy.SetActive(true);
            EngineHost.Seconds(0.5f);
            // A bar for the enemy appears under the bars parent only after the enemy exists and
            // has had time to take aggro.
            Assert.Same(enemy.GetComponent<Actor>(), bars.GetComponentInChildren<HUD_EnemyHealthBar>().parentActor);
        }

        [Fact]
        public void Job31_HexLeavesTheShieldStageAndIsRevivedIntoTheStairsStage()
        {
            // Values left by an earlier test could change Hex's stage, so they are cleared here
            // and again at the end.
            CustomValues.ClearAllValues();
            PlayerBuilder.Ground(Vector3.zero, new Vector3(200f, 1f, 200f));
            PlayerBuilder.Player("Player", new Vector3(0f, 0f, -20f)).SetActive(true);
            GameObject hex = Inactive("Hex", typeof(CharacterController), typeof(Actor), typeof(Actor_Movement_Hex), typeof(Actor_Enemy), typeof(Actor_Attack), typeof(Actor_EnemyAI_Hex));
            hex.transform.position = new Vector3(0f, 3f, 0f);
            Set(hex.GetComponent<Actor_Movement_Hex>(), "_characterController", hex.GetComponent<CharacterController>());
            Set(hex.GetComponent<Actor_Attack>(), "_yawRotator", hex.transform);
            Set(hex.GetComponent<Actor_EnemyAI_Hex>(), "_runSpeed", 5f);
            Actor_HealthAndDeath health = AddHealth(hex, DamageTeam.Enemy, 100f);
            GameObject arena = Inactive("HexAttack", typeof(HexFight_HexAttack));
            var hexAttack = arena.GetComponent<HexFight_HexAttack>();
            var fightStart = new GameObject("FightStart").transform;
            fightStart.position = new Vector3(10f, 3f, 0f);
            Set(hexAttack, "_hexAi", hex.GetComponent<Actor_EnemyAI_Hex>());
            Set(hexAttack, "_hexHealth", health);
            Set(hexAttack, "_projectileParent", new GameObject("Projectiles"));
            Set(hexAttack, "_fightStartPos", fightStart);
            hex.SetActive(true);
            arena.SetActive(true);
            int stairs = 0;
            hexAttack.stairsEvent.AddListener(() => stairs++);
            EngineHost.Seconds(0.5f);
            // Hex starts in the traversal stage.
            Assert.Equal(Actor_EnemyAI_Hex.HexStage.Stage1_Traversal, hex.GetComponent<Actor_EnemyAI_Hex>().stage);

            // The crystal count is set to 3 directly.
            CustomValues.SetCustomValue("HexFight_Stage2_CrystalsSmashed", 3);
            EngineHost.Seconds(3f);
            // Within 3 s Hex has moved to the fight start point at (10,3,0).
            Assert.True(Vector3.Distance(fightStart.position, hex.transform.position) < 0.5f, "at " + hex.transform.position);

            // 1000 damage is ten times the 100 maximum health.
            health.hitboxRoot.Hit(new DamageInfo { amount = 1000f, damageTeam = DamageTeam.Player1 });

            Assert.False(health.dead);
            Assert.Equal(100f, health.currentHealth, 3);
            // Hex does not die: it is back at 100 health and in the stairs stage, and the stairs
            // event has fired once.
            Assert.Equal(Actor_EnemyAI_Hex.HexStage.Stage3_Stairs, hex.GetComponent<Actor_EnemyAI_Hex>().stage);
            Assert.Equal(1, stairs);
            CustomValues.ClearAllValues();
        }

        [Fact]
        public void HexVolleyRestartedByAValueChangeKeepsItsUnfiredProjectiles()
        {
            CustomValues.ClearAllValues();
            PlayerBuilder.Ground(Vector3.zero, new Vector3(50f, 1f, 50f));
            PlayerBuilder.Player("Player", Vector3.zero).SetActive(true);
            GameObject arena = Inactive("HexAttack", typeof(HexFight_HexAttack));
            var hexAttack = arena.GetComponent<HexFight_HexAttack>();
            var projectiles = new GameObject("Projectiles");
            Set(hexAttack, "_projectileParent", projectiles);
            Set(hexAttack, "_projectilePrefab", Inactive("Ball", typeof(Projectile_Arced)).GetComponent<Projectile_Arced>());
            Set(hexAttack, "_timeBetweenCreateProjectile", 0.1f);
            // A fixed 10 s gap between volleys means no second volley can start in this test's 1
            // s.
            Set(hexAttack, "_timeBetweenShotsRange", new Vector2(10f, 10f));
            // Each volley makes exactly 3 projectiles, one every 0.1 s.
            Set(hexAttack, "_projectileAmtRange", new Vector2Int(3, 3));
            arena.SetActive(true);
            EngineHost.Frame();

            CustomValues.SetCustomValue("HexFight_Stage2_HexAttacking", 1);
            EngineHost.Seconds(0.5f);
            // A different value is changed partway through the volley.
            CustomValues.SetCustomValue("HexFight_Other", 1);
            EngineHost.Seconds(0.5f);

            // Exactly 3 projectiles exist: the change does not add a second set or drop the ones
            // already made.
            Assert.Equal(3, projectiles.transform.childCount);
            CustomValues.ClearAllValues();
        }

        [Fact]
        public void Job12_AggroedEnemyAttacksWithAProjectileThatHurtsThePlayer()
        {
            PlayerBuilder.Ground(Vector3.zero, new Vector3(200f, 1f, 200f));
            GameObject player = PlayerBuilder.Player("Player", new Vector3(0f, 0f, -8f));
            // The 10 s recharge wait keeps any damage from being undone before the check at 6 s.
            Actor_HealthAndDeath playerHealth = AddHealth(player, DamageTeam.Player1, 100f, 10f);

            // The bolt prefab waits far below the level; its clones fire on Start.
            GameObject bolt = Inactive("Bolt", typeof(Projectile_Straight), typeof(ProjectileHit_Damage));
            bolt.transform.position = Vector3.down * 500f;
            Set(bolt.GetComponent<Projectile>(), "_fireOnStart", true);
            Set(bolt.GetComponent<Projectile>(), "_speed", 20f);
            Set(bolt.GetComponent<Projectile>(), "_size", new Vector2(0.2f, 0.2f));
            Set(bolt.GetComponent<Projectile>(), "_damageTeam", DamageTeam.Enemy);
            // The damage part is pointed at the projectile on the same object.
            Set(bolt.GetComponent<ProjectileHit_Damage>(), "_projectile", bolt.GetComponent<Projectile>());
            Set(bolt.GetComponent<ProjectileHit_Damage>(), "_damage", 10f);
            bolt.SetActive(true);
            GameObject shoot = Inactive("Shoot", typeof(Attack));
            Set(shoot.GetComponent<Attack>(), "_length", 1f);
            var spawner = new GameObject("Spawner").AddComponent<AttackAction_Projectile>();
            spawner.transform.SetParent(shoot.transform, false);
            spawner.transform.localPosition = new Vector3(0f, 1.5f, 1f);
            // The spawner fires the bolt 0.1 s into the 1 s attack, 1.5 up and 1 ahead of the
            // enemy.
            Set(spawner, "_eventTime", 0.1f);
            Set(spawner, "_prefab", bolt);
            shoot.SetActive(true);

            GameObject enemy = Inactive("Enemy", typeof(Actor), typeof(Actor_Enemy), typeof(Actor_Attack), typeof(Actor_EnemyAttackControl));
            Set(enemy.GetComponent<Actor_Attack>(), "_yawRotator", enemy.transform);
            Set(enemy.GetComponent<Actor_EnemyAttackControl>(), "_attackPrefabs", new List<Attack> { shoot.GetComponent<Attack>() });
            AddHealth(enemy, DamageTeam.Enemy, 20f);
            var attacks = 0;
            enemy.GetComponent<Actor_Attack>().attackStartEvent.AddListener(a => attacks++);
            player.SetActive(true);
            enemy.SetActive(true);

            // The attack control rests 2-4 s between bursts, and a burst can fall in the first 0.3 s
            // while the fresh enemy still counts as staggered.
            EngineHost.Seconds(6f);

            Assert.True(attacks > 0);
            // One 10-damage bolt is enough to bring health from 100 to 90 or less.
            Assert.True(playerHealth.currentHealth <= 90f, "health " + playerHealth.currentHealth);
        }

        [Fact]
        public void HitStaggersCancelsTheSwingAndBlocksAttacksUntilTheStaggerEnds()
        {
            PlayerBuilder.Ground(Vector3.zero, new Vector3(50f, 1f, 50f));
            var light = new List<Attack> { SwingPrefab("Light1", 10f, DamageTeam.Player1), SwingPrefab("Light2", 10f, DamageTeam.Player1) };
            GameObject player = FighterPlayer(light, new List<Attack>());
            player.SetActive(true);
            EngineHost.Seconds(0.5f);
            var attack = player.GetComponent<Actor_Attack>();
            var health = player.GetComponent<Actor_HealthAndDeath>();
            Click(0);
            // The click has started a swing.
            Assert.True(attack.attacking);

            health.hitboxRoot.Hit(new DamageInfo { amount = 5f, damageTeam = DamageTeam.Enemy });

            // The 5-damage hit starts a stagger, drops the current attack, and makes TryAttack
            // refuse.
            Assert.True(health.staggering);
            Assert.Null(attack.currentAttack);
            Assert.False(attack.TryAttack(light[0]));
            // 0.4 s is longer than the 0.3 s stagger time that AddHealth sets.
            EngineHost.Seconds(0.4f);
            Assert.False(health.staggering);
            Assert.True(attack.TryAttack(light[0]));
        }
    }
}
