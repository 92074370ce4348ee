/*
 * Turns slides or shape groups into render items that are queued and drawn later. RenderSlide and
 * RenderGroup build a RenderContext, with a texture id chosen by FindRadiusAxisIdCore, and pass
 * each shape to DrawSquare. DrawSquare stores that context in m_layerInfo while DrawRectangleList
 * appends mesh and frame items to m_shapes. FlushItems then draws the queued items on the canvas,
 * so it must run after the render calls. Border textures are gradient bitmaps drawn on an
 * off-screen surface, sized from the group's share of the view and registered with the canvas.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

internal sealed class SlideRenderer : IDisposable
{
    /// <summary>
    /// Starting value of m_focalLength, used until SetZoom changes it.
    /// </summary>
    public const double DefaultZoom = 3116;

    /// <summary>
    /// Passed to Slide2.GetShapes and to the layout's Split, so it affects every shape produced
    /// after it is set.
    /// </summary>
    private double m_focalLength;
    private Canvas m_graphics;


    /// <summary>
    /// Context for the shape being processed; DrawSquare sets it and then resets it to null, so it
    /// is valid only inside DrawRectangleList.
    /// </summary>
    private RenderContext m_layerInfo;

    /// <summary>
    /// Items queued by DrawRectangleList in call order; FlushItems draws them but does not remove
    /// them.
    /// </summary>
    private readonly List<RenderItem> m_shapes;

    public double GetZoom()
    {
        return m_focalLength;
    }

    /// <summary>
    /// Zero is accepted; only negative values are rejected.
    /// </summary>
    public void SetZoom(double value)
    {
        if (value < 0)
            throw new ArgumentOutOfRangeException("value");
        m_focalLength = value;
    }


    public SlideRenderer(Canvas graphics)
    {
        if (graphics == null)
            throw new ArgumentNullException("graphics");

        m_graphics = graphics;
        m_focalLength = DefaultZoom;
        m_shapes = new List<RenderItem>();
    }


    /// <summary>
    /// Drops the canvas reference without disposing it, so the caller keeps ownership of the
    /// canvas.
    /// </summary>
    public void Dispose()
    {
        if (m_graphics != null)
        {
            m_graphics = null;
        }
    }


    /// <summary>
    /// One context, and so at most one registered texture, is shared by all shapes of the slide.
    /// </summary>
    public void RenderSlide(Slide2 group, RenderOptions info)
    {
        Shape2[] squares = group.GetShapes(m_focalLength);

        uint axID = FindRadiusAxisIdCore(info, group.GetFrame());
        RenderContext layerInfo = new RenderContext(info, group.GetFrame(), axID);

        for (int i = 0; i < squares.Length; i++)
            DrawSquare(squares[i], layerInfo);
    }


    /// <summary>
    /// Each segment derives its own options, so the texture id is worked out again per segment and
    /// a texture may be registered for each one.
    /// </summary>
    public void RenderGroup(ShapeGroup2 group, RenderOptions info)
    {
        GroupFrame xGroup = group.GetFrame();
        Segment2[] yGroup = group.GetLayout().Split(xGroup, m_focalLength);
        Segment2[] tickDatas = yGroup;

        for (int i = 0; i < tickDatas.Length; i++)
        {
            Segment2 tickData = tickDatas[i];

            RenderOptions info2d = tickData.CreateOptions(info);

            uint axId = FindRadiusAxisIdCore(info2d, xGroup);

            DrawSquare(tickData.GetShape(), new RenderContext(info2d, xGroup, axId));
        }
    }


    /// <summary>
    /// Items are drawn in the order they were queued, each inside its own pushed matrix.
    /// </summary>
    public void FlushItems()
    {
        foreach (var shape in m_shapes)
        {
            m_graphics.PushMatrix();
            try
            {
                RenderEffect layerResource = shape.GetContext().GetAppearance().GetEffect();

                if (layerResource != null)
                    layerResource.GetShader().Apply(m_graphics);

                // Moves the origin to the frame centre with y negated; for offset (10, 20) and
                // extent 100 by 40 the translation is (60, -40).
                m_graphics.Translate(
                    (shape.GetContext().GetFrame().GetOffset().GetX()
                    + shape.GetContext().GetFrame().GetExtent().GetWidth() / 2.0),
                    (-shape.GetContext().GetFrame().GetOffset().GetY()
                    - shape.GetContext().GetFrame().GetExtent().GetHeight() / 2.0),
                    0);

                // The shader is applied only around the translation and is reset before Draw.
                if (layerResource != null)
                    layerResource.GetShader().Reset(m_graphics);

                shape.Draw(m_graphics);
            }
            finally
            {
                // Runs even if Draw throws, so the matrix stack stays balanced.
                m_graphics.PopMatrix();
            }
        }
    }


    private void SetupLayerInfo(RenderContext layerInfo)
    {
        m_layerInfo = layerInfo;
    }


    private void ResetLayerInfo()
    {
        m_layerInfo = null;
    }


    /// <summary>
    /// The finally block clears the context even on failure, so a later call cannot pick up a stale
    /// one.
    /// </summary>
    private void DrawSquare(Shape2 square, RenderContext layerInfo)
    {
        SetupLayerInfo(layerInfo);
        try
        {
            DrawRectangleList(square.GetFrames());
        }
        finally
        {
            ResetLayerInfo();
        }
    }

    private void DrawRectangleList(Frame2[] rectangleDatas)
    {
        // An empty array produces no mesh items, and the fill mode of the first frame alone
        // decides whether meshes are built.
        if (rectangleDatas.Length > 0
            && rectangleDatas[0].GetFillMode() != PathFillMode2.None)
        {
            Network recList = new Network(rectangleDatas);
            ModelBuilder tmpRecRenderer = new ModelBuilder(recList);

            Layer rectDefaults = tmpRecRenderer.Build();
            int count = rectDefaults.GetCount();
            for (int j = 0; j < count; ++j)
            {
                // Each mesh item gets its own clone, and the fill mode is set on that clone rather
                // than on m_layerInfo.
                RenderContext recLayerInfo = m_layerInfo.Clone();

                recLayerInfo.GetAppearance().SetFillMode(rectangleDatas[0].GetFillMode());

                MeshItem rectangle = new MeshItem(recLayerInfo);
                rectangle.SetData(rectDefaults.GetItem(j));

                m_shapes.Add(rectangle);
            }
        }

        // Flat frames are queued as frame items after all mesh items and share m_layerInfo without
        // cloning.
        for (int i = 0; i < rectangleDatas.Length; ++i)
        {
            if (rectangleDatas[i].IsFlat())
            {
                FrameItem rectangle = new FrameItem(m_layerInfo);
                rectangle.SetFrame(rectangleDatas[i]);
                m_shapes.Add(rectangle);
            }
        }
    }


    /// <summary>
    /// Returns 0 for X and Y axis info and for rectangular info without a gradient fill. Polar info
    /// always registers a new texture, and gradient rectangular info registers one. Any other kind,
    /// including null axis info, throws NotSupportedException.
    /// </summary>
    private uint FindRadiusAxisIdCore(RenderOptions axisInfo, GroupFrame xGroup)
    {
        uint axId = 0;

        XAxisInfo xAxisInfo = axisInfo.GetAxisInfo() as XAxisInfo;
        YAxisInfo yAxisInfo = axisInfo.GetAxisInfo() as YAxisInfo;
        if (xAxisInfo != null)
        {
            axId = 0;
        }
        else if (yAxisInfo != null)
        {
            axId = 0;
        }
        else
        {
            PolarAxisInfo perspAxInfo = axisInfo.GetAxisInfo() as PolarAxisInfo;
            if (perspAxInfo != null)
            {
                Bitmap border = GenerateDiskBorderTexture(perspAxInfo,
                    xGroup);
                axId = m_graphics.RegisterTexture(border);
            }
            else
            {
                RectAxisInfo rectAxInfo = axisInfo.GetAxisInfo() as
                    RectAxisInfo;
                if (rectAxInfo == null)
                    throw new NotSupportedException();

                if (rectAxInfo.GetFillKind() == BorderFillKind.Gradient)
                {
                    Bitmap border = GenerateRectBorderTexture(rectAxInfo,
                        xGroup);
                    axId = m_graphics.RegisterTexture(border);
                }
            }
        }

        return axId;
    }

    private Bitmap GenerateDiskBorderTexture(PolarAxisInfo polarAxInfo,
        GroupFrame rectXGroup)
    {
        PixelSize size = m_graphics.GetViewportSize();
        // Texture size is the viewport's pixel count scaled by the group's share of the view
        // extent, then raised to a power of two. A viewport 800 wide, group width 5 and view width
        // 10 give 400, so the width is 512.
        int width = NextPowerOf2((int)System.Math.Round(size.GetWidth()
            * rectXGroup.GetExtent().GetWidth() /
            m_graphics.GetViewExtent().GetWidth()));
        size = m_graphics.GetViewportSize();
        int height = NextPowerOf2((int)System.Math.Round(size.GetHeight()
            * rectXGroup.GetExtent().GetHeight() /
            m_graphics.GetViewExtent().GetHeight()));
        size = new PixelSize(width, height);

        using (var surface = m_graphics.CreateSurface(
            size.GetWidth(), size.GetHeight(), 1.0, 1.0))
        {
            // Shifts the drawing origin by half a unit in x and y before the scale and rotation
            // are applied.
            surface.Translate(0.5, -0.5, 0);

            // Dividing by 60000 gives degrees, as the radian conversion on the next statements
            // shows.
            double rot = polarAxInfo.GetAngle() / 60000.0;
            double slopeFactor = 1;
            double angleInRad2 = polarAxInfo.GetAngle() / 60000.0 *
                Math.PI / 180.0;

            // A unit square turned by the angle needs a bounding width of |cos|+|sin|, about 1.414
            // at 45 degrees, so the bands are stretched to cover the corners.
            slopeFactor *= Math.Abs(Math.Cos(angleInRad2)) +
                Math.Abs(Math.Sin(angleInRad2));

            // When the fill turns with the shape, the shape's rotation is added and its own
            // stretch is divided back out.
            if (polarAxInfo.IsRotatedWithShape())
            {
                rot += rectXGroup.GetRotation() / 60000.0;
                double angleInRad = rectXGroup.GetRotation() / 60000.0 *
                    Math.PI / 180.0;
                slopeFactor /=
                    Math.Abs(Math.Cos(angleInRad)) +
                    Math.Abs(Math.Sin(angleInRad));
            }

            surface.Scale(slopeFactor);
            surface.Rotate(0, 0, -rot);

            // With fewer than two stops the loop draws nothing and a blank bitmap is returned.
            for (int i = 0; i < polarAxInfo.GetGradient().GetStopCount() - 1; ++i)
            {
                surface.Begin();
                surface.SetColor(polarAxInfo.GetGradient()
                    .GetStop(i).GetColor());
                // Stop positions in percent map onto x from -0.5 to 0.5; stops at 0 and 50 give a
                // band from -0.5 to 0 spanning the full height.
                surface.AddVertex(polarAxInfo.GetGradient()
                    .GetStop(i).GetPosition()
                    / 100.0 - 0.5, -0.5, 0);
                surface.AddVertex(polarAxInfo.GetGradient()
                    .GetStop(i).GetPosition()
                    / 100.0 - 0.5, 0.5, 0);
                surface.SetColor(polarAxInfo.GetGradient()
                    .GetStop(i + 1).GetColor());
                surface.AddVertex(polarAxInfo.GetGradient()
                    .GetStop(i + 1).GetPosition()
                    / 100.0 - 0.5, 0.5, 0);
                surface.AddVertex(polarAxInfo.GetGradient()
                    .GetStop(i + 1).GetPosition()
                    / 100.0 - 0.5, -0.5, 0);
                surface.End();
            }

            Bitmap retVal = surface.ToBitmap();
            return retVal;
        }
    }


    /// <summary>
    /// Unlike the polar case there is no gradient angle, so only the shape's rotation can turn the
    /// texture.
    /// </summary>
    private Bitmap GenerateRectBorderTexture(RectAxisInfo rectAxInfo,
        GroupFrame xGroup)
    {
        double rot = 0;
        double slopeFactor = 1;

        PixelSize size = m_graphics.GetViewportSize();
        int width = NextPowerOf2((int)System.Math.Round(size.GetWidth()
            * xGroup.GetExtent().GetWidth() /
            m_graphics.GetViewExtent().GetWidth()));
        size = m_graphics.GetViewportSize();
        int height = NextPowerOf2((int)System.Math.Round(size.GetHeight()
            * xGroup.GetExtent().GetHeight() /
            m_graphics.GetViewExtent().GetHeight()));
        size = new PixelSize(width, height);

        using (var surface = m_graphics.CreateSurface(
            size.GetWidth(), size.GetHeight(), 1.0, 1.0))
        {
            surface.Translate(0.5, -0.5, 0);

            if (rectAxInfo.IsRotatedWithShape())
            {
                rot += xGroup.GetRotation() / 60000.0;
                double angleInRad = xGroup.GetRotation() / 60000.0 *
                    Math.PI / 180.0;
                slopeFactor /=
                    Math.Abs(Math.Cos(angleInRad)) +
                    Math.Abs(Math.Sin(angleInRad));
            }

            surface.Scale(slopeFactor);
            surface.Rotate(0, 0, -rot);

            // Each pair of stops draws two quads meeting on the diagonal, forming an L-shaped band
            // around the corner (0.5, 0.5). Position 0 lies at that corner, and 50 reaches the
            // point (0, 0).
            for (int i = 0; i < rectAxInfo.GetGradient().GetStopCount() - 1; ++i)
            {
                surface.Begin();
                surface.SetColor(rectAxInfo.GetGradient()
                    .GetStop(i).GetColor());
                surface.AddVertex(0.5 -
                    rectAxInfo.GetGradient().GetStop(i).GetPosition()
                    / 100.0, 0.5, 0);
                surface.AddVertex(0.5 -
                    rectAxInfo.GetGradient().GetStop(i).GetPosition()
                    / 100.0,
                    0.5 - rectAxInfo.GetGradient().GetStop(i).GetPosition()
                    / 100.0, 0);
                surface.SetColor(rectAxInfo.GetGradient()
                    .GetStop(i + 1).GetColor());
                surface.AddVertex(0.5 -
                    rectAxInfo.GetGradient().GetStop(i + 1).GetPosition()
                    / 100.0,
                    0.5 - rectAxInfo.GetGradient().GetStop(i + 1).GetPosition()
                    / 100.0, 0);
                surface.AddVertex(0.5 -
                    rectAxInfo.GetGradient().GetStop(i + 1).GetPosition()
                    / 100.0, 0.5, 0);
                surface.End();
                surface.Begin();
                surface.SetColor(rectAxInfo.GetGradient()
                    .GetStop(i).GetColor());
                surface.AddVertex(0.5, 0.5 -
                    rectAxInfo.GetGradient().GetStop(i).GetPosition()
                    / 100.0, 0);
                surface.AddVertex(0.5 -
                    rectAxInfo.GetGradient().GetStop(i).GetPosition()
                    / 100.0,
                    0.5 - rectAxInfo.GetGradient().GetStop(i).GetPosition()
                    / 100.0, 0);
                surface.SetColor(rectAxInfo.GetGradient()
                    .GetStop(i + 1).GetColor());
                surface.AddVertex(0.5 -
                    rectAxInfo.GetGradient().GetStop(i + 1).GetPosition()
                    / 100.0,
                    0.5 - rectAxInfo.GetGradient().GetStop(i + 1).GetPosition()
                    / 100.0, 0);
                surface.AddVertex(0.5,
                    0.5 - rectAxInfo.GetGradient().GetStop(i + 1).GetPosition()
                    / 100.0, 0);
                surface.End();
            }

            Bitmap retVal =
                surface.ToBitmap();

            return retVal;
        }
    }

    /// <summary>
    /// Returns the smallest power of two strictly greater than x, starting at 2 and capped at 2048.
    /// For example, 400 gives 512, 512 gives 1024, and 0 or a negative value gives 2.
    /// </summary>
    private int NextPowerOf2(int x)
    {
        int n = 2;
        int p = 1;

        while (n <= 2048)
        {
            if (n > x)
                return n;

            ++p;
            n = 1 << p;
        }
        // Reached for any x of 2048 or more, once n has grown past the cap.
        return 2048;
    }
}
