/*
 * Runs ordinary enemies through the Arena levels, recording what they do over many frames. Tests
 * build a level with Arena.Load, place enemies by their table names as a level would, and wait
 * with Arena.StepUntil while collecting evidence on each frame. Place and Part create objects with
 * level-style attribute dictionaries, and Track gathers every enemy bullet seen across frames. The
 * assembly-line tests share WaterLevel, where parts float at y 180 and the player waits on a small
 * left ledge.
 */
using System.Collections.Generic;
using System.Linq;
using SteelAssaultCs.Engine;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Engine.Objects;
using SteelAssaultCs.Engine.Objects.Effects;
using SteelAssaultCs.Engine.Objects.Enemies;
using SteelAssaultCs.Engine.Objects.Enemies.AssemblyLine;
using SteelAssaultCs.Engine.Objects.Projectiles;
using Xunit;

namespace SteelAssaultCs.Tests
{
    public class EnemyTests
    {
        /// <summary>
        /// Creates an object by its table name as a level placement without attributes would.
        /// </summary>
        static GameObject Place(string type, int x, int y) =>
            ObjectFactory.Create(type, x, y, new Dictionary<string, string>(), true);

        /// <summary>
        /// Called once per frame. The HashSet keeps each bullet once even though a bullet lives for
        /// many frames, so its Count is the number of distinct shots fired.
        /// </summary>
        static void Track(HashSet<BasicEnemyBullet> seen)
        {
            foreach (var b in ObjectFactory.Objs.OfType<BasicEnemyBullet>()) seen.Add(b);
        }

        [Fact]
        public void PistolSoldier_CrouchesFiresFourShotsAtThePlayerThenWalksAndStopsAtALedge()
        {
            TestGame.Run(() =>
            {
                // The soldier (centre x 240) stands 140 from the player, near the end of a floor
                // that ends at x 300: close enough that its walk backs away, toward the ledge.
                var p = Arena.Load(100, "0 200 300 40");
                // The player is given Invulnerable before the soldier is placed, and keeps it for
                // the whole test.
                p.add(new Invulnerable());
                var s = (PistolSoldier)Place("pistolSoldier", 240, 170);
                TestLevel.Step();
                Assert.Equal("idle", s.anim.curr());
                Arena.StepUntil(() => s.anim.curr() == "crouch", 20, "the crouch");

                var seen = new HashSet<BasicEnemyBullet>();
                // From the crouch until the soldier starts walking, every bullet is recorded.
                // Exactly four must appear, all moving left toward the player at x 100 and none
                // moving vertically.
                Arena.StepUntil(() => { Track(seen); return s.anim.curr() == "walk"; }, 200, "the walk");
                Assert.Equal(4, seen.Count);
                Assert.All(seen, b => Assert.True(b.vel.hspeed < 0 && b.vel.vspeed == 0));

                // Sixty frames of walking would take the box 11 pixels past the ledge.
                double y = s.y;
                // The stop must come in under 60 frames, with the box's right edge between 296 and
                // 302, around the ledge at 300. Thirty frames later the soldier's y is unchanged,
                // so it did not fall off.
                int frames = Arena.StepUntil(() => s.anim.curr() == "idle", 70, "the stop");
                Assert.True(frames < 60);
                Assert.InRange(s.x + s.collisionBox.bottomRight.x, 296, 302);
                TestLevel.Step(30);
                Assert.Equal(y, s.y, 3);
            });
        }

        [Fact]
        public void PistolSoldier_WithFireUpShootsStraightUpThenPaces()
        {
            TestGame.Run(() =>
            {
                var p = Arena.Load(100, Arena.FLOOR);
                p.add(new Invulnerable());
                // The fireUp attribute is given the value "1"; Place cannot be used because it
                // passes no attributes.
                var s = (PistolSoldier)ObjectFactory.Create("pistolSoldier", 250, 170,
                    new Dictionary<string, string> { { "fireUp", "1" } }, true);
                var seen = new HashSet<BasicEnemyBullet>();
                // Three shots with negative vspeed and zero hspeed, so they go straight up, fired
                // before the up_walk pacing starts.
                Arena.StepUntil(() => { Track(seen); return s.anim.curr() == "up_walk"; }, 70, "the pacing");
                Assert.Equal(3, seen.Count);
                Assert.All(seen, b => Assert.True(b.vel.vspeed < 0 && b.vel.hspeed == 0));
                double x0 = s.x;
                TestLevel.Step(20);
                Assert.NotEqual(x0, s.x);
                // While pacing, the soldier moves but its centre stays within 49 pixels of baseX.
                Assert.True(System.Math.Abs(s.GetCenter().x - s.baseX) <= 49);
            });
        }

