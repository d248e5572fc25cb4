/*
 * A display-only skydiving figure with two sheets: a small skydiving loop and a larger transform
 * sequence. It starts the "skydiving" animation and places itself so that its spawn point is the
 * sprite origin. Its own update does nothing; it only adds velocity, animation, render and sprite
 * components.
 */
using SteelAssaultCs.Geometry;
using SteelAssaultCs.Graphics;
using SteelAssaultCs.Graphics.DrawCalls;
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Engine.RenderNodes;

namespace SteelAssaultCs.Engine.Objects.Bosses.BalthazarKline {
    class BKSkydiving : GameObject {
        [GameObject.Component]
        public Velocity vel = new Velocity();
        [GameObject.Component]
        public readonly Animation anim = new Animation("Animations/bkSkydiving.json");

        public override void init() {
            add(new Renderable {
                depth = 29980,
            });

            add(new Sprite {
                spritesheets = {
                    new Sprite.Sheet {
                        // Both sheets use green as the colour key.
                        path = ImageManager.GetImage("Media/Sprites/BalthazarKline/skydiving.png",
                                                     RgbColor.GREEN),
                        columns = 5,
                        numFrames = 10,
                        width = 56,
                        height = 31,
                    },
                    new Sprite.Sheet {
                        path = ImageManager.GetImage("Media/Sprites/BalthazarKline/skydiving_transform.png",
                                                     RgbColor.GREEN),
                        columns = 5,
                        numFrames = 38,
                        width = 96,
                        height = 80,
                        renderOffset = new Position(-23, -18),
                    },
                },
                originPt = new Position(30, 17),
            });

            add(new RenderPipeline(
                new SpriteRenderNode()
            ));

            pos.Copy(pos - get<Sprite>().origin());
            anim.change("skydiving");
        }

        /// <summary>
        /// Left empty, so the object has no per-frame logic of its own.
        /// </summary>
        public override void update() {}
    }
}
