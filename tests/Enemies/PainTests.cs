/*
 * Checks how enemies and the player take damage, using real punches thrown by the player in an
 * Arena level. Small test objects stand in for enemies: Grunt carries CanBeHurt with chosen
 * callbacks or settings, and Target carries no marker until a test adds one. Each test punches or
 * shoots, waits a bounded number of frames for the marker that damage produces (IsHurt, IsDying,
 * IsShieldHit), then checks health, behaviours and whether the object was deleted.
 */
using System.Linq;
using SteelAssaultCs.Engine;
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Engine.Objects;
using SteelAssaultCs.Engine.Objects.Effects;
using SteelAssaultCs.Engine.Objects.Enemies.CommonPainBehaviors;
using SteelAssaultCs.Engine.Objects.Projectiles;
using SteelAssaultCs.Engine.Systems;
using SteelAssaultCs.Geometry;
using Xunit;

namespace SteelAssaultCs.Tests
{
    public class PainTests
    {
        /// <summary>
        /// An enemy with CanBeHurt's default behaviours, standing on the floor just in front of a
        /// player at x 100, where the punch lands.
        /// </summary>
        class Grunt : GameObject
        {
            /// <summary>
            /// A 16 by 48 box placed at (112, 152) ends exactly at y 200, the top of Arena.FLOOR,
            /// so the grunt stands on the floor.
            /// </summary>
            [Component] public readonly CollisionBox box = new CollisionBox(0, 0, 16, 48);
            [Component] public Velocity vel = new Velocity();

            /// <summary>
            /// Health, physics and the hurt marker are added after creation. A null marker means
            /// CanBeHurt with its default behaviours.
            /// </summary>
            public static Grunt Make(int health, CanBeHurt marker = null)
            {
                var g = ObjectFactory.Create<Grunt>(112, 152);
                g.add(new Health(health));
                g.add(new PhysicsFlags { applyGravity = true, checkCollision = true });
                g.add(marker ?? new CanBeHurt());
                return g;
            }
        }

        /// <summary>
        /// A plain box with no health or hurt marker; tests add whatever marker they need.
        /// </summary>
        class Target : GameObject
        {
            [Component] public readonly CollisionBox box = new CollisionBox(0, 0, 16, 48);
        }

        [Fact]
        public void Punch_TakesHealthKnocksBackAndTheEnemyRecoversOnLanding()
        {
            TestGame.Run(() =>
            {
                Arena.Load(100, Arena.FLOOR);
                int exits = 0;
                // The counter records each time the hurt state ends, so the test can require
                // exactly one exit.
                var g = Grunt.Make(5, new CanBeHurt { onHurtExit = o => exits++ });
                TestLevel.Step();
                Arena.Punch();
                Arena.StepUntil(() => g.has<IsHurt>(), 10, "the hit");
                // Health drops by the damage table's punch value, and the default hurt behaviour
                // is aerial knockback with a hit spark.
                Assert.Equal(5 - DamageSystem.DEFAULT_DAMAGES[DamageType.PUNCH], g.get<Health>().amt);
                Assert.IsType<AerialKnockback>(g.get<IsHurt>().behavior);
                Assert.NotEmpty(ObjectFactory.Objs.OfType<HitSpak>());

                double x0 = g.x;
                TestLevel.Step(3);
                // Three frames after the hit the grunt moves right, away from the player at x 100,
                // and upward (negative vspeed).
                Assert.True(g.x > x0 && g.vel.vspeed < 0);      // up and away from the player
                Arena.StepUntil(() => !g.has<IsHurt>(), 60, "the landing");
                Assert.Equal(1, exits);
                // After landing, horizontal speed is zero and the floor collision flag is set.
                Assert.Equal(0, g.vel.hspeed);
                Assert.True(g.get<PhysicsFlags>().floorCollision);
            });
        }

        [Fact]
        public void KillingHit_DiesFallsAwayAndIsDeleted()
        {
            TestGame.Run(() =>
            {
                Arena.Load(100, Arena.FLOOR);
                DamageType? died = null;
                // With only 2 health, a single punch must kill. The death callback receives the
                // damage type that caused it.
                var g = Grunt.Make(2, new CanBeHurt { onDeathEnter = (o, t) => died = t });
                TestLevel.Step();
                Arena.Punch();
                Arena.StepUntil(() => g.has<IsDying>(), 10, "the killing hit");
                Assert.Equal(DamageType.PUNCH, died);
                Assert.IsType<SimpleDeath>(g.get<IsDying>().behavior);
                // A dying enemy is not also hurt, and the default SimpleDeath removes it within
                // 120 frames.
                Assert.False(g.has<IsHurt>());
                Arena.StepUntil(() => !ObjectFactory.Objs.Contains(g), 120, "the deletion");
            });
        }

