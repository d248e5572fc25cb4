using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Objects;
using SteelAssaultCs.Engine.Objects.Effects;

namespace SteelAssaultCs.Engine.Systems
{
    /// <summary>
    /// For each WaterInteraction object: prevUnderwater takes last frame's underwater, and
    /// underwater is whether the object's centre is below the water line of the level's
    /// WaterEffect. With no WaterEffect, underwater keeps its value.
    /// </summary>
    static class WaterSystem
    {
        public static void update()
        {
            var water = ObjectFactory.Objs.First<WaterEffect>();
            ObjectFactory.Objs.Each<WaterInteraction>((obj, w) =>
            {
                w.prevUnderwater = w.underwater;
                if (water != null)
                {
                    w.underwater = ObjectUtil.GetCenter(obj).y > water.waterLine;
                }
            });
        }
    }
}
