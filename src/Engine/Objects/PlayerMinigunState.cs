namespace SteelAssaultCs.Engine.Objects
{
    /// <summary>
    /// Manning a minigun: the player stays put and cannot punch or whip (PlayerNoAttack checks
    /// this state). Only the event that mounts the gun leaves it.
    /// </summary>
    class PlayerMinigunState : PlayerBaseState
    {
        public override State<Player> update(Player obj)
        {
            obj.vel.hspeed = 0;
            return null;
        }
    }
}
