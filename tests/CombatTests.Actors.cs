using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace PRIDETIX.Tests
{
    /// <summary>The combat jobs through actors built as their prefabs join the classes.</summary>
    public partial class CombatTests
    {
        /// <summary>Gives an actor health fed by one hitbox root of the team (a body-sized box on the Hitbox layer).</summary>
        private static Actor_HealthAndDeath AddHealth(GameObject actor, DamageTeam team, float maxHealth, float rechargeWait = 2f, float rechargeRate = 50f)
        {
            var body = new GameObject("Hitbox");
            body.layer = LayerMask.NameToLayer("Hitbox");
            body.transform.SetParent(actor.transform, false);
            body.transform.localPosition = Vector3.up;
            body.AddComponent<BoxCollider>().size = new Vector3(1f, 2f, 1f);
            body.AddComponent<HitboxCollider>();
            HitboxRoot root = body.AddComponent<HitboxRoot>();
            Set(root, "_damageTeam", team);
            var health = actor.AddComponent<Actor_HealthAndDeath>();
            Set(health, "_maxHealth", maxHealth);
            Set(health, "_rechargeWaitTime", rechargeWait);
            Set(health, "_rechargeRate", rechargeRate);
            Set(health, "_staggerTime", 0.3f);
            Set(health, "_hitboxRoot", root);
            return health;
        }

        /// <summary>An attack prefab: one hurtbox box 1.5 ahead over 0.1-0.3 s of a 0.4 s swing.</summary>
        private static Attack SwingPrefab(string name, float damage, DamageTeam team)
        {
            GameObject go = Inactive(name, typeof(Attack));
            Set(go.GetComponent<Attack>(), "_length", 0.4f);
            Set(go.GetComponent<Attack>(), "_lifetime", 0.5f);
            Set(go.GetComponent<Attack>(), "_comboStartTime", 0.2f);
            var hurtbox = new GameObject("Hurtbox").AddComponent<AttackAction_Hurtbox>();
            hurtbox.transform.SetParent(go.transform, false);
            hurtbox.transform.localPosition = new Vector3(0f, 1f, 1.5f);
            hurtbox.transform.localScale = new Vector3(2f, 2f, 2f);
            Set(hurtbox, "_range", new Vector2(0.1f, 0.3f));
            Set(hurtbox, "_damageAmount", damage);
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
            var attack = player.AddComponent<Actor_Attack>();
            Set(attack, "_yawRotator", player.transform);
            var control = player.AddComponent<Actor_PlayerAttackControl>();
            Set(control, "_lightAttacks", light);
            Set(control, "_heavyAttacks", heavy);
            return player;
        }

        private static void Click(int button, float hold = 0.05f)
        {
            Input.SetKey(KeyCode.Mouse0 + button, true);
            EngineHost.Seconds(hold);
            Input.SetKey(KeyCode.Mouse0 + button, false);
        }

        [Fact]
        public void Job10_LightLightHeavyComboRunsItsAttacksAndTheHurtboxKnocksTheEnemyBack()
        {
            PlayerBuilder.Ground(Vector3.zero, new Vector3(50f, 1f, 50f));
            var light = new List<Attack> { SwingPrefab("Light1", 10f, DamageTeam.Player1), SwingPrefab("Light2", 10f, DamageTeam.Player1) };
            var heavy = new List<Attack> { SwingPrefab("Heavy1", 30f, DamageTeam.Player1), SwingPrefab("Heavy2", 30f, DamageTeam.Player1), SwingPrefab("Heavy3", 30f, DamageTeam.Player1) };
            GameObject player = FighterPlayer(light, heavy);
            player.SetActive(true);
            var hits = new List<DamageInfo>();
            Body("Enemy", DamageTeam.Enemy, new Vector3(0f, 1f, 1.5f), hits);
            var started = new List<string>();
            player.GetComponent<Actor_Attack>().attackStartEvent.AddListener(a => started.Add(a.name));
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
            Assert.Equal(3, hits.Count);
            Assert.True(hits[2].amount >= 30f);
            Assert.True(hits[0].force.z > 4.9f, "knockback " + hits[0].force);
        }

        [Fact]
        public void Job11_DamageRechargesThenDeathReviveAndTheDeathBoxSendsPlayersToTheCheckpoint()
        {
            PlayerBuilder.Ground(Vector3.zero, new Vector3(200f, 1f, 200f));
            GameObject player = PlayerBuilder.Player("Player", Vector3.zero);
            Actor_HealthAndDeath health = AddHealth(player, DamageTeam.Player1, 100f);
            player.SetActive(true);
            EngineHost.Seconds(0.5f);

            health.hitboxRoot.Hit(new DamageInfo { amount = 30f, damageTeam = DamageTeam.Enemy });
            Assert.Equal(70f, health.currentHealth, 3);
            EngineHost.Seconds(1.5f);
            Assert.Equal(70f, health.currentHealth, 3);
            EngineHost.Seconds(1.5f);
            Assert.Equal(100f, health.currentHealth, 3);

            health.hitboxRoot.Hit(new DamageInfo { amount = 500f, damageTeam = DamageTeam.Enemy });
            Assert.True(health.dead);
            health.TryRevive(0.5f);
            Assert.False(health.dead);
            Assert.Equal(50f, health.currentHealth, 3);

            GameObject set = Inactive("CheckPoints", typeof(CheckPointSet));
            var checkpoint = new GameObject("CheckPoint").AddComponent<TriggerObject_CheckPoint>();
            checkpoint.transform.SetParent(set.transform, false);
            var respawn = new GameObject("Respawn");
            respawn.transform.position = new Vector3(30f, 0f, 30f);
            Set(checkpoint, "_respawnLocation", respawn.transform);
            var deathBox = new GameObject("DeathBox").AddComponent<TriggerObject_DeathBox>();
            deathBox.transform.SetParent(set.transform, false);
            set.SetActive(true);

            checkpoint.triggerEvent.Invoke(checkpoint);
            deathBox.triggerEvent.Invoke(deathBox);
            EngineHost.Seconds(3f);

            Assert.True(Vector3.Distance(respawn.transform.position, player.transform.position) < 1.5f, "at " + player.transform.position);
        }

        [Fact]
        public void Job12_EnemyTakesAggroOnTheNearestPlayerAndDropsLootOnDeath()
        {
            PlayerBuilder.Ground(Vector3.zero, new Vector3(200f, 1f, 200f));
            GameObject far = PlayerBuilder.Player("Far", new Vector3(0f, 0f, 20f));
            GameObject near = PlayerBuilder.Player("Near", new Vector3(0f, 0f, -8f));
            AddHealth(far, DamageTeam.Player1, 100f);
            AddHealth(near, DamageTeam.Player2, 100f);
            GameObject enemy = Inactive("Enemy", typeof(Actor), typeof(Actor_Enemy));
            Actor_HealthAndDeath enemyHealth = AddHealth(enemy, DamageTeam.Enemy, 20f);
            var coin = new GameObject("Coin");
            var loot = System.Activator.CreateInstance(typeof(Actor_Enemy).GetNestedType("LootProbability", System.Reflection.BindingFlags.NonPublic));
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

            Assert.Same(near.GetComponent<Actor>(), enemy.GetComponent<Actor_Enemy>().aggroTarget);
            Assert.True(near.GetComponent<Actor_Player>().HasAggro());

            int coinsBefore = Object.FindObjectsOfType<Transform>().Length;
            enemyHealth.hitboxRoot.Hit(new DamageInfo { amount = 50f, damageTeam = DamageTeam.Player1 });
            EngineHost.Frame();

            Assert.True(enemyHealth.dead);
            Assert.Equal(coinsBefore + 3, Object.FindObjectsOfType<Transform>().Length);
        }
    }
}
