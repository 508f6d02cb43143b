/*
 * Flood-fills an area of a colour buffer indexed [x, y] from a touched point, treating pixels as
 * matching when their GetSum values lie within 25 of the starting pixel's. FloodFillToPoint resets
 * the shared stack and runs a stack-based scanline fill that walks vertical runs and queues the
 * neighbouring columns, changing the array in place and returning it. ConvertTo2DArray and
 * ConvertTo1DArray translate between row-major pixel arrays and the [x, y] grid that the fill
 * expects.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;
using Lordator.XNAEngine;
using System;

namespace Lordator.IBooks.Objects
{
    public static class FloodFill
    {
        #region Private/Public variables

        /// <summary>
        /// Pending seed points; FloodFillToPoint replaces this with a fresh stack on each call
        /// before the fill pushes onto it.
        /// </summary>
        private static Stack<Point> _coloringPointsStack;

        #endregion

        #region Public methods

        public static Color[,] FloodFillToPoint(Color[,] screenBuffer,
                                        Vector2 point,
                                        Color newColor)
        {
            _coloringPointsStack = new Stack<Point>();

            // Coordinates are truncated toward zero, so 10.9 becomes 10; the point must lie inside
            // the buffer or indexing throws.
            var floodInvokePoint = new Point((int)point.X, (int)point.Y);
            FloodFillScanlineStack(screenBuffer, floodInvokePoint, newColor);

            return screenBuffer;
        }

        #endregion


        #region Private methods

        private static Color[,] FloodFillScanlineStackExact(Color[,] screenBuffer, Point floodInvokePoint, uint newColorCode)
        {
           uint oldColorCode = screenBuffer[floodInvokePoint.X, floodInvokePoint.Y].PackedValue;
            if (oldColorCode == newColorCode)
                return screenBuffer;

            int y1;
            bool spanLeft, spanRight;
            int maxX = screenBuffer.GetLength(0);
            int maxY = screenBuffer.GetLength(1);

            _coloringPointsStack.Push(floodInvokePoint);

            while (_coloringPointsStack.Count > 0)
            {
                floodInvokePoint = _coloringPointsStack.Pop();
                y1 = floodInvokePoint.Y;

                // Move to top position that maches
                while (y1 >= 0 && screenBuffer[floodInvokePoint.X, y1].PackedValue == oldColorCode)
                    y1--;
                //  When we exit the loop we go back one step
                y1++;


                spanLeft = spanRight = false;
                // Move downwards processing all that match, and put their left and right neighbours in the stack
                while (y1 < maxY && screenBuffer[floodInvokePoint.X, y1].PackedValue == oldColorCode)
                {
                    screenBuffer[floodInvokePoint.X, y1].PackedValue = newColorCode;
                    if (!spanLeft && floodInvokePoint.X > 0 && screenBuffer[floodInvokePoint.X - 1, y1].PackedValue == oldColorCode)
                    {
                        _coloringPointsStack.Push(new Point{X = floodInvokePoint.X - 1, Y = y1});
                        spanLeft = true;
                    }
                    else if (spanLeft && floodInvokePoint.X > 0 && screenBuffer[floodInvokePoint.X - 1, y1].PackedValue != oldColorCode)
                    {
                        spanLeft = false;
                    }
                    if (!spanRight && floodInvokePoint.X < maxX - 1 && screenBuffer[floodInvokePoint.X + 1, y1].PackedValue == oldColorCode)
                    {
                        _coloringPointsStack.Push(new Point{X = floodInvokePoint.X + 1, Y = y1});
                        spanRight = true;
                    }
                    else if (spanRight && floodInvokePoint.X < maxX - 1 && screenBuffer[floodInvokePoint.X + 1, y1].PackedValue != oldColorCode)
                    {
                        spanRight = false;
                    }
                    y1++;
                }
            }
            return screenBuffer;
        }

        private static Color[,] FloodFillScanlineStack(Color[,] screenBuffer, Point floodInvokePoint, Color newColor)
        {
            // The fill stops at once when the new colour's sum matches the start pixel's within
            // tolerance, because painted pixels would otherwise still count as matching and be
            // pushed again without end.
            int newSum = newColor.GetSum();
            int oldSum = screenBuffer[floodInvokePoint.X, floodInvokePoint.Y].GetSum();
            if (CompareColorsBySum(oldSum, newSum))
                return screenBuffer;
            int y1;
            bool spanLeft, spanRight;
            int maxX = screenBuffer.GetLength(0);
            int maxY = screenBuffer.GetLength(1);

            _coloringPointsStack.Push(floodInvokePoint);

            while (_coloringPointsStack.Count>0)
            {
                floodInvokePoint = _coloringPointsStack.Pop();
                // Each popped seed is handled as one vertical run in column X: the loop first
                // climbs up while pixels match, checking y1 >= 0 first so that index -1 is never
                // read.
                y1 = floodInvokePoint.Y;

                // Move to top position that maches
                while (y1 >= 0 && CompareColorsBySum(screenBuffer[floodInvokePoint.X, y1].GetSum(), oldSum))
                    y1--;
                //  When we exit the loop we go back one step
                y1++;

                // The span flags make sure only one seed is pushed for each contiguous matching
                // run in the left and right columns; a flag resets when a non-matching pixel
                // breaks the run, so the next run gets its own seed.
                spanLeft = spanRight = false;
                // Move downwards processing all that match, and put their left and right neighbours in the stack
                while (y1 < maxY && CompareColorsBySum(screenBuffer[floodInvokePoint.X, y1].GetSum(), oldSum))
                {
                    // Painting the pixel before checking its neighbours takes it out of the match,
                    // so later pops skip it.
                    screenBuffer[floodInvokePoint.X, y1] = newColor;
                    // The X > 0 and X < maxX - 1 checks keep neighbour reads inside the buffer at
                    // its left and right edges.
                    if (!spanLeft && floodInvokePoint.X > 0 && CompareColorsBySum(screenBuffer[floodInvokePoint.X - 1, y1].GetSum(), oldSum))
                    {
                        _coloringPointsStack.Push(new Point { X = floodInvokePoint.X - 1, Y = y1 });
                        spanLeft = true;
                    }
                    else if (spanLeft && floodInvokePoint.X > 0 && !CompareColorsBySum(screenBuffer[floodInvokePoint.X - 1, y1].GetSum(), oldSum))
                    {
                        spanLeft = false;
                    }
                    if (!spanRight && floodInvokePoint.X < maxX - 1 && CompareColorsBySum(screenBuffer[floodInvokePoint.X + 1, y1].GetSum(), oldSum))
                    {
                        _coloringPointsStack.Push(new Point { X = floodInvokePoint.X + 1, Y = y1 });
                        spanRight = true;
                    }
                    else if (spanRight && floodInvokePoint.X < maxX - 1 && !CompareColorsBySum(screenBuffer[floodInvokePoint.X + 1, y1].GetSum(), oldSum))
                    {
                        spanRight = false;
                    }
                    y1++;
                }
            }
            return screenBuffer;
        }

        /// <summary>
        /// Matching means a difference under 25: sums 300 and 324 match, but 300 and 325 do not;
        /// different colours with close sums also match.
        /// </summary>
        private static bool CompareColorsBySum(int sum1, int sum2)
        {
            return Math.Abs(sum1 - sum2) < 25;
        }
        #endregion

        #region Public methods


        /// <summary>
        /// Reads data row by row into result[x, y], so with 3 columns data[4] lands at x=1, y=1;
        /// data must hold at least columns*rows entries or indexing throws.
        /// </summary>
        public static Color[,] ConvertTo2DArray(Color[] data, int columns,int rows)
        {
            var result = new Color[columns, rows];

            var offset = 0;
            for (var y = 0; y < rows; y++)
            {
                for (var x = 0; x < columns; x++)
                    result[x, y] = data[offset++];
            }

            return result;
        }
        /// <summary>
        /// Reverses ConvertTo2DArray: it walks y in the outer loop and x in the inner loop, so the
        /// output is row-major again with one entry per grid cell.
        /// </summary>
        public static Color[] ConvertTo1DArray(Color[,] data2d)
        {
            var result = new Color[data2d.Length];

            var offset = 0;

            for (var y = 0; y < data2d.GetLength(1); y++)
            {
                for (var x = 0; x < data2d.GetLength(0); x++)
                    result[offset++] = data2d[x, y];

            }

            return result;
        }

        #endregion


    }
}
