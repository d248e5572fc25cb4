namespace SteelAssaultCs.Engine.Components
{
    /// <summary>
    /// Runs every frame while the object carries IsDying.
    /// </summary>
    abstract class DeathBehavior
    {
        public abstract void WhileDying(GameObject obj);
    }
}
