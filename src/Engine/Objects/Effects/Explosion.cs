using SteelAssaultCs.Audio;
using SteelAssaultCs.Geometry;

namespace SteelAssaultCs.Engine.Objects.Effects
{
    /// <summary>
    /// An explosion centred on where it is created (object table name "explosion").
    /// </summary>
    class Explosion : OneShotEffect
    {
        public Explosion()
        {
            path = "Media/Sprites/Effects/explosion.png";
            size = 48;
            numFrames = 8;
        }

        /// <summary>
        /// One explosion at a random point of area, at the given depth; sfxHit also plays the small
        /// explosion sound.
        /// </summary>
        public static Explosion GenerateWithinArea(Rectangle area, bool sfxHit, int depth)
        {
            Position p = area.pos + new Position(Game.RNG.Next(area.width + 1), Game.RNG.Next(area.height + 1));
            Explosion e = ObjectFactory.Create<Explosion>(p);
            e.depth = depth;
            if (sfxHit)
            {
                AudioManager.PlaySound(SoundID.SmlExplode);
            }
            return e;
        }
    }
}
