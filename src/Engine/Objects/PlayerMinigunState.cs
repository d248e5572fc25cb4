namespace SteelAssaultCs.Engine.Objects
{
    /// <summary>
    /// Manning a minigun, as PlayerNoAttack names it (no punch or whip in it). Nothing in the game
    /// enters it.
    /// </summary>
    class PlayerMinigunState : PlayerBaseState
    {
    }
}
