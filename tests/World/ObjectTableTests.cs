using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using SteelAssaultCs.Engine;
using Xunit;

namespace SteelAssaultCs.Tests
{
    public class ObjectTableTests
    {
        /// <summary>
        /// Every name in the object table creates an object of its type, logging no warning; the
        /// attributes are those that some objects require (PigeonArea's size, Billboard's image).
        /// </summary>
        [Fact]
        public void EveryTableNameCreatesAnObjectWithoutAWarning()
        {
            TestGame.Run(() =>
            {
                Scene.Load(640, "player 40 150");
                TestLevel.Step();
                var log = new StringWriter();
                var listener = new TextWriterTraceListener(log);
                Trace.Listeners.Add(listener);
                try
                {
                    foreach (var entry in ObjectDefinitions.DICT)
                    {
                        var attrs = new Dictionary<string, string> { { "width", "32" }, { "height", "16" }, { "image", "physics" } };
                        GameObject obj = ObjectFactory.Create(entry.Key, 100, 100, attrs, false);
                        Assert.IsType(entry.Value, obj);
                    }
                    listener.Flush();
                    Assert.DoesNotContain("WARNING", log.ToString());
                }
                finally
                {
                    Trace.Listeners.Remove(listener);
                }
            });
        }
    }
}
