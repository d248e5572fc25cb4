using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using SteelAssaultCs.Geometry;

namespace SteelAssaultCs.Engine.Objects.Enemies
{
    /// <summary>
    /// The rectangles of an enemy's separate parts on its parts sheet.
    /// </summary>
    class PartsList
    {
        public Texture2D sheet;
        public List<Rectangle> parts = new List<Rectangle>();
    }
}
