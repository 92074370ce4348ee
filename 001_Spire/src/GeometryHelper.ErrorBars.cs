// ClipSegmentsToBounds, moved out of GeometryHelper.cs: it draws the renderer's error bars (ValueSeries, not written
// yet), so the rest of GeometryHelper builds without it.
using System;
using System.Collections;
using System.Drawing;

internal partial struct GeometryHelper
{
    internal static void ClipSegmentsToBounds(RenderContext context, ValueSeries series, SymbolSet symbols, Rectangle bounds)
    {
        if (CheckRectangleSize(bounds))
        {
            return;
        }

        if (series == null)
        {
            return;
        }

        for (int index = 0; index < series.Entries.Count; index++)
        {
            PlacedSize entry = (PlacedSize)series.Entries[index];
            PointF location = entry.Location;
            float plus = entry.Width;
            float minus = entry.Height;
            if (location.IsEmpty)
            {
                continue;
            }

            if (series.GetKind() == AlignmentMode.None)
            {
                continue;
            }

            int capHalfWidth = 3;
            bool vertical = series.IsVertical();
            if (ListHelper.IsHorizontal(symbols))
            {
                vertical = false;
            }

            float startX = location.X;
            float startY = location.Y;
            float endX;
            float endY;
            if (vertical)
            {
                if (startX < bounds.Left || startX > bounds.Right)
                {
                    continue;
                }

                if (startY < bounds.Top)
                {
                    startY = bounds.Top;
                }

                if (startY > bounds.Bottom)
                {
                    startY = bounds.Bottom;
                }

                if (series.GetKind() == AlignmentMode.Both || series.GetKind() == AlignmentMode.Minus)
                {
                    endX = location.X;
                    endY = location.Y - minus;
                    if (endY < bounds.Top)
                    {
                        endY = bounds.Top;
                    }

                    if (endY > bounds.Bottom)
                    {
                        endY = bounds.Bottom;
                    }

                    if (minus != 0)
                    {
                        StrokeDrawing.DrawSegment(context, startX, startY, endX, endY, series.GetLine());
                    }

                    if (series.HasEndCaps() && (location.Y - minus >= bounds.Top) && (location.Y - minus <= bounds.Bottom))
                    {
                        StrokeDrawing.DrawSegment(context, location.X - capHalfWidth, location.Y - minus, location.X + capHalfWidth, location.Y - minus, series.GetLine());
                    }
                }

                if (series.GetKind() == AlignmentMode.Both || series.GetKind() == AlignmentMode.Plus)
                {
                    endX = location.X;
                    endY = location.Y + plus;
                    if (endY < bounds.Top)
                    {
                        endY = bounds.Top;
                    }

                    if (endY > bounds.Bottom)
                    {
                        endY = bounds.Bottom;
                    }

                    if (plus != 0)
                    {
                        StrokeDrawing.DrawSegment(context, startX, startY, endX, endY, series.GetLine());
                    }

                    if (series.HasEndCaps() && (location.Y + plus >= bounds.Top) && (location.Y + plus <= bounds.Bottom))
                    {
                        StrokeDrawing.DrawSegment(context, location.X - capHalfWidth, location.Y + plus, location.X + capHalfWidth, location.Y + plus, series.GetLine());
                    }
                }
            }
            else
            {
                if (startX < bounds.Left)
                {
                    startX = bounds.Left;
                }

                if (startX > bounds.Right)
                {
                    startX = bounds.Right;
                }

                if (startY < bounds.Top || startY > bounds.Bottom)
                {
                    continue;
                }

                if (series.GetKind() == AlignmentMode.Both || series.GetKind() == AlignmentMode.Minus)
                {
                    endX = location.X + minus;
                    endY = location.Y;
                    if (endX < bounds.Left)
                    {
                        endX = bounds.Left;
                    }

                    if (endX > bounds.Right)
                    {
                        endX = bounds.Right;
                    }

                    if (minus != 0)
                    {
                        StrokeDrawing.DrawSegment(context, startX, startY, endX, endY, series.GetLine());
                    }

                    if (series.HasEndCaps() && (location.X + minus >= bounds.Left) && (location.X + minus <= bounds.Right))
                    {
                        StrokeDrawing.DrawSegment(context, location.X + minus, location.Y - capHalfWidth, location.X + minus, location.Y + capHalfWidth, series.GetLine());
                    }
                }

                if (series.GetKind() == AlignmentMode.Both || series.GetKind() == AlignmentMode.Plus)
                {
                    endX = location.X - plus;
                    endY = location.Y;
                    if (endX < bounds.Left)
                    {
                        endX = bounds.Left;
                    }

                    if (endX > bounds.Right)
                    {
                        endX = bounds.Right;
                    }

                    if (plus != 0)
                    {
                        StrokeDrawing.DrawSegment(context, startX, startY, endX, endY, series.GetLine());
                    }

                    if (series.HasEndCaps() && (location.X - plus >= bounds.Left) && (location.X - plus <= bounds.Right))
                    {
                        StrokeDrawing.DrawSegment(context, location.X - plus, location.Y - capHalfWidth, location.X - plus, location.Y + capHalfWidth, series.GetLine());
                    }
                }
            }
        }
    }

}
