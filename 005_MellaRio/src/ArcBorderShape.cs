/*
 * Builds the outline of an ellipse with one quarter squared off, as the path this ShapePainter2
 * override returns. An arc of 300 degrees is traced inside the given rectangle, and three straight
 * lines fill the missing quarter out to one of the rectangle's corners. hex.arme chooses which
 * corner, and any value other than 1 to 4 returns an empty path.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

#region class ArcBorderShape

internal class ArcBorderShape : ShapePainter2
{
	internal ArcBorderShape(RenderContext2 context, float offsetX, float offsetY, ShapeStyle5 style)
		: base(context, offsetX, offsetY, style)
	{
	}

	#region override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF rect)
	/// <summary>
	/// 构建路径
	/// </summary>
	/// <param name="rect">矩形</param>
	/// <returns>graphics路径</returns>
	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF rect)
	{
		float baseX = rect.X;
		float baseY = rect.Y;
		float width = rect.Width;
		float height = rect.Height;
		GraphicsPath graphicsPath = new GraphicsPath();
		#region 判断是否翻转
		switch (hex.arme)
		{
			#region 180旋转
			case 3:
				graphicsPath.AddArc(baseX, baseY, width, height, 270f, 300f);
				// GDI+ angles run clockwise from the positive x axis, with y pointing down. cos
				// 315° is about 0.7071 and sin 315° is about -0.7071, so on a 100 by 100 rectangle
				// at the origin this point is (14.6, 14.6). The lines then run to the left edge,
				// up to the top-left corner and across to the top centre.
				double shapX = baseX + width / 2f - (width / 2f * Math.Cos(AngleConversion.DegreesToRadians(315d)));
				double shapY = baseY + height / 2f + (height / 2f * Math.Sin(AngleConversion.DegreesToRadians(315d)));
				graphicsPath.AddLine((float)shapX, (float)shapY, baseX, (float)shapY);
				graphicsPath.AddLine(baseX, (float)shapY, baseX, baseY);
				graphicsPath.AddLine(baseX, baseY, baseX + width / 2f, baseY);
				break;
			#endregion
			#region 水平翻转
			case 2:
				// A clockwise sweep from -45° leaves the top-right corner to the lines.
				graphicsPath.AddArc(baseX, baseY, width, height, (-45f), 300f);
				double shapeX = baseX + width / 2f + (width / 2f * Math.Cos(AngleConversion.DegreesToRadians(315d)));
				double shapeY = baseY + height / 2f + (height / 2f * Math.Sin(AngleConversion.DegreesToRadians(315d)));
				graphicsPath.AddLine(baseX + width / 2f, baseY, baseX + width, baseY);
				graphicsPath.AddLine(baseX + width, baseY, baseX + width, (float)shapeY);
				graphicsPath.AddLine(baseX + width, (float)shapeY, (float)shapeX, (float)shapeY);
				break;
			#endregion
			#region 垂直翻转
			case 4:
				graphicsPath.AddArc(baseX, baseY, width, height, 90f, (-300f));
				double shapX1 = baseX + width / 2f - (width / 2f * Math.Cos(AngleConversion.DegreesToRadians(315d)));
				double shapeY1 = baseY + height / 2f - (height / 2f * Math.Sin(AngleConversion.DegreesToRadians(315d)));
				graphicsPath.AddLine((float)shapX1, (float)shapeY1, baseX, (float)shapeY1);
				graphicsPath.AddLine(baseX, (float)shapeY1, baseX, baseY + height);
				graphicsPath.AddLine(baseX, baseY + height, baseX + width / 2f, baseY + height);
				break;
			#endregion
			#region 无翻转
			case 1:
				// A counterclockwise sweep from 45° leaves the bottom-right corner to the lines.
				// On the same 100 by 100 rectangle, the lines' inner point is (85.4, 85.4).
				graphicsPath.AddArc(baseX, baseY, width, height, 45f, (-300f));
				double shapeX2 = baseX + width / 2f + (width / 2f * Math.Cos(AngleConversion.DegreesToRadians(315d)));
				double shapX2 = baseY + height / 2f - (height / 2f * Math.Sin(AngleConversion.DegreesToRadians(315d)));
				graphicsPath.AddLine(baseX + width / 2f, baseY + height, baseX + width, baseY + height);
				graphicsPath.AddLine(baseX + width, baseY + height, baseX + width, (float)shapX2);
				graphicsPath.AddLine(baseX + width, (float)shapX2, (float)shapeX2, (float)shapX2);
				break;
			#endregion

			default:
				break;
		}
		#endregion

		return graphicsPath;
	}
	#endregion
}
#endregion
