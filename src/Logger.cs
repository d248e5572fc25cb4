/*
 * Writes tagged messages through System.Diagnostics.Trace, so they reach whatever listeners are
 * registered, such as the console listener Game.Initialize adds.
 */
using System.Diagnostics;

namespace SteelAssaultCs {
    static class Logger {

        public static void DebugMessage(string message) {
            Trace.WriteLine("DEBUG MESSAGE: " + message);
        }

        public static void GameError(string message) {
            Trace.WriteLine("GAME ERROR: " + message);
        }

        public static void Warning(string message) {
            Trace.WriteLine("WARNING: " + message);
        }

        public static void DeleteWarning(string message) {
            Trace.WriteLine("WARNING: DELETED: " + message);
        }
    }


}
