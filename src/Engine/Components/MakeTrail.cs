using SteelAssaultCs.Geometry;
using SteelAssaultCs.Graphics;

namespace SteelAssaultCs.Engine.Components
{
    /// <summary>
    /// TrailSystem leaves an afterimage of the object every speed frames; each lives timeToLive
    /// frames, fading out while it drifts by vel. solidColor draws it as a silhouette in color,
    /// otherwise color tints the sprite; additive blends it additively.
    /// </summary>
    class MakeTrail
    {
        public RgbColor color = new RgbColor(255, 255, 255);
        public bool solidColor = true;
        public bool additive = false;
        public int timeToLive = 8;
        public int speed = 1;
        public Velocity vel = Velocity.ZERO;
    }
}
