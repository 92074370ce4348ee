/*
 * Draws a callout shape inside a rectangle taken from the host. The render method reads up to two
 * adjust entries, scales them from a 21600-unit grid into the bounds, and then does one of two
 * things. It either paints a plain outlined and filled rectangle, or it builds a
 * wedge-ellipse-callout path from the static tables and draws it rotated. Both branches end by
 * laying out and drawing the text through RenderTextArea. The static tables are shared by every
 * instance, while AdjustValues belongs to each instance and is replaced whenever the host supplies
 * adjust entries.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;


internal class PresetShape2 : ShapeBase2
{
    internal PresetShape2(RenderContext context, float offsetX, float offsetY, ShapeStyle2 style)
        : base(context, offsetX, offsetY, style)
    {
    }

    internal const int IntMinimum = int.MinValue;
    private static readonly Point[] PathVertices;
    private static readonly ushort[] PathSegments;
    private static readonly Point[] ConnectionPoints;
    private static readonly GuideDefinition[] Guides;
    private static readonly ConnectionSite[] TextBoxes;

    /// <summary>
    /// Default adjust values, which also feed PathDefinition. With an empty host list this array
    /// keeps its current contents, either these defaults or the values stored by an earlier call.
    /// </summary>
    private int[] AdjustValues = new int[2] { 1350, 25920 };

    internal override void __n5feceb66ffc86f38d952786c()
    {
        float tipX;
        float tipY;
        Pen pen;
        PathDefinition geometry;
        int left = (int)ShapeHost.atks();
        int top = (int)ShapeHost.atku();
        int width = (int)ShapeHost.atkp();
        int height = (int)ShapeHost.atkr();
        RectangleF bounds = new RectangleF(left, top, width, height);
        Canvas2.__n4ec9599fc203d176a301536c();
        Canvas2.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
        // These stay 0 when the list is empty or no tag matches, which sends drawing past the
        // rectangle branch below.
        int adjustX = 0;
        int adjustY = 0;

        if (ShapeHost.atkf.afrr.Count > 0)
        {
            switch (ShapeHost.atkf.afrr.Count)
            {
                case 1:
                    // A single entry fills one value by its tag, 327 for the first value and 328
                    // for the second, and the other value takes its default. Any other tag leaves
                    // both at 0.
                    if (((AdjustValue2)ShapeHost.atkf.afrr[0]).ReadSecond() == 327)
                    {
                        adjustX = Convert.ToInt32(((AdjustValue2)ShapeHost.atkf.afrr[0]).ReadFirst());
                        adjustY = 25920;
                    }
                    else if (((AdjustValue2)ShapeHost.atkf.afrr[0]).ReadSecond() == 328)
                    {
                        adjustX = 1350;
                        adjustY = Convert.ToInt32(((AdjustValue2)ShapeHost.atkf.afrr[0]).ReadFirst());
                    }
                    break;

                // With two entries only the tag orders 327/328, 327/329 and 328/329 are read. An
                // entry tagged 329 is never read, and its slot gets the default.
                case 2:
                    if (((AdjustValue2)ShapeHost.atkf.afrr[0]).ReadSecond() == 327 &&
                        ((AdjustValue2)ShapeHost.atkf.afrr[1]).ReadSecond() == 328)
                    {
                        adjustX = Convert.ToInt32(((AdjustValue2)ShapeHost.atkf.afrr[0]).ReadFirst());
                        adjustY = Convert.ToInt32(((AdjustValue2)ShapeHost.atkf.afrr[1]).ReadFirst());
                    }
                    else if (((AdjustValue2)ShapeHost.atkf.afrr[0]).ReadSecond() == 327 &&
                        ((AdjustValue2)ShapeHost.atkf.afrr[1]).ReadSecond() == 329)
                    {
                        adjustX = Convert.ToInt32(((AdjustValue2)ShapeHost.atkf.afrr[0]).ReadFirst());
                        adjustY = 25920;
                    }
                    else if (((AdjustValue2)ShapeHost.atkf.afrr[0]).ReadSecond() == 328 &&
                        ((AdjustValue2)ShapeHost.atkf.afrr[1]).ReadSecond() == 329)
                    {
                        adjustX = 1350;
                        adjustY = Convert.ToInt32(((AdjustValue2)ShapeHost.atkf.afrr[0]).ReadFirst());
                    }
                    break;

                // Three or more entries are ignored, and both defaults are used.
                default:
                    adjustX = 1350;
                    adjustY = 25920;
                    break;
            }
            // This is stored even when both values are 0, so the geometry below sees exactly what
            // the switch produced.
            AdjustValues = new int[] { adjustX, adjustY };
        }

        // Adjust values are in 1/21600 of the bounds, so width 400 with adjustX 1350 gives tipX
        // 25. Math.Abs keeps the result non-negative.
        tipX = Math.Abs(bounds.Width * (adjustX / 21600f));
        tipY = Math.Abs(bounds.Height * (adjustY / 21600f));
        pen = PaintFactory.hdl(ShapeHost.atkq());

        // A plain rectangle is drawn only when both values are positive and fall inside the
        // bounds. The default adjustY of 25920 gives tipY equal to 1.2 times the height, so the
        // defaults take the callout path for any nonzero height.
        if (adjustX > 0 && adjustY > 0 &&
            tipX <= bounds.Width && tipY <= bounds.Height)
        {
            // The outline is drawn first, and the fill goes over the same rectangle when xdh() is
            // false. The GraphicsPath only gives the brush factory the area to cover.
            if (!ShapeHost.atkq().awvf())
            {
                Canvas2.__n5feceb66ffc86f38d952786c(pen, bounds);
            }
            if (!ShapeHost.atkx().xdh())
            {
                GraphicsPath path = new GraphicsPath();
                path.AddRectangle(bounds);
                Brush brush = PaintFactory.hdl(ShapeHost.atkx(), path);
                Canvas2.__n5feceb66ffc86f38d952786c(brush, bounds);
            }
            RenderTextArea();
            return;
        }

        // The tables use a 21600 by 21600 grid. int.MinValue is passed for two arguments, the same
        // value as IntMinimum.
        geometry = new PathDefinition(PathVertices, PathSegments, Guides, AdjustValues, TextBoxes, 21600, 21600, int.MinValue, int.MinValue, ConnectionPoints);

        // When xdk() is true, the host's xdi colour is set to white before it is read back for the
        // shape.
        if (ShapeHost.atkx().xdk())
        {
            ShapeHost.atkx().xdi(Color.White);
        }

        PresetShape shape = new PresetShape(ShapeKind4.WedgeEllipseCallout,
            left, top, width,
            height, ShapeHost.atkq().awvi(),
            ShapeHost.atkq().awvm(), ShapeHost.atkx().xdi(),
            geometry);

        // Rotation is set before Draw, so the rotation applies when the path is drawn.
        shape.Rotation((float)ShapeHost.atkv());
        shape.Draw(Canvas2, ShapeHost, bounds);
        RenderTextArea();
    }

    /// <summary>
    /// Places the text inside the host rectangle from atkw(), shrinks it for the outline and shifts
    /// it for alignment.
    /// </summary>
    internal override void RenderTextArea()
    {
        float offset = 0;

        Canvas2.__n4e07408562bedb8b60ce05c1();

        // The area moves by a quarter of the shape's size and takes half its size. X 0 with width
        // 400 gives X 100 and width 200.
        RectangleF textArea = new RectangleF(
            ShapeHost.atkw().X + ShapeHost.atkw().Width / 4f,
            ShapeHost.atkw().Y + ShapeHost.atkw().Height / 4f,
            ShapeHost.atkw().Width / 2f,
            ShapeHost.atkw().Height / 2f);

        if (!ShapeHost.atkq().awvf())
        {
            // Shrinks each side by half the awvm() value, so a value of 4 cuts 2 from every edge
            // and the area loses 4 in each dimension. This happens under the same awvf() test as
            // the outline above.
            textArea.Inflate(-(ShapeHost.atkq().awvm() / 2f), -(ShapeHost.atkq().awvm() / 2f));
        }

        offset = PaintFactory.hdl(ShapeHost.atky());

        // Left alignments move the start right by offset, and right alignments cut the width
        // instead. Any other alignment leaves the area as it is.
        switch (ShapeHost.atla())
        {
            case ShapeKind3.Left:
            case ShapeKind3.LeftTop:
                textArea.X += offset;
                break;
            case ShapeKind3.Right:
            case ShapeKind3.RightTop:
                textArea.Width -= offset;
                break;
        }
        // The extra offsets from atkm() are applied last, after alignment.
        textArea.X += (float)ShapeHost.atkm().adly();
        textArea.Y += (float)ShapeHost.atkm().adma();
        PaintFactory.hdl(Canvas2, ShapeHost,
            textArea, ShapeHost.atlj(), ShapeHost.atle(),
            ShapeHost.atky(), ShapeHost.atkz(),
            ShapeHost.atla(), ShapeHost.atlb());
    }

    /// <summary>
    /// Builds the shared tables once, before the class is first used.
    /// </summary>
    static PresetShape2()
    {
        PathVertices = new Point[]  { new Point(0, 0),new Point(21600, 21600),new Point(-2147483648, -2147483647),
             new Point(-2147483646, -2147483645),new Point(-2147483644,-2147483643) };
        PathSegments =   new ushort[] {46340, 1, 24576, 32768};
        // Eight connection points in the grid lie around the ellipse edge, starting at top centre
        // (10800,0). Like the last vertices, the final point holds values near int.MinValue.
        ConnectionPoints = new Point[] {  new Point(10800,0),new Point(3160,3160),new Point(0,10800),new Point(3160,18440),new Point(10800,21600)
            ,new Point(18440,18440),new Point(21600,10800),new Point(18440,3160),new Point(-2147483644,-2147483643)};
        Guides = new GuideDefinition[] { new GuideDefinition(16384, 10800, (short)1030, (short)0), 
            new GuideDefinition(16384, 10800, (short)1031, (short)0),
            new GuideDefinition(16384, 10800, (short)1032, (short)0),
            new GuideDefinition(16384, 10800, (short)1033,(short)0),
            new GuideDefinition(8192, (short)327, (short)0, (short)0),
            new GuideDefinition(8192, (short)328, (short)0, (short)0),
            new GuideDefinition(16393, 10800, (short)1034 ,(short)0),
            new GuideDefinition(16394,10800, (short)1034, (short)0),
            new GuideDefinition(16393, 10800, (short)1035, (short)0),
            new GuideDefinition(16394, 10800, (short)1035, (short)0),
            new GuideDefinition(8206,(short)1036, (short)0, (short)11),
            new GuideDefinition(8206, (short)1036, (short)11, (short)0),
            new GuideDefinition(24584, (short)1038, (short)1037, (short)0 ),
            new GuideDefinition(8192, (short)327, (short)0, (short)10800),new GuideDefinition(8192, (short)328 ,(short)0, (short)10800) };
        // A single text rectangle from (3200,3200) to (18400,18400) of the grid. It is passed only
        // to PathDefinition, and RenderTextArea computes its own rectangle.
        TextBoxes = new ConnectionSite[] { new ConnectionSite(new Point(3200, 3200), new Point(18400, 18400)) };
    }
}
