/*
 * Draws a ribbon as five separately filled and outlined pieces: a central panel, two end pieces
 * and two small curls joining them. The constructor mirrors ShapeCanvas according to
 * PresetCatalog.GuideIndex. FillShape asks GetOperatorPath for pieces 0 to 4. Each call recomputes
 * two shared fields from the guides and builds that piece from them.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RibbonShape : ShapeBase
{
    /// <summary>
    /// Distance from the centre to each inner edge of the central panel; rewritten by every
    /// GetOperatorPath call. Its default is width / 3 * 18753 / 21600.
    /// </summary>
    private float m_delwidOrdelh;
    /// <summary>
    /// Depth of the lower strip holding the ends and curls; rewritten by every GetOperatorPath
    /// call. Its default is height * 5452 / 21600.
    /// </summary>
    private float m_delyOrdelx;

    internal RibbonShape(ShapeContext context, float width, float height, DiagramNode node)
        : base(context, width, height, node)
    {
        // The transform is applied before any drawing, so all later fills and outlines are
        // mirrored. Index 1 flips top to bottom, 3 flips both axes and 4 flips left to right;
        // other values leave the canvas unchanged.
        switch (PresetCatalog.GuideIndex)
        {
            case 0:
                break;
            case 1:
                Matrix m = new Matrix(1, 0, 0, -1, 0, PresetCatalog.ContentBounds().Height);
                ShapeCanvas.Transform(m);
                break;
            case 2:
                break;
            case 3:
                Matrix m1 = new Matrix(-1, 0, 0, -1, PresetCatalog.ContentBounds().Width, PresetCatalog.ContentBounds().Height);
                ShapeCanvas.Transform(m1);
                break;
            case 4:
                Matrix m2 = new Matrix(-1, 0, 0, 1, PresetCatalog.ContentBounds().Width, 0);
                ShapeCanvas.Transform(m2);
                break;
        }
    }

    internal override void FillShape()
    {
        // Pieces use the preset's own bounds, so the height passed down equals
        // PresetCatalog.Height() and bandHeight equals the computed strip depth.
        float num = PresetCatalog.X();
        float num2 = PresetCatalog.Y();
        float width = PresetCatalog.Width();
        float height = PresetCatalog.Height();
        RectangleF rect = new RectangleF(num, num2, width, height);
        GraphicsPath path = new GraphicsPath();
        path.AddRectangle(rect);
        BrushFactory3.GetBrush(PresetCatalog.Connector(), path);
        Pen fillPen = BrushFactory3.GetPen(PresetCatalog.Metrics());
        GraphicsPath graphicsPath = GetOperatorPath(num, num2, width, height, 0);
        Brush brush = BrushFactory3.GetBrush(PresetCatalog.Connector(), graphicsPath);
        GraphicsPath graphicsPath2 = GetOperatorPath(num, num2, width, height, 1);
        Brush brush2 = BrushFactory3.GetBrush(PresetCatalog.Connector(), graphicsPath2);
        GraphicsPath graphicsPath3 = GetOperatorPath(num, num2, width, height, 2);
        Brush brush3 = BrushFactory3.GetBrush(PresetCatalog.Connector(), graphicsPath3);
        GraphicsPath graphicsPath4 = GetOperatorPath(num, num2, width, height, 3);
        // Only the two curl pieces get brushes with the extra arguments 0.8 and 0.
        Brush brush4 = BrushFactory3.GetBrush(PresetCatalog.Connector(), graphicsPath4, 0.8F, 0F);
        GraphicsPath graphicsPath5 = GetOperatorPath(num, num2, width, height, 4);
        Brush brush5 = BrushFactory3.GetBrush(PresetCatalog.Connector(), graphicsPath5, 0.8F, 0F);
        // All fills run before any outline, so no fill covers a stroked edge. Each pass is skipped
        // on its own when the connector is empty or the metrics are hidden.
        if (!PresetCatalog.Connector().IsEmpty())
        {
            ShapeCanvas.FillPath(brush, graphicsPath);
            ShapeCanvas.FillPath(brush2, graphicsPath2);
            ShapeCanvas.FillPath(brush3, graphicsPath3);
            ShapeCanvas.FillPath(brush4, graphicsPath4);
            ShapeCanvas.FillPath(brush5, graphicsPath5);
        }
        if (!PresetCatalog.Metrics().IsHidden())
        {
            ShapeCanvas.DrawPath(fillPen, graphicsPath);
            ShapeCanvas.DrawPath(fillPen, graphicsPath2);
            ShapeCanvas.DrawPath(fillPen, graphicsPath3);
            ShapeCanvas.DrawPath(fillPen, graphicsPath4);
            ShapeCanvas.DrawPath(fillPen, graphicsPath5);
        }
        base.FinishDrawing();
    }

    internal GraphicsPath GetOperatorPath(float xOffSet, float yOffSet, float width, float height, int i)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        // With two guides, the first sets the strip depth as a fraction of height and the second
        // sets the panel half-width as (21600 - value) / 21600 of a third of the width. With one
        // guide, formula id 327 makes it the depth and 328 the half-width, and the other keeps its
        // default.
        if (PresetCatalog.Guides.Values.Count == 2)
        {
            m_delyOrdelx = PresetCatalog.Height() * System.Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Values[0]).GetValue()) / 21600F;
            m_delwidOrdelh = PresetCatalog.Width() / 3F * System.Convert.ToSingle(21600F - ((ShapeGuide)PresetCatalog.Guides.Values[1]).GetValue()) / 21600F;
        }
        else if (PresetCatalog.Guides.Values.Count == 1)
        {
            if (((ShapeGuide)PresetCatalog.Guides.Values[0]).GetFormulaId() == 327)
            {
                m_delyOrdelx = PresetCatalog.Height() * System.Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Values[0]).GetValue()) / 21600F;
            }
            else
            {
                m_delyOrdelx = PresetCatalog.Height() * 5452F / 21600F;
            }

            if (((ShapeGuide)PresetCatalog.Guides.Values[0]).GetFormulaId() == 328)
            {
                m_delwidOrdelh = PresetCatalog.Width() / 3F * System.Convert.ToSingle(21600F - ((ShapeGuide)PresetCatalog.Guides.Values[0]).GetValue()) / 21600F;
            }
            else
            {
                m_delwidOrdelh = PresetCatalog.Width() / 3F * 18753F / 21600F;
            }
        }
        else
        {
            m_delyOrdelx = PresetCatalog.Height() * 5452F / 21600F;
            m_delwidOrdelh = PresetCatalog.Width() / 3F * 18753F / 21600F;
        }

        // Defaults with width 300 and height 100 give a half-width of 86.82, so inset = 150 -
        // 86.82 = 63.18, and a depth of 25.24, so bandTop = 74.76.
        float inset = width / 2F - m_delwidOrdelh;
        float bandTop = height - m_delyOrdelx;
        float bandHeight = height - bandTop;

        // AddArc angles run clockwise from the x axis, and a negative sweep turns
        // counterclockwise. Corner ellipses are 0.0555 of the width wide and half the strip deep,
        // so lines meet them at 0.0277.
        switch (i)
        {
            case 0:
                // Piece 0, the panel: first a bottom edge at bandTop, then a second figure with
                // the sides and a rounded top. Both figures stay open, and filling closes each
                // with a straight line.
                graphicsPath.AddArc(xOffSet + inset, yOffSet + bandTop, 0.0555F * width, bandHeight / 2, 180, 90);
                graphicsPath.AddLine(xOffSet + inset + 0.0277F * width, yOffSet + bandTop,
                    xOffSet + width - 0.0277F * width - inset, yOffSet + bandTop);
                graphicsPath.AddArc(xOffSet + width - 0.0555F * width - inset, yOffSet + bandTop, 0.0555F * width, bandHeight / 2, -90, 90);
                graphicsPath.StartFigure();
                graphicsPath.AddLine(xOffSet + width - inset, yOffSet + height - 3 * bandHeight / 4, xOffSet + width - inset, yOffSet + bandHeight / 4);
                graphicsPath.AddArc(xOffSet + width - 0.0555F * width - inset, yOffSet, 0.0555F * width, bandHeight / 2, 0, -90);
                graphicsPath.AddLine(xOffSet + width - inset - 0.0277F * width, yOffSet, xOffSet + inset + 0.0277F * width, yOffSet);
                graphicsPath.AddArc(xOffSet + inset, yOffSet, 0.0555F * width, bandHeight / 2, 270, -90);
                graphicsPath.AddLine(xOffSet + inset, yOffSet + bandHeight / 4, xOffSet + inset, yOffSet + height - 3 * bandHeight / 4);
                break;
            case 1:
                // Piece 1, the left end: runs in to the inset, down into a curl, and back through
                // a notch pointing in at 0.125 of the width.
                graphicsPath.AddLine(xOffSet, yOffSet + bandHeight, xOffSet + inset, yOffSet + bandHeight);
                graphicsPath.AddLine(xOffSet + inset, yOffSet + bandHeight, xOffSet + inset, yOffSet + height - 3 * bandHeight / 4);
                graphicsPath.AddArc(xOffSet + inset, yOffSet + bandTop, 0.0555F * width, bandHeight / 2, 180, -90);
                graphicsPath.AddLine(xOffSet + inset + 0.0277F * width, yOffSet + height - bandHeight / 2,
                    xOffSet + inset + 0.1F * width, yOffSet + height - bandHeight / 2);
                graphicsPath.AddArc(xOffSet + inset + 0.0722F * width, yOffSet + bandTop + bandHeight / 2, 0.0555F * width, bandHeight / 2, 270, 180);
                graphicsPath.AddLine(xOffSet, yOffSet + height, xOffSet + 0.125F * width, yOffSet + bandHeight + bandTop / 2);
                graphicsPath.AddLine(xOffSet + 0.125F * width, yOffSet + bandHeight + bandTop / 2, xOffSet, yOffSet + bandHeight);
                graphicsPath.CloseFigure();
                break;
            case 2:
                // Piece 2 mirrors piece 1 on the right, with its notch at 0.875 of the width.
                graphicsPath.AddLine(xOffSet + width, yOffSet + bandHeight, xOffSet + width - inset, yOffSet + bandHeight);
                graphicsPath.AddLine(xOffSet + width - inset, yOffSet + bandHeight,
                    xOffSet + width - inset, yOffSet + height - 3 * bandHeight / 4);
                graphicsPath.AddArc(xOffSet + width - 0.0555F * width - inset, yOffSet + bandTop,
                    0.0555F * width, bandHeight / 2, 0, 90);
                graphicsPath.AddArc(xOffSet + width - inset - 0.1277F * width, yOffSet + bandTop + bandHeight / 2, 0.0555F * width, bandHeight / 2, 270, -180);
                graphicsPath.AddLine(xOffSet + width, yOffSet + height, xOffSet + 0.875F * width, yOffSet + bandHeight + bandTop / 2);
                graphicsPath.AddLine(xOffSet + 0.875F * width, yOffSet + bandHeight + bandTop / 2, xOffSet + width, yOffSet + bandHeight);
                graphicsPath.CloseFigure();
                break;
            case 3:
                // Piece 3 is the curl under the panel's left inner edge: two arcs, then an open
                // figure of two lines.
                graphicsPath.AddArc(xOffSet + inset, yOffSet + bandTop, 0.0555F * width, bandHeight / 2, 270, -180);
                graphicsPath.AddArc(xOffSet + inset + 0.0722F * width, yOffSet + bandTop + bandHeight / 2, 0.0555F * width, bandHeight / 2, 270, 90);
                graphicsPath.StartFigure();
                graphicsPath.AddLine(xOffSet + inset + 0.1277F * width, yOffSet + height - bandHeight / 4, xOffSet + inset + 0.1277F * width, yOffSet + bandTop);
                graphicsPath.AddLine(xOffSet + inset + 0.1277F * width, yOffSet + bandTop,
                    xOffSet + inset + 0.0277F * width, yOffSet + bandTop);
                break;
            default:
                // Any index other than 0 to 3, including the 4 that FillShape passes, draws the
                // mirror of piece 3 at the right inner edge.
                graphicsPath.AddArc(xOffSet + width - 0.0555F * width - inset, yOffSet + bandTop, 0.0555F * width,
                    bandHeight / 2, 270, 180);
                graphicsPath.AddArc(xOffSet + width - inset - 0.1277F * width, yOffSet + bandTop + bandHeight / 2, 0.0555F * width,
                    bandHeight / 2, 270, -90);
                graphicsPath.StartFigure();
                graphicsPath.AddLine(xOffSet + width - inset - 0.1277F * width, yOffSet + height - bandHeight / 4,
                    xOffSet + width - inset - 0.1277F * width, yOffSet + bandTop);
                graphicsPath.AddLine(xOffSet + width - inset - 0.1277F * width, yOffSet + bandTop,
                    xOffSet + width - inset - 0.0277F * width, yOffSet + bandTop);
                break;
        }
        return graphicsPath;
    }
}
