using System.Collections.Generic;
using SteelAssaultCs.Engine.Markers;

namespace SteelAssaultCs.Engine.Systems
{
    /// <summary>
    /// Removes every object carrying a DeleteFlag from ObjectFactory.Objs and then calls its
    /// onDelete. Persistent does not protect a flagged object: GameManager flags old cameras, which
    /// are Persistent, for this system to remove.
    /// </summary>
    static class DeleteSystem
    {
        public static void update()
        {
            // Objects flagged by an onDelete call wait for the next frame.
            var flagged = new List<GameObject>(ObjectFactory.Objs.With<DeleteFlag>());
            foreach (var obj in flagged)
            {
                ObjectFactory.Objs.Remove(obj);
                obj.onDelete();
            }
        }
    }
}
