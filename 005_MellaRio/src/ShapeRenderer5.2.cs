/*
 * Turns a ShapeStyle3 into drawing calls on a RenderContext. Static methods read the style's
 * rectangle, fill, line and text values, compute geometry, and hand pens, brushes, GraphicsPaths,
 * images and text to the context. Most text-bearing methods follow one pattern: deflate armr() by
 * half the line width, grow it to at least armu().Height, shift it by
 * ShapeGeometry2.GetFontPadding, then call ShapeGeometry2.DrawRotatedText. The connector methods
 * write their shortened end points into the style's arlr and arls fields, and DrawArrowLine reads
 * arlr to decide where its arrow goes. Several border steps set both edge kinds of armt() to None
 * before ShapeGeometry2.CreatePen; all of them except DrawRotatedContent restore the kinds
 * afterwards.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Net;

/// <summary>
/// Has only static members, so it keeps no state of its own. Every method works on the
/// RenderContext and ShapeStyle3 it receives, and some of them write values back into that style.
/// </summary>
internal struct ShapeRenderer5
{
	/// <summary>
	/// First calls DrawBackground, so fill and border are passed to the context before the text.
	/// The text rectangle then goes through four steps: deflation by the stroke, a padding shift
	/// chosen by armw(), offsets from arme().aefu() and aefw(), and finally a minimum height of
	/// armu().Height.
	/// </summary>
	internal static void DrawAlignedContent(RenderContext context, ShapeStyle3 style)
	{
		DrawBackground(context, style);
		RectangleF bounds = style.armr();
		if (!style.armt().akxe())
		{
			// Pulls every side in by half the line width so the text does not sit under the
			// stroke. Example: line width 2 turns a 100x40 rectangle at (0,0) into 98x38 at (1,1).
			// When akxe() is true the rectangle is left as it is.
			bounds.Inflate(-(style.armt().akxk() / 2f), -(style.armt().akxk() / 2f));
		}
		float padding = ShapeGeometry2.GetFontPadding(style.armu());
		// Left and Top move the left edge right by the padding and keep the width. Bottom and
		// Right keep X and shrink the width, which pulls the right edge in. Any other armw() value
		// leaves the rectangle unchanged.
		if (style.armw() == ShapeKind2.Left || style.armw() == ShapeKind2.Top)
		{
			bounds.X += padding;
		}
		else if (style.armw() == ShapeKind2.Bottom || style.armw() == ShapeKind2.Right)
		{
			bounds.Width -= padding;
		}
		bounds.X += (float)style.arme().aefu();
		bounds.Y += (float)style.arme().aefw();
		// A rectangle shorter than armu().Height is regrown to exactly that height around its old
		// middle. Example: height 10 and armu().Height 16 give shift 3, so Y moves up by 3 and the
		// height becomes 16. X and Width are kept.
		if (bounds.Height < style.armu().Height)
		{
			float shift = (style.armu().Height - bounds.Height) / 2f;
			bounds = new RectangleF(bounds.X, bounds.Y - shift, bounds.Width, (float)style.armu().Height);
		}
		// Passes the adjusted rectangle together with arng(), arna(), armu(), armv(), armw() and
		// army(). DrawCaptionBar fills the same argument slots with fixed values instead.
		ShapeGeometry2.DrawRotatedText(context, style, bounds, style.arng(), style.arna(), style.armu(), style.armv(), style.armw(), style.army());
	}

	/// <summary>
	/// Produces one straight segment and returns early when armt().akxe() is true. A zero armk()
	/// takes the vertical path and a zero arml() the horizontal path. Otherwise arlj chooses which
	/// diagonal of the box is used and in which direction. In that diagonal case the two shortened
	/// end points are stored in arlr (first point) and arls (second point).
	/// </summary>
	internal static void DrawConnectorWithArrows(RenderContext context, ShapeStyle3 style)
	{
		if (style.armt().akxe())
		{
			return;
		}
		Pen pen = ShapeGeometry2.CreatePen(style.armt());
		double lineWidth = style.armt().akxk();
		double startInset = 0d;
		// An end is shortened only when its edge kind is Open, by 0.6 times the line width.
		// Example: line width 2.5 gives an inset of 1.5 at that end. Any other edge kind gives an
		// inset of 0.
		if (style.armt().akxl() == EdgeKind.Open)
		{
			startInset = lineWidth * 0.6f;
		}
		double endInset = 0d;
		if (style.armt().akxn() == EdgeKind.Open)
		{
			endInset = lineWidth * 0.6f;
		}
		PointF start;
		PointF end;
		// Vertical case: the segment runs from armo() down to the bottom of armr(). The start
		// inset always lands on the point passed first. arlj 1 or 4 passes the top point first;
		// any other value passes the bottom point first. arlr and arls are not touched in this
		// case or in the horizontal case.
		if (style.armk() == 0f)
		{
			start = new PointF(style.armn(), style.armo());
			end = new PointF(style.armn(), style.armr().Bottom);
			if (style.arlj == 1 || style.arlj == 4)
			{
				start.Y += (float)startInset;
				end.Y -= (float)endInset;
				context.__n5feceb66ffc86f38d952786c(pen, start, end);
			}
			else
			{
				end.Y -= (float)startInset;
				start.Y += (float)endInset;
				context.__n5feceb66ffc86f38d952786c(pen, end, start);
			}
			return;
		}
		// Horizontal case: arlj 1 or 2 passes the left point first, and any other value passes the
		// right point first. As in the vertical case, the start inset goes on whichever point is
		// passed first.
		if (style.arml() == 0f)
		{
			start = new PointF(style.armn(), style.armo());
			end = new PointF(style.armn() + style.armk(), style.armo());
			if (style.arlj == 1 || style.arlj == 2)
			{
				start.X += (float)startInset;
				end.X -= (float)endInset;
				context.__n5feceb66ffc86f38d952786c(pen, start, end);
			}
			else
			{
				end.X -= (float)startInset;
				start.X += (float)endInset;
				context.__n5feceb66ffc86f38d952786c(pen, end, start);
			}
			return;
		}
		// Both armk() and arml() are non-zero by this point, so length is positive. The insets are
		// split along the direction of the segment. Example: armk 30 and arml 40 give length 50,
		// and a start inset of 1.2 moves the start point by 0.72 in X and 0.96 in Y.
		double length = Math.Sqrt(Math.Pow((double)style.armk(), 2d) + Math.Pow((double)style.arml(), 2d));
		double startDx = style.armk() * startInset / length;
		double startDy = style.arml() * startInset / length;
		double endDx = style.armk() * endInset / length;
		double endDy = style.arml() * endInset / length;
		// These are the four corners of the box that spans armk() by arml() from (armn(), armo()).
		// arlj selects a start corner and an end corner from them, and each end then moves toward
		// the other by its inset.
		PointF topLeft = new PointF(style.armn(), style.armo());
		PointF bottomLeft = new PointF(style.armn(), style.armo() + style.arml());
		PointF bottomRight = new PointF(style.armn() + style.armk(), style.armo() + style.arml());
		PointF topRight = new PointF(style.armn() + style.armk(), style.armo());
		// arlj 1 runs from top-left to bottom-right. Moving inward therefore adds the offsets at
		// the start and subtracts them at the end.
		if (style.arlj == 1)
		{
			topLeft.X += (float)startDx;
			topLeft.Y += (float)startDy;
			bottomRight.X -= (float)endDx;
			bottomRight.Y -= (float)endDy;
			context.__n5feceb66ffc86f38d952786c(pen, topLeft, bottomRight);
			// Stores the shortened points back on the style. DrawArrowLine later reads arlr from
			// there.
			style.arlr = topLeft;
			style.arls = bottomRight;
		}
		else if (style.arlj == 2)
		{
			// arlj 2 runs from bottom-left to top-right. The start's Y therefore decreases and the
			// end's Y increases, so both ends move inward along that diagonal.
			bottomLeft.X += (float)startDx;
			bottomLeft.Y -= (float)startDy;
			topRight.X -= (float)endDx;
			topRight.Y += (float)endDy;
			context.__n5feceb66ffc86f38d952786c(pen, bottomLeft, topRight);
			style.arlr = bottomLeft;
			style.arls = topRight;
		}
		else if (style.arlj == 3)
		{
			// arlj 3 is arlj 1 reversed: the segment runs from bottom-right to top-left.
			bottomRight.X -= (float)startDx;
			bottomRight.Y -= (float)startDy;
			topLeft.X += (float)endDx;
			topLeft.Y += (float)endDy;
			context.__n5feceb66ffc86f38d952786c(pen, bottomRight, topLeft);
			style.arlr = bottomRight;
			style.arls = topLeft;
		}
		else
		{
			// Any other arlj value runs from top-right to bottom-left, which is arlj 2 reversed.
			topRight.X -= (float)startDx;
			topRight.Y += (float)startDy;
			bottomLeft.X += (float)endDx;
			bottomLeft.Y -= (float)endDy;
			context.__n5feceb66ffc86f38d952786c(pen, topRight, bottomLeft);
			style.arlr = topRight;
			style.arls = bottomLeft;
		}
	}

	/// <summary>
	/// Repeats DrawConnectorWithArrows step for step, including the Open-end insets, the arlj
	/// direction rules and the writes to arlr and arls. The two methods give the same result only
	/// as long as they are edited together.
	/// </summary>
	internal static void DrawBorderedConnector(RenderContext context, ShapeStyle3 style)
	{
		if (style.armt().akxe())
		{
			return;
		}
		Pen pen = ShapeGeometry2.CreatePen(style.armt());
		double lineWidth = style.armt().akxk();
		double startInset = 0d;
		if (style.armt().akxl() == EdgeKind.Open)
		{
			startInset = lineWidth * 0.6f;
		}
		double endInset = 0d;
		if (style.armt().akxn() == EdgeKind.Open)
		{
			endInset = lineWidth * 0.6f;
		}
		PointF start;
		PointF end;
		// The vertical and horizontal branches here follow the same start-inset-on-first-point
		// rule as in DrawConnectorWithArrows.
		if (style.armk() == 0f)
		{
			start = new PointF(style.armn(), style.armo());
			end = new PointF(style.armn(), style.armr().Bottom);
			if (style.arlj == 1 || style.arlj == 4)
			{
				start.Y += (float)startInset;
				end.Y -= (float)endInset;
				context.__n5feceb66ffc86f38d952786c(pen, start, end);
			}
			else
			{
				end.Y -= (float)startInset;
				start.Y += (float)endInset;
				context.__n5feceb66ffc86f38d952786c(pen, end, start);
			}
			return;
		}
		if (style.arml() == 0f)
		{
			start = new PointF(style.armn(), style.armo());
			end = new PointF(style.armn() + style.armk(), style.armo());
			if (style.arlj == 1 || style.arlj == 2)
			{
				start.X += (float)startInset;
				end.X -= (float)endInset;
				context.__n5feceb66ffc86f38d952786c(pen, start, end);
			}
			else
			{
				end.X -= (float)startInset;
				start.X += (float)endInset;
				context.__n5feceb66ffc86f38d952786c(pen, end, start);
			}
			return;
		}
		// length is positive here because the zero cases of armk() and arml() have already
		// returned.
		double length = Math.Sqrt(Math.Pow((double)style.armk(), 2d) + Math.Pow((double)style.arml(), 2d));
		double startDx = style.armk() * startInset / length;
		double startDy = style.arml() * startInset / length;
		double endDx = style.armk() * endInset / length;
		double endDy = style.arml() * endInset / length;
		PointF topLeft = new PointF(style.armn(), style.armo());
		PointF bottomLeft = new PointF(style.armn(), style.armo() + style.arml());
		PointF bottomRight = new PointF(style.armn() + style.armk(), style.armo() + style.arml());
		PointF topRight = new PointF(style.armn() + style.armk(), style.armo());
		if (style.arlj == 1)
		{
			topLeft.X += (float)startDx;
			topLeft.Y += (float)startDy;
			bottomRight.X -= (float)endDx;
			bottomRight.Y -= (float)endDy;
			context.__n5feceb66ffc86f38d952786c(pen, topLeft, bottomRight);
			style.arlr = topLeft;
			style.arls = bottomRight;
		}
		else if (style.arlj == 2)
		{
			bottomLeft.X += (float)startDx;
			bottomLeft.Y -= (float)startDy;
			topRight.X -= (float)endDx;
			topRight.Y += (float)endDy;
			context.__n5feceb66ffc86f38d952786c(pen, bottomLeft, topRight);
			style.arlr = bottomLeft;
			style.arls = topRight;
		}
		else if (style.arlj == 3)
		{
			bottomRight.X -= (float)startDx;
			bottomRight.Y -= (float)startDy;
			topLeft.X += (float)endDx;
			topLeft.Y += (float)endDy;
			context.__n5feceb66ffc86f38d952786c(pen, bottomRight, topLeft);
			style.arlr = bottomRight;
			style.arls = topLeft;
		}
		else
		{
			topRight.X -= (float)startDx;
			topRight.Y += (float)startDy;
			bottomLeft.X += (float)endDx;
			bottomLeft.Y -= (float)endDy;
			context.__n5feceb66ffc86f38d952786c(pen, topRight, bottomLeft);
			style.arlr = topRight;
			style.arls = bottomLeft;
		}
	}

	/// <summary>
	/// Places text the same way as DrawAlignedContent, but the height check runs before the padding
	/// and the arme() offsets. The check reads only Y and Height, and the later steps only add to
	/// X, Y and Width. The final rectangle is therefore the same either way.
	/// </summary>
	internal static void DrawInsetContent(RenderContext context, ShapeStyle3 style)
	{
		DrawBackground(context, style);
		RectangleF bounds = style.armr();
		if (!style.armt().akxe())
		{
			bounds.Inflate(-(style.armt().akxk() / 2f), -(style.armt().akxk() / 2f));
		}
		if (bounds.Height < style.armu().Height)
		{
			float shift = (style.armu().Height - bounds.Height) / 2f;
			bounds = new RectangleF(bounds.X, bounds.Y - shift, bounds.Width, (float)style.armu().Height);
		}
		float padding = ShapeGeometry2.GetFontPadding(style.armu());
		if (style.armw() == ShapeKind2.Left || style.armw() == ShapeKind2.Top)
		{
			bounds.X += padding;
		}
		else if (style.armw() == ShapeKind2.Bottom || style.armw() == ShapeKind2.Right)
		{
			bounds.Width -= padding;
		}
		bounds.X += (float)style.arme().aefu();
		bounds.Y += (float)style.arme().aefw();
		ShapeGeometry2.DrawRotatedText(context, style, bounds, style.arng(), style.arna(), style.armu(), style.armv(), style.armw(), style.army());
	}

	/// <summary>
	/// Prepares a rotation on the context, fills an ellipse inside armr(), passes the border, and
	/// lays the text into the rectangle that GetRotatedBounds fits inside that ellipse. How the
	/// rotation is prepared depends on the context's runtime type: EmfFlags, RotatedItem, or
	/// anything else.
	/// </summary>
	internal static void DrawRotatedContent(RenderContext context, ShapeStyle3 style)
	{
		RectangleF bounds = style.armr();
		// When armq() is zero, the angle call receives 0.01f rather than 0, and none of the
		// type-specific branches run.
		if (style.armq() == 0)
		{
			context.__n5feceb66ffc86f38d952786c(0.01f);
		}
		else if (context is EmfFlags)
		{
			// The pivot is taken as half of axcc and axcd of the EmfFlags context. halfWidth and
			// halfHeight come from the style's own bounds.
			EmfFlags emf = (EmfFlags)context;
			int height = emf.axcd;
			int width = emf.axcc;
			float pivotX = width / 2;
			float pivotY = height / 2;
			float halfWidth = bounds.Width / 2f;
			float halfHeight = bounds.Height / 2f;
			// Offsets are applied only when axcg is a ShapeStyle3. If armi() on it is non-zero,
			// the context is offset to the pivot, given the angle, and offset back by half the
			// bounds. If armi() is zero, the context is offset by the bounds origin and half size,
			// given the angle, and both offsets are undone in reverse order. Any other axcg leaves
			// the context without an angle.
			if (emf.axcg is ShapeStyle3)
			{
				if (((ShapeStyle3)emf.axcg).armi() != 0)
				{
					context.__n4e07408562bedb8b60ce05c1(pivotX, pivotY);
					context.__n5feceb66ffc86f38d952786c((float)style.armq());
					context.__n4e07408562bedb8b60ce05c1(-halfWidth, -halfHeight);
				}
				else
				{
					context.__n4e07408562bedb8b60ce05c1(bounds.X, bounds.Y);
					context.__n4e07408562bedb8b60ce05c1(halfWidth, halfHeight);
					context.__n5feceb66ffc86f38d952786c((float)style.armq());
					context.__n4e07408562bedb8b60ce05c1(-halfWidth, -halfHeight);
					context.__n4e07408562bedb8b60ce05c1(-bounds.X, -bounds.Y);
				}
			}
		}
		else if (context is RotatedItem)
		{
			// Makes the same choice as the EmfFlags branch. Here the pivot is half the size
			// returned by __n4523540f1504cd17100c4835(), and the style is read from aqzq.
			RotatedItem rotated = (RotatedItem)context;
			float itemHeight = rotated.__n4523540f1504cd17100c4835().Height;
			float itemWidth = rotated.__n4523540f1504cd17100c4835().Width;
			float pivotX = itemWidth / 2f;
			float pivotY = itemHeight / 2f;
			float halfWidth = bounds.Width / 2f;
			float halfHeight = bounds.Height / 2f;
			if (rotated.aqzq is ShapeStyle3)
			{
				if (((ShapeStyle3)rotated.aqzq).armi() != 0)
				{
					context.__n4e07408562bedb8b60ce05c1(pivotX, pivotY);
					context.__n5feceb66ffc86f38d952786c((float)style.armq());
					context.__n4e07408562bedb8b60ce05c1(-halfWidth, -halfHeight);
				}
				else
				{
					context.__n4e07408562bedb8b60ce05c1(bounds.X, bounds.Y);
					context.__n4e07408562bedb8b60ce05c1(halfWidth, halfHeight);
					context.__n5feceb66ffc86f38d952786c((float)style.armq());
					context.__n4e07408562bedb8b60ce05c1(-halfWidth, -halfHeight);
					context.__n4e07408562bedb8b60ce05c1(-bounds.X, -bounds.Y);
				}
			}
		}
		else
		{
			// Any other context type receives only the angle from armq(), with no offsets.
			context.__n5feceb66ffc86f38d952786c((float)style.armq());
		}
		// When arms().aegf() is false, a path brush is built for an ellipse path over bounds. That
		// brush is passed with the position and size of bounds.
		if (!style.arms().aegf())
		{
			ShapeGeometry2.CreatePen(style.armt());
			GraphicsPath ellipse = new GraphicsPath();
			ellipse.AddEllipse(bounds);
			Brush fill = ShapeGeometry2.CreatePathBrush(style.arms(), ellipse);
			context.__n5feceb66ffc86f38d952786c(fill, bounds.X, bounds.Y, bounds.Width, bounds.Height);
		}
		// The border rectangle shrinks by half the line width on every side. Example: a line of
		// width 2 on 100x60 gives 98x58 at +1,+1. Both edge kinds of armt() are set to None before
		// CreatePen and are not set back here, so they stay None on the style after this call.
		if (!style.armt().akxe())
		{
			bounds.X += style.armt().akxk() / 2f;
			bounds.Y += style.armt().akxk() / 2f;
			bounds.Width -= style.armt().akxk();
			bounds.Height -= style.armt().akxk();
			style.armt().akxf(EdgeKind.None);
			style.armt().akxd(EdgeKind.None);
			Pen pen = ShapeGeometry2.CreatePen(style.armt());
			context.__n5feceb66ffc86f38d952786c(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
		}
		// Text layout starts again from a fresh armr(), deflated by half the line width, and is
		// then narrowed by GetRotatedBounds. No arme() offsets are applied in this method.
		RectangleF textBounds = style.armr();
		if (!style.armt().akxe())
		{
			textBounds.Inflate(-(style.armt().akxk() / 2f), -(style.armt().akxk() / 2f));
		}
		textBounds = GetRotatedBounds(textBounds);
		if (textBounds.Height < style.armu().Height)
		{
			float shift = (style.armu().Height - textBounds.Height) / 2f;
			textBounds = new RectangleF(textBounds.X, textBounds.Y - shift, textBounds.Width, (float)style.armu().Height);
		}
		float padding = ShapeGeometry2.GetFontPadding(style.armu());
		if (style.armw() == ShapeKind2.Left || style.armw() == ShapeKind2.Top)
		{
			textBounds.X += padding;
		}
		else if (style.armw() == ShapeKind2.Bottom || style.armw() == ShapeKind2.Right)
		{
			textBounds.Width -= padding;
		}
		ShapeGeometry2.DrawRotatedText(context, style, textBounds, style.arng(), style.arna(), style.armu(), style.armv(), style.armw(), style.army());
	}

	/// <summary>
	/// Passes only text, with no fill or border. armr() is grown to armu().Height when it is
	/// shorter. Alignment is Center, the colour is black, and ShapeKind2.Left and Top are fixed in
	/// place of armw() and army().
	/// </summary>
	internal static void DrawCaptionBar(RenderContext context, ShapeStyle3 style)
	{
		RectangleF bounds = style.armr();
		if (bounds.Height < style.armu().Height)
		{
			float shift = (style.armu().Height - bounds.Height) / 2f;
			bounds = new RectangleF(bounds.X, bounds.Y - shift, bounds.Width, (float)style.armu().Height);
		}
		ShapeGeometry2.DrawRotatedText(context, style, bounds, style.arng(), Alignment2.Center, style.armu(), Color.Black, ShapeKind2.Left, ShapeKind2.Top);
	}

	/// <summary>
	/// Builds an open frame around the box formed by armn(), armo(), armk() and arml(). The top
	/// edge has a gap, starting 8 units from the left, where the measured text of arng() sits. Text
	/// that is too wide is cut so that an 8-unit stub remains on each side.
	/// </summary>
	internal static void DrawDimensionLabel(RenderContext context, ShapeStyle3 style)
	{
		float leftGap = 8f;
		float rightGap = 8f;
		Pen pen = new Pen(Color.Black);
		SizeF textSize = context.__n5feceb66ffc86f38d952786c(style.arng(), style.armu());
		RectangleF frame = new RectangleF(style.armn(), style.armo(), style.armk(), style.arml());
		// Example with armk 100: text 50 wide fits (50 + 16 <= 100), so rightGap becomes 100 - 8 -
		// 50 = 42 and the right stub ends exactly where the text ends. Text 95 wide does not fit,
		// so its width is cut to 84 and rightGap stays 8.
		if (textSize.Width + leftGap + rightGap > style.armk())
		{
			textSize.Width = style.armk() - leftGap - rightGap;
		}
		else
		{
			rightGap = style.armk() - leftGap - textSize.Width;
		}
		GraphicsPath outline = new GraphicsPath();
		// The path is built from the left stub, down the left side, along the bottom at Bottom -
		// 1, up the right side, and back along the top by rightGap.
		outline.AddLine(frame.X, frame.Y, frame.X + leftGap, frame.Y);
		outline.AddLine(frame.X, frame.Y, frame.X, frame.Bottom - 1f);
		outline.AddLine(frame.X, frame.Bottom - 1f, frame.Right, frame.Bottom - 1f);
		outline.AddLine(frame.Right, frame.Bottom - 1f, frame.Right, frame.Y);
		outline.AddLine(frame.Right, frame.Y, frame.Right - rightGap, frame.Y);
		context.__n5feceb66ffc86f38d952786c(pen, outline);
		// Y is raised by half the text height, so the text straddles the top edge of the frame.
		RectangleF textBounds = new RectangleF(frame.X + leftGap, frame.Y - textSize.Height / 2f, textSize.Width, textSize.Height);
		context.__n5feceb66ffc86f38d952786c(style.arng(), style.armu(), new SolidBrush(Color.Black), textBounds);
	}

	/// <summary>
	/// Paints a raised frame. The face is filled in Control, a ControlDark line runs one unit
	/// inside the bottom and right edges, white runs along the top and left, and black runs along
	/// the outer bottom and right edges. The lines are passed in that order, so later ones cover
	/// earlier ones where they meet at the corners.
	/// </summary>
	internal static void DrawRaisedFrame(RenderContext context, ShapeStyle3 style)
	{
		Color faceColor = Color.FromKnownColor(KnownColor.Control);
		Color shadowColor = Color.FromKnownColor(KnownColor.ControlDark);
		Color highlightColor = Color.White;
		Color darkColor = Color.Black;
		RectangleF bounds = style.armr();
		context.__n6b86b273ff34fce19d6b804e(new SolidBrush(faceColor), bounds.X, bounds.Y, bounds.Width, bounds.Height);
		GraphicsPath shadow = new GraphicsPath();
		shadow.AddLine(bounds.X + 1f, bounds.Bottom - 1f, bounds.Right - 1f, bounds.Bottom - 1f);
		shadow.AddLine(bounds.Right - 1f, bounds.Y + 1f, bounds.Right - 1f, bounds.Bottom - 1f);
		context.__n5feceb66ffc86f38d952786c(new Pen(shadowColor), shadow);
		GraphicsPath highlight = new GraphicsPath();
		highlight.AddLine(bounds.X, bounds.Y, bounds.Right, bounds.Y);
		highlight.AddLine(bounds.X, bounds.Y, bounds.X, bounds.Bottom);
		context.__n5feceb66ffc86f38d952786c(new Pen(highlightColor), highlight);
		GraphicsPath dark = new GraphicsPath();
		dark.AddLine(bounds.X, bounds.Bottom, bounds.Right, bounds.Bottom);
		dark.AddLine(bounds.Right, bounds.Y, bounds.Right, bounds.Bottom);
		context.__n5feceb66ffc86f38d952786c(new Pen(darkColor), dark);
		// A GraphicsState is taken before the text and passed back after it. The calls to
		// __ne7f6c011776e8db7cd330b54 and __nd4735e3a265e16eee03f5971 with armr() therefore belong
		// to the text step only.
		GraphicsState state = context.__n4b227777d4dd1fc61c6f884f();
		context.__ne7f6c011776e8db7cd330b54();
		context.__nd4735e3a265e16eee03f5971(style.armr());
		ShapeGeometry2.DrawRotatedText(context, style, style.armr(), style.arng(), style.arna(), style.armu(), style.armv(), style.armw(), style.army());
		context.__n5feceb66ffc86f38d952786c(state);
	}

	/// <summary>
	/// Passes the background first. It then places a 12-unit box 5 units in from the left and
	/// centred vertically, and puts the text after the box. Example: a row 20 high puts the box at
	/// Y + 4.
	/// </summary>
	internal static void DrawCheckBoxItem(RenderContext context, ShapeStyle3 style)
	{
		RectangleF bounds = new RectangleF(style.armn(), style.armo(), style.armk(), style.arml());
		DrawBackground(context, style);
		float margin = 5f;
		float boxSize = 12f;
		RectangleF box = new RectangleF(bounds.X + margin, bounds.Y + (bounds.Height - boxSize) / 2f, boxSize, boxSize);
		// arni() Mixed fills the box with a 50 percent black and white hatch. Every other value
		// fills it with white.
		if (style.arni() == ShapeKind.Mixed)
		{
			Brush hatch = new HatchBrush(HatchStyle.Percent50, Color.Black, Color.White);
			context.__n6b86b273ff34fce19d6b804e(hatch, box.X, box.Y, box.Width, box.Height);
		}
		else
		{
			Brush white = new SolidBrush(Color.White);
			context.__n6b86b273ff34fce19d6b804e(white, box.X, box.Y, box.Width, box.Height);
		}
		// Checked adds a two-segment tick at fixed offsets inside the box, from (3,6) to (5,8) to
		// (7,4).
		if (style.arni() == ShapeKind.Checked)
		{
			GraphicsPath check = new GraphicsPath();
			check.AddLine(box.X + 3f, box.Y + 6f, box.X + 5f, box.Y + 8f);
			check.AddLine(box.X + 5f, box.Y + 8f, box.X + 7f, box.Y + 4f);
			context.__n5feceb66ffc86f38d952786c(new Pen(Color.Black, 0.5f), check);
		}
		// The black 0.5-wide box edge is passed after the fill and the tick, so it lies on top of
		// both.
		context.__nd4735e3a265e16eee03f5971(new Pen(Color.Black, 0.5f), box.X, box.Y, box.Width, box.Height);
		SizeF textSize = context.__n5feceb66ffc86f38d952786c(style.arng(), style.armu());
		// The text rectangle starts 1 unit right of the box, extends to the right edge of the row,
		// and is centred vertically by the measured text height.
		RectangleF textBounds = new RectangleF(box.Right + 1f, bounds.Y + (bounds.Height - textSize.Height) / 2f, bounds.Right - box.Right - 1f, textSize.Height);
		// As in DrawRaisedFrame, a GraphicsState brackets the text. textBounds is passed first,
		// and the text call itself receives only textBounds.Location.
		GraphicsState state = context.__n4b227777d4dd1fc61c6f884f();
		context.__ne7f6c011776e8db7cd330b54();
		context.__nd4735e3a265e16eee03f5971(textBounds);
		context.__n5feceb66ffc86f38d952786c(style.arng(), style.armu(), new SolidBrush(style.armv()), textBounds.Location);
		context.__n5feceb66ffc86f38d952786c(state);
	}

	/// <summary>
	/// Uses the same layout as DrawCheckBoxItem, with a 10-unit circle in place of the box. The
	/// outer circle gets a black pen over 0 to 360 degrees, and the inside, 1 unit in, gets a white
	/// brush from -90 degrees over 450 degrees.
	/// </summary>
	internal static void DrawRadioButtonItem(RenderContext context, ShapeStyle3 style)
	{
		RectangleF bounds = new RectangleF(style.armn(), style.armo(), style.armk(), style.arml());
		DrawBackground(context, style);
		float margin = 5f;
		float circleSize = 10f;
		RectangleF circle = new RectangleF(bounds.X + margin, bounds.Y + (bounds.Height - circleSize) / 2f, circleSize, circleSize);
		context.__n6b86b273ff34fce19d6b804e(new Pen(Color.Black), circle.X, circle.Y, circle.Width, circle.Height, 0f, 360f);
		Brush white = new SolidBrush(Color.White);
		context.__n5feceb66ffc86f38d952786c(white, circle.X + 1f, circle.Y + 1f, circle.Width - 2f, circle.Height - 2f, -90f, 450f);
		if (style.arni() == ShapeKind.Checked)
		{
			// Checked adds a black disc of half the circle size. The offset 2.5 centres it,
			// because 2.5 + 5/2 = 5, which is half of 10.
			context.__n5feceb66ffc86f38d952786c(new SolidBrush(Color.Black), circle.X + 2.5f, circle.Y + 2.5f, circleSize / 2f, circleSize / 2f, 0f, 360f);
		}
		SizeF textSize = context.__n5feceb66ffc86f38d952786c(style.arng(), style.armu());
		RectangleF textBounds = new RectangleF(circle.Right + 1f, bounds.Y + (bounds.Height - textSize.Height) / 2f, bounds.Right - circle.Right - 1f, textSize.Height);
		GraphicsState state = context.__n4b227777d4dd1fc61c6f884f();
		context.__ne7f6c011776e8db7cd330b54();
		context.__nd4735e3a265e16eee03f5971(textBounds);
		context.__n5feceb66ffc86f38d952786c(style.arng(), style.armu(), new SolidBrush(style.armv()), textBounds.Location);
		context.__n5feceb66ffc86f38d952786c(state);
	}

	/// <summary>
	/// Lists the items of arnj() starting at index arnk(), one row per item. Row height comes from
	/// measuring the string returned by RecordTableEnumerator.b with armu(). A 14-wide column on
	/// the right holds two 11-high buttons, plus a thumb when fewer than all items were drawn.
	/// </summary>
	internal static void DrawListBoxItems(RenderContext context, ShapeStyle3 style)
	{
		RectangleF bounds = style.armr();
		float scrollBarWidth = 14f;
		RectangleF listArea = new RectangleF(bounds.X, bounds.Y, bounds.Width - scrollBarWidth, bounds.Height);
		context.__n6b86b273ff34fce19d6b804e(new SolidBrush(Color.White), listArea.X, listArea.Y, listArea.Width, listArea.Height);
		// The border path covers only the top, left and bottom sides; the right side of the list
		// meets the scroll column.
		GraphicsPath border = new GraphicsPath();
		border.AddLine(listArea.X, listArea.Y, listArea.Right, listArea.Y);
		border.AddLine(listArea.X, listArea.Y, listArea.X, listArea.Bottom);
		border.AddLine(listArea.X, listArea.Bottom, listArea.Right, listArea.Bottom);
		context.__n5feceb66ffc86f38d952786c(new Pen(Color.Black), border);
		SizeF sampleSize = context.__n5feceb66ffc86f38d952786c(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), style.armu());
		float itemHeight = sampleSize.Height;
		float top = bounds.Y + 1f;
		int index = style.arnk();
		RectangleF itemBounds = default(RectangleF);
		// The loop stops at whichever comes first: arnj() is null, index passes the last item, or
		// the next row would start at or below bounds.Bottom - 1. A row that starts just above
		// that line is still drawn at full height. An arnk() at or beyond Count draws no rows at
		// all.
		while (style.arnj() != null && index < style.arnj().Count && top < bounds.Bottom - 1f)
		{
			string text = Convert.ToString(style.arnj()[index]);
			itemBounds = new RectangleF(bounds.X + 1f, top, listArea.Width - 2f, itemHeight);
			context.__n5feceb66ffc86f38d952786c(text, style.armu(), new SolidBrush(style.armv()), itemBounds);
			// Each entry of arnl() is converted with Convert.ToInt16 and compared with the row
			// index. Every match passes a black pen and the row rectangle to the context, so a
			// duplicate entry repeats the call.
			if (style.arnl() != null)
			{
				foreach (object selected in style.arnl())
				{
					if (Convert.ToInt16(selected) == index)
					{
						context.__nd4735e3a265e16eee03f5971(new Pen(Color.Black), itemBounds.X, itemBounds.Y, itemBounds.Width, itemBounds.Height);
					}
				}
			}
			top += itemHeight;
			index++;
		}
		// lastIndex is the index of the last row drawn. When no row was drawn it equals arnk() -
		// 1.
		int lastIndex = index - 1;
		RectangleF scrollBar = new RectangleF(listArea.Right + 1f, listArea.Y, scrollBarWidth, bounds.Height);
		// The scroll column is filled with RGB 212,208,200 and reaches 1 unit below the bounds.
		context.__n6b86b273ff34fce19d6b804e(new SolidBrush(Color.FromArgb(212, 208, 200)), scrollBar.X, scrollBar.Y, scrollBar.Width, scrollBar.Height + 1f);
		RectangleF upButton = new RectangleF(scrollBar.X, scrollBar.Y, scrollBarWidth, 11f);
		context.__n6b86b273ff34fce19d6b804e(new SolidBrush(Color.FromKnownColor(KnownColor.Control)), upButton.X, upButton.Y, upButton.Width, upButton.Height);
		// The up button is drawn by hand with the same bevel that DrawScrollButton uses. Its black
		// edge path is one segment shorter than in DrawScrollButton.
		context.__n6b86b273ff34fce19d6b804e(new Pen(Color.White), upButton.X + 1f, upButton.Y + 1f, upButton.X + 1f, upButton.Bottom - 1f);
		context.__n6b86b273ff34fce19d6b804e(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), upButton.X + 1f, upButton.Bottom, upButton.Right - 2f, upButton.Bottom);
		context.__n6b86b273ff34fce19d6b804e(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), upButton.Right - 1f, upButton.Y + 1f, upButton.Right - 1f, upButton.Bottom - 1f);
		GraphicsPath upEdge = new GraphicsPath();
		upEdge.AddLine(upButton.Right, upButton.Y, upButton.Right, upButton.Bottom);
		upEdge.AddLine(upButton.Right - 1f, upButton.Bottom, upButton.Right, upButton.Bottom);
		context.__n5feceb66ffc86f38d952786c(new Pen(Color.Black), upEdge);
		// A 2x2 black square is placed at (5,5) inside the button; the down button gets the same
		// square below.
		context.__n6b86b273ff34fce19d6b804e(new SolidBrush(Color.Black), upButton.X + 5f, upButton.Y + 5f, 2f, 2f);
		RectangleF downButton = new RectangleF(scrollBar.X, scrollBar.Bottom - 11f, scrollBarWidth, 11f);
		DrawScrollButton(context, downButton);
		context.__n6b86b273ff34fce19d6b804e(new SolidBrush(Color.Black), downButton.X + 5f, downButton.Y + 5f, 2f, 2f);
		// Returns before the thumb when arnj() is null or when every item from arnk() onward was
		// drawn. Example: arnk 0 with 5 items all drawn gives lastIndex 4, and since 4 - 0 >= 4
		// the method returns.
		if (style.arnj() == null || lastIndex - style.arnk() >= style.arnj().Count - 1)
		{
			return;
		}
		// Thumb height and thumb offset scale the track by (lastIndex + 1) over Count and (arnk()
		// + 1) over Count. The track is bounds height minus both 11-unit buttons, and the thumb is
		// drawn with DrawScrollButton.
		float thumbHeight = (lastIndex + 1) / style.arnj().Count * (bounds.Height - upButton.Height - downButton.Height);
		float thumbOffset = (style.arnk() + 1) / style.arnj().Count * (bounds.Height - upButton.Height - downButton.Height);
		RectangleF thumb = new RectangleF(scrollBar.X, scrollBar.Y + upButton.Height + thumbOffset, scrollBarWidth, thumbHeight);
		DrawScrollButton(context, thumb);
	}

	/// <summary>
	/// Fills armr() white and puts a square button at the right edge, with a side equal to the
	/// smaller of width and height. Only a box wider than it is tall gets the bordered text area
	/// and the arnm() text. Otherwise the button fills the whole width.
	/// </summary>
	internal static void DrawComboArrowBox(RenderContext context, ShapeStyle3 style)
	{
		RectangleF bounds = style.armr();
		context.__n6b86b273ff34fce19d6b804e(new SolidBrush(Color.White), bounds.X, bounds.Y, bounds.Width, bounds.Height);
		float buttonWidth = bounds.Width > bounds.Height ? bounds.Height : bounds.Width;
		if (bounds.Width > bounds.Height)
		{
			RectangleF textArea = new RectangleF(bounds.X, bounds.Y, bounds.Width - buttonWidth, bounds.Height);
			GraphicsPath border = new GraphicsPath();
			border.AddLine(textArea.X, textArea.Y, textArea.Right, textArea.Y);
			border.AddLine(textArea.X, textArea.Y, textArea.X, textArea.Bottom);
			border.AddLine(textArea.X, textArea.Bottom, textArea.Right, textArea.Bottom);
			context.__n5feceb66ffc86f38d952786c(new Pen(Color.Black), border);
			if (style.arnm() != null && style.arnm() != "")
			{
				// The text uses the style's own box from armn(), armo(), armk() and arml(), moved
				// 5 units right, with ShapeKind2.Left and Center fixed. A null or empty arnm()
				// skips the text.
				RectangleF textBounds = new RectangleF(style.armn(), style.armo(), style.armk(), style.arml());
				textBounds.X += 5f;
				ShapeGeometry2.DrawRotatedText(context, style, textBounds, style.arnm(), style.arna(), style.armu(), style.armv(), ShapeKind2.Left, ShapeKind2.Center);
			}
		}
		// The button bevel matches DrawScrollButton's layout, except that the white and
		// ControlDark lines stop 2 units above the bottom. The black edge runs along the right
		// side and then along the bottom.
		RectangleF button = new RectangleF(bounds.Right - buttonWidth, bounds.Y, buttonWidth, bounds.Height);
		context.__n6b86b273ff34fce19d6b804e(new SolidBrush(Color.FromKnownColor(KnownColor.Control)), button.X, button.Y, button.Width, button.Height);
		context.__n6b86b273ff34fce19d6b804e(new Pen(Color.White), button.X + 1f, button.Y + 1f, button.X + 1f, button.Bottom - 2f);
		context.__n6b86b273ff34fce19d6b804e(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), button.X + 1f, button.Bottom - 1f, button.Right - 1f, button.Bottom - 1f);
		context.__n6b86b273ff34fce19d6b804e(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), button.Right - 1f, button.Y + 1f, button.Right - 1f, button.Bottom - 2f);
		GraphicsPath edge = new GraphicsPath();
		edge.AddLine(button.Right, button.Y, button.Right, button.Bottom);
		edge.AddLine(button.Right, button.Bottom, button.X, button.Bottom);
		context.__n5feceb66ffc86f38d952786c(new Pen(Color.Black), edge);
		// The arrow scales with the button. Example: a 20x20 button puts the point at (X + 5.6, Y
		// + 8) with arrowSize 4.8. The filled triangle is then 9.6 wide at the top, and its tip
		// lies 4.8 below the middle.
		PointF point = new PointF(button.X + 7f * button.Width / 25f, bounds.Y + 10f * button.Height / 25f);
		float arrowSize = 6f * buttonWidth / 25f;
		GraphicsPath arrow = new GraphicsPath();
		arrow.AddLine(point, new PointF(point.X + 2f * arrowSize, point.Y));
		arrow.AddLine(new PointF(point.X + 2f * arrowSize, point.Y), new PointF(point.X + arrowSize, point.Y + arrowSize));
		arrow.AddLine(new PointF(point.X + arrowSize, point.Y + arrowSize), point);
		context.__n5feceb66ffc86f38d952786c(new SolidBrush(Color.Black), arrow);
	}

	/// <summary>
	/// Rotates point about center by angle degrees, using the standard 2D rotation after converting
	/// to radians with a float pi. Example: angle 90, point (1,0) and center (0,0) give roughly
	/// (0,1). With Y pointing down, that is a clockwise turn on screen.
	/// </summary>
	internal static PointF RotatePointAround(float angle, PointF point, PointF center)
	{
		angle = angle * 3.1415927f / 180f;
		float x = (point.X - center.X) * (float)Math.Cos((double)angle) - (point.Y - center.Y) * (float)Math.Sin((double)angle) + center.X;
		float y = (point.X - center.X) * (float)Math.Sin((double)angle) + (point.Y - center.Y) * (float)Math.Cos((double)angle) + center.Y;
		return new PointF(x, y);
	}

	/// <summary>
	/// Returns the point with the smallest Y. On ties the earliest point is kept, and an empty
	/// array gives (0,0).
	/// </summary>
	internal static PointF FindTopmostPoint(PointF[] points)
	{
		PointF topmost = default(PointF);
		for (int i = 0; i < points.Length; i++)
		{
			if (i == 0)
			{
				topmost = points[i];
			}
			else if (points[i].Y < topmost.Y)
			{
				topmost = points[i];
			}
		}
		return topmost;
	}

	/// <summary>
	/// Takes the smallest X and the smallest Y separately, so the result need not be one of the
	/// input points. Example: (5,1) and (2,9) give (2,1). An empty array gives (0,0).
	/// </summary>
	internal static PointF FindTopLeftPoint(PointF[] points)
	{
		float minX = 0f;
		float minY = 0f;
		for (int i = 0; i < points.Length; i++)
		{
			if (i == 0)
			{
				minX = points[i].X;
				minY = points[i].Y;
			}
			else
			{
				if (points[i].X < minX)
				{
					minX = points[i].X;
				}
				if (points[i].Y < minY)
				{
					minY = points[i].Y;
				}
			}
		}
		return new PointF(minX, minY);
	}

	/// <summary>
	/// Takes the largest X and the largest Y separately. Example: (5,1) and (2,9) give (5,9). An
	/// empty array gives (0,0).
	/// </summary>
	internal static PointF FindBottomRightPoint(PointF[] points)
	{
		float maxX = 0f;
		float maxY = 0f;
		for (int i = 0; i < points.Length; i++)
		{
			if (i == 0)
			{
				maxX = points[i].X;
				maxY = points[i].Y;
			}
			else
			{
				if (points[i].X > maxX)
				{
					maxX = points[i].X;
				}
				if (points[i].Y > maxY)
				{
					maxY = points[i].Y;
				}
			}
		}
		return new PointF(maxX, maxY);
	}

	/// <summary>
	/// Passes the background first, then centred black text, inset 3 units horizontally and 1 unit
	/// vertically. If arlr is not PointF.Empty, it adds a segment from arlr to one corner of
	/// armr(), using a pen whose StartCap is ArrowAnchor with arlr passed as the first point.
	/// </summary>
	internal static void DrawArrowLine(RenderContext context, ShapeStyle3 style)
	{
		DrawBackground(context, style);
		RectangleF textBounds = style.armr();
		textBounds.Inflate(-3f, -1f);
		ShapeGeometry2.DrawRotatedText(context, style, textBounds, style.arng(), Alignment2.Center, style.armu(), Color.Black, ShapeKind2.Left, ShapeKind2.Top);
		if (!(style.arlr != PointF.Empty))
		{
			return;
		}
		RectangleF bounds = style.armr();
		PointF topLeft = new PointF(bounds.X, bounds.Y);
		PointF topRight = new PointF(bounds.Right, bounds.Y);
		PointF bottomRight = new PointF(bounds.Right, bounds.Bottom);
		Pen pen = ShapeGeometry2.CreatePen(style.armt());
		pen.StartCap = LineCap.ArrowAnchor;
		PointF target;
		// Corner choice: when arlr lies left of the box's left edge, top-left is used; otherwise,
		// when arlr lies below the bottom, bottom-right is used; anything else goes to top-right.
		// Example: box (10,10,50,20) and arlr (60,40) give bottom-right (60,30).
		if (!(topLeft.X <= style.arlr.X))
		{
			target = topLeft;
		}
		else if (bottomRight.Y < style.arlr.Y)
		{
			target = bottomRight;
		}
		else
		{
			target = topRight;
		}
		context.__n5feceb66ffc86f38d952786c(pen, style.arlr, target);
	}

	/// <summary>
	/// Fills the box when arms().aegf() is false, then loads the picture through LoadImageSource
	/// and returns if nothing loads. Otherwise it passes the image with crop, flip and rotation
	/// applied, disposes the image, and draws the border outside the box.
	/// </summary>
	internal static void DrawImageContent(RenderContext context, ShapeStyle3 style)
	{
		RectangleF bounds = new RectangleF(style.armn(), style.armo(), style.armk(), style.arml());
		if (!style.arms().aegf())
		{
			Brush fill = ShapeGeometry2.CreateSolidBrush(style.arms(), bounds);
			context.__n6b86b273ff34fce19d6b804e(fill, bounds);
		}
		PictureShape picture = (PictureShape)style.arlq;
		Image image = LoadImageSource(picture);
		if (image == null)
		{
			return;
		}
		// The crop fractions come from arlq.Styles and are used below as left (fpy), right (fpz),
		// top (fpu) and bottom (fpw). Example: a 200x100 image with left 0.1, right 0.1 and bottom
		// 0.2 gives a source of 160x80 at (20,0), widened by half a unit on every side to
		// (19.5,-0.5,161,81).
		double cropLeft = style.arlq.Styles.fpy();
		double cropRight = style.arlq.Styles.fpz();
		double cropTop = style.arlq.Styles.fpu();
		double cropBottom = style.arlq.Styles.fpw();
		float sourceX = (float)(image.Size.Width * cropLeft);
		float sourceY = (float)(image.Size.Height * cropTop);
		float sourceWidth = (float)(image.Size.Width * (1d - cropLeft - cropRight));
		float sourceHeight = (float)(image.Size.Height * (1d - cropTop - cropBottom));
		RectangleF source = new RectangleF(sourceX - 0.5f, sourceY - 0.5f, sourceWidth + 1f, sourceHeight + 1f);
		// When armq() is non-zero and arlm is set, the context receives offsets by the box origin
		// and half size around the angle call, the same pattern DrawRotatedContent uses when
		// armi() is zero.
		if (style.armq() != 0 && style.arlm)
		{
			int centerX = (int)(style.armk() / 2f);
			int centerY = (int)(style.arml() / 2f);
			context.__n4e07408562bedb8b60ce05c1(style.armn(), style.armo());
			context.__n4e07408562bedb8b60ce05c1((float)centerX, (float)centerY);
			context.__n5feceb66ffc86f38d952786c((float)style.armq());
			context.__n4e07408562bedb8b60ce05c1(-style.armk() / 2f, -style.arml() / 2f);
			context.__n4e07408562bedb8b60ce05c1(-style.armn(), -style.armo());
		}
		// Without any crop, the whole image goes into the box. When arlm is set, arno() mirrors
		// the image horizontally and arnn() applies Rotate180FlipX, which amounts to a vertical
		// mirror; both together rotate it by 180 degrees. The flips change the loaded image
		// itself.
		if (cropLeft + cropRight + cropTop + cropBottom == 0d)
		{
			if (style.arlm)
			{
				if (style.arno())
				{
					image.RotateFlip(RotateFlipType.RotateNoneFlipX);
				}
				if (style.arnn())
				{
					image.RotateFlip(RotateFlipType.Rotate180FlipX);
				}
			}
			context.__n5feceb66ffc86f38d952786c(image, style.armn(), style.armo(), style.armk(), style.arml());
		}
		else if (style.arlm && (style.arno() || style.arnn()))
		{
			// With a crop and a flip, the source region is first copied into a new bitmap whose
			// size is the truncated source size. The flips then act on the cropped part only, and
			// that bitmap is passed into the box.
			Bitmap cropped = new Bitmap((int)source.Width, (int)source.Height);
			Graphics graphics = Graphics.FromImage(cropped);
			graphics.DrawImage(image, new RectangleF(0f, 0f, source.Width, source.Height), source, GraphicsUnit.Pixel);
			if (style.arno())
			{
				cropped.RotateFlip(RotateFlipType.RotateNoneFlipX);
			}
			if (style.arnn())
			{
				cropped.RotateFlip(RotateFlipType.Rotate180FlipX);
			}
			context.__n5feceb66ffc86f38d952786c(cropped, bounds, new RectangleF(0f, 0f, source.Width, source.Height), GraphicsUnit.Pixel);
		}
		else
		{
			// With a crop and no flip, the source rectangle is passed straight into the box in
			// pixel units.
			context.__n5feceb66ffc86f38d952786c(image, bounds, source, GraphicsUnit.Pixel);
		}
		// The image that LoadImageSource returned is disposed here, after whichever branch drew
		// it.
		image.Dispose();
		// The edge kinds are saved, set to None for CreatePen, and then restored, so later callers
		// see the style unchanged. The box is inflated by half the line width, which puts the
		// stroke outside the image. Example: line width 4 on 100x50 at (0,0) gives 104x54 at
		// (-2,-2).
		if (!style.armt().akxe())
		{
			EdgeKind startKind = style.armt().akxl();
			EdgeKind endKind = style.armt().akxn();
			style.armt().akxf(EdgeKind.None);
			style.armt().akxd(EdgeKind.None);
			Pen pen = ShapeGeometry2.CreatePen(style.armt());
			bounds.Inflate(style.armt().akxk() / 2f, style.armt().akxk() / 2f);
			context.__nd4735e3a265e16eee03f5971(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
			style.armt().akxf(startKind);
			style.armt().akxd(endKind);
		}
	}

	/// <summary>
	/// Decodes the bytes from akai() on the BinaryImageHolder into an image and passes it into the
	/// box, skipping null or empty data. It then adds the same outside border as DrawImageContent.
	/// There is no fill, crop, flip or rotation in this method.
	/// </summary>
	internal static void DrawEmbeddedImage(RenderContext context, ShapeStyle3 style)
	{
		RectangleF bounds = new RectangleF(style.armn(), style.armo(), style.armk(), style.arml());
		byte[] data = ((BinaryImageHolder)style.arlq).akai();
		if (data != null)
		{
			Stream stream = new MemoryStream(data);
			if (stream.Length != 0L)
			{
				Image image = Image.FromStream(stream);
				context.__n5feceb66ffc86f38d952786c(image, style.armn(), style.armo(), style.armk(), style.arml());
				if (image != null)
				{
					image.Dispose();
				}
			}
			// The stream is closed whether or not it held any data.
			stream.Close();
		}
		if (!style.armt().akxe())
		{
			EdgeKind startKind = style.armt().akxl();
			EdgeKind endKind = style.armt().akxn();
			style.armt().akxf(EdgeKind.None);
			style.armt().akxd(EdgeKind.None);
			Pen pen = ShapeGeometry2.CreatePen(style.armt());
			bounds.Inflate(style.armt().akxk() / 2f, style.armt().akxk() / 2f);
			context.__nd4735e3a265e16eee03f5971(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
			style.armt().akxf(startKind);
			style.armt().akxd(endKind);
		}
	}

	/// <summary>
	/// Tries the sources in order. A null picture gives null. ImageData2() bytes are decoded when
	/// present, empty bytes give null, and no other source is tried. Otherwise HasShadow() false
	/// gives null, and if it is true ImageLink() is used. The caller owns the returned Image;
	/// DrawImageContent disposes it.
	/// </summary>
	internal static Image LoadImageSource(PictureShape picture)
	{
		if (picture == null)
		{
			return null;
		}
		if (picture.ImageData2() != null)
		{
			Stream stream = new MemoryStream(picture.ImageData2());
			if (stream.Length != 0L)
			{
				return Image.FromStream(stream);
			}
			return null;
		}
		if (!picture.HasShadow())
		{
			return null;
		}
		string link = picture.ImageLink();
		// A link that does not contain the string from RecordTableEnumerator.b("", 8) is read as a
		// file path, and null is returned when that file does not exist.
		if (link.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)) < 0)
		{
			if (!File.Exists(link))
			{
				return null;
			}
			return Image.FromFile(link);
		}
		Image image;
		// Any other link is opened with WebClient.OpenRead. Any exception, including one thrown
		// while decoding, returns null, and a null stream also gives null.
		try
		{
			Stream remote = new WebClient().OpenRead(link);
			if (remote != null)
			{
				image = Image.FromStream(remote);
			}
			else
			{
				image = null;
			}
		}
		catch
		{
			return null;
		}
		return image;
	}

	/// <summary>
	/// Returns false when LoadImageSource gives anything other than a Bitmap, null included.
	/// Otherwise it returns true at the first pixel it finds with alpha below 255, and false if
	/// none is found. The picture is loaded once for the type check and a second time for the scan.
	/// </summary>
	internal static bool HasTransparentPixels(PictureShape picture)
	{
		if (!(LoadImageSource(picture) is Bitmap))
		{
			return false;
		}
		Bitmap bitmap = (Bitmap)LoadImageSource(picture);
		for (int x = 1; x < bitmap.Width; x++)
		{
			for (int y = 1; y < bitmap.Height; y++)
			{
				Color pixel = bitmap.GetPixel(x, y);
				if (pixel.A < 255)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the rectangle centred in bounds whose width and height are each bounds' size times
	/// cos 45°, so its corners lie on the ellipse inscribed in bounds. Position and size on each
	/// axis are taken from the GetCircleSquare square built for that axis's half-length. Example:
	/// 40x20 at (0,0) gives (5.86, 2.93, 28.28, 14.14).
	/// </summary>
	private static RectangleF GetRotatedBounds(RectangleF bounds)
	{
		bool isWide;
		float firstRadius;
		float secondRadius;
		if (bounds.Width > bounds.Height)
		{
			isWide = true;
			firstRadius = bounds.Height / 2f;
			secondRadius = bounds.Width / 2f;
		}
		else
		{
			isWide = false;
			firstRadius = bounds.Width / 2f;
			secondRadius = bounds.Height / 2f;
		}
		RectangleF first = GetCircleSquare(firstRadius, bounds.Location);
		RectangleF second = GetCircleSquare(secondRadius, bounds.Location);
		PointF location = default(PointF);
		SizeF size = default(SizeF);
		if (isWide)
		{
			location.X = second.Left;
			location.Y = first.Top;
			size.Width = second.Width;
			size.Height = first.Height;
		}
		else
		{
			location.X = first.Left;
			location.Y = second.Top;
			size.Width = first.Width;
			size.Height = second.Height;
		}
		return new RectangleF(location, size);
	}

	/// <summary>
	/// Builds the square inscribed in the circle of the given radius whose bounding box starts at
	/// origin. Its side is 2r cos 45°, about 1.414r, and it is offset r(1 - cos 45°), about 0.293r,
	/// from origin on both axes. Example: radius 10 gives a square with side 14.14 at origin +
	/// 2.93.
	/// </summary>
	private static RectangleF GetCircleSquare(float radius, PointF origin)
	{
		float centerX = origin.X + radius;
		float centerY = origin.Y + radius;
		double angle = Math.PI / 4;
		float left = (float)(centerX - radius * Math.Cos(angle));
		float top = (float)(centerY - radius * Math.Sin(angle));
		float side = (float)(2f * radius * Math.Cos(angle));
		return new RectangleF(left, top, side, side);
	}

	/// <summary>
	/// Fills armr() with a path brush when arms().aegf() is false. Then, when armt().akxe() is
	/// false, it passes the border with both edge kinds cleared for CreatePen and restored
	/// afterwards. Lines of width 1 or less take their position from arnp(), thicker ones from
	/// armn() and armo(); both use armk() by arml().
	/// </summary>
	private static void DrawBackground(RenderContext context, ShapeStyle3 style)
	{
		if (!style.arms().aegf())
		{
			GraphicsPath path = new GraphicsPath();
			path.AddRectangle(style.armr());
			Brush fill = ShapeGeometry2.CreatePathBrush(style.arms(), path);
			context.__n6b86b273ff34fce19d6b804e(fill, style.armr());
		}
		if (style.armt().akxe())
		{
			return;
		}
		EdgeKind startKind = style.armt().akxl();
		EdgeKind endKind = style.armt().akxn();
		style.armt().akxf(EdgeKind.None);
		style.armt().akxd(EdgeKind.None);
		Pen pen = ShapeGeometry2.CreatePen(style.armt());
		if (style.armt().akxk() <= 1f)
		{
			context.__nd4735e3a265e16eee03f5971(pen, style.arnp().X, style.arnp().Y, style.armk(), style.arml());
		}
		else
		{
			context.__nd4735e3a265e16eee03f5971(pen, style.armn(), style.armo(), style.armk(), style.arml());
		}
		style.armt().akxf(startKind);
		style.armt().akxd(endKind);
	}

	private static void DrawScrollButton(RenderContext context, RectangleF bounds)
	{
		context.__n6b86b273ff34fce19d6b804e(new SolidBrush(Color.FromKnownColor(KnownColor.Control)), bounds.X, bounds.Y, bounds.Width, bounds.Height);
		context.__n6b86b273ff34fce19d6b804e(new Pen(Color.White), bounds.X + 1f, bounds.Y + 1f, bounds.X + 1f, bounds.Bottom - 1f);
		context.__n6b86b273ff34fce19d6b804e(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), bounds.X + 1f, bounds.Bottom, bounds.Right - 2f, bounds.Bottom);
		context.__n6b86b273ff34fce19d6b804e(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), bounds.Right - 1f, bounds.Y + 1f, bounds.Right - 1f, bounds.Bottom - 1f);
		GraphicsPath edge = new GraphicsPath();
		edge.AddLine(bounds.Right, bounds.Y, bounds.Right, bounds.Bottom);
		edge.AddLine(bounds.Right - 1f, bounds.Bottom, bounds.Right, bounds.Bottom);
		edge.AddLine(bounds.Right - 1f, bounds.Bottom, bounds.Right - 1f, bounds.Bottom + 1f);
		edge.AddLine(bounds.X, bounds.Bottom + 1f, bounds.Right - 1f, bounds.Bottom + 1f);
		context.__n5feceb66ffc86f38d952786c(new Pen(Color.Black), edge);
	}

	/// <summary>
	/// Every PaintItem method follows this shape except PaintItem20. It builds a painter from the
	/// context, the style's armn() and armo(), and the style itself, then calls Render, and the
	/// painter class decides all the drawing.
	/// </summary>
	internal static void PaintItem1(RenderContext context, ShapeStyle3 style)
	{
		TextFramePainter painter = new TextFramePainter(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem2(RenderContext context, ShapeStyle3 style)
	{
		TextBoxShape painter = new TextBoxShape(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem3(RenderContext context, ShapeStyle3 style)
	{
		ArcGaugeShape painter = new ArcGaugeShape(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem4(RenderContext context, ShapeStyle3 style)
	{
		RoundedRectShape2 painter = new RoundedRectShape2(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem5(RenderContext context, ShapeStyle3 style)
	{
		PentagonShape5 painter = new PentagonShape5(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem6(RenderContext context, ShapeStyle3 style)
	{
		TriangleShape4 painter = new TriangleShape4(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem7(RenderContext context, ShapeStyle3 style)
	{
		RightTriangleShape painter = new RightTriangleShape(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem8(RenderContext context, ShapeStyle3 style)
	{
		PolygonGeometry painter = new PolygonGeometry(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem9(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter9 painter = new ItemPainter9(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem10(RenderContext context, ShapeStyle3 style)
	{
		DiamondShape3 painter = new DiamondShape3(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem11(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter11 painter = new ItemPainter11(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem12(RenderContext context, ShapeStyle3 style)
	{
		HexagonShape2 painter = new HexagonShape2(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem13(RenderContext context, ShapeStyle3 style)
	{
		OctagonShape painter = new OctagonShape(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem14(RenderContext context, ShapeStyle3 style)
	{
		ComplexShapePath painter = new ComplexShapePath(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem15(RenderContext context, ShapeStyle3 style)
	{
		PresetShapePath painter = new PresetShapePath(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem16(RenderContext context, ShapeStyle3 style)
	{
		ArcCornerShape painter = new ArcCornerShape(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem17(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter17 painter = new ItemPainter17(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem18(RenderContext context, ShapeStyle3 style)
	{
		RoundedRectShape painter = new RoundedRectShape(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem19(RenderContext context, ShapeStyle3 style)
	{
		RoundCornerRectangleShape painter = new RoundCornerRectangleShape(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	/// <summary>
	/// ItemPainter20 is always constructed, but Render runs only when the line width is 1 or less.
	/// Thicker lines go to DrawConnectorWithArrows, which on diagonal shapes also writes arlr and
	/// arls.
	/// </summary>
	internal static void PaintItem20(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter20 painter = new ItemPainter20(context, style.armn(), style.armo(), style);
		if (style.armt().akxk() <= 1f)
		{
			painter.Render();
			return;
		}
		DrawConnectorWithArrows(context, style);
	}

	internal static void PaintItem21(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter21 painter = new ItemPainter21(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem22(RenderContext context, ShapeStyle3 style)
	{
		OrientedChartRenderer painter = new OrientedChartRenderer(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem23(RenderContext context, ShapeStyle3 style)
	{
		SevenPointPolygonShape painter = new SevenPointPolygonShape(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem24(RenderContext context, ShapeStyle3 style)
	{
		GeometryPathShape painter = new GeometryPathShape(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem25(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter25 painter = new ItemPainter25(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem26(RenderContext context, ShapeStyle3 style)
	{
		PolygonShapeGeometry painter = new PolygonShapeGeometry(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem27(RenderContext context, ShapeStyle3 style)
	{
		ArrowShape2 painter = new ArrowShape2(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem28(RenderContext context, ShapeStyle3 style)
	{
		TenPointPolygonShape painter = new TenPointPolygonShape(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem29(RenderContext context, ShapeStyle3 style)
	{
		MeterGlyph painter = new MeterGlyph(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem30(RenderContext context, ShapeStyle3 style)
	{
		CylinderShape2 painter = new CylinderShape2(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem31(RenderContext context, ShapeStyle3 style)
	{
		DiamondShape painter = new DiamondShape(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem32(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter32 painter = new ItemPainter32(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem33(RenderContext context, ShapeStyle3 style)
	{
		CutCornerShape painter = new CutCornerShape(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem34(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter34 painter = new ItemPainter34(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem35(RenderContext context, ShapeStyle3 style)
	{
		RoundedCornerPathBuilder painter = new RoundedCornerPathBuilder(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem36(RenderContext context, ShapeStyle3 style)
	{
		NotchedRectShape painter = new NotchedRectShape(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem37(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter37 painter = new ItemPainter37(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem38(RenderContext context, ShapeStyle3 style)
	{
		ShapeOutlineRenderer painter = new ShapeOutlineRenderer(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem39(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter39 painter = new ItemPainter39(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem40(RenderContext context, ShapeStyle3 style)
	{
		PolygonShape painter = new PolygonShape(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem41(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter41 painter = new ItemPainter41(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem42(RenderContext context, ShapeStyle3 style)
	{
		SegmentedPathRenderer painter = new SegmentedPathRenderer(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem43(RenderContext context, ShapeStyle3 style)
	{
		RepeatedPathRenderer painter = new RepeatedPathRenderer(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem44(RenderContext context, ShapeStyle3 style)
	{
		ChartFrameRenderer painter = new ChartFrameRenderer(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem45(RenderContext context, ShapeStyle3 style)
	{
		PatternShape painter = new PatternShape(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem46(RenderContext context, ShapeStyle3 style)
	{
		OutlineShape painter = new OutlineShape(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem47(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter47 painter = new ItemPainter47(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem48(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter48 painter = new ItemPainter48(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem49(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter49 painter = new ItemPainter49(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem50(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter50 painter = new ItemPainter50(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem51(RenderContext context, ShapeStyle3 style)
	{
		CubeShape painter = new CubeShape(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem52(RenderContext context, ShapeStyle3 style)
	{
		BarShape painter = new BarShape(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem53(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter53 painter = new ItemPainter53(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem54(RenderContext context, ShapeStyle3 style)
	{
		BracketPainter painter = new BracketPainter(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem55(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter55 painter = new ItemPainter55(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem56(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter56 painter = new ItemPainter56(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem57(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter57 painter = new ItemPainter57(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem58(RenderContext context, ShapeStyle3 style)
	{
		ArcGeometry2 painter = new ArcGeometry2(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem59(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter59 painter = new ItemPainter59(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem60(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter60 painter = new ItemPainter60(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	/// <summary>
	/// ShapeRenderer7 is a separate painter type, built and rendered in the same way as the others.
	/// </summary>
	internal static void PaintItem61(RenderContext context, ShapeStyle3 style)
	{
		ShapeRenderer7 painter = new ShapeRenderer7(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem62(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter62 painter = new ItemPainter62(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem63(RenderContext context, ShapeStyle3 style)
	{
		PolygonShape3 painter = new PolygonShape3(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem64(RenderContext context, ShapeStyle3 style)
	{
		EllipsePathShape painter = new EllipsePathShape(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem65(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter65 painter = new ItemPainter65(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem66(RenderContext context, ShapeStyle3 style)
	{
		CutCornerShape2 painter = new CutCornerShape2(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem67(RenderContext context, ShapeStyle3 style)
	{
		RectangleShape painter = new RectangleShape(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem68(RenderContext context, ShapeStyle3 style)
	{
		DividedPanel painter = new DividedPanel(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem69(RenderContext context, ShapeStyle3 style)
	{
		GridFrame painter = new GridFrame(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem70(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter70 painter = new ItemPainter70(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem71(RenderContext context, ShapeStyle3 style)
	{
		PolygonShape2 painter = new PolygonShape2(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem72(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter72 painter = new ItemPainter72(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem73(RenderContext context, ShapeStyle3 style)
	{
		PentagonShape painter = new PentagonShape(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem74(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter74 painter = new ItemPainter74(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem75(RenderContext context, ShapeStyle3 style)
	{
		CylinderShape3 painter = new CylinderShape3(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem76(RenderContext context, ShapeStyle3 style)
	{
		CrossShape painter = new CrossShape(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem77(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter77 painter = new ItemPainter77(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem78(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter78 painter = new ItemPainter78(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem79(RenderContext context, ShapeStyle3 style)
	{
		TriangleShape painter = new TriangleShape(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem80(RenderContext context, ShapeStyle3 style)
	{
		RoundedTabShape painter = new RoundedTabShape(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem81(RenderContext context, ShapeStyle3 style)
	{
		HalfRoundShape painter = new HalfRoundShape(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem82(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter82 painter = new ItemPainter82(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem83(RenderContext context, ShapeStyle3 style)
	{
		CylinderShape painter = new CylinderShape(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem84(RenderContext context, ShapeStyle3 style)
	{
		FramedRectanglePainter painter = new FramedRectanglePainter(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem85(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter85 painter = new ItemPainter85(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem86(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter86 painter = new ItemPainter86(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem87(RenderContext context, ShapeStyle3 style)
	{
		JaggedStarShape painter = new JaggedStarShape(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem88(RenderContext context, ShapeStyle3 style)
	{
		CrossPathShape painter = new CrossPathShape(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem89(RenderContext context, ShapeStyle3 style)
	{
		CloudShape painter = new CloudShape(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem90(RenderContext context, ShapeStyle3 style)
	{
		ShapeOutlinePainter painter = new ShapeOutlinePainter(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem91(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter91 painter = new ItemPainter91(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem92(RenderContext context, ShapeStyle3 style)
	{
		RoundedCornerShape painter = new RoundedCornerShape(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem93(RenderContext context, ShapeStyle3 style)
	{
		ContourPathBuilder painter = new ContourPathBuilder(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem94(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter94 painter = new ItemPainter94(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem95(RenderContext context, ShapeStyle3 style)
	{
		NotchedFrameShape painter = new NotchedFrameShape(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem96(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter96 painter = new ItemPainter96(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem97(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter97 painter = new ItemPainter97(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem98(RenderContext context, ShapeStyle3 style)
	{
		PentagonShape3 painter = new PentagonShape3(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem99(RenderContext context, ShapeStyle3 style)
	{
		ChevronShape painter = new ChevronShape(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem100(RenderContext context, ShapeStyle3 style)
	{
		RightArrowShape painter = new RightArrowShape(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem101(RenderContext context, ShapeStyle3 style)
	{
		NotchedPathShape painter = new NotchedPathShape(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem102(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter102 painter = new ItemPainter102(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	/// <summary>
	/// Builds a PathShape; PaintItem148 builds the same type with the same arguments.
	/// </summary>
	internal static void PaintItem103(RenderContext context, ShapeStyle3 style)
	{
		PathShape painter = new PathShape(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem104(RenderContext context, ShapeStyle3 style)
	{
		RingArrowGeometry painter = new RingArrowGeometry(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem105(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter105 painter = new ItemPainter105(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem106(RenderContext context, ShapeStyle3 style)
	{
		SixStepArcShape painter = new SixStepArcShape(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem107(RenderContext context, ShapeStyle3 style)
	{
		SevenStepArcShape painter = new SevenStepArcShape(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem108(RenderContext context, ShapeStyle3 style)
	{
		StarShape2 painter = new StarShape2(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem109(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter109 painter = new ItemPainter109(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem110(RenderContext context, ShapeStyle3 style)
	{
		SweepLinesShape painter = new SweepLinesShape(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem111(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter111 painter = new ItemPainter111(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem112(RenderContext context, ShapeStyle3 style)
	{
		StarShape painter = new StarShape(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem113(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter113 painter = new ItemPainter113(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem114(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter114 painter = new ItemPainter114(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem115(RenderContext context, ShapeStyle3 style)
	{
		BezierTabShape painter = new BezierTabShape(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem116(RenderContext context, ShapeStyle3 style)
	{
		BalloonPainter painter = new BalloonPainter(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem117(RenderContext context, ShapeStyle3 style)
	{
		ParallelogramShapePath painter = new ParallelogramShapePath(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem118(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter118 painter = new ItemPainter118(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem119(RenderContext context, ShapeStyle3 style)
	{
		RotatedCalloutShape painter = new RotatedCalloutShape(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem120(RenderContext context, ShapeStyle3 style)
	{
		CalloutPolygonShape painter = new CalloutPolygonShape(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem121(RenderContext context, ShapeStyle3 style)
	{
		UpArrowShape painter = new UpArrowShape(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem122(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter122 painter = new ItemPainter122(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem123(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter123 painter = new ItemPainter123(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem124(RenderContext context, ShapeStyle3 style)
	{
		ArrowShape5 painter = new ArrowShape5(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem125(RenderContext context, ShapeStyle3 style)
	{
		MirroredShape3 painter = new MirroredShape3(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem126(RenderContext context, ShapeStyle3 style)
	{
		FlipShape painter = new FlipShape(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem127(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter127 painter = new ItemPainter127(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem128(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter128 painter = new ItemPainter128(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem129(RenderContext context, ShapeStyle3 style)
	{
		BevelShape painter = new BevelShape(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem130(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter130 painter = new ItemPainter130(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem131(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter131 painter = new ItemPainter131(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem132(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter132 painter = new ItemPainter132(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem133(RenderContext context, ShapeStyle3 style)
	{
		FlipShapeGeometry painter = new FlipShapeGeometry(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem134(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter134 painter = new ItemPainter134(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem135(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter135 painter = new ItemPainter135(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem136(RenderContext context, ShapeStyle3 style)
	{
		OrientedShape painter = new OrientedShape(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem137(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter137 painter = new ItemPainter137(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem138(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter138 painter = new ItemPainter138(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem139(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter139 painter = new ItemPainter139(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem140(RenderContext context, ShapeStyle3 style)
	{
		CalloutShape2 painter = new CalloutShape2(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem141(RenderContext context, ShapeStyle3 style)
	{
		TabbedFrameShape painter = new TabbedFrameShape(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem142(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter142 painter = new ItemPainter142(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem143(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter143 painter = new ItemPainter143(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem144(RenderContext context, ShapeStyle3 style)
	{
		ShapeFillRenderer painter = new ShapeFillRenderer(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	/// <summary>
	/// ShapeRenderer4 is a separate painter type, used here like every other forwarder.
	/// </summary>
	internal static void PaintItem145(RenderContext context, ShapeStyle3 style)
	{
		ShapeRenderer4 painter = new ShapeRenderer4(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem146(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter146 painter = new ItemPainter146(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem147(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter147 painter = new ItemPainter147(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	/// <summary>
	/// Builds the same PathShape type as PaintItem103, so both item numbers produce identical
	/// output for a given style.
	/// </summary>
	internal static void PaintItem148(RenderContext context, ShapeStyle3 style)
	{
		PathShape painter = new PathShape(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem149(RenderContext context, ShapeStyle3 style)
	{
		MirroredShape painter = new MirroredShape(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem150(RenderContext context, ShapeStyle3 style)
	{
		MirroredShape2 painter = new MirroredShape2(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem151(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter151 painter = new ItemPainter151(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem152(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter152 painter = new ItemPainter152(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	internal static void PaintItem153(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter153 painter = new ItemPainter153(context, style.armn(), style.armo(), style);
		painter.Render();
	}

	/// <summary>
	/// Like the other forwarders, passes armn() and armo() as separate arguments alongside the
	/// style that supplies them.
	/// </summary>
	internal static void PaintItem154(RenderContext context, ShapeStyle3 style)
	{
		ItemPainter154 painter = new ItemPainter154(context, style.armn(), style.armo(), style);
		painter.Render();
	}
}
