using System;
using System.Linq;
using SteelAssaultCs.Engine;
using Xunit;

namespace SteelAssaultCs.Tests
{
    /// <summary>
    /// Test levels for the world and boss tests: a floor across the bottom, the miniboss and
    /// elevator layer depths, and the given placements. Use inside TestGame.Run.
    /// </summary>
    static class Scene
    {
        /// <summary>
        /// Each placement is "type x y" or "type x y key=value ...".
        /// </summary>
        public static Level Load(int width, params string[] placements)
        {
            string objects = string.Join(",", placements.Select(p =>
            {
                string[] parts = p.Split(' ');
                string attrs = string.Join(",", parts.Skip(3).Select(a => a.Split('=')).Select(kv => $"\"{kv[0]}\": \"{kv[1]}\""));
                return $"{{ \"type\": \"{parts[0]}\", \"x\": {parts[1]}, \"y\": {parts[2]}, \"attributes\": {{ {attrs} }} }}";
            }));
            Level level = TestLevel.Load($@"{{ ""width"": {width}, ""height"": 240,
                ""layerDepths"": {{ ""foreground_miniboss_body"": 29000, ""foreground_elevator"": 29000 }},
                ""solids"": [ {{ ""x"": 0, ""y"": 200, ""width"": {width}, ""height"": 40, ""type"": ""SOLID"" }} ],
                ""objects"": [ {objects} ] }}");
            return level;
        }

        /// <summary>
        /// Steps frames until done() holds, failing after max frames; returns the frames taken.
        /// </summary>
        public static int StepUntil(Func<bool> done, int max, string what)
        {
            for (int i = 0; i < max; i++)
            {
                if (done())
                {
                    return i;
                }
                TestLevel.Step();
            }
            Assert.Fail($"{what} did not happen within {max} frames");
            return max;
        }

        public static T One<T>() where T : GameObject => ObjectFactory.Objs.First<T>();

        public static System.Collections.Generic.List<T> All<T>() where T : GameObject => ObjectFactory.Objs.OfType<T>();
    }
}
