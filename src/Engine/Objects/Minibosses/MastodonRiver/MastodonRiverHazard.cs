/*
 * Runs the river miniboss event based on where the static mainBranch object is. Once mainBranch
 * passes this hazard's x, it spawns the MRBase body, links itself as the body's hazard, and puts
 * the camera in free mode, pushing it right each frame. When mainBranch passes x 2440, it triggers
 * one resurface. MRBase's states call startToMoveTowardsMastodonPosition and returnCameraControl
 * to hand the camera back and forth. Nothing happens while mainBranch is null, and setting it to
 * null is how the event is cancelled.
 */
using SteelAssaultCs.Geometry;

namespace SteelAssaultCs.Engine.Objects.Minibosses.MastodonRiver
{
    class MastodonRiverHazard : GameObject
    {
        /// <summary>
        /// Static, so it is shared by every hazard instance. update does nothing while it is null.
        /// </summary>
        public static GameObject mainBranch;

        private int ctr;

        private MRBase mastodon;
        private bool initYet;
        private bool resurfaceYet;


        private FollowMastodonState state;
        
        public MastodonRiverHazard() { }

        /// <summary>
        /// Only MASTODON moves the camera; NONE and BRANCH leave it alone.
        /// </summary>
        private enum FollowMastodonState
        {
            NONE,
            MASTODON,
            BRANCH
        }

        /// <summary>
        /// While the camera target is more than this many pixels left of mainBranch, the camera
        /// moves 2 px per frame instead of 1.
        /// </summary>
        public int branchOffset = 10;

        public override void init_delayed()
        {
            state = FollowMastodonState.NONE;
        }

        public override void update()
        {
            if (mainBranch == null)
            {
                return;
            }

            switch (state)
            {
                case FollowMastodonState.MASTODON:
                    // Target and view shift by the same step so they stay together. At 1 px per
                    // frame this matches the body's Normal hspeed of 1.
                    GameManager.Camera.target.pos += new Position(1, 0);
                    GameManager.Camera.view.pos += new Position(1, 0);
                    
                    
                    // Catch-up step: with mainBranch at x 1000 and the offset of 10, the camera
                    // advances 2 px per frame while its target x is below 990.
                    if (GameManager.Camera.target.pos.x < mainBranch.pos.x - branchOffset)
                    {
                        GameManager.Camera.target.pos += new Position(1, 0);
                        GameManager.Camera.view.pos += new Position(1, 0);
                        
                    }
                    break;
                case FollowMastodonState.NONE:
                    break;
                case FollowMastodonState.BRANCH:
                    break;
            }

            
            
            if (!initYet && mainBranch.pos.x > x)
            {
                // HACK: If the camera has not yet moved past its starting area,
                // we messed up and should not initiate the event. 
                if (GameManager.Camera.target.x < 712)
                {
                    mainBranch = null;
                    return;
                }
                
                // The body spawns at the camera position, and its Underwater state then
                // repositions it. The hazard link is set immediately after creation because
                // Resurfacing calls back through it.
                mastodon = ObjectFactory.Create<MRBase>(GameManager.Camera.pos);
                mastodon.hazard = this;
                initYet = true;
                startToMoveTowardsMastodonPosition();
                GameManager.Camera.mode = Camera.Mode.FREE;
            }
            else if (!resurfaceYet && mainBranch.pos.x > 2440)
            {
                // Because this is an else-if, it cannot fire on the frame the event starts, and
                // resurfaceYet limits it to one call.
                mastodon.resurface();
                resurfaceYet = true;
            }
        }

        /// <summary>
        /// Called when the body is spawned and again from Resurfacing.enter.
        /// </summary>
        public void startToMoveTowardsMastodonPosition()
        {
            state = FollowMastodonState.MASTODON;
            GameManager.Camera.mode = Camera.Mode.FREE;
        }

        /// <summary>
        /// Called from MovingUnderWater.enter. It stops the per-frame camera push and sets the
        /// camera to MANUAL mode.
        /// </summary>
        public void returnCameraControl()
        {
            state = FollowMastodonState.NONE;
            GameManager.Camera.mode = Camera.Mode.MANUAL;
        }
    }
}
