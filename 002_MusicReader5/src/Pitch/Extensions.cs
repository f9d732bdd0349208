/*
 * Extension methods that zero, fill and copy ranges of float and double arrays.
 */
using System;

namespace Pitch
{
    public static class Extensions
    {
        public static void Clear(this float[] buffer)
        {
            Array.Clear(buffer, 0, buffer.Length);
        }

        public static void Clear(this double[] buffer)
        {
            Array.Clear(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Clips the requested range to both arrays and copies only the part that fits in each.
        /// Nothing is copied when toBuffer is null or either array is empty.
        /// </summary>
        public static void Copy(this float[] fromBuffer, float[]toBuffer, int fromStart, int toStart, int length)
        {
            if (toBuffer == null || fromBuffer.Length == 0 || toBuffer.Length == 0)
            {
                return;
            }

            int fromp1 = fromStart;
            int fromp2 = fromStart + length - 1;
            int top1 = toStart;
            int top2 = toStart + length - 1;

            // A negative start moves the start of the other range forward by the same amount, so
            // source and destination stay aligned. For example, fromStart -2 with toStart 0 starts
            // the copy at from[0] into to[2].
            if (fromp1 < 0)
            {
                top1 -= fromp1;
                fromp1 = 0;
            }

            if (top1 < 0)
            {
                fromp1 -= top1;
                top1 = 0;
            }

            // For example, with a 10-element source, fromStart 8 and length 4, the source end 11
            // is clipped to 9 and the destination end is pulled back by 2.
            if (fromp2 >= fromBuffer.Length)
            {
                top2 -= fromp2 - fromBuffer.Length + 1;
                fromp2 = fromBuffer.Length - 1;
            }

            if (top2 >= toBuffer.Length)
            {
                fromp2 -= top2 - toBuffer.Length + 1;
                top2 = toBuffer.Length - 1;
            }

            // A backward copy keeps the data correct when both arguments are the same array and
            // the destination lies after the source.
            if (fromp1 < top1)
            {
                // might overlap backwards
                for (var p1 = fromp2; p1 >= fromp1; --p1, --top2)
                    toBuffer[top2] = fromBuffer[p1];
            }
            else
            {
                for (var p1 = fromp1; p1 <= fromp2; ++p1, ++top1) 
                    toBuffer[top1] = fromBuffer[p1];
            }
        }

        public static void Clear(this float[] buffer, int startIdx, int endIdx)
        {
            // endIdx is inclusive, so a call with 2 and 4 clears three elements.
            Array.Clear(buffer, startIdx, endIdx - startIdx + 1);
        }

        public static void Fill(this double[] buffer, double value)
        {
            for (int i = 0; i < buffer.Length; i++)
            {
                buffer[i] = value;
            }
        }
    }
}