        /// <summary>
        /// The player stands at 260, right of the pit, and the bot starts at 40 on the left.
        /// </summary>
        [Fact]
        public void RunnerBot_JumpsInRunsJumpsThePitIsConfusedAndLeaves()
        {
            TestGame.Run(() =>
            {
                // Floor with a pit from x 160 to 220, and a confusion zone over the pit.
                var p = Arena.Load(260, "0 200 160 40", "220 200 420 40");
                p.add(new Invulnerable());
                // The confusion zone covers x 140 to 280 from the top down to the floor, so it
                // spans the pit from 160 to 220.
                ObjectFactory.Create("confusionZone", 140, 0,
                    new Dictionary<string, string> { { "width", "140" }, { "height", "200" } }, true);
                var bot = (RunnerBot)Place("runnerBot", 40, 150);

                var anims = new List<string>();
                AlertIcon alert = null;
                Arena.StepUntil(() =>
                {
                    // Only changes of animation are recorded, and only while the bot still exists.
                    // A run of frames in one state therefore adds one entry; the first entry is
                    // the bot's initial empty animation name.
                    if (ObjectFactory.Objs.Contains(bot) && anims.LastOrDefault() != bot.anim.curr()) anims.Add(bot.anim.curr());
                    // Once an AlertIcon is found it is kept, so the check survives the icon being
                    // removed later.
                    alert ??= ObjectFactory.Objs.First<AlertIcon>();
                    return !ObjectFactory.Objs.Contains(bot);
                }, 600, "the bot leaving");

                // The expected order is the jump in, the run, the jump over the pit, the fall, and
                // the run out of the level.
                Assert.Equal(new[] { "", "jump", "run", "jump", "fall", "run" }, anims);
                Assert.NotNull(alert);
                Assert.Same(bot, alert.parent);
                Assert.Equal(AlertIcon.Type.QuestionExclamation, alert.type);
                Assert.True(bot.x > 400);                   // ran on to the right, toward the player's side
            });
        }

        // A part as a level places it: the head has a "head" attribute.
        static AssemblyBotPart Part(int x, bool head) =>
            (AssemblyBotPart)ObjectFactory.Create("assemblyBotPart", x, 100,
                head ? new Dictionary<string, string> { { "head", "" } } : new Dictionary<string, string>(), true);

        // Water from y 180 across the level; the player stands on a ledge at the left.
        static void WaterLevel()
        {
            // The ledge spans x 0 to 48 and the player's centre is at 24; everything else falls
            // into the water.
            var p = Arena.Load(24, "0 200 48 40");
            p.add(new Invulnerable());
            Place("waterEffect", 0, 180);
        }

        [Fact]
        public void AssemblyParts_FallIntoTheWaterAndFloatToTheirOwnSlots()
        {
            TestGame.Run(() =>
            {
                WaterLevel();
                var parts = new[] { Part(150, true), Part(220, false) };
                Assert.Equal(new[] { true, false }, parts.Select(x => x.head));
                // Settled parts float with their centre within 2.01 of y 176, that is 4 above the
                // water line. Their x lies within 3.5 of a multiple of 32; for example, x 163
                // gives round(163 / 32) = 5, so 163 - 160 = 3 passes. The two parts must end in
                // different slots.
                Arena.StepUntil(() => parts.All(x => x.settledInPlace()), 700, "the parts settling");
                Assert.All(parts, x =>
                {
                    Assert.True(x.onWater());
                    Assert.InRange(x.GetCenter().y, 180 - 4 - 2.01, 180 - 4 + 2.01);
                    Assert.InRange(x.x - 32 * System.Math.Round(x.x / 32), -3.5, 3.5);
                });
                Assert.NotEqual(parts[0].getSlot(), parts[1].getSlot());
            });
        }

