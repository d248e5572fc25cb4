namespace SteelAssaultCs.Engine.Objects
{
    /// <summary>
    /// Skydiving, as the player states and DamageSystem name it: after an air kick lands a hit
    /// DamageSystem sets recoverKick. Nothing in the game enters it.
    /// </summary>
    class PlayerSkydiveState : PlayerBaseState
    {
        public bool recoverKick = false;
    }
}