        [Fact]
        public void ElectricityBall_HurtsEnemiesWithItsDamageTypeAndIsGone()
        {
            TestGame.Run(() =>
            {
                Arena.Load(40, Arena.FLOOR);
                DamageType? hurtBy = null;
                // The player stands at x 40, away from the grunt, so only the shot can hit it.
                var g = Grunt.Make(10, new CanBeHurt { onHurtEnter = (o, t) => hurtBy = t });
                TestLevel.Step();
                // The shot starts at (60, 176) with speed 4, and the damage type is read from what
                // the enemy receives.
                Projectile shot = ObjectFactory.Create<Engine.Objects.Subweapons.ElectricityBall>(60, 176);
                shot.vel.magnitude = 4;
                Arena.StepUntil(() => hurtBy != null, 20, "the hit");
                Assert.Equal(DamageType.ELECTRIC, hurtBy);
                Assert.Equal(10 - DamageSystem.DEFAULT_DAMAGES[hurtBy.Value], g.get<Health>().amt);
                TestLevel.Step();
                // One frame after the hit, the ball is gone.
                Assert.DoesNotContain(shot, ObjectFactory.Objs);
            });
        }

        [Fact]
        public void PunchedPistolSoldier_DiesItsSoldierDeathAndIsGone()
        {
            TestGame.Run(() =>
            {
                Arena.Load(100, Arena.FLOOR);
                // At x 125 the soldier is within reach of a punch from the player at x 100.
                var s = (Engine.Objects.Enemies.PistolSoldier)ObjectFactory.Create("pistolSoldier", 125, 170,
                    new System.Collections.Generic.Dictionary<string, string>(), true);
                TestLevel.Step(3);
                Arena.Punch();
                Arena.StepUntil(() => s.has<IsDying>(), 10, "the killing hit");
                // A punched pistol soldier dies with RunningSoldierDeath. Two frames later it
                // plays death and moves right, away from the player, and it is deleted within
                // DEATH_TIME + 2 frames.
                Assert.IsType<Engine.Objects.Enemies.RunningSoldier.RunningSoldierDeath>(s.get<IsDying>().behavior);
                TestLevel.Step(2);
                Assert.Equal("death", s.anim.curr());
                Assert.True(s.vel.hspeed > 0);              // thrown away from the player
                Arena.StepUntil(() => !ObjectFactory.Objs.Contains(s),
                    Engine.Objects.Enemies.RunningSoldier.RunningSoldierDeath.DEATH_TIME + 2, "the deletion");
            });
        }

        /// <summary>
        /// Two cases: the punch's damage type is in damageToIgnore, or the marker has a shield.
        /// Either way the punch does no harm, but only the shield is expected to show a shield hit.
        /// </summary>
        [Theory]
        [InlineData(true, false)]
        [InlineData(false, true)]
        public void IgnoredDamageOrAShield_TakesNoDamage(bool ignorePunch, bool shield)
        {
            TestGame.Run(() =>
            {
                Arena.Load(100, Arena.FLOOR);
                var marker = new CanBeHurt { shield = shield };
                if (ignorePunch) marker.damageToIgnore.Add(DamageType.PUNCH);
                var g = Grunt.Make(5, marker);
                TestLevel.Step();
                Arena.Punch();
                bool shieldHit = false;
                // The result is OR-ed every frame for 12 frames, so a shield hit that lasts only a
                // frame or two is still caught.
                for (int i = 0; i < 12; i++)
                {
                    TestLevel.Step();
                    shieldHit |= g.has<IsShieldHit>();
                }
                Assert.Equal(5, g.get<Health>().amt);
                Assert.False(g.has<IsHurt>() || g.has<IsDying>());
                Assert.Equal(shield, shieldHit);
            });
        }

        [Fact]
        public void EnemyBullet_HurtsThePlayerAndIsGone()
        {
            TestGame.Run(() =>
            {
                var p = Arena.Load(100, Arena.FLOOR);
                var bullet = ObjectFactory.Create<BasicEnemyBullet>(160, 165);
                // Direction 0 with a negative magnitude sends the bullet left, toward the player.
                // It must hurt the player and disappear before x 120.
                bullet.vel.magnitude = -2;
                bullet.vel.direction = 0;
                Arena.StepUntil(() => !ObjectFactory.Objs.Contains(bullet), 60, "the bullet leaving");
                Assert.IsType<PlayerHurtState>(p.moveState);
                Assert.True(bullet.x < 120);

                // y 205 lies inside the floor, which spans y 200 to 240, so the bullet must be
                // gone within two frames.
                var wall = ObjectFactory.Create<BasicEnemyBullet>(300, 205);   // inside the floor
                TestLevel.Step(2);
                Assert.DoesNotContain(wall, ObjectFactory.Objs);
            });
        }

        [Fact]
        public void CancelSystem_RemovesACancellableObjectThePlayerHits()
        {
            TestGame.Run(() =>
            {
                Arena.Load(100, Arena.FLOOR);
                var t = ObjectFactory.Create<Target>(112, 152);
                // With Cancellable added, the player's punch removes the target and leaves a hit
                // spark.
                t.add(new Cancellable { spakType = "strong" });
                TestLevel.Step();
                Arena.Punch();
                Arena.StepUntil(() => !ObjectFactory.Objs.Contains(t), 10, "the cancel");
                Assert.NotEmpty(ObjectFactory.Objs.OfType<HitSpak>());
            });
        }
    }
}
