using SteelAssaultCs.Engine.Markers;

namespace SteelAssaultCs.Engine.Components
{
    /// <summary>
    /// What a CanBeHurt object does when a hit lands (DamageSystem calls Execute).
    /// </summary>
    abstract class DamageContactBehavior
    {
        public abstract void Execute(GameObject obj, CanBeHurt marker, DamageType type);
    }
}
