/*
 * Renders a preset shape from fixed geometry tables in a 21600-unit coordinate space, with four
 * adjustment values read from the node's guides by id. Draw collects the adjustments, then builds
 * a PresetShapeGuides from the static tables and those values. It passes that to a ShapeFrame,
 * which applies rotation and renders into the shape's rectangle. The static constructor fills the
 * tables once for every instance.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PresetShape : ShapeBase
{
    /// <summary>
    /// Passed twice to the PresetShapeGuides constructor as limit arguments alongside the 21600
    /// width and height.
    /// </summary>
    internal const int UnboundedValue = -2147483648;
    private static readonly Point[] Vertices;
    private static readonly ushort[] Segments;
    private static readonly Point[] ConnectionPoints;
    private static readonly GuideDefinition[] Formulas;
    private static readonly GuideRectangle[] TextRectangles;
    /// <summary>
    /// These defaults match the ones Draw falls back to. The field keeps its last assigned values,
    /// so a later draw with no guides reuses what an earlier draw read.
    /// </summary>
    private int[] adjustments = new int[] { -1800, 24300, -1800, 4050 };

    internal PresetShape(ShapeContext context, float x, float y, DiagramNode node)
         : base(context, x, y, node)
    {
    }

    internal override void Draw()
    {
        PresetShapeGuides escher;
        // Catalog position and size are truncated to whole units before building both the frame
        // and the render rectangle.
        int num = (int)this.PresetCatalog.X();
        int num2 = (int)this.PresetCatalog.Y();
        int num3 = (int)this.PresetCatalog.Width();
        int num4 = (int)this.PresetCatalog.Height();
        RectangleF rect = new RectangleF((float)num, (float)num2, (float)num3, (float)num4);
        this.ShapeCanvas.GetSmoothingMode();
        this.ShapeCanvas.SetSmoothingMode(SmoothingMode.AntiAlias);
        ArrayList guides = this.PresetCatalog.Guides.Items;
        int num5 = -1800;
        int num6 = 0x5eec;
        int num7 = -1800;
        int num8 = 0xfd2;
        // When any guides exist, all four adjustments are rebuilt: ids 0x147 to 0x14a fill slots 0
        // to 3, and any id not present keeps its default. If an id repeats, the last matching
        // guide wins.
        if (0 < guides.Count)
        {
            foreach (ShapeGuide current in guides)
            {
                if (0x147 == current.Id())
                {
                    num5 = Convert.ToInt32(current.Value());
                }
                if (0x148 == current.Id())
                {
                    num6 = Convert.ToInt32(current.Value());
                }
                if (0x149 == current.Id())
                {
                    num7 = Convert.ToInt32(current.Value());
                }
                if (0x14a == current.Id())
                {
                    num8 = Convert.ToInt32(current.Value());
                }
            }
            this.adjustments = new int[] { num5, num6, num7, num8 };
        }
        escher = new PresetShapeGuides(Vertices, Segments, Formulas, this.adjustments, TextRectangles, 0x5460, 0x5460,
            UnboundedValue, UnboundedValue, ConnectionPoints);
        // The shape is rendered only when the connector does not use a path; otherwise the fill
        // color is set to white and only the text is drawn.
        if (!this.PresetCatalog.Connector().UsesPath())
        {
            ShapeFrame shape = new ShapeFrame(ShapeKind6.Callout90, num, num2, num3, num4, this.PresetCatalog.Metrics().LineWidth(),
                this.PresetCatalog.Metrics().LineColor(), this.PresetCatalog.Connector().FillColor(), escher);
            // Rotation is applied to the frame before Render so the rendered outline reflects it.
            shape.Rotate((float)this.PresetCatalog.Rotation());
            shape.Render(this.ShapeCanvas, this.PresetCatalog, rect);
        }
        else
        {
            this.PresetCatalog.Connector().FillColor(Color.White);
        }
        this.DrawText();
    }

    /// <summary>
    /// Builds the shared tables once. Vertex 0 stays at the default (0,0), and vertices 1 to 4 walk
    /// the corners of the 21600 square.
    /// </summary>
    static PresetShape()
    {
        Point[] pointArray1 = new Point[7];
        pointArray1[1] = new Point(0x5460, 0);
        pointArray1[2] = new Point(0x5460, 0x5460);
        pointArray1[3] = new Point(0, 0x5460);
        pointArray1[4] = new Point(0, 0);
        pointArray1[5] = new Point(-2147483648, -2147483647);
        pointArray1[6] = new Point(-2147483646, -2147483645);
        Vertices = pointArray1;
        Segments = new ushort[] { 4, 0x6000, 0x8010, 1, 0xaa00, 0x8000 };
        // The first four connection points are the midpoints of the top, left, bottom and right
        // edges of the 21600 square.
        Point[] pointArray2 = new Point[5];
        pointArray2[0] = new Point(0x2a30, 0);
        pointArray2[1] = new Point(0, 0x2a30);
        pointArray2[2] = new Point(0x2a30, 0x5460);
        pointArray2[3] = new Point(0x5460, 0x2a30);
        pointArray2[4] = new Point(-2147483648, -2147483647);
        ConnectionPoints = pointArray2;
        // Each of the eight formulas uses the same operation code with one id from 0x147 to 0x14e
        // and zero for the other two arguments.
        GuideDefinition[] definitions = new GuideDefinition[8];
        definitions[0] = new GuideDefinition(0x2000, 0x147, 0, 0);
        definitions[1] = new GuideDefinition(0x2000, 0x148, 0, 0);
        definitions[2] = new GuideDefinition(0x2000, 0x149, 0, 0);
        definitions[3] = new GuideDefinition(0x2000, 0x14a, 0, 0);
        definitions[4] = new GuideDefinition(0x2000, 0x14b, 0, 0);
        definitions[5] = new GuideDefinition(0x2000, 0x14c, 0, 0);
        definitions[6] = new GuideDefinition(0x2000, 0x14d, 0, 0);
        definitions[7] = new GuideDefinition(0x2000, 0x14e, 0, 0);
        Formulas = definitions;
        // A single text rectangle covers the whole 21600 square, so text uses the full shape area.
        TextRectangles = new GuideRectangle[] { new GuideRectangle(0, 0, 0x5460, 0x5460) };
    }
}
