/*
 * Keeps draw calls in drawing order by packing each call's depth and an insertion counter into one
 * long key of a SortedList. Enumeration, CopyTo and Count all read the sorted backing list. Add is
 * the only method that makes keys, Remove finds a key by scanning the values, and Clear resets the
 * counter along with the entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SteelAssaultCs.Graphics.DrawCalls;

namespace SteelAssaultCs.Graphics
{
    class DepthSortedList : IEnumerable<DrawCall>, ICollection<DrawCall>
    {
        private class LongComparer : IComparer<long>
        {
            public int Compare(long x, long y)
            {
                return (int)(x - y);
            }
        }
        private readonly SortedList<long, DrawCall> backing = new SortedList<long, DrawCall>(new LongComparer());

        public void Add(DrawCall call)
        {
            count ++;
            // Higher depth gives a smaller key and so comes earlier, and within one depth a later
            // add sorts after an earlier one. For example, depth 2 on the third add gives -40000 +
            // 3 = -39997, which comes ahead of depth 1 on the first add at -19999.
            long id = (-call.depth * 20000) + count;
            backing[id] = call;
        }

        public void Clear()
        {
            backing.Clear();
            count = 0;
        }

        public bool Contains(DrawCall item)
        {
            return backing.ContainsValue(item);
        }

        public void CopyTo(DrawCall[] array, int arrayIndex)
        {
            // Writes the values in key order starting at arrayIndex, so the array needs room for
            // Count items from that index.
            foreach (var entry in backing.Values)
            {
                array[arrayIndex] = entry;
                arrayIndex ++;
            }
        }

        /// <summary>
        /// Linear scan by Equals; only the first matching entry is removed.
        /// </summary>
        public bool Remove(DrawCall item)
        {
            long? value = null;
            foreach (var entry in backing)
            {
                if (entry.Value.Equals(item))
                {
                    value = entry.Key;
                    break;
                }
            }

            if (value == null)
            {
                return false;
            }

            backing.Remove((long) value);
            return true;
        }

        private int count;
        /// <summary>
        /// The entries currently held.
        /// </summary>
        public int Count
        {
            get { return backing.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public IEnumerator<DrawCall> GetEnumerator()
        {
            return backing.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return backing.Values.GetEnumerator();
        }
    }
}
