namespace SteelAssaultCs.Engine.Objects
{
    /// <summary>
    /// Held by a scene, as PlayerAnimationHandler names it (it leaves the animations alone). Nothing
    /// in the game enters it.
    /// </summary>
    class PlayerCutsceneState : PlayerBaseState
    {
    }
}
