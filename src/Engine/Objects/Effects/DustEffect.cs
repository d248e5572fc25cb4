namespace SteelAssaultCs.Engine.Objects.Effects
{
    /// <summary>
    /// A puff of dust or smoke.
    /// </summary>
    class DustEffect : OneShotEffect
    {
        public DustEffect()
        {
            path = "Media/Sprites/Effects/dust.png";
            size = 32;
            numFrames = 6;
            startDepth = Consts.ENEMY_DEPTH - 10;
        }
    }
}
