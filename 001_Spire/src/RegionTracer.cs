/*
 * Decides whether a grid cell in the layout may be claimed while the active segment is traced
 * around a ring of points. TryAssignCell rejects visited cells, back-facing directed segments and
 * cells owned by the neighbouring points, then hands ownership conflicts to CheckCell and the
 * edges on either side to CheckSides. CheckSides copies PreviousEdge or NextEdge into the shared
 * context's CurrentEdge before TestEdge reads it, so that order matters. A rejection can also
 * queue the cell's neighbours into PendingCells, raise a per-owner counter or mark a vertex as
 * reached.
 */
using System;
using System.Drawing;

internal sealed class RegionTracer
{
    private LayoutViewSetting layout;

    public RegionTracer(LayoutViewSetting layout)
    {
        this.layout = layout;
    }

    public bool TryAssignCell(ref int c1, ref int c2, ref short x, TraceSide side)
    {
        SlideContext context = this.layout.Context;
        PointList2 points = this.layout.Context.Points;
        int count = points.Count;

        if (this.layout.Cells[c1, c2].Visited)
        {
            return false;
        }

        if (context.ActiveSegment.IsDirected && !this.IsFacingForward())
        {
            return false;
        }

        // Ring indexing wraps around: with 5 points, x = 0 gives previous index 4 and x = 4 gives
        // next index 0.
        short previousId = points[(count + x - 1) % count].Id;
        if (this.layout.Cells[c1, c2].OwnerId == previousId)
        {
            return false;
        }

        short nextId = points[(x + 1) % count].Id;
        if (this.layout.Cells[c1, c2].OwnerId == nextId)
        {
            return false;
        }

        if (!this.CheckCell(c1, c2))
        {
            return false;
        }

        return this.CheckSides(c1, c2, x, previousId, nextId, side);
    }

    private bool CheckSides(int c1, int c2, short x, short previousId, short nextId, TraceSide side)
    {
        SlideContext context = this.layout.Context;
        // -10 marks a cell with no owner, the same value CheckCell tests for.
        int emptyId = -10;
        bool inside = true;

        // Pass 0 checks the previous edge and pass 1 the next edge; side limits which passes run,
        // and if it names neither, both are skipped and the cell is accepted.
        for (int pass = 0; pass < 2; pass++)
        {
            if (pass == 0)
            {
                if (side != TraceSide.Both && side != TraceSide.Previous)
                {
                    continue;
                }

                context.CurrentEdge = context.PreviousEdge;
            }
            else
            {
                if (side != TraceSide.Both && side != TraceSide.Next)
                {
                    continue;
                }

                context.CurrentEdge = context.NextEdge;
            }

            this.TestEdge(ref inside);
            if (inside)
            {
                continue;
            }

            // A failing previous edge rejects at once; only a failing next edge gets the follow-up
            // below, and every branch of it still ends in rejection.
            if (pass != 1)
            {
                return false;
            }

            if (this.layout.Cells[c1, c2].OwnerId != emptyId && this.layout.Cells[c1, c2].OwnerId != previousId)
            {
                this.QueueNeighbours(c1, c2);
            }

            if (this.layout.Cells[c1, c2].OwnerId == emptyId)
            {
                return false;
            }

            if (context.NextEdge.Kind == 1)
            {
                context.Points[x].Vertex.Reached = true;
            }

            return false;
        }

        return inside;
    }

