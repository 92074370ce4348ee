/*
 * Builds a path from relative moves. Each delta is scaled and rounded, then added to a running
 * position. Each stored point carries the scaled delta, the new absolute position and two flags.
 */
using System.Collections;

internal partial class PathBuilder2
{
    private int currentX;
    private int currentY;
    private readonly ArrayList points;
    private readonly float scale;

    public PathBuilder2(float scale)
    {
        points = new ArrayList();
        this.scale = scale;
    }

    public PathPoint this[int index]
    {
        get
        {
            // Out-of-range indexes return null instead of throwing.
            if (index >= 0 && index < points.Count)
            {
                return (PathPoint)points[index];
            }
            return null;
        }
    }

    public void AddPoint(int deltaX, int deltaY, bool firstFlag, bool secondFlag)
    {
        // Each delta is rounded before it is accumulated, so the absolute position is a sum of
        // rounded steps, not a rounded sum of raw steps.
        int scaledX = MathHelper2.RoundToInt(deltaX * scale);
        int scaledY = MathHelper2.RoundToInt(deltaY * scale);
        // The running position starts at 0,0 because int fields default to zero.
        currentX += scaledX;
        currentY += scaledY;
        PathPoint point = new PathPoint(scaledX, scaledY, currentX, currentY, firstFlag, secondFlag);
        points.Add(point);
    }

    public int Count
    {
        get { return points.Count; }
    }
}
