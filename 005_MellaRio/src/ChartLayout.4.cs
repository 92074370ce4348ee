/*
 * Draws a data series as smoothed cardinal curves on a RenderContext2, splitting its point list
 * into pieces first. RenderPoints walks the points once. It groups them into runs by whether each
 * segment is very steep, and it splits drawing by whether points fall outside the given rectangle,
 * flushing finished pieces through DrawCurve or DrawSubdivided. DrawSubdivided lowers the curve
 * tension when the points span large magnitudes. CopyRange slices inclusive index ranges out of
 * the working list. IsInsideRect and IsInsideBounds make the rectangle test, which returns true
 * for points outside the rectangle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartLayout
{
    /// <summary>
    /// Draws the curve for points, whose items are PointF values, using one pen built from the
    /// series line format; the pen is disposed at the end.
    /// </summary>
    private static void RenderPoints(
        RenderContext2 graphics,
        DataSeries series,
        ArrayList points,
        Rectangle rect)
    {
        Pen pen = null;
        GraphicsPath path = new GraphicsPath();
        PointF[] pFs = ShapeGeometry2.ToPointArray(points);

        // One point or none cannot form a curve, so the method returns before any pen is created.
        if (pFs.Length <= 1)
        {
            return;
        }

        // The curve is added to the path only so the path can be passed to CreatePen.
        path.AddCurve(pFs);
        pen = series.GetLineFormat().CreatePen(path);

        // K is the tension for DrawSubdivided pieces and curK the tension for plain DrawCurve
        // calls; with fewer than nLengthLimit points the whole series is drawn as one curve.
        float K = .3f;
        float curK = .5f;
        int nLengthLimit = 3;

        if (points.Count < nLengthLimit)
        {
            graphics.DrawCurve(pen, ToPointArray(points), curK);
        }
        else
        {
            // Each run stored in dic gets a key made of this prefix and the index of the point
            // that closed it, such as curve7.
            string strKey = "curve";
            ArrayList values = new ArrayList();
            // isValidBigCurve records that a bounds-checked point since the last flush lay outside
            // rect, and isValidSmallCurve records that one lay inside.
            bool isValidBigCurve = false,
                isValidSmallCurve = false;
            Dictionary<string, ArrayList> dic
                = new Dictionary<string, ArrayList>();
            // BigPoints collects the current run of steep segments and SmalltPoints the current
            // run of the others; isValidBig and isValidSmall are true when the next segment of
            // that kind starts a new run.
            ArrayList BigPoints = new ArrayList();
            ArrayList SmalltPoints = new ArrayList();
            bool isValidBig = true,
                isValidSmall = true,
                isValidJoinCurve = true;

            //Index of the data point being processed
            int nCurIndex = 0;
            //record current reference data point
            PointF ptPre, ptCurrent, PtCurr, ptNext;
            // kDown is the slope of the newest segment; yUp and yDown are the vertical steps of
            // the previous segment and the newest one.
            float kDown, yUp, yDown;
            bool isValidCur, isValid;
            int count = 0;

            while (nCurIndex < points.Count)
            {
                ptPre = (PointF)points[nCurIndex];
                values.Add(ptPre);

                // The first two points in values go straight to the rectangle check, because a
                // slope needs three.
                bool checkBounds = values.Count < 3;
                if (!checkBounds)
                {
                    #region calculate K
                    PtCurr = (PointF)values[values.Count - 3];
                    ptCurrent = (PointF)values[values.Count - 2];
                    kDown = (ptPre.Y - ptCurrent.Y) / (ptPre.X - ptCurrent.X);
                    yUp = ptCurrent.Y - PtCurr.Y;
                    yDown = ptPre.Y - ptCurrent.Y;
                    #endregion

                    // A segment counts as steep when its slope magnitude reaches 236 while its
                    // horizontal step is under one unit.
                    if (Math.Abs(kDown) >= 236f && ptPre.X - ptCurrent.X < 1f)
                    {
                        #region  Interception upper flection point
                        // On entering a steep run, the run of other segments that just ended is
                        // stored if it has two or more points, and the next non-steep segment will
                        // start a fresh run.
                        if (isValidBig)
                        {
                            BigPoints = new ArrayList();
                            if (SmalltPoints.Count > 1)
                            {
                                dic.Add(strKey + nCurIndex, SmalltPoints);
                            }
                            isValidSmall = true;
                        }
                        // On the first triple, both earlier points seed the run; later runs start
                        // from the joint point ptCurrent, so consecutive runs overlap by one
                        // point.
                        if (values.Count == 3)
                        {
                            BigPoints.Add(PtCurr);
                            BigPoints.Add(ptCurrent);
                        }
                        if (BigPoints.Count == 0)
                        {
                            BigPoints.Add(ptCurrent);
                        }
                        BigPoints.Add(ptPre);
                        isValidBig = false;
                        // The run still open at the last point is stored here, because no later
                        // switch would store it.
                        if (nCurIndex == points.Count - 1)
                        {
                            dic.Add(strKey + nCurIndex, BigPoints);
                        }
                        #endregion
                    }
                    else
                    {
                        #region  Interception bottom flection point
                        // Mirrors the steep branch for all other segments.
                        if (isValidSmall)
                        {
                            SmalltPoints = new ArrayList();
                            if (BigPoints.Count > 1)
                            {
                                dic.Add(strKey + nCurIndex, BigPoints);
                            }
                            isValidBig = true;
                        }
                        if (values.Count == 3)
                        {
                            SmalltPoints.Add(PtCurr);
                            SmalltPoints.Add(ptCurrent);
                        }
                        if (SmalltPoints.Count == 0)
                        {
                            SmalltPoints.Add(ptCurrent);
                        }
                        SmalltPoints.Add(ptPre);
                        isValidSmall = false;
                        if (nCurIndex == points.Count - 1)
                        {
                            dic.Add(strKey + nCurIndex, SmalltPoints);
                        }
                        #endregion
                    }

                    // After three points, the rectangle check runs only when the slope magnitude
                    // is at least 2 and the newest vertical step is at least eight times the
                    // previous one; for example, yUp 1 and yDown 10 qualify.
                    checkBounds = !(Math.Abs(kDown) < 2f) && !(yDown / yUp < 8f);
                }

                #region Screen deprecated points
                if (checkBounds)
                {
                    // isValidCur is true when ptPre lies outside rect, following IsInsideBounds.
                    isValidCur = IsInsideRect(ptPre, rect);
                    if (isValidCur)
                    {
                        // For an outside point that follows an inside one, count marks the index
                        // just before ptPre, and every following outside point is pulled into
                        // values at once.
                        if (isValidSmallCurve)
                        {
                            count = values.Count - 1 - 1;
                            nCurIndex++;
                            while (nCurIndex < points.Count)
                            {
                                ptNext = (PointF)points[nCurIndex];
                                isValid = IsInsideRect(ptNext, rect);
                                if (!isValid)
                                {
                                    break;
                                }
                                values.Add(ptNext);
                                nCurIndex++;
                            }
                            // Steps back so the loop's own increment lands on the first point
                            // found inside rect, or ends the loop.
                            nCurIndex--;

                            // Example: with five points in values and count 3, the plain curve
                            // covers indices 0 to 3 and the subdivided curve runs from index 3
                            // through ptPre and the pulled points, so the two curves share one
                            // point.
                            if (values.Count != 2 && count != 0)
                            {
                                if (values.Count > 2)
                                {
                                    graphics.DrawCurve(pen, CopyRange(values, 0, count), curK);
                                    DrawSubdivided(graphics, pen, CopyRange(values, count, values.Count - 1), K);
                                    values.Clear();
                                    values.Add(ptPre);
                                    isValidBigCurve = false;
                                    isValidSmallCurve = false;
                                }
                            }
                            else
                            {
                                // With only two points or count zero, everything collected is
                                // drawn as one subdivided curve, and values restarts from ptPre.
                                DrawSubdivided(graphics, pen, ToPointArray(values), K);
                                values.Clear();
                                values.Add(ptPre);
                                isValidBigCurve = false;
                                isValidSmallCurve = false;
                            }
                        }
                    }
                    else if (isValidBigCurve)
                    {
                        // An inside point that follows an outside one flushes everything collected
                        // as one subdivided curve and restarts from ptPre.
                        DrawSubdivided(graphics, pen, ToPointArray(values), K);
                        values.Clear();
                        values.Add(ptPre);
                        isValidBigCurve = false;
                        isValidSmallCurve = false;
                    }

                    // These flags are set only here and cleared only on a flush, so both can be
                    // true at once.
                    if (isValidCur)
                    {
                        isValidBigCurve = true;
                    }
                    else
                    {
                        isValidSmallCurve = true;
                    }
                }
                #endregion

                nCurIndex++;
            }

            #region Open ping cal
            // Leftover points are handled here: a pending outside point means the remainder is
            // drawn subdivided, and otherwise the stored runs are drawn with tension curK.
            if (values.Count > 1)
            {
                if (isValidBigCurve)
                {
                    DrawSubdivided(graphics, pen, ToPointArray(values), K);
                }
                else
                {
                    foreach (KeyValuePair<string, ArrayList> pair in dic)
                    {
                        if (pair.Key != null && pair.Key.Contains(strKey))
                        {
                            graphics.DrawCurve(pen, ToPointArray(pair.Value), curK);
                            isValidJoinCurve = false;
                        }
                        else
                        {
                            graphics.DrawLines(pen, ToPointArray(pair.Value));
                        }
                    }
                    // When no stored run was drawn, the last run of non-steep segments is drawn
                    // alone.
                    if (isValidJoinCurve)
                    {
                        graphics.DrawCurve(pen, ToPointArray(SmalltPoints), curK);
                    }
                }
            }
            #endregion
        }

        // The early return above leaves the pen null, so disposal is guarded.
        if (pen != null)
        {
            pen.Dispose();
        }
    }

    /// <summary>
    /// Draws points as one cardinal curve, shrinking tension K when the larger of the width and
    /// height of their bounding box has a high order of magnitude.
    /// </summary>
    private static void DrawSubdivided(
        RenderContext2 graphics,
        Pen pen,
        PointF[] points,
        float K)
    {
        int nOrderX, nOrderY, nOrder;
        float minX = 0f, maxX = 0f, minY = 0f, maxY = 0f;
        int i;

        // The first point seeds all four bounds, and later points only widen them.
        for (i = 0; i < points.Length; i++)
        {
            if (i == 0)
            {
                minX = points[i].X;
                maxX = minX;
                minY = points[i].Y;
                maxY = minY;
                continue;
            }
            if (points[i].X < minX)
                minX = points[i].X;
            if (points[i].X > maxX)
                maxX = points[i].X;
            if (points[i].Y < minY)
                minY = points[i].Y;
            if (points[i].Y > maxY)
                maxY = points[i].Y;
        }

        nOrderX = ShapeGeometry2.GetOrderOfMagnitude((double)(maxX - minX));
        nOrderY = ShapeGeometry2.GetOrderOfMagnitude((double)(maxY - minY));
        // Whichever axis has the larger order of magnitude sets the scaling.
        nOrder = nOrderX > nOrderY ? nOrderX : nOrderY;

        // Above order 4, K drops tenfold per extra order, so order 6 turns 0.3 into 0.003.
        if (nOrder > 4)
        {
            K *= (float)Math.Pow(10d, (double)(4 - nOrder));
        }

        graphics.DrawCurve(pen, points, K);
    }

    /// <summary>
    /// Returns the elements from sIndex through count inclusive, so count is an end index, not a
    /// length: sIndex 2 and count 4 give three points, and count equal to sIndex - 1 gives an empty
    /// array.
    /// </summary>
    private static PointF[] CopyRange(IList list, int sIndex, int count)
    {
        PointF[] pFs = new PointF[count - sIndex + 1];
        for (int i = sIndex; i <= count; i++)
            pFs[i - sIndex] = (PointF)list[i];
        return pFs;
    }

    private static bool IsInsideRect(
        PointF pt,
        Rectangle rect)
    {
        // Converts the integer rectangle so the comparison runs in floating point.
        RectangleF rectF = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
        return IsInsideBounds(pt, rectF);
    }

    /// <summary>
    /// Returns true when pt lies left of, right of, above or below rectF; a point exactly on an
    /// edge gives false.
    /// </summary>
    private static bool IsInsideBounds(PointF pt, RectangleF rectF)
    {
        if ((pt.X < rectF.X) | (pt.X > rectF.Right))
            return true;
        if (pt.Y < rectF.Y)
            return true;
        return pt.Y > rectF.Bottom;
    }
}
