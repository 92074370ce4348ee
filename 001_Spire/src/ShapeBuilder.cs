/*
 * Turns a ShapeSource into a list of Frame2 items, all built in the constructor so GetShapes can
 * be called right after. Build either takes frames from a ShapeLayout or walks the spr4300
 * containers, their children, nested elements, groups and paints, summing their gru offsets and
 * adding one frame per paint through AddPaint and AddPath. When root.awsr().babj() returns a
 * ShapeModel, each frame is paired with a box and ApplyModel replaces the whole list with what the
 * model returns. BuildPath turns the closed figures of a PathSection into a Shape2.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;


internal sealed class ShapeBuilder
{
    // Private Fields
    private readonly List<Frame2> shapes;
    private readonly double totalOpacity;
    private readonly ShapeSource root;
    private readonly ShapeContext contentBounds;
    private readonly ShapeContext viewPort;

    // Public Constructors
    public ShapeBuilder(ShapeSource root, ShapeContext viewPort, double totalOpacity)
    {
        this.root = root;
        this.viewPort = viewPort;
        // The content area is the viewport inset by four values from root.awsr(): origin (0,0) and
        // size (100,50) with babr 5, babs 5, babt 2 and babv 3 give origin (5,2) and size (90,45).
        this.contentBounds = new ShapeContext(
            new spr10264(
                viewPort.adwb().grn() + root.awsr().babr(),
                viewPort.adwb().gro() + root.awsr().babt()),
            new Viewport(
                viewPort.adwd().ene() - root.awsr().babr() - root.awsr().babs(),
                viewPort.adwd().enf() - root.awsr().babt() - root.awsr().babv()));

        this.totalOpacity = totalOpacity;
        this.shapes = new List<Frame2>();

        // Runs last, after every field it reads has been set.
        this.Build();
    }

    // Public Methods
    public Frame2[] GetShapes() =>
        this.shapes.ToArray();

    // Private Methods

    // 遍历Shape树。
    void AddNestedShapes(double absoluteX, double absoluteY, spr6387 visualElement)
    {
        foreach (spr11956 group in visualElement.gry())
        {
            foreach (spr8036 paint in group.gry())
            {
                this.AddPaint(
                    absoluteX + visualElement.gru().grn() + group.gru().grn(),
                    absoluteY + visualElement.gru().gro() + group.gru().gro(), paint);
            }
        }
    }

    void AddPath(PathSection path, ShapeOptions drawingParameters)
    {
        // An empty path still adds one frame, so every AddPath call adds exactly one; Build relies
        // on this when it pairs the last frame with its paint.
        if (path.ahgk() == 0)
        {
            this.shapes.Add(new Frame2(new Shape2(), drawingParameters));
            return;
        }

        // Calls ahgj again, this time with the content-bounds origin, after AddPaint's call with
        // the paint offsets.
        path.ahgj(contentBounds.adwb().grn(), contentBounds.adwb().gro(), false);
        path.ahgl();

        Shape2 gPath = BuildPath(path);
        this.shapes.Add(new Frame2(gPath, drawingParameters));
    }

    void AddPaint(double absoluteX, double absoluteY, spr8036 paint)
    {
        PathSection path = paint.almo();

        path.ahgi();
        path.ahgj(absoluteX, absoluteY, false);
        path.ahgl();

        this.AddPath(path, paint.almn());
    }

    void Build()
    {
        ShapeOptions inherited = new ShapeOptions();

        // A ShapeModel turns on Run collection and the final ApplyModel call.
        bool record = this.root.awsr().babj() != null;

        if (this.root.awsv() != null)
        {
            ShapeLayout content = new ShapeLayout(this.root, this.contentBounds, inherited);
            this.shapes.AddRange(content.GetShapes());

            // ShapeLayout supplies its own bounds, and the container walk is skipped.
            if (record)
                this.ApplyModel(content.GetShapeBounds());
            return;
        }

        spr4300 start = new spr4300(this.root, this.contentBounds, inherited);
        spr7364[] containerElements = start.gry();

        List<Run> references = record ? new List<Run>() : null;
        foreach (spr9191 container in containerElements)
        {
            foreach (spr10719 child in container.gry())
            {
                double offsetX = container.gru().grn() + child.gru().grn();
                double offsetY = container.gru().gro() + child.gru().gro();

                if (child.sjd() != null)
                    this.AddNestedShapes(offsetX, offsetY, child.sjd());

                foreach (spr11956 group in child.gry())
                {
                    foreach (spr8036 paint in group.gry())
                    {
                        this.AddPaint(
                            offsetX + group.gru().grn(),
                            offsetY + group.gru().gro(), paint);

                        if (record)
                        {
                            // The box corner sums container, child, group and paint offsets plus
                            // the content origin; the other corner adds the paint's grv width and
                            // subtracts its height from Y.
                            DoublePoint offset = new DoublePoint(
                                offsetX + group.gru().grn()
                                + paint.gru().grn()
                                + this.contentBounds.adwb().grn(),
                                offsetY + group.gru().gro()
                                + paint.gru().gro()
                                + this.contentBounds.adwb().gro());

                            BoundingBox rc = new BoundingBox(
                                offset.X,
                                offset.Y,
                                offset.X + paint.grv().ene(),
                                offset.Y - paint.grv().enf());
                            // The last frame in the list is the one AddPaint has just added.
                            references.Add(new Run(this.shapes[this.shapes.Count - 1], rc));
                        }
                    }
                }
            }
        }

        if (record)
            this.ApplyModel(references);
    }

    void ApplyModel(IEnumerable<Run> references)
    {
        ShapeModel path = this.root.awsr().babj();

        if (path != null)
        {
            path.env(viewPort);
            Frame2[] items = path.env(references, root);

            // Every frame built so far is discarded in favor of the model's frames.
            this.shapes.Clear();
            this.shapes.AddRange(items);
        }
    }

    // 将Path对象转换为GraphicsPath
    public static Shape2 BuildPath(PathSection path)
    {
        Shape2 graphicsPath = new Shape2();
        PointF[] pathPoints = path.ahgo();
        StyleFlags2[] PathTypes = path.ahgp();
        int start = -1;


        // A point without the Line bit starts a figure, a Line point with CloseSubpath ends it, a
        // plain Line point continues it, and any other type throws ApplicationException.
        for (int i = 0; i < PathTypes.Length; i++)
        {
            StyleFlags2 pointType = PathTypes[i];

            if ((pointType & StyleFlags2.Line) == 0)
            {
                start = i;
                continue;
            }

            if ((pointType & StyleFlags2.CloseSubpath) != 0)
            {
                // Takes the figure from start to i inclusive: types start, Line, Line,
                // Line|CloseSubpath at 0 to 3 give count 4.
                int count = i - start + 1;
                Bucket points = new Bucket(0);

                for (int k = 0; k < count; k++)
                {
                    PointF currentPoint = pathPoints[start + k];
                    points.advq(new DoublePoint(currentPoint.X, currentPoint.Y));
                }

                points.advu();
                graphicsPath.bacp(points);
                // Points after the last close are never added unless another close follows.
                start = -1;
                continue;
            }

            if (pointType != StyleFlags2.Line)
                throw new ApplicationException();
        }

        return graphicsPath;
    }
}
