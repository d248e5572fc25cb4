namespace SteelAssaultCs.Engine.Objects.Effects
{
    /// <summary>
    /// A small puff of dust.
    /// </summary>
    class SmallDustEffect : OneShotEffect
    {
        public SmallDustEffect()
        {
            path = "Media/Sprites/Effects/small_dust.png";
            size = 16;
            numFrames = 5;
            startDepth = Consts.ENEMY_DEPTH - 10;
        }
    }
}
