using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Graphics;

namespace SteelAssaultCs.Engine.Systems
{
    /// <summary>
    /// FlashMarker objects alternate every interval frames, starting "on": blink hides the
    /// Renderable while on, flashWhite sets the object's GameShader component to TurnWhite while
    /// on (objects without that component are not tinted). Whoever removes the marker restores the
    /// look. With delete the marker removes itself, restoring both, after one "on" spell.
    /// </summary>
    static class FlashSystem
    {
        public static void update()
        {
            ObjectFactory.Objs.EachDynamic<FlashMarker>((obj, marker) =>
            {
                bool on = (marker.ctr / marker.interval) % 2 == 0;
                if (marker.delete && marker.ctr >= marker.interval)
                {
                    on = false;
                    obj.remove<FlashMarker>();
                }
                marker.ctr++;

                if (marker.blink && obj.tryGet<Renderable>(out var r))
                {
                    r.visible = !on;
                }
                if (marker.flashWhite && obj.has<GameShader>())
                {
                    obj.add<GameShader>(on ? ShaderUtil.TurnWhite : null);
                }
            });
        }
    }
}
