/*
 * Draws a fixed custom outline from static tables of vertices, segment codes, formulas, connection
 * points and a text rectangle, driven by three adjust values. Draw maps the shape's guide entries
 * onto those three slots by guide id or by position and keeps the result in an instance field. It
 * builds a ShapeGeometry3 from the tables and values, then hands it to a ShapeRenderer2 with the
 * line, fill and rotation from GameApi before drawing text through the base class. The static
 * constructor fills the tables once, and all instances share them.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
internal class CustomGeometryShape : AdjustableShapeBase
{
    /// <summary>
    /// Set once in the static constructor and passed unchanged to every ShapeGeometry3 built in
    /// Draw.
    /// </summary>
    private static readonly System.Drawing.Point[] vertices;

    private static readonly ushort[] segmentInfo;

    private static readonly System.Drawing.Point[] connectionPoints;

    private static readonly PathSegment[] formulas;

    private static readonly TextRectangle[] textRectangles;

    /// <summary>
    /// Same value as the two -2147483648 arguments passed to ShapeGeometry3 in Draw.
    /// </summary>
    internal const int MinimumInt = -2147483648;

    /// <summary>
    /// These defaults hold until a Draw call finds adjust values. A later call with an empty list
    /// keeps whatever an earlier call stored.
    /// </summary>
    private int[] adjustValues = new int[]
    {
        13000,
        19400,
        14400
    };

    internal CustomGeometryShape(RenderContext3 context, float x, float y, ShapeStyle3 style)
    : base(context, x, y, style)
    {
    }

    internal override void Draw()
    {
        // The int casts truncate position and size, so 10.9 becomes 10. The same truncated values
        // feed both shapeBounds and the renderer.
        int x = (int)this.GameApi.GetLeft();
        int y = (int)this.GameApi.GetTop();
        int width = (int)this.GameApi.GetWidth();
        int height = (int)this.GameApi.GetHeight();
        RectangleF shapeBounds = new RectangleF((float)x, (float)y, (float)width, (float)height);
        this.GraphicsContext.GetSmoothingMode();
        this.GraphicsContext.SetSmoothingMode(SmoothingMode.AntiAlias);
        int num = 0;
        int num2 = 0;
        int num3 = 0;
        System.Collections.ArrayList adjustList = this.GameApi.Geometry.AdjustValues;
        if (adjustList.Count > 0)
        {
            switch (adjustList.Count)
            {
                // A single entry's id picks its slot: 327 fills the first, 328 the second, and any
                // other id the third, while the other slots take their defaults. For example, id
                // 328 with value 21000 gives 13000, 21000, 14400.
                case 1:
                    if (((GuideEntry)adjustList[0]).GetId() == 327)
                    {
                        num = System.Convert.ToInt32(((GuideEntry)adjustList[0]).GetValue());
                        num2 = 19400;
                        num3 = 14400;
                    }
                    else
                    {
                        if (((GuideEntry)adjustList[0]).GetId() == 328)
                        {
                            num = 13000;
                            num2 = System.Convert.ToInt32(((GuideEntry)adjustList[0]).GetValue());
                            num3 = 14400;
                        }
                        else
                        {
                            num = 13000;
                            num2 = 19400;
                            num3 = System.Convert.ToInt32(((GuideEntry)adjustList[0]).GetValue());
                        }
                    }
                    break;

                // Two entries are matched only as the ordered id pairs (327,328), (327,329) or
                // (328,329), and the slot without an entry takes its default.
                case 2:
                    if (((GuideEntry)adjustList[0]).GetId() == 327 && ((GuideEntry)adjustList[1]).GetId() == 328)
                    {
                        num = System.Convert.ToInt32(((GuideEntry)adjustList[0]).GetValue());
                        num2 = System.Convert.ToInt32(((GuideEntry)adjustList[1]).GetValue());
                        num3 = 14400;
                    }
                    else
                    {
                        if (((GuideEntry)adjustList[0]).GetId() == 327 && ((GuideEntry)adjustList[1]).GetId() == 329)
                        {
                            num = System.Convert.ToInt32(((GuideEntry)adjustList[0]).GetValue());
                            num2 = 19400;
                            num3 = System.Convert.ToInt32(((GuideEntry)adjustList[1]).GetValue());
                        }
                        else
                        {
                            if (((GuideEntry)adjustList[0]).GetId() == 328 && ((GuideEntry)adjustList[1]).GetId() == 329)
                            {
                                num = 13000;
                                num2 = System.Convert.ToInt32(((GuideEntry)adjustList[0]).GetValue());
                                num3 = System.Convert.ToInt32(((GuideEntry)adjustList[1]).GetValue());
                            }
                        }
                    }
                    break;

                // Three entries are taken in list order without checking their ids.
                case 3:
                    num = System.Convert.ToInt32(((GuideEntry)adjustList[0]).GetValue());
                    num2 = System.Convert.ToInt32(((GuideEntry)adjustList[1]).GetValue());
                    num3 = System.Convert.ToInt32(((GuideEntry)adjustList[2]).GetValue());
                    break;

                // Four or more entries are ignored and all three defaults are used.
                default:
                    num = 13000;
                    num2 = 19400;
                    num3 = 14400;
                    break;
            }
            int[] array = new int[]
            {
                num,
                num2,
                num3
            };
            this.adjustValues = array;
        }
        // Rebuilt on every Draw from the shared static tables combined with this instance's
        // current adjustValues.
        ShapeGeometry3 geometry = new ShapeGeometry3(CustomGeometryShape.vertices, CustomGeometryShape.segmentInfo, CustomGeometryShape.formulas, this.adjustValues, CustomGeometryShape.textRectangles, 21600, 21600, -2147483648, -2147483648, CustomGeometryShape.connectionPoints);
        // An empty fill is set to white before the fill color is read for the renderer.
        if (this.GameApi.GetFill().IsEmpty())
        {
            this.GameApi.GetFill().SetColor(Color.White);
        }
        ShapeRenderer2 renderer = new ShapeRenderer2(ShapeKind2.CurvedDownArrow, x, y, width, height, this.GameApi.GetLine().GetColor(), this.GameApi.GetLine().GetWeight(), this.GameApi.GetFill().GetColor(), geometry);
        renderer.SetRotation((float)this.GameApi.GetRotation());
        // The truncated integer bounds are passed here, so rendering and the geometry share one
        // rectangle.
        renderer.Render(this.GraphicsContext, this.GameApi, shapeBounds);
        // Text is drawn after the outline so it appears on top.
        base.DrawContent();
    }

    /// <summary>
    /// Runs once before the type is first used. It fills 22 vertices, 11 segment codes, 5
    /// connection points, 23 formulas and 1 text rectangle.
    /// </summary>
    static CustomGeometryShape()
    {
        CustomGeometryShape.vertices = new System.Drawing.Point[]
        {
            new System.Drawing.Point(0, 0),
            new System.Drawing.Point(-2147483643, 43200),
            new System.Drawing.Point(0, 21600),
            new System.Drawing.Point(-2147483633, -2147483635),
            new System.Drawing.Point(-2147483642, 0),
            new System.Drawing.Point(-2147483634, 43200),
            new System.Drawing.Point(-2147483633, -2147483635),
            new System.Drawing.Point(-2147483642, 21600),
            new System.Drawing.Point(0, 21600),
            new System.Drawing.Point(0, 0),
            new System.Drawing.Point(-2147483643, 43200),
            new System.Drawing.Point(-2147483639, 0),
            new System.Drawing.Point(-2147483637, -2147483646),
            new System.Drawing.Point(-2147483631, -2147483646),
            new System.Drawing.Point(-2147483629, 21600),
            new System.Drawing.Point(-2147483630, -2147483646),
            new System.Drawing.Point(-2147483632, -2147483646),
            new System.Drawing.Point(-2147483642, 0),
            new System.Drawing.Point(-2147483634, 43200),
            new System.Drawing.Point(-2147483632, -2147483646),
            new System.Drawing.Point(-2147483640, 0),
            new System.Drawing.Point(-2147483639, 0)
        };
        CustomGeometryShape.segmentInfo = new ushort[]
        {
            42244,
            41732,
            1,
            24576,
            32770,
            42244,
            4,
            41732,
            1,
            24576,
            32768
        };
        CustomGeometryShape.connectionPoints = new System.Drawing.Point[]
        {
            new System.Drawing.Point(-2147483633, 0),
            new System.Drawing.Point(-2147483626, 21600),
            new System.Drawing.Point(-2147483631, -2147483646),
            new System.Drawing.Point(-2147483629, 21600),
            new System.Drawing.Point(-2147483630, -2147483646)
        };
        // The first three formulas carry 327, 328 and 329, the same ids Draw matches guide entries
        // against when filling the adjust slots.
        CustomGeometryShape.formulas = new PathSegment[]
        {
            new PathSegment(8192, 327, 0, 0),
            new PathSegment(8192, 328, 0, 0),
            new PathSegment(8192, 329, 0, 0),
            new PathSegment(32768, 21600, 0, 328),
            new PathSegment(32768, 21600, 0, 329),
            new PathSegment(24576, 327, 1027, 0),
            new PathSegment(57344, 328, 328, 1031),
            new PathSegment(8192, 327, 21600, 0),
            new PathSegment(24576, 1033, 1030, 0),
            new PathSegment(8193, 1029, 1, 2),
            new PathSegment(40975, 1028, 21600, 1033),
            new PathSegment(24576, 1034, 1033, 0),
            new PathSegment(24591, 1030, 1029, 21600),
            new PathSegment(32768, 21600, 0, 1036),
            new PathSegment(24576, 1029, 1030, 0),
            new PathSegment(8193, 1038, 1, 2),
            new PathSegment(24576, 1035, 1030, 0),
            new PathSegment(40960, 1035, 0, 1027),
            new PathSegment(24576, 1040, 1027, 0),
            new PathSegment(24576, 1039, 1033, 0),
            new PathSegment(8193, 327, 2, 7),
            new PathSegment(40960, 328, 0, 1044),
            new PathSegment(8193, 1030, 1, 2)
        };
        CustomGeometryShape.textRectangles = new TextRectangle[]
        {
            new TextRectangle(-2147483628, 2900, -2147483627, 18700)
        };
    }
}
