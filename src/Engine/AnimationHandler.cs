namespace SteelAssaultCs.Engine
{
    /// <summary>
    /// Chooses an object's animation each frame from its state; subclasses override
    /// handleAnimations.
    /// </summary>
    class AnimationHandler<T>
    {
        public virtual void handleAnimations(T obj) { }
    }
}
