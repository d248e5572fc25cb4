/*
 * Defines the player object and what it does each frame. The hitbox tables are static, so they are
 * built once, before the first Player is used. init moves the spawn point, attaches the components
 * and the zipline, and enters the ground and no-attack states. Each update steps the move state
 * before the attack state, so the attack state sees any move change made this frame. The animation
 * handler then picks the frame from both states. The slide charge and the zipline cooldown are
 * ticked last, after the states have read them.
 */
using System.Collections.Generic;
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Engine.RenderNodes;
using SteelAssaultCs.Geometry;
using SteelAssaultCs.Graphics;

namespace SteelAssaultCs.Engine.Objects
{
    /// <summary>
    /// The player: a move state (ground, air, crouch, slide, zipline, ...) and an attack state
    /// (none, punch, whip, kick) stepped each frame, then the animation picked from both.
    /// Boxes are relative to pos, the top-left of the 64 x 64 frame, and face right.
    /// </summary>
    class Player : GameObject
    {
        public enum Subweapon
        {
            None,
            Electric
        }

        public const int MAX_HEALTH = 16;

        /// <summary>
        /// This is the centre of the 64 x 64 frame. init subtracts it from the spawn point, and the
        /// Sprite uses it as its origin.
        /// </summary>
        public static readonly Position ORIGIN_PT = new Position(32, 32);

        /// <summary>
        /// Each damage box is inset from its collision box. For example, "normal" (26, 16, 12, 48)
        /// against "normalDamage" (27, 18, 10, 44) is 1 pixel in on each side and 2 pixels in at
        /// the top and bottom.
        /// </summary>
        public static readonly Dictionary<string, BoundingBox> bboxLibrary = new Dictionary<string, BoundingBox>
        {
            { "normal", new BoundingBox(26, 16, 12, 48) },
            { "normalDamage", new BoundingBox(27, 18, 10, 44) },
            { "crouch", new BoundingBox(26, 36, 12, 28) },
            { "crouchDamage", new BoundingBox(27, 38, 10, 24) },
            { "normalPunch", new BoundingBox(38, 26, 22, 10) },
            { "crouchPunch", new BoundingBox(38, 42, 22, 10) },
            { "airPunch", new BoundingBox(38, 30, 22, 12) },
            { "airKick", new BoundingBox(30, 40, 26, 16) },
            { "zip_horiz_punch", new BoundingBox(38, 28, 22, 10) },
            { "zip_vert_punch", new BoundingBox(36, 18, 20, 12) },
            { "zip_upDiag_punch", new BoundingBox(38, 16, 20, 14) },
            { "zip_downDiag_punch", new BoundingBox(38, 38, 20, 14) },
        };

        /// <summary>
        /// Keyed by the frame names of the whip animations (Animations/player.json): the whip is
        /// out on frames 4 to 6 of each.
        /// </summary>
        public static readonly Dictionary<string, List<BoundingBox>> whipBoxes = MakeWhipBoxes();

        /// <summary>
        /// Expands each shape into three keys by appending the frame digit. For example,
        /// "whip_forward" becomes "whip_forward4", "whip_forward5" and "whip_forward6".
        /// </summary>
        private static Dictionary<string, List<BoundingBox>> MakeWhipBoxes()
        {
            var shapes = new Dictionary<string, List<BoundingBox>>
            {
                { "whip_forward", new List<BoundingBox> { new BoundingBox(40, 26, 64, 8) } },
                { "whip_forward_crouch", new List<BoundingBox> { new BoundingBox(40, 42, 64, 8) } },
                { "whip_aerial_forward", new List<BoundingBox> { new BoundingBox(40, 28, 64, 8) } },
                { "whip_up", new List<BoundingBox> { new BoundingBox(30, -44, 8, 60) } },
                { "whip_aerial_up", new List<BoundingBox> { new BoundingBox(30, -44, 8, 60) } },
                { "whip_aerial_down", new List<BoundingBox> { new BoundingBox(30, 48, 8, 60) } },
                { "whip_diag", Diagonal(-1) },
                { "whip_aerial_diag_up", Diagonal(-1) },
                { "whip_aerial_diag_down", Diagonal(1) },
            };
            var ret = new Dictionary<string, List<BoundingBox>>();
            foreach (var shape in shapes)
            {
                for (int frame = 4; frame <= 6; frame++)
                {
                    // All three frames store the same List instance, so changing the boxes of one
                    // frame's list changes all three.
                    ret[shape.Key + frame] = shape.Value;
                }
            }
            return ret;
        }

