/*
 * Proton3D is a game object that orbits a parent atom. On init it sets up its sprite rendering and
 * creates a fading trail linked back to itself. Each update it places itself from its current
 * rotation and then advances that rotation by rotVel3D.
 */
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.RenderNodes;
using SteelAssaultCs.Graphics;

namespace SteelAssaultCs.Engine.Objects.AtomTest
{
    class Proton3D : GameObject
    {
        public Atom3D parent = null;

        public override void init()
        {
            this.add(new Renderable { depth = 300 });
            this.add(new Sprite
            {
                path = ImageManager.GetImage("Scenes/AtomTest/particles.png", RgbColor.MAGENTA),
                width = 64,
                height = 64,
                sheetWidth = 3,
            });
            this.add(new RenderPipeline(new SpriteRenderNode()));

            // The trail starts at the proton's current position. Its base scale is 0.6 of this
            // proton's scale amount, for example 0.6 × 0.6 = 0.36 with the default scale.
            Trail3D trail = ObjectFactory.Create<Trail3D>();
            trail.parent = this;
            trail.baseScale = this.get<Scale3D>().amt * 0.6;
            trail.pos3D.Copy(this.pos3D);
            trail.fade = true;
            trail.trailLength = 30;
            trail.trailSpread = 1;
        }

        [Component]
        public Position3D pos3D = new Position3D(0, 0, 1);
        [Component]
        public Scale3D scale3D = new Scale3D(0.6);
        public Rotation3D rot3D = new Rotation3D();
        public Velocity3D rotVel3D = new Velocity3D();

        public override void update()
        {
            // The fixed point (0, 0, 1) is turned by rot3D to give this frame's offset. With no
            // parent, the offset is used as the position directly.
            Position3D localPos3D = Util3D.rotateAround(new Position3D(0, 0, 1), this.rot3D);
            if (parent != null)
            {
                localPos3D += parent.pos3D;
            }
            // The new value is written into the existing pos3D object rather than assigning a new
            // one.
            this.pos3D.Copy(localPos3D);

            // The rotation advances after the position is set, so each frame draws the angles
            // reached on the previous update.
            rot3D.xrot += rotVel3D.xspeed;
            rot3D.yrot += rotVel3D.yspeed;
            rot3D.zrot += rotVel3D.zspeed;
        }
    }
}
