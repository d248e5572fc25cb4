/*
 * A one-shot laser effect for the second Mecha Agni fight. It plays its idle animation from a
 * 6-frame, 145x183 sheet and flags itself for deletion when the animation finishes. MechaAgni2's
 * LaserAttack spawns it and copies its own facing into dir.
 */
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Geometry;
using SteelAssaultCs.Graphics;

namespace SteelAssaultCs.Engine.Objects.Minibosses.MechaAgni2
{
    class MA2Laser : GameObject
    {
        [Component]
        public Direction dir = Direction.LEFT;

        [Component]
        public Animation anim = new Animation("Animations/ma2Laser.json");

        public override void init_delayed()
        {
            add(new Renderable {depth = 29900});
            add(new Sprite
            {
                spritesheets =
                {
                    new Sprite.Sheet {
                        path = ImageManager.GetImage("Media/Sprites/MechaAgni2/laser.png"),
                        columns = 6,
                        numFrames = 6,
                        width = 145,
                        height = 183
                    }
                },
            });
            add(new RenderPipeline(null)
            {
                new RenderNodes.SpriteRenderNode()
            });

            // Placed at a fixed position, not relative to the camera: x 159 when facing left, x 16
            // when facing right, y 0. dir is read here, so it has to be set before init_delayed
            // runs.
            double x = 159;
            if (dir == Direction.RIGHT)
                x = 16;
            pos.Copy(new Position(x, 0));
            anim.change("idle");
        }

        public override void update()
        {
            if (anim.finished)
            {
                add(new DeleteFlag());
            }
        }
    }
}
