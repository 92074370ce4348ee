/*
 * Builds a rounded rectangle with a triangular pointer, and places the shape's text inside the
 * body of that rectangle. Two adjustment entries on the shape, ids 327 and 328, give the pointer
 * tip as fractions of the width and height in units of 21600. Defaults apply when neither id is
 * present. CreatePath turns the tip into a direction angle, picks one of eight sectors around the
 * box, and splices two pointer lines in between the corner arcs on that side. RenderContent
 * repeats the same sector choice to find where the body sits, so any change to one method's tests
 * needs the same change in the other.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Rounded rectangular callout.
/// </summary>
internal class RoundedCalloutShape : ShapeRenderer3
{
	#region Constructors
	/// <summary>
	/// All arguments go to ShapeRenderer3 unchanged. The class keeps no fields of its own, so
	/// geometry comes only from Shape and from the rectangle passed to CreatePath.
	/// </summary>
	internal RoundedCalloutShape(RenderContext2 bookData, float leftInInch, float topInInch, ShapeStyle entity) : base(bookData, leftInInch, topInInch, entity)
	{
	}
	#endregion

	#region Methods

	/// <summary>
	/// Returns a new single figure, traced clockwise from the top-left corner. When the tip lies
	/// left of or above the body, the body is drawn shifted right by num or down by num2, so the
	/// tip can sit at path's origin. The GraphicsPath is created on each call and not kept here.
	/// </summary>
	internal override GraphicsPath CreatePath(RectangleF path)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float num = 0;
		float num2 = 0;
		PointF[] linePts = new PointF[7];
		// num3 is the side of the square that each corner arc is drawn in: 30 percent of the
		// shorter side, which gives a corner radius of 15 percent. For a 100 by 60 box it is 18,
		// so the radius is 9.
		float num3 = 2 * System.Math.Min(path.Width, path.Height) * 0.15f;
		// Defaults as fractions: 1111/21600 is about 0.051 of the width and 26041/21600 is about
		// 1.206 of the height. That puts the tip just right of the left edge and below the bottom.
		float adjX = 1111f;
		float adjY = 26041f;

		ArrayList adjValues = Shape.ShapeAdjustments;
		if (adjValues.Count > 0)
		{
			ShapeAdjustment data;
			// A later entry with the same id overwrites an earlier one, and other ids are ignored.
			// Each element is cast to ShapeAdjustment, so any other type in the list throws
			// InvalidCastException.
			foreach (object msg in adjValues)
			{
				data = (ShapeAdjustment)msg;
				if (data.GetId() == 327)
				{
					adjX = Convert.ToSingle(data.GetValue());
				}
				else if (data.GetId() == 328)
				{
					adjY = Convert.ToSingle(data.GetValue());
				}
			}

			// Abs keeps num and num2 as distances only. The signs stay in adjX and adjY, and they
			// decide both the sector and which way the body moves.
			num = System.Math.Abs(path.Width * (adjX / 21600f));
			num2 = System.Math.Abs(path.Height * (adjY / 21600f));

			// A value equal to the width or height still counts as inside. The empty-list defaults
			// put the tip below the box, so skipping this test in that case changes nothing.
			if (adjX > 0f &&
				adjY > 0f &&
				num <= path.Width &&
				num2 <= path.Height)
			{
				// the pointer lies inside the box: plain rounded rectangle
				float num4 = num3;
				RectangleF rectangleF2 = new RectangleF(path.Location, new SizeF(num4, num4));
				// GraphicsPath joins each arc to the next with a straight edge, so the four
				// 90-degree arcs, with the square moved to each corner in turn, also produce the
				// four sides.
				graphicsPath.AddArc(rectangleF2, 180f, 90f);
				rectangleF2.X = path.Right - num3;
				graphicsPath.AddArc(rectangleF2, 270f, 90f);
				rectangleF2.Y = path.Bottom - num3;
				graphicsPath.AddArc(rectangleF2, 0f, 90f);
				rectangleF2.X = path.Left;
				graphicsPath.AddArc(rectangleF2, 90f, 90f);
				graphicsPath.CloseFigure();
				return graphicsPath;
			}
		}
		else
		{
			adjX = 1111;
			adjY = 26041;
			// With no adjustments both raw values are positive, num is under half the width and
			// num2 exceeds the height, so the first formula below is used.
			num = path.Width * System.Math.Abs(adjX / 21600f);
			num2 = path.Height * System.Math.Abs(adjY / 21600f);
		}

		// startAngle is atan(width/height) in degrees: 45 for a square, about 59 for 100 by 60.
		// Offsets from 90 and 270 by this value mark the directions from the center to the box's
		// corners, which split the sides.
		float startAngle = (float)(System.Math.Atan((double)(path.Width / path.Height)) * 180 / System.Math.PI);

		// This is not a GDI+ sweep. It classifies the tip's direction around the box, from 0 to
		// 360 degrees. The chain below uses strict comparisons except at 270, which the top-left
		// sector takes, so a value that lands exactly on another sector bound (0, 90, 180 or a
		// startAngle bound) matches no branch. In that case no outline is added to the path.
		float sweepAngle = 0;

		if (adjX > 0f && adjY > 0f)
		{
			if (num < path.Width / 2f && num2 > path.Height)
			{
				// With the defaults on a 100 by 100 box, num is about 5.1 and num2 about 120.6.
				// This gives 90 + atan(44.9/70.6), about 122.4, which is inside the bottom-left
				// sector from 90 to 135.
				sweepAngle = 90f + (float)(System.Math.Atan((double)((path.Width / 2f - num) / (num2 - path.Height / 2f))) * 180 / System.Math.PI);
			}
			else if (num > path.Width && num2 < path.Height / 2f)
			{
				sweepAngle = 360f - (float)(System.Math.Atan((double)((path.Height / 2f - num2) / (num - path.Width / 2f))) * 180 / System.Math.PI);
			}
			else
			{
				// Unlike the two cases above, this formula measures from the box's top-left corner
				// rather than its center. A tip inside the box always lands here, with an angle
				// between 0 and 90.
				sweepAngle = (float)(System.Math.Atan((double)(num2 / num)) * 180 / System.Math.PI);
			}
		}
		else if (adjX < 0f && adjY > 0f)
		{
			// With a negative adjX, num is how far the tip lies left of the box, so the horizontal
			// distance from the center is half the width plus num.
			if (num2 > path.Height / 2f)
			{
				sweepAngle = 90f + (float)(System.Math.Atan((double)((path.Width / 2f + num) / (num2 - path.Height / 2f))) * 180 / System.Math.PI);
			}
			else
			{
				sweepAngle = 180f + (float)(System.Math.Atan((double)((path.Height / 2f - num2) / (num + path.Width / 2f))) * 180 / System.Math.PI);
			}
		}
		else if (adjX < 0f && adjY < 0f)
		{
			sweepAngle = 180f + (float)(System.Math.Atan((double)((path.Height / 2f + num2) / (num + path.Width / 2f))) * 180 / System.Math.PI);
		}
		else if (num > path.Width / 2f)
		{
			// This handles the remaining sign combinations, mainly a tip above the box with adjX
			// not negative. They are split by which side of the center num falls on.
			sweepAngle = 360f - (float)(System.Math.Atan((double)((path.Height / 2f + num2) / (num - path.Width / 2f))) * 180 / System.Math.PI);
		}
		else
		{
			sweepAngle = 180f + (float)(System.Math.Atan((double)((path.Height / 2f + num2) / (path.Width / 2f - num))) * 180 / System.Math.PI);
		}

		if (sweepAngle > 0f &&
			sweepAngle < 90f - startAngle)
		{
			// pointer on the right side
			float num4 = num3;
			RectangleF rectangleF2 = new RectangleF(path.Location, new SizeF(num4, num4));
			// The pointer base runs from 58 to 83 percent of the right side's height. Both lines
			// are added right after the top-right arc, so the outline goes down the right side,
			// out to the tip and back.
			linePts[0] = new PointF(path.X + path.Width, path.Y + path.Height * 0.58f);
			linePts[1] = new PointF(path.X + num, path.Y + num2);
			linePts[2] = new PointF(path.X + path.Width, path.Y + path.Height * 0.83f);

			graphicsPath.AddArc(rectangleF2, 180f, 90f);
			rectangleF2.X = path.Right - num3;
			graphicsPath.AddArc(rectangleF2, 270f, 90f);
			graphicsPath.AddLine(linePts[0], linePts[1]);
			graphicsPath.AddLine(linePts[1], linePts[2]);
			rectangleF2.Y = path.Bottom - num3;
			graphicsPath.AddArc(rectangleF2, 0f, 90f);
			rectangleF2.X = path.Left;
			graphicsPath.AddArc(rectangleF2, 90f, 90f);
		}
		else if (sweepAngle > 90f - startAngle &&
			sweepAngle < 90f)
		{
			// pointer on the bottom side, right half
			float num4 = num3;
			RectangleF rectangleF2 = new RectangleF(path.Location, new SizeF(num4, num4));
			// Because the bottom edge is traced right to left, the base starts at 83 percent of
			// the width and returns at 58 percent.
			linePts[0] = new PointF(path.X + path.Width * 0.83f, path.Y + path.Height);
			linePts[1] = new PointF(path.X + num, path.Y + num2);
			linePts[2] = new PointF(path.X + path.Width * 0.58f, path.Y + path.Height);

			graphicsPath.AddArc(rectangleF2, 180f, 90f);
			rectangleF2.X = path.Right - num3;
			graphicsPath.AddArc(rectangleF2, 270f, 90f);
			rectangleF2.Y = path.Bottom - num3;
			graphicsPath.AddArc(rectangleF2, 0f, 90f);
			graphicsPath.AddLine(linePts[0], linePts[1]);
			graphicsPath.AddLine(linePts[1], linePts[2]);
			rectangleF2.X = path.Left;
			graphicsPath.AddArc(rectangleF2, 90f, 90f);
		}
		else if (sweepAngle > 90f &&
			sweepAngle < 90f + startAngle)
		{
			// pointer on the bottom side, left half
			float num4 = num3;
			RectangleF rectangleF2 = new RectangleF(path.Location, new SizeF(num4, num4));
			// A negative adjX means the tip is left of the body. The tip is placed at path.X, and
			// every arc and base point is moved right by num.
			if (adjX < 0f)
			{
				linePts[0] = new PointF(num + 0.42f * path.Width + path.X, path.Height + path.Y);
				linePts[1] = new PointF(path.X, num2 + path.Y);
				linePts[2] = new PointF(num + 0.17f * path.Width + path.X, path.Height + path.Y);

				rectangleF2.X += num;
				graphicsPath.AddArc(rectangleF2, 180f, 90f);
				rectangleF2.X = path.Right - num3 + num;
				graphicsPath.AddArc(rectangleF2, 270f, 90f);
				rectangleF2.Y = path.Bottom - num3;
				graphicsPath.AddArc(rectangleF2, 0f, 90f);
				graphicsPath.AddLine(linePts[0], linePts[1]);
				graphicsPath.AddLine(linePts[1], linePts[2]);
				rectangleF2.X = path.Left + num;
				graphicsPath.AddArc(rectangleF2, 90f, 90f);
			}
			else
			{
				linePts[0] = new PointF(0.42f * path.Width + path.X, path.Height + path.Y);
				linePts[1] = new PointF(path.X + num, num2 + path.Y);
				linePts[2] = new PointF(0.17f * path.Width + path.X, path.Height + path.Y);

				graphicsPath.AddArc(rectangleF2, 180f, 90f);
				rectangleF2.X = path.Right - num3;
				graphicsPath.AddArc(rectangleF2, 270f, 90f);
				rectangleF2.Y = path.Bottom - num3;
				graphicsPath.AddArc(rectangleF2, 0f, 90f);
				graphicsPath.AddLine(linePts[0], linePts[1]);
				graphicsPath.AddLine(linePts[1], linePts[2]);
				rectangleF2.X = path.Left;
				graphicsPath.AddArc(rectangleF2, 90f, 90f);
			}
		}
		else if (sweepAngle > 90f + startAngle &&
			sweepAngle < 180f)
		{
			// pointer on the left side, lower half
			float num4 = num3;
			RectangleF rectangleF2 = new RectangleF(path.Location, new SizeF(num4, num4));
			linePts[0] = new PointF(num + path.X, path.Height * 0.83f + path.Y);
			linePts[1] = new PointF(path.X, num2 + path.Y);
			linePts[2] = new PointF(num + path.X, path.Height * 0.58f + path.Y);

			rectangleF2.X += num;
			graphicsPath.AddArc(rectangleF2, 180f, 90f);
			rectangleF2.X = path.Right - num3 + num;
			graphicsPath.AddArc(rectangleF2, 270f, 90f);
			rectangleF2.Y = path.Bottom - num3;
			graphicsPath.AddArc(rectangleF2, 0f, 90f);
			rectangleF2.X = path.Left + num;
			graphicsPath.AddArc(rectangleF2, 90f, 90f);
			// Here the pointer lines come after the bottom-left arc. CloseFigure then draws the
			// rest of the left side, from 58 percent of the height up to the start of the top-left
			// arc.
			graphicsPath.AddLine(linePts[0], linePts[1]);
			graphicsPath.AddLine(linePts[1], linePts[2]);
		}
		else if (sweepAngle > 180f &&
			sweepAngle < 180f + (90f - startAngle))
		{
			// pointer on the left side, upper half
			float num4 = num3;
			RectangleF rectangleF2 = new RectangleF(path.Location, new SizeF(num4, num4));
			// A negative adjY as well puts the tip at path's top-left corner, with the body moved
			// both right by num and down by num2.
			if (adjY < 0f)
			{
				linePts[0] = new PointF(num + path.X, path.Height * 0.42f + num2 + path.Y);
				linePts[1] = new PointF(path.X, path.Y);
				linePts[2] = new PointF(num + path.X, path.Height * 0.17f + num2 + path.Y);

				rectangleF2.X += num;
				rectangleF2.Y += num2;
				graphicsPath.AddArc(rectangleF2, 180f, 90f);
				rectangleF2.X = path.Right - num3 + num;
				graphicsPath.AddArc(rectangleF2, 270f, 90f);
				rectangleF2.Y = path.Bottom - num3 + num2;
				graphicsPath.AddArc(rectangleF2, 0f, 90f);
				rectangleF2.X = path.Left + num;
				graphicsPath.AddArc(rectangleF2, 90f, 90f);
				graphicsPath.AddLine(linePts[0], linePts[1]);
				graphicsPath.AddLine(linePts[1], linePts[2]);
			}
			else
			{
				linePts[0] = new PointF(num + path.X, path.Height * 0.42f + path.Y);
				linePts[1] = new PointF(path.X, num2 + path.Y);
				linePts[2] = new PointF(num + path.X, path.Height * 0.17f + path.Y);

				rectangleF2.X += num;
				graphicsPath.AddArc(rectangleF2, 180f, 90f);
				rectangleF2.X = path.Right - num3 + num;
				graphicsPath.AddArc(rectangleF2, 270f, 90f);
				rectangleF2.Y = path.Bottom - num3;
				graphicsPath.AddArc(rectangleF2, 0f, 90f);
				rectangleF2.X = path.Left + num;
				graphicsPath.AddArc(rectangleF2, 90f, 90f);
				graphicsPath.AddLine(linePts[0], linePts[1]);
				graphicsPath.AddLine(linePts[1], linePts[2]);
			}
		}
		else if (sweepAngle > 180f + (90f - startAngle) &&
			sweepAngle <= 270f)
		{
			// pointer on the top side, left half
			float num4 = num3;
			RectangleF rectangleF2 = new RectangleF(path.Location, new SizeF(num4, num4));
			if (adjX < 0f)
			{
				linePts[0] = new PointF(num + 0.17f * path.Width + path.X, num2 + path.Y);
				linePts[1] = new PointF(path.X, path.Y);
				linePts[2] = new PointF(num + 0.42f * path.Width + path.X, num2 + path.Y);

				rectangleF2.X += num;
				rectangleF2.Y += num2;
				graphicsPath.AddArc(rectangleF2, 180f, 90f);
				// The pointer is inserted right after the top-left arc, because the top edge is
				// the next one traced.
				graphicsPath.AddLine(linePts[0], linePts[1]);
				graphicsPath.AddLine(linePts[1], linePts[2]);
				rectangleF2.X = path.Right - num3 + num;
				graphicsPath.AddArc(rectangleF2, 270f, 90f);
				rectangleF2.Y = path.Bottom - num3 + num2;
				graphicsPath.AddArc(rectangleF2, 0f, 90f);
				rectangleF2.X = path.Left + num;
				graphicsPath.AddArc(rectangleF2, 90f, 90f);
			}
			else
			{
				linePts[0] = new PointF(path.Width * 0.17f + path.X, num2 + path.Y);
				linePts[1] = new PointF(path.X + num, path.Y);
				linePts[2] = new PointF(0.42f * path.Width + path.X, num2 + path.Y);

				// Only Y is shifted: the tip stays on path.Y while the body drops by num2. The
				// base points use num2 as the body's top edge.
				rectangleF2.Y += num2;
				graphicsPath.AddArc(rectangleF2, 180f, 90f);
				graphicsPath.AddLine(linePts[0], linePts[1]);
				graphicsPath.AddLine(linePts[1], linePts[2]);
				rectangleF2.X = path.Right - num3;
				graphicsPath.AddArc(rectangleF2, 270f, 90f);
				rectangleF2.Y = path.Bottom - num3 + num2;
				graphicsPath.AddArc(rectangleF2, 0f, 90f);
				rectangleF2.X = path.Left;
				graphicsPath.AddArc(rectangleF2, 90f, 90f);
			}
		}
		else if (sweepAngle > 270f &&
			sweepAngle < 270f + startAngle)
		{
			// pointer on the top side, right half
			float num4 = num3;
			RectangleF rectangleF2 = new RectangleF(path.Location, new SizeF(num4, num4));
			linePts[0] = new PointF(0.58f * path.Width + path.X, num2 + path.Y);
			linePts[1] = new PointF(path.X + num, path.Y);
			linePts[2] = new PointF(0.83f * path.Width + path.X, num2 + path.Y);

			rectangleF2.Y += num2;
			graphicsPath.AddArc(rectangleF2, 180f, 90f);
			graphicsPath.AddLine(linePts[0], linePts[1]);
			graphicsPath.AddLine(linePts[1], linePts[2]);
			rectangleF2.X = path.Right - num3;
			graphicsPath.AddArc(rectangleF2, 270f, 90f);
			rectangleF2.Y = path.Bottom - num3 + num2;
			graphicsPath.AddArc(rectangleF2, 0f, 90f);
			rectangleF2.X = path.Left;
			graphicsPath.AddArc(rectangleF2, 90f, 90f);
		}
		else if (sweepAngle > 270f + startAngle &&
			sweepAngle < 360f)
		{
			// pointer on the right side, upper half
			float num4 = num3;
			RectangleF rectangleF2 = new RectangleF(path.Location, new SizeF(num4, num4));
			if (adjY < 0f)
			{
				// The body sits num2 lower here, so the base spans 17 to 42 percent of the height
				// below the body's top and not below path.Y.
				linePts[0] = new PointF(path.Width + path.X, num2 + path.Height * 0.17f + path.Y);
				linePts[1] = new PointF(path.X + num, path.Y);
				linePts[2] = new PointF(path.Width + path.X, 0.42f * path.Height + num2 + path.Y);

				rectangleF2.Y += num2;
				graphicsPath.AddArc(rectangleF2, 180f, 90f);
				rectangleF2.X = path.Right - num3;
				graphicsPath.AddArc(rectangleF2, 270f, 90f);
				graphicsPath.AddLine(linePts[0], linePts[1]);
				graphicsPath.AddLine(linePts[1], linePts[2]);
				rectangleF2.Y = path.Bottom - num3 + num2;
				graphicsPath.AddArc(rectangleF2, 0f, 90f);
				rectangleF2.X = path.Left;
				graphicsPath.AddArc(rectangleF2, 90f, 90f);
			}
			else
			{
				linePts[0] = new PointF(path.Width + path.X, path.Height * 0.17f + path.Y);
				linePts[1] = new PointF(path.X + num, path.Y + num2);
				linePts[2] = new PointF(path.Width + path.X, 0.42f * path.Height + path.Y);

				graphicsPath.AddArc(rectangleF2, 180f, 90f);
				rectangleF2.X = path.Right - num3;
				graphicsPath.AddArc(rectangleF2, 270f, 90f);
				graphicsPath.AddLine(linePts[0], linePts[1]);
				graphicsPath.AddLine(linePts[1], linePts[2]);
				rectangleF2.Y = path.Bottom - num3;
				graphicsPath.AddArc(rectangleF2, 0f, 90f);
				rectangleF2.X = path.Left;
				graphicsPath.AddArc(rectangleF2, 90f, 90f);
			}
		}
		// Closes the figure from the last point back to the start of the top-left arc.
		graphicsPath.CloseFigure();
		return graphicsPath;
	}

	/// <summary>
	/// Draws the shape's text over the body that CreatePath outlines. It rebuilds the same sector
	/// choice, then moves the shape's bounds by the same offsets the arcs received.
	/// </summary>
	internal override void RenderContent()
	{
		Canvas.ResetState();
		float adjX = 0f;
		float adjY = 0f;
		// Here adjXX and adjYY hold the signed raw values and adjX and adjY the magnitudes, the
		// reverse of the names in CreatePath.
		float adjXX = 1111f;
		float adjYY = 26041f;
		ArrayList adjValues = Shape.ShapeAdjustments;

		if (adjValues.Count > 0)
		{
			ShapeAdjustment data;
			foreach (object msg in adjValues)
			{
				data = (ShapeAdjustment)msg;
				if (data.GetId() == 327)
				{
					adjXX = Convert.ToSingle(data.GetValue());
				}
				else if (data.GetId() == 328)
				{
					adjYY = Convert.ToSingle(data.GetValue());
				}
			}

			// The sizes come from Shape rather than a passed rectangle. The text offsets agree
			// with CreatePath's only when that method receives a rectangle of the shape's width
			// and height.
			adjX = System.Math.Abs(Shape.GetWidth() * (adjXX / 21600f));
			adjY = System.Math.Abs(Shape.GetHeight() * (adjYY / 21600f));
		}
		else
		{
			adjXX = 1111;
			adjYY = 26041;
			adjX = Shape.GetWidth() * System.Math.Abs(adjXX / 21600f);
			adjY = Shape.GetHeight() * System.Math.Abs(adjYY / 21600f);
		}

		float startAngle = (float)(System.Math.Atan((double)(Shape.GetWidth() / Shape.GetHeight())) * 180 / System.Math.PI);
		float sweepAngle = 0;

		if (adjXX > 0f && adjYY > 0f)
		{
			if (adjX < Shape.GetWidth() / 2f && adjY > Shape.GetHeight())
			{
				sweepAngle = 90f + (float)(System.Math.Atan((double)((Shape.GetWidth() / 2f - adjX) / (adjY - Shape.GetHeight() / 2f))) * 180 / System.Math.PI);
			}
			else if (adjX > Shape.GetWidth() && adjY < Shape.GetHeight() / 2f)
			{
				sweepAngle = 360f - (float)(System.Math.Atan((double)((Shape.GetHeight() / 2f - adjY) / (adjX - Shape.GetWidth() / 2f))) * 180 / System.Math.PI);
			}
			else
			{
				sweepAngle = (float)(System.Math.Atan((double)(adjY / adjX)) * 180 / System.Math.PI);
			}
		}
		else if (adjXX < 0f && adjYY > 0f)
		{
			if (adjY > Shape.GetHeight() / 2f)
			{
				sweepAngle = 90f + (float)(System.Math.Atan((double)((Shape.GetWidth() / 2f + adjX) / (adjY - Shape.GetHeight() / 2f))) * 180 / System.Math.PI);
			}
			else
			{
				sweepAngle = 180f + (float)(System.Math.Atan((double)((Shape.GetHeight() / 2f - adjY) / (adjX + Shape.GetWidth() / 2f))) * 180 / System.Math.PI);
			}
		}
		else if (adjXX < 0f && adjYY < 0f)
		{
			sweepAngle = 180f + (float)(System.Math.Atan((double)((Shape.GetHeight() / 2f + adjY) / (adjX + Shape.GetWidth() / 2f))) * 180 / System.Math.PI);
		}
		else if (adjX > Shape.GetWidth() / 2f)
		{
			sweepAngle = 360f - (float)(System.Math.Atan((double)((Shape.GetHeight() / 2f + adjY) / (adjX - Shape.GetWidth() / 2f))) * 180 / System.Math.PI);
		}
		else
		{
			sweepAngle = 180f + (float)(System.Math.Atan((double)((Shape.GetHeight() / 2f + adjY) / (Shape.GetWidth() / 2f - adjX))) * 180 / System.Math.PI);
		}

		// Stays empty if sweepAngle hits a sector bound other than 270 exactly, matching the case
		// where CreatePath adds no outline.
		RectangleF bounds = default(RectangleF);
		// These sectors correspond to the CreatePath cases that leave the body at the origin, so
		// the unshifted bounds are kept. A tip inside the box also ends up here.
		if (sweepAngle > 0f &&
			sweepAngle < 90f - startAngle)
		{
			bounds = Shape.GetBounds();
		}
		else if (sweepAngle > 90f - startAngle &&
			sweepAngle < 90f)
		{
			bounds = Shape.GetBounds();
		}
		else if (sweepAngle > 90f &&
			sweepAngle < 90f + startAngle)
		{
			if (adjXX < 0f)
			{
				// Mirrors CreatePath's move right by num when the tip is left. Width and height
				// stay the shape's own, so the text area matches the body and not the whole
				// figure.
				bounds = new RectangleF(Shape.GetLeft() + adjX, Shape.GetTop(), Shape.GetBounds().Width, Shape.GetBounds().Height);
			}
			else
			{
				bounds = Shape.GetBounds();
			}
		}
		else if (sweepAngle > 90f + startAngle &&
			sweepAngle < 180f)
		{
			bounds = new RectangleF(Shape.GetLeft() + adjX, Shape.GetTop(), Shape.GetBounds().Width, Shape.GetBounds().Height);
		}
		else if (sweepAngle > 180f &&
			sweepAngle < 180f + (90f - startAngle))
		{
			if (adjYY < 0f)
			{
				bounds = new RectangleF(Shape.GetLeft() + adjX, Shape.GetTop() + adjY, Shape.GetBounds().Width, Shape.GetBounds().Height);
			}
			else
			{
				bounds = new RectangleF(Shape.GetLeft() + adjX, Shape.GetTop(), Shape.GetBounds().Width, Shape.GetBounds().Height);
			}
		}
		else if (sweepAngle > 180f + (90f - startAngle) &&
			sweepAngle <= 270f)
		{
			if (adjXX < 0f)
			{
				bounds = new RectangleF(Shape.GetLeft() + adjX, Shape.GetTop() + adjY, Shape.GetBounds().Width, Shape.GetBounds().Height);
			}
			else
			{
				bounds = new RectangleF(Shape.GetLeft(), Shape.GetTop() + adjY, Shape.GetBounds().Width, Shape.GetBounds().Height);
			}
		}
		else if (sweepAngle > 270f &&
			sweepAngle < 270f + startAngle)
		{
			bounds = new RectangleF(Shape.GetLeft(), Shape.GetTop() + adjY, Shape.GetBounds().Width, Shape.GetBounds().Height);
		}
		else if (sweepAngle > 270f + startAngle &&
			sweepAngle < 360f)
		{
			if (adjYY < 0f)
			{
				bounds = new RectangleF(Shape.GetLeft(), Shape.GetTop() + adjY, Shape.GetBounds().Width, Shape.GetBounds().Height);
			}
			else
			{
				bounds = Shape.GetBounds();
			}
		}

		RectangleF textBounds = bounds;
		if (!Shape.GetOutline().IsNone())
		{
			// Takes half the outline width off each side: a width of 2 turns 100 by 60 into 98 by
			// 58, moved inward by 1.
			textBounds.Inflate(-(Shape.GetOutline().GetWidth() / 2f), -(Shape.GetOutline().GetWidth() / 2f));
		}

		float gap = DrawingStyles.GetFontSpacing(Shape.GetFont());
		if (Shape.GetHorizontalAlignment() == ShapeKind2.left ||
			Shape.GetHorizontalAlignment() == ShapeKind2.topLeft)
		{
			// Left alignment moves the rectangle right by gap without narrowing it, so its right
			// edge moves too. Right alignment narrows it by gap, and other alignments get no gap
			// at all.
			textBounds.X += gap;
		}
		else if (Shape.GetHorizontalAlignment() == ShapeKind2.right ||
			Shape.GetHorizontalAlignment() == ShapeKind2.topRight)
		{
			textBounds.Width -= gap;
		}

		// Alignment is passed again, so the gap only adjusts the rectangle. Placement of the text
		// inside it is left to DrawTextInRect.
		DrawingStyles.DrawTextInRect(Canvas, Shape, textBounds, Shape.GetText(), Shape.GetTextFormat(), Shape.GetFont(), Shape.GetFontColor(), Shape.GetHorizontalAlignment(), Shape.GetVerticalAlignment());
	}
	#endregion
}
