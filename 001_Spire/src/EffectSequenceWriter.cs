/*
 * Lays out the child shapes of one diagram element and then recurses into each child, so a whole
 * tree of elements is positioned from the top down. Write picks a routine from the element's
 * format kind. Each routine first calls its Read*Parameters method, which stores a settings object
 * in SizeSettings and fills it with the element's bounds through ReadBounds. It then applies the
 * constraint entries of the element's group through ApplyConstraint, moves the children found by
 * GetChildren and FindShape, sets each child's Parent and calls Write on it. All lookups go
 * through the shared NodeContext lists effectList and timingList, and progress is traced to the
 * console.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation;

/// <summary>
/// Arranges the shapes of diagram nodes according to the layout rule of each node.
/// </summary>
internal class EffectSequenceWriter
{
    /// <summary>
    /// Entry point for one element and, through the layout routines, for all of its descendants.
    /// Each routine calls Write again on every child, so the recursion depth equals the depth of
    /// the parent links in timingList. The nested argument is not read here.
    /// </summary>
    internal void Write(NodeContext context, AnimationBehaviorElement element, bool nested)
    {
        // FindShape falls back to the context itself when no drawing matches, so shape is non-null
        // whenever FindShape returns normally.
        Shape shape = FindShape(context, element);
        if (shape != null)
        {
            LayoutHolder holder = (LayoutHolder)shape;
        }

        // The format kind alone selects the routine. Any kind not listed throws AppException,
        // which also ends the layout of every ancestor that is recursing into this element.
        switch (element.FormatSettings.Parent)
        {
            case TabStopKind.Composite:
                LayoutComposite(context, element);
                break;
            case TabStopKind.Connector:
                LayoutConnector(context, element);
                break;
            case TabStopKind.Cycle:
                LayoutCycle(context, element);
                break;
            case TabStopKind.Linear:
                LayoutLinear(context, element);
                break;
            case TabStopKind.Pyramid:
                LayoutPyramid(context, element);
                break;
            case TabStopKind.Snake:
                LayoutSnake(context, element);
                break;
            case TabStopKind.Space:
                LayoutSpace(context, element);
                break;
            case TabStopKind.Text:
                LayoutText(context, element);
                break;
            default:
                throw new AppException("");
        }

        // Runs after the chosen routine and its recursion have finished, so the console trace
        // shows each direct child's final state, including the shape type of auto shapes.
        ArrayList children = GetChildren(context, element, false, null);
        for (int i = 0; i < children.Count; i++)
        {
            Shape child = FindShape(context, (AnimationBehaviorElement)children[i]);
            Console.Write("" + i + "");
            AutoShapeEntry autoShape = child as AutoShapeEntry;
            if (autoShape != null)
            {
                Console.Write("" + autoShape.ShapeType + "");
            }
        }
    }

    /// <summary>
    /// Replaces any existing SizeSettings with a new TextEffectInfo before ReadBounds runs.
    /// ReadBounds writes into whatever object SizeSettings holds, so this order is required. Each
    /// format item is checked against five parameter kinds. When several items share a kind, the
    /// last one processed decides the value.
    /// </summary>
    private void ReadLinearParameters(NodeContext context, AnimationBehaviorElement element)
    {
        EffectList2 parameters = element.FormatSettings;
        element.SizeSettings = new TextEffectInfo();
        ReadBounds(context, element);
        TextEffectInfo info = (TextEffectInfo)element.SizeSettings;
        foreach (EffectItem2 item in parameters)
        {
            if (item.Parameter == ParameterKind.LinearDirection)
            {
                string value = item.Value;
                // Only a value equal to one of the compared literals changes LinearDirection. Any
                // other value leaves the field as the new TextEffectInfo created it. The four
                // alignment blocks below follow the same rule.
                if (value == "")
                    info.LinearDirection = "";
                else if (value == "")
                    info.LinearDirection = "";
                else if (value == "")
                    info.LinearDirection = "";
                else if (value == "")
                    info.LinearDirection = "";
            }
            // Node alignment values are copied into the settings only through this comparison
            // chain. LayoutLinear never reads them.
            if (item.Parameter == ParameterKind.NodeHorizontalAlign)
            {
                string value = item.Value;
                if (value == "")
                    info.NodeHorizontalAlign = "";
                else if (value == "")
                    info.NodeHorizontalAlign = "";
                else if (value == "")
                    info.NodeHorizontalAlign = "";
            }
            if (item.Parameter == ParameterKind.NodeVerticalAlign)
            {
                string value = item.Value;
                if (value == "")
                    info.NodeVerticalAlign = "";
                else if (value == "")
                    info.NodeVerticalAlign = "";
                else if (value == "")
                    info.NodeVerticalAlign = "";
            }
            // The overall alignment values are handled like the node alignment and are also not
            // read by LayoutLinear.
            if (item.Parameter == ParameterKind.HorizontalAlign)
            {
                string value = item.Value;
                if (value == "")
                    info.HorizontalAlign = "";
                else if (value == "")
                    info.HorizontalAlign = "";
                else if (value == "")
                    info.HorizontalAlign = "";
            }
            if (item.Parameter == ParameterKind.VerticalAlign)
            {
                string value = item.Value;
                if (value == "")
                    info.VerticalAlign = "";
                else if (value == "")
                    info.VerticalAlign = "";
                else if (value == "")
                    info.VerticalAlign = "";
            }
        }
        // Set after the loop, so Enabled is true even when the format list is empty or no item
        // matched.
        info.Enabled = true;
    }

    /// <summary>
    /// Places the children end to end along one axis in three passes. The first pass stacks them
    /// from a zero origin, the second stretches the main axis to the element's bounds and adds the
    /// bounds offset, and the third recurses. FitChildren then rescales the direct children
    /// uniformly into the bounds.
    /// </summary>
    private void LayoutLinear(NodeContext context, AnimationBehaviorElement element)
    {
        ReadLinearParameters(context, element);
        EntryList2 entries = new EntryList2();
        // The group belongs to the element whose RawValue equals this element's node id. When
        // FindGroup returns null, entries stays an empty list and no constraint is applied.
        AnimationBehaviorElement node = context.FindElement(element.FillSettings.NodeId, EffectCategory2.All, context.effectList);
        ShapeGroup3 group = context.FindGroup(node);
        if (group != null)
        {
            entries = group.entries;
        }
        foreach (AnimationEntry entry in entries)
        {
            // Constraints can write into the TextEffectInfo created by ReadLinearParameters, so
            // they must run after it. They can also change child sizes before the stacking below
            // reads them.
            ApplyConstraint(entry, element, context);
        }

        ArrayList children = GetChildren(context, element, false, null);
        TextEffectInfo info = (TextEffectInfo)element.SizeSettings;
        // The cursor starts at zero, so the first pass produces positions relative to the first
        // child. The bounds offset is added only in the second pass.
        float x = 0f;
        float y = 0f;
        for (int i = 0; i < children.Count; i++)
        {
            Shape child = FindShape(context, (AnimationBehaviorElement)children[i]);
            Console.Write("" + i + "");
            float left = x;
            float top = y;
            string direction = info.LinearDirection;
            // In the two branches that advance the cursor, the child is placed at the cursor and
            // the cursor then moves past it. In the two that retreat, the cursor moves back first
            // and the child is placed there, so it sits just before the previous child. Example
            // for an advancing vertical direction with heights 20 and 30: tops are 0 and 20, and y
            // ends at 50.
            if (direction == "")
            {
                Console.Write("");
                y += child.Height;
            }
            else if (direction == "")
            {
                Console.Write("");
                y -= child.Height;
                top = y;
            }
            else if (direction == "")
            {
                Console.Write("");
                x -= child.Width;
                left = x;
            }
            else
            {
                Console.Write("");
                x += child.Width;
            }
            // Only the main-axis coordinate changes between children. The other coordinate stays
            // at 0 for every child.
            child.Left = left;
            child.Top = top;
        }

        // Stretches only the main axis. Cross-axis sizes and positions from the first pass are
        // left as they are.
        for (int i = 0; i < children.Count; i++)
        {
            Console.Write("" + i + "");
            Shape child = FindShape(context, (AnimationBehaviorElement)children[i]);
            string direction = info.LinearDirection;
            float scale;
            if (direction == "")
            {
                // ReadBounds stores the bounds height in Top and the bounds top in Height. The
                // scale therefore maps the stacked length y onto the bounds height. Example: a
                // bounds height of 100 and y of 50 give a scale of 2, so heights 20 and 30 become
                // 40 and 60, and tops become 0 and 40 plus the bounds top.
                scale = element.SizeSettings.Top / y;
                child.Height = scale * child.Height;
                child.Top = scale * child.Top + element.SizeSettings.Height;
            }
            else if (direction == "")
            {
                // This is the horizontal counterpart: Left holds the bounds width and Width holds
                // the bounds left, so the stacked width x is stretched to the bounds width.
                scale = element.SizeSettings.Left / x;
                child.Width = scale * child.Width;
                child.Left = scale * child.Left + element.SizeSettings.Width;
            }
            else if (direction == "")
            {
                scale = element.SizeSettings.Top / y;
                child.Height = scale * child.Height;
                child.Top = scale * child.Top + element.SizeSettings.Height;
            }
            else
            {
                scale = element.SizeSettings.Left / x;
                child.Width = scale * child.Width;
                child.Left = scale * child.Left + element.SizeSettings.Width;
            }
        }

        // Parent is assigned before the recursive call, so the child's own layout runs with its
        // parent already set.
        for (int i = 0; i < children.Count; i++)
        {
            AnimationBehaviorElement child = (AnimationBehaviorElement)children[i];
            child.Parent = element;
            Write(context, child, false);
        }
        // Runs after the recursion. It moves and scales only the direct children, so shapes placed
        // by the recursive calls for grandchildren keep the positions they got before this fit.
        FitChildren(context, element);
    }

    /// <summary>
    /// Creates an ArrowEffectInfo, fills its bounds, then copies the cycle parameters. Start and
    /// span angles go through Convert.ToInt16, which throws for text that is not a whole number or
    /// lies outside -32768 to 32767. The other parameters are stored as raw strings.
    /// </summary>
    private void ReadCycleParameters(NodeContext context, AnimationBehaviorElement element)
    {
        EffectList2 parameters = element.FormatSettings;
        element.SizeSettings = new ArrowEffectInfo();
        ReadBounds(context, element);
        ArrowEffectInfo info = (ArrowEffectInfo)element.SizeSettings;
        foreach (EffectItem2 item in parameters)
        {
            if (item.Parameter == ParameterKind.RotationPath)
                info.RotationPath = item.Value;
            if (item.Parameter == ParameterKind.StartAngle)
                info.StartAngle = Convert.ToInt16(item.Value);
            if (item.Parameter == ParameterKind.SpanAngle)
                info.SpanAngle = Convert.ToInt16(item.Value);
            if (item.Parameter == ParameterKind.StartElement)
                info.StartElement = item.Value;
            if (item.Parameter == ParameterKind.CenterShapeMapping)
                info.CenterShapeMapping = item.Value;
            if (item.Parameter == ParameterKind.VerticalAlign)
                info.VerticalAlign = item.Value;
            if (item.Parameter == ParameterKind.HorizontalAlign)
                info.HorizontalAlign = item.Value;
        }
    }

    /// <summary>
    /// Arranges the children on a circle. Even-indexed children are nodes and odd-indexed ones are
    /// arrows between consecutive nodes. Every node is a 100 by 100 square. When the center mapping
    /// matches, the first node sits in the middle and the rest go on the ring. FitChildren then
    /// scales the result into the bounds before the recursion.
    /// </summary>
    private void LayoutCycle(NodeContext context, AnimationBehaviorElement element)
    {
        ReadCycleParameters(context, element);
        EntryList2 entries = new EntryList2();
        AnimationBehaviorElement node = context.FindElement(element.FillSettings.NodeId, EffectCategory2.All, context.effectList);
        ShapeGroup3 group = context.FindGroup(node);
        if (group != null)
        {
            entries = group.entries;
        }
        foreach (AnimationEntry entry in entries)
        {
            ApplyConstraint(entry, element, context);
        }

        ArrayList children = GetChildren(context, element, false, null);
        ArrowEffectInfo info = (ArrowEffectInfo)element.SizeSettings;
        bool hasCenter = info.CenterShapeMapping == "";
        // Rounds up so a list that ends with a node counts it. For example, 5 children give 3
        // nodes and 2 arrows, and 4 children also give 2 nodes.
        int nodeCount = (children.Count + 1) / 2;
        float stepAngle;
        // With a center node, the ring holds one node fewer. Example: a span of 360 with 3 nodes
        // gives a step of 180 with a center node and 120 without one.
        if (hasCenter)
            stepAngle = (float)info.SpanAngle / (float)(nodeCount - 1);
        else
            stepAngle = (float)info.SpanAngle / (float)nodeCount;

        // The fixed radius makes every node 100 units wide before fitting.
        float radius = 50f;
        // stepAngle times pi over 360 is half the step in radians, so this ring radius makes the
        // chord between neighbouring centers 3 times the node radius. Example: a step of 120 gives
        // 75 / sin 60, about 86.6, and a chord of 2 times 86.6 times 0.866, which is 150. That
        // leaves a 50-unit gap between 100-unit nodes.
        float distance = (float)(radius * 1.5 / Math.Sin(stepAngle * Math.PI / 360d));
        // Info.Width and info.Height hold the bounds left and top, as ReadBounds stores them.
        // Adding the ring radius and the node radius puts the leftmost and topmost possible node
        // edges on the bounds edge.
        float centerX = info.Width + distance + radius;
        float centerY = info.Height + distance + radius;

        // Starting at -1 sends the first node to the center branch below. The increment at the end
        // of the loop then brings the first ring node to index 0.
        int index = hasCenter ? -1 : 0;
        float previousRadius = 0f;
        PointF previous = new PointF();
        PointF current = new PointF();
        AutoShapeEntry arrow = null;
        for (int i = 0; i < children.Count; i++)
        {
            Shape child = FindShape(context, (AnimationBehaviorElement)children[i]);
            Console.Write("" + i + "");
            AutoShapeEntry autoShape = child as AutoShapeEntry;
            if (autoShape != null)
            {
                Console.Write("" + autoShape.ShapeType + "");
            }
            // Arrows are also set to 100 by 100 here. An arrow gets its real size only when the
            // node after it is placed.
            child.Width = radius * 2f;
            child.Height = radius * 2f;
            // Odd children are held back as the pending arrow, because an arrow can be sized and
            // aimed only once the node after it is known.
            if (i % 2 != 0)
            {
                arrow = (AutoShapeEntry)child;
                continue;
            }

            float left;
            float top;
            if (index >= 0)
            {
                // Converts degrees to radians. Sine drives x and cosine drives y, and the y offset
                // is subtracted from the center. As a result, angle 0 is straight above the center
                // and angles grow clockwise on screen.
                double angle = Math.PI * (index * stepAngle + info.StartAngle) / 180d;
                PointF offset = new PointF((float)(distance * Math.Sin(angle)), (float)(distance * Math.Cos(angle)));
                left = centerX + offset.X - radius;
                top = centerY - offset.Y - radius;
                current = new PointF(left + radius, top + radius);
                // Arrow stays set after its first use. Each later ring node recomputes the most
                // recently seen arrow from the previous ring center to this one.
                if (arrow != null)
                {
                    float dx = current.X - previous.X;
                    float dy = current.Y - previous.Y;
                    float squared = dx * dx + dy * dy;
                    float length = (float)Math.Sqrt((double)squared);
                    Console.Write("" + length + "");
                    // With at most two nodes, the arrow runs along a line tangent to both circles,
                    // offset from the line between the centers. With more nodes, it sits in the
                    // gap on the line between the centers.
                    if (nodeCount <= 2)
                    {
                        PointF start;
                        PointF end;
                        // The radii differ only when previousRadius is still 0, that is, before
                        // any ring node has been recorded. In that case the smaller circle is
                        // treated as the near one.
                        if (previousRadius != radius)
                        {
                            double nearRadius = previousRadius;
                            double farRadius = radius;
                            PointF nearCenter = new PointF(previous.X, previous.Y);
                            PointF farCenter = new PointF(current.X, current.Y);
                            if (previousRadius > radius)
                            {
                                nearRadius = radius;
                                farRadius = previousRadius;
                                nearCenter = new PointF(current.X, current.Y);
                                farCenter = new PointF(previous.X, previous.Y);
                            }
                            // Delta is the difference in radius. The foot lies on the center line
                            // at a fraction (length - delta squared / length) / length from the
                            // near center. Normal is derived from the foot, and start and end are
                            // the two centers pushed along it by their own radius over delta. When
                            // nearRadius is 0, start is the near center itself.
                            double delta = farRadius - nearRadius;
                            double projection = delta * delta / length;
                            double remaining = length - projection;
                            double height = Math.Sqrt(delta * delta - projection * projection);
                            PointF foot = new PointF(
                                (float)(nearCenter.X + (farCenter.X - nearCenter.X) * remaining / length),
                                (float)(nearCenter.Y + (farCenter.Y - nearCenter.Y) * remaining / length));
                            PointF normal = new PointF(
                                (float)(foot.X - farCenter.X - (foot.Y - farCenter.Y) * height / projection),
                                (float)(foot.Y - farCenter.Y + (foot.X - farCenter.X) * height / projection));
                            start = new PointF((float)(nearCenter.X + normal.X * nearRadius / delta), (float)(nearCenter.Y + normal.Y * nearRadius / delta));
                            end = new PointF((float)(farCenter.X + normal.X * farRadius / delta), (float)(farCenter.Y + normal.Y * farRadius / delta));
                        }
                        else
                        {
                            // For equal radii, the center line turned by 90 degrees and scaled to
                            // the radius gives a shift onto a common tangent. Example: centers
                            // (0,0) and (150,0) give a shift of (0,50), a start of (0,-50) and an
                            // end of (150,-50).
                            PointF shift = new PointF(-dy * radius / length, dx * radius / length);
                            start = new PointF(previous.X - shift.X, previous.Y - shift.Y);
                            end = new PointF(current.X - shift.X, current.Y - shift.Y);
                        }

                        // Only an arrow whose type is still None becomes a right arrow. A type
                        // that was already set is kept.
                        if (arrow.ShapeType == ShapeType.None)
                        {
                            arrow.ShapeType = ShapeType.RightArrow;
                        }
                        dx = end.X - start.X;
                        dy = end.Y - start.Y;
                        length = (float)Math.Sqrt((double)(dx * dx + dy * dy));
                        // The arrow is 2/5 of the tangent segment long and 40 high, centered on
                        // the segment's midpoint and rotated to its angle. Example from above: a
                        // length of 150 gives a width of 60, a left of 45, a top of -70 and a
                        // rotation of 0.
                        arrow.Width = length * 2f / 5f;
                        arrow.Height = 40f;
                        arrow.Left = start.X - arrow.Width / 2f + dx / 2f;
                        arrow.Top = start.Y - arrow.Height / 2f + dy / 2f;
                        arrow.Rotation = (float)(180d * Math.Atan2((double)dy, (double)dx) / Math.PI);
                        arrow.Line.Width = 2d;
                    }
                    else
                    {
                        // Gap is the empty distance between the two circle edges, and middle is
                        // the distance from the previous center to the middle of that gap.
                        // Example: a center distance of 150 with radii of 50 gives a gap of 50, an
                        // arrow 37.5 wide and a midpoint 75 along the line.
                        float gap = length - radius - previousRadius;
                        float middle = previousRadius + gap / 2f;
                        arrow.Width = gap * 3f / 4f;
                        arrow.Height = 40f;
                        arrow.Left = -arrow.Width / 2f + previous.X + dx * middle / length;
                        arrow.Top = -arrow.Height / 2f + previous.Y + dy * middle / length;
                        if (arrow.ShapeType == ShapeType.None)
                        {
                            arrow.ShapeType = ShapeType.RightArrow;
                        }
                        // Atan2 gives the direction from the previous center to the current one in
                        // radians, and the result is converted to degrees for Rotation.
                        arrow.Rotation = (float)(180d * Math.Atan2((double)dy, (double)dx) / Math.PI);
                    }
                }
                // Previous is updated only for ring nodes. The center node never becomes the start
                // point of an arrow.
                previous = new PointF(current.X, current.Y);
                previousRadius = radius;
            }
            else
            {
                // The center node's top-left corner is offset by the radius so that its middle
                // falls on the ring center.
                left = centerX - radius;
                top = centerY - radius;
            }
            child.Left = left;
            child.Top = top;
            index++;
        }

        // Here the fit runs before the recursion, unlike in LayoutLinear. Children whose outline
        // kind is Node therefore pass their fitted bounds to their own layout.
        FitChildren(context, element);
        for (int i = 0; i < children.Count; i++)
        {
            AnimationBehaviorElement child = (AnimationBehaviorElement)children[i];
            child.Parent = element;
            Write(context, child, false);
        }
    }

    /// <summary>
    /// Stores the snake parameters in SeriesOptions fields whose names do not match the parameters.
    /// Name holds the breakpoint, Kind the fixed breakpoint value, Title the offset, Subtitle the
    /// continue direction, Caption the grow direction and Prefix the flow direction. LayoutSnake
    /// reads them through those fields. Convert.ToInt32 throws for text that is not a whole number.
    /// </summary>
    private void ReadSnakeParameters(NodeContext context, AnimationBehaviorElement element)
    {
        element.SizeSettings = new SeriesOptions();
        ReadBounds(context, element);
        SeriesOptions options = (SeriesOptions)element.SizeSettings;
        EffectList2 parameters = element.FormatSettings;
        foreach (EffectItem2 item in parameters)
        {
            if (item.Parameter == ParameterKind.Breakpoint)
                options.Name = item.Value;
            if (item.Parameter == ParameterKind.BreakpointFixedValue)
                options.Kind = Convert.ToInt32(item.Value);
            if (item.Parameter == ParameterKind.Offset)
                options.Title = item.Value;
            if (item.Parameter == ParameterKind.ContinueDirection)
                options.Subtitle = item.Value;
            if (item.Parameter == ParameterKind.GrowDirection)
                options.Caption = item.Value;
            if (item.Parameter == ParameterKind.FlowDirection)
                options.Prefix = item.Value;
            if (item.Parameter == ParameterKind.NodeHorizontalAlign)
                options.Suffix = item.Value;
            if (item.Parameter == ParameterKind.NodeVerticalAlign)
                options.Format = item.Value;
        }
    }

    /// <summary>
    /// Lays the children out as a grid that is filled line by line. Even children are nodes and odd
    /// children are connectors between consecutive nodes. First it picks how many nodes fit across
    /// and down, then it walks the nodes with a 10 percent gap. At each line end it either turns
    /// back or returns to the start edge. It then fits, recurses and traces the final positions.
    /// </summary>
    private void LayoutSnake(NodeContext context, AnimationBehaviorElement element)
    {
        ReadSnakeParameters(context, element);
        EntryList2 entries = new EntryList2();
        AnimationBehaviorElement node = context.FindElement(element.FillSettings.NodeId, EffectCategory2.All, context.effectList);
        ShapeGroup3 group = context.FindGroup(node);
        if (group != null)
        {
            entries = group.entries;
        }
        foreach (AnimationEntry entry in entries)
        {
            ApplyConstraint(entry, element, context);
        }

        ArrayList children = GetChildren(context, element, false, null);
        SeriesOptions options = (SeriesOptions)element.SizeSettings;
        int verticalCount = 0;
        int horizontalCount = 0;
        // Counts the nodes on the assumption that the children alternate node and connector. For
        // example, 5 or 4 children both give 3 nodes.
        int nodeCount = 1 + children.Count / 2;

        string breakpoint = options.Name;
        // A breakpoint equal to this literal stops the layout with AppException before any child
        // is moved.
        if (breakpoint == "")
        {
            throw new AppException("");
        }
        if (breakpoint == "")
        {
            // Grows the grid one side at a time, horizontal first, until it has more cells than
            // nodes. Example for 5 nodes: the pairs go 1x0, 1x1, 2x1, 2x2 and then 3x2, whose
            // product of 6 ends the loop with 3 across and 2 down.
            do
            {
                if (horizontalCount <= verticalCount)
                    horizontalCount++;
                else
                    verticalCount++;
            }
            while (horizontalCount * verticalCount <= nodeCount);
        }
        else if (nodeCount <= 1)
        {
            verticalCount = 1;
            horizontalCount = 1;
        }
        else
        {
            // The area is the bounds width and height. The first child gives the node size and the
            // second gives the spacing, and only the spacing width is used, for both directions.
            // The nodeCount check above guarantees at least two children.
            SizeF area = new SizeF(options.Left, options.Top);
            Shape sample = FindShape(context, (AnimationBehaviorElement)children[0]);
            SizeF nodeSize = new SizeF(sample.Width, sample.Height);
            sample = FindShape(context, (AnimationBehaviorElement)children[1]);
            SizeF spaceSize = new SizeF(sample.Width, sample.Height);
            int count = nodeCount;
            float bestScale = 0f;
            int lines;
            // Tries every line length from nodeCount downward. For each, it counts the lines
            // needed and compares a column layout with a row layout, keeping the largest GetScale.
            // Example: 4 nodes of 100x50, spacing 20, area 400x300. A length of 4 gives one column
            // at a scale of about 1.15. A length of 3 needs 2 columns, 220 by 190, at about 1.58,
            // which wins. The loop stops once lines is no longer below the next length.
            do
            {
                lines = 1;
                int position = 0;
                int remaining = nodeCount;
                SizeF verticalSize = new SizeF(nodeSize.Width, count * nodeSize.Height + (count - 1) * spaceSize.Width);
                SizeF horizontalSize = new SizeF(count * nodeSize.Width + (count - 1) * spaceSize.Width, nodeSize.Height);
                while (remaining > 0)
                {
                    position++;
                    if (position > count)
                    {
                        lines++;
                        position = 1;
                        verticalSize.Width = verticalSize.Width + spaceSize.Width + nodeSize.Width;
                        horizontalSize.Height = horizontalSize.Height + spaceSize.Width + nodeSize.Height;
                    }
                    remaining--;
                }
                float scale = GetScale(area, verticalSize);
                if (scale > bestScale)
                {
                    bestScale = scale;
                    horizontalCount = lines;
                    verticalCount = count;
                }
                scale = GetScale(area, horizontalSize);
                if (scale > bestScale)
                {
                    bestScale = scale;
                    horizontalCount = count;
                    verticalCount = lines;
                }
                count--;
            }
            while (lines < count);
        }

        bool forward;
        bool downward;
        float startX;
        float startY;
        string growDirection = options.Caption;
        // Each branch picks a start corner of the bounds. Options.Width and options.Height hold
        // the bounds left and top, and Left and Top hold its width and height. Not going forward
        // starts at the right edge and not going downward starts at the bottom edge. Any value
        // outside the compared literals starts at the top left and moves right and down.
        if (growDirection == "")
        {
            forward = false;
            downward = true;
            startX = options.Width + options.Left;
            startY = options.Height;
        }
        else if (growDirection == "")
        {
            forward = true;
            downward = false;
            startX = options.Width;
            startY = options.Height + options.Top;
        }
        else if (growDirection == "")
        {
            forward = false;
            downward = false;
            startX = options.Width + options.Left;
            startY = options.Height + options.Top;
        }
        else
        {
            forward = true;
            downward = true;
            startX = options.Width;
            startY = options.Height;
        }

        AutoShapeEntry connector = null;
        int verticalIndex = 0;
        int horizontalIndex = 0;
        float x = startX;
        float y = startY;
        RectangleF currentBounds = new RectangleF();
        RectangleF previousBounds = new RectangleF();
        bool wrapped = false;
        for (int i = 0; i < children.Count; i++)
        {
            Console.Write("" + i + "");
            Shape child = FindShape(context, (AnimationBehaviorElement)children[i]);
            AutoShapeEntry autoShape = child as AutoShapeEntry;
            if (autoShape != null)
            {
                Console.Write("" + autoShape.ShapeType + "");
            }
            // Connectors are held until the next node is placed, because they span the space
            // between two node rectangles.
            if (i % 2 != 0)
            {
                connector = (AutoShapeEntry)child;
                continue;
            }

            // The flow direction selects column filling, which moves y, or row filling, which
            // moves x. After the first node in a line, a gap of one tenth of the node size is
            // inserted.
            if (options.Prefix == "")
            {
                if (verticalIndex > 0)
                {
                    y += (downward ? 1 : -1) * child.Height * 0.1f;
                }
                Console.Write("" + verticalIndex);
                child.Left = x;
                // Going down, the node is placed at the cursor before it advances. Going up, the
                // cursor retreats first, so the node ends above the previous one.
                if (downward)
                {
                    child.Top = y;
                    y += child.Height;
                }
                else
                {
                    y -= child.Height;
                    child.Top = y;
                }
                verticalIndex++;
            }
            else
            {
                if (horizontalIndex > 0)
                {
                    x += (forward ? 1 : -1) * child.Width * 0.1f;
                }
                Console.Write("" + horizontalIndex);
                child.Top = y;
                if (forward)
                {
                    child.Left = x;
                    x += child.Width;
                }
                else
                {
                    x -= child.Width;
                    child.Left = x;
                }
                horizontalIndex++;
            }

            // For the first node, previousBounds is an empty rectangle. This is not used because
            // no connector exists yet at that point.
            previousBounds = currentBounds;
            currentBounds = new RectangleF(child.Left, child.Top, child.Width, child.Height);
            if (connector != null)
            {
                float dx = currentBounds.X - previousBounds.X;
                float dy = currentBounds.Y - previousBounds.Y;
                // The connector spans a line break. Its main extent runs between the facing edges
                // of the two nodes on the cross axis. On the other axis it is either a band half
                // the node thick, inset by a quarter, or a band stretched across the whole offset,
                // depending on the continue direction.
                if (wrapped)
                {
                    wrapped = false;
                    if (options.Prefix == "")
                    {
                        if (dx > 0f)
                        {
                            connector.Left = previousBounds.X + previousBounds.Width;
                            connector.Width = currentBounds.X - connector.Left;
                        }
                        else
                        {
                            connector.Left = currentBounds.X + currentBounds.Width;
                            connector.Width = previousBounds.X - connector.Left;
                        }
                        if (options.Subtitle == "")
                        {
                            connector.Height = previousBounds.Height * 0.5f;
                            connector.Top = previousBounds.Y + previousBounds.Height * 0.25f;
                        }
                        else if (dy > 0f)
                        {
                            connector.Top = previousBounds.Y + previousBounds.Height * 0.25f;
                            connector.Height = dy + previousBounds.Height * 0.5f;
                        }
                        else
                        {
                            connector.Top = currentBounds.Y + currentBounds.Height * 0.25f;
                            connector.Height = -dy + currentBounds.Height * 0.5f;
                        }
                    }
                    else
                    {
                        if (dy > 0f)
                        {
                            connector.Top = previousBounds.Y + previousBounds.Height;
                            connector.Height = currentBounds.Y - connector.Top;
                        }
                        else
                        {
                            connector.Top = currentBounds.Y + currentBounds.Height;
                            connector.Height = previousBounds.Y - connector.Top;
                        }
                        if (options.Subtitle == "")
                        {
                            connector.Width = previousBounds.Width * 0.5f;
                            connector.Left = previousBounds.X + previousBounds.Width * 0.25f;
                        }
                        else if (dx > 0f)
                        {
                            connector.Left = previousBounds.X + previousBounds.Width * 0.25f;
                            connector.Width = dx + previousBounds.Width * 0.5f;
                        }
                        else
                        {
                            connector.Left = currentBounds.X + currentBounds.Width * 0.25f;
                            connector.Width = -dx + currentBounds.Width * 0.5f;
                        }
                    }
                }
                else
                {
                    // Inside one line, a horizontal step makes the connector bridge the horizontal
                    // gap and a vertical step makes it bridge the vertical gap. In both cases it
                    // is half the node thick and inset by a quarter. If both offsets are non-zero,
                    // the vertical settings run last and override the width and left.
                    if (dx != 0f)
                    {
                        connector.Height = previousBounds.Height * 0.5f;
                        connector.Top = previousBounds.Y + previousBounds.Height * 0.25f;
                        if (dx > 0f)
                        {
                            connector.Left = previousBounds.X + previousBounds.Width;
                            connector.Width = currentBounds.X - connector.Left;
                        }
                        else
                        {
                            connector.Left = currentBounds.X + currentBounds.Width;
                            connector.Width = previousBounds.X - connector.Left;
                        }
                    }
                    if (dy != 0f)
                    {
                        connector.Width = previousBounds.Width * 0.5f;
                        connector.Left = previousBounds.X + previousBounds.Width * 0.25f;
                        if (dy > 0f)
                        {
                            connector.Top = previousBounds.Y + previousBounds.Height;
                            connector.Height = currentBounds.Y - connector.Top;
                        }
                        else
                        {
                            connector.Top = currentBounds.Y + currentBounds.Height;
                            connector.Height = previousBounds.Y - connector.Top;
                        }
                    }
                }
            }

            // A line is full. The cursor moves across by the node size plus a fixed 48-unit gap,
            // adding the width before the gap when moving forward and subtracting it after the gap
            // otherwise. The continue direction then either reverses the vertical direction to
            // make a snake or puts y back at the start edge.
            if (verticalIndex >= verticalCount)
            {
                verticalIndex = 0;
                wrapped = true;
                if (forward)
                {
                    x += child.Width;
                }
                x += (forward ? 1 : -1) * 48;
                if (options.Subtitle == "")
                    downward = !downward;
                else
                    y = startY;
                if (!forward)
                {
                    x -= child.Width;
                }
            }
            // This is the row-filling counterpart. It steps down or up by the node height plus 48,
            // then either reverses the horizontal direction or puts x back at the start edge.
            if (horizontalIndex >= horizontalCount)
            {
                horizontalIndex = 0;
                wrapped = true;
                if (downward)
                {
                    y += child.Height;
                }
                y += (downward ? 1 : -1) * 48;
                if (options.Subtitle == "")
                    forward = !forward;
                else
                    x = startX;
                if (!downward)
                {
                    y -= child.Height;
                }
            }
        }

        // The fit runs before the recursion, so children with outline kind Node pass their fitted
        // bounds to their own layout. The final loop only traces positions.
        FitChildren(context, element);
        for (int i = 0; i < children.Count; i++)
        {
            AnimationBehaviorElement child = (AnimationBehaviorElement)children[i];
            child.Parent = element;
            Write(context, child, false);
        }
        for (int i = 0; i < children.Count; i++)
        {
            Console.Write("" + i);
            Shape child = FindShape(context, (AnimationBehaviorElement)children[i]);
            Console.Write("" + child.Left + "" + child.Top);
        }
    }

    /// <summary>
    /// Creates a ChartTheme and copies the connector parameters into fields whose names do not
    /// match. The begin and end point lists are split on commas. Convert.ToBoolean accepts only
    /// true or false in any letter case and throws FormatException for other text.
    /// </summary>
    private void ReadConnectorParameters(NodeContext context, AnimationBehaviorElement element)
    {
        element.SizeSettings = new ChartTheme();
        ReadBounds(context, element);
        ChartTheme theme = (ChartTheme)element.SizeSettings;
        EffectList2 parameters = element.FormatSettings;
        foreach (EffectItem2 item in parameters)
        {
            if (item.Parameter == ParameterKind.SourceNode)
                theme.Title = item.Value;
            if (item.Parameter == ParameterKind.DestinationNode)
                theme.Subtitle = item.Value;
            if (item.Parameter == ParameterKind.BeginPoints)
                theme.Labels = item.Value.Split(',');
            if (item.Parameter == ParameterKind.EndPoints)
                theme.Values = item.Value.Split(',');
            if (item.Parameter == ParameterKind.BendPoint)
                theme.HeaderText = item.Value;
            if (item.Parameter == ParameterKind.ConnectionRouting)
                theme.FooterText = item.Value;
            if (item.Parameter == ParameterKind.BeginStyle)
                theme.Prefix = item.Value;
            if (item.Parameter == ParameterKind.EndStyle)
                theme.Suffix = item.Value;
            if (item.Parameter == ParameterKind.Dimension)
                theme.Format = item.Value;
            if (item.Parameter == ParameterKind.AlignText)
                theme.ShowLegend = Convert.ToBoolean(item.Value);
            if (item.Parameter == ParameterKind.HorizontalAlign)
                theme.XAxisTitle = item.Value;
            if (item.Parameter == ParameterKind.VerticalAlign)
                theme.YAxisTitle = item.Value;
        }
    }

    /// <summary>
    /// Connector elements skip the constraint entries, and the group lookup result is discarded. A
    /// connector without children only gets a type for its own drawing. A connector with children
    /// gives each child the full bounds of the element's shape and then recurses.
    /// </summary>
    private void LayoutConnector(NodeContext context, AnimationBehaviorElement element)
    {
        ReadConnectorParameters(context, element);
        AnimationBehaviorElement node = context.FindElement(element.FillSettings.NodeId, EffectCategory2.All, context.effectList);
        context.FindGroup(node);

        ArrayList children = GetChildren(context, element, false, null);
        Shape shape = FindShape(context, element);
        if (children.Count <= 0)
        {
            ShapeDrawing drawing = (ShapeDrawing)FindShape(context, element);
            // A drawing whose type is still None becomes a rectangle. A type that was already set
            // is kept.
            if (drawing.ShapeType == ShapeType.None)
            {
                drawing.ShapeType = ShapeType.Rectangle;
            }
            if (shape != null)
            {
                drawing.Left = shape.Left;
                drawing.Top = shape.Top;
                drawing.Width = shape.Width;
                drawing.Height = shape.Height;
            }
            // Returns before any recursion, because there are no children to lay out.
            return;
        }

        for (int i = 0; i < children.Count; i++)
        {
            Console.Write("" + i + "");
            Shape child = FindShape(context, (AnimationBehaviorElement)children[i]);
            AutoShapeEntry autoShape = child as AutoShapeEntry;
            if (autoShape != null)
            {
                Console.Write("" + autoShape.ShapeType + "");
            }
            // Shape is always non-null after a normal FindShape return, so every child takes the
            // element shape's exact position and size.
            if (shape != null)
            {
                child.Left = shape.Left;
                child.Top = shape.Top;
                child.Width = shape.Width;
                child.Height = shape.Height;
            }
        }
        for (int i = 0; i < children.Count; i++)
        {
            AnimationBehaviorElement child = (AnimationBehaviorElement)children[i];
            child.Parent = element;
            Write(context, child, false);
        }
    }

    /// <summary>
    /// Unlike the other Read methods, this one does not replace SizeSettings, so the bounds go into
    /// the settings object the element already holds.
    /// </summary>
    private void ReadTextParameters(NodeContext context, AnimationBehaviorElement element)
    {
        ReadBounds(context, element);
    }

    /// <summary>
    /// Text elements leave their children where they are. Only tracing and recursion run, and no
    /// constraint is applied.
    /// </summary>
    private void LayoutText(NodeContext context, AnimationBehaviorElement element)
    {
        ReadTextParameters(context, element);
        AnimationBehaviorElement node = context.FindElement(element.FillSettings.NodeId, EffectCategory2.All, context.effectList);
        context.FindGroup(node);

        ArrayList children = GetChildren(context, element, false, null);
        for (int i = 0; i < children.Count; i++)
        {
            Console.Write("" + i + "");
            Shape child = FindShape(context, (AnimationBehaviorElement)children[i]);
            AutoShapeEntry autoShape = child as AutoShapeEntry;
            if (autoShape != null)
            {
                Console.Write("" + autoShape.ShapeType + "");
            }
        }
        for (int i = 0; i < children.Count; i++)
        {
            AnimationBehaviorElement child = (AnimationBehaviorElement)children[i];
            child.Parent = element;
            Write(context, child, false);
        }
    }

    /// <summary>
    /// Like ReadTextParameters, this reuses the element's existing settings object as the target of
    /// ReadBounds.
    /// </summary>
    private void ReadSpaceParameters(NodeContext context, AnimationBehaviorElement element)
    {
        ReadBounds(context, element);
    }

    /// <summary>
    /// Space elements also leave their children unmoved, tracing them and recursing only.
    /// </summary>
    private void LayoutSpace(NodeContext context, AnimationBehaviorElement element)
    {
        ReadSpaceParameters(context, element);
        AnimationBehaviorElement node = context.FindElement(element.FillSettings.NodeId, EffectCategory2.All, context.effectList);
        context.FindGroup(node);

        ArrayList children = GetChildren(context, element, false, null);
        for (int i = 0; i < children.Count; i++)
        {
            Console.Write("" + i + "");
            Shape child = FindShape(context, (AnimationBehaviorElement)children[i]);
            AutoShapeEntry autoShape = child as AutoShapeEntry;
            if (autoShape != null)
            {
                Console.Write("" + autoShape.ShapeType + "");
            }
        }
        for (int i = 0; i < children.Count; i++)
        {
            AnimationBehaviorElement child = (AnimationBehaviorElement)children[i];
            child.Parent = element;
            Write(context, child, false);
        }
    }

    /// <summary>
    /// Only the linear-direction parameter is read, and it is stored in Caption. LayoutPyramid uses
    /// it to choose between its two stacking orders.
    /// </summary>
    private void ReadPyramidParameters(NodeContext context, AnimationBehaviorElement element)
    {
        element.SizeSettings = new ColorScheme3();
        ReadBounds(context, element);
        ColorScheme3 scheme = (ColorScheme3)element.SizeSettings;
        EffectList2 parameters = element.FormatSettings;
        foreach (EffectItem2 item in parameters)
        {
            if (item.Parameter == ParameterKind.LinearDirection)
                scheme.Caption = item.Value;
        }
    }

    /// <summary>
    /// Cuts the bounds into one horizontal band per child. Each band is centered, and its width
    /// changes by two steps from one band to the next.
    /// </summary>
    private void LayoutPyramid(NodeContext context, AnimationBehaviorElement element)
    {
        ReadPyramidParameters(context, element);
        EntryList2 entries = new EntryList2();
        AnimationBehaviorElement node = context.FindElement(element.FillSettings.NodeId, EffectCategory2.All, context.effectList);
        ShapeGroup3 group = context.FindGroup(node);
        if (group != null)
        {
            entries = group.entries;
        }
        foreach (AnimationEntry entry in entries)
        {
            ApplyConstraint(entry, element, context);
        }

        ArrayList children = GetChildren(context, element, false, null);
        ColorScheme3 scheme = (ColorScheme3)element.SizeSettings;
        float width = scheme.Left;
        float height = scheme.Top;
        // Example: 4 children in bounds of 400 by 200 give a step of 50 and bands 50 high. With no
        // children these divisions are never used, because the loop below does not run.
        float step = width / (2 * children.Count);
        float levelHeight = height / children.Count;
        for (int i = 0; i < children.Count; i++)
        {
            Console.Write("" + i + "");
            Shape child = FindShape(context, (AnimationBehaviorElement)children[i]);
            AutoShapeEntry autoShape = child as AutoShapeEntry;
            if (autoShape != null)
            {
                Console.Write("" + autoShape.ShapeType + "");
            }
            if (scheme.Caption == "")
            {
                // Band i is (i + 1) times two steps wide, centered on the bounds' middle, so
                // widths grow downward. In the example, band 0 is 100 wide at 150 from the left
                // and band 3 is 400 wide at 0.
                child.Left = scheme.Width + width / 2f - (i + 1) * step;
                child.Width = (i + 1) * step * 2f;
                child.Top = scheme.Height + i * levelHeight;
                child.Height = levelHeight;
            }
            else
            {
                // The other order widens the bands in reverse, starting from the full width. Top
                // is set one band lower, and the height is negative.
                child.Left = scheme.Width + width / 2f - (children.Count - i) * step;
                child.Width = (children.Count - i) * step * 2f;
                child.Top = scheme.Height + (i + 1) * levelHeight;
                child.Height = -levelHeight;
            }
        }
        for (int i = 0; i < children.Count; i++)
        {
            AnimationBehaviorElement child = (AnimationBehaviorElement)children[i];
            child.Parent = element;
            Write(context, child, false);
        }
    }

    private void ReadCompositeParameters(NodeContext context, AnimationBehaviorElement element)
    {
        element.SizeSettings = new AxisOptions();
        ReadBounds(context, element);
        AxisOptions options = (AxisOptions)element.SizeSettings;
        EffectList2 parameters = element.FormatSettings;
        foreach (EffectItem2 item in parameters)
        {
            if (item.Parameter == ParameterKind.AspectRatio)
                options.Angle = (float)Convert.ToDouble(item.Value);
            if (item.Parameter == ParameterKind.HorizontalAlign)
                options.Label = item.Value;
            if (item.Parameter == ParameterKind.VerticalAlign)
                options.Unit = item.Value;
        }
    }

    /// <summary>
    /// Gives every child the full bounds of the element, so the children are stacked on top of each
    /// other before each one is laid out in turn.
    /// </summary>
    private void LayoutComposite(NodeContext context, AnimationBehaviorElement element)
    {
        ReadCompositeParameters(context, element);
        EntryList2 entries = new EntryList2();
        AnimationBehaviorElement node = context.FindElement(element.FillSettings.NodeId, EffectCategory2.All, context.effectList);
        ShapeGroup3 group = context.FindGroup(node);
        if (group != null)
        {
            entries = group.entries;
        }
        foreach (AnimationEntry entry in entries)
        {
            ApplyConstraint(entry, element, context);
        }

        ArrayList children = GetChildren(context, element, false, null);
        for (int i = 0; i < children.Count; i++)
        {
            Console.Write("" + i + "");
            Shape child = FindShape(context, (AnimationBehaviorElement)children[i]);
            AutoShapeEntry autoShape = child as AutoShapeEntry;
            if (autoShape != null)
            {
                Console.Write("" + autoShape.ShapeType + "");
            }
            // Width and Height of the settings hold the bounds left and top, and Left and Top hold
            // its width and height, as ReadBounds stores them.
            child.Left = element.SizeSettings.Width;
            child.Top = element.SizeSettings.Height;
            child.Width = element.SizeSettings.Left;
            child.Height = element.SizeSettings.Top;
        }
        for (int i = 0; i < children.Count; i++)
        {
            AnimationBehaviorElement child = (AnimationBehaviorElement)children[i];
            child.Parent = element;
            Write(context, child, false);
        }
    }

    /// <summary>
    /// Copies the bounds into the settings object with swapped roles. Top gets the height, Left the
    /// width, Width the left edge and Height the top edge, and every layout routine reads them that
    /// way. Outline kind Document takes the context's bounds and Node takes the element's own
    /// drawing. Any other kind leaves the settings unchanged.
    /// </summary>
    private void ReadBounds(NodeContext context, AnimationBehaviorElement element)
    {
        GeometryBase bounds = element.SizeSettings;
        ShapeDrawing drawing = (ShapeDrawing)FindShape(context, element);
        if (drawing.Outline == EffectKind7.Document)
        {
            bounds.Top = context.Height;
            bounds.Left = context.Width;
            bounds.Width = context.Left;
            bounds.Height = context.Top;
        }
        else if (drawing.Outline == EffectKind7.Node)
        {
            bounds.Top = drawing.Height;
            bounds.Left = drawing.Width;
            bounds.Width = drawing.Left;
            bounds.Height = drawing.Top;
        }
    }

    /// <summary>
    /// Returns the largest uniform scale at which size still fits in area. It tries the width ratio
    /// first and falls back to the height ratio when the scaled height would overflow. Example: an
    /// area of 400x300 and a size of 100x260 give 4 first, then 300/260, about 1.15.
    /// </summary>
    private float GetScale(SizeF area, SizeF size)
    {
        float scale = area.Width / size.Width;
        if (size.Height * scale > area.Height)
        {
            scale = area.Height / size.Height;
        }
        return scale;
    }

    /// <summary>
    /// Finds the box enclosing all direct children and scales it uniformly to fit the element's
    /// bounds. The result is centered along the axis that has room left over. Positions and sizes
    /// of the children are both scaled.
    /// </summary>
    private void FitChildren(NodeContext context, AnimationBehaviorElement element)
    {
        ArrayList children = GetChildren(context, element, false, null);
        GeometryBase bounds = element.SizeSettings;
        RectangleF area = new RectangleF();
        PointF min = new PointF();
        PointF max = new PointF();
        area.Location = new PointF(bounds.Width, bounds.Height);
        area.Size = new SizeF(bounds.Left, bounds.Top);
        for (int i = 0; i < children.Count; i++)
        {
            Shape child = FindShape(context, (AnimationBehaviorElement)children[i]);
            // The first child sets the initial box. The comparisons below then widen it for every
            // child, including the first.
            if (i == 0)
            {
                min = new PointF(child.Left, child.Top);
                max = new PointF(child.Left + child.Width, child.Top + child.Height);
            }
            if (child.Left < min.X)
                min.X = child.Left;
            if (child.Top < min.Y)
                min.Y = child.Top;
            if (child.Left + child.Width > max.X)
                max.X = child.Left + child.Width;
            if (child.Top + child.Height > max.Y)
                max.Y = child.Top + child.Height;
        }

        float spanX = max.X - min.X;
        float spanY = max.Y - min.Y;
        float offsetX = 0f;
        float offsetY = 0f;
        // Example: children spanning 200x100 in a 400x400 area at (10,20). The scale is 2, the
        // scaled height of 200 fits, and offsetY becomes 100. A child at the box's top left
        // therefore moves to (10,120).
        float scale = area.Width / spanX;
        if (spanY * scale > area.Height)
        {
            scale = area.Height / spanY;
            offsetX = (area.Width - spanX * scale) / 2f;
        }
        else
        {
            offsetY = (area.Height - spanY * scale) / 2f;
        }

        for (int i = 0; i < children.Count; i++)
        {
            Shape child = FindShape(context, (AnimationBehaviorElement)children[i]);
            float left = (child.Left - min.X) * scale + area.X + offsetX;
            float top = (child.Top - min.Y) * scale + area.Y + offsetY;
            child.Left = left;
            child.Top = top;
            child.Width = child.Width * scale;
            child.Height = child.Height * scale;
        }
    }

    /// <summary>
    /// Finds the drawing for an element. It looks for a non-presentation entry in effectList whose
    /// RawValue equals the element's node id, then searches that entry's group for a drawing with
    /// the element's model id. The first match is returned. If nothing matches, the context itself
    /// is returned and stands in as the shape.
    /// </summary>
    internal Shape FindShape(NodeContext context, AnimationBehaviorElement element)
    {
        foreach (AnimationBehaviorElement candidate in context.effectList)
        {
            if (candidate.Kind == EffectKind7.Presentation)
                continue;
            if (candidate.RawValue != element.FillSettings.NodeId)
                continue;
            ShapeGroup3 group = context.FindGroup(candidate);
            NodeList2 drawings = group.Descendants();
            foreach (ShapeDrawing drawing in drawings)
            {
                if (drawing.EndSize.ModelId == element.FillSettings.ModelId)
                {
                    return drawing;
                }
            }
        }
        return context;
    }

    /// <summary>
    /// Collects the elements linked from this one by parent-of relations in timingList, in list
    /// order. Each destination is resolved to its presentation element, and one instance appears
    /// only once, compared by reference. In recursive mode, descendants are appended depth first
    /// into the same list. The recursive call runs for every matching relation, even when the child
    /// was already present.
    /// </summary>
    private ArrayList GetChildren(NodeContext context, AnimationBehaviorElement element, bool recursive, ArrayList result)
    {
        if (result == null)
        {
            result = new ArrayList();
        }
        foreach (AnimationEffect5 connection in context.timingList)
        {
            if (connection.RelationKind != FillMode2.PresentationParentOf)
                continue;
            if (connection.SourceId != element.RawValue)
                continue;
            AnimationBehaviorElement child = context.FindElement(connection.DestinationId, EffectCategory2.Presentation, context.effectList);
            bool found = false;
            foreach (AnimationBehaviorElement existing in result)
            {
                if (ReferenceEquals(existing, child))
                {
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                result.Add(child);
            }
            if (recursive)
            {
                GetChildren(context, child, true, result);
            }
        }
        return result;
    }

    /// <summary>
    /// Applies one constraint entry to each target that passes the scope and model-id filters.
    /// Geometric properties change the target's shape directly. Spacing-like properties are written
    /// into the layout settings only when the settings object is the subtype that owns them, and
    /// otherwise they are ignored. Properties not listed change nothing.
    /// </summary>
    private void ApplyConstraint(AnimationEntry entry, AnimationBehaviorElement element, NodeContext context)
    {
        ArrayList targets = GetTargets(entry.Target, element, context);
        foreach (AnimationBehaviorElement target in targets)
        {
            if (!MatchesScope(entry.Scope, target, context))
                continue;
            // When the entry's model id differs from the compared literal, only targets carrying
            // exactly that model id are affected.
            if (entry.ModelId != "" && entry.ModelId != target.FillSettings.ModelId)
                continue;

            Shape shape = FindShape(context, target);
            switch (entry.Property)
            {
                case ShapeProperty.BeginPadding:
                    if (element.SizeSettings is SeriesOptions)
                    {
                        SeriesOptions options = element.SizeSettings as SeriesOptions;
                        options.Spacing = Evaluate(shape, entry, element, context, options.Spacing);
                    }
                    break;
                case ShapeProperty.Diameter:
                    if (element.SizeSettings is ArrowEffectInfo)
                    {
                        ArrowEffectInfo info = element.SizeSettings as ArrowEffectInfo;
                        info.Diameter = Evaluate(shape, entry, element, context, info.Diameter);
                    }
                    break;
                case ShapeProperty.EndPadding:
                    if (element.SizeSettings is SeriesOptions)
                    {
                        SeriesOptions options = element.SizeSettings as SeriesOptions;
                        options.Opacity = Evaluate(shape, entry, element, context, options.Opacity);
                    }
                    break;
                case ShapeProperty.Height:
                    shape.Height = Evaluate(shape, entry, element, context, shape.Height);
                    break;
                case ShapeProperty.Left:
                    shape.Left = Evaluate(shape, entry, element, context, shape.Left);
                    break;
                case ShapeProperty.PrimaryFontSize:
                    {
                        ShapeDrawing drawing = shape as ShapeDrawing;
                        drawing.Opacity = Evaluate(shape, entry, element, context, drawing.Opacity);
                    }
                    break;
                case ShapeProperty.SecondaryFontSize:
                    {
                        ShapeDrawing drawing = shape as ShapeDrawing;
                        drawing.Rotation = Evaluate(shape, entry, element, context, drawing.Rotation);
                    }
                    break;
                case ShapeProperty.SiblingSpacing:
                    if (element.SizeSettings is ArrowEffectInfo)
                    {
                        ArrowEffectInfo info = element.SizeSettings as ArrowEffectInfo;
                        info.SiblingSpacing = Evaluate(shape, entry, element, context, info.SiblingSpacing);
                    }
                    break;
                // Spacing is the one property that can apply to two settings types. Whichever of
                // SeriesOptions or ArrowEffectInfo the element holds receives it.
                case ShapeProperty.Spacing:
                    if (element.SizeSettings is SeriesOptions)
                    {
                        SeriesOptions options = element.SizeSettings as SeriesOptions;
                        options.MarginY = Evaluate(shape, entry, element, context, options.MarginY);
                    }
                    if (element.SizeSettings is ArrowEffectInfo)
                    {
                        ArrowEffectInfo info = element.SizeSettings as ArrowEffectInfo;
                        info.Spacing = Evaluate(shape, entry, element, context, info.Spacing);
                    }
                    break;
                case ShapeProperty.StemThickness:
                    if (element.SizeSettings is ChartTheme)
                    {
                        ChartTheme theme = element.SizeSettings as ChartTheme;
                        theme.Gap = Evaluate(shape, entry, element, context, theme.Gap);
                    }
                    break;
                case ShapeProperty.Top:
                    shape.Top = Evaluate(shape, entry, element, context, shape.Top);
                    break;
                case ShapeProperty.Width:
                    shape.Width = Evaluate(shape, entry, element, context, shape.Width);
                    break;
            }
        }
    }

    /// <summary>
    /// None and All accept every element. Otherwise the element's node entry in effectList is
    /// looked up, and an element without one is accepted. The sibling-transition, node and
    /// parent-transition scopes each require that entry's kind to match, and any other scope
    /// accepts.
    /// </summary>
    private bool MatchesScope(EffectCategory2 scope, AnimationBehaviorElement element, NodeContext context)
    {
        if (scope == EffectCategory2.None || scope == EffectCategory2.All)
        {
            return true;
        }
        AnimationBehaviorElement match = null;
        foreach (AnimationBehaviorElement candidate in context.effectList)
        {
            if (candidate.RawValue == element.FillSettings.NodeId)
            {
                match = candidate;
                break;
            }
        }
        if (match == null)
        {
            return true;
        }
        if (scope == EffectCategory2.SiblingTransition && match.Kind != EffectKind7.SiblingTransition)
        {
            return false;
        }
        if (scope == EffectCategory2.Node && match.Kind != EffectKind7.Node)
        {
            return false;
        }
        if (scope == EffectCategory2.ParentTransition && match.Kind != EffectKind7.ParentTransition)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Computes the new value for a constrained property. Only the Equal and None operators produce
    /// a derived value. A reference target, when set, uses the first target that passes the filters
    /// and returns its property times Factor, except Right, which returns its right edge without
    /// the factor. Otherwise it falls back to a fixed value or to the element's own bounds, and in
    /// the remaining cases it returns current unchanged.
    /// </summary>
    private float Evaluate(Shape shape, AnimationEntry entry, AnimationBehaviorElement element, NodeContext context, float current)
    {
        bool applies = entry.Operator == UnitKind.Equal || entry.Operator == UnitKind.None;
        if (entry.ReferenceTarget != TargetKind2.None)
        {
            ArrayList targets = GetTargets(entry.ReferenceTarget, element, context);
            foreach (AnimationBehaviorElement target in targets)
            {
                if (!MatchesScope(entry.ReferenceScope, target, context))
                    continue;
                if (entry.ReferenceModelId != "" && entry.ReferenceModelId != target.FillSettings.ModelId)
                    continue;

                Shape reference = FindShape(context, target);
                ShapeProperty property = entry.ReferenceProperty;
                if (applies)
                {
                    if (property == ShapeProperty.Height)
                        return reference.Height * entry.Factor;
                    if (property == ShapeProperty.PrimaryFontSize)
                        return (reference as ShapeDrawing).Opacity * entry.Factor;
                    if (property == ShapeProperty.Right)
                        return reference.Left + reference.Width;
                    if (property == ShapeProperty.Width)
                        return reference.Width * entry.Factor;
                }
                // Only the first matching reference target is considered. If its property is not
                // one handled above, or the operator does not apply, evaluation continues with the
                // element-bounds rules below.
                break;
            }
        }

        ShapeProperty referenceProperty = entry.ReferenceProperty;
        if (referenceProperty == ShapeProperty.None)
        {
            // With no reference property, a non-zero Value replaces the current value, and a Value
            // of 0 keeps the current one.
            return entry.Value != 0f ? entry.Value : current;
        }
        if (applies)
        {
            // These read the swapped bounds fields. Top is the bounds height, Left the bounds
            // width, and Width the bounds left edge, which Right uses. Example: a Factor of 0.5
            // with Width and a bounds width of 120 gives 60.
            if (referenceProperty == ShapeProperty.Height)
                return element.SizeSettings.Top * entry.Factor;
            if (referenceProperty == ShapeProperty.Right)
                return element.SizeSettings.Width * entry.Factor;
            if (referenceProperty == ShapeProperty.Width)
                return element.SizeSettings.Left * entry.Factor;
        }
        return current;
    }

    /// <summary>
    /// Children gives the direct children and Descendants the whole subtree through recursive
    /// GetChildren. Any other kind gives a one-item list holding the element itself.
    /// </summary>
    private ArrayList GetTargets(TargetKind2 kind, AnimationBehaviorElement element, NodeContext context)
    {
        ArrayList targets = new ArrayList();
        switch (kind)
        {
            case TargetKind2.Children:
                targets = GetChildren(context, element, false, null);
                break;
            case TargetKind2.Descendants:
                targets = GetChildren(context, element, true, null);
                break;
            default:
                targets.Add(element);
                break;
        }
        return targets;
    }
}
