using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

using SteelAssaultCs.Geometry;

namespace SteelAssaultCs.Engine.Components
{
    /// <summary>
    /// Frames on one or more sheets. index counts frames across the sheets in order: with sheets of
    /// 12 and 18 frames, index 12 is the first frame of the second sheet. Frame n of a sheet sits at
    /// column n % columns, row n / columns. The single-sheet form (path, width, height, sheetWidth)
    /// fills one sheet whose frame count is unbounded, so index picks any row.
    /// </summary>
    class Sprite
    {
        public class Sheet
        {
            public Texture2D path;
            public int columns = 1;
            public int numFrames = int.MaxValue;
            public int width;
            public int height;
            /// <summary>
            /// Moves this sheet's frames against the sprite's frame; mirrored with the frame on a
            /// flip.
            /// </summary>
            public Position renderOffset = new Position(0, 0);
        }

        /// <summary>
        /// Takes a collection initializer or an assigned array.
        /// </summary>
        public IList<Sheet> spritesheets = new List<Sheet>();

        public int index = 0;
        public bool flipX = false;
        public bool flipY = false;
        /// <summary>
        /// Point of the frame (from its top-left) that flips, rotation and scale turn about; null
        /// means the centre of the current frame.
        /// </summary>
        public Position originPt = null;
        /// <summary>
        /// Whole-sprite shift on screen, not flipped; null for none.
        /// </summary>
        public Position renderOffset = null;
        /// <summary>
        /// Degrees, clockwise on screen.
        /// </summary>
        public double rotation = 0;
        public double scale = 1;

        /// <summary>
        /// The sheet that holds frame index (the last sheet past the end).
        /// </summary>
        public Sheet sheet(out int frame)
        {
            frame = index;
            for (int i = 0; i < spritesheets.Count - 1; i++)
            {
                if (frame < spritesheets[i].numFrames)
                {
                    return spritesheets[i];
                }
                frame -= spritesheets[i].numFrames;
            }
            return spritesheets[spritesheets.Count - 1];
        }

        /// <summary>
        /// The current frame's rectangle on its sheet's texture.
        /// </summary>
        public Rectangle sourceRect()
        {
            Sheet s = sheet(out int frame);
            return new Rectangle((frame % s.columns) * s.width, (frame / s.columns) * s.height, s.width, s.height);
        }

        public Position origin()
        {
            if (originPt != null)
            {
                return new Position(originPt);
            }
            return new Position(width / 2, height / 2);
        }

        private Sheet single
        {
            get {
                if (spritesheets.Count == 0)
                {
                    spritesheets.Add(new Sheet());
                }
                return spritesheets[0];
            }
        }

        public Texture2D path
        {
            get { return single.path; }
            set { single.path = value; }
        }

        public int sheetWidth
        {
            get { return single.columns; }
            set { single.columns = value; }
        }

        /// <summary>
        /// Reads the current frame's width; sets the single sheet's.
        /// </summary>
        public int width
        {
            get { return sheet(out _).width; }
            set { single.width = value; }
        }

        public int height
        {
            get { return sheet(out _).height; }
            set { single.height = value; }
        }
    }
}
