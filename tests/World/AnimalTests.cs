/*
 * Loads small levels with Scene.Load inside TestGame.Run, steps frames, then checks pigeons,
 * rabbits and red birds: whether they fly, their animation names, their speeds and whether they
 * are still in the object list. Each test loads its level before it creates or looks up any
 * animal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SteelAssaultCs.Engine;
using SteelAssaultCs.Engine.Objects;
using SteelAssaultCs.Engine.Objects.Animals;
using SteelAssaultCs.Geometry;
using Xunit;

namespace SteelAssaultCs.Tests
{
    public class AnimalTests
    {
        [Fact]
        public void PigeonsFleeThePlayerAtOnce()
        {
            TestGame.Run(() =>
            {
                Scene.Load(640, "player 100 150");
                // The 30 steps come before the player centre is read, so the area is placed around
                // where the player stands after them.
                TestLevel.Step(30);
                Position c = ObjectUtil.GetPlayerCtr();
                // The 24 by 12 area starts 12 to the left of the centre and 6 above it, so the
                // player sits in its middle.
                ObjectFactory.Create("pigeonArea", (int)c.x - 12, (int)c.y - 6,
                    new Dictionary<string, string> { { "width", "24" }, { "height", "12" } }, true);
                TestLevel.Step(2);
                var flock = ObjectFactory.Objs.OfType<Pigeon>();
                Assert.Equal(12, flock.Count);
                Assert.All(flock, p => Assert.True(p.isFlying()));
                Assert.Equal("fly", flock[0].anim.curr());
            });
        }

        [Fact]
        public void OneTakeoffSpreadsThroughTheFlock()
        {
            TestGame.Run(() =>
            {
                // A fixed seed makes the random parts of the flock's takeoff the same on every
                // run.
                Game.RNG = new Random(7);
                Scene.Load(640, "player 40 150", "pigeonArea 240 160 width=16 height=8");
                TestLevel.Step(30);
                var flock = ObjectFactory.Objs.OfType<Pigeon>();
                Assert.DoesNotContain(flock, p => p.isFlying());   // nothing startles them

                // Only the first pigeon is made to fly, and the rest must follow within 40 frames.
                flock[0].fly();
                Scene.StepUntil(() => flock.All(p => p.isFlying()), 40, "the whole flock taking off");
                TestLevel.Step(5);
                // Negative vspeed is upward, so after five more frames each bird must be climbing
                // at more than 0.5 per frame.
                Assert.All(flock, p => Assert.True(p.vel.vspeed < -0.5));
            });
        }

        [Fact]
        public void RabbitRunsOnceSeenAndIsDeletedOnlyAfterLeaving()
        {
            TestGame.Run(() =>
            {
                Scene.Load(6000, "player 40 150");
                TestLevel.Step();
                var near = ObjectFactory.Create<Rabbit>(300, 190);
                // At x 5000 in a 6000-wide level, this rabbit stays far from the player, and the
                // test expects it never to activate or be deleted.
                var far = ObjectFactory.Create<Rabbit>(5000, 190);
                // Creating a rabbit does not activate it, and the next step does.
                Assert.False(near.activated);

                TestLevel.Step();
                Assert.True(near.activated);
                Assert.Equal("fly", near.anim.curr());
                // An hspeed between -3 and -1 means the rabbit runs to the left.
                Assert.InRange(near.vel.hspeed, -3, -1);

                Scene.StepUntil(() => !Scene.All<Rabbit>().Contains(near), 500, "the rabbit being deleted off screen");
                Assert.Contains(far, Scene.All<Rabbit>());   // never seen, so never deleted
                Assert.False(far.activated);
            });
        }

        [Fact]
        public void RedBirdsFlyTheirWaveAndGoPastTheLevelEdge()
        {
            TestGame.Run(() =>
            {
                Scene.Load(640, "player 40 150");
                var bird = ObjectFactory.Create<RedBird>(560, 100);
                double x0 = bird.x;
                TestLevel.Step(10);
                // A move of 16 to 20 pixels in 10 frames is about 1.6 to 2 per frame to the right.
                Assert.InRange(bird.x - x0, 16, 20);
                Assert.InRange(bird.vel.vspeed, -1, 1);
                Assert.Equal("fly", bird.anim.curr());
                Scene.StepUntil(() => !Scene.All<RedBird>().Contains(bird), 80, "the bird leaving the level");
                // The bird is removed only once it is past the level's width of 640.
                Assert.True(bird.x > 640);
            });
        }
    }
}
