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
        [Theory]
        [InlineData(0.5, 5.0)]
        [InlineData(1.0, 10.0)]
        [InlineData(2.5, 10.0)]   // t past 1 is clamped, so a late caller lands on the end
        [InlineData(-1.0, 0.0)]
        public void EaseSineInOutRunsStartToEndAndClampsT(double t, double expected)
        {
            Assert.Equal(expected, EasingUtil.Ease<EasingUtil.SineInOut>(0, 10, t), 6);
            Position p = EasingUtil.Ease<EasingUtil.Linear>(new Position(0, 0), new Position(10, 20), t);
            Assert.True(p == new Position(expected, expected * 2));
        }

        [Fact]
        public void MathUtilWrapsQuantizesAndTurnsTheShortWay()
        {
            Assert.Equal(270, MathUtil.RadToDeg(-Math.PI / 2), 6);
            Assert.Equal(Math.PI / 2, MathUtil.DegToRad(450), 6);
            Assert.Equal(45, MathUtil.QuantizeAngle(40));
            Assert.Equal(0, MathUtil.QuantizeAngle(350));
            Assert.Equal(-1, MathUtil.QuantizeAngle(double.NaN));
            Assert.Equal(355, MathUtil.TurnAngleDeg(350, 10, 5), 6);   // across 0, not back round
            Assert.Equal(10, MathUtil.TurnAngleDeg(8, 10, 5), 6);      // within reach: snaps
            Assert.Equal(30, MathUtil.Quantize(37, 15));
        }

        [Fact]
        public void FabrikReachesTheTargetAndStretchesTowardOneOutOfReach()
        {
            var joints = new List<IKUtil.Joint> {
                new IKUtil.Joint { length = 10, pos = new Position(0, 0) },
                new IKUtil.Joint { length = 10, pos = new Position(0, 10) },
            };
            List<IKUtil.Joint> solved = IKUtil.FABRIK(joints, new Position(0, 0), new Position(12, 8));
            IKUtil.Joint tip = solved[1];
            Assert.True(solved[0].pos.distanceTo(new Position(0, 0)) < 0.01);
            Assert.True((tip.pos + Position.fromAngleDeg(tip.angle) * tip.length).distanceTo(new Position(12, 8)) < 0.01);
            Assert.True(joints[1].pos == new Position(0, 10));   // the caller's chain is untouched

            solved = IKUtil.FABRIK(joints, new Position(0, 0), new Position(100, 0));
            Assert.True(solved[1].pos == new Position(10, 0));
            Assert.Equal(0, solved[1].angle, 3);
        }

        [Fact]
        public void ShuffleKeepsTheElementsAndToleratesAnEmptyList()
        {
            TestGame.Run(() =>
            {
                var list = Enumerable.Range(0, 20).ToList();
                list.Shuffle();
                Assert.Equal(Enumerable.Range(0, 20), list.OrderBy(i => i));
                Assert.NotEqual(Enumerable.Range(0, 20), list);
                new List<int>().Shuffle();
            });
        }

        [Fact]
        public void NonLinqFiltersInOrderAndRangesHalfOpen()
        {
            var mixed = new List<object> { "a", 1, "b", 2.0 };
            Assert.Equal(new[] { "a", "b" }, NonLinq.OfType<string, object>(mixed));
            Assert.Equal(new[] { "a", "b" }, NonLinq.OfType<string, object>((ICollection<object>)new HashSet<object>(mixed)).OrderBy(s => s));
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
            var dict = new[] { "pear", "apple", "fig" }.ToOrderedDictionary(s => s.Length);
            Assert.Equal(new[] { 4, 5, 3 }, dict.Keys);
            Assert.Equal("apple", dict[5]);
            Assert.Throws<ArgumentException>(() => new[] { "ab", "cd" }.ToOrderedDictionary(s => s.Length));
            Assert.Throws<ArgumentNullException>(() => ((string[])null).ToOrderedDictionary(s => s.Length));
        }

        [Theory]
        [InlineData("AQIDBA==")]
        [InlineData("AQID\nBA = =  ")]
        [InlineData("AQIDBAU=")]
        [InlineData("")]
        public void FromBase64StringDecodesLikeTheFrameworkAndSkipsWhitespace(string text)
        {
            string clean = new string(text.Where(c => !char.IsWhiteSpace(c)).ToArray());
            Assert.Equal(System.Convert.FromBase64String(clean), lorvilia.Convert.FromBase64String(text));
        }

        [Fact]
        public void FromBase64StringRejectsNullAndBadText()
        {
            Assert.Throws<ArgumentNullException>(() => lorvilia.Convert.FromBase64String(null));
            Assert.Throws<FormatException>(() => lorvilia.Convert.FromBase64String("AQ*D"));
            Assert.Throws<FormatException>(() => lorvilia.Convert.FromBase64String("AQI"));
        }

        [Fact]
        public void PositionAnglesMovesAndComparesApproximately()
        {
            Assert.Equal(270, new Position(0, 0).angleTo(new Position(0, -5)), 6);
            Assert.True(Position.towards(new Position(0, 0), new Position(3, 0), 2) == new Position(2, 0));
            Assert.True(Position.towards(new Position(0, 0), new Position(3, 0), 7) == new Position(3, 0));
            Assert.True(Position.rotateAround(new Position(10, 0), new Position(0, 0), 90) == new Position(0, 10));
            Assert.True(new Position(1, 1) == new Position(1.00001, 1));
            Assert.False(new Position(1, 1) == null);
        }

        [Fact]
        public void LinesAndRaysIntersect()
        {
            var cross = new Line(0, 0, 10, 10);
            Assert.True(cross.intersects(new Line(0, 10, 10, 0)));
            Assert.False(cross.intersects(new Line(1, 0, 11, 10)));              // parallel
            Assert.True(new Line(2, 2, 3, 3).intersects(new Rectangle(0, 0, 10, 10)));   // inside

            var ray = new Ray(new Position(0, 5), 0);
            Assert.True(ray.intersects(new Rectangle(10, 0, 10, 10)) == new Position(10, 5));
            Assert.Null(new Ray(new Position(0, 5), Math.PI).intersects(new Rectangle(10, 0, 10, 10)));
        }

        [Fact]
        public void RaycastFindsTheNearestFacingEdgeAndSkipsInvisibles()
        {
            var near = new Collideable(new Rectangle(50, 0, 10, 100));
            var far = new Collideable(new Rectangle(100, 0, 10, 100));
            var hidden = new Collideable(new Rectangle(20, 0, 10, 100)) { typ = Collideable.Type.INVISIBLE_SOLID };
            var list = new List<Collideable> { far, hidden, near };

            Raycast.Result hit = Raycast.execute(new Ray(new Position(0, 50), 0), list);
            Assert.Same(near, hit.coll);
            Assert.Equal(50, hit.dist, 6);
            Assert.Null(Raycast.execute(new Ray(new Position(0, 50), Math.PI), list));
            // Just below the walls, the wiggle shifts the ray sideways until one is hit.
            Assert.NotNull(Raycast.execute(new Ray(new Position(0, 102), 0), list, false, 3));
        }

        [Fact]
        public void BoundingBoxFlipsAndRotatesAroundAnOrigin()
        {
            var box = new BoundingBox(10, 0, 4, 6);
            BoundingBox flipped = box.flipX(new Position(8, 0));
            Assert.Equal(new[] { 2.0, 4 }, new[] { flipped.x, flipped.width });
            BoundingBox turned = new BoundingBox(0, 0, 10, 2).rotate(new Position(0, 0), 90);
            Assert.Equal(new[] { -2.0, 0, 2, 10 }, new[] { Math.Round(turned.x), turned.y, turned.width, turned.height }.Select(v => Math.Round(v)));
            Assert.True((box + new Position(1, 1)).topLeft == new Position(11, 1));
        }

        [Fact]
        public void CollisionEngineLandsStopsAtWallsAndCeilingsAndIgnoresWhatItShould()
        {
            var floor = new Collideable(new Rectangle(0, 100, 200, 20));
            var wall = new Collideable(new Rectangle(60, 0, 20, 100));
            var ledge = new Collideable(new Rectangle(0, 40, 40, 10)) { typ = Collideable.Type.FLOOR };
            var all = new List<Collideable> { floor, wall, ledge };

            var falling = new Collideable(new Position(10, 88), new BoundingBox(0, 0, 10, 14), new Velocity(0, 4));
            Assert.Same(floor, CollisionEngine.checkFloor(falling, all, true).coll);
            Assert.Equal(86, falling.pos.y);
            Assert.Equal(0, falling.vel.vspeed);
            falling.vel.vspeed = -1;   // rising: never lands
            Assert.False(CollisionEngine.checkFloor(falling, all, true).found);

            var walking = new Collideable(new Position(51, 60), new BoundingBox(0, 0, 10, 14), new Velocity(3, 0));
            Assert.Same(wall, CollisionEngine.checkWalls(walking, all, true).coll);
            Assert.Equal(50, walking.pos.x);
            Assert.Equal(0, walking.vel.hspeed);

            // A FLOOR solid stops a fall but neither a wall nor a ceiling check.
            var jumping = new Collideable(new Position(10, 48), new BoundingBox(0, 0, 10, 14), new Velocity(0, -3));
            Assert.False(CollisionEngine.checkCeiling(jumping, all, true).found);
            var underFloor = new Collideable(new Position(62, 118), new BoundingBox(0, 0, 10, 14), new Velocity(0, -3));
            Assert.Same(floor, CollisionEngine.checkCeiling(underFloor, all, true).coll);
            Assert.Equal(120, underFloor.pos.y);
        }
    }
}
