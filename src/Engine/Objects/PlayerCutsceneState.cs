namespace SteelAssaultCs.Engine.Objects
{
    /// <summary>
    /// Held by a scene: the player stands where it is and the scene sets its animations
    /// (PlayerAnimationHandler leaves them alone). Only the scene leaves it.
    /// </summary>
    class PlayerCutsceneState : PlayerBaseState
    {
        public override State<Player> update(Player obj)
        {
            obj.vel.hspeed = 0;
            return null;
        }
    }
}
