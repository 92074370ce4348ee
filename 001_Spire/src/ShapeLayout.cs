/*
 * Turns a ShapeSource's sections into drawable frames and pairs each frame with its source
 * rectangle. The constructor rejects a source without bounds or sections and builds everything at
 * once. GetShapes and GetShapeBounds then return array copies of two lists kept in the same order.
 * BuildShapes walks paths, then group containers, then their children, taking one section and one
 * bound per child by a shared running index.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

internal class ShapeLayout : ShapeBuilderBase
{
    private ShapeContext renderContext;
    private ShapeSource source;
    private ShapeOptions options;
    private List<Frame2> shapes;
    /// <summary>
    /// Parallel to shapes: entry n pairs frame n with its source rectangle.
    /// </summary>
    private List<Run> shapeBounds;

    public ShapeLayout(ShapeSource shapeSource, ShapeContext context, ShapeOptions shapeOptions)
    {
        if (shapeSource.GetBounds() == null || shapeSource.GetSections() == null)
        {
            throw new ArgumentException(string.Empty);
        }
        source = shapeSource;
        renderContext = context;
        options = shapeOptions;
        shapes = new List<Frame2>();
        shapeBounds = new List<Run>();
        BuildShapes();
    }

    public Frame2[] GetShapes()
    {
        return shapes.ToArray();
    }

    public Run[] GetShapeBounds()
    {
        return shapeBounds.ToArray();
    }

    /// <summary>
    /// Returns the smallest box enclosing all the rectangles. The extremes start at MaxValue and
    /// MinValue so that the first rectangle sets them; an empty array returns default(BoundingBox).
    /// </summary>
    private BoundingBox ComputeBounds(RectangleF[] rectangles)
    {
        double num = 0.0;
        double num2 = 0.0;
        double num3 = 0.0;
        double num4 = 0.0;
        if (rectangles.Length == 0)
        {
            return default(BoundingBox);
        }
        num = double.MaxValue;
        num2 = double.MinValue;
        num3 = double.MaxValue;
        num4 = double.MinValue;
        RectangleF[] array = rectangles;
        for (int i = 0; i < array.Length; i++)
        {
            RectangleF rectangleF = array[i];
            num = Math.Min(num, (double)rectangleF.Left);
            num2 = Math.Max(num2, (double)rectangleF.Right);
            num3 = Math.Min(num3, (double)rectangleF.Top);
            num4 = Math.Max(num4, (double)rectangleF.Bottom);
        }
        return new BoundingBox(num, num3, num2, num4);
    }

    private void BuildShapes()
    {
        RectangleF[] bounds = source.GetBounds();
        PathSection[] sections = source.GetSections();
        int i = 0;
        double num = 4.0;
        if (source.GetModel().GetGeometry() is GeometryBase || source.GetModel().GetGeometry() is ConnectorShape3)
        {
            BoundingBox box = ComputeBounds(bounds);
            double num2 = renderContext.GetViewport().GetWidth() / box.GetWidth();
            double num3 = renderContext.GetViewport().GetHeight() / box.GetHeight();
            // For GeometryBase or ConnectorShape3 models, the magnification becomes twice the
            // larger viewport-to-bounds ratio, capped at 4. A 100 x 50 viewport over 400 x 100
            // bounds gives min(4, 2·0.5) = 1.
            num = Math.Min(num, 2.0 * Math.Max(num2, num3));
        }
        ShapePath[] paths = source.GetPaths();
        foreach (ShapePath path in paths)
        {
            ShapeContainer[] containers = path.GetContainers();
            foreach (ShapeContainer container in containers)
            {
                GroupShape2 group = container as GroupShape2;
                // Only GroupShape2 containers produce frames; other containers are skipped without
                // advancing i.
                if (group == null)
                {
                    continue;
                }
                for (int j = 0; j < group.GetChildren().Length; j++)
                {
                    // sections and bounds must hold at least as many entries as there are children
                    // across all group containers, or this indexing throws.
                    PathSection section = sections[i];
                    RectangleF rectangleF = bounds[i];
                    // Flatten runs while the section is magnified, and the inverse scale
                    // afterwards restores its original size.
                    section.Scale(num, num, false);
                    section.ApplyTransform();
                    section.Flatten();
                    section.Scale(1.0 / num, 1.0 / num, false);
                    section.ApplyTransform();
                    Frame2 frame = new Frame2(ShapeBuilder.BuildPath(section), container.GetClip());
                    shapes.Add(frame);
                    shapeBounds.Add(new Run(frame, new BoundingBox((double)rectangleF.Left, (double)rectangleF.Top, (double)rectangleF.Right, (double)rectangleF.Bottom)));
                    i++;
                }
            }
        }
    }

    public override Viewport GetViewport()
    {
        return renderContext.GetViewport();
    }
}
