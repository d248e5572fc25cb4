using System;
using System.Collections.Concurrent;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace SteelAssaultCs.Tests {
    /// <summary>
    /// Boots the real Game once, on a thread of its own that then runs every test body, since
    /// MonoGame's GL calls must stay on the thread that made the device. Settings and saves go to
    /// a fresh temp folder (XDG_CONFIG_HOME / XDG_DATA_HOME), set before the Game class loads them.
    /// </summary>
    static class TestGame {
        static readonly object Gate = new object();
        static readonly BlockingCollection<Action> Queue = new BlockingCollection<Action>();
        static Thread thread;
        static Exception bootError;

        /// <summary>The level the boot left current (other tests change GameManager.Level later).</summary>
        public static Engine.Level BootLevel { get; private set; }

        public static void Run(Action body) => Run<object>(() => { body(); return null; });

        public static T Run<T>(Func<T> body) {
            Start();
            if (Thread.CurrentThread == thread) return body();
            T result = default;
            ExceptionDispatchInfo error = null;
            using (var done = new ManualResetEventSlim()) {
                Queue.Add(() => {
                    try {
                        if (bootError != null) throw new InvalidOperationException("The game did not boot", bootError);
                        result = body();
                    }
                    catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            error?.Throw();
            return result;
        }

        static void Start() {
            lock (Gate) {
                if (thread != null) return;
                string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(dir);
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dir);
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", dir);
                AppDomain.CurrentDomain.ProcessExit += (s, e) => {
                    try { Directory.Delete(dir, true); } catch (IOException) { }
                };
                thread = new Thread(Serve) { IsBackground = true, Name = "TestGame" };
                thread.Start();
            }
        }

        static void Serve() {
            try {
                // A windowed 320 x 240 game with the no-file defaults (arrow keys and so on).
                GameSettings settings = GameSettings.LoadFromJson(Path.Combine(Path.GetTempPath(), "no-such-file.json"));
                settings.fullscreen = false;
                settings.windowMult = 1;
                settings.SaveToJson(Consts.SETTINGS_FILE);

                var game = new Game();
                EntryPoint.Game = game;
                game.RunOneFrame();
                BootLevel = Engine.GameManager.Level;
            } catch (Exception e) {
                bootError = e;
            }
            foreach (Action action in Queue.GetConsumingEnumerable()) action();
        }
    }
}
