/*
 * Builds a 17-vertex polygon whose tip sits at the top-centre or bottom-centre of a bounding
 * rectangle, and draws or measures text as glyph paths. ExtendedCrossShape reads the adjust-guide
 * list and the guide index from PresetCatalog. Each guide present becomes a distance scaled by the
 * bounds, and fixed fractions stand in for any guide that is absent. OutlinedTextRenderer keeps
 * the colour, brush and outline width set by its two style methods, and the latest call decides
 * whether DrawText fills solidly or strokes and fills. Finished paths go to the ShapeContext, and
 * TextMeasurer supplies bounds and the transformed outline width.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;



/// <summary>
/// The polygon's geometry depends only on the bounds passed in and on the shared PresetCatalog
/// state at the time of the call.
/// </summary>
class ExtendedCrossShape : ShapeBase
{
    /// <summary>
    /// Guide names matched against ShapeGuide.GetName(): 327 sets the horizontal value tempHF, 328
    /// sets tempN, and 329 sets the vertical value tempP.
    /// </summary>
    private const int GuideAdj1 = 327;
    private const int GuideAdj2 = 328;
    private const int GuideAdj3 = 329;

    internal ExtendedCrossShape(ShapeContext _pageObj, float _x, float _y, DiagramNode _globalVariableObj)
        : base(_pageObj, _x, _y, _globalVariableObj)
    {
    }

    /// <summary>
    /// Works out three distances (tempHF, tempN, tempP), derives the vertex offsets from them, then
    /// lists the vertices in one of two mirrored orders.
    /// </summary>
    internal override GraphicsPath pprivPrepareGraphicsPath(RectangleF rcBounds)
    {
        float tempX = rcBounds.X;
        float tempY = rcBounds.Y;
        float tempWidth = rcBounds.Width;
        float tempHeight = rcBounds.Height;

        float tempHF = 0f;
        float tempP = 0f;
        float tempN = 0f;
        float adj1Val = 0f;
        float adj2Val = 0;

        int arrayAdjCount = 0;
        // The number of guides picks the branch below. Each guide value is divided by 21600 to
        // give a fraction of the width or height.
        arrayAdjCount = PresetCatalog.Guides.mfprArrayAdj.Count;

        switch (arrayAdjCount)
        {
            case 1:
                // With one guide, its name decides which of the three distances it overrides. The
                // other two keep their fixed fractions.
                if (((ShapeGuide)PresetCatalog.Guides.mfprArrayAdj[0]).GetName() == GuideAdj1)
                {
                    tempHF = tempWidth * (Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.mfprArrayAdj[0]).GetValue()) / 21600f);
                    tempN = tempWidth * 0.40097222f;
                    tempP = tempHeight * 0.28800926f;
                }
                else if (((ShapeGuide)PresetCatalog.Guides.mfprArrayAdj[0]).GetName() == GuideAdj2)
                {
                    tempHF = tempWidth * 0.29833335f;
                    tempN = tempWidth * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.mfprArrayAdj[0]).GetValue()) / 21600f;
                    tempP = tempHeight * 0.28800926f;
                }
                else
                {
                    // Any name other than 327 or 328 is treated as the vertical guide.
                    tempHF = tempWidth * 0.29833335f;
                    tempN = tempWidth * 0.40097222f;
                    tempP = tempHeight * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.mfprArrayAdj[0]).GetValue()) / 21600f;
                }
                break;
            // With two guides, only the orders (327,328), (327,329) and (328,329) are recognised.
            // Any other pair leaves all three distances at 0.
            case 2:
                if (((ShapeGuide)PresetCatalog.Guides.mfprArrayAdj[0]).GetName() == GuideAdj1
                    && ((ShapeGuide)PresetCatalog.Guides.mfprArrayAdj[1]).GetName() == GuideAdj2)
                {
                    tempHF = tempWidth * (Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.mfprArrayAdj[0]).GetValue()) / 21600);
                    tempN = tempWidth * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.mfprArrayAdj[1]).GetValue()) / 21600;
                    tempP = tempHeight * 0.28800926f;
                }
                else if (((ShapeGuide)PresetCatalog.Guides.mfprArrayAdj[0]).GetName() == GuideAdj1
                    && ((ShapeGuide)PresetCatalog.Guides.mfprArrayAdj[1]).GetName() == GuideAdj3)
                {
                    tempHF = tempWidth * (Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.mfprArrayAdj[0]).GetValue()) / 21600);
                    tempN = tempWidth * 0.40097222f;
                    tempP = tempHeight * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.mfprArrayAdj[1]).GetValue()) / 21600f;
                }
                else if (((ShapeGuide)PresetCatalog.Guides.mfprArrayAdj[0]).GetName() == GuideAdj2
                    && ((ShapeGuide)PresetCatalog.Guides.mfprArrayAdj[1]).GetName() == GuideAdj3)
                {
                    tempHF = tempWidth * 0.29833335f;
                    tempN = tempWidth * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.mfprArrayAdj[0]).GetValue()) / 21600f;
                    tempP = tempHeight * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.mfprArrayAdj[1]).GetValue()) / 21600f;
                }
                break;
            case 3:
                // With three guides, the values are taken by position and their names are not
                // checked.
                tempHF = tempWidth * (Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.mfprArrayAdj[0]).GetValue()) / 21600);
                tempN = tempWidth * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.mfprArrayAdj[1]).GetValue()) / 21600;
                tempP = tempHeight * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.mfprArrayAdj[2]).GetValue()) / 21600;
                break;
            default:
                // Used for zero guides or more than three.
                tempHF = tempWidth * 0.29833335f;
                tempN = tempWidth * 0.40097222f;
                tempP = tempHeight * 0.28800926f;
                break;
        }



        // Example for a 100×100 box with defaults: tempN=40.097, so adj1Val=19.806;
        // temp=(100-59.667)/2=20.167; tempV08=50-28.801=21.199; tempV10=9.903; tempV11=18.898;
        // tempV12=50-9.903=40.097, which always equals tempN.
        adj1Val = tempWidth - tempN * 2f;

        adj2Val = tempP;
        float temp = (tempWidth - tempHF * 2f) / 2f;

        float tempV08 = tempWidth / 2 - adj2Val;
        float tempV09 = temp;
        float tempV10 = adj1Val / 2;
        float tempV11 = adj2Val - adj1Val / 2;
        float tempV12 = tempWidth / 2 - tempV10;


        // If GuideIndex is not 1 to 4, this array is never replaced, so all 17 points stay at
        // (0,0).
        PointF[] points = new PointF[17];
        switch (PresetCatalog.GuideIndex)
        {
            case 1:
            case 4:
                // The first three points form the tip at the top-centre (tempX+tempWidth/2,
                // tempY). The rest go clockwise down the right side, across the bottom and up the
                // left side, ending at (tempV12, tempV09).
                points = new PointF[]{
				new PointF(tempX+tempV08	,tempY+tempV09),
				new PointF(tempX + tempWidth/2,tempY),
				new PointF(tempX+tempWidth-tempV08	,tempY+tempV09),
				new PointF(tempX+tempWidth-tempV12	,tempY+tempV09),

				new PointF(tempX+tempWidth-tempV12	,tempY+tempHeight-tempV11-2*tempV10),
				new PointF(tempX+tempWidth-tempV09	,tempY+tempHeight-tempV11-2*tempV10),

				new PointF(tempX+tempWidth-tempV09	,tempY+tempHeight-2*tempV11-2*tempV10),

				new PointF(tempX+tempWidth,tempY + tempHeight - tempV11 - tempV10),

				new PointF(tempX+tempWidth-tempV09	,tempY + tempHeight),
				new PointF(tempX+tempWidth-tempV09	,tempY + tempHeight - tempV11),
				new PointF(tempX+tempV09	,tempY + tempHeight - tempV11),
				new PointF(tempX+tempV09,tempY + tempHeight),

				new PointF(tempX ,tempY + tempHeight - tempV11 - tempV10),

				new PointF(tempX+tempV09,tempY + tempHeight -  2*tempV11 - 2*tempV10),
				new PointF(tempX+tempV09,tempY + tempHeight -  tempV11 - 2*tempV10),
				new PointF(tempX+tempV12,tempY + tempHeight -  tempV11 - 2*tempV10),

				new PointF(tempX+tempV12,tempY + tempV09),
			};
                break;
            case 2:
            case 3:
                // The same vertex sequence mirrored top to bottom, so the tip sits at the
                // bottom-centre and the side points are measured from the top edge.
                points = new PointF[]{
				new PointF(tempX+tempV08	,tempY+tempHeight-tempV09),
				new PointF(tempX + tempWidth/2,tempY+tempHeight),
				new PointF(tempX+tempWidth-tempV08	,tempY+tempHeight-tempV09),
				new PointF(tempX+tempWidth-tempV12	,tempY+tempHeight-tempV09),

				new PointF(tempX+tempWidth-tempV12	,tempY+tempV11+adj1Val),
				new PointF(tempX+tempWidth-tempV09	,tempY+tempV11+adj1Val),

				new PointF(tempX+tempWidth-tempV09	,tempY+2*adj2Val),

				new PointF(tempX+tempWidth,tempY + adj2Val),

				new PointF(tempX+tempWidth-tempV09	,tempY),
				new PointF(tempX+tempWidth-tempV09	,tempY + tempV11),
				new PointF(tempX+tempV09	,tempY + tempV11),
				new PointF(tempX+tempV09,tempY),

				new PointF(tempX ,tempY + adj2Val),

				new PointF(tempX+tempV09,tempY + 2*adj2Val),
				new PointF(tempX+tempV09,tempY + 2*adj2Val - tempV11),
				new PointF(tempX+tempV12,tempY + 2*adj2Val - tempV11),

				new PointF(tempX+tempV12,tempY + tempHeight - tempV09),
			};
                break;
        }
        GraphicsPath grPath = new GraphicsPath();
        // AddPolygon closes the figure, so the last point joins back to the first.
        grPath.AddPolygon(points);
        return grPath;
    }

}


/// <summary>
/// Renders text by turning it into a GraphicsPath and queuing that path on a ShapeContext, rather
/// than drawing glyphs directly.
/// </summary>
class OutlinedTextRenderer : TextRendererBase
{

    protected Color mClrText, OutlineColor;
    protected int OutlineWidth;
    protected Brush mbrInterior;
    protected bool mbSolidText;

    /// <summary>
    /// Defaults to solid mode with a 2-unit outline width. No text colour is set until
    /// SetColorStyle is called.
    /// </summary>
    public OutlinedTextRenderer()
    {
        this.OutlineWidth = 2;
        this.mbrInterior = null;
        this.mbSolidText = true;
    }

    /// <summary>
    /// Switches to solid mode. The border colour and width are stored, but DrawText uses only
    /// mClrText in this mode.
    /// </summary>
    public void SetColorStyle(Color clrText, Color clrBorder, int nBorderWidth)
    {
        this.mClrText = clrText;
        this.mbSolidText = true;
        this.OutlineColor = clrBorder;
        this.OutlineWidth = nBorderWidth;
    }

    /// <summary>
    /// Switches to outlined mode. DrawText then strokes the glyphs with the border pen and fills
    /// them with brInterior.
    /// </summary>
    public void SetBrushStyle(Brush brInterior, Color clrBorder, int nBorderWidth)
    {
        this.mbrInterior = brInterior;
        this.mbSolidText = false;
        this.OutlineColor = clrBorder;
        this.OutlineWidth = nBorderWidth;
    }

    /// <summary>
    /// Lays out the string starting at pt. In outlined mode, the pen path is queued before the
    /// interior fill on the same path.
    /// </summary>
    public bool DrawText(ShapeContext _pageObj, FontFamily family, FontStyle style, int emSize, string strText, Point pt, StringFormat formatObj)
    {
        GraphicsPath gpPath = new GraphicsPath();
        gpPath.AddString(strText, family, (int)style, (float)emSize, pt, (StringFormat)formatObj);

        // A new Pen or SolidBrush is created on each call and passed to pprvAddPath.
        if (this.mbSolidText == false)
        {
            Pen penBorder = new Pen(this.OutlineColor, (float)this.OutlineWidth);
            penBorder.LineJoin = LineJoin.Round;
            _pageObj.pprvAddPath(penBorder, gpPath);
            _pageObj.pprvAddPath(mbrInterior, gpPath);
        }
        else
        {
            SolidBrush brush = new SolidBrush(this.mClrText);
            _pageObj.pprvAddPath(brush, gpPath);
        }
        return true;
    }

    /// <summary>
    /// Same as the point overload, except the string is laid out and wrapped inside rect according
    /// to formatObj.
    /// </summary>
    public bool DrawText(ShapeContext _pageObj, FontFamily family, FontStyle style, int emSize, string strText, Rectangle rect, StringFormat formatObj)
    {
        GraphicsPath gpPath = new GraphicsPath();
        gpPath.AddString(strText, family, (int)style, (float)emSize, rect, formatObj);

        if (this.mbSolidText == false)
        {
            Pen penBorder = new Pen(this.OutlineColor, (float)this.OutlineWidth);
            penBorder.LineJoin = LineJoin.Round;
            _pageObj.pprvAddPath(penBorder, gpPath);
            _pageObj.pprvAddPath(mbrInterior, gpPath);
        }
        else
        {
            SolidBrush brush = new SolidBrush(this.mClrText);
            _pageObj.pprvAddPath(brush, gpPath);
        }
        return true;
    }

    /// <summary>
    /// Builds the same glyph path as DrawText without queuing it. It returns false as soon as
    /// either TextMeasurer call fails.
    /// </summary>
    public bool MeasureText(ShapeContext _pageObj, FontFamily family, FontStyle style, int emSize, string strText, Point pt, StringFormat formatObj, ref float outUpBoundsX, ref float outUpBoundsY)
    {
        GraphicsPath gpPath = new GraphicsPath();
        gpPath.AddString(strText, family, (int)style, (float)emSize, pt, formatObj);

        // The outputs are seeded with the start point before MeasurePathBounds updates them by
        // reference.
        outUpBoundsX = (float)pt.X;
        outUpBoundsY = (float)pt.Y;
        if (TextMeasurer.MeasurePathBounds(_pageObj, gpPath, ref outUpBoundsX, ref outUpBoundsY) == false)
            return false;

        float dx = 0, dy = 0;
        // Converts OutlineWidth along the x axis through the context's transform. Its x component
        // is added to both bounds so the stroke is counted, and dy is not read.
        if (TextMeasurer.TransformDistance(_pageObj, (float)this.OutlineWidth, 0, ref dx, ref dy) == false) return false;
        outUpBoundsX = outUpBoundsX + dx;
        outUpBoundsY = outUpBoundsY + dx;
        return true;
    }

    public bool MeasureText(ShapeContext _pageObj, FontFamily family, FontStyle style, int emSize, string strText, Rectangle rect, StringFormat formatObj, ref float outUpBoundsX, ref float outUpBoundsY)
    {
        GraphicsPath gpPath = new GraphicsPath();
        gpPath.AddString(strText, family, (int)style, (float)emSize, rect, formatObj);

        // This overload seeds the outputs with the rectangle's size rather than its position,
        // before the path bounds are measured.
        outUpBoundsX = (float)rect.Width;
        outUpBoundsY = (float)rect.Height;
        if (TextMeasurer.MeasurePathBounds(_pageObj, gpPath, ref outUpBoundsX, ref outUpBoundsY) == false)
            return false;

        float dx = 0, dy = 0;
        // The outline adjustment here matches the point overload: the transformed dx is added to
        // both outputs.
        if (TextMeasurer.TransformDistance(_pageObj, (float)this.OutlineWidth, 0, ref dx, ref dy) == false) return false;
        outUpBoundsX = outUpBoundsX + dx;
        outUpBoundsY = outUpBoundsY + dx;
        return true;
    }
}
