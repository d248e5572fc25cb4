/*
 * Calls the utility and geometry helpers directly with inputs whose results can be worked out by
 * hand. Where a helper checks for bad input, the test also gives it one such input. Only the
 * shuffle and desktop-size tests run inside TestGame.Run, and the rest need no game.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SteelAssaultCs.Geometry;
using SteelAssaultCs.Utility;
using Spine.Collections;
using Xunit;

namespace SteelAssaultCs.Tests
{
    /// <summary>
    /// The first commit's utility and geometry calls, each for what its callers rely on, and one
    /// harmless mistake each where the code checks for one.
    /// </summary>
    public class LibraryTests
    {
        [Fact]
        public void EaseRunsStartToEndAndClampsALateT()
        {
            // Halfway through a sine in-out ease from 0 to 10 gives 5.
            Assert.Equal(5, EasingUtil.Ease<EasingUtil.SineInOut>(0, 10, 0.5), 6);
            // A t of 2.5 is past the end, and the result is held at the end point (10, 20).
            Assert.True(EasingUtil.Ease<EasingUtil.Linear>(new Position(0, 0), new Position(10, 20), 2.5) == new Position(10, 20));
        }

        [Fact]
        public void MathUtilWrapsQuantizesAndTurnsTheShortWay()
        {
            // -π/2 is -90 degrees, and the result is wrapped into 0..360 to give 270.
            Assert.Equal(270, MathUtil.RadToDeg(-Math.PI / 2), 6);
            Assert.Equal(45, MathUtil.QuantizeAngle(40));
            Assert.Equal(355, MathUtil.TurnAngleDeg(350, 10, 5), 6);   // across 0, not back round
            Assert.Equal(5, MathUtil.TurnAngleDeg(355, 5, 20), 6);     // within reach across 0: no overshoot
            // NaN yields -1 instead of an angle.
            Assert.Equal(-1, MathUtil.QuantizeAngle(double.NaN));
        }

        [Fact]
        public void FabrikReachesTheTargetAndStretchesTowardOneOutOfReach()
        {
            var joints = new List<IKUtil.Joint> {
                new IKUtil.Joint { length = 10, pos = new Position(0, 0) },
                new IKUtil.Joint { length = 10, pos = new Position(0, 10) },
            };
            // Two joints of length 10 reach 20, and the target (12, 8) is about 14.4 away, so the
            // tip's end must land on it.
            IKUtil.Joint tip = IKUtil.FABRIK(joints, new Position(0, 0), new Position(12, 8))[1];
            // The tip's end is its position plus its length along its angle.
            Assert.True((tip.pos + Position.fromAngleDeg(tip.angle) * tip.length).distanceTo(new Position(12, 8)) < 0.01);

            // The target at 100 is beyond the reach of 20, so the chain lies straight toward it
            // and the second joint sits at (10, 0).
            Assert.True(IKUtil.FABRIK(joints, new Position(0, 0), new Position(100, 0))[1].pos == new Position(10, 0));
        }

        [Fact]
        public void ShuffleKeepsTheElements()
        {
            TestGame.Run(() =>
            {
                var list = Enumerable.Range(0, 20).ToList();
                list.Shuffle();
                // Sorting the shuffled list must give back 0..19, so no element is lost or
                // repeated.
                Assert.Equal(Enumerable.Range(0, 20), list.OrderBy(i => i));
                Assert.NotEqual(Enumerable.Range(0, 20), list);
            });
        }

        [Fact]
        public void NonLinqFiltersInOrderAndRangesHalfOpen()
        {
            Assert.Equal(new[] { "a", "b" }, NonLinq.OfType<string, object>(new List<object> { "a", 1, "b", 2.0 }));
            // The second argument is an exclusive end, not a count, so (2, 5) gives 2, 3, 4, and
            // an end below the start gives nothing.
            Assert.Equal(new[] { 2, 3, 4 }, NonLinq.EnumerableRange(2, 5));
            Assert.Empty(NonLinq.EnumerableRange(5, 2));
        }

        [Fact]
        public void GameUtilReadsTheDesktopSize()
        {
            TestGame.Run(() =>
            {
                Assert.True(GameUtil.DesktopWidth() > 0);
                Assert.True(GameUtil.DesktopHeight() > 0);
            });
        }

        [Fact]
        public void ToOrderedDictionaryKeepsSourceOrderAndRejectsDuplicateKeys()
        {
            // The keys are the lengths of pear, apple and fig, kept in source order and not
            // sorted.
            Assert.Equal(new[] { 4, 5, 3 }, new[] { "pear", "apple", "fig" }.ToOrderedDictionary(s => s.Length).Keys);
            // Both strings have length 2, so the second key is a duplicate.
            Assert.Throws<ArgumentException>(() => new[] { "ab", "cd" }.ToOrderedDictionary(s => s.Length));
        }

        [Fact]
        public void FromBase64StringSkipsWhitespaceAndRejectsNull()
        {
            // The newline and the space inside the text are skipped before decoding.
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, lorvilia.Convert.FromBase64String("AQID\nBA =="));
            Assert.Throws<ArgumentNullException>(() => lorvilia.Convert.FromBase64String(null));
        }

        [Fact]
        public void PositionAnglesMovesAndComparesApproximately()
        {
            // Angles are in degrees, and (0, -5) lies straight toward negative y, which is 270.
            Assert.Equal(270, new Position(0, 0).angleTo(new Position(0, -5)), 6);
            // A step of 7 over a distance of 3 stops at the target and does not overshoot.
            Assert.True(Position.towards(new Position(0, 0), new Position(3, 0), 7) == new Position(3, 0));
            Assert.True(Position.towards(new Position(0, 0), new Position(3, 0), 5) == new Position(3, 0));
            // == compares within a tolerance, so a difference of 0.00001 still counts as equal.
            Assert.True(new Position(1, 1) == new Position(1.00001, 1));
            // Comparing with null gives false and does not throw.
            Assert.False(new Position(1, 1) == null);
        }

        [Fact]
        public void LinesAndRaysIntersect()
        {
            var cross = new Line(0, 0, 10, 10);
            Assert.True(cross.intersects(new Line(0, 10, 10, 0)));
            // This line runs alongside the diagonal one, offset by 1 in x, so they never meet.
            Assert.False(cross.intersects(new Line(1, 0, 11, 10)));              // parallel
            // A ray from (0, 5) at angle 0 first meets the rectangle's left edge at x 10, and the
            // hit point is returned.
            Assert.True(new Ray(new Position(0, 5), 0).intersects(new Rectangle(10, 0, 10, 10)) == new Position(10, 5));
            // Distances to a line drawn either way round.
            Assert.Equal(-10, new Position(0, 5).horizDistance(new Line(10, 10, 10, 0)), 6);
            // The point minus the line gives 0 - 10 and 5 - 15 style signs: -10 in both cases,
            // whichever end the line starts from.
            Assert.Equal(-10, new Position(5, 0).vertDistance(new Line(10, 10, 0, 10)), 6);
        }

        [Fact]
        public void RaycastFindsTheNearestEdgeSkipsInvisiblesUnlessAskedAndMissesToNull()
        {
            var near = new Collideable(new Rectangle(50, 0, 10, 100));
            var hidden = new Collideable(new Rectangle(20, 0, 10, 100)) { typ = Collideable.Type.INVISIBLE_SOLID };
            // The farthest box comes first in the list, so the nearest hit must come from distance
            // and not from list order.
            var list = new List<Collideable> { new Collideable(new Rectangle(100, 0, 10, 100)), hidden, near };

            Raycast.Result hit = Raycast.execute(new Ray(new Position(0, 50), 0), list);
            Assert.Same(near, hit.coll);
            Assert.Equal(50, hit.dist, 6);
            // Pointing at π sends the ray left, where there are no boxes, so the result is null.
            Assert.Null(Raycast.execute(new Ray(new Position(0, 50), Math.PI), list));
            // With the extra flag set, the invisible box at x 20 is the nearest hit.
            Assert.Same(hidden, Raycast.execute(new Ray(new Position(0, 50), 0), list, true).coll);
        }

        [Fact]
        public void BoundingBoxFlipsAndRotatesAroundAnOrigin()
        {
            // The box spans x 10 to 14, and mirrored about x 8 it spans 2 to 6.
            BoundingBox flipped = new BoundingBox(10, 0, 4, 6).flipX(new Position(8, 0));
            Assert.Equal(new[] { 2.0, 4 }, new[] { flipped.x, flipped.width });
            BoundingBox turned = new BoundingBox(0, 0, 10, 2).rotate(new Position(0, 0), 90);
            // Rotating 90 degrees about the origin turns the 10 by 2 box into one spanning x -2 to
            // 0 and y 0 to 10, and rounding removes floating-point error.
            Assert.Equal(new[] { -2.0, 0, 2, 10 }, new[] { turned.x, turned.y, turned.width, turned.height }.Select(v => Math.Round(v)));
        }

        [Fact]
        public void CollisionEngineLandsStopsAtWallsAndLetsAFloorSolidPassUpward()
        {
            var floor = new Collideable(new Rectangle(0, 100, 200, 20));
            var wall = new Collideable(new Rectangle(60, 0, 20, 100));
            var ledge = new Collideable(new Rectangle(0, 40, 40, 10)) { typ = Collideable.Type.FLOOR };
            var all = new List<Collideable> { floor, wall, ledge };

            var falling = new Collideable(new Position(10, 88), new BoundingBox(0, 0, 10, 14), new Velocity(0, 4));
            Assert.Same(floor, CollisionEngine.checkFloor(falling, all, true).coll);
            // The box bottom at 88 + 14 = 102 is past the floor top at 100, so y is set to 100 -
            // 14 = 86.
            Assert.Equal(86, falling.pos.y);

            var walking = new Collideable(new Position(51, 60), new BoundingBox(0, 0, 10, 14), new Velocity(3, 0));
            Assert.Same(wall, CollisionEngine.checkWalls(walking, all, true).coll);
            // The right edge at 51 + 10 = 61 is past the wall at 60, so x is pushed back to 60 -
            // 10 = 50.
            Assert.Equal(50, walking.pos.x);

            var jumping = new Collideable(new Position(10, 48), new BoundingBox(0, 0, 10, 14), new Velocity(0, -3));
            // The box overlaps the ledge while moving up, and the ledge is a FLOOR type, so no
            // ceiling is found.
            Assert.False(CollisionEngine.checkCeiling(jumping, all, true).found);
        }
    }
}
