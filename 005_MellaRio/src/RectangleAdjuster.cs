/*
 * Static helpers that grow a RectangleF until it reaches a given coordinate. They never shrink it,
 * so a coordinate already inside leaves the rectangle unchanged.
 */
using System.Drawing;

internal struct RectangleAdjuster
{
	public static void SetLocation(ref RectangleF A_0, PointF A_1)
	{
		SetLeft(ref A_0, A_1.X);
		SetTop(ref A_0, A_1.Y);
	}

	public static void SetLeft(ref RectangleF A_0, float A_1)
	{
		if (A_1 < A_0.X)
		{
			// Width is computed before X moves so that Right stays fixed.
			A_0.Width = A_0.Right - A_1;
			A_0.X = A_1;
		}
		else if (A_1 > A_0.Right)
		{
			A_0.Width = A_1 - A_0.X;
		}
	}

	public static void SetTop(ref RectangleF A_0, float A_1)
	{
		if (A_1 < A_0.Y)
		{
			A_0.Height = A_0.Bottom - A_1;
			A_0.Y = A_1;
		}
		else if (A_1 > A_0.Bottom)
		{
			A_0.Height = A_1 - A_0.Y;
		}
	}
}
