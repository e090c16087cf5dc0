/*
 * Drives combat components through simulated frames and seconds from EngineHost, then checks what
 * reached the targets. Body builds a target on a team and PlayGruntAttack builds a running attack,
 * and every DamageInfo a target raises lands in a list the test inspects. Private fields are set
 * by name through Set before activation, so each component wakes already configured. Time moves
 * only when EngineHost.Seconds or Frame is called, so each assertion checks the state at a known
 * total elapsed time.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Example.PlayerBuilder;

namespace PRIDETIX.Tests
{
    /// <summary>Jobs 10, 11, 12, 31 and 34's kill-all code: attacks, hitboxes, projectiles, boss
    /// platforms; then the damage rules under them.</summary>
    public partial class CombatTests : EngineTest
    {
        /// <summary>A body on the Hitbox layer: a root of the team with one box collider of size 1.</summary>
        private static HitboxRoot Body(string name, DamageTeam team, Vector3 position, List<DamageInfo> hits)
        {
            // Built inactive so the team field and the child hitbox are both in place before
            // SetActive(true) at the end wakes the root.
            GameObject go = Inactive(name, typeof(HitboxRoot));
            go.transform.position = position;
            HitboxRoot root = go.GetComponent<HitboxRoot>();
            Set(root, "_damageTeam", team);
            var part = new GameObject(name + " hitbox");
            // The collider sits on a child on the Hitbox layer; SetParent with false keeps its
            // local position at zero, so the default size-1 box is centred on the root's position.
            part.layer = LayerMask.NameToLayer("Hitbox");
            part.transform.SetParent(go.transform, false);
            part.AddComponent<BoxCollider>();
            part.AddComponent<HitboxCollider>();
            go.SetActive(true);
            // Every DamageInfo the root raises is appended to the caller's list, which is how the
            // tests count hits and read their amounts.
            root.hitEvent.AddListener(hits.Add);
            return root;
        }

        /// <summary>Plays a copy of the attack prefab with one grunt action at the given time; grunts counts them.</summary>
        private static Attack PlayGruntAttack(GameObject prefab, float eventTime, out System.Func<int> grunts)
        {
            // The grunt action is parented under the prefab before Instantiate so the copy carries
            // it as a child; the prefab object itself is never played.
            var grunt = new GameObject("Grunt").AddComponent<AttackAction_CombatGrunt>();
            Set(grunt, "_eventTime", eventTime);
            grunt.transform.SetParent(prefab.transform, false);
            Attack attack = Object.Instantiate(prefab.GetComponent<Attack>());
            attack.gameObject.SetActive(true);
            // PlayAttack is given null; the listener is attached right after, before any time has
            // elapsed, so a grunt with a positive event time is not missed.
            attack.PlayAttack(null);
            int count = 0;
            ((AttackAction_CombatGrunt)attack.attackActions[0]).gruntEvent.AddListener(() => count++);
            // The count is read through a closure, since an out int would be a snapshot and would
            // never see later grunts.
            grunts = () => count;
            return attack;
        }

        /// <summary>
        /// Waits add up to 0.1, 0.3, 0.6 and 0.8 s: the grunt at 0.2 fires between the first two
        /// checks, the 0.5 s length ends between the second and third, and the 0.7 s lifetime has
        /// run out by the last.
        /// </summary>
        [Fact]
        public void AttackSamplesItsActionsThenFinishesAndGoes()
        {
            GameObject prefab = Inactive("Swing", typeof(Attack));
            Set(prefab.GetComponent<Attack>(), "_length", 0.5f);
            Set(prefab.GetComponent<Attack>(), "_lifetime", 0.7f);
            Attack attack = PlayGruntAttack(prefab, 0.2f, out System.Func<int> grunts);

            EngineHost.Seconds(0.1f);
            Assert.Equal(0, grunts());
            EngineHost.Seconds(0.2f);
            Assert.Equal(1, grunts());
            Assert.False(attack.attackFinished);
            EngineHost.Seconds(0.3f);
            Assert.True(attack.attackFinished);
            Assert.Equal(1, grunts());
            EngineHost.Seconds(0.2f);
            // Compares with == null, not Assert.Null, because a destroyed Unity object is still a
            // live C# reference and only Unity's overloaded equality reports it as null.
            Assert.True(attack == null);
        }

        /// <summary>
        /// The attack is ended at 0.2 s, before its grunt's 0.5 s event time, and the wait to 0.7 s
        /// shows the event never fires afterwards and the attack object is gone.
        /// </summary>
        [Fact]
        public void TerminatedAttackFiresNothingMore()
        {
            Attack attack = PlayGruntAttack(Inactive("Swing", typeof(Attack)), 0.5f, out System.Func<int> grunts);

            EngineHost.Seconds(0.2f);
            attack.TerminateAttack();
            EngineHost.Seconds(0.5f);

            Assert.Equal(0, grunts());
            Assert.True(attack == null);
        }

        /// <summary>
        /// Moving along +z, as the force check on z expects, a bolt at 10 units per second from the
        /// origin reaches the body at z = 5 after about 0.5 s, well inside the 1 s run.
        /// </summary>
        [Fact]
        public void ProjectileFlyingIntoEnemyHitboxDamagesAndPushesIt()
        {
            var hits = new List<DamageInfo>();
            Body("Player", DamageTeam.Player1, new Vector3(0, 0, 5), hits);
            GameObject shot = Inactive("Bolt", typeof(Projectile_Straight), typeof(ProjectileHit_Damage));
            Set(shot.GetComponent<Projectile>(), "_speed", 10f);
            Set(shot.GetComponent<Projectile>(), "_size", new Vector2(0.2f, 0.2f));
            Set(shot.GetComponent<Projectile>(), "_damageTeam", DamageTeam.Enemy);
            Set(shot.GetComponent<ProjectileHit_Damage>(), "_projectile", shot.GetComponent<Projectile>());
            Set(shot.GetComponent<ProjectileHit_Damage>(), "_damage", 15f);
            Set(shot.GetComponent<ProjectileHit_Damage>(), "_force", 4f);
            shot.SetActive(true);
            Projectile projectile = shot.GetComponent<Projectile>();

            projectile.Fire();
            EngineHost.Seconds(1f);

            // One hit carrying the full 15 damage and a force of 4 along z, compared to three
            // decimals, and the projectile no longer exists afterwards.
            Assert.Single(hits);
            Assert.Equal(15f, hits[0].amount);
            Assert.Equal(4f, hits[0].force.z, 3);
            Assert.True(projectile == null);
        }

        /// <summary>
        /// Same speed as above, but the Enemy bolt passes the Enemy body at z = 3; after 1 s at 10
        /// units per second it should be near z = 10, and &gt; 9 leaves room for frame steps.
        /// </summary>
        [Fact]
        public void ProjectileFliesThroughItsOwnTeam()
        {
            var hits = new List<DamageInfo>();
            Body("Grunt", DamageTeam.Enemy, new Vector3(0, 0, 3), hits);
            GameObject shot = Inactive("Bolt", typeof(Projectile_Straight));
            Set(shot.GetComponent<Projectile>(), "_speed", 10f);
            Set(shot.GetComponent<Projectile>(), "_damageTeam", DamageTeam.Enemy);
            shot.SetActive(true);
            shot.GetComponent<Projectile>().Fire();

            EngineHost.Seconds(1f);

            Assert.True(shot.transform.position.z > 9f);
        }

        [Fact]
        public void KillAllCodeHitsEveryEnemyButNotThePlayers()
        {
            // Boot is given the assembly holding Cheats and null where the other boot call passes
            // a scene name.
            EngineHost.Boot(typeof(Cheats).Assembly, null);
            var enemyHits = new List<DamageInfo>();
            var playerHits = new List<DamageInfo>();
            Body("Grunt", DamageTeam.Enemy, Vector3.zero, enemyHits);
            Body("Player", DamageTeam.Player1, Vector3.right * 3, playerHits);

            // Each key is held for one frame and released for one, so K, I, L, L arrive as four
            // separate presses; the release frame between the two Ls lets the second count as a
            // new press.
            foreach (KeyCode key in new[] { KeyCode.K, KeyCode.I, KeyCode.L, KeyCode.L })
            {
                Input.SetKey(key, true);
                EngineHost.Frame();
                Input.SetKey(key, false);
                EngineHost.Frame();
            }

            Assert.Single(enemyHits);
            // The Enemy body gets exactly one hit of 100000 and the Player1 body none.
            Assert.Equal(100000f, enemyHits[0].amount);
            Assert.Empty(playerHits);
        }

        [Fact]
        public void MinibossPlatformsToggleOneByOneInOrder()
        {
            // With one second per platform, hiding turns P1 off at the first frame, P2 after 1 s
            // and P3 after 2 s; showing restarts from P1, so one frame later only P1 is back on.
            GameObject go = Inactive("Level", typeof(Miniboss_LevelController));
            var platforms = new List<GameObject> { new GameObject("P1"), new GameObject("P2"), new GameObject("P3") };
            var level = go.GetComponent<Miniboss_LevelController>();
            Set(level, "_levelObjects", platforms);
            Set(level, "_waitTimePerPlatform", 1f);
            go.SetActive(true);

            level.HidePlatforms();
            EngineHost.Frame();
            Assert.Equal(new[] { false, true, true }, platforms.ConvertAll(p => p.activeSelf));
            EngineHost.Seconds(1f);
            Assert.Equal(new[] { false, false, true }, platforms.ConvertAll(p => p.activeSelf));
            EngineHost.Seconds(1f);
            Assert.Equal(new[] { false, false, false }, platforms.ConvertAll(p => p.activeSelf));

            level.ShowPlatforms();
            EngineHost.Frame();
            Assert.Equal(new[] { true, false, false }, platforms.ConvertAll(p => p.activeSelf));
        }

        /// <summary>
        /// Rows read target, attacker, expected: enemies and players hurt each other, two player
        /// teams do not, a team does not hurt itself, and a Neutral target takes Enemy damage.
        /// </summary>
        [Theory]
        [InlineData(DamageTeam.Enemy, DamageTeam.Player1, true)]
        [InlineData(DamageTeam.Player1, DamageTeam.Player2, false)]
        [InlineData(DamageTeam.Enemy, DamageTeam.Enemy, false)]
        [InlineData(DamageTeam.Neutral, DamageTeam.Enemy, true)]
        public void DamageTeams(DamageTeam target, DamageTeam attacker, bool hurts)
        {
            Assert.Equal(hurts, HitboxRoot.CanDamageTeam(target, attacker));
        }

        /// <summary>
        /// The Player1 hit passes and is scaled by the 1.5 multiplier, 20 × 1.5 = 30; the second
        /// hit comes from the root's own Enemy team and is dropped, so one entry is recorded.
        /// </summary>
        [Fact]
        public void HitboxColliderScalesDamageAndRootIgnoresFriendlyHits()
        {
            var hits = new List<DamageInfo>();
            HitboxRoot root = Body("Grunt", DamageTeam.Enemy, Vector3.zero, hits);
            HitboxCollider head = root.GetComponentInChildren<HitboxCollider>();
            Set(head, "_damageMultiplier", 1.5f);

            head.Hit(new DamageInfo { amount = 20f, damageTeam = DamageTeam.Player1 });
            head.Hit(new DamageInfo { amount = 20f, damageTeam = DamageTeam.Enemy });

            Assert.Single(hits);
            Assert.Equal(30f, hits[0].amount);
        }

        /// <summary>
        /// Taking the unrotated root's forward as +z, Front at (1, 0, 1.2) is about 40° off, inside
        /// 90°, so the 0 multiplier makes the hit 0; Behind at (1, 0, -0.2) is about 101° off, so
        /// the full 10 passes with no modifier flag.
        /// </summary>
        [Fact]
        public void ShieldTakesHitsFromTheFrontWithin90Degrees()
        {
            var hits = new List<DamageInfo>();
            HitboxRoot root = Body("Shield", DamageTeam.Enemy, Vector3.zero, hits);
            Set(root, "_directionalModifier", true);
            Set(root, "_directionalDamageMultiplier", 0f);
            Actor front = new GameObject("Front").AddComponent<Actor>();
            front.transform.position = new Vector3(1f, 0f, 1.2f);
            Actor behind = new GameObject("Behind").AddComponent<Actor>();
            behind.transform.position = new Vector3(1f, 0f, -0.2f);

            root.Hit(new DamageInfo { amount = 10f, damageTeam = DamageTeam.Player1, source = front });
            root.Hit(new DamageInfo { amount = 10f, damageTeam = DamageTeam.Player1, source = behind });

            Assert.True(hits[0].directionalModifierApplied);
            Assert.Equal(0f, hits[0].amount);
            Assert.False(hits[1].directionalModifierApplied);
            Assert.Equal(10f, hits[1].amount);
        }
    }
}
