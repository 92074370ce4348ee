/*
 * Lays out the shapes of a diagram by walking its element tree from the top down. ProcessShapes
 * picks one of eight layout methods from the element's layout kind. Each method puts a fresh
 * settings object into o.agyu, fills it with bounds from ApplyBounds and with attribute values,
 * and then applies or fetches size rules. It then places the presentation children found by
 * CollectChildren and recurses through ProcessChildren back into ProcessShapes. ResolveShape maps
 * an element to its shape and falls back to the context itself. Many steps write progress to the
 * console.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation;
using Spire.Presentation.Collections;

/// <summary>
/// Lays out the shapes of a diagram according to the layout algorithm of each element.
/// </summary>
internal class ShapeLayoutPrinter
{
    /// <summary>
    /// Lays out the shapes of an element and traces its children.
    /// </summary>
    internal void ProcessShapes(DiagramContext lo, NodeData o, bool isChildNode)
    {
        Shape comparandShape = ResolveShape(lo, o);
        if (comparandShape != null)
        {
            TextShape2 textShape = (TextShape2)(object)comparandShape;
        }
        // Each layout method below lays out the children of o and recurses into them, so when this
        // switch returns, the whole subtree below o has been placed. A kind without a case throws
        // AppException, so a new NodeType needs a case here.
        switch (o.agyt.asmg)
        {
            case NodeType.Composite:
                LayoutComposite(lo, o);
                break;
            case NodeType.Connector:
                LayoutConnector(lo, o);
                break;
            case NodeType.Cycle:
                LayoutCycle(lo, o);
                break;
            case NodeType.Linear:
                LayoutLinear(lo, o);
                break;
            case NodeType.Pyramid:
                LayoutPyramid(lo, o);
                break;
            case NodeType.Snake:
                LayoutSnake(lo, o);
                break;
            case NodeType.Space:
                LayoutSpace(lo, o);
                break;
            case NodeType.Text:
                LayoutText(lo, o);
                break;
            default:
                throw new AppException(TextLineFormatCollection.b("", 19));
        }
        // The children are collected again here, not taken from the layout method. This loop only
        // writes to the console and moves no shape.
        ArrayList ids = CollectChildren(lo, o, false, null);
        for (int childIndex = 0; childIndex < ids.Count; childIndex++)
        {
            Shape node = ResolveShape(lo, (NodeData)ids[childIndex]);
            Console.Write(TextLineFormatCollection.b("", 19) + childIndex + TextLineFormatCollection.b("", 19));
            TraceShapeType(node, 19);
        }
    }

    /// <summary>
    /// Reads the parameters of a linear layout.
    /// </summary>
    private void ReadLinearSettings(DiagramContext lo, NodeData o)
    {
        Paragraph2 prc = o.agyt;
        // The settings object must exist before ApplyBounds runs, because ApplyBounds writes the
        // bounds into whatever o.agyu holds at that moment.
        o.agyu = new FooterSettings();
        ApplyBounds(lo, o);
        FooterSettings arc = (FooterSettings)o.agyu;
        // Each attribute is checked against the accepted string values. A value that matches none
        // leaves the field unchanged, and a later attribute of the same kind overwrites an earlier
        // one.
        foreach (AttributeValue pt in prc)
        {
            switch (pt.asma)
            {
                case AttributeKind.LinearDirection:
                    if (pt.asmb == TextLineFormatCollection.b("", 8))
                    {
                        arc.auav = TextLineFormatCollection.b("", 8);
                    }
                    else if (pt.asmb == TextLineFormatCollection.b("", 8))
                    {
                        arc.auav = TextLineFormatCollection.b("", 8);
                    }
                    else if (pt.asmb == TextLineFormatCollection.b("", 8))
                    {
                        arc.auav = TextLineFormatCollection.b("", 8);
                    }
                    else if (pt.asmb == TextLineFormatCollection.b("", 8))
                    {
                        arc.auav = TextLineFormatCollection.b("", 8);
                    }
                    break;
                case AttributeKind.NodeHorizontalAlignment:
                    if (pt.asmb == TextLineFormatCollection.b("", 8))
                    {
                        arc.auaw = TextLineFormatCollection.b("", 8);
                    }
                    else if (pt.asmb == TextLineFormatCollection.b("", 8))
                    {
                        arc.auaw = TextLineFormatCollection.b("", 8);
                    }
                    else if (pt.asmb == TextLineFormatCollection.b("", 8))
                    {
                        arc.auaw = TextLineFormatCollection.b("", 8);
                    }
                    break;
                case AttributeKind.NodeVerticalAlignment:
                    if (pt.asmb == TextLineFormatCollection.b("", 8))
                    {
                        arc.auax = TextLineFormatCollection.b("", 8);
                    }
                    else if (pt.asmb == TextLineFormatCollection.b("", 8))
                    {
                        arc.auax = TextLineFormatCollection.b("", 8);
                    }
                    else if (pt.asmb == TextLineFormatCollection.b("", 8))
                    {
                        arc.auax = TextLineFormatCollection.b("", 8);
                    }
                    break;
                case AttributeKind.HorizontalAlignment:
                    if (pt.asmb == TextLineFormatCollection.b("", 8))
                    {
                        arc.Prefix = TextLineFormatCollection.b("", 8);
                    }
                    else if (pt.asmb == TextLineFormatCollection.b("", 8))
                    {
                        arc.Prefix = TextLineFormatCollection.b("", 8);
                    }
                    else if (pt.asmb == TextLineFormatCollection.b("", 8))
                    {
                        arc.Prefix = TextLineFormatCollection.b("", 8);
                    }
                    break;
                case AttributeKind.VerticalAlignment:
                    if (pt.asmb == TextLineFormatCollection.b("", 8))
                    {
                        arc.auba = TextLineFormatCollection.b("", 8);
                    }
                    else if (pt.asmb == TextLineFormatCollection.b("", 8))
                    {
                        arc.auba = TextLineFormatCollection.b("", 8);
                    }
                    else if (pt.asmb == TextLineFormatCollection.b("", 8))
                    {
                        arc.auba = TextLineFormatCollection.b("", 8);
                    }
                    break;
            }
        }
        arc.auam = true;
    }

    /// <summary>
    /// Places the children one after another in the linear direction and scales them into the bounds.
    /// </summary>
    private void LayoutLinear(DiagramContext lo, NodeData o)
    {
        // The order matters: the settings are read first, because ApplyRules writes into o.agyu
        // and reads its bounds. The rules run before placement, because they may set the child
        // widths and heights that the stacking below adds up.
        ReadLinearSettings(lo, o);
        ApplyRules(lo, o);
        ArrayList ids = CollectChildren(lo, o, false, null);
        FooterSettings settings = (FooterSettings)o.agyu;
        // Stacking starts at the origin (0,0) in an unscaled space. The running totals become the
        // extent that the second loop maps into the element's bounds.
        float width = 0f;
        float height = 0f;
        for (int i = 0; i < ids.Count; i++)
        {
            Shape shape = ResolveShape(lo, (NodeData)ids[i]);
            Console.Write(TextLineFormatCollection.b("", 18) + i + TextLineFormatCollection.b("", 18));
            float left = width;
            float top = height;
            string direction = settings.auav;
            // Each direction adds up either heights or widths. A forward direction places the
            // shape at the current total and then grows the total. A backward direction subtracts
            // the size first, so shapes sit at negative coordinates. For example, widths 100 and
            // 50 forward give lefts 0 and 100 with a total of 150, and backward give lefts -100
            // and -150 with a total of -150.
            if (direction == TextLineFormatCollection.b("", 18))
            {
                Console.Write(TextLineFormatCollection.b("", 18));
                height += shape.Height;
            }
            else if (direction == TextLineFormatCollection.b("", 18))
            {
                Console.Write(TextLineFormatCollection.b("", 18));
                height -= shape.Height;
                top = height;
            }
            else if (direction == TextLineFormatCollection.b("", 18))
            {
                Console.Write(TextLineFormatCollection.b("", 18));
                width -= shape.Width;
                left = width;
            }
            else
            {
                Console.Write(TextLineFormatCollection.b("", 18));
                width += shape.Width;
            }
            shape.Left = left;
            shape.Top = top;
        }
        // Second pass: every child is rescaled along one axis by the same factor, so the stacked
        // run fills the element's width or height.
        for (int i = 0; i < ids.Count; i++)
        {
            Console.Write(TextLineFormatCollection.b("", 18) + i + TextLineFormatCollection.b("", 18));
            Shape shape = ResolveShape(lo, (NodeData)ids[i]);
            string direction = settings.auav;
            if (direction == TextLineFormatCollection.b("", 18))
            {
                ScaleVertically(shape, o.agyu, height);
            }
            else if (direction == TextLineFormatCollection.b("", 18))
            {
                ScaleHorizontally(shape, o.agyu, width);
            }
            else if (direction == TextLineFormatCollection.b("", 18))
            {
                ScaleVertically(shape, o.agyu, height);
            }
            else
            {
                ScaleHorizontally(shape, o.agyu, width);
            }
        }
        // Children are processed before FitChildren moves them. Their own layouts therefore start
        // from the scaled bounds, not from the fitted ones, and swapping these two calls changes
        // nested results.
        ProcessChildren(lo, o, ids);
        FitChildren(lo, o);
    }

    /// <summary>
    /// Maps a shape from the stacked space into the element's height. The scale is the element's
    /// height, kept in MarginTop, divided by the stacked total, and MarginBottom holds the
    /// element's top. For example, MarginTop 400 and a total of 200 give a scale of 2, so a shape
    /// at top 50 with height 100 becomes top MarginBottom+100 with height 200. A total of 0 gives
    /// an infinite or NaN float scale, not an exception.
    /// </summary>
    private void ScaleVertically(Shape shape, PaddedSettings bounds, float total)
    {
        float scale = bounds.MarginTop / total;
        shape.Height = scale * shape.Height;
        shape.Top = scale * shape.Top + bounds.MarginBottom;
    }

    /// <summary>
    /// Horizontal counterpart of ScaleVertically. auan holds the element's width and auap its left
    /// edge, as ApplyBounds sets them. For example, auan 300 and a total width of 150 give a scale
    /// of 2, so lefts 0 and 100 become auap and auap+200.
    /// </summary>
    private void ScaleHorizontally(Shape shape, PaddedSettings bounds, float total)
    {
        float scale = bounds.auan / total;
        shape.Width = scale * shape.Width;
        shape.Left = scale * shape.Left + bounds.auap;
    }

    /// <summary>
    /// Reads the parameters of a cycle layout.
    /// </summary>
    private void ReadCycleSettings(DiagramContext lo, NodeData o)
    {
        Paragraph2 prc = o.agyt;
        // A new RotationSettings replaces any earlier settings object before ApplyBounds fills in
        // its bounds.
        o.agyu = new RotationSettings();
        ApplyBounds(lo, o);
        RotationSettings arc = (RotationSettings)o.agyu;
        foreach (AttributeValue pt in prc)
        {
            switch (pt.asma)
            {
                case AttributeKind.RotationPath:
                    arc.auci = pt.asmb;
                    break;
                case AttributeKind.StartAngle:
                    // Convert.ToInt16 throws FormatException for text that is not a number and
                    // OverflowException outside the Int16 range. The start angle goes into Steps
                    // and the span into auck, both in degrees as LayoutCycle uses them.
                    arc.Steps = Convert.ToInt16(pt.asmb);
                    break;
                case AttributeKind.SpanAngle:
                    arc.auck = Convert.ToInt16(pt.asmb);
                    break;
                case AttributeKind.StartElement:
                    arc.aucl = pt.asmb;
                    break;
                case AttributeKind.CenterShapeMapping:
                    arc.Font = pt.asmb;
                    break;
                case AttributeKind.VerticalAlignment:
                    arc.auco = pt.asmb;
                    break;
                case AttributeKind.HorizontalAlignment:
                    arc.Color = pt.asmb;
                    break;
            }
        }
    }

    /// <summary>
    /// Places the nodes on a circle and the connectors between them.
    /// </summary>
    private void LayoutCycle(DiagramContext lo, NodeData o)
    {
        ReadCycleSettings(lo, o);
        ApplyRules(lo, o);
        ArrayList ids = CollectChildren(lo, o, false, null);
        RotationSettings settings = (RotationSettings)o.agyu;
        // When Font matches, the first node goes in the middle and only the remaining nodes share
        // the ring.
        bool centered = settings.Font == TextLineFormatCollection.b("", 9);
        // Children alternate node, connector, node, and so on, so the number of nodes is half the
        // children, rounded up. For example, 5 children give 3 nodes and 2 connectors.
        int count = (ids.Count + 1) / 2;
        float step;
        if (centered)
        {
            // With a centre node, the span is shared among count-1 ring nodes. For example, a span
            // of 360 with 4 nodes gives a step of 120. Without one, 4 nodes give a step of 90.
            // With a centre node and a count of 1, the float division is by zero.
            step = (float)settings.auck / (float)(count - 1);
        }
        else
        {
            step = (float)settings.auck / (float)count;
        }
        // Every node is sized to a 100 by 100 square, from a radius of 50.
        float radius = 50f;
        // The ring radius is chosen so that adjacent node centres are 1.5 diameters apart. The
        // chord, 2·distance·sin(step/2), equals 3·radius. For example, a step of 90 gives 75/sin
        // 45°, about 106.07, so adjacent centres lie 150 apart and leave a gap of 50 between the
        // circles.
        float distance = (float)(radius * 1.5 / Math.Sin(step * Math.PI / 360d));
        // Offsetting the centre by distance + radius puts the left edge of a node at angle 270
        // exactly on auap, and the top edge of a node at angle 0 on MarginBottom.
        float centerX = settings.auap + distance + radius;
        float centerY = settings.MarginBottom + distance + radius;
        // Starting at -1 sends the first node to the centre branch below, and the ring nodes then
        // count from 0.
        int position = centered ? -1 : 0;
        float previousRadius = 0f;
        PointF previousCenter = default(PointF);
        PointF center = default(PointF);
        ShapeNode connector = null;
        for (int i = 0; i < ids.Count; i++)
        {
            Shape shape = ResolveShape(lo, (NodeData)ids[i]);
            Console.Write(TextLineFormatCollection.b("", 9) + i + TextLineFormatCollection.b("", 9));
            TraceShapeType(shape, 9);
            // Connectors get the node size here too. PlaceCycleConnector later overwrites the size
            // and position of a connector that sits between two placed nodes.
            shape.Width = radius * 2f;
            shape.Height = radius * 2f;
            // Odd indices are connectors. Each one is held until the next node is placed, so that
            // it can span from the previous node to that node.
            if (i % 2 != 0)
            {
                connector = (ShapeNode)shape;
                continue;
            }
            float left;
            float top;
            if (position >= 0)
            {
                // Degrees become radians. x uses the sine and the top subtracts the cosine, so
                // angle 0 points straight up and larger angles turn clockwise on the screen. For
                // example, 90 puts the node directly right of the centre.
                double angle = Math.PI * (position * step + settings.Steps) / 180d;
                PointF offset = new PointF((float)(distance * Math.Sin(angle)), (float)(distance * Math.Cos(angle)));
                left = centerX + offset.X - radius;
                top = centerY - offset.Y - radius;
                center = new PointF(left + radius, top + radius);
                // A connector is placed only once a node after it exists. previousCenter and
                // previousRadius are then updated, so the next connector starts from this node.
                if (connector != null)
                {
                    PlaceCycleConnector(connector, previousCenter, previousRadius, center, radius, count);
                }
                previousCenter = new PointF(center.X, center.Y);
                previousRadius = radius;
            }
            else
            {
                // The centre node sits on the ring's centre and does not update previousCenter.
                left = centerX - radius;
                top = centerY - radius;
            }
            shape.Left = left;
            shape.Top = top;
            position++;
        }
        // Here the fit happens before the recursion, so nested layouts start from the final fitted
        // bounds of each child.
        FitChildren(lo, o);
        ProcessChildren(lo, o, ids);
    }

    /// <summary>
    /// Sizes and rotates a connector shape so that it points from one circle to the next. With more
    /// than two nodes it lies on the line between the centres. Otherwise it lies along a tangent
    /// line beside the two circles, which keeps two connectors between the same pair apart.
    /// </summary>
    private void PlaceCycleConnector(ShapeNode connector, PointF from, float fromRadius, PointF to, float toRadius, int count)
    {
        float dx = to.X - from.X;
        float dy = to.Y - from.Y;
        float squared = dx * dx + dy * dy;
        float length = (float)Math.Sqrt((double)squared);
        Console.Write(TextLineFormatCollection.b("", 9) + length + TextLineFormatCollection.b("", 9));
        // For a ring of three or more nodes, the arrow sits in the middle of the gap between the
        // circle edges and fills three quarters of that gap. For example, centres 150 apart with
        // radii of 50 leave a gap of 50, so the arrow is 37.5 wide and centred 75 from the start
        // centre.
        if (count > 2)
        {
            float gap = length - toRadius - fromRadius;
            float middle = fromRadius + gap / 2f;
            connector.Width = gap * 3f / 4f;
            connector.Height = 40f;
            connector.Left = -connector.Width / 2f + from.X + dx * middle / length;
            connector.Top = -connector.Height / 2f + from.Y + dy * middle / length;
            // A connector's own shape type is kept. Only an unset type becomes a right arrow.
            if (connector.ShapeType == ShapeType.None)
            {
                connector.ShapeType = ShapeType.RightArrow;
            }
            // Atan2 gives the direction of the centre line in radians, converted to degrees for
            // Rotation. For example, dx 0 and dy 150 give 90.
            connector.Rotation = (float)(180d * Math.Atan2((double)dy, (double)dx) / Math.PI);
            return;
        }
        PointF start;
        PointF end;
        // With equal radii, the tangent runs parallel to the centre line and is offset by one
        // radius along the perpendicular (-dy, dx). For example, from (0,0) to (150,0) with radius
        // 50 gives a start of (0,-50) and an end of (150,-50).
        if (fromRadius == toRadius)
        {
            PointF normal = new PointF(-dy * toRadius / length, dx * toRadius / length);
            start = new PointF(from.X - normal.X, from.Y - normal.Y);
            end = new PointF(to.X - normal.X, to.Y - normal.Y);
        }
        else
        {
            // The circles are reordered so that the arithmetic always runs from the smaller circle
            // to the larger one.
            double smallRadius = fromRadius;
            double largeRadius = toRadius;
            PointF smallCenter = new PointF(from.X, from.Y);
            PointF largeCenter = new PointF(to.X, to.Y);
            if (fromRadius > toRadius)
            {
                smallRadius = toRadius;
                largeRadius = fromRadius;
                smallCenter = new PointF(to.X, to.Y);
                largeCenter = new PointF(from.X, from.Y);
            }
            // The difference in radii, difference²/length and the rise define, from the larger
            // centre, a vector of length equal to that difference pointing to the tangent point.
            // Scaling it by each radius over the difference gives the tangent points on both
            // circles. Equal centres give a zero length and NaN coordinates.
            double difference = largeRadius - smallRadius;
            double projection = difference * difference / length;
            double remaining = length - projection;
            double rise = Math.Sqrt(difference * difference - projection * projection);
            PointF foot = new PointF(
                (float)(smallCenter.X + (largeCenter.X - smallCenter.X) * remaining / length),
                (float)(smallCenter.Y + (largeCenter.Y - smallCenter.Y) * remaining / length));
            PointF tangent = new PointF(
                (float)(foot.X - largeCenter.X - (foot.Y - largeCenter.Y) * rise / projection),
                (float)(foot.Y - largeCenter.Y + (foot.X - largeCenter.X) * rise / projection));
            start = new PointF((float)(smallCenter.X + tangent.X * smallRadius / difference), (float)(smallCenter.Y + tangent.Y * smallRadius / difference));
            end = new PointF((float)(largeCenter.X + tangent.X * largeRadius / difference), (float)(largeCenter.Y + tangent.Y * largeRadius / difference));
        }
        if (connector.ShapeType == ShapeType.None)
        {
            connector.ShapeType = ShapeType.RightArrow;
        }
        dx = end.X - start.X;
        dy = end.Y - start.Y;
        length = (float)Math.Sqrt((double)(dx * dx + dy * dy));
        // The arrow covers the middle two fifths of the tangent segment and is centred on its
        // midpoint. In the equal-radius example, the length is 150, so the width is 60, the left
        // is 45, the top is -70 and the rotation is 0.
        connector.Width = length * 2f / 5f;
        connector.Height = 40f;
        connector.Left = start.X - connector.Width / 2f + dx / 2f;
        connector.Top = start.Y - connector.Height / 2f + dy / 2f;
        connector.Rotation = (float)(180d * Math.Atan2((double)dy, (double)dx) / Math.PI);
        // Only the tangent-placed arrows get a 2-point outline here.
        connector.Line.Width = 2d;
    }

    /// <summary>
    /// Reads the parameters of a snake layout.
    /// </summary>
    private void ReadSnakeSettings(DiagramContext lo, NodeData o)
    {
        // A new TableSettings replaces any earlier settings object before ApplyBounds fills in its
        // bounds.
        o.agyu = new TableSettings();
        ApplyBounds(lo, o);
        TableSettings li = (TableSettings)o.agyu;
        Paragraph2 pr = o.agyt;
        foreach (AttributeValue p in pr)
        {
            switch (p.asma)
            {
                case AttributeKind.BreakPoint:
                    li.aubb = p.asmb;
                    break;
                case AttributeKind.BreakPointFixedValue:
                    // Convert.ToInt32 throws FormatException or OverflowException for text that is
                    // not a valid Int32.
                    li.aubc = Convert.ToInt32(p.asmb);
                    break;
                case AttributeKind.Offset:
                    li.aubd = p.asmb;
                    break;
                case AttributeKind.ContinueDirection:
                    li.aube = p.asmb;
                    break;
                case AttributeKind.GrowDirection:
                    li.aubf = p.asmb;
                    break;
                case AttributeKind.FlowDirection:
                    li.aubg = p.asmb;
                    break;
                case AttributeKind.NodeHorizontalAlignment:
                    li.BackgroundImage = p.asmb;
                    break;
                case AttributeKind.NodeVerticalAlignment:
                    li.aubi = p.asmb;
                    break;
            }
        }
    }

    /// <summary>
    /// Places the nodes in rows or columns that wrap, with connectors between them.
    /// </summary>
    private void LayoutSnake(DiagramContext lo, NodeData o)
    {
        ReadSnakeSettings(lo, o);
        ApplyRules(lo, o);
        ArrayList ids = CollectChildren(lo, o, false, null);
        TableSettings settings = (TableSettings)o.agyu;
        int columnLength = 0;
        int rowLength = 0;
        // The node count assumes alternating node and connector children. For example, 5 children
        // give 3 nodes.
        int count = 1 + ids.Count / 2;
        string breakPoint = settings.aubb;
        // The first break-point value is rejected with an exception. The second sets up a
        // near-square grid. Any other value leads either to a single cell or to the fit search
        // below.
        if (breakPoint == TextLineFormatCollection.b("", 4))
        {
            throw new AppException(TextLineFormatCollection.b("", 4));
        }
        else if (breakPoint == TextLineFormatCollection.b("", 4))
        {
            // Rows and columns grow in turn until their product exceeds count, not just reaches
            // it. For example, count 5 goes (1,0), (1,1), (2,1), (2,2), (3,2) and stops at
            // rowLength 3 and columnLength 2. Count 4 also ends at (3,2), because a product of 4
            // is not yet greater than 4.
            do
            {
                if (rowLength <= columnLength)
                {
                    rowLength++;
                }
                else
                {
                    columnLength++;
                }
            }
            while (rowLength * columnLength <= count);
        }
        else if (count <= 1)
        {
            // With at most one node, a single cell is enough. This also ensures the branch below
            // has at least two children for its samples.
            columnLength = 1;
            rowLength = 1;
        }
        else
        {
            // The fit search measures the available area with the first child as the node size and
            // the second as the connector size. The connector's width serves as the gap in both
            // directions.
            SizeF bounds = new SizeF(settings.auan, settings.MarginTop);
            Shape sample = ResolveShape(lo, (NodeData)ids[0]);
            SizeF nodeSize = new SizeF(sample.Width, sample.Height);
            sample = ResolveShape(lo, (NodeData)ids[1]);
            SizeF connectorSize = new SizeF(sample.Width, sample.Height);
            // Each pass tries a run length of rows nodes and works out how many runs are needed.
            // It then scores both a vertical arrangement (runs as columns) and a horizontal one
            // (runs as rows) by how large they could be drawn.
            int rows = count;
            float best = 0f;
            int columns;
            do
            {
                columns = 1;
                int position = 0;
                int remaining = count;
                SizeF vertical = new SizeF(nodeSize.Width, rows * nodeSize.Height + (rows - 1) * connectorSize.Width);
                SizeF horizontal = new SizeF(rows * nodeSize.Width + (rows - 1) * connectorSize.Width, nodeSize.Height);
                // This counting loop gives the ceiling of count/rows as the number of runs. Each
                // extra run widens the vertical arrangement or heightens the horizontal one by one
                // node plus one gap.
                while (remaining > 0)
                {
                    position++;
                    if (position > rows)
                    {
                        columns++;
                        position = 1;
                        vertical.Width = vertical.Width + connectorSize.Width + nodeSize.Width;
                        horizontal.Height = horizontal.Height + connectorSize.Width + nodeSize.Height;
                    }
                    remaining--;
                }
                // Only a strictly larger scale replaces the best so far, so on a tie the earlier,
                // longer run is kept.
                float scale = GetFitScale(bounds, vertical);
                if (scale > best)
                {
                    best = scale;
                    // columnLength is the number of nodes per vertical run and rowLength the
                    // number per horizontal run. The placement loop wraps on exactly these limits.
                    rowLength = columns;
                    columnLength = rows;
                }
                scale = GetFitScale(bounds, horizontal);
                if (scale > best)
                {
                    best = scale;
                    rowLength = rows;
                    columnLength = columns;
                }
                // The search stops once the number of runs reaches the run length. For example,
                // count 4 tries run lengths 4 and 3, then stops at 2 with 2 runs.
                rows--;
            }
            while (columns < rows);
        }

        bool forward;
        bool downward;
        float startX;
        float startY;
        // The grow direction picks the start corner and the two direction flags. The default
        // starts top left and moves right and down.
        string growDirection = settings.aubf;
        if (growDirection == TextLineFormatCollection.b("", 4))
        {
            forward = false;
            downward = true;
            startX = settings.auap + settings.auan;
            startY = settings.MarginBottom;
        }
        else if (growDirection == TextLineFormatCollection.b("", 4))
        {
            forward = true;
            downward = false;
            startX = settings.auap;
            startY = settings.MarginBottom + settings.MarginTop;
        }
        else if (growDirection == TextLineFormatCollection.b("", 4))
        {
            forward = false;
            downward = false;
            startX = settings.auap + settings.auan;
            startY = settings.MarginBottom + settings.MarginTop;
        }
        else
        {
            forward = true;
            downward = true;
            startX = settings.auap;
            startY = settings.MarginBottom;
        }

        ShapeNode connector = null;
        int verticalIndex = 0;
        int horizontalIndex = 0;
        float x = startX;
        float y = startY;
        RectangleF current = default(RectangleF);
        RectangleF previous = default(RectangleF);
        // wrapped records that a run break happened between the previous node and the next one, so
        // that the connector between them is routed across the break.
        bool wrapped = false;
        for (int index = 0; index < ids.Count; index++)
        {
            Console.Write(TextLineFormatCollection.b("", 4) + index + TextLineFormatCollection.b("", 4));
            Shape shape = ResolveShape(lo, (NodeData)ids[index]);
            TraceShapeType(shape, 4);
            // Odd indices are connectors. Each is held until the following node is placed.
            if (index % 2 != 0)
            {
                connector = (ShapeNode)shape;
                continue;
            }
            // In vertical flow only verticalIndex advances, so only column breaks happen. In
            // horizontal flow only horizontalIndex advances and only row breaks happen.
            if (settings.aubg == TextLineFormatCollection.b("", 4))
            {
                if (verticalIndex > 0)
                {
                    // Every node after the first in a run is moved on by a gap of 10% of its own
                    // size.
                    y += (downward ? 1 : -1) * shape.Height * 0.1f;
                }
                Console.Write(TextLineFormatCollection.b("", 4) + verticalIndex);
                shape.Left = x;
                if (downward)
                {
                    shape.Top = y;
                    // Moving forward, the shape is placed at the cursor and the cursor then passes
                    // its far edge. Moving backward, the cursor is moved first, so the shape ends
                    // at the old cursor position.
                    y += shape.Height;
                }
                else
                {
                    y -= shape.Height;
                    shape.Top = y;
                }
                verticalIndex++;
            }
            else
            {
                if (horizontalIndex > 0)
                {
                    x += (forward ? 1 : -1) * shape.Width * 0.1f;
                }
                Console.Write(TextLineFormatCollection.b("", 4) + horizontalIndex);
                shape.Top = y;
                if (forward)
                {
                    shape.Left = x;
                    x += shape.Width;
                }
                else
                {
                    x -= shape.Width;
                    shape.Left = x;
                }
                horizontalIndex++;
            }
            // The two rectangles hold the last two placed nodes, which are the ends of the
            // connector held since the odd index.
            previous = current;
            current = new RectangleF(shape.Left, shape.Top, shape.Width, shape.Height);
            if (connector != null)
            {
                PlaceSnakeConnector(connector, settings, previous, current, wrapped);
                wrapped = false;
            }
            // When a column is full, x moves one node width plus 48 onwards, and backward runs
            // subtract the width afterwards. For example, a column at left 0 with width 100 moving
            // forward continues at 148.
            if (verticalIndex >= columnLength)
            {
                verticalIndex = 0;
                wrapped = true;
                if (forward)
                {
                    x += shape.Width;
                }
                x += (forward ? 1 : -1) * 48;
                // When the continue direction matches, the vertical direction flips and the next
                // column runs back from where this one ended. Otherwise y returns to the start, so
                // every column runs the same way.
                if (settings.aube == TextLineFormatCollection.b("", 4))
                {
                    downward = !downward;
                }
                else
                {
                    y = startY;
                }
                if (!forward)
                {
                    x -= shape.Width;
                }
            }
            // Row breaks mirror column breaks: y moves one node height plus 48 onwards, and either
            // the horizontal direction flips or x returns to startX.
            if (horizontalIndex >= rowLength)
            {
                horizontalIndex = 0;
                wrapped = true;
                if (downward)
                {
                    y += shape.Height;
                }
                y += (downward ? 1 : -1) * 48;
                if (settings.aube == TextLineFormatCollection.b("", 4))
                {
                    forward = !forward;
                }
                else
                {
                    x = startX;
                }
                if (!downward)
                {
                    y -= shape.Height;
                }
            }
        }
        // Positions are fitted into the element's bounds before the recursion. The final loop only
        // writes the fitted positions of all children to the console.
        FitChildren(lo, o);
        ProcessChildren(lo, o, ids);
        for (int i = 0; i < ids.Count; i++)
        {
            Console.Write(TextLineFormatCollection.b("", 4) + i);
            Shape placed = ResolveShape(lo, (NodeData)ids[i]);
            Console.Write(TextLineFormatCollection.b("", 4) + placed.Left + TextLineFormatCollection.b("", 4) + placed.Top);
        }
    }

    /// <summary>
    /// Sizes a connector so that it bridges two consecutive nodes. In the same run it fills the gap
    /// between their facing edges with half a node's thickness. Across a run break it is routed
    /// between the two runs, using the flow and continue settings to tell a turn from a return to
    /// the start.
    /// </summary>
    private void PlaceSnakeConnector(ShapeNode connector, TableSettings settings, RectangleF previous, RectangleF current, bool wrapped)
    {
        float offsetX = current.X - previous.X;
        float offsetY = current.Y - previous.Y;
        // Across a break, the connector spans the gap between the two runs along the break axis. A
        // matching continue value means the nodes are side by side, so the connector is a centred
        // bar. Otherwise the nodes sit at opposite ends and the connector also stretches along the
        // run to reach both.
        if (wrapped)
        {
            if (settings.aubg == TextLineFormatCollection.b("", 4))
            {
                if (offsetX > 0f)
                {
                    connector.Left = previous.X + previous.Width;
                    connector.Width = current.X - connector.Left;
                }
                else
                {
                    connector.Left = current.X + current.Width;
                    connector.Width = previous.X - connector.Left;
                }
                // The across-run size is half of previous's height, starting at its 25% mark. With
                // a return to the start, the connector instead reaches from the upper node's 25%
                // mark and covers the vertical offset plus half a height.
                if (settings.aube == TextLineFormatCollection.b("", 4))
                {
                    connector.Height = previous.Height * 0.5f;
                    connector.Top = previous.Y + previous.Height * 0.25f;
                }
                else if (offsetY > 0f)
                {
                    connector.Top = previous.Y + previous.Height * 0.25f;
                    connector.Height = offsetY + previous.Height * 0.5f;
                }
                else
                {
                    connector.Top = current.Y + current.Height * 0.25f;
                    connector.Height = -offsetY + current.Height * 0.5f;
                }
            }
            else
            {
                if (offsetY > 0f)
                {
                    connector.Top = previous.Y + previous.Height;
                    connector.Height = current.Y - connector.Top;
                }
                else
                {
                    connector.Top = current.Y + current.Height;
                    connector.Height = previous.Y - connector.Top;
                }
                // Horizontal-flow mirror of the branch above, with the roles of x and y swapped.
                if (settings.aube == TextLineFormatCollection.b("", 4))
                {
                    connector.Width = previous.Width * 0.5f;
                    connector.Left = previous.X + previous.Width * 0.25f;
                }
                else if (offsetX > 0f)
                {
                    connector.Left = previous.X + previous.Width * 0.25f;
                    connector.Width = offsetX + previous.Width * 0.5f;
                }
                else
                {
                    connector.Left = current.X + current.Width * 0.25f;
                    connector.Width = -offsetX + current.Width * 0.5f;
                }
            }
            return;
        }
        // Within a run, a sideways offset gives a bar half as tall as previous that fills the gap
        // between the edges. For example, previous (0,0,100,60) and current (110,0,100,60) give
        // left 100, width 10, top 15 and height 30.
        if (offsetX != 0f)
        {
            connector.Height = previous.Height * 0.5f;
            connector.Top = previous.Y + previous.Height * 0.25f;
            if (offsetX > 0f)
            {
                connector.Left = previous.X + previous.Width;
                connector.Width = current.X - connector.Left;
            }
            else
            {
                connector.Left = current.X + current.Width;
                connector.Width = previous.X - connector.Left;
            }
        }
        // A vertical offset gives the upright version. If both offsets are non-zero, this block
        // overwrites the left and width set above.
        if (offsetY != 0f)
        {
            connector.Width = previous.Width * 0.5f;
            connector.Left = previous.X + previous.Width * 0.25f;
            if (offsetY > 0f)
            {
                connector.Top = previous.Y + previous.Height;
                connector.Height = current.Y - connector.Top;
            }
            else
            {
                connector.Top = current.Y + current.Height;
                connector.Height = previous.Y - connector.Top;
            }
        }
    }

    /// <summary>
    /// Reads the parameters of a connector layout.
    /// </summary>
    private void ReadConnectorSettings(DiagramContext lo, NodeData o)
    {
        // A new ShapeSettings replaces any earlier settings object before ApplyBounds fills in its
        // bounds.
        o.agyu = new ShapeSettings();
        ApplyBounds(lo, o);
        ShapeSettings lk = (ShapeSettings)o.agyu;
        Paragraph2 pr = o.agyt;
        foreach (AttributeValue p in pr)
        {
            switch (p.asma)
            {
                case AttributeKind.SourceNode:
                    lk.aucu = p.asmb;
                    break;
                case AttributeKind.DestinationNode:
                    lk.Tail = p.asmb;
                    break;
                case AttributeKind.BeginPoints:
                    // The point lists are split on commas without trimming, so spaces stay part of
                    // each name and empty entries are kept.
                    lk.HeadNames = p.asmb.Split(',');
                    break;
                case AttributeKind.EndPoints:
                    lk.TailNames = p.asmb.Split(',');
                    break;
                case AttributeKind.BendPoint:
                    lk.aucy = p.asmb;
                    break;
                case AttributeKind.ConnectorRouting:
                    lk.Subtitle = p.asmb;
                    break;
                case AttributeKind.BeginStyle:
                    lk.auda = p.asmb;
                    break;
                case AttributeKind.EndStyle:
                    lk.Notes = p.asmb;
                    break;
                case AttributeKind.Dimension:
                    lk.Source = p.asmb;
                    break;
                case AttributeKind.AlignText:
                    // Convert.ToBoolean accepts "true" or "false" in any case and throws
                    // FormatException for other text.
                    lk.audd = Convert.ToBoolean(p.asmb);
                    break;
                case AttributeKind.HorizontalAlignment:
                    lk.aude = p.asmb;
                    break;
                case AttributeKind.VerticalAlignment:
                    lk.Outline = p.asmb;
                    break;
            }
        }
    }

    /// <summary>
    /// Gives the children the bounds of the element, or makes the element a rectangle when it has none.
    /// </summary>
    private void LayoutConnector(DiagramContext lo, NodeData o)
    {
        ReadConnectorSettings(lo, o);
        GetRules(lo, o);
        ArrayList ids = CollectChildren(lo, o, false, null);
        ShapeSettings settings = (ShapeSettings)o.agyu;
        // The element's own shape, or lo when none is linked, supplies the bounds copied to the
        // children below.
        Shape shape = ResolveShape(lo, o);
        // With children, every child gets exactly the element's rectangle and is laid out in turn.
        // Without children, the element's own shape is kept and given a rectangle when it has no
        // type yet.
        if (ids.Count > 0)
        {
            for (int i = 0; i < ids.Count; i++)
            {
                Console.Write(TextLineFormatCollection.b("", 19) + i + TextLineFormatCollection.b("", 19));
                Shape cs = ResolveShape(lo, (NodeData)ids[i]);
                TraceShapeType(cs, 19);
                if (shape != null)
                {
                    cs.Left = shape.Left;
                    cs.Top = shape.Top;
                    cs.Width = shape.Width;
                    cs.Height = shape.Height;
                }
            }
            ProcessChildren(lo, o, ids);
        }
        else
        {
            // The cast throws InvalidCastException if the resolved shape is not a Node.
            Node cs2 = (Node)ResolveShape(lo, o);
            if (cs2.ShapeType == ShapeType.None)
            {
                cs2.ShapeType = ShapeType.Rectangle;
            }
            if (shape != null)
            {
                cs2.Left = shape.Left;
                cs2.Top = shape.Top;
                cs2.Width = shape.Width;
                cs2.Height = shape.Height;
            }
        }
    }

    /// <summary>
    /// Reads the bounds of a text layout.
    /// </summary>
    private void ReadTextSettings(DiagramContext lo, NodeData o)
    {
        // Unlike most readers, this one creates no settings object, so ApplyBounds writes into
        // whatever o.agyu already holds. The attribute loop reads nothing.
        ApplyBounds(lo, o);
        foreach (AttributeValue p in o.agyt)
        {
        }
    }

    /// <summary>
    /// Traces the children of a text layout and lays them out.
    /// </summary>
    private void LayoutText(DiagramContext lo, NodeData o)
    {
        ReadTextSettings(lo, o);
        GetRules(lo, o);
        // Children keep their current positions. This layout only writes their shape types to the
        // console and recurses.
        ArrayList ids = CollectChildren(lo, o, false, null);
        for (int i = 0; i < ids.Count; i++)
        {
            Console.Write(TextLineFormatCollection.b("", 1) + i + TextLineFormatCollection.b("", 1));
            Shape cs = ResolveShape(lo, (NodeData)ids[i]);
            TraceShapeType(cs, 1);
        }
        ProcessChildren(lo, o, ids);
    }

    /// <summary>
    /// Reads the bounds of a space layout.
    /// </summary>
    private void ReadSpaceSettings(DiagramContext lo, NodeData o)
    {
        // As with text, no new settings object is created, and the attribute loop has no body.
        ApplyBounds(lo, o);
        foreach (AttributeValue p in o.agyt)
        {
        }
    }

    /// <summary>
    /// Traces the children of a space layout and lays them out.
    /// </summary>
    private void LayoutSpace(DiagramContext lo, NodeData o)
    {
        // Space layouts move no child. They write the shape types to the console and recurse.
        ReadSpaceSettings(lo, o);
        GetRules(lo, o);
        ArrayList ids = CollectChildren(lo, o, false, null);
        for (int i = 0; i < ids.Count; i++)
        {
            Console.Write(TextLineFormatCollection.b("", 7) + i + TextLineFormatCollection.b("", 7));
            Shape cs = ResolveShape(lo, (NodeData)ids[i]);
            TraceShapeType(cs, 7);
        }
        ProcessChildren(lo, o, ids);
    }

    /// <summary>
    /// Reads the parameters of a pyramid layout.
    /// </summary>
    private void ReadPyramidSettings(DiagramContext lo, NodeData o)
    {
        o.agyu = new HeaderSettings();
        ApplyBounds(lo, o);
        HeaderSettings settings = (HeaderSettings)o.agyu;
        Paragraph2 pr = o.agyt;
        foreach (AttributeValue p in pr)
        {
            // Only the linear-direction attribute is read. It decides in LayoutPyramid whether the
            // levels widen or narrow from top to bottom.
            if (p.asma == AttributeKind.LinearDirection)
            {
                settings.auar = p.asmb;
            }
        }
    }

    /// <summary>
    /// Stacks the children as the levels of a pyramid.
    /// </summary>
    private void LayoutPyramid(DiagramContext lo, NodeData o)
    {
        ReadPyramidSettings(lo, o);
        ApplyRules(lo, o);
        ArrayList ids = CollectChildren(lo, o, false, null);
        HeaderSettings settings = (HeaderSettings)o.agyu;
        float maxWidth = settings.auan;
        float maxHeight = settings.MarginTop;
        // Each level differs from the next by one widthStep on each side and is one heightStep
        // tall. With no children both divisions are by zero, but the loop then does not run.
        float widthStep = maxWidth / (2 * ids.Count);
        float heightStep = maxHeight / ids.Count;
        for (int i = 0; i < ids.Count; i++)
        {
            Console.Write(TextLineFormatCollection.b("", 16) + i + TextLineFormatCollection.b("", 16));
            Shape cs = ResolveShape(lo, (NodeData)ids[i]);
            TraceShapeType(cs, 16);
            if (settings.auar == TextLineFormatCollection.b("", 16))
            {
                // In this direction, level i is (i+1)·2·widthStep wide, centred and placed at band
                // i. For example, width 300, height 300 and 3 levels give widthStep 50 and
                // heightStep 100, so the levels are at left +100, +50 and +0 with widths 100, 200
                // and 300 and tops 0, 100 and 200.
                cs.Left = settings.auap + maxWidth / 2 - (i + 1) * widthStep;
                cs.Width = (i + 1) * widthStep * 2;
                cs.Top = settings.MarginBottom + i * heightStep;
                cs.Height = heightStep;
            }
            else
            {
                // Otherwise the widths shrink, from (n-i)·2·widthStep, and each level's top is set
                // to the lower edge of its band with the height set to minus the band height.
                cs.Left = settings.auap + maxWidth / 2 - (ids.Count - i) * widthStep;
                cs.Width = (ids.Count - i) * widthStep * 2;
                cs.Top = settings.MarginBottom + (i + 1) * heightStep;
                cs.Height = -heightStep;
            }
        }
        ProcessChildren(lo, o, ids);
    }

    /// <summary>
    /// Reads the parameters of a composite layout.
    /// </summary>
    private void ReadCompositeSettings(DiagramContext lo, NodeData o)
    {
        o.agyu = new ChartSettings();
        ApplyBounds(lo, o);
        ChartSettings li = (ChartSettings)o.agyu;
        Paragraph2 pr = o.agyt;
        foreach (AttributeValue p in pr)
        {
            switch (p.asma)
            {
                case AttributeKind.AspectRatio:
                    li.Weight = (float)Convert.ToDouble(p.asmb);
                    break;
                case AttributeKind.HorizontalAlignment:
                    li.Name = p.asmb;
                    break;
                case AttributeKind.VerticalAlignment:
                    li.aubr = p.asmb;
                    break;
            }
        }
    }

    /// <summary>
    /// Gives every child the bounds of the element.
    /// </summary>
    private void LayoutComposite(DiagramContext lo, NodeData o)
    {
        ReadCompositeSettings(lo, o);
        ApplyRules(lo, o);
        ArrayList ids = CollectChildren(lo, o, false, null);
        for (int i = 0; i < ids.Count; i++)
        {
            Console.Write(TextLineFormatCollection.b("", 17) + i + TextLineFormatCollection.b("", 17));
            Shape cs = ResolveShape(lo, (NodeData)ids[i]);
            TraceShapeType(cs, 17);
            // Every child gets the element's full rectangle, so children in a composite overlap
            // and rely on the rules applied above for their own sizes.
            cs.Left = o.agyu.auap;
            cs.Top = o.agyu.MarginBottom;
            cs.Width = o.agyu.auan;
            cs.Height = o.agyu.MarginTop;
        }
        ProcessChildren(lo, o, ids);
    }

    /// <summary>
    /// Copies the bounds of the document or of the node into the layout information.
    /// </summary>
    private void ApplyBounds(DiagramContext lo, NodeData o)
    {
        // The settings fields are used as a rectangle: MarginTop holds the height, auan the width,
        // auap the left edge and MarginBottom the top edge. The layouts and FitChildren read them
        // this way.
        PaddedSettings thispackage = o.agyu;
        // The cast throws InvalidCastException if the resolved shape, or the lo fallback, is not a
        // Node.
        Node sh = (Node)ResolveShape(lo, o);
        // A document frame takes its bounds from the context and a node frame from its own shape.
        // For any other frame kind the settings keep the values they already had.
        if (sh.ecf == FrameKind.Document)
        {
            thispackage.MarginTop = lo.Height;
            thispackage.auan = lo.Width;
            thispackage.auap = lo.Left;
            thispackage.MarginBottom = lo.Top;
        }
        if (sh.ecf == FrameKind.Node)
        {
            thispackage.MarginTop = sh.Height;
            thispackage.auan = sh.Width;
            thispackage.auap = sh.Left;
            thispackage.MarginBottom = sh.Top;
        }
    }

    /// <summary>
    /// Returns the largest scale at which a size fits into the bounds.
    /// </summary>
    private float GetFitScale(SizeF bounds, SizeF size)
    {
        // The width sets the scale first, and the height replaces it only when it would overflow.
        // For example, bounds 400×300 and size 200×100 give 2, and size 100×200 gives 4 and then
        // 1.5 instead.
        float scale = bounds.Width / size.Width;
        if (size.Height * scale > bounds.Height)
        {
            scale = bounds.Height / size.Height;
        }
        return scale;
    }

    /// <summary>
    /// Scales and centers the children so that together they fit into the bounds of the element.
    /// </summary>
    private void FitChildren(DiagramContext lo, NodeData o)
    {
        // The children's joint bounding box is scaled uniformly to fit the element's area and is
        // centred along the axis that has room left over.
        ArrayList ids = CollectChildren(lo, o, false, null);
        PaddedSettings settings = o.agyu;
        RectangleF area = new RectangleF(settings.auap, settings.MarginBottom, settings.auan, settings.MarginTop);
        PointF min = default(PointF);
        PointF max = default(PointF);
        for (int i = 0; i < ids.Count; i++)
        {
            Shape shape = ResolveShape(lo, (NodeData)ids[i]);
            // The first child starts the box, and the comparisons after it then change nothing for
            // that child.
            if (i == 0)
            {
                min = new PointF(shape.Left, shape.Top);
                max = new PointF(shape.Left + shape.Width, shape.Top + shape.Height);
            }
            if (shape.Left < min.X)
            {
                min.X = shape.Left;
            }
            if (shape.Top < min.Y)
            {
                min.Y = shape.Top;
            }
            if (shape.Left + shape.Width > max.X)
            {
                max.X = shape.Left + shape.Width;
            }
            if (shape.Top + shape.Height > max.Y)
            {
                max.Y = shape.Top + shape.Height;
            }
        }
        float width = max.X - min.X;
        float height = max.Y - min.Y;
        float offsetX = 0f;
        float offsetY = 0f;
        // With no children the box is zero-sized and the scale is not finite, but the second loop
        // then does not run, so nothing moves.
        float scale = area.Width / width;
        if (height * scale > area.Height)
        {
            scale = area.Height / height;
            offsetX = (area.Width - width * scale) / 2f;
        }
        else
        {
            // When the width limits the scale, the leftover height is split evenly above and
            // below. For example, area 400×300 and box 200×100 give a scale of 2 and offsetY 50.
            offsetY = (area.Height - height * scale) / 2f;
        }
        for (int i = 0; i < ids.Count; i++)
        {
            Shape child = ResolveShape(lo, (NodeData)ids[i]);
            // Each child keeps its position relative to the box's top-left corner, scaled and
            // moved into the area. Its size is scaled by the same factor, so gaps keep their
            // proportions.
            float left = (child.Left - min.X) * scale + area.X + offsetX;
            float top = (child.Top - min.Y) * scale + area.Y + offsetY;
            child.Left = left;
            child.Top = top;
            child.Width = child.Width * scale;
            child.Height = child.Height * scale;
        }
    }

    /// <summary>
    /// Finds the shape that presents the element, or the diagram itself.
    /// </summary>
    internal Shape ResolveShape(DiagramContext lo, NodeData o)
    {
        // The search skips presentation entries and looks for the entry whose agyo equals
        // o.agyq.asmr. Its linked nodes are then searched for the one whose ecj.asms matches
        // o.agyq.asms.
        foreach (NodeData so in lo.glz)
        {
            if (so.agyp == FrameKind.Presentation || so.agyo != o.agyq.asmr)
            {
                continue;
            }
            // The first matching linked node is returned, so later matches are never reached.
            SmartArtNode node = lo.gmq(so);
            foreach (Node ts in node.GetLinkedNodes())
            {
                if (ts.ecj.asms == o.agyq.asms)
                {
                    return ts;
                }
            }
        }
        // Without a match the context itself is returned. Callers then read and write the
        // diagram's own bounds instead of an element's.
        return lo;
    }

    /// <summary>
    /// Collects the presentation elements below an element, optionally with their descendants.
    /// </summary>
    private ArrayList CollectChildren(DiagramContext lo, NodeData o, bool includeDescendants, ArrayList addto)
    {
        // The list doubles as the accumulator for the recursion, so descendants are appended after
        // each child, depth first, in the order of lo.gly.
        if (addto == null)
        {
            addto = new ArrayList();
        }
        foreach (SmartArtNode2 src in lo.gly)
        {
            // Only presentation-parent relations whose Label equals o.agyo count. Each one names a
            // child by StyleId, which is looked up among the presentation entries.
            if (src.Colors != ReflectionKind.PresentationParentOf || src.Label != o.agyo)
            {
                continue;
            }
            NodeData child = lo.gmn(src.StyleId, AlignmentKind.Presentation, lo.glz);
            bool be = false;
            // The reference check keeps an element from being added twice when several relations
            // lead to it. It still recurses into that element's descendants again.
            foreach (NodeData et in addto)
            {
                if (ReferenceEquals(et, child))
                {
                    be = true;
                    break;
                }
            }
            if (!be)
            {
                addto.Add(child);
            }
            if (includeDescendants)
            {
                CollectChildren(lo, child, true, addto);
            }
        }
        return addto;
    }

    /// <summary>
    /// Returns the rules attached to o's layout node. When lo.gmq returns no node, an empty Column2
    /// is returned, so callers can enumerate the result without a null check.
    /// </summary>
    private Column2 GetRules(DiagramContext lo, NodeData o)
    {
        Column2 rules = new Column2();
        NodeData layoutNode = lo.gmn(o.agyq.asmr, AlignmentKind.All, lo.glz);
        SmartArtNode node = lo.gmq(layoutNode);
        if (node != null)
        {
            rules = node.entries;
        }
        return rules;
    }

    /// <summary>
    /// Applies the rules in their stored order. A later rule that writes the same property
    /// overwrites an earlier one, and a rule can read values that earlier rules set.
    /// </summary>
    private void ApplyRules(DiagramContext lo, NodeData o)
    {
        foreach (ParagraphProperties2 rule in GetRules(lo, o))
        {
            ApplyRule(rule, o, lo);
        }
    }

    /// <summary>
    /// Records o in agyv on each child before recursing, then lays the children out in list order.
    /// The recursion depth follows the depth of the presentation tree.
    /// </summary>
    private void ProcessChildren(DiagramContext lo, NodeData o, ArrayList ids)
    {
        for (int i = 0; i < ids.Count; i++)
        {
            NodeData so = (NodeData)ids[i];
            so.agyv = o;
            ProcessShapes(lo, so, false);
        }
    }

    /// <summary>
    /// Writes the shape type of ShapeNode shapes to the console. Other shapes are ignored.
    /// </summary>
    private void TraceShapeType(Shape shape, int key)
    {
        ShapeNode snode = shape as ShapeNode;
        if (snode != null)
        {
            Console.Write(TextLineFormatCollection.b("", key) + snode.ShapeType + TextLineFormatCollection.b("", key));
        }
    }

    /// <summary>
    /// Applies a size constraint to the shapes it selects.
    /// </summary>
    private void ApplyRule(ParagraphProperties2 rule, NodeData o, DiagramContext lo)
    {
        // Targets come from the rule's axis: o itself, its children or all its descendants. Each
        // is then filtered by the required element kind and, when FontName is not empty, by the
        // name matching agyq.asms.
        foreach (NodeData target in SelectElements(rule.HorizontalAlignment, o, lo))
        {
            if (!MatchesAlignment(rule.StartLevel, target, lo))
            {
                continue;
            }
            if (rule.FontName != "" && rule.FontName != target.agyq.asms)
            {
                continue;
            }
            Shape shape = ResolveShape(lo, target);
            // The shape-geometry properties are written straight onto the target shape. The
            // spacing, padding, diameter and stem properties go into o.agyu only when it is the
            // matching settings type and are otherwise ignored.
            switch (rule.SecondaryUnit)
            {
                case ShapeProperty.BeginPadding:
                    if (o.agyu is TableSettings)
                    {
                        TableSettings table = (TableSettings)o.agyu;
                        table.aubn = EvaluateRule(shape, rule, o, lo, table.aubn);
                    }
                    break;
                case ShapeProperty.Diameter:
                    if (o.agyu is RotationSettings)
                    {
                        RotationSettings rotation = (RotationSettings)o.agyu;
                        rotation.aucr = EvaluateRule(shape, rule, o, lo, rotation.aucr);
                    }
                    break;
                case ShapeProperty.EndPadding:
                    if (o.agyu is TableSettings)
                    {
                        TableSettings table = (TableSettings)o.agyu;
                        table.aubo = EvaluateRule(shape, rule, o, lo, table.aubo);
                    }
                    break;
                case ShapeProperty.Height:
                    shape.Height = EvaluateRule(shape, rule, o, lo, shape.Height);
                    break;
                case ShapeProperty.Left:
                    shape.Left = EvaluateRule(shape, rule, o, lo, shape.Left);
                    break;
                // The font-size cases use "as Node", so a target whose shape is not a Node throws
                // NullReferenceException.
                case ShapeProperty.PrimaryFontSize:
                    (shape as Node).eco = EvaluateRule(shape, rule, o, lo, (shape as Node).eco);
                    break;
                case ShapeProperty.SecondaryFontSize:
                    (shape as Node).ecp = EvaluateRule(shape, rule, o, lo, (shape as Node).ecp);
                    break;
                case ShapeProperty.SiblingSpacing:
                    if (o.agyu is RotationSettings)
                    {
                        RotationSettings rotation = (RotationSettings)o.agyu;
                        rotation.aucs = EvaluateRule(shape, rule, o, lo, rotation.aucs);
                    }
                    break;
                case ShapeProperty.Spacing:
                    if (o.agyu is TableSettings)
                    {
                        TableSettings table = (TableSettings)o.agyu;
                        table.aubm = EvaluateRule(shape, rule, o, lo, table.aubm);
                    }
                    if (o.agyu is RotationSettings)
                    {
                        RotationSettings rotation = (RotationSettings)o.agyu;
                        rotation.auct = EvaluateRule(shape, rule, o, lo, rotation.auct);
                    }
                    break;
                case ShapeProperty.StemThickness:
                    if (o.agyu is ShapeSettings)
                    {
                        ShapeSettings connector = o.agyu as ShapeSettings;
                        connector.Tilt = EvaluateRule(shape, rule, o, lo, connector.Tilt);
                    }
                    break;
                case ShapeProperty.Top:
                    shape.Top = EvaluateRule(shape, rule, o, lo, shape.Top);
                    break;
                case ShapeProperty.Width:
                    shape.Width = EvaluateRule(shape, rule, o, lo, shape.Width);
                    break;
            }
        }
    }

    /// <summary>
    /// Tells whether an element is of the kind a constraint asks for.
    /// </summary>
    private bool MatchesAlignment(AlignmentKind kind, NodeData o, DiagramContext lo)
    {
        // NotSet and All match every element. So does an element without a layout entry whose agyo
        // equals its agyq.asmr.
        if (kind == AlignmentKind.NotSet || kind == AlignmentKind.All)
        {
            return true;
        }
        NodeData match = null;
        foreach (NodeData candidate in lo.glz)
        {
            if (candidate.agyo == o.agyq.asmr)
            {
                match = candidate;
                break;
            }
        }
        if (match == null)
        {
            return true;
        }
        // Only the transition and node kinds are checked against the entry's frame kind. Any other
        // requested kind passes.
        if (kind == AlignmentKind.SiblingTransition && match.agyp != FrameKind.SiblingTransition)
        {
            return false;
        }
        if (kind == AlignmentKind.Node && match.agyp != FrameKind.Node)
        {
            return false;
        }
        if (kind == AlignmentKind.ParentTransition && match.agyp != FrameKind.ParentTransition)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Computes the value of a constraint from a referenced shape, the layout bounds or a fixed value.
    /// </summary>
    private float EvaluateRule(Shape shape, ParagraphProperties2 rule, NodeData o, DiagramContext lo, float current)
    {
        // Only the equality operator, or no operator, lets values be computed from a reference or
        // from the bounds. Any other operator falls back to current, except for a fixed
        // LineHeight.
        bool applies = rule.VerticalAnchorValue == RouteKind.Equal || rule.VerticalAnchorValue == RouteKind.None;
        if (rule.SecondaryAlignment != Level2.NotSet)
        {
            // Only the first reference that passes both filters is considered, because of the
            // break below. If its property is not handled, the bounds-based switch decides
            // instead.
            foreach (NodeData reference in SelectElements(rule.SecondaryAlignment, o, lo))
            {
                if (!MatchesAlignment(rule.EndLevel, reference, lo))
                {
                    continue;
                }
                if (rule.Label != "" && rule.Label != reference.agyq.asms)
                {
                    continue;
                }
                Shape referenceShape = ResolveShape(lo, reference);
                if (applies)
                {
                    switch (rule.PrimaryUnit)
                    {
                        case ShapeProperty.Height:
                            return referenceShape.Height * rule.ScaleFactor;
                        case ShapeProperty.PrimaryFontSize:
                            return (referenceShape as Node).eco * rule.ScaleFactor;
                        case ShapeProperty.Right:
                            // Right returns the reference's right edge without the scale factor.
                            // For example, left 50 and width 100 give 150.
                            return referenceShape.Left + referenceShape.Width;
                        case ShapeProperty.Width:
                            return referenceShape.Width * rule.ScaleFactor;
                    }
                }
                break;
            }
        }
        // Without a usable reference, the value comes from the element's bounds. For example,
        // Width with factor 0.5 on an element 400 wide gives 200.
        switch (rule.PrimaryUnit)
        {
            case ShapeProperty.NotSet:
                // A LineHeight of exactly 0 means no fixed value, and the current value is kept.
                return rule.LineHeight != 0f ? rule.LineHeight : current;
            case ShapeProperty.Height:
                return applies ? o.agyu.MarginTop * rule.ScaleFactor : current;
            case ShapeProperty.Right:
                // Right multiplies auap, which ApplyBounds fills with the element's left
                // coordinate.
                return applies ? o.agyu.auap * rule.ScaleFactor : current;
            case ShapeProperty.Width:
                return applies ? o.agyu.auan * rule.ScaleFactor : current;
            default:
                return current;
        }
    }

    /// <summary>
    /// Selects the element itself, its children or its descendants.
    /// </summary>
    private ArrayList SelectElements(Level2 axis, NodeData o, DiagramContext lo)
    {
        ArrayList elements = new ArrayList();
        switch (axis)
        {
            case Level2.Children:
                elements = CollectChildren(lo, o, false, null);
                break;
            case Level2.Descendants:
                elements = CollectChildren(lo, o, true, null);
                break;
            // Any axis other than children or descendants, NotSet included, selects only o itself.
            default:
                elements.Add(o);
                break;
        }
        return elements;
    }
}
