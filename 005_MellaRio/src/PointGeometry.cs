/*
 * Renders spreadsheet drawing shapes onto an IGraphicsCanvas with System.Drawing: captioned text
 * boxes, straight lines, an ellipse-bounded text shape, form-control look-alikes, pictures, and
 * one delegating entry per preset shape kind. Every member is static, and the only shared state is
 * the DrawingShape, which several routines write. The diagonal line drawers store
 * lineStart/lineEnd, which DrawCalloutLine reads; DrawArrowLine can rewrite lineDirection, and
 * DrawCheckBox rewrites Caption. Text routines share one sequence: fill and outline, shrink by
 * half the outline weight, enforce one font height, adjust for FillMode, then call
 * GraphicsHelper.DrawTextBody. GraphicsRenderTarget canvases get transforms and clips; other
 * canvases get explicit translate and rotate calls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Net;
using System.Text;
using MellaRio.Core.Spreadsheet;

/// <summary>
/// Holds no instance state: every member is static and works only on the canvas and shape passed
/// in, so the struct is simply a container for the drawing routines.
/// </summary>
internal struct PointGeometry
{
	/// <summary>
	/// Draws the shape's fill and outline through FillAndOutlineFrame, then its caption inside the
	/// frame. The text rectangle is shrunk by half the outline weight on each side so text stays
	/// inside the stroke. It is then moved or narrowed by one font em height for some FillMode
	/// values and offset by Geometry.OffsetX/OffsetY. Last, it is grown to at least one font
	/// height. The offset comes before the height check here, so a short frame is expanded around
	/// the already offset position.
	/// </summary>
	internal static void DrawTextLeftAligned(IGraphicsCanvas canvas, DrawingShape shape)
	{
		FillAndOutlineFrame(canvas, shape);
		RectangleF rectangle = shape.Frame;
		if (!shape.Outline.IsNone)
		{
			// Inflate with negative amounts moves every edge inward by half the stroke: a weight
			// of 2 on a 100x40 frame gives 98x38, starting one unit further right and one unit
			// further down.
			rectangle.Inflate(-(shape.Outline.Weight / 2f), -(shape.Outline.Weight / 2f));
		}
		float emHeight = GraphicsHelper.GetFontEmHeight(shape.Font);
		// Value7 and Value9 push the text start right by one em. Value0 and Value8 shorten the
		// width by one em instead. Any other FillMode leaves the rectangle as it is.
		switch (shape.FillMode)
		{
		case TextAlignment2.Value7:
		case TextAlignment2.Value9:
			rectangle.X += emHeight;
			break;
		case TextAlignment2.Value0:
		case TextAlignment2.Value8:
			rectangle.Width -= emHeight;
			break;
		}
		// The Geometry offsets are doubles narrowed to float and are added after the FillMode
		// adjustment, so they move the rectangle without changing its size.
		rectangle.X += (float)shape.Geometry.OffsetX;
		rectangle.Y += (float)shape.Geometry.OffsetY;
		// When the rectangle is shorter than one line of text, it is replaced by one exactly
		// Font.Height tall and centred vertically on the old one. For example, a 10-high rectangle
		// with a 16-high font moves up by 3 and becomes 16 high.
		if (rectangle.Height < shape.Font.Height)
		{
			float shift = ((float)shape.Font.Height - rectangle.Height) / 2f;
			rectangle = new RectangleF(rectangle.X, rectangle.Y - shift, rectangle.Width, shape.Font.Height);
		}
		GraphicsHelper.DrawTextBody(canvas, shape, rectangle, shape.Caption, shape.Align, shape.Font, shape.Color, shape.FillMode, shape.LineMode);
	}

	/// <summary>
	/// Draws a straight connector across the shape's bounding box and passes the begin and end
	/// arrow styles to the canvas. Each end is pulled in along the line by 0.6 times the outline
	/// weight when its arrow style is Option1. The direction comes from shape.lineDirection, which
	/// on a GraphicsRenderTarget may first be rewritten from Rotation. For diagonal lines the
	/// adjusted endpoints are stored in lineStart and lineEnd.
	/// </summary>
	internal static void DrawArrowLine(IGraphicsCanvas canvas, DrawingShape shape)
	{
		// With no outline nothing is drawn, and lineDirection, lineStart and lineEnd on the shape
		// are left as they were.
		if (shape.Outline.IsNone)
		{
			return;
		}
		Pen pen = GraphicsHelper.CreateLinePen(shape.Outline);
		PointF startPoint;
		PointF endPoint;
		double weight = shape.Outline.Weight;
		// Only Option1 gets an inset; the listed options, and any value not listed, keep 0. With a
		// weight of 5 the inset is 3 units, applied independently at each end.
		double startInset = 0.0;
		switch (shape.Outline.BeginArrowStyle)
		{
		case FilterKind.Option1:
			startInset = weight * 0.60000002384185791;
			break;
		case FilterKind.Option5:
		case FilterKind.Option3:
		case FilterKind.Option4:
		case FilterKind.Option2:
			startInset = 0.0;
			break;
		}
		double endInset = 0.0;
		switch (shape.Outline.EndArrowStyle)
		{
		case FilterKind.Option1:
			endInset = weight * 0.60000002384185791;
			break;
		case FilterKind.Option5:
		case FilterKind.Option3:
		case FilterKind.Option4:
		case FilterKind.Option2:
			endInset = 0.0;
			break;
		}
		// On a render target, Rotation overrides the stored direction. An unlocked, non-vertical
		// shape at 90 or 270 becomes direction 2, and one at 180 becomes direction 1. A locked or
		// vertical shape at 90, 180 or 270 becomes direction 1. Other rotations keep the stored
		// value. The write persists on the shape and affects later calls, including DrawPlainLine.
		if (canvas is GraphicsRenderTarget)
		{
			if (!shape.isLocked && !shape.isVertical)
			{
				switch (shape.Rotation)
				{
				case 90:
				case 270:
					shape.lineDirection = 2;
					break;
				case 180:
					shape.lineDirection = 1;
					break;
				}
			}
			else
			{
				switch (shape.Rotation)
				{
				case 90:
				case 180:
				case 270:
					shape.lineDirection = 1;
					break;
				}
			}
		}
		// Zero width means a vertical line at Left from Top to Frame.Bottom. Directions 4 and 1
		// draw downward with the start inset at the top. Any other direction draws upward from the
		// bottom, so the begin arrow is at the bottom.
		if (shape.Width == 0f)
		{
			startPoint = new PointF(shape.Left, shape.Top);
			endPoint = new PointF(shape.Left, shape.Frame.Bottom);
			switch (shape.lineDirection)
			{
			case 4:
			case 1:
				startPoint.Y += (float)startInset;
				endPoint.Y -= (float)endInset;
				canvas.DrawLineF(pen, startPoint, endPoint, (int)shape.Outline.BeginArrowStyle, (int)shape.Outline.EndArrowStyle);
				return;
			}
			// In the reversed case the bottom point becomes the drawn start and takes the start
			// inset, while the top point takes the end inset. Each inset therefore stays with its
			// own arrow head.
			endPoint.Y -= (float)startInset;
			startPoint.Y += (float)endInset;
			canvas.DrawLineF(pen, endPoint, startPoint, (int)shape.Outline.BeginArrowStyle, (int)shape.Outline.EndArrowStyle);
		}
		else if (shape.Height == 0f)
		{
			// Zero height means a horizontal line along Top. Directions 2 and 1 run left to right;
			// any other direction runs right to left, with the insets swapped to match as in the
			// vertical case.
			startPoint = new PointF(shape.Left, shape.Top);
			endPoint = new PointF(shape.Left + shape.Width, shape.Top);
			switch (shape.lineDirection)
			{
			case 2:
			case 1:
				startPoint.X += (float)startInset;
				endPoint.X -= (float)endInset;
				canvas.DrawLineF(pen, startPoint, endPoint, (int)shape.Outline.BeginArrowStyle, (int)shape.Outline.EndArrowStyle);
				return;
			}
			endPoint.X -= (float)startInset;
			startPoint.X += (float)endInset;
			canvas.DrawLineF(pen, endPoint, startPoint, (int)shape.Outline.BeginArrowStyle, (int)shape.Outline.EndArrowStyle);
		}
		else
		{
			// For a true diagonal the inset is split onto x and y by the ratios Width/length and
			// Height/length. For a 30x40 box the length is 50, so a start inset of 3 gives startDx
			// 1.8 and startDy 2.4. That moves the start exactly 3 units along the diagonal.
			double length = Math.Sqrt(Math.Pow(shape.Width, 2.0) + Math.Pow(shape.Height, 2.0));
			double startDx = shape.Width * startInset / length;
			double startDy = shape.Height * startInset / length;
			double endDx = shape.Width * endInset / length;
			double endDy = shape.Height * endInset / length;
			PointF topLeft = new PointF(shape.Left, shape.Top);
			PointF bottomLeft = new PointF(shape.Left, shape.Top + shape.Height);
			PointF bottomRight = new PointF(shape.Left + shape.Width, shape.Top + shape.Height);
			PointF topRight = new PointF(shape.Left + shape.Width, shape.Top);
			// Direction 1 runs top-left to bottom-right, 2 runs bottom-left to top-right, 3 runs
			// bottom-right to top-left, and any other value runs top-right to bottom-left. The
			// start corner moves toward the opposite corner by the start inset, and the end corner
			// moves back by the end inset.
			if (shape.lineDirection == 1)
			{
				topLeft.X += (float)startDx;
				topLeft.Y += (float)startDy;
				bottomRight.X -= (float)endDx;
				bottomRight.Y -= (float)endDy;
				canvas.DrawLineF(pen, topLeft, bottomRight, (int)shape.Outline.BeginArrowStyle, (int)shape.Outline.EndArrowStyle);
				// The adjusted endpoints are kept on the shape. DrawCalloutLine later draws from
				// lineStart whenever it is not PointF.Empty.
				shape.lineStart = topLeft;
				shape.lineEnd = bottomRight;
			}
			else if (shape.lineDirection == 2)
			{
				bottomLeft.X += (float)startDx;
				bottomLeft.Y -= (float)startDy;
				topRight.X -= (float)endDx;
				topRight.Y += (float)endDy;
				canvas.DrawLineF(pen, bottomLeft, topRight, (int)shape.Outline.BeginArrowStyle, (int)shape.Outline.EndArrowStyle);
				shape.lineStart = bottomLeft;
				shape.lineEnd = topRight;
			}
			else if (shape.lineDirection == 3)
			{
				bottomRight.X -= (float)startDx;
				bottomRight.Y -= (float)startDy;
				topLeft.X += (float)endDx;
				topLeft.Y += (float)endDy;
				canvas.DrawLineF(pen, bottomRight, topLeft, (int)shape.Outline.BeginArrowStyle, (int)shape.Outline.EndArrowStyle);
				shape.lineStart = bottomRight;
				shape.lineEnd = topLeft;
			}
			else
			{
				topRight.X -= (float)startDx;
				topRight.Y += (float)startDy;
				bottomLeft.X += (float)endDx;
				bottomLeft.Y -= (float)endDy;
				canvas.DrawLineF(pen, topRight, bottomLeft, (int)shape.Outline.BeginArrowStyle, (int)shape.Outline.EndArrowStyle);
				shape.lineStart = topRight;
				shape.lineEnd = bottomLeft;
			}
		}
	}

	/// <summary>
	/// Uses the same geometry as DrawArrowLine, including the Option1 insets and the stored
	/// lineStart/lineEnd for diagonals. It passes -1 to DrawLineF in place of both arrow style
	/// values. It never rewrites lineDirection from Rotation, so whatever direction is already
	/// stored on the shape is used.
	/// </summary>
	internal static void DrawPlainLine(IGraphicsCanvas canvas, DrawingShape shape)
	{
		if (shape.Outline.IsNone)
		{
			return;
		}
		Pen pen = GraphicsHelper.CreateLinePen(shape.Outline);
		PointF startPoint;
		PointF endPoint;
		double weight = shape.Outline.Weight;
		double startInset = 0.0;
		switch (shape.Outline.BeginArrowStyle)
		{
		case FilterKind.Option1:
			startInset = weight * 0.60000002384185791;
			break;
		case FilterKind.Option5:
		case FilterKind.Option3:
		case FilterKind.Option4:
		case FilterKind.Option2:
			startInset = 0.0;
			break;
		}
		double endInset = 0.0;
		switch (shape.Outline.EndArrowStyle)
		{
		case FilterKind.Option1:
			endInset = weight * 0.60000002384185791;
			break;
		case FilterKind.Option5:
		case FilterKind.Option3:
		case FilterKind.Option4:
		case FilterKind.Option2:
			endInset = 0.0;
			break;
		}
		// The vertical and horizontal branches follow DrawArrowLine's rules: vertical lines with
		// directions 4 and 1 go top to bottom, horizontal lines with 2 and 1 go left to right, and
		// other values reverse the drawing order.
		if (shape.Width == 0f)
		{
			startPoint = new PointF(shape.Left, shape.Top);
			endPoint = new PointF(shape.Left, shape.Frame.Bottom);
			switch (shape.lineDirection)
			{
			case 4:
			case 1:
				startPoint.Y += (float)startInset;
				endPoint.Y -= (float)endInset;
				canvas.DrawLineF(pen, startPoint, endPoint, -1, -1);
				return;
			}
			endPoint.Y -= (float)startInset;
			startPoint.Y += (float)endInset;
			canvas.DrawLineF(pen, endPoint, startPoint, -1, -1);
		}
		else if (shape.Height == 0f)
		{
			startPoint = new PointF(shape.Left, shape.Top);
			endPoint = new PointF(shape.Left + shape.Width, shape.Top);
			switch (shape.lineDirection)
			{
			case 2:
			case 1:
				startPoint.X += (float)startInset;
				endPoint.X -= (float)endInset;
				canvas.DrawLineF(pen, startPoint, endPoint, -1, -1);
				return;
			}
			endPoint.X -= (float)startInset;
			startPoint.X += (float)endInset;
			canvas.DrawLineF(pen, endPoint, startPoint, -1, -1);
		}
		else
		{
			// The diagonal inset is projected along the line with the same Width/length and
			// Height/length ratios as DrawArrowLine, and the same four direction cases decide
			// which corners are joined.
			double length = Math.Sqrt(Math.Pow(shape.Width, 2.0) + Math.Pow(shape.Height, 2.0));
			double startDx = shape.Width * startInset / length;
			double startDy = shape.Height * startInset / length;
			double endDx = shape.Width * endInset / length;
			double endDy = shape.Height * endInset / length;
			PointF topLeft = new PointF(shape.Left, shape.Top);
			PointF bottomLeft = new PointF(shape.Left, shape.Top + shape.Height);
			PointF bottomRight = new PointF(shape.Left + shape.Width, shape.Top + shape.Height);
			PointF topRight = new PointF(shape.Left + shape.Width, shape.Top);
			if (shape.lineDirection == 1)
			{
				topLeft.X += (float)startDx;
				topLeft.Y += (float)startDy;
				bottomRight.X -= (float)endDx;
				bottomRight.Y -= (float)endDy;
				canvas.DrawLineF(pen, topLeft, bottomRight, -1, -1);
				shape.lineStart = topLeft;
				shape.lineEnd = bottomRight;
			}
			else if (shape.lineDirection == 2)
			{
				bottomLeft.X += (float)startDx;
				bottomLeft.Y -= (float)startDy;
				topRight.X -= (float)endDx;
				topRight.Y += (float)endDy;
				canvas.DrawLineF(pen, bottomLeft, topRight, -1, -1);
				shape.lineStart = bottomLeft;
				shape.lineEnd = topRight;
			}
			else if (shape.lineDirection == 3)
			{
				bottomRight.X -= (float)startDx;
				bottomRight.Y -= (float)startDy;
				topLeft.X += (float)endDx;
				topLeft.Y += (float)endDy;
				canvas.DrawLineF(pen, bottomRight, topLeft, -1, -1);
				shape.lineStart = bottomRight;
				shape.lineEnd = topLeft;
			}
			else
			{
				topRight.X -= (float)startDx;
				topRight.Y += (float)startDy;
				bottomLeft.X += (float)endDx;
				bottomLeft.Y -= (float)endDy;
				canvas.DrawLineF(pen, topRight, bottomLeft, -1, -1);
				shape.lineStart = topRight;
				shape.lineEnd = bottomLeft;
			}
		}
	}

	/// <summary>
	/// Performs the same steps as DrawTextLeftAligned but in a different order. The minimum-height
	/// expansion runs before the FillMode adjustment and the Geometry offset, so the offset moves
	/// the already expanded rectangle rather than the rectangle that gets centred.
	/// </summary>
	internal static void DrawTextCentered(IGraphicsCanvas canvas, DrawingShape shape)
	{
		FillAndOutlineFrame(canvas, shape);
		RectangleF rectangle = shape.Frame;
		if (!shape.Outline.IsNone)
		{
			rectangle.Inflate(-(shape.Outline.Weight / 2f), -(shape.Outline.Weight / 2f));
		}
		if (rectangle.Height < shape.Font.Height)
		{
			float shift = ((float)shape.Font.Height - rectangle.Height) / 2f;
			rectangle = new RectangleF(rectangle.X, rectangle.Y - shift, rectangle.Width, shape.Font.Height);
		}
		float emHeight = GraphicsHelper.GetFontEmHeight(shape.Font);
		switch (shape.FillMode)
		{
		case TextAlignment2.Value7:
		case TextAlignment2.Value9:
			rectangle.X += emHeight;
			break;
		case TextAlignment2.Value0:
		case TextAlignment2.Value8:
			rectangle.Width -= emHeight;
			break;
		}
		rectangle.X += (float)shape.Geometry.OffsetX;
		rectangle.Y += (float)shape.Geometry.OffsetY;
		GraphicsHelper.DrawTextBody(canvas, shape, rectangle, shape.Caption, shape.Align, shape.Font, shape.Color, shape.FillMode, shape.LineMode);
	}

	/// <summary>
	/// Fills the frame, outlines it, and draws the caption inside the largest text area inscribed
	/// in the ellipse spanned by the frame. First the canvas is prepared. A render target gets the
	/// shape's render transform. Other canvases with a nonzero rotation turn about the frame centre
	/// or the canvas centre, depending on the owner's Kind, and a zero rotation still calls
	/// RotateTransform(0.01f). On a render target, a mirroring matrix for IsRotated/IsFlipped is
	/// then combined with the current transform before the text is drawn.
	/// </summary>
	internal static void DrawRotatedShape(IGraphicsCanvas canvas, DrawingShape shape)
	{
		bool skipOutline = false;
		RectangleF rect = shape.Frame;
		if (canvas is GraphicsRenderTarget)
		{
			// A render target takes its whole placement and rotation from
			// ShapeBase.CreateRenderTransform, so none of the translate and rotate sequences below
			// are applied to it.
			canvas.SetTransform(ShapeBase.CreateRenderTransform(shape, canvas));
		}
		else if (shape.Rotation != 0)
		{
			if (canvas is RotatedShapeCanvas)
			{
				RotatedShapeCanvas rotatedCanvas = (RotatedShapeCanvas)canvas;
				float canvasHeight = (float)rotatedCanvas.canvasHeight;
				float centerX = (float)rotatedCanvas.canvasWidth / 2f;
				float centerY = canvasHeight / 2f;
				float halfWidth = rect.Width / 2f;
				float halfHeight = rect.Height / 2f;
				// If the owner is a DrawingShape of Kind 0, rotation is about this frame's own
				// centre: translate to the frame origin, then to its centre, rotate, and step back
				// by the same amounts. Otherwise the origin moves to the canvas centre, rotates,
				// and steps back by half the frame, so the frame is drawn centred on the canvas.
				// An owner that is not a DrawingShape gets no transform.
				if (rotatedCanvas.owner is DrawingShape)
				{
					if ((int)(rotatedCanvas.owner as DrawingShape).Kind == 0)
					{
						canvas.TranslateClipF(rect.X, rect.Y);
						canvas.TranslateClipF(halfWidth, halfHeight);
						canvas.RotateTransform(shape.Rotation);
						canvas.TranslateClipF(0f - halfWidth, 0f - halfHeight);
						canvas.TranslateClipF(0f - rect.X, 0f - rect.Y);
					}
					else
					{
						canvas.TranslateClipF(centerX, centerY);
						canvas.RotateTransform(shape.Rotation);
						canvas.TranslateClipF(0f - halfWidth, 0f - halfHeight);
					}
				}
			}
			else if (canvas is ImageRenderer)
			{
				// Uses the same two rotation schemes as the RotatedShapeCanvas branch, with the
				// rendered image's size standing in for the canvas size.
				ImageRenderer imageRenderer = (ImageRenderer)canvas;
				float imageHeight = imageRenderer.GetImageSize().Height;
				float centerX = imageRenderer.GetImageSize().Width / 2f;
				float centerY = imageHeight / 2f;
				float halfWidth = rect.Width / 2f;
				float halfHeight = rect.Height / 2f;
				if (imageRenderer.owner is DrawingShape)
				{
					if ((int)(imageRenderer.owner as DrawingShape).Kind == 0)
					{
						canvas.TranslateClipF(rect.X, rect.Y);
						canvas.TranslateClipF(halfWidth, halfHeight);
						canvas.RotateTransform(shape.Rotation);
						canvas.TranslateClipF(0f - halfWidth, 0f - halfHeight);
						canvas.TranslateClipF(0f - rect.X, 0f - rect.Y);
					}
					else
					{
						canvas.TranslateClipF(centerX, centerY);
						canvas.RotateTransform(shape.Rotation);
						canvas.TranslateClipF(0f - halfWidth, 0f - halfHeight);
					}
				}
			}
			else
			{
				// Any other canvas type rotates about its current origin with no translation, so
				// the shape turns around wherever that origin is.
				canvas.RotateTransform(shape.Rotation);
			}
		}
		else
		{
			canvas.RotateTransform(0.01f);
		}
		// A non-empty TextBody selects a fill. The brush is built for an ellipse inscribed in the
		// frame and is then used to fill the whole frame rectangle.
		if (!shape.TextBody.IsEmpty)
		{
			GraphicsHelper.CreateLinePen(shape.Outline);
			GraphicsPath graphicsPath = new GraphicsPath();
			graphicsPath.AddEllipse(rect);
			Brush brush = GraphicsHelper.CreatePathFillBrush(shape.TextBody, graphicsPath);
			canvas.FillRectFloats(brush, rect.X, rect.Y, rect.Width, rect.Height);
		}
		if (!shape.Outline.IsNone && !skipOutline)
		{
			// The outline rectangle is pulled inward by half the weight on each side so the stroke
			// lies inside the frame. The shape's arrow styles are set to Option0 before the pen is
			// built and stay Option0 after this method returns.
			rect.X += shape.Outline.Weight / 2f;
			rect.Y += shape.Outline.Weight / 2f;
			rect.Width -= shape.Outline.Weight;
			rect.Height -= shape.Outline.Weight;
			shape.Outline.BeginArrowStyle = FilterKind.Option0;
			shape.Outline.EndArrowStyle = FilterKind.Option0;
			Pen outlinePen = GraphicsHelper.CreateLinePen(shape.Outline);
			canvas.DrawRectFloats(outlinePen, rect.X, rect.Y, rect.Width, rect.Height);
		}
		RectangleF rectangle = shape.Frame;
		if (!shape.Outline.IsNone)
		{
			rectangle.Inflate(-(shape.Outline.Weight / 2f), -(shape.Outline.Weight / 2f));
		}
		// The text goes inside the rectangle inscribed in the frame's ellipse (see
		// GetInscribedTextBounds). It is then grown to at least one font height and adjusted for
		// FillMode like the other text routines, but without the Geometry offset.
		rectangle = GetInscribedTextBounds(rectangle);
		if (rectangle.Height < shape.Font.Height)
		{
			float shift = ((float)shape.Font.Height - rectangle.Height) / 2f;
			rectangle = new RectangleF(rectangle.X, rectangle.Y - shift, rectangle.Width, shape.Font.Height);
		}
		float emHeight = GraphicsHelper.GetFontEmHeight(shape.Font);
		switch (shape.FillMode)
		{
		case TextAlignment2.Value7:
		case TextAlignment2.Value9:
			rectangle.X += emHeight;
			break;
		case TextAlignment2.Value0:
		case TextAlignment2.Value8:
			rectangle.Width -= emHeight;
			break;
		}
		if (canvas is GraphicsRenderTarget)
		{
			float mirrorX;
			float mirrorY;
			// For rotations in [45,135) or [225,315) the shape is turned by about a quarter turn.
			// The mirror axes therefore swap: the horizontal mirror uses the vertical centre, and
			// the vertical mirror uses the horizontal centre.
			if ((shape.Rotation >= 45 && shape.Rotation < 135) || (shape.Rotation >= 225 && shape.Rotation < 315))
			{
				mirrorX = shape.Top + shape.Height / 2f;
				mirrorY = shape.Left + shape.Width / 2f;
			}
			else
			{
				mirrorX = shape.Left + shape.Width / 2f;
				mirrorY = shape.Top + shape.Height / 2f;
			}
			// The matrix scales x by -1 when IsRotated and y by -1 when IsFlipped. It adds twice
			// the mirror coordinate so the reflection is about that centre line: with mirrorX 50,
			// an x of 30 maps to 70.
			Matrix matrix = new Matrix(shape.IsRotated ? (-1) : 1, 0f, 0f, shape.IsFlipped ? (-1) : 1, shape.IsRotated ? (mirrorX * 2f) : 0f, shape.IsFlipped ? (mirrorY * 2f) : 0f);
			// In the quarter-turn ranges, an extra translation by the text rectangle's width
			// corrects the position for each combination of IsRotated and IsFlipped.
			if ((shape.Rotation >= 45 && shape.Rotation < 135) || (shape.Rotation >= 225 && shape.Rotation < 315))
			{
				if (shape.IsRotated && shape.IsFlipped)
				{
					matrix.Translate(0f - rectangle.Width, rectangle.Width);
				}
				else if (shape.IsRotated)
				{
					matrix.Translate(0f - rectangle.Width, 0f);
				}
				else if (shape.IsFlipped)
				{
					matrix.Translate(0f, rectangle.Width);
				}
			}
			if (matrix != null)
			{
				// The mirror is multiplied into the existing transform so that it composes with
				// the render transform set at the start. SetTransform is used only when the canvas
				// reports no transform.
				if (canvas.GetTransform() != null)
				{
					canvas.MultiplyTransform(matrix);
				}
				else
				{
					canvas.SetTransform(matrix);
				}
			}
		}
		GraphicsHelper.DrawTextBody(canvas, shape, rectangle, shape.Caption, shape.Align, shape.Font, shape.Color, shape.FillMode, shape.LineMode);
	}

	/// <summary>
	/// Draws only the caption, with no fill or outline, in black with fixed alignment values. The
	/// frame is used unchanged apart from the minimum-height expansion.
	/// </summary>
	internal static void DrawVerticalText(IGraphicsCanvas canvas, DrawingShape shape)
	{
		RectangleF rectangle = shape.Frame;
		if (rectangle.Height < shape.Font.Height)
		{
			float shift = ((float)shape.Font.Height - rectangle.Height) / 2f;
			rectangle = new RectangleF(rectangle.X, rectangle.Y - shift, rectangle.Width, shape.Font.Height);
		}
		GraphicsHelper.DrawTextBody(canvas, shape, rectangle, shape.Caption, BufferSize2.Value2, shape.Font, Color.Black, TextAlignment2.Value7, TextAlignment2.Value9);
	}

	/// <summary>
	/// Draws a group-box style frame whose top edge is broken where the caption sits, with the
	/// caption centred vertically on that edge. The gap before the caption is 8 units. If the
	/// caption plus both gaps is wider than the shape, the caption width is cut to fit. Otherwise
	/// rightGap is widened to cover the rest of the top edge: for a width of 100 and text 30 wide,
	/// rightGap is 62, so the line resumes at Left+38.
	/// </summary>
	internal static void DrawLabelBox(IGraphicsCanvas canvas, DrawingShape shape)
	{
		float leftGap = 8f;
		float rightGap = 8f;
		Pen pen = new Pen(Color.Black);
		SizeF textSize = canvas.MeasureString(shape.Caption, shape.Font);
		RectangleF bounds = new RectangleF(shape.Left, shape.Top, shape.Width, shape.Height);
		if (textSize.Width + leftGap + rightGap > shape.Width)
		{
			textSize.Width = shape.Width - leftGap - rightGap;
		}
		else
		{
			rightGap = shape.Width - leftGap - textSize.Width;
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		// The path runs along the short top segment left of the caption, down the left side, along
		// the bottom, up the right side, then back along the top to where the caption ends. The
		// bottom is drawn at Bottom-1 so it stays inside the frame.
		graphicsPath.AddLine(bounds.X, bounds.Y, bounds.X + leftGap, bounds.Y);
		graphicsPath.AddLine(bounds.X, bounds.Y, bounds.X, bounds.Bottom - 1f);
		graphicsPath.AddLine(bounds.X, bounds.Bottom - 1f, bounds.Right, bounds.Bottom - 1f);
		graphicsPath.AddLine(bounds.Right, bounds.Bottom - 1f, bounds.Right, bounds.Y);
		graphicsPath.AddLine(bounds.Right, bounds.Y, bounds.Right - rightGap, bounds.Y);
		canvas.DrawPathSimple(pen, graphicsPath);
		// The layout rectangle starts half the text height above the top edge, so the caption
		// straddles the line and covers the gap left in the path.
		RectangleF layoutRectangle = new RectangleF(bounds.X + leftGap, bounds.Y - textSize.Height / 2f, textSize.Width, textSize.Height);
		canvas.DrawStringRectF(shape.Caption, shape.Font, new SolidBrush(Color.Black), layoutRectangle);
	}

	/// <summary>
	/// Draws a raised, button-like frame. It has a light gray face and a shadow line one unit
	/// inside the bottom and right edges. White highlights run along the top and left edges and
	/// black lines along the outer bottom and right, and then the caption is drawn. The canvas
	/// state is saved before the clip change and restored after the text, so the clip does not
	/// affect later drawing.
	/// </summary>
	internal static void DrawRaisedFrame(IGraphicsCanvas canvas, DrawingShape shape)
	{
		Color faceColor = DefaultColors.LightGray;
		Color shadowColor = DefaultColors.ThemeBorder;
		Color highlightColor = Color.White;
		Color darkColor = Color.Black;
		RectangleF rectF = shape.Frame;
		canvas.FillRectFloatsSpan(new SolidBrush(faceColor), rectF.X, rectF.Y, rectF.Width, rectF.Height);
		GraphicsPath shadowPath = new GraphicsPath();
		shadowPath.AddLine(rectF.X + 1f, rectF.Bottom - 1f, rectF.Right - 1f, rectF.Bottom - 1f);
		shadowPath.AddLine(rectF.Right - 1f, rectF.Y + 1f, rectF.Right - 1f, rectF.Bottom - 1f);
		canvas.DrawPathSimple(new Pen(shadowColor), shadowPath);
		GraphicsPath highlightPath = new GraphicsPath();
		highlightPath.AddLine(rectF.X, rectF.Y, rectF.Right, rectF.Y);
		highlightPath.AddLine(rectF.X, rectF.Y, rectF.X, rectF.Bottom);
		canvas.DrawPathSimple(new Pen(highlightColor), highlightPath);
		GraphicsPath darkPath = new GraphicsPath();
		darkPath.AddLine(rectF.X, rectF.Bottom, rectF.Right, rectF.Bottom);
		darkPath.AddLine(rectF.Right, rectF.Y, rectF.Right, rectF.Bottom);
		canvas.DrawPathSimple(new Pen(darkColor), darkPath);
		GraphicsState state = canvas.SaveState();
		canvas.GetClipBounds();
		canvas.ExcludeRectF(shape.Frame);
		GraphicsHelper.DrawTextBody(canvas, shape, shape.Frame, shape.Caption, shape.Align, shape.Font, shape.Color, shape.FillMode, shape.LineMode);
		canvas.Restore(state);
	}

	/// <summary>
	/// Draws a check-box control: fill and outline, a 12-unit box 5 units from the left edge and
	/// centred vertically, then the caption to the right. Direction Value2 fills the box with a 50%
	/// hatch and other values fill it white; Value1 adds a check mark. A caption wider than the
	/// shape minus the box is rewrapped and written back to shape.Caption, so later draws see the
	/// inserted newlines.
	/// </summary>
	internal static void DrawCheckBox(IGraphicsCanvas canvas, DrawingShape shape)
	{
		RectangleF c = new RectangleF(shape.Left, shape.Top, shape.Width, shape.Height);
		FillAndOutlineFrame(canvas, shape);
		float margin = 5f;
		float boxSize = 12f;
		// The box top is Y + (Height - 12)/2: for a 20-high shape at Y 100 the box spans 104 to
		// 116.
		RectangleF box = new RectangleF(c.X + margin, c.Y + (c.Height - boxSize) / 2f, boxSize, boxSize);
		if (shape.Direction == RetryPolicy3.Value2)
		{
			Brush viewBrush = new HatchBrush(HatchStyle.Percent50, Color.Black, Color.White);
			canvas.FillRectFloatsSpan(viewBrush, box.X, box.Y, box.Width, box.Height);
		}
		else
		{
			Brush viewBrush2 = new SolidBrush(Color.White);
			canvas.FillRectFloatsSpan(viewBrush2, box.X, box.Y, box.Width, box.Height);
		}
		if (shape.Direction == RetryPolicy3.Value1)
		{
			GraphicsPath checkPath = new GraphicsPath();
			// The check mark is two strokes relative to the box corner: from (3,6) down to (5,8),
			// then up to (7,4), drawn with a half-unit pen.
			checkPath.AddLine(box.X + 3f, box.Y + 6f, box.X + 5f, box.Y + 8f);
			checkPath.AddLine(box.X + 5f, box.Y + 8f, box.X + 7f, box.Y + 4f);
			canvas.DrawPathSimple(new Pen(Color.Black, 0.5f), checkPath);
		}
		canvas.DrawRectOutlineFloats(new Pen(Color.Black, 0.5f), box.X, box.Y, box.Width, box.Height);
		SizeF textSize = canvas.MeasureString(shape.Caption, shape.Font);
		int lineCount = 1;
		// Wrapping measures each character on its own and adds up the widths. When the running
		// total exceeds Width - boxSize, that character still ends the current line, a newline
		// follows it, and the total restarts at zero. lineCount ends up as the number of inserted
		// newlines plus one.
		if (textSize.Width > shape.Width - boxSize)
		{
			char[] chars = shape.Caption.ToCharArray();
			StringBuilder stringBuilder = new StringBuilder();
			List<char> list = new List<char>();
			for (int i = 0; i < chars.Length; i++)
			{
				list.Add(chars[i]);
			}
			float lineWidth = 0f;
			for (int j = 0; j < list.Count; j++)
			{
				SizeF charSize = canvas.MeasureString(list[j].ToString(), shape.Font);
				lineWidth += charSize.Width;
				if (lineWidth <= shape.Width - boxSize)
				{
					stringBuilder.Append(list[j]);
					continue;
				}
				stringBuilder.Append(list[j] + "\n");
				lineWidth = 0f;
				lineCount++;
			}
			shape.Caption = stringBuilder.ToString();
		}
		// The layout height is the single-line textSize.Height times lineCount, centred vertically
		// in the shape. On a render target the rectangle is instead one line high, starting 2
		// units right of the box and half a unit lower.
		RectangleF layoutRectangle = new RectangleF(box.Right + 1f, c.Y + (c.Height - textSize.Height * (float)lineCount) / 2f, c.Right - box.Right - 1f, textSize.Height * (float)lineCount);
		if (canvas is GraphicsRenderTarget)
		{
			layoutRectangle = new RectangleF(box.Right + 2f, c.Y + (c.Height - textSize.Height) / 2f + 0.5f, c.Right - box.Right - 2f, textSize.Height);
		}
		GraphicsState state = canvas.SaveState();
		canvas.GetClipBounds();
		canvas.ExcludeRectF(layoutRectangle);
		// Only the layout rectangle's Location is passed, so the text is drawn from that point and
		// is not bounded by the rectangle's size.
		canvas.DrawStringAt(shape.Caption, shape.Font, new SolidBrush(shape.Color), layoutRectangle.Location);
		canvas.Restore(state);
	}

	/// <summary>
	/// Draws a radio-button control: a 10-unit circle 5 units from the left and centred vertically,
	/// with a black outline and a white inner disc inset by one unit. For Direction Value1 it adds
	/// a black dot half the circle's size, offset 2.5 units so it sits in the middle (2.5 + 5 + 2.5
	/// = 10). The caption starts one unit right of the circle.
	/// </summary>
	internal static void DrawRadioButton(IGraphicsCanvas canvas, DrawingShape shape)
	{
		RectangleF c = new RectangleF(shape.Left, shape.Top, shape.Width, shape.Height);
		FillAndOutlineFrame(canvas, shape);
		float margin = 5f;
		float circleSize = 10f;
		RectangleF circle = new RectangleF(c.X + margin, c.Y + (c.Height - circleSize) / 2f, circleSize, circleSize);
		canvas.DrawEllipseFloats(new Pen(Color.Black), circle.X, circle.Y, circle.Width, circle.Height, 0f, 360f);
		Brush brush = new SolidBrush(Color.White);
		canvas.FillEllipseFloats(brush, circle.X + 1f, circle.Y + 1f, circle.Width - 2f, circle.Height - 2f, -90f, 450f);
		if (shape.Direction == RetryPolicy3.Value1)
		{
			canvas.FillEllipseFloats(new SolidBrush(Color.Black), circle.X + 2.5f, circle.Y + 2.5f, circleSize / 2f, circleSize / 2f, 0f, 360f);
		}
		SizeF textSize = canvas.MeasureString(shape.Caption, shape.Font);
		RectangleF layoutRectangle = new RectangleF(circle.Right + 1f, c.Y + (c.Height - textSize.Height) / 2f, c.Right - circle.Right - 1f, textSize.Height);
		GraphicsState state = canvas.SaveState();
		canvas.GetClipBounds();
		canvas.ExcludeRectF(layoutRectangle);
		canvas.DrawStringAt(shape.Caption, shape.Font, new SolidBrush(shape.Color), layoutRectangle.Location);
		canvas.Restore(state);
	}

	/// <summary>
	/// Draws a list box with a white text area bordered on top, left and bottom. Rows of
	/// shape.Inputs are drawn starting at shape.Index, and a 14-unit scroll strip on the right
	/// holds up and down buttons. Rows whose index appears in shape.Outputs get a black outline as
	/// a selection mark. A thumb is drawn only when not all items fit.
	/// </summary>
	internal static void DrawScrollBar(IGraphicsCanvas canvas, DrawingShape shape)
	{
		RectangleF bounds = shape.Frame;
		float shadowWidth = 14f;
		// The text area is the frame minus the 14 units on the right that are kept for the scroll
		// strip.
		RectangleF rectangle = new RectangleF(bounds.X, bounds.Y, bounds.Width - shadowWidth, bounds.Height);
		canvas.FillRectFloatsSpan(new SolidBrush(Color.White), rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
		GraphicsPath borderPath = new GraphicsPath();
		borderPath.AddLine(rectangle.X, rectangle.Y, rectangle.Right, rectangle.Y);
		borderPath.AddLine(rectangle.X, rectangle.Y, rectangle.X, rectangle.Bottom);
		borderPath.AddLine(rectangle.X, rectangle.Bottom, rectangle.Right, rectangle.Bottom);
		canvas.DrawPathSimple(new Pen(Color.Black), borderPath);
		// The row height is the measured height of "a" in the shape's font, so every row has the
		// same height whatever its content.
		SizeF sampleSize = canvas.MeasureString("a", shape.Font);
		float lineHeight = sampleSize.Height;
		float y = bounds.Y + 1f;
		int i = shape.Index;
		// Rows stop at the end of Inputs or once y reaches one unit above the bottom. A row that
		// starts just above that line is still drawn at full height.
		while (shape.Inputs != null && i < shape.Inputs.Count && !(y >= bounds.Bottom - 1f))
		{
			string str = Convert.ToString(shape.Inputs[i]);
			RectangleF itemRect = new RectangleF(bounds.X + 1f, y, rectangle.Width - 2f, lineHeight);
			canvas.DrawStringRectF(str, shape.Font, new SolidBrush(shape.Color), itemRect);
			if (shape.Outputs != null)
			{
				foreach (object item in shape.Outputs)
				{
					// Each output value is converted with Convert.ToInt16, which throws for values
					// outside the Int16 range or non-numeric strings. Each matching output draws
					// the outline again.
					if (Convert.ToInt16(item) == i)
					{
						canvas.DrawRectOutlineFloats(new Pen(Color.Black), itemRect.X, itemRect.Y, itemRect.Width, itemRect.Height);
					}
				}
			}
			y += lineHeight;
			i++;
		}
		// lastIndex is the last row drawn, or Index - 1 when no rows fit.
		int lastIndex = i - 1;
		// The strip starts one unit right of the text area and is 14 wide, so it ends one unit
		// past the frame's right edge.
		RectangleF rectF = new RectangleF(rectangle.Right + 1f, rectangle.Y, shadowWidth, bounds.Height);
		canvas.FillRectFloatsSpan(new SolidBrush(Color.FromArgb(212, 208, 200)), rectF.X, rectF.Y, rectF.Width, rectF.Height + 1f);
		RectangleF upButton = new RectangleF(rectF.X, rectF.Y, shadowWidth, 11f);
		canvas.FillRectFloatsSpan(new SolidBrush(DefaultColors.LightGray), upButton.X, upButton.Y, upButton.Width, upButton.Height);
		canvas.DrawLineFloats(new Pen(Color.White), upButton.X + 1f, upButton.Y + 1f, upButton.X + 1f, upButton.Bottom - 1f, -1, -1);
		canvas.DrawLineFloats(new Pen(DefaultColors.ThemeBorder), upButton.X + 1f, upButton.Bottom, upButton.Right - 2f, upButton.Bottom, -1, -1);
		canvas.DrawLineFloats(new Pen(DefaultColors.ThemeBorder), upButton.Right - 1f, upButton.Y + 1f, upButton.Right - 1f, upButton.Bottom - 1f, -1, -1);
		GraphicsPath upButtonPath = new GraphicsPath();
		upButtonPath.AddLine(upButton.Right, upButton.Y, upButton.Right, upButton.Bottom);
		upButtonPath.AddLine(upButton.Right - 1f, upButton.Bottom, upButton.Right, upButton.Bottom);
		canvas.DrawPathSimple(new Pen(Color.Black), upButtonPath);
		canvas.FillRectFloatsSpan(new SolidBrush(Color.Black), upButton.X + 5f, upButton.Y + 5f, 2f, 2f);
		// The down button takes the bottom 11 units of the strip and uses the shared
		// DrawScrollButton face; the up button above is drawn inline with slightly different edge
		// lines.
		RectangleF downButton = new RectangleF(rectF.X, rectF.Bottom - 11f, shadowWidth, 11f);
		DrawScrollButton(canvas, downButton);
		canvas.FillRectFloatsSpan(new SolidBrush(Color.Black), downButton.X + 5f, downButton.Y + 5f, 2f, 2f);
		// A thumb appears when lastIndex - Index < Count - 1, that is, when fewer than Count rows
		// were drawn. Its height is (lastIndex+1)/Count of the track and its offset is
		// (Index+1)/Count. With 10 items, Index 0, rows 0 to 4 shown and a 100-high bar with two
		// 11-high buttons, the track is 78, the thumb 39 high and its offset 7.8.
		if (shape.Inputs != null && lastIndex - shape.Index < shape.Inputs.Count - 1)
		{
			float thumbHeight = (float)(lastIndex + 1) / (float)shape.Inputs.Count * (bounds.Height - upButton.Height - downButton.Height);
			float thumbOffset = (float)(shape.Index + 1) / (float)shape.Inputs.Count * (bounds.Height - upButton.Height - downButton.Height);
			RectangleF thumb = new RectangleF(rectF.X, rectF.Y + upButton.Height + thumbOffset, shadowWidth, thumbHeight);
			DrawScrollButton(canvas, thumb);
		}
	}

	/// <summary>
	/// Draws a white box with a square button on the right whose side is the smaller of width and
	/// height, and a filled downward-pointing triangle in the button. When the shape is wider than
	/// it is high, a border and the Name text are also drawn in the part left of the button.
	/// Otherwise only the button is drawn, and it covers the full width.
	/// </summary>
	internal static void DrawToolbarHandle(IGraphicsCanvas canvas, DrawingShape shape)
	{
		RectangleF bounds = shape.Frame;
		canvas.FillRectFloatsSpan(new SolidBrush(Color.White), bounds.X, bounds.Y, bounds.Width, bounds.Height);
		float buttonSize = 0f;
		buttonSize = ((!(bounds.Width > bounds.Height)) ? bounds.Width : bounds.Height);
		if (bounds.Width > bounds.Height)
		{
			RectangleF rectangle = new RectangleF(bounds.X, bounds.Y, bounds.Width - buttonSize, bounds.Height);
			GraphicsPath borderPath = new GraphicsPath();
			borderPath.AddLine(rectangle.X, rectangle.Y, rectangle.Right, rectangle.Y);
			borderPath.AddLine(rectangle.X, rectangle.Y, rectangle.X, rectangle.Bottom);
			borderPath.AddLine(rectangle.X, rectangle.Bottom, rectangle.Right, rectangle.Bottom);
			canvas.DrawPathSimple(new Pen(Color.Black), borderPath);
			if (shape.Name != null && shape.Name != "")
			{
				RectangleF rect = new RectangleF(shape.Left, shape.Top, shape.Width, shape.Height);
				rect.X += 5f;
				// The Name is drawn in the whole shape rectangle moved 5 units right, with its
				// width unchanged, using fixed alignment values rather than the shape's FillMode
				// and LineMode.
				GraphicsHelper.DrawTextBody(canvas, shape, rect, shape.Name, shape.Align, shape.Font, shape.Color, TextAlignment2.Value7, TextAlignment2.Value1);
			}
		}
		RectangleF button = new RectangleF(bounds.Right - buttonSize, bounds.Y, buttonSize, bounds.Height);
		canvas.FillRectFloatsSpan(new SolidBrush(DefaultColors.LightGray), button.X, button.Y, button.Width, button.Height);
		canvas.DrawLineFloats(new Pen(Color.White), button.X + 1f, button.Y + 1f, button.X + 1f, button.Bottom - 2f, -1, -1);
		canvas.DrawLineFloats(new Pen(DefaultColors.ThemeBorder), button.X + 1f, button.Bottom - 1f, button.Right - 1f, button.Bottom - 1f, -1, -1);
		canvas.DrawLineFloats(new Pen(DefaultColors.ThemeBorder), button.Right - 1f, button.Y + 1f, button.Right - 1f, button.Bottom - 2f, -1, -1);
		GraphicsPath buttonPath = new GraphicsPath();
		buttonPath.AddLine(button.Right, button.Y, button.Right, button.Bottom);
		buttonPath.AddLine(button.Right, button.Bottom, button.X, button.Bottom);
		canvas.DrawPathSimple(new Pen(Color.Black), buttonPath);
		// The triangle scales with the button. Its top-left vertex is at 7/25 of the button width
		// and 10/25 of its height, measured from bounds.Y, and arrowSize is 6/25 of buttonSize.
		// For a 25-unit button the triangle is 12 units across and 6 deep.
		PointF points = new PointF(button.X + 7f * button.Width / 25f, bounds.Y + 10f * button.Height / 25f);
		float arrowSize = 6f * buttonSize / 25f;
		GraphicsPath arrowPath = new GraphicsPath();
		arrowPath.AddLine(points, new PointF(points.X + 2f * arrowSize, points.Y));
		arrowPath.AddLine(new PointF(points.X + 2f * arrowSize, points.Y), new PointF(points.X + arrowSize, points.Y + arrowSize));
		arrowPath.AddLine(new PointF(points.X + arrowSize, points.Y + arrowSize), points);
		canvas.FillPath(new SolidBrush(Color.Black), arrowPath);
	}

	/// <summary>
	/// Rotates point about center by angle degrees with the standard 2D rotation formulas. With y
	/// pointing down, as on screen, a positive angle turns clockwise: rotating (10,0) by 90 about
	/// the origin gives about (0,10).
	/// </summary>
	internal static PointF RotatePoint(float angle, PointF point, PointF center)
	{
		angle = angle * 3.1415927f / 180f;
		float x = (point.X - center.X) * (float)Math.Cos(angle) - (point.Y - center.Y) * (float)Math.Sin(angle) + center.X;
		float y = (point.X - center.X) * (float)Math.Sin(angle) + (point.Y - center.Y) * (float)Math.Cos(angle) + center.Y;
		return new PointF(x, y);
	}

	/// <summary>
	/// Returns the point with the smallest Y; on a tie the earlier point is kept. An empty array
	/// returns default(PointF), which is (0,0).
	/// </summary>
	internal static PointF GetTopmostPoint(PointF[] points)
	{
		PointF result = default(PointF);
		for (int i = 0; i < points.Length; i++)
		{
			if (i == 0)
			{
				result = points[i];
			}
			else if (points[i].Y < result.Y)
			{
				result = points[i];
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the smallest X and the smallest Y separately, so the result may not be one of the
	/// input points: for (5,1) and (2,7) it is (2,1). An empty array returns (0,0).
	/// </summary>
	internal static PointF GetMinPoint(PointF[] points)
	{
		float minX = 0f;
		float minY = 0f;
		for (int i = 0; i < points.Length; i++)
		{
			if (i == 0)
			{
				minX = points[i].X;
				minY = points[i].Y;
				continue;
			}
			if (points[i].X < minX)
			{
				minX = points[i].X;
			}
			if (points[i].Y < minY)
			{
				minY = points[i].Y;
			}
		}
		return new PointF(minX, minY);
	}

	/// <summary>
	/// Returns the largest X and the largest Y separately, so for (5,1) and (2,7) the result is
	/// (5,7). An empty array returns (0,0).
	/// </summary>
	internal static PointF GetMaxPoint(PointF[] points)
	{
		float maxX = 0f;
		float maxY = 0f;
		for (int i = 0; i < points.Length; i++)
		{
			if (i == 0)
			{
				maxX = points[i].X;
				maxY = points[i].Y;
				continue;
			}
			if (points[i].X > maxX)
			{
				maxX = points[i].X;
			}
			if (points[i].Y > maxY)
			{
				maxY = points[i].Y;
			}
		}
		return new PointF(maxX, maxY);
	}

	/// <summary>
	/// Draws a framed text box in black, inside the frame shrunk by 3 horizontally and 1
	/// vertically. If a line start has been stored on the shape, for example by the diagonal
	/// branches of DrawArrowLine or DrawPlainLine, it also draws a connector with an arrow anchor
	/// at that start. The far end is the frame's top-left when the start lies left of the frame.
	/// Otherwise it is the bottom-right if the start is below the frame's bottom, else the
	/// top-right.
	/// </summary>
	internal static void DrawCalloutLine(IGraphicsCanvas canvas, DrawingShape shape)
	{
		FillAndOutlineFrame(canvas, shape);
		RectangleF rectangle = shape.Frame;
		rectangle.Inflate(-3f, -1f);
		GraphicsHelper.DrawTextBody(canvas, shape, rectangle, shape.Caption, BufferSize2.Value2, shape.Font, Color.Black, TextAlignment2.Value7, TextAlignment2.Value9);
		// PointF.Empty is (0,0) and means no stored start, so a real start exactly at the origin
		// is also skipped.
		if (shape.lineStart != PointF.Empty)
		{
			RectangleF frame = shape.Frame;
			PointF topLeft = new PointF(frame.X, frame.Y);
			PointF topRight = new PointF(frame.Right, frame.Y);
			PointF bottomRight = new PointF(frame.Right, frame.Bottom);
			Pen pen = GraphicsHelper.CreateLinePen(shape.Outline);
			pen.StartCap = LineCap.ArrowAnchor;
			PointF endPoint;
			if (topLeft.X <= shape.lineStart.X)
			{
				endPoint = (bottomRight.Y < shape.lineStart.Y) ? bottomRight : topRight;
			}
			else
			{
				endPoint = topLeft;
			}
			canvas.DrawLineF(pen, shape.lineStart, endPoint, -1, -1);
		}
	}

	/// <summary>
	/// Draws a picture shape: an optional background fill, then the image cropped by PictureCrop
	/// fractions and scaled into the shape's box, then an outline. A render target uses the render
	/// transform and clips to the crop, drawing non-empty ImageData as a VectorImage. Other
	/// canvases rotate vertical shapes by hand and mirror the bitmap for IsRotated/IsFlipped. If no
	/// image loads, the method returns before the outline; otherwise the image is disposed after
	/// drawing.
	/// </summary>
	internal static void DrawPictureObject(IGraphicsCanvas canvas, DrawingShape shape)
	{
		RectangleF destRect = new RectangleF(shape.Left, shape.Top, shape.Width, shape.Height);
		if (!shape.TextBody.IsEmpty)
		{
			Brush viewBrush = GraphicsHelper.CreateSolidFillBrush(shape.TextBody, destRect);
			canvas.FillRectangleFSpan(viewBrush, destRect, -1f);
		}
		HeaderFooterShape picture = (HeaderFooterShape)shape.textBox;
		Image image = LoadImage(picture);
		if (image == null)
		{
			return;
		}
		if (image != null)
		{
			// Crop values are fractions of the image size removed from each side. For a 200-wide
			// image with cropLeft 0.1 and cropRight 0.2, the source starts at x 20 and is 140
			// wide.
			double cropLeft = shape.textBox.PictureCrop.Left;
			double cropRight = shape.textBox.PictureCrop.Right;
			double cropTop = shape.textBox.PictureCrop.Top;
			double cropBottom = shape.textBox.PictureCrop.Bottom;
			float srcX = (float)((double)(float)image.Size.Width * cropLeft);
			float srcY = (float)((double)(float)image.Size.Height * cropTop);
			float srcWidth = (float)((double)image.Size.Width * (1.0 - cropLeft - cropRight));
			float srcHeight = (float)((double)image.Size.Height * (1.0 - cropTop - cropBottom));
			// The source rectangle is widened by half a pixel on every side around the cropped
			// region. On a render target with any crop it is replaced by the exact region.
			RectangleF sourceRect = new RectangleF(srcX - 0.5f, srcY - 0.5f, srcWidth + 1f, srcHeight + 1f);
			// scaleX and scaleY convert source pixels to shape units: a 140-pixel crop shown 70
			// wide gives 0.5.
			float scaleX = shape.Width / srcWidth;
			float scaleY = shape.Height / srcHeight;
			if (canvas is GraphicsRenderTarget)
			{
				// On a render target the destination is moved left and up by the crop offset
				// scaled to shape units, and a crop sets a clip region from the exact source
				// rectangle before the render transform is applied.
				destRect = new RectangleF(shape.Left - srcX * scaleX, shape.Top - srcY * scaleY, shape.Width, shape.Height);
				if (cropLeft != 0.0 || cropRight != 0.0 || cropTop != 0.0 || cropBottom != 0.0)
				{
					sourceRect = new RectangleF(srcX, srcY, srcWidth, srcHeight);
					canvas.SetClipRegion(new Region(sourceRect));
				}
				canvas.SetTransform(ShapeBase.CreateRenderTransform(shape, canvas));
				// Non-empty ImageData is read again as a VectorImage at the image's pixel size and
				// drawn as a metafile; linked images, which have no data, are drawn from the
				// already loaded image.
				if (picture.ImageData != null && picture.ImageData.Length != 0)
				{
					MemoryStream stream = new MemoryStream(picture.ImageData);
					VectorImage vector = VectorImage.FromStream(new PointF(0f, 0f), new SizeF(image.Size.Width, image.Size.Height), stream);
					(canvas as GraphicsRenderTarget).DrawMetafile(vector, destRect, sourceRect, GraphicsUnit.Pixel);
				}
				else
				{
					canvas.DrawImageCroppedF(image, destRect, sourceRect, GraphicsUnit.Pixel);
				}
			}
			else
			{
				// A vertical shape with a rotation turns about its own centre: translate to the
				// shape origin, then to its centre, rotate, then step back by half the size and by
				// the origin.
				if (shape.Rotation != 0 && shape.isVertical)
				{
					int halfWidth = (int)(shape.Width / 2f);
					int halfHeight = (int)(shape.Height / 2f);
					canvas.TranslateClipF(shape.Left, shape.Top);
					canvas.TranslateClipF(halfWidth, halfHeight);
					canvas.RotateTransform(shape.Rotation);
					canvas.TranslateClipF((0f - shape.Width) / 2f, (0f - shape.Height) / 2f);
					canvas.TranslateClipF(0f - shape.Left, 0f - shape.Top);
				}
				// Without a crop the whole image is stretched into the shape box. For vertical
				// shapes, RotateFlip first mirrors the loaded image in place: horizontally for
				// IsRotated and vertically for IsFlipped.
				if (cropLeft == 0.0 && cropRight == 0.0 && cropTop == 0.0 && cropBottom == 0.0)
				{
					if (shape.isVertical && (shape.IsRotated || shape.IsFlipped))
					{
						if (shape.IsRotated)
						{
							image.RotateFlip(RotateFlipType.RotateNoneFlipX);
						}
						if (shape.IsFlipped)
						{
							image.RotateFlip(RotateFlipType.RotateNoneFlipY);
						}
					}
					canvas.DrawImageBoxF(image, shape.Left, shape.Top, shape.Width, shape.Height);
				}
				else if (shape.isVertical && (shape.IsRotated || shape.IsFlipped))
				{
					// With both a crop and mirroring, the cropped region is first copied into a
					// new bitmap of the source size. This makes the mirror act only on the visible
					// part; that bitmap is then drawn whole into destRect.
					Bitmap bitmap = UtilityMethods.CreateBitmap((int)sourceRect.Width, (int)sourceRect.Height);
					Graphics.FromImage(bitmap).DrawImage(image, new RectangleF(0f, 0f, sourceRect.Width, sourceRect.Height), sourceRect, GraphicsUnit.Pixel);
					if (shape.IsRotated)
					{
						bitmap.RotateFlip(RotateFlipType.RotateNoneFlipX);
					}
					if (shape.IsFlipped)
					{
						bitmap.RotateFlip(RotateFlipType.RotateNoneFlipY);
					}
					canvas.DrawImageCroppedF(bitmap, destRect, new RectangleF(0f, 0f, sourceRect.Width, sourceRect.Height), GraphicsUnit.Pixel);
				}
				else
				{
					canvas.DrawImageCroppedF(image, destRect, sourceRect, GraphicsUnit.Pixel);
				}
			}
		}
		image?.Dispose();
		if (shape.Outline.IsNone)
		{
			return;
		}
		// The arrow styles are saved, set to Option0 while the outline pen is built, and restored
		// afterwards. The pen is therefore built without them, and the shape keeps its original
		// styles.
		FilterKind beginArrow = shape.Outline.BeginArrowStyle;
		FilterKind endArrow = shape.Outline.EndArrowStyle;
		shape.Outline.BeginArrowStyle = FilterKind.Option0;
		shape.Outline.EndArrowStyle = FilterKind.Option0;
		Pen outlinePen = GraphicsHelper.CreateLinePen(shape.Outline);
		if (canvas is GraphicsRenderTarget)
		{
			// On a render target the outline is drawn in the transformed local space, starting at
			// half the weight, and SetClipRegion is called with null first. Elsewhere the shape
			// box is grown outward by half the weight.
			destRect = new RectangleF(shape.Outline.Weight / 2f, shape.Outline.Weight / 2f, destRect.Width - shape.Outline.Weight / 2f, destRect.Height - shape.Outline.Weight / 2f);
			canvas.SetClipRegion(null);
		}
		else
		{
			destRect.Inflate(shape.Outline.Weight / 2f, shape.Outline.Weight / 2f);
		}
		canvas.DrawRectOutlineFloats(outlinePen, destRect.X, destRect.Y, destRect.Width, destRect.Height);
		shape.Outline.BeginArrowStyle = beginArrow;
		shape.Outline.EndArrowStyle = endArrow;
	}

	/// <summary>
	/// Draws the picture bytes of an embedded OLE object stretched into the shape box, then an
	/// outline. The cast to EmbeddedOleObject throws InvalidCastException for any other textBox
	/// type. On an ImageStreamRenderer, the stream the image was decoded from is also passed to
	/// VectorImage and drawn as a metafile; other canvases draw the decoded image. With no bytes
	/// only the outline is drawn.
	/// </summary>
	internal static void DrawEmbeddedPicture(IGraphicsCanvas canvas, DrawingShape shape)
	{
		RectangleF bounds = new RectangleF(shape.Left, shape.Top, shape.Width, shape.Height);
		byte[] data = ((EmbeddedOleObject)shape.textBox).GetPictureBytes();
		if (data != null)
		{
			Stream stream = new MemoryStream(data);
			if (stream != null && stream.Length > 0)
			{
				Image image = UtilityMethods.LoadImageFromStream(stream);
				if (canvas is ImageStreamRenderer)
				{
					VectorImage vector = VectorImage.FromStream(new PointF(0f, 0f), new SizeF(image.Width, image.Height), stream);
					(canvas as ImageStreamRenderer).DrawMetafile(vector, bounds, new RectangleF(0f, 0f, image.Width, image.Height), GraphicsUnit.Pixel);
				}
				else
				{
					canvas.DrawImageBoxF(image, shape.Left, shape.Top, shape.Width, shape.Height);
				}
				image?.Dispose();
			}
			stream?.Close();
		}
		if (!shape.Outline.IsNone)
		{
			FilterKind beginArrow = shape.Outline.BeginArrowStyle;
			FilterKind endArrow = shape.Outline.EndArrowStyle;
			shape.Outline.BeginArrowStyle = FilterKind.Option0;
			shape.Outline.EndArrowStyle = FilterKind.Option0;
			Pen pen = GraphicsHelper.CreateLinePen(shape.Outline);
			// The outline grows outward by half the weight: a weight-4 outline around a 50x30 box
			// is drawn as 54x34, starting 2 units up and left.
			bounds.Inflate(shape.Outline.Weight / 2f, shape.Outline.Weight / 2f);
			canvas.DrawRectOutlineFloats(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
			shape.Outline.BeginArrowStyle = beginArrow;
			shape.Outline.EndArrowStyle = endArrow;
		}
	}

	/// <summary>
	/// Resolves a picture's image. Embedded ImageData wins. Otherwise, for a linked image, a path
	/// containing "http:" is downloaded with WebClient, and other paths are loaded from disk only
	/// if the file exists. It returns null for null input, zero-length data, missing files, failed
	/// downloads, or pictures that are neither embedded nor linked. DrawPictureObject disposes the
	/// image it receives.
	/// </summary>
	internal static Image LoadImage(HeaderFooterShape picture)
	{
		if (picture == null)
		{
			return null;
		}
		if (picture.ImageData != null)
		{
			// The stream wraps ImageData; zero-length data returns null before any decoding is
			// tried.
			Stream stream = new MemoryStream(picture.ImageData);
			if (stream.Length == 0)
			{
				return null;
			}
			return UtilityMethods.LoadImageFromStream(stream);
		}
		if (picture.IsLinkedImage)
		{
			string path = picture.ImagePath;
			// This is a substring test anywhere in the path; any path without it, whatever its
			// scheme, falls through to the file-system check.
			if (path.IndexOf("http:") >= 0)
			{
				try
				{
					// Any exception while opening or decoding the remote stream is caught and
					// reported as null, so callers see a failed download the same way as a missing
					// image.
					Stream remoteStream = new WebClient().OpenRead(path);
					if (remoteStream != null)
					{
						return UtilityMethods.LoadImageFromStream(remoteStream);
					}
					return null;
				}
				catch
				{
					return null;
				}
			}
			if (File.Exists(path))
			{
				return UtilityMethods.LoadImageFromFile(path);
			}
			return null;
		}
		return null;
	}

	/// <summary>
	/// Reports whether the picture decodes to a Bitmap that has a pixel with alpha below 255.
	/// Scanning starts at index 1 in both directions, so column 0 and row 0 are not examined.
	/// Pictures that fail to load or decode to a non-Bitmap image return false.
	/// </summary>
	internal static bool HasTransparentPixels(HeaderFooterShape picture)
	{
		if (LoadImage(picture) is Bitmap)
		{
			Bitmap bitmap = (Bitmap)LoadImage(picture);
			for (int i = 1; i < bitmap.Width; i++)
			{
				for (int j = 1; j < bitmap.Height; j++)
				{
					Color pixel = bitmap.GetPixel(i, j);
					if (pixel.A >= 0 && pixel.A < byte.MaxValue)
					{
						return true;
					}
				}
			}
			return false;
		}
		return false;
	}

	/// <summary>
	/// Finds the rectangle inscribed in the ellipse spanned by bounds, which DrawRotatedShape uses
	/// for text. It builds the inscribed square of a circle for each half-extent, both anchored at
	/// bounds.Location. For wide bounds it takes the long square's horizontal span and the short
	/// square's vertical span; tall bounds use the reverse. Example: 100x40 at (0,0) has radii 20
	/// and 50 and yields about (14.6, 5.9, 70.7, 28.3), centred at (50, 20).
	/// </summary>
	private static RectangleF GetInscribedTextBounds(RectangleF bounds)
	{
		float shortRadius = 0f;
		float longRadius = 0f;
		bool isWide = true;
		if (bounds.Width > bounds.Height)
		{
			isWide = true;
			shortRadius = bounds.Height / 2f;
			longRadius = bounds.Width / 2f;
		}
		else
		{
			isWide = false;
			shortRadius = bounds.Width / 2f;
			longRadius = bounds.Height / 2f;
		}
		RectangleF shortSquare = GetInscribedSquare(shortRadius, bounds.Location);
		RectangleF longSquare = GetInscribedSquare(longRadius, bounds.Location);
		PointF location = default(PointF);
		SizeF size = default(SizeF);
		if (isWide)
		{
			location.X = longSquare.Left;
			location.Y = shortSquare.Top;
			size.Width = longSquare.Width;
			size.Height = shortSquare.Height;
		}
		else
		{
			location.X = shortSquare.Left;
			location.Y = longSquare.Top;
			size.Width = shortSquare.Width;
			size.Height = longSquare.Height;
		}
		return new RectangleF(location, size);
	}

	/// <summary>
	/// Returns the square inscribed in a circle of the given radius whose bounding box starts at
	/// origin. The corners lie at 45 degrees, so the side is 2r·cos 45, about 1.414r. For radius 20
	/// at (0,0) the square is at about (5.86, 5.86) with side 28.28.
	/// </summary>
	private static RectangleF GetInscribedSquare(float radius, PointF origin)
	{
		float centerX = origin.X + radius;
		float centerY = origin.Y + radius;
		double angle = Math.PI / 4.0;
		float x = (float)((double)centerX - (double)radius * Math.Cos(angle));
		float y = (float)((double)centerY - (double)radius * Math.Sin(angle));
		float width = (float)(2.0 * (double)radius * Math.Cos(angle));
		return new RectangleF(x, y, width, width);
	}

	/// <summary>
	/// Shared background step for the text-box routines. A non-empty TextBody fills the frame with
	/// a brush built for a rectangular path. Then a rectangle outline is drawn with the arrow
	/// styles set to Option0 and restored afterwards. Outlines of weight 1 or less start at
	/// LayoutBounds' X/Y, heavier ones at Left/Top, and both use Width and Height.
	/// </summary>
	private static void FillAndOutlineFrame(IGraphicsCanvas canvas, DrawingShape shape)
	{
		if (!shape.TextBody.IsEmpty)
		{
			GraphicsPath graphicsPath = new GraphicsPath();
			graphicsPath.AddRectangle(shape.Frame);
			Brush viewBrush = GraphicsHelper.CreatePathFillBrush(shape.TextBody, graphicsPath);
			canvas.FillRectangleFSpan(viewBrush, shape.Frame, -1f);
		}
		if (!shape.Outline.IsNone)
		{
			FilterKind beginArrow = shape.Outline.BeginArrowStyle;
			FilterKind endArrow = shape.Outline.EndArrowStyle;
			shape.Outline.BeginArrowStyle = FilterKind.Option0;
			shape.Outline.EndArrowStyle = FilterKind.Option0;
			Pen pen = GraphicsHelper.CreateLinePen(shape.Outline);
			if (shape.Outline.Weight <= 1f)
			{
				canvas.DrawRectOutlineFloats(pen, shape.LayoutBounds.X, shape.LayoutBounds.Y, shape.Width, shape.Height);
			}
			else
			{
				canvas.DrawRectOutlineFloats(pen, shape.Left, shape.Top, shape.Width, shape.Height);
			}
			shape.Outline.BeginArrowStyle = beginArrow;
			shape.Outline.EndArrowStyle = endArrow;
		}
	}

	/// <summary>
	/// Draws a raised button face: a light gray fill, a white line inside the left edge,
	/// border-coloured lines inside the bottom and right edges, and a black path down the right
	/// edge and along the bottom. Part of the black path lies one unit below bounds.Bottom, so the
	/// face reaches one unit past its rectangle.
	/// </summary>
	private static void DrawScrollButton(IGraphicsCanvas canvas, RectangleF bounds)
	{
		canvas.FillRectFloatsSpan(new SolidBrush(DefaultColors.LightGray), bounds.X, bounds.Y, bounds.Width, bounds.Height);
		canvas.DrawLineFloats(new Pen(Color.White), bounds.X + 1f, bounds.Y + 1f, bounds.X + 1f, bounds.Bottom - 1f, -1, -1);
		canvas.DrawLineFloats(new Pen(DefaultColors.ThemeBorder), bounds.X + 1f, bounds.Bottom, bounds.Right - 2f, bounds.Bottom, -1, -1);
		canvas.DrawLineFloats(new Pen(DefaultColors.ThemeBorder), bounds.Right - 1f, bounds.Y + 1f, bounds.Right - 1f, bounds.Bottom - 1f, -1, -1);
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddLine(bounds.Right, bounds.Y, bounds.Right, bounds.Bottom);
		graphicsPath.AddLine(bounds.Right - 1f, bounds.Bottom, bounds.Right, bounds.Bottom);
		graphicsPath.AddLine(bounds.Right - 1f, bounds.Bottom, bounds.Right - 1f, bounds.Bottom + 1f);
		graphicsPath.AddLine(bounds.X, bounds.Bottom + 1f, bounds.Right - 1f, bounds.Bottom + 1f);
		canvas.DrawPathSimple(new Pen(Color.Black), graphicsPath);
	}

	/// <summary>
	/// Each DrawShapeKindNN entry builds a renderer for one preset shape from the canvas,
	/// shape.Left, shape.Top and the shape, and calls its draw method at once. The renderer is not
	/// kept, so any lasting effect is on the shape or the canvas. The entry method names differ
	/// between renderers: Draw, Paint, Render, DrawShape and others.
	/// </summary>
	internal static void DrawShapeKind01(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new RectangleRenderer(canvas, shape.Left, shape.Top, shape).Draw();
	}

	internal static void DrawShapeKind02(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new FilledShapeRenderer(canvas, shape.Left, shape.Top, shape).Paint();
	}

	internal static void DrawShapeKind03(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new SmileyFaceRenderer(canvas, shape.Left, shape.Top, shape).Draw();
	}

	internal static void DrawShapeKind04(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ShapeKind04Renderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind05(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ChamferedCornerShape(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind06(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new TriangleShapeRenderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind07(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new TriangleRenderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind08(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ShapeKind08Renderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind09(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ArrowShapeRenderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind10(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new DiamondPathBuilder(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind11(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new PentagonRenderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind12(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ShapeKind12Renderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind13(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ShapeKind13Renderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind14(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new CutCornerShape(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind15(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ShapeKind15Renderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind16(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ShapeKind16Renderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind17(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ShapeKind17Renderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind18(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ShapeKind18Renderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind19(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new RoundedCornerShape(canvas, shape.Left, shape.Top, shape).Render();
	}

	/// <summary>
	/// The renderer is always constructed but is used only for outlines of weight 1 or less.
	/// Heavier outlines are drawn as a straight line by DrawArrowLine, which may update
	/// lineDirection, lineStart and lineEnd on the shape.
	/// </summary>
	internal static void DrawShapeKind20(IGraphicsCanvas canvas, DrawingShape shape)
	{
		ShapeKind20Renderer renderer = new ShapeKind20Renderer(canvas, shape.Left, shape.Top, shape);
		if (shape.Outline.Weight <= 1f)
		{
			renderer.Render();
		}
		else
		{
			DrawArrowLine(canvas, shape);
		}
	}

	internal static void DrawShapeKind21(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new MirroredLabelPainter(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind22(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ShapeKind22Renderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind23(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new RightArrowShape(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind24(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new LineArrowShape(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind25(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new UpArrowShape(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind26(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ShapeKind26Renderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind27(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new BlockArrowShape(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind28(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ArrowCalloutShape(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind29(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new BevelBorderPainter(canvas, shape.Left, shape.Top, shape).DrawShape();
	}

	internal static void DrawShapeKind30(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ArrowBorder(canvas, shape.Left, shape.Top, shape).Paint();
	}

	internal static void DrawShapeKind31(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new DiamondCrossShape(canvas, shape.Left, shape.Top, shape).DrawBody();
	}

	internal static void DrawShapeKind32(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new CrossShape3(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind33(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new CornerTrianglePathBuilder(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind34(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ShapeKind34Renderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind35(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new RoundedRectRenderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind36(IGraphicsCanvas canvas, DrawingShape shape)
	{
		// This renderer's entry point is RenderContent rather than Render, so code that switches
		// entries between renderers has to match each renderer's own method.
		new ShapeKind36Renderer(canvas, shape.Left, shape.Top, shape).RenderContent();
	}

	internal static void DrawShapeKind37(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new TwoPathShapePainter(canvas, shape.Left, shape.Top, shape).DrawShape();
	}

	internal static void DrawShapeKind38(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ShapeRenderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind39(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new PieSliceDrawer(canvas, shape.Left, shape.Top, shape).DrawPieSlice();
	}

	internal static void DrawShapeKind40(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ShapeKind40Renderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind41(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ShapeKind41Renderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind42(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new SingleAdjustFillPainter(canvas, shape.Left, shape.Top, shape).DrawShape();
	}

	internal static void DrawShapeKind43(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new PlainShapePainter(canvas, shape.Left, shape.Top, shape).DrawShape();
	}

	internal static void DrawShapeKind44(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new TwoAdjustShapePainter(canvas, shape.Left, shape.Top, shape).DrawShape();
	}

	internal static void DrawShapeKind45(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ThreeAdjustShapePainter(canvas, shape.Left, shape.Top, shape).DrawShape();
	}

	internal static void DrawShapeKind46(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ShapeKind46Renderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind47(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new RoundedFramePathBuilder(canvas, shape.Left, shape.Top, shape).DrawShape();
	}

	internal static void DrawShapeKind48(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new CrossShape(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind49(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new SingleBarShape(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind50(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new RotatedCrossShape(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind51(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new DoubleBarShape(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind52(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ShapeKind52Renderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind53(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ShapeKind53Renderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind54(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new BracketRenderer(canvas, shape.Left, shape.Top, shape).Draw();
	}

	internal static void DrawShapeKind55(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ShapeKind55Renderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind56(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new OctagonPathBuilder(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind57(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new DodecagonPathBuilder(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind58(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ShapeKind58Renderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind59(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ArcShape(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind60(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new PresetShapePainter(canvas, shape.Left, shape.Top, shape).Paint();
	}

	internal static void DrawShapeKind61(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ShapeKind61Renderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind62(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ShapeKind62Renderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind63(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new BevelFrame(canvas, shape.Left, shape.Top, shape).Paint();
	}

	internal static void DrawShapeKind64(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new RingPathBuilder(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind65(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new FlippedArc(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind66(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ShapeKind66Renderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind67(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ShapeKind67Renderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind68(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ShapeKind68Renderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind69(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ShapeKind69Renderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind70(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new BraceShape(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind71(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ShapeKind71Renderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind72(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ShapeKind72Renderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind73(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ShapeKind73Renderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind74(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new PentagonShape(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind75(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ShapeKind75Renderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind76(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new EllipseCrossShape(canvas, shape.Left, shape.Top, shape).DrawBody();
	}

	internal static void DrawShapeKind77(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new RectangleShape(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind78(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ShapeKind78Renderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind79(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ShapeKind79Renderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind80(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new BracketShape2(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind81(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new BracketShape(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind82(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ShapeKind82Renderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind83(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ShapeKind83Renderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind84(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new BracketPairShape(canvas, shape.Left, shape.Top, shape).DrawBracketPair();
	}

	internal static void DrawShapeKind85(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new SegmentedBracketShape(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind86(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new BurstShape(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind87(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new BadgeShape(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind88(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new FourWayArrowShape(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind89(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new BlobShape(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind90(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new PresetGeometryRenderer(canvas, shape.Left, shape.Top, shape).Draw();
	}

	internal static void DrawShapeKind91(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new CircularArrowShape(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind92(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ShapeKind92Renderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind93(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new CornerRoundedShape(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind94(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new BlockArrowShape2(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind95(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ShapeKind95Renderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind96(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ShapeKind96Renderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind97(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new FlatArrowShape(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind98(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new PentagonShape2(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind99(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ShapeKind99Renderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind100(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ChevronArrowShape(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind101(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ShapeKind101Renderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind102(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ShapeKind102Renderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind103(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new CustomGeometryPainter(canvas, shape.Left, shape.Top, shape).DrawShape();
	}

	internal static void DrawShapeKind104(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new CrossBorder4(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind105(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new PentagonBorder(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind106(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new HexagonBorder(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind107(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new HeptagonBorder(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind108(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new OctagonBorder(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind109(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new PentagramShape(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind110(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new DodecagramShape(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind111(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new HexadecagramShape(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind112(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new SunburstBorder24(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind113(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new SunburstBorder32(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind114(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new CalloutShape(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind115(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ShapeKind115Renderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind116(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ShapeKind116Renderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind117(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new TrapezoidShape(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind118(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ShapeKind118Renderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind119(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new FlippedArrowShape(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind120(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new HorizontalArrowShape(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind121(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new NotchedArrowShape(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind122(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new CrossArrowShape(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind123(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new CrossShape2(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind124(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new DoubleBarShape2(canvas, shape.Left, shape.Top, shape).Draw();
	}

	internal static void DrawShapeKind125(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ArrowLineRenderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind126(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ShapeKind126Renderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind127(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new DoubleLineRenderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind128(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ShapeKind128Renderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind129(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ShapeKind129Renderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind130(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new WaveShapeRenderer(canvas, shape.Left, shape.Top, shape).DrawWavePath();
	}

	internal static void DrawShapeKind131(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new SlantedLineShape(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind132(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new TwoLineGlyphRenderer(canvas, shape.Left, shape.Top, shape).DrawBody();
	}

	internal static void DrawShapeKind133(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new TripleLineShape(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind134(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ThreeLineGlyphRenderer(canvas, shape.Left, shape.Top, shape).DrawBody();
	}

	internal static void DrawShapeKind135(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new QuadLineShape(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind136(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new FourLineGlyphRenderer(canvas, shape.Left, shape.Top, shape).DrawBody();
	}

	internal static void DrawShapeKind137(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ShapeKind137Renderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind138(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ArcCornerShape(canvas, shape.Left, shape.Top, shape).DrawShape();
	}

	internal static void DrawShapeKind139(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new FramedRectangleShape(canvas, shape.Left, shape.Top, shape).DrawFilledOutline();
	}

	internal static void DrawShapeKind140(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new RoundedTabBorder(canvas, shape.Left, shape.Top, shape).DrawFrame();
	}

	internal static void DrawShapeKind141(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new RoundedTabShape(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind142(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new BezierRibbonShape(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind143(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new WavePathShape(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind144(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new SingleAdjustStrokePainter(canvas, shape.Left, shape.Top, shape).DrawShape();
	}

	internal static void DrawShapeKind145(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ShapeKind145Renderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind146(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ShapeKind146Renderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind147(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ShapeKind147Renderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	/// <summary>
	/// Uses the same CustomGeometryPainter as DrawShapeKind103, so a change to that painter affects
	/// both kinds.
	/// </summary>
	internal static void DrawShapeKind148(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new CustomGeometryPainter(canvas, shape.Left, shape.Top, shape).DrawShape();
	}

	internal static void DrawShapeKind149(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new AdjustedGeometryDrawer(canvas, shape.Left, shape.Top, shape).DrawAdjustedGeometry();
	}

	/// <summary>
	/// Kinds 149 and 150 use two different adjusted-geometry drawers, each with its own entry
	/// method; changing one does not change the other.
	/// </summary>
	internal static void DrawShapeKind150(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new AdjustedGeometryDrawerAlt(canvas, shape.Left, shape.Top, shape).DrawAdjustedGeometryAlt();
	}

	internal static void DrawShapeKind151(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ShapeKind151Renderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind152(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new ShapeKind152Renderer(canvas, shape.Left, shape.Top, shape).Render();
	}

	internal static void DrawShapeKind153(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new FlippedShape(canvas, shape.Left, shape.Top, shape).Render();
	}

	/// <summary>
	/// The last kind follows the same pattern as the others: the painter gets the shape's top-left
	/// corner and the shape, and DrawShape is called once.
	/// </summary>
	internal static void DrawShapeKind154(IGraphicsCanvas canvas, DrawingShape shape)
	{
		new MultiPointShapePainter(canvas, shape.Left, shape.Top, shape).DrawShape();
	}
}
