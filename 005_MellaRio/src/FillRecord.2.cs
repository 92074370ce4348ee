/*
 * Turns a record of drawing verbs and indexed coordinates into a GDI+ GraphicsPath, scaled from
 * the record's own Width by Height space to a target size and shifted by an offset. BuildPath
 * walks Verbs in order while one cursor moves through PointIndices, and hands each index with the
 * guide arrays to the geometry's ResolveValue or ResolveAngle. The current pen position is carried
 * from verb to verb, so lines, arcs and curves chain end to start. GetWidth and GetHeight give a
 * divisor of at least 1.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class FillRecord
{
	/// <summary>
	/// Read in verb order: MoveTo and LineTo take two entries, ArcTo and QuadBezierTo four,
	/// CubicBezierTo six, and Close none.
	/// </summary>
	internal long[] PointIndices;
	internal LineStyle5[] Verbs;
	/// <summary>
	/// Size of the record's coordinate space; zero or negative means that axis is not scaled.
	/// </summary>
	internal long Width;
	internal long Height;
	internal FillMode3 FillMode = FillMode3.Normal;
	internal bool PreserveAspect = true;
	internal bool ClampToBounds = true;

	internal FillRecord(LineStyle5[] verbs, long[] pointIndices, long width, long height, FillMode3 fillMode, bool preserveAspect, bool clampToBounds)
	{
		this.Width = width;
		this.Height = height;
		this.Verbs = verbs;
		this.PointIndices = pointIndices;
		this.FillMode = fillMode;
		this.PreserveAspect = preserveAspect;
		this.ClampToBounds = clampToBounds;
	}

	public GraphicsPath BuildPath(ShapeGeometry geometry, double[] guideValues, GuideFlags[] guideFlags, float offsetX, float offsetY, float targetWidth, float targetHeight, out bool closed)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		int pos = 0;
		float startX = 0f;
		float startY = 0f;
		long width = this.GetWidth();
		long height = this.GetHeight();
		float scaleX = 1f;
		float scaleY = 1f;
		// Only a positive size rescales; for example Width 21600 with targetWidth 216 gives scaleX
		// 0.01.
		if (this.Width > 0L)
		{
			scaleX = targetWidth / width;
		}
		if (this.Height > 0L)
		{
			scaleY = targetHeight / height;
		}
		// Set true if any Close verb occurs, even if later figures stay open.
		closed = false;
		LineStyle5[] verbs = this.Verbs;
		for (int index = 0; index < verbs.Length; index++)
		{
			switch (verbs[index])
			{
			case LineStyle5.Close:
				graphicsPath.CloseFigure();
				closed = true;
				break;
			case LineStyle5.MoveTo:
				// Only moves the pen; no point is added until the next drawing verb.
				graphicsPath.StartFigure();
				startX = geometry.ResolveValue(guideValues, guideFlags, this.PointIndices[pos++]) * scaleX + offsetX;
				startY = geometry.ResolveValue(guideValues, guideFlags, this.PointIndices[pos++]) * scaleY + offsetY;
				break;
			case LineStyle5.LineTo:
			{
				float endX = geometry.ResolveValue(guideValues, guideFlags, this.PointIndices[pos++]) * scaleX + offsetX;
				float endY = geometry.ResolveValue(guideValues, guideFlags, this.PointIndices[pos++]) * scaleY + offsetY;
				graphicsPath.AddLine(startX, startY, endX, endY);
				startX = endX;
				startY = endY;
				break;
			}
			case LineStyle5.ArcTo:
			{
				// Radii are lengths, so they are scaled but not offset.
				float radiusX = geometry.ResolveValue(guideValues, guideFlags, this.PointIndices[pos++]) * scaleX;
				float radiusY = geometry.ResolveValue(guideValues, guideFlags, this.PointIndices[pos++]) * scaleY;
				float startAngle = geometry.ResolveAngle(guideValues, guideFlags, this.PointIndices[pos++]);
				float sweepAngle = geometry.ResolveAngle(guideValues, guideFlags, this.PointIndices[pos++]);
				// A near-zero arc is skipped, but its four indices have already been read, so pos
				// stays in step with the verbs.
				if (Math.Abs(radiusX) + Math.Abs(radiusY) < 0.005)
				{
					break;
				}
				double angle = startAngle / 180f * Math.PI;
				// With unequal scales, each angle's direction is stretched by the scales and
				// measured again with Atan2; for example 45° with scaleX 2 and scaleY 1 becomes
				// about 26.6°.
				if (scaleX / scaleY < 0.9999 || scaleX / scaleY > 1.0001)
				{
					double endAngle = (startAngle + sweepAngle) / 180f * Math.PI;
					double cosValue = Math.Cos(angle) * scaleX;
					double sinValue = Math.Sin(angle) * scaleY;
					angle = Math.Atan2(sinValue, cosValue);
					startAngle = (float)(angle * 180.0 / Math.PI);
					cosValue = Math.Cos(endAngle) * scaleX;
					sinValue = Math.Sin(endAngle) * scaleY;
					endAngle = Math.Atan2(sinValue, cosValue);
					float span = (float)(endAngle * 180.0 / Math.PI) - startAngle;
					// Atan2 returns values in -180..180, so the span can have the wrong sign;
					// adding or subtracting 360 keeps the original turning direction, and sweeps
					// of 360 or more are left as given.
					if (sweepAngle < 0f && span > 0f)
					{
						sweepAngle = span - 360f;
					}
					else if (sweepAngle > 0f && span < 0f)
					{
						sweepAngle = span + 360f;
					}
					else if (Math.Abs(sweepAngle) < 360f)
					{
						sweepAngle = span;
					}
				}
				// The centre lies back from the pen along the start angle, at the ellipse's polar
				// radius 1/sqrt(cos²/rx² + sin²/ry²); with rx = ry = 10 and angle 0 the centre is
				// 10 units left of the pen.
				double cos = Math.Cos(angle);
				double sin = Math.Sin(angle);
				double radius = Math.Sqrt(1.0 / (cos * cos / radiusX / radiusX + sin * sin / radiusY / radiusY));
				float centerX = (float)(startX - cos * radius);
				float centerY = (float)(startY - sin * radius);
				graphicsPath.AddArc(centerX - radiusX, centerY - radiusY, radiusX * 2f, radiusY * 2f, startAngle, sweepAngle);
				// The pen moves to the last point GDI+ added for the arc.
				if (graphicsPath.PointCount >= 2)
				{
					PointF pathPoint = graphicsPath.PathPoints[graphicsPath.PointCount - 1];
					startX = pathPoint.X;
					startY = pathPoint.Y;
				}
				else
				{
					// With no usable point, the pen goes back to the origin, without the offset.
					startX = (startY = 0f);
				}
				break;
			}
			case LineStyle5.QuadBezierTo:
			{
				float controlX = geometry.ResolveValue(guideValues, guideFlags, this.PointIndices[pos++]) * scaleX + offsetX;
				float controlY = geometry.ResolveValue(guideValues, guideFlags, this.PointIndices[pos++]) * scaleY + offsetY;
				float endX = geometry.ResolveValue(guideValues, guideFlags, this.PointIndices[pos++]) * scaleX + offsetX;
				float endY = geometry.ResolveValue(guideValues, guideFlags, this.PointIndices[pos++]) * scaleY + offsetY;
				// The quadratic is turned into a cubic with control points two-thirds of the way
				// from each end toward the quadratic control; for start 0, control 3 and end 6
				// they are 2 and 4.
				graphicsPath.AddBezier(startX, startY, startX + (controlX - startX) * 2f / 3f, startY + (controlY - startY) * 2f / 3f, endX + (controlX - endX) * 2f / 3f, endY + (controlY - endY) * 2f / 3f, endX, endY);
				startX = endX;
				startY = endY;
				break;
			}
			case LineStyle5.CubicBezierTo:
			{
				float control1X = geometry.ResolveValue(guideValues, guideFlags, this.PointIndices[pos++]) * scaleX + offsetX;
				float control1Y = geometry.ResolveValue(guideValues, guideFlags, this.PointIndices[pos++]) * scaleY + offsetY;
				float control2X = geometry.ResolveValue(guideValues, guideFlags, this.PointIndices[pos++]) * scaleX + offsetX;
				float control2Y = geometry.ResolveValue(guideValues, guideFlags, this.PointIndices[pos++]) * scaleY + offsetY;
				float endX = geometry.ResolveValue(guideValues, guideFlags, this.PointIndices[pos++]) * scaleX + offsetX;
				float endY = geometry.ResolveValue(guideValues, guideFlags, this.PointIndices[pos++]) * scaleY + offsetY;
				graphicsPath.AddBezier(startX, startY, control1X, control1Y, control2X, control2Y, endX, endY);
				startX = endX;
				startY = endY;
				break;
			}
			}
		}
		return graphicsPath;
	}

	/// <summary>
	/// Width, but never less than 1, so BuildPath can divide by it.
	/// </summary>
	internal long GetWidth()
	{
		long result;
		if (this.Width > 0L)
		{
			result = this.Width;
		}
		else
		{
			result = 1L;
		}
		return result;
	}

	/// <summary>
	/// Height, but never less than 1, for the same division.
	/// </summary>
	internal long GetHeight()
	{
		long result;
		if (this.Height > 0L)
		{
			result = this.Height;
		}
		else
		{
			result = 1L;
		}
		return result;
	}
}