    private void TestEdge(ref bool inside)
    {
        SlideContext context = this.layout.Context;
        int kind = context.CurrentEdge.Kind;
        // This is the edge's line constant, the dot product of its normal with its origin; for
        // example, normal (1, 0) and origin (3, 7) give 3, which is compared with the segment's
        // own offset.
        double edgeOffset = context.CurrentEdge.NormalX * context.CurrentEdge.OriginX + context.CurrentEdge.NormalY * context.CurrentEdge.OriginY;

        switch (kind)
        {
            case 1:
                inside = inside && context.ActiveSegment.Offset <= edgeOffset;
                break;

            case 2:
                if (context.CurrentEdge.DeltaY > 0)
                {
                    if (context.ActiveSegment.DeltaX > 0)
                    {
                        inside = inside && context.ActiveSegment.Offset > edgeOffset;
                    }
                }
                else
                {
                    inside = false;
                }
                break;

            // When DeltaY is 0 and DeltaX is at least 0, both tests apply, so the strict
            // greater-than wins; any other kind leaves inside unchanged.
            case 3:
                if (context.ActiveSegment.DeltaX >= 0 && context.CurrentEdge.DeltaY >= 0)
                {
                    inside = inside && context.ActiveSegment.Offset >= edgeOffset;
                }

                if (context.ActiveSegment.DeltaX >= 0 && context.CurrentEdge.DeltaY <= 0)
                {
                    inside = inside && context.ActiveSegment.Offset > edgeOffset;
                }
                break;
        }
    }

    private bool CheckCell(int c1, int c2)
    {
        SlideContext context = this.layout.Context;

        if (this.layout.Cells[c1, c2].OwnerId == -10)
        {
            return true;
        }

        if (this.layout.Cells[c1, c2].OwnerId == context.ActiveSegment.OwnerId)
        {
            return true;
        }

        Anchor current = this.layout.Anchors[(int)context.ActiveSegment.OwnerId];
        Anchor other = this.layout.Anchors[(int)this.layout.Cells[c1, c2].OwnerId];
        // This is the 2D cross product of this owner's direction with the other owner's tangent;
        // it counts as crossing only when the value is positive and the rays also intersect.
        double cross = current.Direction.X * other.Tangent.Y - current.Direction.Y * other.Tangent.X;
        bool crossing = this.Intersects(current, other) && cross > 0d;

        bool result;
        if (crossing)
        {
            result = !object.ReferenceEquals(current.Owner, other.Owner);
        }
        else
        {
            result = context.ActiveSegment.Offset <= this.layout.Cells[c1, c2].Level;
        }

        if (!result)
        {
            // Pending is cleared as the counter rises, so repeated rejections of the same cell
            // count only once until Pending is set again.
            if (this.layout.Cells[c1, c2].Pending)
            {
                this.layout.Cells[c1, c2].Pending = false;
                this.layout.Counters.Values[(int)this.layout.Cells[c1, c2].OwnerId]++;
            }

            this.QueueNeighbours(c1, c2);
        }

        return result;
    }

    private bool Intersects(Anchor first, Anchor second)
    {
        double denominator = first.Direction.X * second.Direction.Y - first.Direction.Y * second.Direction.X;
        double numeratorFirst = (first.Origin.X - second.Target.X) * second.Direction.Y - (first.Origin.Y - second.Target.Y) * second.Direction.X;
        double numeratorSecond = first.Direction.X * (first.Origin.Y - second.Target.Y) - first.Direction.Y * (first.Origin.X - second.Target.X);

        if (Math.Abs(denominator) < 1e-07)
        {
            return false;
        }

        // t and s solve first.Origin − t·first.Direction = second.Target + s·second.Direction by
        // Cramer's rule; near-parallel directions are rejected above to avoid dividing by almost
        // zero.
        double t = numeratorFirst / denominator;
        double s = numeratorSecond / denominator;

        return 0d <= s && 0d <= t;
    }

    private bool IsFacingForward()
    {
        SlideContext context = this.layout.Context;
        return context.ActiveSegment.DirectionX * context.ActiveSegment.NormalX + context.ActiveSegment.DirectionY * context.ActiveSegment.NormalY > 0d;
    }

    /// <summary>
    /// Queues the 2 by 2 block that ends at (c1, c2) with no bounds or duplicate check, so a cell
    /// in row or column 0 queues points at -1.
    /// </summary>
    private void QueueNeighbours(int c1, int c2)
    {
        this.layout.PendingCells.Add(new Point(c1 - 1, c2 - 1));
        this.layout.PendingCells.Add(new Point(c1, c2 - 1));
        this.layout.PendingCells.Add(new Point(c1 - 1, c2));
        this.layout.PendingCells.Add(new Point(c1, c2));
    }
}
