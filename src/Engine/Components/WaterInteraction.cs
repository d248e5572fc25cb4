namespace SteelAssaultCs.Engine.Components
{
    /// <summary>
    /// WaterSystem keeps these against the level's water line each frame; prevUnderwater is last
    /// frame's value, so a change between the two is an entry or an exit.
    /// </summary>
    class WaterInteraction
    {
        public bool underwater = false;
        public bool prevUnderwater = false;
    }
}