        [Fact]
        public void ConstructorBot_BuildsARobotFromTwoPartsAndStartsAgainWhenItIsDestroyed()
        {
            TestGame.Run(() =>
            {
                WaterLevel();
                var head = Part(150, true);
                var legs = Part(220, false);
                // The bot starts at y -120, above the level, and must fall more than 60 pixels in
                // its first 30 frames.
                var bot = (ConstructorBot)Place("constructorBot", 200, -120);
                double y0 = bot.y;
                TestLevel.Step(30);
                Assert.True(bot.y > y0 + 60);               // coming down

                Arena.StepUntil(() => bot.attachedPart != null, 1500, "the first pick-up");
                AssemblyBotPart first = bot.attachedPart;
                Assert.Same(bot, first.parentBot);
                Arena.StepUntil(() => bot.otherPart != null, 1500, "the second part");
                // The second part carried must be the other kind: one head and one body part.
                Assert.NotEqual(first.head, bot.otherPart.head);
                Assert.Same(bot, bot.otherPart.parentBot);  // both parts spin on the claw

                // Building consumes both parts: they leave ObjectFactory.Objs, and a robot held by
                // the constructor takes their place.
                Arena.StepUntil(() => bot.attachedBot != null, 200, "the build");
                Assert.Equal("idle_holding", bot.anim.curr());
                Assert.DoesNotContain(head, ObjectFactory.Objs);
                Assert.DoesNotContain(legs, ObjectFactory.Objs);
                var robot = bot.attachedBot;
                Assert.Same(bot, robot.parentBot);
                TestLevel.Step(80);
                var claw = bot.pos + bot.getClawOffset();
                // After 80 frames the robot's centre x must equal the claw point (bot position
                // plus getClawOffset), rounded to whole pixels.
                Assert.Equal(claw.x, robot.GetCenter().x, 0);

                // The player's punches kill the robot; once it is gone its constructor starts over.
                Arena.StepUntil(() =>
                {
                    // A new punch is spawned only when the robot is not already hurt, so the hits
                    // land one after another.
                    if (!robot.has<IsHurt>()) ObjectFactory.Create<Punch>(robot.GetCenter());
                    return robot.has<IsDying>();
                }, 200, "the robot dying");
                Arena.StepUntil(() => !ObjectFactory.Objs.Contains(robot), 100, "the robot gone");
                TestLevel.Step(100);
                Assert.Equal("idle", bot.anim.curr());
                // After the rebuild stops, the constructor idles with exactly one AlertIcon of its
                // own. Adding a new part must get it picking up again.
                Assert.Single(ObjectFactory.Objs.OfType<AlertIcon>(), a => a.parent == bot);
                Part(180, false);
                Arena.StepUntil(() => bot.anim.curr() == "pick_up", 900, "the next pick-up");
            });
        }

        [Fact]
        public void ConstructorBot_DestroyedDuringTheBuild_DropsBothPartsBackIntoTheWater()
        {
            TestGame.Run(() =>
            {
                WaterLevel();
                var parts = new[] { Part(150, true), Part(220, false) };
                var bot = (ConstructorBot)Place("constructorBot", 200, -120);
                // The long limit covers both pick-ups before the construct animation starts.
                Arena.StepUntil(() => bot.anim.curr() == "construct", 3000, "the build");
                Arena.StepUntil(() =>
                {
                    // Punches are spawned only while the constructor is neither hurt nor dying.
                    // Killing it mid-build must return both parts to floating on the water.
                    if (!bot.has<IsHurt>() && !bot.has<IsDying>()) ObjectFactory.Create<Punch>(bot.GetCenter());
                    return bot.has<IsDying>();
                }, 100, "the constructor dying");
                Arena.StepUntil(() => parts.All(x => x.onWater()), 300, "the parts floating again");
            });
        }
    }
}
