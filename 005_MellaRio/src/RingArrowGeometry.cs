/*
 * Builds a four-pointed star path inside a rectangle. The outer tips sit at 0°, 90°, 180° and 270°
 * on the rectangle's ellipse. The inner corners sit at the 45° offsets on a smaller ellipse whose
 * size comes from one adjustment value, default 13542 out of 100000.
 */
using System;
using System.Windows.Forms;

class RingArrowGeometry : ShapeElement
{
	internal RingArrowGeometry(RenderContext A_0, float A_1, float A_2, ShapeStyle3 A_3) : base(A_0, A_1, A_2, A_3)
	{
	}


    internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF A_0) {
        float num = A_0.X;
        float num2 = A_0.Y;
        float num3 = A_0.Width;
        float num4 = A_0.Height;
        float num5 = 0f;


     	// The width is compared only to choose between Min and Max, and both branches end up
     	// scaling by the height. Example: height 100 and the default gives num5 = 13.542.
     	if (element.arlw != null && element.arlw.mls.Count > 0)
     	{
     		if (num3 > num4)
     			num5 = Math.Min(num3, num4) * System.Convert.ToSingle(element.arlw.mls[0]) / 100000f;
     		else
     			num5 = Math.Max(num3, num4) * System.Convert.ToSingle(element.arlw.mls[0]) / 100000f;
     	}
        else
        {
        	if (num3 > num4)
        		num5 = Math.Min(num3, num4) * 13542f / 100000f;
        	else
        		num5 = Math.Max(num3, num4) * 13542f / 100000f;
        }

    	// This reduces to w = 2 * num5, the inner ellipse's vertical diameter. T scales it by
    	// width/height, so the inner ellipse keeps the rectangle's proportions.
    	float w = num4 - 2* (num4/2 - num5);
    	float T = w *num3/num4;

		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		System.Drawing.PointF[] array = new System.Drawing.PointF[3];
		for (int i = 0; i < 4; i++)
		{
			// Y uses -Sin because screen Y grows downward, so angle 90 lands on the top edge. Each
			// pass adds two lines, tip to inner corner to next tip, and the lines chain into one
			// figure.
			array[0]= new System.Drawing.PointF((float)(num + num3 / 2f + Math.Cos(AngleMath.agsk(i * 90)) * num3 / 2d), (float)(num2 + num4 / 2f + -Math.Sin(AngleMath.agsk(i * 90)) * num4 / 2d));
			array[1]= new System.Drawing.PointF((float)(num + num3 / 2f + Math.Cos(AngleMath.agsk(45 + i * 90)) * T / 2d), (float)(num2 + num4 / 2f + -Math.Sin(AngleMath.agsk(45 + i * 90)) * w / 2d));
			array[2]= new System.Drawing.PointF((float)(num + num3 / 2f + Math.Cos(AngleMath.agsk((i + 1) * 90)) * num3 / 2d), (float)(num2 + num4 / 2f + -Math.Sin(AngleMath.agsk((i + 1) * 90)) * num4 / 2d));
			graphicsPath.AddLine(array[0], array[1]);
			graphicsPath.AddLine(array[1], array[2]);
		}
		return graphicsPath;
    }
}
