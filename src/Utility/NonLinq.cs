/*
 * Lazy sequence helpers: OfType yields the items of a list whose runtime type is T, and
 * EnumerableRange yields from start up to but not including end. For example, (2, 5) gives 2, 3
 * and 4, and it gives nothing when start >= end.
 */
using System.Collections.Generic;


namespace SteelAssaultCs.Utility
{
    class NonLinq
    {
        public static IEnumerable<T> OfType<T, U>(List<U> list)
        {
            for (int i = 0; i < list.Count; i ++ )
            {
                var item = list[i];
                // Null items fail the is test and are skipped. The cast goes through object
                // because U and T are unrelated type parameters.
                if (item is T)
                {
                    yield return (T)(object)item;
                }
            }
        }
        public static IEnumerable<T> OfType<T, U>(ICollection<U> list)
        {
            foreach (var item in list)
            {
                if (item is T)
                {
                    yield return (T)(object)item;
                }
            }
        }

        public static IEnumerable<int> EnumerableRange(int start, int end)
        {
            for (int i = start; i < end; i ++ )
            {
                yield return i;
            }
        }
    }
}
