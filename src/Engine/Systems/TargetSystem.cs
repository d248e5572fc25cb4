using SteelAssaultCs.Engine.Components;

namespace SteelAssaultCs.Engine.Systems
{
    /// <summary>
    /// Moves every object with a Target straight toward target.pos by at most target.speed a
    /// frame, stopping on it.
    /// </summary>
    static class TargetSystem
    {
        public static void update()
        {
            ObjectFactory.Objs.Each<Target>((obj, target) =>
            {
                var dist = obj.pos.distanceTo(target.pos);
                if (dist <= target.speed)
                {
                    obj.pos.Copy(target.pos);
                }
                else
                {
                    obj.pos.Copy(obj.pos + (target.pos - obj.pos) * (target.speed / dist));
                }
            });
        }
    }
}
