using SteelAssaultCs.Engine.Markers;

namespace SteelAssaultCs.Engine.Objects
{
    /// <summary>
    /// No control, the death animation and blinking; after DEATH_TIME frames the current
    /// area restarts through GameManager's transition.
    /// </summary>
    class PlayerDeathState : PlayerMoveState
    {
        public const int DEATH_TIME = 120;

        public int counter = 0;

        public override void enter(Player obj)
        {
            base.enter(obj);
            PlayerHurtState.loseControl(obj);
            obj.vel.hspeed = 0;
            obj.anim.change("death");
            obj.add(new FlashMarker() { blink = true, interval = 6 });
        }

        public override State<Player> update(Player obj)
        {
            counter++;
            PlayerHurtState.capFallSpeed(obj);
            if (counter == DEATH_TIME)
            {
                Game.Manager.transitionState(GameManager.Level.currArea);
            }
            return null;
        }
    }
}