        /// <summary>
        /// Three 16 x 16 boxes stepping away at 45 degrees, upward (-1) or downward (1).
        /// </summary>
        private static List<BoundingBox> Diagonal(int ySign)
        {
            var boxes = new List<BoundingBox>();
            for (int i = 0; i < 3; i++)
            {
                // With ySign -1 the tops are 12, -4 and -20 at x 38, 54 and 70. With ySign 1 they
                // are 36, 52 and 68. Each box is 16 across and 16 up or down from the last.
                boxes.Add(new BoundingBox(38 + 16 * i, 24 + ySign * (12 + 16 * i), 16, 16));
            }
            return boxes;
        }

        /// <summary>
        /// Instance initializers run after the static tables are built, so the "normal" and
        /// "normalDamage" entries are already there.
        /// </summary>
        [Component] public readonly CollisionBox collisionBox = new CollisionBox(bboxLibrary["normal"]);
        [Component] public readonly DamageBox damageBox = new DamageBox(bboxLibrary["normalDamage"]);
        [Component] public readonly AttackBox attackBox = new AttackBox() { active = false };
        [Component] public readonly Animation anim = new Animation("Animations/player.json");
        [Component] public Direction dir = Direction.RIGHT;
        [Component] public Velocity vel = new Velocity();

        public State<Player> moveState;
        public State<Player> attackState;

        public Subweapon subwpn = Subweapon.None;
        public int subweaponCharge = 0;
        /// <summary>A slide needs 10; it refills by one a frame while not sliding.</summary>
        public int slideCharge = 10;
        /// <summary>Frames until the zipline may fire again.</summary>
        public int ziplineTimer = 0;
        /// <summary>Whether horizontal speed runs down when no direction is held.</summary>
        public bool decelerate = true;

        private readonly PlayerAnimationHandler animHandler = new PlayerAnimationHandler();

        /// <summary>
        /// The spawn point is the player's centre (ORIGIN_PT).
        /// </summary>
        public override void init()
        {
            // Turns the placed centre into the frame's top-left. For example, a spawn at (100,
            // 200) becomes pos (68, 168).
            pos.Copy(pos - ORIGIN_PT);

            add(new PhysicsFlags() { applyGravity = true, checkCollision = true, changePosition = true });
            add(new Sprite()
            {
                spritesheets = new Sprite.Sheet[]
                {
                    new Sprite.Sheet
                    {
                        path = ImageManager.GetImage("Media/Sprites/Player/player.png", RgbColor.GREEN),
                        columns = 16,
                        numFrames = 234,
                        width = 64,
                        height = 64,
                    },
                },
                originPt = ORIGIN_PT,
            });
            add(new Renderable() { depth = Consts.PLAYER_DEPTH });
            add(new RenderPipeline(new SpriteRenderNode()));
            add(new Health(MAX_HEALTH));
            add(new MakeTrail() { color = new RgbColor(0, 128, 255), additive = true, timeToLive = 3, vel = new Velocity(0, -2) });
            // The zipline is attached as a component, which is how the states reach it through
            // get<Zipline>().
            add(ObjectFactory.Create<Zipline>());
            add(new ControlMarker());
            add(new FollowMarker<Camera>());

            anim.change("stand");
            // Both states are entered by hand because there is no earlier state to switch from, so
            // FSM.Switch cannot be used here.
            moveState = new PlayerGroundState();
            moveState.enter(this);
            attackState = new PlayerNoAttack();
            attackState.enter(this);
        }

        public override void update()
        {
            moveState = FSM<Player>.ExecuteStep(moveState, this);
            attackState = FSM<Player>.ExecuteStep(attackState, this);
            // This runs after both states have stepped, so the chosen animation matches this
            // frame's states.
            animHandler.handleAnimations(this);
            get<Sprite>().flipX = dir == Direction.LEFT;

            // The charge refills only outside the slide state. From 0 it is back to 10 after ten
            // frames.
            if (slideCharge < 10 && !(moveState is PlayerSlideState))
            {
                slideCharge++;
            }
            // The timer stops at 0 and never goes negative.
            if (ziplineTimer > 0)
            {
                ziplineTimer--;
            }
        }

        /// <summary>
        /// The new() constraint lets Switch build a fresh T each time, so the new state starts with
        /// its counters and fields at their initial values.
        /// </summary>
        public void changeMoveState<T>() where T : State<Player>, new()
        {
            moveState = FSM<Player>.Switch<T>(moveState, this);
        }

        public void changeAttackState<T>() where T : State<Player>, new()
        {
            attackState = FSM<Player>.Switch<T>(attackState, this);
        }
    }
}
