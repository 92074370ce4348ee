/*
 * Builds the same four-pointed star as an outline path. The outer tips are at the rectangle's edge
 * midpoints, and the inner corners at 45° offsets on an ellipse sized by the first host parameter,
 * in units of 10800.
 */
using System;
using System.Windows.Forms;

class SpokeArrowGeometry : ShapeBase
{
	internal SpokeArrowGeometry(RenderContext A_0, float A_1, float A_2, ShapeStyle A_3) : base(A_0, A_1, A_2, A_3) {}


	/// <summary>
	/// num = height/2 * (1 - v/10800), with a default factor of 0.24898148. num2 reduces to 2 *
	/// num, the inner vertical diameter, and num4 scales it by width/height. Example: height 100
	/// and the default give num = 12.449 and num2 = 24.898. A value of 10800 puts every inner
	/// corner at the centre.
	/// </summary>
	internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF A_0) {
		float num2;
		float num3;
		float num = num2 = num3 = 0f;

		if (ShapeHost.ausc.agss.Count > 0)
			num = A_0.Height /2f* (1f-System.Convert.ToSingle(((ShapeParameter)ShapeHost.ausc.agss[0]).xze()) / 10800f);
		else
			num = A_0.Height /2f*0.24898148f;
		num3 = A_0.Height / 2f - num;
		num2 = A_0.Height - 2f * num3;
		float num4 = num2 * A_0.Width / A_0.Height;

		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		System.Drawing.PointF[] array = new System.Drawing.PointF[3];
		for (int i = 0; i < 4; i++)
		{
			// Each pass adds tip to inner corner to next tip. -Sin turns the angle upward on
			// screen, and the eight lines chain into one figure.
			array[0]= new System.Drawing.PointF((float)(A_0.X + A_0.Width / 2f + Math.Cos(AngleConverter.ToRadians(i * 90)) * A_0.Width / 2d), (float)(A_0.Y + A_0.Height / 2f + -Math.Sin(AngleConverter.ToRadians(i * 90)) * A_0.Height / 2d));
			array[1]= new System.Drawing.PointF((float)(A_0.X + A_0.Width / 2f + Math.Cos(AngleConverter.ToRadians(45 + i * 90)) * num4 / 2d), (float)(A_0.Y + A_0.Height / 2f + -Math.Sin(AngleConverter.ToRadians(45 + i * 90)) * num2 / 2d));
			array[2]= new System.Drawing.PointF((float)(A_0.X + A_0.Width / 2f + Math.Cos(AngleConverter.ToRadians((i + 1) * 90)) * A_0.Width / 2d), (float)(A_0.Y + A_0.Height / 2f + -Math.Sin(AngleConverter.ToRadians((i + 1) * 90)) * A_0.Height / 2d));
			graphicsPath.AddLine(array[0], array[1]);
			graphicsPath.AddLine(array[1], array[2]);
		}
		return graphicsPath;
	}
}
