using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Geometry;
using SteelAssaultCs.Graphics;

namespace SteelAssaultCs.Engine.Objects.Projectiles
{
    /// <summary>
    /// A puff of a flamethrower: it slows down, grows, curls and burns out after LIFETIME frames,
    /// hurting the player on the way.
    /// </summary>
    class FlameBall : Projectile
    {
        private const int LIFETIME = 30;

        /// <summary>
        /// Degrees the puff turns each frame: positive clockwise on screen.
        /// </summary>
        private double curl;

        private static int oddCounter;

        public FlameBall()
        {
            path = "Media/Sprites/Projectiles/flameBall.png";
            size = 16;
            numFrames = 4;
            ticks = 3;
        }

        /// <summary>
        /// Throws one puff from pos at a random speed between speed and maxSpeed, in baseDirection
        /// turned by up to scale degrees either way, curling clockwise or not; with oddSpread every
        /// other puff curls the other way, spreading the stream. flameTrail leaves an afterimage
        /// trail behind it.
        /// </summary>
        public static FlameBall Flamethrower(Position pos, double speed, double maxSpeed, int scale, int baseDirection,
            bool clockwise, bool oddSpread, bool flameTrail, int depth)
        {
            FlameBall ball = new FlameBall { startDepth = depth };
            ball.pos.Copy(pos);
            ObjectFactory.Init(ball);

            ball.vel.magnitude = speed + Game.RNG.NextDouble() * (maxSpeed - speed);
            ball.vel.direction = baseDirection + Game.RNG.Next(-scale, scale + 1);

            bool turnClockwise = clockwise;
            if (oddSpread && oddCounter++ % 2 == 1)
            {
                turnClockwise = !turnClockwise;
            }
            ball.curl = turnClockwise ? 2 : -2;

            if (flameTrail)
            {
                ball.add(new MakeTrail { color = new RgbColor(255, 96, 0), additive = true, timeToLive = 6 });
            }
            return ball;
        }

        public override void init()
        {
            base.init();
            add(new CanHurtPlayer());
        }

        public override void update()
        {
            base.update();
            vel.magnitude *= 0.9;
            vel.direction += curl;
            get<Sprite>().scale = 1 + (double)ctr / LIFETIME;

            if (ctr >= LIFETIME)
            {
                add<DeleteFlag>();
            }
        }
    }
}
