using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using TinyJSON;

namespace SteelAssaultCs.Engine.Components
{
    /// <summary>
    /// Named animation scripts from a data file (id = order in the file); AnimationSystem plays the
    /// current one. A script is ticks per frame, then frame numbers and negative opcodes. Each file
    /// is read once and its scripts are shared by every Animation of that path.
    /// </summary>
    class Animation
    {
        private class Data
        {
            public readonly List<string> names = new List<string>();
            public readonly List<List<int>> scripts = new List<List<int>>();
            public readonly List<List<string>> frameNames = new List<List<string>>();
        }

        private static readonly Dictionary<string, Data> cache = new Dictionary<string, Data>();

        private readonly Data data;

        public List<List<int>> animScripts => data.scripts;

        /// <summary>
        /// -1 until the first change: nothing plays.
        /// </summary>
        public int currAnim = -1;
        public int animCounter = 0;
        public int animIndex = 1;
        public int animRepeatCtr = -1;
        public int currFrame = 0;
        public bool finished = false;
        public bool frameOverride = false;

        /// <summary>
        /// path is relative to the game folder, e.g. "Animations/pigeon.json".
        /// </summary>
        public Animation(string path)
        {
            if (!cache.TryGetValue(path, out data))
            {
                data = load(path);
                cache[path] = data;
            }
        }

        private static Data load(string path)
        {
            string text;
            using (var stream = TitleContainer.OpenStream(path))
            using (var reader = new StreamReader(stream))
            {
                text = reader.ReadToEnd();
            }
            var ret = new Data();
            foreach (Variant anim in (ProxyArray)JSON.Load(text)["animations"])
            {
                ret.names.Add((string)anim["name"]);
                var script = new List<int>();
                foreach (Variant n in (ProxyArray)anim["script"])
                {
                    script.Add((int)n);
                }
                ret.scripts.Add(script);
                List<string> names = null;
                if (((ProxyObject)anim).TryGetValue("frameNames", out Variant fn))
                {
                    names = new List<string>();
                    foreach (Variant n in (ProxyArray)fn)
                    {
                        names.Add((string)n);
                    }
                }
                ret.frameNames.Add(names);
            }
            return ret;
        }

        public void change(string name)
        {
            change(data.names.IndexOf(name));
        }

        /// <summary>
        /// Restarts from the first frame only when id differs from the current animation; the
        /// shown frame (currFrame, the sprite's index) changes at AnimationSystem's next step.
        /// </summary>
        public void change(int id)
        {
            if (id == currAnim)
            {
                return;
            }
            currAnim = id;
            animCounter = 0;
            animIndex = 1;
            animRepeatCtr = -1;
            finished = false;
        }

        public string curr()
        {
            return currAnim == -1 ? "" : data.names[currAnim];
        }

        /// <summary>
        /// Name of the frame at animIndex, or null when the animation names no frames.
        /// </summary>
        public string frameName()
        {
            if (currAnim == -1 || data.frameNames[currAnim] == null)
            {
                return null;
            }
            List<string> names = data.frameNames[currAnim];
            return animIndex - 1 < names.Count ? names[animIndex - 1] : null;
        }
    }
}
