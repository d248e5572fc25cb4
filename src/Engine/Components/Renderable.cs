namespace SteelAssaultCs.Engine.Components
{
    /// <summary>
    /// Where an object's sprites sort (larger depth is further back) and whether they draw at all.
    /// </summary>
    class Renderable
    {
        public int depth = 0;
        public bool visible = true;
    }
}
