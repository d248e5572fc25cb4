using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Objects.AtomTest;
using SteelAssaultCs.Geometry;

namespace SteelAssaultCs.Engine.Systems
{
    /// <summary>
    /// Moves objects with a Position3D by their Velocity3D, then projects every object that has a
    /// Position3D, Scale3D, Sprite and Renderable through the first Camera3D.
    /// </summary>
    static class ThreeDSystem
    {
        public static void update()
        {
            ObjectFactory.Objs.Each<Velocity3D>((obj, vel) =>
            {
                if (obj.tryGet<Position3D>(out var p))
                {
                    p.Copy(p + new Position3D(vel.xspeed, vel.yspeed, vel.zspeed));
                }
            });

            var camera = ObjectFactory.Objs.First<Camera3D>();
            ObjectFactory.Objs.Each<Position3D>((obj, p) =>
            {
                if (obj.tryGet<Scale3D>(out var scale) && obj.tryGet<Sprite>(out var spr) && obj.tryGet<Renderable>(out var r))
                {
                    Apply3DTransformation(obj, p, scale, camera, spr, r);
                }
            });
        }

        /// <summary>
        /// Perspective projection onto the view: x and y shrink toward the view's centre by
        /// camera.focalLength / distance, the sprite's origin lands on the projected point (in view
        /// coordinates), its scale makes it scale3D.amt world units wide, and nearer points get
        /// smaller depths (100 per unit of distance). Points at or behind the camera are hidden.
        /// </summary>
        public static void Apply3DTransformation(GameObject obj, Position3D pos3D, Scale3D scale3D, Camera3D camera, Sprite spr, Renderable renderInfo)
        {
            Position3D rel = pos3D - camera.pos3D;
            if (rel.z <= Camera3D.NEAR)
            {
                renderInfo.visible = false;
                return;
            }
            double perspective = camera.focalLength / rel.z;
            var projected = new Position(Consts.VIEW_WIDTH / 2 + rel.x * perspective, Consts.VIEW_HEIGHT / 2 + rel.y * perspective);

            renderInfo.visible = true;
            renderInfo.depth = (int)(rel.z * 100);
            spr.scale = scale3D.amt * perspective / spr.width;
            obj.pos.Copy(projected - spr.origin());
        }
    }
}
