using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Objects.Minibosses.MastodonRiver;
using SteelAssaultCs.Engine.RenderNodes;
using SteelAssaultCs.Geometry;

namespace SteelAssaultCs.Engine.Objects.Platforms
{
    /// <summary>
    /// The river branch the player rides (object table name "potomacBranch"): a solid of its
    /// placement's "width" and "height" that floats right at a steady speed, carrying whoever
    /// stands on it. It is the MastodonRiverHazard's mainBranch, whose x starts and paces the fight.
    /// </summary>
    class PotomacBranch : GameObject
    {
        /// <summary>
        /// The hazard's camera scroll and the mastodon's swimming speed, so that the branch, the
        /// view and the mastodon keep pace (the camera catches up at 2 while it trails).
        /// </summary>
        private const double SPEED = 1;

        [Component]
        public Velocity vel = new Velocity(SPEED, 0);

        public override void init()
        {
            BoundingBox bbox = new BoundingBox(0, 0, int.Parse(attributes["width"]), int.Parse(attributes["height"]));
            add(bbox);
            add(new Solid());
            add(new Renderable { depth = Consts.ENEMY_DEPTH });
            add(new RenderPipeline(new RectangleRenderNode { bbox = bbox }));

            MastodonRiverHazard.mainBranch = this;
        }
    }
}
