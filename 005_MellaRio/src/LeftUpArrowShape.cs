/*
 * Builds the outline of a left-up arrow as a 12-point polygon. The constructor installs a
 * mirroring matrix on Canvas2 based on ShapeHost.atjt, so a single path can be drawn in several
 * orientations. The path method scales up to three adjustment values from 21600 units into the
 * target rectangle. Each value is scaled by both width and height, and defaults fill any slot the
 * host does not supply.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class LeftUpArrowShape : ShapeBase2
{
	internal LeftUpArrowShape(RenderContext A_0, float A_1, float A_2, ShapeStyle2 A_3)
		: base(A_0, A_1, A_2, A_3)
	{
		// The matrix maps (x, y) to (a·x + c·y + dx, b·x + d·y + dy). In case 2 that is (x, h −
		// y), so y = 0 lands at the bottom edge. Case 3 flips both axes and case 4 flips x about
		// the width. Any other value installs no matrix.
		switch (ShapeHost.atjt)
		{
		case 2:
		{
			Matrix matrix = new Matrix(1f, 0f, 0f, -1f, 0f, ShapeHost.atkr());
			Canvas2.__n6b86b273ff34fce19d6b804e(matrix);
			break;
		}
		case 3:
		{
			Matrix matrix = new Matrix(-1f, 0f, 0f, -1f, ShapeHost.atkp(), ShapeHost.atkr());
			Canvas2.__n6b86b273ff34fce19d6b804e(matrix);
			break;
		}
		case 4:
		{
			Matrix matrix = new Matrix(-1f, 0f, 0f, 1f, ShapeHost.atkp(), 0f);
			Canvas2.__n6b86b273ff34fce19d6b804e(matrix);
			break;
		}
		}
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF A_0)
	{
		float x = A_0.X;
		float y = A_0.Y;
		float width = A_0.Width;
		float height = A_0.Height;
		float topWidth = 0f;
		float bottomWidth = 0f;
		float leftHeight = 0f;
		float rightHeight = 0f;
		float pointYDistance = 0f;
		float pointXDistance = 0f;
		// Three values fill all slots. Two values fill the second and third slots and one value
		// fills the first. Any other count, including more than three, uses only the defaults
		// 9146, 18486 and 6314.
		if (ShapeHost.atkf.afrr.Count == 3)
		{
			topWidth = width * (Convert.ToSingle(((AdjustValue2)ShapeHost.atkf.afrr[0]).xdn()) / 21600f);
			bottomWidth = width * Convert.ToSingle(((AdjustValue2)ShapeHost.atkf.afrr[1]).xdn()) / 21600f;
			rightHeight = width * Convert.ToSingle(((AdjustValue2)ShapeHost.atkf.afrr[2]).xdn()) / 21600f;
			leftHeight = height * (Convert.ToSingle(((AdjustValue2)ShapeHost.atkf.afrr[0]).xdn()) / 21600f);
			pointYDistance = height * Convert.ToSingle(((AdjustValue2)ShapeHost.atkf.afrr[1]).xdn()) / 21600f;
			pointXDistance = height * Convert.ToSingle(((AdjustValue2)ShapeHost.atkf.afrr[2]).xdn()) / 21600f;
		}
		else if (ShapeHost.atkf.afrr.Count == 2)
		{
			topWidth = width * 9146f / 21600f;
			bottomWidth = width * Convert.ToSingle(((AdjustValue2)ShapeHost.atkf.afrr[0]).xdn()) / 21600f;
			rightHeight = width * Convert.ToSingle(((AdjustValue2)ShapeHost.atkf.afrr[1]).xdn()) / 21600f;
			leftHeight = height * 9146f / 21600f;
			pointYDistance = height * Convert.ToSingle(((AdjustValue2)ShapeHost.atkf.afrr[0]).xdn()) / 21600f;
			pointXDistance = height * Convert.ToSingle(((AdjustValue2)ShapeHost.atkf.afrr[1]).xdn()) / 21600f;
		}
		else if (ShapeHost.atkf.afrr.Count == 1)
		{
			topWidth = width * Convert.ToSingle(((AdjustValue2)ShapeHost.atkf.afrr[0]).xdn()) / 21600f;
			bottomWidth = width * 18486f / 21600f;
			rightHeight = width * 6314f / 21600f;
			leftHeight = height * Convert.ToSingle(((AdjustValue2)ShapeHost.atkf.afrr[0]).xdn()) / 21600f;
			pointYDistance = height * 18486f / 21600f;
			pointXDistance = height * 6314f / 21600f;
		}
		else
		{
			// Example with width 216 and no adjustments: topWidth = 216·9146/21600 = 91.46,
			// bottomWidth = 184.86, rightHeight = 63.14.
			topWidth = width * 9146f / 21600f;
			bottomWidth = width * 18486f / 21600f;
			rightHeight = width * 6314f / 21600f;
			leftHeight = height * 9146f / 21600f;
			pointYDistance = height * 18486f / 21600f;
			pointXDistance = height * 6314f / 21600f;
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		// Point 0 sits on the left edge halfway between leftHeight and the bottom. Point 6 is the
		// top apex, midway between topWidth and the right edge.
		PointF[] points = new PointF[12]
		{
			new PointF(x, y + (height - leftHeight) / 2f + leftHeight),
			new PointF(x + rightHeight, y + leftHeight),
			new PointF(x + rightHeight, y + (height - pointYDistance) + leftHeight),
			new PointF(x + topWidth + (width - bottomWidth), y + (height - pointYDistance) + leftHeight),
			new PointF(x + topWidth + (width - bottomWidth), y + pointXDistance),
			new PointF(x + topWidth, y + pointXDistance),
			new PointF(x + topWidth + (width - topWidth) / 2f, y),
			new PointF(x + width, y + pointXDistance),
			new PointF(x + bottomWidth, y + pointXDistance),
			new PointF(x + bottomWidth, y + pointYDistance),
			new PointF(x + rightHeight, y + pointYDistance),
			new PointF(x + rightHeight, y + height)
		};
		// AddPolygon closes the figure back to the first point.
		graphicsPath.AddPolygon(points);
		return graphicsPath;
	}
}
