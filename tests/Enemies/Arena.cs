using System;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using SteelAssaultCs.Controls;
using SteelAssaultCs.Engine;
using SteelAssaultCs.Engine.Objects;
using Xunit;

namespace SteelAssaultCs.Tests
{
    /// <summary>
    /// Test levels for the enemy tests: 320 x 240 with the given solids ("x y width height", all
    /// SOLID) and the player standing with its centre at (playerX, 168) on the first one. Use
    /// inside TestGame.Run.
    /// </summary>
    static class Arena
    {
        public const string FLOOR = "0 200 640 40";

        public static Player Load(int playerX, params string[] solids)
        {
            Game.RNG = new Random(3);
            string json = string.Join(",", solids.Select(s => s.Split(' ')).Select(s =>
                $"{{ \"x\": {s[0]}, \"y\": {s[1]}, \"width\": {s[2]}, \"height\": {s[3]}, \"type\": \"SOLID\" }}"));
            TestLevel.Load($"{{ \"width\": 640, \"height\": 240, \"solids\": [ {json} ] }}");
            var p = (Player)ObjectFactory.Create("player", playerX, 168);
            TestLevel.Step(3);
            return p;
        }

        /// <summary>
        /// Steps frames (holding the given controls through their keyboard bindings) until done()
        /// holds, failing after max frames; returns the frames taken.
        /// </summary>
        public static int StepUntil(Func<bool> done, int max, string what, params Controller[] held)
        {
            var keys = held.Select(c => (Keys)Game.Settings.keyboardControls[c]).ToArray();
            for (int i = 0; i < max; i++)
            {
                if (done())
                {
                    return i;
                }
                Input.Update(new KeyboardState(keys), default);
                TestLevel.Step();
            }
            Assert.Fail($"{what} did not happen within {max} frames");
            return max;
        }

        /// <summary>
        /// One frame holding the attack button B: the player punches what is in front of it.
        /// </summary>
        public static void Punch()
        {
            Input.Update(new KeyboardState((Keys)Game.Settings.keyboardControls[Controller.B]), default);
            TestLevel.Step();
            Input.Update(new KeyboardState(), default);
        }
    }
}
