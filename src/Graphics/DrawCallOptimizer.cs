/*
 * Shrinks a list of textured draw calls by joining neighbours that continue each other both on
 * screen and in the texture. First the list is sorted by y then x and horizontal runs are merged,
 * then it is sorted by x then y and vertical runs are merged. The caller's list is sorted and
 * edited in place, and the calls that remain are widened or made taller. The same list object is
 * returned.
 */
using System;
using System.Collections.Generic;
using SteelAssaultCs.Graphics.DrawCalls;

namespace SteelAssaultCs.Graphics
{
    class DrawCallOptimizer
    {
        public static bool hasPrinted;

        public static List<TexturedDrawCall> optimize(List<TexturedDrawCall> calls)
        {
            calls.Sort(
                delegate(TexturedDrawCall a, TexturedDrawCall b) 
                {
                    int yCmp = a.pos.y.CompareTo(b.pos.y);
                    if (yCmp == 0)
                    {
                        return a.pos.x.CompareTo(b.pos.x);
                    }
                    return yCmp;
                });
            // Walking backward means RemoveAt never shifts an item that is still to be visited,
            // and a call that has grown can take in the one before it. For example, three 8-wide
            // calls at x 0, 8 and 16 become one 24-wide call.
            for (int i = calls.Count - 1; i > 0; i--)
            {
                TexturedDrawCall thisCall = calls[i];
                TexturedDrawCall backCall = calls[i-1];
                if ((int)thisCall.x == (int)backCall.x + backCall.width &&
                    (int)thisCall.texX == (int)backCall.texX + backCall.width &&
                    (int)thisCall.texY == (int)backCall.texY &&
                    (int)thisCall.y == (int)backCall.y &&
                    thisCall.height == backCall.height)
                {
                    calls[i-1].width += thisCall.width;
                    calls.RemoveAt(i);
                }
            }

            calls.Sort(
                delegate(TexturedDrawCall a, TexturedDrawCall b) 
                {
                    int xCmp = a.pos.x.CompareTo(b.pos.x);
                    if (xCmp == 0)
                    {
                        return a.pos.y.CompareTo(b.pos.y);
                    }
                    return xCmp;
                });
            // The same backward merge runs on columns, so strips made by the first pass stack into
            // rectangles when their x, texX and width agree.
            for (int i = calls.Count - 1; i > 0; i--)
            {
                TexturedDrawCall thisCall = calls[i];
                TexturedDrawCall backCall = calls[i-1];
                if ((int)thisCall.y == (int)backCall.y + backCall.height &&
                    (int)thisCall.texY == (int)backCall.texY + backCall.height &&
                    (int)thisCall.texX == (int)backCall.texX &&
                    (int)thisCall.x == (int)backCall.x &&
                    thisCall.width == backCall.width)
                {
                    calls[i-1].height += thisCall.height;
                    calls.RemoveAt(i);
                }
            }

            return calls;
        }
    }
}
