namespace SteelAssaultCs.Engine.Components
{
    /// <summary>
    /// Runs every frame while the object carries IsHurt; removing IsHurt ends it.
    /// </summary>
    abstract class HurtBehavior
    {
        public abstract void WhileHurt(GameObject obj);
    }
}
