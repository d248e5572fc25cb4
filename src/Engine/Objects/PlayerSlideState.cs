using SteelAssaultCs.Audio;
using SteelAssaultCs.Controls;
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Geometry;

namespace SteelAssaultCs.Engine.Objects
{
    /// <summary>
    /// A fast slide the way the player faces, on the crouch boxes, for SLIDE_TIME frames; it ends
    /// in a crouch while down is held, else standing, and falls if the floor runs out.
    /// </summary>
    class PlayerSlideState : PlayerBaseState
    {
        public const double SLIDE_SPD = 4.0;
        public const int SLIDE_TIME = 20;

        public int counter = 0;

        public override void enter(Player obj)
        {
            obj.get<CollisionBox>().Copy(Player.bboxLibrary["crouch"]);
            obj.get<DamageBox>().Copy(Player.bboxLibrary["crouchDamage"]);
            obj.get<PhysicsFlags>().applyGravity = true;
            obj.vel.hspeed = obj.dir == Direction.LEFT ? -SLIDE_SPD : SLIDE_SPD;
            AudioManager.PlaySound(SoundID.PlayerSlide, true);
            AudioManager.PlaySound(SoundID.TaroSlide, true);
        }

        public override State<Player> update(Player obj)
        {
            counter++;
            if (!obj.get<PhysicsFlags>().floorCollision)
            {
                return new PlayerAirState();
            }

            if (counter < SLIDE_TIME)
            {
                obj.vel.hspeed = obj.dir == Direction.LEFT ? -SLIDE_SPD : SLIDE_SPD;
                return null;
            }

            obj.vel.hspeed = 0;
            if (Input.IsDown[Controller.DOWN])
            {
                obj.anim.change("recover_crouch_slide");
                return new PlayerCrouchState();
            }
            return new PlayerGroundState();
        }
    }
}
