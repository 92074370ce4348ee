// MirroredShape2, moved unchanged out of MellaRio.6.cs: another version of the MirroredShape2 built from its own file (listed in Copies.props).
using System;
using System.Drawing;
using System.Collections;
using System.Data;
using System.Runtime;
using System.Security;
using System.Windows.Forms;
using Spire.License;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using LanvoDex.Security;

internal class MirroredShape2 : ShapeBase
{
	internal MirroredShape2(RenderContext3 context, float x, float y, ShapeStyle style)
		: base(context, x, y, style)
	{
		int flip = (int)AppState.Flip;
		// Flip 3 mirrors both axes, 2 mirrors vertically and 4 horizontally. The translation puts
		// the mirrored image back into the bounds.
		if (flip == 3)
		{
			Matrix both = new Matrix(-1f, 0f, 0f, -1f, AppState.GetBounds().Width, AppState.GetBounds().Height);
			Painter.MultiplyTransform(both);
		}
		else if (flip == 2)
		{
			Matrix vertical = new Matrix(1f, 0f, 0f, -1f, 0f, AppState.GetBounds().Height);
			Painter.MultiplyTransform(vertical);
		}
		else if (flip == 4)
		{
			Matrix horizontal = new Matrix(-1f, 0f, 0f, 1f, AppState.GetBounds().Width, 0f);
			Painter.MultiplyTransform(horizontal);
		}
	}
	internal override void Draw()
	{
		GraphicsPath path = new GraphicsPath();
		float left = AppState.GetLeft();
		float top = AppState.GetTop();
		float width = AppState.GetWidth();
		float height = AppState.GetHeight();
		float tipX;
		float tipY;
		float startX;
		float startY;
		float bendX;
		float bendY;
		if (AppState.Geometry != null && AppState.Geometry.AdjustValues.Count > 5)
		{
			// Adjust values are in 1/100000 of the shape size, so 50000 on a width of 200 gives
			// 100. Index order is fixed: 0/1 start Y/X, 2/3 bend Y/X, 4/5 tip Y/X. A non-empty
			// list is assumed to hold at least six entries.
			tipX = Convert.ToSingle(AppState.Geometry.AdjustValues[5]) / 100000f * AppState.GetWidth();
			tipY = Convert.ToSingle(AppState.Geometry.AdjustValues[4]) / 100000f * AppState.GetHeight();
			startX = Convert.ToSingle(AppState.Geometry.AdjustValues[1]) / 100000f * AppState.GetWidth();
			startY = Convert.ToSingle(AppState.Geometry.AdjustValues[0]) / 100000f * AppState.GetHeight();
			bendX = Convert.ToSingle(AppState.Geometry.AdjustValues[3]) / 100000f * AppState.GetWidth();
			bendY = Convert.ToSingle(AppState.Geometry.AdjustValues[2]) / 100000f * AppState.GetHeight();
		}
		else
		{
			// With no adjust values, fixed fractions of width and height are used; the tip lands
			// left of and below the box, e.g. width 120 gives tipX of about -56.
			tipX = -0.46667f * AppState.GetWidth();
			tipY = 1.125f * AppState.GetHeight();
			startX = -0.08333f * AppState.GetWidth();
			startY = 0.1875f * AppState.GetHeight();
			bendX = -0.16667f * AppState.GetWidth();
			bendY = 0.1875f * AppState.GetHeight();
		}
		// The extremes of the three leader points decide how far the box must be pushed so the
		// leader stays on the canvas.
		float minX = Math.Min(bendX, Math.Min(tipX, startX));
		float maxX = Math.Max(bendX, Math.Max(tipX, startX));
		float minY = Math.Min(bendY, Math.Min(tipY, startY));
		float maxY = Math.Max(bendY, Math.Max(tipY, startY));
		float offsetX = 0f;
		float overflowX = 0f;
		float offsetY = 0f;
		float overflowY = 0f;
		// A negative minimum pushes the box right or down by that amount; e.g. minX of -56 moves
		// the box 56 to the right.
		if (minX < 0f)
		{
			offsetX = -minX;
		}
		if (maxX > width)
		{
			overflowX = maxX - width;
		}
		if (maxY > height)
		{
			overflowY = maxY - height;
		}
		if (minY < 0f)
		{
			offsetY = -minY;
		}
		// Mirroring reflects each point about the box width, so the room needed moves to the other
		// side and the overflow past the width becomes the offset.
		if (AppState.IsFlippedHorizontally())
		{
			tipX = 0f - tipX + width;
			startX = 0f - startX + width;
			bendX = 0f - bendX + width;
			offsetX = overflowX;
		}
		if (AppState.IsFlippedVertically())
		{
			tipY = 0f - tipY + height;
			startY = 0f - startY + height;
			bendY = 0f - bendY + height;
			offsetY = overflowY;
		}
		RectangleF rect = new RectangleF(left + offsetX, top + offsetY, width, height);
		GraphicsPath fillPath = new GraphicsPath();
		fillPath.AddRectangle(rect);
		Brush brush = DrawingHelper.CreatePathBrush(AppState.GetFill(), fillPath);
		Pen pen = DrawingHelper.CreatePen(AppState.GetLine());
		if (!AppState.GetFill().IsEmpty())
		{
			path.AddRectangle(rect);
			Painter.FillPath(brush, path);
		}
		// The leader is drawn tip to bend, then bend to start, each point shifted by the same
		// offset as the box so they stay joined.
		Painter.DrawLine(pen, left + tipX + offsetX, top + tipY + offsetY, left + bendX + offsetX, top + bendY + offsetY);
		Painter.DrawLine(pen, left + bendX + offsetX, top + bendY + offsetY, left + startX + offsetX, top + startY + offsetY);
		// The text is drawn last so it sits above the fill and the leader lines.
		DrawOutline();
	}
	/// <summary>
	/// Recomputes the same offsets as Draw so the text box lines up with the filled box. Changes to
	/// one method have to be made in the other as well.
	/// </summary>
	internal override void DrawOutline()
	{
		float left = AppState.GetLeft();
		float top = AppState.GetTop();
		float width = AppState.GetWidth();
		float height = AppState.GetHeight();
		float tipX;
		float tipY;
		float startX;
		float startY;
		float bendX;
		float bendY;
		if (AppState.Geometry != null && AppState.Geometry.AdjustValues.Count > 5)
		{
			tipX = Convert.ToSingle(AppState.Geometry.AdjustValues[5]) / 100000f * AppState.GetWidth();
			tipY = Convert.ToSingle(AppState.Geometry.AdjustValues[4]) / 100000f * AppState.GetHeight();
			startX = Convert.ToSingle(AppState.Geometry.AdjustValues[1]) / 100000f * AppState.GetWidth();
			startY = Convert.ToSingle(AppState.Geometry.AdjustValues[0]) / 100000f * AppState.GetHeight();
			bendX = Convert.ToSingle(AppState.Geometry.AdjustValues[3]) / 100000f * AppState.GetWidth();
			bendY = Convert.ToSingle(AppState.Geometry.AdjustValues[2]) / 100000f * AppState.GetHeight();
		}
		else
		{
			tipX = -0.46667f * AppState.GetWidth();
			tipY = 1.125f * AppState.GetHeight();
			startX = -0.08333f * AppState.GetWidth();
			startY = 0.1875f * AppState.GetHeight();
			bendX = -0.16667f * AppState.GetWidth();
			bendY = 0.1875f * AppState.GetHeight();
		}
		float minX = Math.Min(bendX, Math.Min(tipX, startX));
		float maxX = Math.Max(bendX, Math.Max(tipX, startX));
		float minY = Math.Min(bendY, Math.Min(tipY, startY));
		float maxY = Math.Max(bendY, Math.Max(tipY, startY));
		float offsetX = 0f;
		float overflowX = 0f;
		float offsetY = 0f;
		float overflowY = 0f;
		if (minX < 0f)
		{
			offsetX = -minX;
		}
		if (maxX > width)
		{
			overflowX = maxX - width;
		}
		if (maxY > height)
		{
			overflowY = maxY - height;
		}
		if (minY < 0f)
		{
			offsetY = -minY;
		}
		if (AppState.IsFlippedHorizontally())
		{
			offsetX = overflowX;
		}
		if (AppState.IsFlippedVertically())
		{
			offsetY = overflowY;
		}
		RectangleF rect = new RectangleF(left + offsetX, top + offsetY, width, height);
		if (!AppState.GetLine().IsHidden())
		{
			// The box shrinks by half the line width on each side, so the text stays inside the
			// stroke of a visible outline.
			rect.Inflate(0f - AppState.GetLine().GetWidth() / 2f, 0f - AppState.GetLine().GetWidth() / 2f);
		}
		float margin = DrawingHelper.GetFontMargin(AppState.GetFont());
		AnchorMode alignment = AppState.GetHorizontalAlignment();
		if (alignment == AnchorMode.Left || alignment == AnchorMode.BottomLeft)
		{
			rect.X += margin;
		}
		else if (alignment == AnchorMode.Right || alignment == AnchorMode.BottomRight)
		{
			rect.Width -= margin;
		}
		float textOffsetX = 0f;
		float textOffsetY = 0f;
		// The text offset is applied only when the parent's anchor is 0.
		if (AppState.Parent != null && AppState.Parent.GetAnchor() == 0)
		{
			ShapeBase.GetTextOffset(AppState, out textOffsetX, out textOffsetY);
		}
		rect.X -= textOffsetX;
		rect.Y -= textOffsetY;
		DrawingHelper.DrawTextWithFormat(Painter, AppState, rect, AppState.GetText(), AppState.GetTextFormat(), AppState.GetFont(), AppState.GetTextColor(), AppState.GetHorizontalAlignment(), AppState.GetVerticalAlignment());
	}
}
