/*
 * Draws a trail behind a parent object in 3D. Every trailSpread updates it records the parent's
 * Position3D, keeping at most trailLength samples. It then projects each sample by moving its own
 * pos3D and scale3D there and calling ThreeDSystem.Apply3DTransformation with the first Camera3D.
 * A pool of trailLength draw calls, built on the first update, is rewritten for each sample. The
 * visible calls go into visibleCalls, which the custom render node hands over on draw. Older
 * samples get a smaller scale and, when fade is on, a lower alpha.
 */
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Objects;
using SteelAssaultCs.Engine.RenderNodes;
using SteelAssaultCs.Engine.Systems;
using SteelAssaultCs.Graphics;
using SteelAssaultCs.Graphics.DrawCalls;
using SteelAssaultCs.Utility;
using System;
using System.Collections.Generic;

namespace SteelAssaultCs.Engine.Objects.AtomTest
{
    class Trail3D : GameObject
    {
        /// <summary>
        /// This object must carry a Position3D component, which is read on every sampling update.
        /// </summary>
        public GameObject parent;
        /// <summary>
        /// This sets the pool size and the maximum number of samples, and it must not grow after
        /// the first update, because each sample indexes into drawCalls.
        /// </summary>
        public int trailLength = 0;
        /// <summary>
        /// This must be at least 1, because 0 makes ctr % trailSpread throw.
        /// </summary>
        public int trailSpread = 1;
        public double baseScale = 1;
        public bool fade = false;

        /// <summary>
        /// Samples are kept oldest first, and new samples are appended at the end.
        /// </summary>
        private readonly LinkedList<Position3D> prevPosQueue = new LinkedList<Position3D>();
        public readonly List<DrawCall> drawCalls = new List<DrawCall>();
        /// <summary>
        /// This list is rebuilt only on sampling updates, so between samples draw keeps emitting
        /// the previous list.
        /// </summary>
        public List<DrawCall> visibleCalls = new List<DrawCall>();

        private int ctr = 0;

        /// <summary>
        /// These components serve as scratch space and are overwritten for each sample before the
        /// transformation reads them.
        /// </summary>
        [Component]
        public Position3D pos3D = new Position3D();
        [Component]
        public Scale3D scale3D = new Scale3D(1);
        [Component]
        public RgbColor col = new RgbColor(RgbColor.WHITE);
        [Component]
        public GfxBlendMode blendMode = GfxBlendMode.ADD;
        [Component]
        public Renderable renderInfo = new Renderable()
        {
            depth = 300
        };
        [Component]
        public Sprite spr = new Sprite()
        {
            path = ImageManager.GetImage("Scenes/AtomTest/particles.png", RgbColor.MAGENTA),
            width = 64,
            height = 64,
            sheetWidth = 3
        };

        public override void init()
        {
            this.add<RenderPipeline>(new RenderPipeline(
                new CustomRenderNode(draw)
            ));
        }

        public override void update()
        {
            // The pool is built lazily from this object's current sprite state. Only the first
            // call from each generateDrawCalls run is kept, cast to TexturedDrawCall.
            if (drawCalls.Count == 0)
            {
                for (int i = 0; i < trailLength; i++)
                {
                    List<DrawCall> ret = new List<DrawCall>();
                    SpriteRenderNode.generateDrawCalls(
                        ret,
                        this,
                        renderInfo,
                        spr,
                        blendMode,
                        col,
                        null,
                        renderInfo.depth,
                        false
                    );

                    var drawCall = (TexturedDrawCall)ret[0];

                    drawCalls.Add(drawCall);
                }
            }

            ctr++;
            // With a trailSpread of 3, samples are taken when ctr is 3, 6, 9, and so on.
            if (ctr % trailSpread == 0)
            {
                prevPosQueue.AddLast(new Position3D(parent.get<Position3D>()));
                // After one sample over the limit, the oldest is dropped, so the queue never
                // exceeds trailLength.
                if (prevPosQueue.Count > trailLength)
                {
                    prevPosQueue.RemoveFirst();
                }

                // A Camera3D must exist among the objects for the projection to run.
                Camera3D camera = ObjectFactory.Objs.First<Camera3D>();
                int c = 0;
                visibleCalls.Clear();
                foreach (var pos in prevPosQueue)
                {
                    pos3D.x = pos.x;
                    pos3D.y = pos.y;
                    pos3D.z = pos.z;

                    // With 4 samples, prop is 0, 0.25, 0.5 and 0.75. Scale becomes baseScale times
                    // 0.01, 0.26, 0.51 and 0.76, and a faded alpha becomes 0, 63, 127 and 191. The
                    // newest sample never reaches full scale or full alpha, and the 0.01 keeps the
                    // oldest from scaling to zero.
                    double prop = c / (double)prevPosQueue.Count;

                    scale3D.amt = baseScale * (prop + 0.01);
                    if (fade)
                    {
                        col.a = (byte)(255 * prop);
                    }
                    ThreeDSystem.Apply3DTransformation(this, pos3D, scale3D, camera, spr, renderInfo);

                    var drawCall = (TexturedDrawCall)drawCalls[c];
                    // The call copies the pos, sprite scale and depth this object holds after the
                    // transformation.
                    drawCall.pos.x = this.pos.x;
                    drawCall.pos.y = this.pos.y;
                    drawCall.scaleX = spr.scale;
                    drawCall.scaleY = spr.scale;
                    drawCall.depth = renderInfo.depth;
                    drawCall.color.a = col.a;

                    if (renderInfo.visible)
                    {
                        visibleCalls.Add(drawCall);
                    }

                    c++;
                }

                // The calls are sorted by descending depth, and all of them are then given the
                // median call's depth. For example, depths 310, 300 and 295 all become 300, so the
                // trail sits at one depth layer.
                visibleCalls.Sort((a, b) => b.depth.CompareTo(a.depth));
                if (visibleCalls.Count > 0)
                {
                    int depth = visibleCalls[visibleCalls.Count / 2].depth;
                    foreach (var call in visibleCalls)
                    {
                        call.depth = depth;
                    }
                }
            }
        }

        /// <summary>
        /// The calls prepared by the last sampling update are handed to the CustomRenderNode.
        /// </summary>
        private void draw(ICollection<DrawCall> ret)
        {
            for (int i = 0; i < visibleCalls.Count; i++)
            {
                ret.Add(visibleCalls[i]);
            }
        }
    }
}
