/*
 * Extension method that shuffles a list in place with Fisher–Yates swaps, picking each index from
 * the shared Game.RNG; lists of zero or one item are left unchanged.
 */
using System.Collections.Generic;

namespace SteelAssaultCs.Utility {
    static class MiscUtil {

        public static void Shuffle<T>(this IList<T> list) {
            int n = list.Count;
            while (n > 1) {
                int k = Game.RNG.Next(0, n) % n;
                n--;
                T value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }
    }
}
