using SteelAssaultCs.Audio;
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Engine.Objects.Effects;
using SteelAssaultCs.Geometry;

namespace SteelAssaultCs.Engine.Objects.Enemies.CommonPainBehaviors
{
    /// <summary>
    /// Explosions go off over the object every explosionInterval frames, starting at once, and it
    /// is deleted after timeToLive frames.
    /// </summary>
    class RandomExplosions : DeathBehavior
    {
        public int timeToLive = 60;
        public int explosionInterval = 10;

        private int ctr;

        public override void WhileDying(GameObject obj)
        {
            if (ctr % explosionInterval == 0)
            {
                Explosion.GenerateWithinArea(area: ObjectUtil.GetCollisionBox(obj) + obj.pos, sfxHit: true, depth: Consts.SPAKS_DEPTH);
            }
            ctr++;

            if (ctr >= timeToLive)
            {
                obj.add<DeleteFlag>();
            }
        }
    }
}
