/*
 * Tests the Player after real frames. Each test loads a small level with a floor at y 200 and a
 * wall at x 260, creates the player, then holds controls by feeding keyboard states, built from
 * the current key bindings, into Input before each TestLevel.Step. Results are read from
 * moveState, attackState, the animation, components and markers. Dummy objects either hurt the
 * player on contact or record the damage types DamageSystem delivers to them, instead of taking
 * damage.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using SteelAssaultCs.Controls;
using SteelAssaultCs.Engine;
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Engine.Objects;
using SteelAssaultCs.Geometry;
using Xunit;

namespace SteelAssaultCs.Tests
{
    public class PlayerTests
    {
        /// <summary>A target that records the damage types DamageSystem hands it.</summary>
        class Recorder : DamageContactBehavior
        {
            /// <summary>
            /// Damage types in the order Execute received them.
            /// </summary>
            public readonly List<DamageType> hits = new List<DamageType>();
            public override void Execute(GameObject obj, CanBeHurt marker, DamageType type) => hits.Add(type);
        }

        class Dummy : GameObject
        {
            /// <summary>
            /// A 16 x 32 box at the dummy's origin, used for contact checks.
            /// </summary>
            [Component] public readonly CollisionBox box = new CollisionBox(0, 0, 16, 32);
        }

        // Floor at y 200, a wall from x 260 to 300. The player stands with its centre at (100, 168),
        // its hands (the zipline's start) at (100, 152).
        const string Level = """
            { "width": 640, "height": 240,
              "solids": [ { "x": 0, "y": 200, "width": 640, "height": 40, "type": "SOLID" },
                          { "x": 260, "y": 0, "width": 40, "height": 200, "type": "SOLID" } ] }
            """;

        /// <summary>
        /// Loads the level and creates the player with its centre at y 168, then runs three frames
        /// so it has settled on the floor before the test acts.
        /// </summary>
        static Player Start(int x = 100)
        {
            TestLevel.Load(Level);
            var p = (Player)ObjectFactory.Create("player", x, 168);
            Frames(3);
            return p;
        }

        /// <summary>Holds the given controls (through their keyboard bindings) for n frames.</summary>
        static void Frames(int n, params Controller[] held)
        {
            // Each control maps to a key through Game.Settings.keyboardControls. An empty held
            // list runs frames with everything released.
            var keys = held.Select(c => (Keys)Game.Settings.keyboardControls[c]).ToArray();
            for (int i = 0; i < n; i++)
            {
                Input.Update(new KeyboardState(keys), default);
                TestLevel.Step();
            }
        }

        static Dummy Target(double x, double y, bool hurtsPlayer)
        {
            var d = ObjectFactory.Create<Dummy>(x, y);
            // With CanHurtPlayer the dummy damages the player on contact. Otherwise it can be
            // hurt, and the Recorder logs each hit instead of applying it.
            if (hurtsPlayer) d.add(new CanHurtPlayer());
            else d.add(new CanBeHurt() { dmgBhv = new Recorder() });
            return d;
        }

        [Fact]
        public void Spawn_StandsOnTheFloorWithTheCameraFollowing()
        {
            TestGame.Run(() =>
            {
                var p = Start(200);
                Assert.IsType<PlayerGroundState>(p.moveState);
                // The collision box's bottom edge, offset from pos.y, rests on the floor's top at
                // y 200.
                Assert.Equal(200, p.pos.y + p.get<CollisionBox>().rect.bottom, 1);
                Assert.Equal("stand", p.anim.curr());
                // The player's Zipline component is the same object ObjectFactory lists.
                Assert.Same(p.get<Zipline>(), ObjectFactory.Objs.First<Zipline>());
                Frames(10, Controller.RIGHT);
                Assert.True(GameManager.Camera.target.pos.x > 40);
                // The camera target keeps the player's origin 160 pixels from the view's left
                // edge, half of the 320-pixel view.
                Assert.Equal(p.pos.x + Player.ORIGIN_PT.x - 160, GameManager.Camera.target.pos.x, 1);
            });
        }

        [Fact]
        public void Walk_AcceleratesToGroundSpeedAndStopsWhenReleased()
        {
            TestGame.Run(() =>
            {
                var p = Start();
                double x0 = p.pos.x;
                Frames(10, Controller.RIGHT);
                // Ten frames of RIGHT reach exactly P_GROUND_HSPD.
                Assert.Equal(PlayerBaseState.P_GROUND_HSPD, p.vel.hspeed);
                Assert.True(p.pos.x > x0 + 10);
                Assert.Equal("walk", p.anim.curr());
                // Two frames of LEFT turn the player and flip the sprite. Ten frames with nothing
                // held bring the speed back to 0.
                Frames(2, Controller.LEFT);
                Assert.Equal(Direction.LEFT, p.dir);
                Assert.True(p.get<Sprite>().flipX);
                Frames(10);
                Assert.Equal(0, p.vel.hspeed);
                Assert.Equal("stand", p.anim.curr());
            });
        }

        [Fact]
        public void Jump_DoubleJumpOnceThenLand()
        {
            TestGame.Run(() =>
            {
                var p = Start();
                Frames(1, Controller.A);
                var air = Assert.IsType<PlayerAirState>(p.moveState);
                Assert.True(p.vel.vspeed < 0);
                Frames(5, Controller.A);
                // A must be released for a frame: only a fresh press in the air starts the double
                // jump, which sets vspeed to exactly -4.
                Frames(1);
                Frames(1, Controller.A);
                Assert.True(air.doubleJump);
                Assert.Equal(-4, p.vel.vspeed);
                Assert.Equal("dblJump", p.anim.curr());
                Frames(1);
                // A third press after another release gets no boost; vspeed has only grown past -4
                // under gravity.
                Frames(1, Controller.A);
                Assert.True(p.vel.vspeed > -4);
                // Ninety frames are enough to fall back and land on the floor at y 200.
                Frames(90);
                Assert.IsType<PlayerGroundState>(p.moveState);
                Assert.Equal(200, p.pos.y + p.get<CollisionBox>().rect.bottom, 1);
            });
        }

        [Fact]
        public void Crouch_UsesTheCrouchBoxesAndStandsUp()
        {
            TestGame.Run(() =>
            {
                var p = Start();
                // Two frames of DOWN enter the crouch and swap the collision box for bboxLibrary's
                // crouch entry. Releasing restores the normal one.
                Frames(2, Controller.DOWN);
                Assert.IsType<PlayerCrouchState>(p.moveState);
                Assert.Equal(Player.bboxLibrary["crouch"].rect.height, p.get<CollisionBox>().height);
                Assert.Equal("crouch", p.anim.curr());
                Frames(2);
                Assert.IsType<PlayerGroundState>(p.moveState);
                Assert.Equal(Player.bboxLibrary["normal"].rect.height, p.get<CollisionBox>().height);
            });
        }

        [Theory]
        [InlineData(5, false)]
        [InlineData(10, true)]
        public void Slide_NeedsAFullCharge(int charge, bool slides)
        {
            TestGame.Run(() =>
            {
                var p = Start();
                Frames(2, Controller.DOWN);
                // slideCharge is set directly: 10 counts as full and 5 does not, and a slide
                // empties it back to 0.
                p.slideCharge = charge;
                Frames(1, Controller.DOWN, Controller.A);
                if (!slides)
                {
                    Assert.IsType<PlayerCrouchState>(p.moveState);
                    return;
                }
                Assert.IsType<PlayerSlideState>(p.moveState);
                Assert.Equal(0, p.slideCharge);
                double x0 = p.pos.x;
                Frames(5, Controller.DOWN);
                // The slide moves at a fixed SLIDE_SPD, so five frames cover SLIDE_SPD * 5.
                Assert.Equal(PlayerSlideState.SLIDE_SPD * 5, p.pos.x - x0, 1);
                Assert.Equal("crouch_slide", p.anim.curr());
                // After SLIDE_TIME more frames the slide ends in the ground state with no speed
                // left.
                Frames(PlayerSlideState.SLIDE_TIME);
                Assert.IsType<PlayerGroundState>(p.moveState);
                Assert.Equal(0, p.vel.hspeed);
                // Down and A again before the charge is back: refused, and no jump either.
                Frames(1, Controller.DOWN, Controller.A);
                Assert.IsNotType<PlayerAirState>(p.moveState);
                Assert.IsNotType<PlayerSlideState>(p.moveState);
            });
        }

        /// <summary>
        /// The B press is the same in both rows; only the target's position differs. A dummy at
        /// (118, 150), close to the player's centre at (100, 168), gives a punch. One at (150,
        /// 145), farther out, gives a charge whip.
        /// </summary>
        [Theory]
        [InlineData(118, 150, true)]
        [InlineData(150, 145, false)]
        public void Attack_HitsAnEnemyThroughDamageSystem(double x, double y, bool punch)
        {
            TestGame.Run(() =>
            {
                var p = Start();
                var enemy = Target(x, y, false);
                var hits = (Recorder)enemy.get<CanBeHurt>().dmgBhv;
                Frames(1, Controller.B);
                Assert.IsType(punch ? typeof(PlayerNormalPunch) : typeof(PlayerChargeWhip), p.attackState);
                // Twenty frames let the attack land and finish: DamageSystem hands its type to the
                // Recorder, and the attack state returns to PlayerNoAttack.
                Frames(20);
                Assert.Contains(punch ? DamageType.PUNCH : DamageType.WHIP, hits.hits);
                Assert.IsType<PlayerNoAttack>(p.attackState);
            });
        }

        [Fact]
        public void Zipline_FiresLocksOnTheWallAndCarriesThePlayer()
        {
            TestGame.Run(() =>
            {
                var p = Start();
                var zip = p.get<Zipline>();
                // Facing right, the line fires at angle 0.
                Frames(1, Controller.C);
                Assert.IsType<Zipline.FiringZipline>(zip.state);
                Assert.Equal(0, zip.origAngle);
                // Within 12 more frames the hook travels from the hands at (100, 152) to the
                // wall's left face at x 260 and locks on at the same height, putting the player in
                // the zipline ride state.
                Frames(12);
                Assert.IsType<Zipline.ActiveZipline>(zip.state);
                Assert.Equal(260, zip.hook.x, 3);
                Assert.Equal(152, zip.hook.y, 3);
                var ride = Assert.IsType<PlayerZiplineState>(p.moveState);
                double x0 = p.pos.x;
                Frames(20, Controller.RIGHT);
                Assert.True(ride.isMoving(p));
                Assert.Equal("zipclimb_horiz", p.anim.curr());
                Assert.True(p.pos.x > x0 + 30);
                // While riding, the player hangs HANG_PT.y below the line's height of 152.
                Assert.Equal(152 - Zipline.HANG_PT.y, p.pos.y, 1);
                // Rendering during a ride is exercised here; no draw call is checked.
                TestLevel.Render();
                Frames(1, Controller.A);
                Assert.IsType<PlayerAirState>(p.moveState);
                Assert.Null(zip.state);
                // After the jump-off frame the timer already reads one below COOLDOWN.
                Assert.Equal(Zipline.COOLDOWN, p.ziplineTimer + 1);
            });
        }

        [Fact]
        public void Zipline_MissDropsTheLineAndWaitsForTheCooldown()
        {
            TestGame.Run(() =>
            {
                var p = Start();
                var zip = p.get<Zipline>();
                Frames(1, Controller.LEFT);
                Frames(1, Controller.C, Controller.UP);
                // UP overrides the facing, so the line goes straight up at 90 degrees, where
                // nothing is solid. Plain C while facing left later fires at 180.
                Assert.Equal(90, zip.origAngle);
                Frames(14);
                // A miss drops the line and starts the cooldown, during which C fires nothing.
                Assert.Null(zip.state);
                Assert.True(p.ziplineTimer > 0);
                Frames(1, Controller.C);
                Assert.Null(zip.state);
                Frames(Zipline.COOLDOWN);
                Frames(1, Controller.C);
                Assert.IsType<Zipline.FiringZipline>(zip.state);
                Assert.Equal(180, zip.origAngle);
            });
        }

        [Fact]
        public void Hit_HurtsAndMakesThePlayerInvulnerableUntilControlReturns()
        {
            TestGame.Run(() =>
            {
                var p = Start();
                int health = p.get<Health>().amt;
                // The dummy at (95, 150) overlaps the standing player's box, so contact happens on
                // the next frame.
                Target(95, 150, true);
                Frames(1);
                Assert.IsType<PlayerHurtState>(p.moveState);
                // Contact damage 2, halved on the save's default difficulty.
                Assert.Equal(health - 1, p.get<Health>().amt);
                Assert.True(p.has<Invulnerable>());
                Assert.True(p.has<FlashMarker>());
                // While hurt the player loses ControlMarker and flashes.
                Assert.False(p.has<ControlMarker>());
                Frames(1);
                Assert.Equal("hurt", p.anim.curr());
                // Control returns before invulnerability ends: after 60 frames the player is on
                // the ground with control, yet Invulnerable lasts P_HURTTIME frames longer.
                Frames(60);
                Assert.IsType<PlayerGroundState>(p.moveState);
                Assert.True(p.has<ControlMarker>());
                Assert.True(p.has<Invulnerable>());
                Frames(PlayerBaseState.P_HURTTIME);
                Assert.False(p.has<Invulnerable>());
            });
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Hit_ToZeroHealthKillsOnlyWhenCanDie(bool canDie)
        {
            TestGame.Run(() =>
            {
                // canDie is a global setting, so finally restores it even when an assert fails or
                // the no-death row returns early.
                bool old = Game.Settings.canDie;
                Game.Settings.canDie = canDie;
                try
                {
                    var p = Start();
                    // One point of health against contact damage halved to 1 leaves 0 after the
                    // hit.
                    p.get<Health>().amt = 1;
                    Target(95, 150, true);
                    Frames(1);
                    if (!canDie)
                    {
                        Assert.IsType<PlayerHurtState>(p.moveState);
                        return;
                    }
                    Assert.IsType<PlayerDeathState>(p.moveState);
                    Assert.Equal("death", p.anim.curr());
                    Assert.False(p.has<ControlMarker>());
                    // The transition starts on the DEATH_TIME-th frame after the hit frame, and
                    // not one frame earlier.
                    Frames(PlayerDeathState.DEATH_TIME - 1);
                    Assert.False(Game.Manager.transitioning());
                    Frames(1);
                    Assert.True(Game.Manager.transitioning());
                }
                finally
                {
                    Game.Settings.canDie = old;
                }
            });
        }
    }
}
