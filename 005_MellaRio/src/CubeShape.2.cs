/*
 * Draws a cube-like box: an inner front face inset from the outer bounds, joined to the outer
 * corners by four side faces. One guide value sets how deep the inset is. The code fills the five
 * faces with brushes at different shade factors, then outlines them, then draws the text over
 * them. All brushes share a gradient path built from the inner front face.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CubeShape : ShapeBase
{
    internal CubeShape(ShapeContext context, float x, float y, DiagramNode node)
         : base(context, x, y, node)
    {
    }

    internal override void Draw()
    {
        Brush brush;
        Brush brush2;
        Brush brush3;
        Brush brush4;
        float num;
        float height;
        float width;
        float num3;
        float num4;
        Pen pen;
        ArrayList guides;
        this.ShapeCanvas.GetSmoothingMode();
        this.ShapeCanvas.SetSmoothingMode(SmoothingMode.AntiAlias);
        num = this.OriginX;
        height = this.OriginY;
        width = this.PresetCatalog.Bounds().Width;
        num3 = this.PresetCatalog.Bounds().Height;
        pen = BrushFactory3.Create(this.PresetCatalog.Metrics());
        guides = this.PresetCatalog.Guides.Items;
        // With no guides the inset defaults to 0.14; otherwise the first guide is scaled from a
        // 21600 range, so a value of 5400 gives 0.25, and the inner face starts a quarter of the
        // width and height in from each edge.
        if (0 >= guides.Count)
        {
            num4 = 0.14f;
        }
        else
        {
            num4 = Convert.ToSingle(((ShapeGuide)guides[0]).Value()) / 21600f;
        }
        PointF item = new PointF(num, height);
        PointF tf10 = new PointF(num + width, height);
        PointF tf11 = new PointF(num + width, height + num3);
        PointF tf12 = new PointF(num, height + num3);
        // The four inner corners run clockwise from top-left, matching the outer corners item,
        // tf10, tf11 and tf12, so each side quad pairs an outer edge with its inner edge.
        PointF tf13 = new PointF(num + (num4 * width), height + (num4 * num3));
        PointF tf14 = new PointF(num + ((1f - num4) * width), height + (num4 * num3));
        PointF tf15 = new PointF(num + ((1f - num4) * width), height + ((1f - num4) * num3));
        PointF tf16 = new PointF(num + (num4 * width), height + ((1f - num4) * num3));
        PointF[] tfArray = new PointF[] { item, tf10, tf14, tf13 };
        PointF[] tfArray2 = new PointF[] { tf10, tf11, tf15, tf14 };
        PointF[] tfArray3 = new PointF[] { tf11, tf12, tf16, tf15 };
        PointF[] tfArray4 = new PointF[] { tf12, item, tf13, tf16 };
        PointF[] tfArray6 = new PointF[] { tf13, tf14, tf15, tf16 };
        GraphicsPath path2 = new GraphicsPath();
        path2.AddPolygon(tfArray6);
        // Sides take shade factors 0.6 (right), 0.8 (bottom) and 1 (top and left), and the front
        // face uses the factory default, so adjacent faces differ in tone.
        brush = BrushFactory3.Create(this.PresetCatalog.Connector(), path2, 0.6f, 0f);
        brush2 = BrushFactory3.Create(this.PresetCatalog.Connector(), path2, 0.8f, 0f);
        brush3 = BrushFactory3.Create(this.PresetCatalog.Connector(), path2, 1f, 0f);
        brush4 = BrushFactory3.Create(this.PresetCatalog.Connector(), path2);
        // Filling and outlining are gated separately, so a transparent fill still gets outlines
        // and a hidden line still gets fills.
        if (!this.PresetCatalog.Connector().IsTransparent())
        {
            this.ShapeCanvas.FillPolygon(brush3, tfArray);
            this.ShapeCanvas.FillPolygon(brush, tfArray2);
            this.ShapeCanvas.FillPolygon(brush2, tfArray3);
            this.ShapeCanvas.FillPolygon(brush3, tfArray4);
            this.ShapeCanvas.FillPolygon(brush4, tfArray6);
        }
        if (!this.PresetCatalog.Metrics().IsHidden())
        {
            this.ShapeCanvas.DrawPolygon(pen, tfArray);
            this.ShapeCanvas.DrawPolygon(pen, tfArray2);
            this.ShapeCanvas.DrawPolygon(pen, tfArray3);
            this.ShapeCanvas.DrawPolygon(pen, tfArray4);
            this.ShapeCanvas.DrawPolygon(pen, tfArray6);
        }
        // Text is drawn last so it sits above both the faces and their outlines.
        this.DrawText();
    }
}
