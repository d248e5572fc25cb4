using SteelAssaultCs.Audio;
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Geometry;

namespace SteelAssaultCs.Engine.Objects.Enemies
{
    /// <summary>
    /// A name in the object table ("runningSoldier"); nothing else in the code says what it does.
    /// It holds the soldiers' death, which the pistol soldier uses.
    /// </summary>
    class RunningSoldier : GameObject
    {
        /// <summary>
        /// A shot soldier: it plays its "death" animation while knocked back away from the player,
        /// stops when it lands, blinks from BLINK_TIME and is deleted at DEATH_TIME frames. A pistol
        /// soldier also cries out.
        /// </summary>
        public class RunningSoldierDeath : DeathBehavior
        {
            private const int BLINK_TIME = 60;
            public const int DEATH_TIME = 90;

            public bool pistolSoldier = false;

            private int ctr;

            public override void WhileDying(GameObject obj)
            {
                Velocity vel = obj.get<Velocity>();
                if (ctr == 0)
                {
                    obj.get<Animation>().change("death");
                    vel.hspeed = obj.FacePlayerDirection() == Direction.LEFT ? 1.5 : -1.5;
                    vel.vspeed = -2;
                    if (pistolSoldier)
                    {
                        AudioManager.PlaySound(SoundID.PistolSoldierDeath, true);
                    }
                }
                else if (obj.get<PhysicsFlags>().floorCollision)
                {
                    vel.hspeed = 0;
                }

                ctr++;
                if (ctr == BLINK_TIME)
                {
                    obj.add(new FlashMarker { blink = true, interval = 2 });
                }
                if (ctr >= DEATH_TIME)
                {
                    obj.add<DeleteFlag>();
                }
            }
        }
    }
}
