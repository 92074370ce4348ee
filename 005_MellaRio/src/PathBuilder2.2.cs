internal partial class PathBuilder2
	{
		/// <summary>
		/// Guide references that ToPath reads in order. Each one is resolved through
		/// shape.EvaluateGuide or EvaluateAngle and is not used as a coordinate itself.
		/// </summary>
		internal long[] Operands;

		/// <summary>
		/// Commands are replayed in order, and each one takes a fixed number of Operands: Close
		/// none, MoveTo and LineTo two, ArcTo and QuadBezierTo four, CubicBezierTo six. Operands
		/// must hold at least that total, or indexing throws.
		/// </summary>
		internal PathCommand[] Commands;

		/// <summary>
		/// Width and Height give the coordinate space of the guide values, which ToPath scales to
		/// the requested size. A value of zero or less leaves that axis unscaled.
		/// </summary>
		internal long Width;

		internal long Height;

		internal ShadowStyle FillMode = ShadowStyle.Normal;

		internal bool IsMirrored = true;

		internal bool IsFlipped = true;

		internal PathBuilder2(PathCommand[] commands, long[] operands, long width, long height, ShadowStyle fillMode, bool isMirrored, bool isFlipped)
		{
			this.Width = width;
			this.Height = height;
			this.Commands = commands;
			this.Operands = operands;
			this.FillMode = fillMode;
			this.IsMirrored = isMirrored;
			this.IsFlipped = isFlipped;
		}

		/// <summary>
		/// Replays Commands into a new GraphicsPath and tracks the current point that each command
		/// leaves behind; closed reports whether any Close command was seen.
		/// </summary>
		public System.Drawing.Drawing2D.GraphicsPath ToPath(PresetShape shape, double[] guideValues, PathPointType[] pointTypes, float offsetX, float offsetY, float width, float height, out bool closed)
		{
			System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
			int operandIndex = 0;
			float currentX = 0f;
			float currentY = 0f;
			long safeWidth = SafeWidth();
			long safeHeight = SafeHeight();
			float scaleX = 1f;
			float scaleY = 1f;
			if (Width > 0)
			{
				// Example: a width of 200 over a Width of 21600 gives a scaleX of about 0.00926.
				scaleX = width / safeWidth;
			}
			if (Height > 0)
			{
				scaleY = height / safeHeight;
			}
			closed = false;
			foreach (PathCommand command in this.Commands)
			{
				switch (command)
				{
				case PathCommand.Close:
					graphicsPath.CloseFigure();
					closed = true;
					break;
				case PathCommand.MoveTo:
					// StartFigure keeps the next segment from being joined to the previous figure.
					// MoveTo adds no point and only sets the current point.
					graphicsPath.StartFigure();
					currentX = shape.EvaluateGuide(guideValues, pointTypes, Operands[operandIndex++]) * scaleX + offsetX;
					currentY = shape.EvaluateGuide(guideValues, pointTypes, Operands[operandIndex++]) * scaleY + offsetY;
					break;
				case PathCommand.LineTo:
				{
					float endX = shape.EvaluateGuide(guideValues, pointTypes, Operands[operandIndex++]) * scaleX + offsetX;
					float endY = shape.EvaluateGuide(guideValues, pointTypes, Operands[operandIndex++]) * scaleY + offsetY;
					graphicsPath.AddLine(currentX, currentY, endX, endY);
					currentX = endX;
					currentY = endY;
					break;
				}
				case PathCommand.ArcTo:
				{
					float radiusX = shape.EvaluateGuide(guideValues, pointTypes, Operands[operandIndex++]) * scaleX;
					float radiusY = shape.EvaluateGuide(guideValues, pointTypes, Operands[operandIndex++]) * scaleY;
					float startAngle = shape.EvaluateAngle(guideValues, pointTypes, Operands[operandIndex++]);
					float sweepAngle = shape.EvaluateAngle(guideValues, pointTypes, Operands[operandIndex++]);
					// A near-zero ellipse adds nothing and leaves the current point unchanged.
					if (System.Math.Abs(radiusX) + System.Math.Abs(radiusY) < 0.005)
					{
						break;
					}
					double startRadians = startAngle / 180f * System.Math.PI;
					// The angles are given in the unscaled space. With uneven scaling, each one is
					// remapped to the direction of the same point after stretching; for example,
					// 45 degrees with scaleX 2 and scaleY 1 becomes about 26.57 degrees.
					float ratio = scaleX / scaleY;
					if (ratio < 0.9999 || ratio > 1.0001)
					{
						double endRadians = (startAngle + sweepAngle) / 180f * System.Math.PI;
						startRadians = System.Math.Atan2(System.Math.Sin(startRadians) * scaleY, System.Math.Cos(startRadians) * scaleX);
						startAngle = (float)(startRadians * 180.0 / System.Math.PI);
						endRadians = System.Math.Atan2(System.Math.Sin(endRadians) * scaleY, System.Math.Cos(endRadians) * scaleX);
						float scaledSweep = (float)(endRadians * 180.0 / System.Math.PI) - startAngle;
						// Atan2 can wrap the new sweep to the opposite sign, so 360 is added or
						// subtracted to keep the original direction. An original sweep of 360 or
						// more whose sign already matches is kept as given.
						if (sweepAngle < 0f && scaledSweep > 0f)
						{
							sweepAngle = scaledSweep - 360f;
						}
						else if (sweepAngle > 0f && scaledSweep < 0f)
						{
							sweepAngle = scaledSweep + 360f;
						}
						else if (System.Math.Abs(sweepAngle) < 360f)
						{
							sweepAngle = scaledSweep;
						}
					}
					double cos = System.Math.Cos(startRadians);
					double sin = System.Math.Sin(startRadians);
					// The current point is the arc's start, so the centre lies back along the
					// start angle at the ellipse's polar radius; for a circle of radius 10 and a
					// start angle of 0, the centre is 10 units left of the current point.
					double radius = System.Math.Sqrt(1.0 / (cos * cos / radiusX / radiusX + sin * sin / radiusY / radiusY));
					float centerX = (float)(currentX - cos * radius);
					float centerY = (float)(currentY - sin * radius);
					graphicsPath.AddArc(centerX - radiusX, centerY - radiusY, radiusX * 2f, radiusY * 2f, startAngle, sweepAngle);
					// The next command continues from the last point GDI+ emitted, which is the
					// arc's end.
					if (graphicsPath.PointCount >= 2)
					{
						System.Drawing.PointF lastPoint = graphicsPath.PathPoints[graphicsPath.PointCount - 1];
						currentX = lastPoint.X;
						currentY = lastPoint.Y;
					}
					else
					{
						currentX = currentY = 0f;
					}
					break;
				}
				case PathCommand.QuadBezierTo:
				{
					float controlX = shape.EvaluateGuide(guideValues, pointTypes, Operands[operandIndex++]) * scaleX + offsetX;
					float controlY = shape.EvaluateGuide(guideValues, pointTypes, Operands[operandIndex++]) * scaleY + offsetY;
					float endX = shape.EvaluateGuide(guideValues, pointTypes, Operands[operandIndex++]) * scaleX + offsetX;
					float endY = shape.EvaluateGuide(guideValues, pointTypes, Operands[operandIndex++]) * scaleY + offsetY;
					// The quadratic curve is raised to an equal cubic by putting each control
					// point two thirds of the way from an end point toward the quadratic control.
					// Start (0,0), control (3,0) and end (3,3) give controls (2,0) and (3,1).
					graphicsPath.AddBezier(currentX, currentY, currentX + (controlX - currentX) * 2f / 3f, currentY + (controlY - currentY) * 2f / 3f, endX + (controlX - endX) * 2f / 3f, endY + (controlY - endY) * 2f / 3f, endX, endY);
					currentX = endX;
					currentY = endY;
					break;
				}
				case PathCommand.CubicBezierTo:
				{
					float control1X = shape.EvaluateGuide(guideValues, pointTypes, Operands[operandIndex++]) * scaleX + offsetX;
					float control1Y = shape.EvaluateGuide(guideValues, pointTypes, Operands[operandIndex++]) * scaleY + offsetY;
					float control2X = shape.EvaluateGuide(guideValues, pointTypes, Operands[operandIndex++]) * scaleX + offsetX;
					float control2Y = shape.EvaluateGuide(guideValues, pointTypes, Operands[operandIndex++]) * scaleY + offsetY;
					float endX = shape.EvaluateGuide(guideValues, pointTypes, Operands[operandIndex++]) * scaleX + offsetX;
					float endY = shape.EvaluateGuide(guideValues, pointTypes, Operands[operandIndex++]) * scaleY + offsetY;
					graphicsPath.AddBezier(currentX, currentY, control1X, control1Y, control2X, control2Y, endX, endY);
					currentX = endX;
					currentY = endY;
					break;
				}
				}
			}
			return graphicsPath;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal long SafeWidth()
		{
			// Returns 1 for a Width of zero or less, so the result can always serve as a divisor.
			if (Width <= 0)
			{
				return 1L;
			}
			return Width;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal long SafeHeight()
		{
			if (Height <= 0)
			{
				return 1L;
			}
			return Height;
		}
	}
