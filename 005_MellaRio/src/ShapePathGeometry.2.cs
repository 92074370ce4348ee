/*
 * Builds a seven-point block-arrow outline inside a rectangle as a GraphicsPath. Shaft width and
 * head-base position come from the adjust guides in PresetCatalog.Guides, scaled from the 21600
 * grid to the rectangle, or from fixed fractions otherwise. PresetCatalog.GuideIndex picks a
 * down-pointing (1, 4) or up-pointing (2, 3) layout. Two degenerate guide combinations return
 * simpler figures.
 */
using System.Drawing.Drawing2D;
using LanvoDex.Graphics.Collections;
using MellaRio.Core;
using System;
using System.Drawing;
using System.Windows.Forms;

internal class ShapePathGeometry : ShapeBase
{
internal ShapePathGeometry(ShapeContext context, float offsetX, float offsetY, DiagramNode node) : base(context, offsetX, offsetY, node)
{}
internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF rect)
{
     float shaftWidth = 1;
     float headBase = 1;
     System.Drawing.PointF[] points = new System.Drawing.PointF[7];
     System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
     // A guide value g gives a shaft width of Width·(1-2g/21600) and a head base of
     // g/21600·Height; g=5400 on width 100 gives a shaft of 50.
     int guideCount = PresetCatalog.Guides.aefs.Count;
     if (guideCount == 1)
     {
         // With one guide, a vsh() other than 327 sets the shaft and keeps the default head base;
         // 327 sets the head base and keeps the default shaft.
         if (((ShapeGuide)PresetCatalog.Guides.aefs[0]).vsh() != 327)
         {
             shaftWidth = rect.Width - 2f * (System.Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.aefs[0]).vsg()) / 21600f) * rect.Width;
             headBase = rect.Height * 0.74819446f;
         }
         else
         {
             headBase = System.Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.aefs[0]).vsg()) / 21600f * rect.Height;
             shaftWidth = rect.Width - 2f * (rect.Width * 0.24842593f);
         }
     }
     else if (guideCount == 2)
     {
         // With two guides, index 0 sets the head base and index 1 the shaft.
         shaftWidth = rect.Width - 2f * (System.Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.aefs[1]).vsg()) / 21600f) * rect.Width;
         headBase = System.Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.aefs[0]).vsg()) / 21600f * rect.Height;
     }
     else
     {
         // Defaults: head base at about 74.8% of the height and shaft about 50.3% of the width; on
         // 100×200 these are 149.64 and 50.32.
         headBase = rect.Height * 0.74819446f;
         shaftWidth = rect.Width - 2f * (rect.Width * 0.24842593f);
     }

     // No shaft and a head base at the bottom edge give an open figure: the top edge plus a line
     // from its midpoint down to the bottom midpoint.
     if (shaftWidth <= 0f && headBase == rect.Height)
     {
         points[0] = new System.Drawing.PointF(rect.X, rect.Y);
         points[1] = new System.Drawing.PointF(rect.X + rect.Width / 2f, rect.Y);
         points[2] = new System.Drawing.PointF(rect.Width + rect.X, rect.Y);
         points[3] = new System.Drawing.PointF(rect.Width / 2f + rect.X, rect.Height + rect.Y);
         path.AddLine(points[0], points[1]);
         path.AddLine(points[1], points[2]);
         path.AddLine(points[1], points[3]);
         return path;
     }
     // No shaft and no head base give a closed triangle with its apex at top centre and its base
     // on the bottom edge.
     if (shaftWidth <= 0f && headBase <= 0f)
     {
         points[0] = new System.Drawing.PointF(rect.Width / 2f + rect.X, rect.Y);
         points[1] = new System.Drawing.PointF(rect.Width + rect.X, rect.Height + rect.Y);
         points[2] = new System.Drawing.PointF(rect.X, rect.Height + rect.Y);
         path.AddLine(points[0], points[1]);
         path.AddLine(points[1], points[2]);
         path.AddLine(points[2], points[0]);
         return path;
     }

     switch (PresetCatalog.GuideIndex)
     {
         case 1:
         case 4:
             // The shaft is centred and runs from the top down to y = headBase. The head spans the
             // full width and ends at the bottom centre.
             points[0] = new System.Drawing.PointF((rect.Width - shaftWidth) / 2f + rect.X, rect.Y);
             points[1] = new System.Drawing.PointF((rect.Width - shaftWidth) / 2f + shaftWidth + rect.X, rect.Y);
             points[2] = new System.Drawing.PointF((rect.Width - shaftWidth) / 2f + shaftWidth + rect.X, headBase + rect.Y);
             points[3] = new System.Drawing.PointF(rect.Width + rect.X, headBase + rect.Y);
             points[4] = new System.Drawing.PointF(rect.Width / 2f + rect.X, rect.Height + rect.Y);
             points[5] = new System.Drawing.PointF(rect.X, headBase + rect.Y);
             points[6] = new System.Drawing.PointF((rect.Width - shaftWidth) / 2f + rect.X, headBase + rect.Y);
             break;
         case 2:
         case 3:
             // Mirrored layout: the apex is at top centre, the head base sits headBase above the
             // bottom edge, and the shaft runs from there to the bottom.
             points[0] = new System.Drawing.PointF(rect.X, rect.Height - headBase + rect.Y);
             points[1] = new System.Drawing.PointF(rect.Width / 2f + rect.X, rect.Y);
             points[2] = new System.Drawing.PointF(rect.Width + rect.X, rect.Height - headBase + rect.Y);
             points[3] = new System.Drawing.PointF((rect.Width - shaftWidth) / 2f + shaftWidth + rect.X, rect.Height - headBase + rect.Y);
             points[4] = new System.Drawing.PointF((rect.Width - shaftWidth) / 2f + shaftWidth + rect.X, rect.Height + rect.Y);
             points[5] = new System.Drawing.PointF((rect.Width - shaftWidth) / 2f + rect.X, rect.Height + rect.Y);
             points[6] = new System.Drawing.PointF((rect.Width - shaftWidth) / 2f + rect.X, rect.Height - headBase + rect.Y);
             break;
     }

     // The seven lines join the points in order, and CloseFigure closes the outline.
     path.AddLine(points[0], points[1]);
     path.AddLine(points[1], points[2]);
     path.AddLine(points[2], points[3]);
     path.AddLine(points[3], points[4]);
     path.AddLine(points[4], points[5]);
     path.AddLine(points[5], points[6]);
     path.AddLine(points[6], points[0]);
     path.CloseFigure();
     return path;
}

}
