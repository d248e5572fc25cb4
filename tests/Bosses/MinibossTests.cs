/*
 * Plays each boss and miniboss fight frame by frame inside TestGame.Run. Each test loads a scene,
 * then alternates waits capped at a frame count with assertions on the objects the fight creates.
 * A Punch spawned at a point stands in for the player's attack, so damage goes through the same
 * path a real punch takes. Static state that a fight touches (LightningSystem.manualDisable and
 * MastodonRiverHazard.mainBranch) is reset in finally blocks, so it is restored even when an
 * assertion throws and cannot carry over into later tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SteelAssaultCs.Controls;
using SteelAssaultCs.Engine;
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Engine.Objects;
using SteelAssaultCs.Engine.Objects.Bosses.BalthazarKline;
using SteelAssaultCs.Engine.Objects.Bosses.ScorchCentipede;
using SteelAssaultCs.Engine.Objects.Effects;
using SteelAssaultCs.Engine.Objects.Minibosses.MastodonRiver;
using SteelAssaultCs.Engine.Objects.Minibosses.MechaAgni;
using SteelAssaultCs.Engine.Objects.Minibosses.MechaAgni2;
using SteelAssaultCs.Engine.Objects.Platforms;
using SteelAssaultCs.Engine.Objects.Projectiles;
using SteelAssaultCs.Engine.Systems;
using SteelAssaultCs.Geometry;
using Xunit;

namespace SteelAssaultCs.Tests
{
    /// <summary>
    /// A player's punch, as DamageSystem sees it: a small box that hurts enemies once.
    /// </summary>
    class Punch : GameObject
    {
        /// <summary>
        /// An 8 by 8 box at the object's position; a punch lands wherever it overlaps an enemy's
        /// box.
        /// </summary>
        [Component]
        public readonly CollisionBox box = new CollisionBox(0, 0, 8, 8);

        /// <summary>
        /// The marker is added in init rather than declared as a field. With disappearOnContact
        /// set, each Punch created deals at most one hit, so tests spawn a new one for each hit
        /// they want.
        /// </summary>
        public override void init() =>
            add(new CanHurtEnemies { damageType = DamageType.PUNCH, disappearOnContact = true });
    }

    /// <summary>
    /// Each fight through a test level with the player: its states advance, its attacks create
    /// their projectiles, it takes damage and it dies with its death effects.
    /// </summary>
    public class MinibossTests
    {
        /// <summary>
        /// Covers the whole Mecha Agni fight: arms rising, crosshair volleys, arm fireballs,
        /// damage, death and the closing wall of fire.
        /// </summary>
        [Fact]
        public void MechaAgniRisesSpitsFlameThrowsFireballsAndDiesInFire()
        {
            TestGame.Run(() =>
            {
                try
                {
                    // A 640-wide level with the player at (160, 150) and the event that spawns the
                    // boss. The first Step lets the event create its body and both arms.
                    Scene.Load(640, "player 160 150", "mechaAgniEvent 0 0");
                    TestLevel.Step();
                    MABase body = Scene.One<MABase>();
                    var arms = Scene.All<MAArm>();
                    Assert.Equal(2, arms.Count);
                    double armY = arms[0].y;
                    TestLevel.Step(140);
                    // After 140 frames each arm must sit exactly 128 above where it started,
                    // compared to 3 decimal places.
                    Assert.All(arms, a => Assert.Equal(armY - 128, a.y, 3));   // both raised

                    Scene.StepUntil(() => Scene.One<SCCrosshair>() != null, 400, "the crosshair");
                    SCCrosshair crosshair = Scene.One<SCCrosshair>();
                    Scene.StepUntil(() => crosshair.locked, 60, "the crosshair locking");
                    // The position at the moment of locking; five frames later the crosshair is
                    // compared with it, so a locked crosshair must not drift.
                    var lockedAt = new Position(crosshair.pos);
                    TestLevel.Step(5);
                    Assert.True(crosshair.pos == lockedAt);
                    // Once flames spread, the volley's FlameBalls must exist and the crosshair
                    // must already be removed.
                    Scene.StepUntil(() => Scene.All<SpreadingFlame>().Any(), 80, "flames spreading on a platform");
                    Assert.NotEmpty(Scene.All<FlameBall>());
                    Assert.DoesNotContain(crosshair, Scene.All<SCCrosshair>());

                    // After two volleys the arms take over, throwing from their hands.
                    Scene.StepUntil(() => Scene.All<FlameBall>().Any(f => arms.Any(a =>
                        f.pos.distanceTo(a.pos + new Position(32, 88)) < 24)), 500, "an arm's fireball");

                    // The punch is spawned at a fixed offset from the body's position, and two
                    // frames are allowed for the damage to register before health is compared.
                    int health = body.health.amt;
                    ObjectFactory.Create<Punch>(body.pos + new Position(126, 33));
                    TestLevel.Step(2);
                    Assert.True(body.health.amt < health);

                    // Zeroing health directly skips the punching; a single frame must then be
                    // enough for the body to be marked dying and its crosshair removed.
                    body.health.amt = 0;
                    TestLevel.Step();
                    Assert.True(body.has<IsDying>());
                    Assert.Empty(Scene.All<SCCrosshair>());
                    Scene.StepUntil(() => Scene.All<MAArm>().Count == 0, 150, "the arms blowing up");
                    Assert.NotEmpty(Scene.All<Explosion>());
                    // The fight ends with fireballs reaching within 24 pixels of the camera's left
                    // edge.
                    Scene.StepUntil(() => Scene.All<FlameBall>().Any(f => f.x < GameManager.Camera.pos.x + 24), 300, "the wall of fire");
                }
                finally
                {
                    // Restores the static flag to false however the test ends, because static
                    // state outlives this test.
                    LightningSystem.manualDisable = false;
                }
            });
        }

        /// <summary>
        /// Punches the head (as DamageSystem sees the player's punch) until done() holds.
        /// </summary>
        static void PunchUntil(MRHead head, Func<bool> done, string what) =>
            Scene.StepUntil(() =>
            {
                // A new punch is spawned only while the head is not hurt, so one punch lands per
                // hurt state instead of piling up during it.
                if (!head.has<IsHurt>()) ObjectFactory.Create<Punch>(head.pos + new Position(16, 16));
                return done();
            }, 200, what);

        // The player stands on a branch that floats down a river toward the mastodon's hazard.
        const string RIVER = "waterEffect 0 180", BRANCH = "potomacBranch 150 176 width=224 height=8", RIDER = "player 200 144";

        /// <summary>
        /// Follows the river fight from the branch drifting downstream to the mastodon sinking.
        /// </summary>
        [Fact]
        public void MastodonRisesFromTheRiverBitesSubmergesResurfacesAndSinksWhenBeaten()
        {
            TestGame.Run(() =>
            {
                try
                {
                    // A 4000-wide level with the hazard at x 1000. The first Step registers the
                    // branch as the hazard's static mainBranch.
                    Scene.Load(4000, RIVER, BRANCH, RIDER, "mastodonRiverHazard 1000 100");
                    TestLevel.Step();
                    var branch = Scene.One<PotomacBranch>();
                    Assert.Same(branch, MastodonRiverHazard.mainBranch);
                    Player p = Scene.One<Player>();
                    TestLevel.Step(30);
                    double riderX = p.x, branchX = branch.x;
                    TestLevel.Step(60);
                    // Between the two samples the rider's x must change by exactly the branch's,
                    // to 3 decimals. This means the player is carried along and does not slide.
                    Assert.Equal(branch.x - branchX, p.x - riderX, 3);   // carried along
                    // More than 59 pixels in 60 frames: the branch drifts about a pixel a frame.
                    Assert.True(branch.x > branchX + 59);

                    Scene.StepUntil(() => Scene.One<MRBase>() != null, 900, "the mastodon appearing");
                    // The mastodon appears only after the branch has passed the hazard's x of
                    // 1000, and the camera is then free.
                    Assert.True(branch.x > 1000);
                    Assert.Equal(Camera.Mode.FREE, GameManager.Camera.mode);
                    MRBase body = Scene.One<MRBase>();
                    TestLevel.Step(2);
                    MRHead head = body.head;
                    Assert.Same(body, head.baseObj);
                    // The head starts at rest (headSpeed 0) and reaches headSpeed 1, with the body
                    // moving right at hspeed 1, once the rise ends.
                    Assert.Equal(0, body.headSpeed);

                    Scene.StepUntil(() => Scene.All<SplashEffect>().Any(), 100, "the splash as it rises");
                    Scene.StepUntil(() => body.headSpeed == 1, 40, "the rise ending");
                    Assert.Equal(1, body.vel.hspeed);
                    TestLevel.Step(45);
                    // After 45 more frames the head sits at the body's y plus MRHead.OFFSET.y, so
                    // it is fully raised.
                    Assert.Equal(body.y + MRHead.OFFSET.y, head.y, 3);   // the head is out of the water

                    // The player walks along the branch into the head's bite.
                    Arena.StepUntil(() => p.moveState is PlayerHurtState, 200, "the bite", Controller.RIGHT);
                    // Arena.StepUntil leaves its held RIGHT in the input state when it returns;
                    // this empty keyboard state releases it before the punching starts.
                    Input.Update(new Microsoft.Xna.Framework.Input.KeyboardState(), default);

                    // The first round of punches ends when the body starts sinking faster than
                    // 0.25 a frame. By then the head must have exactly 8 health left.
                    PunchUntil(head, () => body.vel.vspeed > 0.25, "the body submerging");
                    Assert.Equal(8, head.health.amt);
                    double surfaceY = body.y;
                    Scene.StepUntil(() => GameManager.Camera.mode == Camera.Mode.MANUAL, 130, "the camera handed back");
                    // When the camera goes back to manual, the body has sunk 59 to 60 pixels below
                    // where the submerging began.
                    Assert.InRange(body.y - surfaceY, 59, 60);

                    // Passing x 2440 makes the mastodon resurface: two frames later the camera is
                    // free again, and the body climbs back to its earlier surface y with the head
                    // on screen.
                    Scene.StepUntil(() => branch.x > 2440, 1500, "the branch passing x 2440");
                    TestLevel.Step(2);
                    Assert.Equal(Camera.Mode.FREE, GameManager.Camera.mode);
                    Scene.StepUntil(() => body.y <= surfaceY, 130, "the resurfacing");
                    Assert.True(GameManager.Camera.onscreen(head, 0));

                    PunchUntil(head, () => head.has<IsDying>(), "the head beaten");
                    Scene.StepUntil(() => Scene.All<Explosion>().Any(), 20, "explosions as it sinks");
                    // Once dying, the head no longer hurts the player, and both body and head are
                    // removed within 140 frames.
                    Assert.False(head.has<CanHurtPlayer>());
                    Scene.StepUntil(() => Scene.One<MRBase>() == null && Scene.One<MRHead>() == null, 140, "the mastodon gone");
                }
                finally
                {
                    // mainBranch is static, so it is cleared even if the test fails.
                    MastodonRiverHazard.mainBranch = null;
                }
            });
        }

        /// <summary>
        /// The hazard is placed at x 300 this time, while the branch starts at 150.
        /// </summary>
        [Fact]
        public void MastodonRiverHazard_PassedNearTheRiversStart_CallsTheFightOff()
        {
            TestGame.Run(() =>
            {
                try
                {
                    Scene.Load(4000, RIVER, BRANCH, RIDER, "mastodonRiverHazard 300 100");
                    TestLevel.Step();
                    Assert.NotNull(MastodonRiverHazard.mainBranch);
                    // The hazard gives up its fight by clearing mainBranch, and no MRBase appears
                    // in the 600 frames after that.
                    Scene.StepUntil(() => MastodonRiverHazard.mainBranch == null, 200, "the fight called off");
                    TestLevel.Step(600);
                    Assert.Null(Scene.One<MRBase>());
                }
                finally
                {
                    MastodonRiverHazard.mainBranch = null;
                }
            });
        }

        /// <summary>
        /// The boss starts idle with the player to its left, at x 40 against the boss's 100.
        /// </summary>
        [Fact]
        public void MechaAgni2FiresOneLaserAFrameIntoEachAttack()
        {
            TestGame.Run(() =>
            {
                Scene.Load(640, "player 40 150", "mechaAgni2 100 0");
                TestLevel.Step();
                var boss = Scene.One<MechaAgni2>();
                Assert.Equal("idle", boss.anim.curr());
                Scene.StepUntil(() => boss.anim.curr() == "laser_attack", 70, "the laser attack");
                // The boss faces right during the laser attack; after the attack ends and the
                // laser is gone, it faces left again.
                Assert.Equal(Direction.RIGHT, boss.dir);

                // The laser object must appear on the very frame the animation shows
                // laser_attack15. Its direction and x are checked after one more frame.
                Scene.StepUntil(() => Scene.One<MA2Laser>() != null, 70, "the laser");
                Assert.Equal("laser_attack15", boss.anim.frameName());
                MA2Laser laser = Scene.One<MA2Laser>();
                TestLevel.Step();
                Assert.Equal(Direction.RIGHT, laser.dir);
                Assert.Equal(16, laser.x);
                Scene.StepUntil(() => boss.anim.curr() == "idle", 40, "the return to idle");
                Scene.StepUntil(() => Scene.One<MA2Laser>() == null, 40, "the laser ending");
                TestLevel.Step();
                Assert.Equal(Direction.LEFT, boss.dir);
            });
        }

        /// <summary>
        /// Checks the skydiving animation's frames, then the split bullet's slowdown and burst.
        /// </summary>
        [Fact]
        public void SkydivingBossAnimatesAndItsSplitBulletBurstsIntoARing()
        {
            TestGame.Run(() =>
            {
                Scene.Load(640, "player 40 150", "bkSkydiving 160 60");
                TestLevel.Step();
                var boss = Scene.One<BKSkydiving>();
                var frames = new HashSet<int>();
                // Sixty frames are sampled, and the set keeps each distinct sprite index once. The
                // loop is expected to see exactly indices 0 to 9.
                for (int i = 0; i < 60; i++)
                {
                    TestLevel.Step();
                    frames.Add(boss.get<Sprite>().index);
                }
                Assert.Equal("skydiving", boss.anim.curr());
                Assert.Equal(Enumerable.Range(0, 10), frames.OrderBy(f => f));

                var orb = ObjectFactory.Create<BKSplitBullet>(200, 100);
                orb.vel.magnitude = 4;
                Assert.True(orb.has<CanHurtPlayer>());
                // After 29 frames the orb has slowed below 0.5 and has not burst yet; the next
                // frame replaces it with a ring.
                TestLevel.Step(29);
                Assert.Empty(Scene.All<BKFireballSmall>());
                Assert.True(orb.vel.magnitude < 0.5);
                TestLevel.Step();
                var ring = Scene.All<BKFireballSmall>();
                Assert.Equal(18, ring.Count);
                Assert.All(ring, b => Assert.True(b.green));
                // Each direction is rounded and folded into 0 to 359. For example, -20 gives -20 %
                // 360 = -20, then +360 = 340, then % 360 = 340. Sorted, the 18 directions must be
                // exactly 0, 20, ..., 340: evenly spaced 20 degrees apart.
                Assert.Equal(Enumerable.Range(0, 18).Select(i => i * 20.0), ring.Select(b => (Math.Round(b.vel.direction) % 360 + 360) % 360).OrderBy(d => d));
                Assert.DoesNotContain(orb, Scene.All<BKSplitBullet>());
            });
        }
    }
}
