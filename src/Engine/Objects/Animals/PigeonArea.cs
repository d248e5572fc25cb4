/*
 * A spawner that reads a width and height from its level attributes and places a flock of pigeons
 * inside that rectangle. It links each pigeon back to itself so that Walk can read the horizontal
 * bounds. The flock has 12 pigeons, or 5 in TIMES_SQUARE unless a trailerFly attribute is present.
 * Each pigeon is offset from the center by Gaussian draws with a standard deviation of one sixth
 * of the dimension, redrawn until the offset falls inside the rectangle.
 */
using SteelAssaultCs.UserData.LevelDataModel;
using SteelAssaultCs.Utility;
using SteelAssaultCs.Geometry;
using System;

namespace SteelAssaultCs.Engine.Objects.Animals
{
    class PigeonArea : GameObject
    {
        public int width;
        public int height;

        public override void init()
        {
            // int.Parse throws on text that isn't an integer.
            width = int.Parse(attributes["width"]);
            height = int.Parse(attributes["height"]);

            int count = 12;
            if (GameManager.Level?.currArea == UserData.LevelDataModel.Level.Area.TIMES_SQUARE)
            {
                count = 5;
                if (attributes.ContainsKey("trailerFly"))
                {
                    count = 12;
                }
            }

            for (int i = 0; i < count; i++)
            {
                // This uses integer division, so a width of 81 puts the center 40 to the right of
                // pos.x.
                Position ctr = pos + new Position(width / 2, height / 2);

                bool check = false;
                double dx = -1, dy = -1;
                // Rejection sampling: the bound is three standard deviations, so retries are rare,
                // but width and height must be positive, since Math.Abs(dx) < 0 can never hold.
                while (!check)
                {
                    dx = MathUtil.GaussianRandom(0, width / 6.0);
                    dy = MathUtil.GaussianRandom(0, height / 6.0);

                    if (Math.Abs(dx) < width / 2.0 && Math.Abs(dy) < height / 2.0)
                    {
                        check = true;
                    }
                }

                Position diff = new Position(dx, dy);

                var pig = ObjectFactory.Create<Pigeon>(ctr + diff);
                pig.area = this;
            }
        }

        public override void update()
        {
            
        }
    }
}
