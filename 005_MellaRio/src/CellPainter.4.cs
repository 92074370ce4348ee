using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

/// <summary>
/// Declares only static methods and no fields, so everything the routines share lives on the
/// ShapeStyle and RenderContext passed to each call.
/// </summary>
internal struct CellPainter
{
	/// <summary>
	/// Paints the background and border, then places text in a rectangle derived from ausy(), not
	/// ause(), and applies the aurs() offset before drawing it.
	/// </summary>
	internal static void PaintCellFrame(RenderContext context, ShapeStyle style)
	{
		// Drawn first so the text from the last call lands on top of the fill and border.
		PaintBackground(context, style);
		RectangleF rectangleF = style.ausy();
		// When aydn() is true no border is drawn, so the text rectangle keeps its full size.
		if (!style.ausg().aydn())
		{
			// Shrinks each side by half of aydu(): with aydu() = 2, a 100 x 20 rectangle at (0,0)
			// becomes 98 x 18 at (1,1).
			rectangleF.Inflate(-(style.ausg().aydu() / 2f), -(style.ausg().aydu() / 2f));
		}
		// The returned indent is applied in one of two ways, chosen by the ausj() slot.
		float indent = BrushFactory2.hev(style.aush());
		// Left and Center move the whole rectangle right without narrowing it: indent 4 turns
		// X=10, W=100 into X=14, W=100, so the right edge also moves to 114.
		if (style.ausj() == ShapeKind2.Left || style.ausj() == ShapeKind2.Center)
		{
			rectangleF.X += indent;
		}
		else if (style.ausj() == ShapeKind2.None || style.ausj() == ShapeKind2.Right)
		{
			rectangleF.Width -= indent;
		}
		// The aurs() offsets are cast to float and added after the indent, so they move the
		// rectangle but never change its size.
		rectangleF.X += (float)style.aurs().aeme();
		rectangleF.Y += (float)style.aurs().aemg();
		// A rectangle lower than aush().Height is grown about its vertical centre. With Y=50, H=10
		// and aush().Height=16, single = 3, giving Y=47 and H=16.
		if (rectangleF.Height < style.aush().Height)
		{
			float single = (style.aush().Height - rectangleF.Height) / 2f;
			rectangleF = new RectangleF(rectangleF.X, rectangleF.Y - single, rectangleF.Width, (float)style.aush().Height);
		}
		// The arguments in order are the text aurw(), ausm(), aush(), the colour ausi() and the
		// two ShapeKind2 values ausj() and ausk(). PaintCellBorder fills the same slots with fixed
		// values.
		BrushFactory2.hev(context, style, rectangleF, style.aurw(), style.ausm(), style.aush(), style.ausi(), style.ausj(), style.ausk());
	}

	/// <summary>
	/// Draws a single straight segment across the shape's box with the border pen. It chooses one
	/// of four directions from auqz and shortens each end whose line-end style is Open.
	/// </summary>
	internal static void PaintArrowConnector(RenderContext context, ShapeStyle style)
	{
		// With aydn() true nothing is drawn, and aurh and auri are left untouched.
		if (style.ausg().aydn())
		{
			return;
		}
		Pen pen = BrushFactory2.hev(style.ausg());
		// The inset for an Open end is 0.6 of aydu(). The literal is the double form of the float
		// 0.6f. With aydu() = 3 an Open end is pulled in by 1.8.
		double d = (double)style.ausg().aydu();
		// The start inset follows aydv() and the end inset follows aydx(). In every branch below,
		// the point passed first to the context is the one shortened by startInset.
		double startInset = style.ausg().aydv() == BorderLineStyle.Open ? d * 0.6000000238418579 : 0.0;
		double endInset = style.ausg().aydx() == BorderLineStyle.Open ? d * 0.6000000238418579 : 0.0;
		PointF pointF;
		PointF pointF2;
		// A zero aurv() gives a vertical segment at ausy().X, running from ausy().Y to
		// ause().Bottom.
		if (style.aurv() == 0f)
		{
			pointF = new PointF(style.ausy().X, style.ausy().Y);
			pointF2 = new PointF(style.ausy().X, style.ause().Bottom);
			// auqz values 1 and 4 draw top to bottom. Any other value draws bottom to top, which
			// moves startInset to the lower end.
			if (style.auqz == 1 || style.auqz == 4)
			{
				pointF.Y += (float)startInset;
				pointF2.Y -= (float)endInset;
				context.__n5feceb66ffc86f38d952786c(pen, pointF, pointF2);
			}
			else
			{
				pointF2.Y -= (float)startInset;
				pointF.Y += (float)endInset;
				context.__n5feceb66ffc86f38d952786c(pen, pointF2, pointF);
			}
			// The vertical and horizontal cases return without writing aurh or auri. Only the
			// diagonal case updates them.
			return;
		}
		// A zero aurx() gives a horizontal segment from (aury(), ausa()) to (aury() + aurv(),
		// ausa()).
		if (style.aurx() == 0f)
		{
			pointF = new PointF(style.aury(), style.ausa());
			pointF2 = new PointF(style.aury() + style.aurv(), style.ausa());
			// auqz values 1 and 2 draw left to right, and all other values draw right to left.
			if (style.auqz == 1 || style.auqz == 2)
			{
				pointF.X += (float)startInset;
				pointF2.X -= (float)endInset;
				context.__n5feceb66ffc86f38d952786c(pen, pointF, pointF2);
			}
			else
			{
				pointF2.X -= (float)startInset;
				pointF.X += (float)endInset;
				context.__n5feceb66ffc86f38d952786c(pen, pointF2, pointF);
			}
			return;
		}
		// d3 is the diagonal length. d4/d5 and d6/d7 split the start and end insets into x and y
		// parts along the diagonal. For aurv()=30, aurx()=40 and startInset=1.8: d3=50, d4=1.08
		// and d5=1.44, a move of exactly 1.8 along the line.
		double d3 = Math.Sqrt(Math.Pow((double)style.aurv(), 2.0) + Math.Pow((double)style.aurx(), 2.0));
		double d4 = style.aurv() * startInset / d3;
		double d5 = style.aurx() * startInset / d3;
		double d6 = style.aurv() * endInset / d3;
		double d7 = style.aurx() * endInset / d3;
		// The four corners are built from ausy()'s origin plus aurv() and aurx(), not from
		// ausy()'s own width and height.
		RectangleF rectangleF = style.ausy();
		PointF topLeft = new PointF(rectangleF.X, rectangleF.Y);
		PointF bottomLeft = new PointF(rectangleF.X, rectangleF.Y + style.aurx());
		PointF bottomRight = new PointF(rectangleF.X + style.aurv(), rectangleF.Y + style.aurx());
		PointF topRight = new PointF(rectangleF.X + style.aurv(), rectangleF.Y);
		// auqz 1 runs from top-left to bottom-right, 2 from bottom-left to top-right, and 3 from
		// bottom-right to top-left. Every other value runs from top-right to bottom-left.
		if (style.auqz == 1)
		{
			topLeft.X += (float)d4;
			topLeft.Y += (float)d5;
			bottomRight.X -= (float)d6;
			bottomRight.Y -= (float)d7;
			context.__n5feceb66ffc86f38d952786c(pen, topLeft, bottomRight);
			// The shortened start and end points are stored on the style, where PaintArrowLine
			// reads aurh back.
			style.aurh = topLeft;
			style.auri = bottomRight;
		}
		else if (style.auqz == 2)
		{
			bottomLeft.X += (float)d4;
			bottomLeft.Y -= (float)d5;
			topRight.X -= (float)d6;
			topRight.Y += (float)d7;
			context.__n5feceb66ffc86f38d952786c(pen, bottomLeft, topRight);
			style.aurh = bottomLeft;
			style.auri = topRight;
		}
		else if (style.auqz == 3)
		{
			bottomRight.X -= (float)d4;
			bottomRight.Y -= (float)d5;
			topLeft.X += (float)d6;
			topLeft.Y += (float)d7;
			context.__n5feceb66ffc86f38d952786c(pen, bottomRight, topLeft);
			style.aurh = bottomRight;
			style.auri = topLeft;
		}
		else
		{
			topRight.X -= (float)d4;
			topRight.Y += (float)d5;
			bottomLeft.X += (float)d6;
			bottomLeft.Y -= (float)d7;
			context.__n5feceb66ffc86f38d952786c(pen, topRight, bottomLeft);
			style.aurh = topRight;
			style.auri = bottomLeft;
		}
	}

	/// <summary>
	/// Works like PaintCellFrame, except that it starts from ause() and trims 5 extra units from
	/// the width for None and Right alignment.
	/// </summary>
	internal static void PaintCellInset(RenderContext context, ShapeStyle style)
	{
		PaintBackground(context, style);
		RectangleF rectangleF = style.ause();
		if (!style.ausg().aydn())
		{
			rectangleF.Inflate(-(style.ausg().aydu() / 2f), -(style.ausg().aydu() / 2f));
		}
		float indent = BrushFactory2.hev(style.aush());
		if (style.ausj() == ShapeKind2.Left || style.ausj() == ShapeKind2.Center)
		{
			rectangleF.X += indent;
		}
		else if (style.ausj() == ShapeKind2.None || style.ausj() == ShapeKind2.Right)
		{
			// With indent 4, a width of 100 becomes 91 here, compared with 96 in PaintCellFrame.
			rectangleF.Width -= indent + 5f;
		}
		// The aurs() offset is applied after the inset and indent, the same as in PaintCellFrame.
		rectangleF.X += (float)style.aurs().aeme();
		rectangleF.Y += (float)style.aurs().aemg();
		if (rectangleF.Height < style.aush().Height)
		{
			float single = (style.aush().Height - rectangleF.Height) / 2f;
			rectangleF = new RectangleF(rectangleF.X, rectangleF.Y - single, rectangleF.Width, (float)style.aush().Height);
		}
		BrushFactory2.hev(context, style, rectangleF, style.aurw(), style.ausm(), style.aush(), style.ausi(), style.ausj(), style.ausk());
	}

	/// <summary>
	/// Fills and outlines ause() itself instead of calling PaintBackground. It then puts the text
	/// in the rectangle inscribed in the ellipse that fits inside the border.
	/// </summary>
	internal static void PaintCellContent(RenderContext context, ShapeStyle style)
	{
		RectangleF bounds = style.ause();
		// The brush comes from the ausf() overload of hev that takes a rectangle. PaintBackground
		// uses the overload that takes a path.
		if (!style.ausf().xyj())
		{
			Brush brush = BrushFactory2.hev(style.ausf(), style.ause());
			context.__n5feceb66ffc86f38d952786c(brush, bounds.X, bounds.Y, bounds.Width, bounds.Height);
		}
		if (!style.ausg().aydn())
		{
			// Both line-end styles are set to None through aydq and aydo before the pen is built.
			// They are not set back in this method, so the style keeps None for later calls.
			style.ausg().aydq(BorderLineStyle.None);
			style.ausg().aydo(BorderLineStyle.None);
			Pen pen = BrushFactory2.hev(style.ausg());
			context.__n5feceb66ffc86f38d952786c(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
		}
		RectangleF rectangleF = style.ause();
		if (!style.ausg().aydn())
		{
			rectangleF.Inflate(-(style.ausg().aydu() / 2f), -(style.ausg().aydu() / 2f));
		}
		// GetInscribedBounds shrinks each axis to about 70.7% of its size, centred. Indent and
		// height correction then work on that smaller rectangle, and no aurs() offset is added
		// here.
		rectangleF = GetInscribedBounds(rectangleF, style.aush().Height);
		float fontHeight = BrushFactory2.hev(style.aush());
		if (style.ausj() == ShapeKind2.Left || style.ausj() == ShapeKind2.Center)
		{
			rectangleF.X += fontHeight;
		}
		else if (style.ausj() == ShapeKind2.None || style.ausj() == ShapeKind2.Right)
		{
			rectangleF.Width -= fontHeight;
		}
		if (rectangleF.Height < style.aush().Height)
		{
			float single = (style.aush().Height - rectangleF.Height) / 2f;
			rectangleF = new RectangleF(rectangleF.X, rectangleF.Y - single, rectangleF.Width, (float)style.aush().Height);
		}
		BrushFactory2.hev(context, style, rectangleF, style.aurw(), style.ausm(), style.aush(), style.ausi(), style.ausj(), style.ausk());
	}

	/// <summary>
	/// Draws only text, with no fill or border, using ause() grown to at least aush().Height. The
	/// alignment and colour slots are fixed to Horizontal, black, Left and Center.
	/// </summary>
	internal static void PaintCellBorder(RenderContext context, ShapeStyle style)
	{
		RectangleF rectangleF = style.ause();
		if (rectangleF.Height < style.aush().Height)
		{
			float single = (style.aush().Height - rectangleF.Height) / 2f;
			rectangleF = new RectangleF(rectangleF.X, rectangleF.Y - single, rectangleF.Width, (float)style.aush().Height);
		}
		BrushFactory2.hev(context, style, rectangleF, style.aurw(), FrameShape2.Horizontal, style.aush(), Color.Black, ShapeKind2.Left, ShapeKind2.Center);
	}

	/// <summary>
	/// Draws an outline whose top edge has a gap holding the aurw() text. The text is centred
	/// vertically on the top edge, 8 units in from the left.
	/// </summary>
	internal static void PaintFoldedCorner(RenderContext context, ShapeStyle style)
	{
		// single is the fixed stub left of the text. ah is the top-right segment and starts at 8.
		float single = 8f;
		float ah = 8f;
		Pen pen = new Pen(Color.Black);
		// The size returned for aurw() and aush() controls how wide the gap is.
		SizeF sizeF = context.__n5feceb66ffc86f38d952786c(style.aurw(), style.aush());
		RectangleF rectangleF = new RectangleF(style.aury(), style.ausa(), style.aurv(), style.aurx());
		// If text plus both stubs is wider than aurv(), the text width is clamped. With aurv()=50
		// and text 40, the text becomes 34, so the gap runs from 8 to 42 and ah stays 8.
		if (sizeF.Width + single + ah > style.aurv())
		{
			sizeF.Width = style.aurv() - single - ah;
		}
		else
		{
			// Otherwise the right segment grows to meet the text. With aurv()=100 and text 40, ah
			// = 52 and the segment ends at X+48, which is exactly where the text ends.
			ah = style.aurv() - single - sizeF.Width;
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		// The path runs across the top-left stub, down the left side, along Bottom-1, up the right
		// side, and back along the top-right segment, leaving the text gap open.
		graphicsPath.AddLine(rectangleF.X, rectangleF.Y, rectangleF.X + single, rectangleF.Y);
		graphicsPath.AddLine(rectangleF.X, rectangleF.Y, rectangleF.X, rectangleF.Bottom - 1f);
		graphicsPath.AddLine(rectangleF.X, rectangleF.Bottom - 1f, rectangleF.Right, rectangleF.Bottom - 1f);
		graphicsPath.AddLine(rectangleF.Right, rectangleF.Bottom - 1f, rectangleF.Right, rectangleF.Y);
		graphicsPath.AddLine(rectangleF.Right, rectangleF.Y, rectangleF.Right - ah, rectangleF.Y);
		context.__n5feceb66ffc86f38d952786c(pen, graphicsPath);
		// The text rectangle's top is half the text height above Y, so the caption straddles the
		// top line.
		RectangleF rectangleF3 = new RectangleF(rectangleF.X + single, rectangleF.Y - sizeF.Height / 2f, sizeF.Width, sizeF.Height);
		context.__n5feceb66ffc86f38d952786c(style.aurw(), style.aush(), new SolidBrush(Color.Black), rectangleF3);
	}

	/// <summary>
	/// Draws a bevelled control-coloured panel with dark and white inner edges and black outer
	/// edges, then draws the text clipped to ause().
	/// </summary>
	internal static void PaintRaisedFrame(RenderContext context, ShapeStyle style)
	{
		Color color_ = Color.FromKnownColor(KnownColor.Control);
		Color color_2 = Color.FromKnownColor(KnownColor.ControlDark);
		Color color_3 = Color.White;
		Color color_4 = Color.Black;
		RectangleF rectangleF = style.ause();
		context.__n6b86b273ff34fce19d6b804e(new SolidBrush(color_), rectangleF.X, rectangleF.Y, rectangleF.Width, rectangleF.Height);
		GraphicsPath graphicsPath = new GraphicsPath();
		// The ControlDark lines sit one unit inside the bottom and right edges. The White and
		// Black paths then draw the outer top-left and bottom-right edges.
		graphicsPath.AddLine(rectangleF.X + 1f, rectangleF.Bottom - 1f, rectangleF.Right - 1f, rectangleF.Bottom - 1f);
		graphicsPath.AddLine(rectangleF.Right - 1f, rectangleF.Y + 1f, rectangleF.Right - 1f, rectangleF.Bottom - 1f);
		context.__n5feceb66ffc86f38d952786c(new Pen(color_2), graphicsPath);
		GraphicsPath graphicsPath2 = new GraphicsPath();
		graphicsPath2.AddLine(rectangleF.X, rectangleF.Y, rectangleF.Right, rectangleF.Y);
		graphicsPath2.AddLine(rectangleF.X, rectangleF.Y, rectangleF.X, rectangleF.Bottom);
		context.__n5feceb66ffc86f38d952786c(new Pen(color_3), graphicsPath2);
		GraphicsPath graphicsPath3 = new GraphicsPath();
		graphicsPath3.AddLine(rectangleF.X, rectangleF.Bottom, rectangleF.Right, rectangleF.Bottom);
		graphicsPath3.AddLine(rectangleF.Right, rectangleF.Y, rectangleF.Right, rectangleF.Bottom);
		context.__n5feceb66ffc86f38d952786c(new Pen(color_4), graphicsPath3);
		// The rectangle returned here is saved and passed back after the text is drawn. Whatever
		// state the call with ause() sets therefore applies only to the text.
		RectangleF rectangleF2 = context.__ne7f6c011776e8db7cd330b54();
		context.__nd4735e3a265e16eee03f5971(style.ause());
		BrushFactory2.hev(context, style, style.ause(), style.aurw(), style.ausm(), style.aush(), style.ausi(), style.ausj(), style.ausk());
		context.__nd4735e3a265e16eee03f5971(rectangleF2);
	}

	/// <summary>
	/// Draws a 10 x 10 box 5 units from the left, centred vertically, with a check path or a
	/// hatched fill chosen by ausr(). Text follows immediately to its right.
	/// </summary>
	internal static void PaintCheckedBox(RenderContext context, ShapeStyle style)
	{
		RectangleF rectangleF = new RectangleF(style.aury(), style.ausa(), style.aurv(), style.aurx());
		PaintBackground(context, style);
		float single = 5f;
		float boxSize = 10f;
		// With a rectangle at Y=0 and height 20, the box top is 5, so the box spans 5 to 15.
		RectangleF box = new RectangleF(rectangleF.X + single, rectangleF.Y + (rectangleF.Height - boxSize) / 2f, boxSize, boxSize);
		if (style.ausr() == ScrollState.Checked)
		{
			// The check mark is two strokes through box-relative points (3,6), (5,8) and (7,4).
			GraphicsPath graphicsPath = new GraphicsPath();
			graphicsPath.AddLine(box.X + 3f, box.Y + 6f, box.X + 5f, box.Y + 8f);
			graphicsPath.AddLine(box.X + 5f, box.Y + 8f, box.X + 7f, box.Y + 4f);
			context.__n5feceb66ffc86f38d952786c(new Pen(Color.Black), graphicsPath);
		}
		else if (style.ausr() == ScrollState.Mixed)
		{
			// The Mixed state fills the box with a 50% black-on-white hatch. Any other state
			// leaves it empty.
			Brush brush = new HatchBrush(HatchStyle.Percent50, Color.Black, Color.White);
			context.__n6b86b273ff34fce19d6b804e(brush, box.X, box.Y, box.Width, box.Height);
		}
		// The outline is drawn after the mark so that it stays visible over the hatch.
		context.__nd4735e3a265e16eee03f5971(new Pen(Color.Black), box.X, box.Y, box.Width, box.Height);
		SizeF textSize = context.__n5feceb66ffc86f38d952786c(style.aurw(), style.aush());
		// The text area starts one unit right of the box and reaches the right edge, with its
		// height taken from the returned text size. With height 20 and text height 14 its top is
		// at 3.
		RectangleF rectangleF2 = new RectangleF(box.Right + 1f, rectangleF.Y + (rectangleF.Height - textSize.Height) / 2f, rectangleF.Right - box.Right - 1f, textSize.Height);
		// The previous rectangle is saved and passed back once the text has been drawn, so the
		// call with rectangleF2 affects only the label.
		RectangleF rectangleF3 = context.__ne7f6c011776e8db7cd330b54();
		context.__nd4735e3a265e16eee03f5971(rectangleF2);
		context.__n5feceb66ffc86f38d952786c(style.aurw(), style.aush(), new SolidBrush(style.ausi()), rectangleF2.Location);
		context.__nd4735e3a265e16eee03f5971(rectangleF3);
	}

	/// <summary>
	/// Draws a radio circle the same way: a 10-unit circle 5 units from the left with a white
	/// interior, a centred dot when ausr() is Checked, and the label to its right.
	/// </summary>
	internal static void PaintRadioMark(RenderContext context, ShapeStyle style)
	{
		RectangleF rectangleF = new RectangleF(style.aury(), style.ausa(), style.aurv(), style.aurx());
		PaintBackground(context, style);
		float single = 5f;
		float fontHeight = 10f;
		RectangleF circle = new RectangleF(rectangleF.X + single, rectangleF.Y + (rectangleF.Height - fontHeight) / 2f, fontHeight, fontHeight);
		context.__n6b86b273ff34fce19d6b804e(new Pen(Color.Black), circle.X, circle.Y, circle.Width, circle.Height, 0f, 360f);
		Brush brush = new SolidBrush(Color.White);
		// The white fill is inset by 1 on every side so that it leaves the outline drawn just
		// before. Its sweep of 450 from -90 covers more than a full turn.
		context.__n5feceb66ffc86f38d952786c(brush, circle.X + 1f, circle.Y + 1f, circle.Width - 2f, circle.Height - 2f, -90f, 450f);
		if (style.ausr() == ScrollState.Checked)
		{
			// The dot is 5 wide, offset by 2.5, so it sits centred in the 10-unit circle: 2.5 + 5
			// + 2.5 = 10.
			context.__n5feceb66ffc86f38d952786c(new SolidBrush(Color.Black), circle.X + 2.5f, circle.Y + 2.5f, fontHeight / 2f, fontHeight / 2f, 0f, 360f);
		}
		SizeF textSize = context.__n5feceb66ffc86f38d952786c(style.aurw(), style.aush());
		RectangleF rectangleF2 = new RectangleF(circle.Right + 1f, rectangleF.Y + (rectangleF.Height - textSize.Height) / 2f, rectangleF.Right - circle.Right - 1f, textSize.Height);
		RectangleF rectangleF3 = context.__ne7f6c011776e8db7cd330b54();
		context.__nd4735e3a265e16eee03f5971(rectangleF2);
		context.__n5feceb66ffc86f38d952786c(style.aurw(), style.aush(), new SolidBrush(style.ausi()), rectangleF2.Location);
		context.__nd4735e3a265e16eee03f5971(rectangleF3);
	}

	/// <summary>
	/// Draws a list box: visible items starting at index aust(), outlines on the selected items,
	/// and a 14-wide scroll bar with a proportional thumb when not every item fits.
	/// </summary>
	internal static void PaintScrollableList(RenderContext context, ShapeStyle style)
	{
		RectangleF rectangleF = style.ause();
		float single = 14f;
		// rectangleF5 is the item area, which is the full width less the 14 units for the scroll
		// bar.
		RectangleF rectangleF5 = new RectangleF(rectangleF.X, rectangleF.Y, rectangleF.Width - single, rectangleF.Height);
		context.__n6b86b273ff34fce19d6b804e(new SolidBrush(Color.White), rectangleF5.X, rectangleF5.Y, rectangleF5.Width, rectangleF5.Height);
		GraphicsPath graphicsPath = new GraphicsPath();
		// Only the top, left and bottom edges are stroked, because the scroll bar forms the right
		// edge.
		graphicsPath.AddLine(rectangleF5.X, rectangleF5.Y, rectangleF5.Right, rectangleF5.Y);
		graphicsPath.AddLine(rectangleF5.X, rectangleF5.Y, rectangleF5.X, rectangleF5.Bottom);
		graphicsPath.AddLine(rectangleF5.X, rectangleF5.Bottom, rectangleF5.Right, rectangleF5.Bottom);
		context.__n5feceb66ffc86f38d952786c(new Pen(Color.Black), graphicsPath);
		// Every row uses the height of the size returned for the fixed string from
		// RecordTableEnumerator.b with aush(). Row height therefore does not depend on the item
		// texts.
		SizeF itemSize = context.__n5feceb66ffc86f38d952786c(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), style.aush());
		float itemHeight = itemSize.Height;
		float top = rectangleF.Y + 1f;
		// Drawing starts at aust() and continues while items remain and the next row still starts
		// above Bottom-1. A partly visible last row is drawn.
		int index = style.aust();
		if (style.auss() != null)
		{
			while (index < style.auss().Count && top < rectangleF.Bottom - 1f)
			{
				// Items can be of any type and are turned into text with Convert.ToString.
				string text = Convert.ToString(style.auss()[index]);
				RectangleF itemBounds = new RectangleF(rectangleF.X + 1f, top, rectangleF5.Width - 2f, itemHeight);
				context.__n5feceb66ffc86f38d952786c(text, style.aush(), new SolidBrush(style.ausi()), itemBounds);
				if (style.ausu() != null)
				{
					// Each entry in ausu() is compared to the row index through Convert.ToInt16,
					// so every entry must convert to a 16-bit integer. An entry that matches gets
					// a black outline around its row.
					foreach (object selected in style.ausu())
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
		}
		// lastIndex is the last row drawn. When nothing is drawn it is aust() - 1.
		int lastIndex = index - 1;
		RectangleF rectangleF7 = new RectangleF(rectangleF5.Right + 1f, rectangleF5.Y, single, rectangleF.Height);
		// The track starts one unit past the item area and is filled one unit taller than the
		// list.
		context.__n6b86b273ff34fce19d6b804e(new SolidBrush(Color.FromArgb(212, 208, 200)), rectangleF7.X, rectangleF7.Y, rectangleF7.Width, rectangleF7.Height + 1f);
		// The up button is 11 units high at the top of the track. Its bevel is drawn inline here,
		// and the down button uses DrawScrollButton.
		RectangleF upButton = new RectangleF(rectangleF7.X, rectangleF7.Y, single, 11f);
		context.__n6b86b273ff34fce19d6b804e(new SolidBrush(Color.FromKnownColor(KnownColor.Control)), upButton.X, upButton.Y, upButton.Width, upButton.Height);
		context.__n6b86b273ff34fce19d6b804e(new Pen(Color.White), upButton.X + 1f, upButton.Y + 1f, upButton.X + 1f, upButton.Bottom - 1f);
		context.__n6b86b273ff34fce19d6b804e(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), upButton.X + 1f, upButton.Bottom, upButton.Right - 2f, upButton.Bottom);
		context.__n6b86b273ff34fce19d6b804e(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), upButton.Right - 1f, upButton.Y + 1f, upButton.Right - 1f, upButton.Bottom - 1f);
		GraphicsPath graphicsPath3 = new GraphicsPath();
		graphicsPath3.AddLine(upButton.Right, upButton.Y, upButton.Right, upButton.Bottom);
		graphicsPath3.AddLine(upButton.Right - 1f, upButton.Bottom, upButton.Right, upButton.Bottom);
		context.__n5feceb66ffc86f38d952786c(new Pen(Color.Black), graphicsPath3);
		// Each button is marked with a 2 x 2 dot at offset (5,5).
		context.__n6b86b273ff34fce19d6b804e(new SolidBrush(Color.Black), upButton.X + 5f, upButton.Y + 5f, 2f, 2f);
		RectangleF downButton = new RectangleF(rectangleF7.X, rectangleF7.Bottom - 11f, single, 11f);
		DrawScrollButton(context, downButton);
		context.__n6b86b273ff34fce19d6b804e(new SolidBrush(Color.Black), downButton.X + 5f, downButton.Y + 5f, 2f, 2f);
		if (style.auss() == null)
		{
			return;
		}
		// Returns when every item fits. With Count=5, aust()=0 and five rows drawn, lastIndex is 4
		// and 4 - 0 >= 4. Any scrolled start stays below this, so the thumb is then drawn.
		if (lastIndex - style.aust() >= style.auss().Count - 1)
		{
			return;
		}
		// The thumb's height and offset scale the track between the buttons by (lastIndex+1)/Count
		// and (aust()+1)/Count. With a list height of 100 the track is 78. With Count=20, aust()=4
		// and rows 4 to 9 drawn, the height is 10/20*78 = 39 and the offset is 5/20*78 = 19.5.
		float thumbHeight = (float)(lastIndex + 1) / style.auss().Count * (rectangleF.Height - upButton.Height - downButton.Height);
		float thumbOffset = (float)(style.aust() + 1) / style.auss().Count * (rectangleF.Height - upButton.Height - downButton.Height);
		RectangleF thumb = new RectangleF(rectangleF7.X, rectangleF7.Y + upButton.Height + thumbOffset, single, thumbHeight);
		DrawScrollButton(context, thumb);
	}

	/// <summary>
	/// Draws a bevelled button: a control-coloured fill, a white inner left edge, ControlDark inner
	/// bottom and right edges, and a black outer right edge plus a line one unit below Bottom.
	/// </summary>
	private static void DrawScrollButton(RenderContext context, RectangleF bounds)
	{
		context.__n6b86b273ff34fce19d6b804e(new SolidBrush(Color.FromKnownColor(KnownColor.Control)), bounds.X, bounds.Y, bounds.Width, bounds.Height);
		context.__n6b86b273ff34fce19d6b804e(new Pen(Color.White), bounds.X + 1f, bounds.Y + 1f, bounds.X + 1f, bounds.Bottom - 1f);
		context.__n6b86b273ff34fce19d6b804e(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), bounds.X + 1f, bounds.Bottom, bounds.Right - 2f, bounds.Bottom);
		context.__n6b86b273ff34fce19d6b804e(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), bounds.Right - 1f, bounds.Y + 1f, bounds.Right - 1f, bounds.Bottom - 1f);
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddLine(bounds.Right, bounds.Y, bounds.Right, bounds.Bottom);
		graphicsPath.AddLine(bounds.Right - 1f, bounds.Bottom, bounds.Right, bounds.Bottom);
		// These segments reach Bottom+1, so the button's shadow extends one unit below its
		// rectangle.
		graphicsPath.AddLine(bounds.Right - 1f, bounds.Bottom, bounds.Right - 1f, bounds.Bottom + 1f);
		graphicsPath.AddLine(bounds.X, bounds.Bottom + 1f, bounds.Right - 1f, bounds.Bottom + 1f);
		context.__n5feceb66ffc86f38d952786c(new Pen(Color.Black), graphicsPath);
	}

	/// <summary>
	/// Draws a drop-down field: a white field with the ausv() text on the left, and a square
	/// bevelled button with a filled triangle on the right.
	/// </summary>
	internal static void PaintTextField(RenderContext context, ShapeStyle style)
	{
		RectangleF rectangleF = style.ause();
		context.__n6b86b273ff34fce19d6b804e(new SolidBrush(Color.White), rectangleF.X, rectangleF.Y, rectangleF.Width, rectangleF.Height);
		float buttonWidth = 0f;
		// The button is as wide as the smaller of width and height. When the shape is not wider
		// than it is tall, the button takes the whole width and no text area is drawn.
		if (!(rectangleF.Width > rectangleF.Height))
		{
			buttonWidth = rectangleF.Width;
		}
		else
		{
			buttonWidth = rectangleF.Height;
		}
		if (rectangleF.Width > rectangleF.Height)
		{
			// The text area is the width left of the button. Its right edge is not stroked,
			// because the button's edge meets it there.
			RectangleF textBounds = new RectangleF(rectangleF.X, rectangleF.Y, rectangleF.Width - buttonWidth, rectangleF.Height);
			GraphicsPath graphicsPath = new GraphicsPath();
			graphicsPath.AddLine(textBounds.X, textBounds.Y, textBounds.Right, textBounds.Y);
			graphicsPath.AddLine(textBounds.X, textBounds.Y, textBounds.X, textBounds.Bottom);
			graphicsPath.AddLine(textBounds.X, textBounds.Bottom, textBounds.Right, textBounds.Bottom);
			context.__n5feceb66ffc86f38d952786c(new Pen(Color.Black), graphicsPath);
			// Text is drawn only for a non-null, non-empty ausv(). It goes 5 units in from aury(),
			// aligned Left and Top.
			if (style.ausv() != null && style.ausv() != "")
			{
				RectangleF textArea = new RectangleF(style.aury(), style.ausa(), style.aurv(), style.aurx());
				textArea.X += 5f;
				BrushFactory2.hev(context, style, textArea, style.ausv(), style.ausm(), style.aush(), style.ausi(), ShapeKind2.Left, ShapeKind2.Top);
			}
		}
		RectangleF button = new RectangleF(rectangleF.Right - buttonWidth, rectangleF.Y, buttonWidth, rectangleF.Height);
		context.__n6b86b273ff34fce19d6b804e(new SolidBrush(Color.FromKnownColor(KnownColor.Control)), button.X, button.Y, button.Width, button.Height);
		context.__n6b86b273ff34fce19d6b804e(new Pen(Color.White), button.X + 1f, button.Y + 1f, button.X + 1f, button.Bottom - 2f);
		context.__n6b86b273ff34fce19d6b804e(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), button.X + 1f, button.Bottom - 1f, button.Right - 1f, button.Bottom - 1f);
		context.__n6b86b273ff34fce19d6b804e(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), button.Right - 1f, button.Y + 1f, button.Right - 1f, button.Bottom - 2f);
		GraphicsPath buttonPath = new GraphicsPath();
		buttonPath.AddLine(button.Right, button.Y, button.Right, button.Bottom);
		buttonPath.AddLine(button.Right, button.Bottom, button.X, button.Bottom);
		context.__n5feceb66ffc86f38d952786c(new Pen(Color.Black), buttonPath);
		// The arrow scales with the button. For a 25-unit button at (X, Y) the origin is (X+7,
		// Y+10) and the size is 6, giving a triangle at (7,10), (19,10) and (13,16), with the
		// point downward.
		PointF arrowOrigin = new PointF(button.X + 7f * button.Width / 25f, rectangleF.Y + 10f * button.Height / 25f);
		float arrowSize = 6f * buttonWidth / 25f;
		GraphicsPath arrowPath = new GraphicsPath();
		arrowPath.AddLine(arrowOrigin, new PointF(arrowOrigin.X + 2f * arrowSize, arrowOrigin.Y));
		arrowPath.AddLine(new PointF(arrowOrigin.X + 2f * arrowSize, arrowOrigin.Y), new PointF(arrowOrigin.X + arrowSize, arrowOrigin.Y + arrowSize));
		arrowPath.AddLine(new PointF(arrowOrigin.X + arrowSize, arrowOrigin.Y + arrowSize), arrowOrigin);
		context.__n5feceb66ffc86f38d952786c(new SolidBrush(Color.Black), arrowPath);
	}

	/// <summary>
	/// Paints the background and the inset text. If style.aurh has been set, it also draws a line
	/// with an arrow anchor from aurh to one corner of ause().
	/// </summary>
	internal static void PaintArrowLine(RenderContext context, ShapeStyle style)
	{
		PaintBackground(context, style);
		RectangleF rectangleF = style.ause();
		// The text keeps 3 units clear on each side horizontally and 1 unit vertically.
		rectangleF.Inflate(-3f, -1f);
		BrushFactory2.hev(context, style, rectangleF, style.aurw(), FrameShape2.Horizontal, style.aush(), Color.Black, ShapeKind2.Left, ShapeKind2.Center);
		// A PointF.Empty aurh means no end point has been stored, and only the text box is
		// painted.
		if (!(style.aurh != PointF.Empty))
		{
			return;
		}
		RectangleF val = style.ause();
		PointF pointF = new PointF(val.X, val.Y);
		PointF pointF2 = new PointF(val.Right, val.Y);
		PointF pointF3 = new PointF(val.Right, val.Bottom);
		Pen pen = BrushFactory2.hev(style.ausg());
		// StartCap applies to the first point of the segment, and aurh is passed first, so the
		// anchor sits at aurh.
		pen.StartCap = LineCap.ArrowAnchor;
		PointF pointF4;
		// The corner is picked from where aurh lies. For ause() spanning (10,10) to (110,40):
		// aurh=(5,20) uses the top-left, (50,60) uses the bottom-right, and (50,20) uses the
		// top-right.
		if (!(pointF.X <= style.aurh.X))
		{
			pointF4 = pointF;
		}
		else if (pointF3.Y < style.aurh.Y)
		{
			pointF4 = pointF3;
		}
		else
		{
			pointF4 = pointF2;
		}
		context.__n5feceb66ffc86f38d952786c(pen, style.aurh, pointF4);
	}

	/// <summary>
	/// Fills the shape, draws the picture from style.aurg either whole (in greyscale when a flag is
	/// set) or cropped by four fractions, then strokes a border around it.
	/// </summary>
	internal static void PaintImageCell(RenderContext context, ShapeStyle style)
	{
		RectangleF rectangleF = new RectangleF(style.aury(), style.ausa(), style.aurv(), style.aurx());
		if (!style.ausf().xyj())
		{
			Brush brush_ = BrushFactory2.hev(style.ausf(), rectangleF);
			context.__n6b86b273ff34fce19d6b804e(brush_, rectangleF);
		}
		// aurg must hold a CommentShape. Any other non-null object makes this cast throw
		// InvalidCastException.
		CommentShape picture = (CommentShape)(object)style.aurg;
		Image image = LoadImage(picture);
		// When no image loads, the method returns after the fill, so no border is drawn.
		if (image == null)
		{
			return;
		}
		// The fractions trim the left (ThirdValue), right (FourthValue), top (FirstValue) and
		// bottom (SecondValue). For a 200 x 100 image with 0.1, 0.2, 0.25 and 0, the source region
		// is x=20, y=25, w=140, h=75.
		CellStyle6 crop = picture.fsj();
		double num10 = crop.ThirdValue;
		double num9 = crop.FourthValue;
		double num8 = crop.FirstValue;
		double num7 = crop.SecondValue;
		Size size = image.Size;
		float single4 = (float)(size.Width * num10);
		Size size2 = image.Size;
		float single3 = (float)(size2.Height * num8);
		Size size3 = image.Size;
		float single2 = (float)(size3.Width * (1.0 - num10 - num9));
		Size size4 = image.Size;
		float single = (float)(size4.Height * (1.0 - num8 - num7));
		// All four fractions at zero means no crop, and only this path can switch to greyscale.
		if (num10 + num9 + num8 + num7 == 0.0)
		{
			if (crop.IsVisible || crop.IsLocked)
			{
				image = ToGrayscale(image, style);
				context.__n5feceb66ffc86f38d952786c(image, style.aury(), style.ausa(), style.aurv(), style.aurx());
			}
			else
			{
				context.__n5feceb66ffc86f38d952786c(image, style.aury(), style.ausa(), style.aurv(), style.aurx());
			}
		}
		else
		{
			// The destination rectangle is truncated to whole units, while the source region keeps
			// fractional pixels.
			context.__n5feceb66ffc86f38d952786c(image, new Rectangle((int)style.aury(), (int)style.ausa(), (int)style.aurv(), (int)style.aurx()), single4, single3, single2, single, GraphicsUnit.Pixel);
		}
		image.Dispose();
		if (!style.ausg().aydn())
		{
			BorderLineStyle startArrow = style.ausg().aydv();
			BorderLineStyle endArrow = style.ausg().aydx();
			style.ausg().aydq(BorderLineStyle.None);
			style.ausg().aydo(BorderLineStyle.None);
			Pen pen = BrushFactory2.hev(style.ausg());
			// The border rectangle grows by half of aydu() on each side, 1 unit for aydu() = 2.
			// Both line-end styles are then restored on the shared style.
			rectangleF.Inflate(style.ausg().aydu() / 2f, style.ausg().aydu() / 2f);
			context.__nd4735e3a265e16eee03f5971(pen, rectangleF.X, rectangleF.Y, rectangleF.Width, rectangleF.Height);
			style.ausg().aydq(startArrow);
			style.ausg().aydo(endArrow);
		}
	}

	/// <summary>
	/// Returns a new opaque grey bitmap, resized to aurv() by aurx(), for every pixel that is not
	/// fully transparent. Fully transparent pixels keep their original colour.
	/// </summary>
	private static Bitmap ToGrayscale(Image source, ShapeStyle style)
	{
		// Both sizes are truncated to int. GDI+ rejects a bitmap with a zero width or height.
		Bitmap bitmap = new Bitmap(source, (int)style.aurv(), (int)style.aurx());
		float factor = 0.8f;
		for (int x = bitmap.Width - 1; x >= 0; x--)
		{
			for (int y = bitmap.Height - 1; y >= 0; y--)
			{
				Color color = bitmap.GetPixel(x, y);
				int alpha = color.A;
				int red = color.R;
				int green = color.G;
				int blue = color.B;
				if (alpha == 0)
				{
					continue;
				}
				// Pure black becomes white before the conversion, so it ends up as 204, the
				// lightest grey this method produces.
				if (red + blue + green == 0)
				{
					red = 255;
					green = 255;
					blue = 255;
				}
				// Each channel is scaled by 0.8 and truncated before averaging. (R=100, G=50, B=0)
				// gives (80 + 0 + 40) / 3 = 40. The result is written with alpha 255, so
				// semi-transparent pixels become opaque.
				int gray = ((int)(red * factor) + (int)(blue * factor) + (int)(green * factor)) / 3;
				bitmap.SetPixel(x, y, Color.FromArgb(255, gray, gray, gray));
			}
		}
		return bitmap;
	}

	/// <summary>
	/// Draws the picture held as bytes by the EmbeddedObject in style.aurg, then strokes the same
	/// outward border as PaintImageCell.
	/// </summary>
	internal static void PaintEmbeddedImage(RenderContext context, ShapeStyle style)
	{
		RectangleF rectangleF = new RectangleF(style.aury(), style.ausa(), style.aurv(), style.aurx());
		byte[] data = ((EmbeddedObject)(object)style.aurg).ajzs();
		if (data != null)
		{
			// An empty array draws nothing but still falls through to the border.
			Stream stream = new MemoryStream(data);
			if (stream.Length != 0L)
			{
				Image image = Image.FromStream(stream);
				context.__n5feceb66ffc86f38d952786c(image, style.aury(), style.ausa(), style.aurv(), style.aurx());
				// The image is disposed before the stream is closed, because a GDI+ image built
				// from a stream needs that stream for as long as it lives.
				image.Dispose();
			}
			stream.Close();
		}
		if (!style.ausg().aydn())
		{
			BorderLineStyle startArrow = style.ausg().aydv();
			BorderLineStyle endArrow = style.ausg().aydx();
			style.ausg().aydq(BorderLineStyle.None);
			style.ausg().aydo(BorderLineStyle.None);
			Pen pen = BrushFactory2.hev(style.ausg());
			rectangleF.Inflate(style.ausg().aydu() / 2f, style.ausg().aydu() / 2f);
			context.__nd4735e3a265e16eee03f5971(pen, rectangleF.X, rectangleF.Y, rectangleF.Width, rectangleF.Height);
			style.ausg().aydq(startArrow);
			style.ausg().aydo(endArrow);
		}
	}

	/// <summary>
	/// Returns a new Image for the shape, or null. The caller owns it and must dispose it. The
	/// sources are tried in order: bytes from nzm(), then, when nzx() is true, the path from nzv().
	/// </summary>
	internal static Image LoadImage(CommentShape shape)
	{
		if (shape == null)
		{
			return null;
		}
		byte[] data = shape.nzm();
		if (data != null && data.Length > 0)
		{
			// The stream is left open and stays tied to the returned image.
			Stream stream = new MemoryStream(data);
			return Image.FromStream(stream);
		}
		if (!shape.nzx())
		{
			return null;
		}
		string path = shape.nzv();
		// A path without the marker from RecordTableEnumerator.b is read as a file. A path with
		// the marker goes to ResourceLoader.qyb.
		if (path.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15)) < 0)
		{
			// A missing file gives null. A file that exists but is not a valid image throws,
			// because only the resource branch below catches exceptions.
			if (!File.Exists(path))
			{
				return null;
			}
			return Image.FromFile(path);
		}
		Image image;
		try
		{
			Stream resource = ResourceLoader.qyb(path);
			if (resource != null)
			{
				image = Image.FromStream(resource);
			}
			else
			{
				image = null;
			}
		}
		catch
		{
			// Any failure while opening or decoding the resource results in null.
			return null;
		}
		return image;
	}

	/// <summary>
	/// Returns the rectangle inscribed in the ellipse that fills the bounds. Each axis is shrunk by
	/// a factor of cos 45°, about 0.707, around its centre. Both branches give the x range from
	/// half the width and the y range from half the height.
	/// </summary>
	private static RectangleF GetInscribedBounds(RectangleF bounds, int height)
	{
		float single;
		float single2;
		bool flag2;
		if (!(bounds.Width > bounds.Height))
		{
			flag2 = false;
			single = bounds.Width / 2f;
			single2 = bounds.Height / 2f;
		}
		else
		{
			flag2 = true;
			single = bounds.Height / 2f;
			single2 = bounds.Width / 2f;
		}
		// For bounds (0,0,100,40) the result is X=14.64, width 70.71, Y=5.86 and height 28.28.
		RectangleF rectangleF = GetInscribedSquare(single, bounds.Location);
		RectangleF rectangleF2 = GetInscribedSquare(single2, bounds.Location);
		PointF point_ = default(PointF);
		SizeF sizeF = default(SizeF);
		if (!flag2)
		{
			point_.X = rectangleF.Left;
			point_.Y = rectangleF2.Top;
			sizeF.Width = rectangleF.Width;
			sizeF.Height = rectangleF2.Height;
		}
		else
		{
			point_.X = rectangleF2.Left;
			point_.Y = rectangleF.Top;
			sizeF.Width = rectangleF2.Width;
			sizeF.Height = rectangleF.Height;
		}
		return new RectangleF(point_, sizeF);
	}

	/// <summary>
	/// Returns the square inscribed in the circle of the given radius whose bounding box starts at
	/// origin. With radius 10 at (0,0) the square starts at (2.93, 2.93) and has side 14.14.
	/// </summary>
	private static RectangleF GetInscribedSquare(float radius, PointF origin)
	{
		float centerX = origin.X + radius;
		float centerY = origin.Y + radius;
		double angle = 0.7853981633974483;
		float x = (float)(centerX - radius * Math.Cos(angle));
		float y = (float)(centerY - radius * Math.Sin(angle));
		float side = (float)(2f * radius * Math.Cos(angle));
		return new RectangleF(x, y, side, side);
	}

	/// <summary>
	/// Fills ause() with the ausf() brush built for that rectangle as a path, then strokes the box
	/// given by aury(), ausa(), aurv() and aurx() with both line-end styles set to None.
	/// </summary>
	private static void PaintBackground(RenderContext context, ShapeStyle style)
	{
		if (!style.ausf().xyj())
		{
			GraphicsPath graphicsPath = new GraphicsPath();
			graphicsPath.AddRectangle(style.ause());
			Brush brush = BrushFactory2.hev(style.ausf(), graphicsPath);
			context.__n6b86b273ff34fce19d6b804e(brush, style.ause());
		}
		if (!style.ausg().aydn())
		{
			BorderLineStyle spr13352_ = style.ausg().aydv();
			BorderLineStyle spr13352_2 = style.ausg().aydx();
			// The two styles read through aydv() and aydx() are held in locals and passed back
			// through aydq and aydo after the pen is built. Later readers of the same style, such
			// as PaintArrowConnector's inset logic, therefore see them unchanged.
			style.ausg().aydq(BorderLineStyle.None);
			style.ausg().aydo(BorderLineStyle.None);
			Pen pen = BrushFactory2.hev(style.ausg());
			context.__nd4735e3a265e16eee03f5971(pen, style.aury(), style.ausa(), style.aurv(), style.aurx());
			style.ausg().aydq(spr13352_);
			style.ausg().aydo(spr13352_2);
		}
	}

	/// <summary>
	/// With aydu() at most 1 the ShapeFrame2 painter draws the shape. A thicker border is drawn as
	/// a single segment by PaintArrowConnector instead.
	/// </summary>
	internal static void PaintButtonPainter(RenderContext context, ShapeStyle style)
	{
		// The frame is built before the width test. It is used only in the thin-border branch.
		ShapeFrame2 frame = new ShapeFrame2(context, style.aury(), style.ausa(), style);
		if (style.ausg().aydu() <= 1f)
		{
			frame.__n5feceb66ffc86f38d952786c();
			return;
		}
		PaintArrowConnector(context, style);
	}

	/// <summary>
	/// This and every method below follows one pattern: build a painter from the context, aury(),
	/// ausa() and the style, then call its parameterless draw method. Nothing is kept between
	/// calls.
	/// </summary>
	internal static void PaintComboPainter(RenderContext context, ShapeStyle style)
	{
		ComboPainter painter = new ComboPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintCheckBoxPainter(RenderContext context, ShapeStyle style)
	{
		CheckBoxPainter painter = new CheckBoxPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintRadioPainter(RenderContext context, ShapeStyle style)
	{
		GeometryPainter painter = new GeometryPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintListPainter(RenderContext context, ShapeStyle style)
	{
		ListPainter painter = new ListPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintTabPainter(RenderContext context, ShapeStyle style)
	{
		TabPainter painter = new TabPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintHeaderPainter(RenderContext context, ShapeStyle style)
	{
		// The type constructed here is ArcSpanShape, not a type named after this method. Changes
		// to this output belong in that type.
		ArcSpanShape painter = new ArcSpanShape(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintProgressPainter(RenderContext context, ShapeStyle style)
	{
		ProgressPainter painter = new ProgressPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintSliderPainter(RenderContext context, ShapeStyle style)
	{
		SliderPainter painter = new SliderPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintSpinnerPainter(RenderContext context, ShapeStyle style)
	{
		SpinnerPainter painter = new SpinnerPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintGroupPainter(RenderContext context, ShapeStyle style)
	{
		GroupPainter painter = new GroupPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintLinkPainter(RenderContext context, ShapeStyle style)
	{
		LinkPainter painter = new LinkPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintMenuPainter(RenderContext context, ShapeStyle style)
	{
		MenuPainter painter = new MenuPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintToolbarPainter(RenderContext context, ShapeStyle style)
	{
		ToolbarPainter painter = new ToolbarPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintStatusPainter(RenderContext context, ShapeStyle style)
	{
		StatusPainter painter = new StatusPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintScrollPainter(RenderContext context, ShapeStyle style)
	{
		ScrollPainter painter = new ScrollPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintSplitterPainter(RenderContext context, ShapeStyle style)
	{
		SplitterPainter painter = new SplitterPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintTreePainter(RenderContext context, ShapeStyle style)
	{
		TreePainter painter = new TreePainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintGridPainter(RenderContext context, ShapeStyle style)
	{
		GridPainter painter = new GridPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintTextPainter(RenderContext context, ShapeStyle style)
	{
		TextPainter painter = new TextPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintTooltipPainter(RenderContext context, ShapeStyle style)
	{
		ArrowPathShape painter = new ArrowPathShape(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintPanelPainter(RenderContext context, ShapeStyle style)
	{
		PanelPainter painter = new PanelPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintImagePainter(RenderContext context, ShapeStyle style)
	{
		ImagePainter painter = new ImagePainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintDatePainter(RenderContext context, ShapeStyle style)
	{
		DatePainter painter = new DatePainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintTimePainter(RenderContext context, ShapeStyle style)
	{
		// PaintTimePainter draws with NotchedFrameShape2. This is separate from the
		// NotchedFrameShape used by PaintBorderPainter.
		NotchedFrameShape2 painter = new NotchedFrameShape2(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintNumericPainter(RenderContext context, ShapeStyle style)
	{
		NumericPainter painter = new NumericPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintListItemPainter(RenderContext context, ShapeStyle style)
	{
		ListItemPainter painter = new ListItemPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintRowPainter(RenderContext context, ShapeStyle style)
	{
		ComplexPolygonShape painter = new ComplexPolygonShape(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintColumnPainter(RenderContext context, ShapeStyle style)
	{
		AdjustablePolygonShape painter = new AdjustablePolygonShape(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintCellBorderPainter(RenderContext context, ShapeStyle style)
	{
		CellBorderPainter painter = new CellBorderPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintFormulaPainter(RenderContext context, ShapeStyle style)
	{
		FormulaPainter painter = new FormulaPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintCommentPainter(RenderContext context, ShapeStyle style)
	{
		CommentPainter painter = new CommentPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintChartPainter(RenderContext context, ShapeStyle style)
	{
		ChartPainter painter = new ChartPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintShapePainter(RenderContext context, ShapeStyle style)
	{
		ShapePainter painter = new ShapePainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintPicturePainter(RenderContext context, ShapeStyle style)
	{
		PicturePainter painter = new PicturePainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintHyperlinkPainter(RenderContext context, ShapeStyle style)
	{
		HyperlinkPainter painter = new HyperlinkPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintFilterPainter(RenderContext context, ShapeStyle style)
	{
		FilterPainter painter = new FilterPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintSortPainter(RenderContext context, ShapeStyle style)
	{
		DoubleArcShape painter = new DoubleArcShape(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintOutlinePainter(RenderContext context, ShapeStyle style)
	{
		OutlinePainter painter = new OutlinePainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintFreezePainter(RenderContext context, ShapeStyle style)
	{
		FreezePainter painter = new FreezePainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintSelectionPainter(RenderContext context, ShapeStyle style)
	{
		SelectionPainter painter = new SelectionPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintMarkerPainter(RenderContext context, ShapeStyle style)
	{
		MarkerPainter painter = new MarkerPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintAxisPainter(RenderContext context, ShapeStyle style)
	{
		AxisPainter painter = new AxisPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintLegendPainter(RenderContext context, ShapeStyle style)
	{
		TrapezoidShape painter = new TrapezoidShape(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintPagePainter(RenderContext context, ShapeStyle style)
	{
		PagePainter painter = new PagePainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintRulerPainter(RenderContext context, ShapeStyle style)
	{
		RulerPainter painter = new RulerPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintZoomPainter(RenderContext context, ShapeStyle style)
	{
		ZoomPainter painter = new ZoomPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintScrollBarPainter(RenderContext context, ShapeStyle style)
	{
		ScrollBarPainter painter = new ScrollBarPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintSplitCellPainter(RenderContext context, ShapeStyle style)
	{
		SplitCellPainter painter = new SplitCellPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintMergedCellPainter(RenderContext context, ShapeStyle style)
	{
		// Merged-cell drawing is delegated to ArcCornerShape.
		ArcCornerShape painter = new ArcCornerShape(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintErrorPainter(RenderContext context, ShapeStyle style)
	{
		ErrorPainter painter = new ErrorPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintValidationPainter(RenderContext context, ShapeStyle style)
	{
		ScrollEdgePath painter = new ScrollEdgePath(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintProtectionPainter(RenderContext context, ShapeStyle style)
	{
		ProtectionPainter painter = new ProtectionPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintConditionPainter(RenderContext context, ShapeStyle style)
	{
		MarkerShape painter = new MarkerShape(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintDataBarPainter(RenderContext context, ShapeStyle style)
	{
		DataBarPainter painter = new DataBarPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintIconSetPainter(RenderContext context, ShapeStyle style)
	{
		IconSetPainter painter = new IconSetPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintColorScalePainter(RenderContext context, ShapeStyle style)
	{
		ColorScalePainter painter = new ColorScalePainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintTotalsPainter(RenderContext context, ShapeStyle style)
	{
		TotalsPainter painter = new TotalsPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintNamePainter(RenderContext context, ShapeStyle style)
	{
		NamePainter painter = new NamePainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintPivotPainter(RenderContext context, ShapeStyle style)
	{
		PivotPainter painter = new PivotPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintSlicerPainter(RenderContext context, ShapeStyle style)
	{
		SlicerPainter painter = new SlicerPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintTablePainter(RenderContext context, ShapeStyle style)
	{
		ParallelogramShape painter = new ParallelogramShape(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintExternalLinkPainter(RenderContext context, ShapeStyle style)
	{
		ExternalLinkPainter painter = new ExternalLinkPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintCommentMarkerPainter(RenderContext context, ShapeStyle style)
	{
		CommentMarkerPainter painter = new CommentMarkerPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintHeaderFooterPainter(RenderContext context, ShapeStyle style)
	{
		HeaderFooterPainter painter = new HeaderFooterPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintPrintAreaPainter(RenderContext context, ShapeStyle style)
	{
		PrintAreaPainter painter = new PrintAreaPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintPageBreakPainter(RenderContext context, ShapeStyle style)
	{
		PageBreakPainter painter = new PageBreakPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintDropdownPainter(RenderContext context, ShapeStyle style)
	{
		DropdownPainter painter = new DropdownPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintCalloutPainter(RenderContext context, ShapeStyle style)
	{
		CalloutPainter painter = new CalloutPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintGridlinePainter(RenderContext context, ShapeStyle style)
	{
		GridlinePainter painter = new GridlinePainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintBorderPainter(RenderContext context, ShapeStyle style)
	{
		// PaintBorderPainter uses NotchedFrameShape, not a CellBorderPainter.
		// PaintCellBorderPainter above is the method that uses CellBorderPainter.
		NotchedFrameShape painter = new NotchedFrameShape(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintFillPainter(RenderContext context, ShapeStyle style)
	{
		FillPainter painter = new FillPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintFontPainter(RenderContext context, ShapeStyle style)
	{
		FontPainter painter = new FontPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintAlignmentPainter(RenderContext context, ShapeStyle style)
	{
		AlignmentPainter painter = new AlignmentPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintWrapPainter(RenderContext context, ShapeStyle style)
	{
		WrapPainter painter = new WrapPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintIndentPainter(RenderContext context, ShapeStyle style)
	{
		IndentPainter painter = new IndentPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintRotationPainter(RenderContext context, ShapeStyle style)
	{
		RotationPainter painter = new RotationPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintShrinkPainter(RenderContext context, ShapeStyle style)
	{
		ShrinkPainter painter = new ShrinkPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintMergePainter(RenderContext context, ShapeStyle style)
	{
		MergePainter painter = new MergePainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintLockPainter(RenderContext context, ShapeStyle style)
	{
		LockPainter painter = new LockPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintHiddenPainter(RenderContext context, ShapeStyle style)
	{
		HiddenPainter painter = new HiddenPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintFormatPainter(RenderContext context, ShapeStyle style)
	{
		FormatPainter painter = new FormatPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintStylePainter(RenderContext context, ShapeStyle style)
	{
		// The ShapeFrame used here is a different type from the ShapeFrame2 in PaintButtonPainter,
		// and this method has no border-width test.
		ShapeFrame painter = new ShapeFrame(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintThemePainter(RenderContext context, ShapeStyle style)
	{
		ThemePainter painter = new ThemePainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintColorPainter(RenderContext context, ShapeStyle style)
	{
		ColorPainter painter = new ColorPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintTextColorPainter(RenderContext context, ShapeStyle style)
	{
		TextColorPainter painter = new TextColorPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintNumberFormatPainter(RenderContext context, ShapeStyle style)
	{
		FramedBorderShape painter = new FramedBorderShape(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintDatePatternPainter(RenderContext context, ShapeStyle style)
	{
		DatePatternPainter painter = new DatePatternPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintCurrencyPainter(RenderContext context, ShapeStyle style)
	{
		// Currency drawing is delegated to PresetGeometryShape, so its look follows that type's
		// geometry.
		PresetGeometryShape painter = new PresetGeometryShape(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintPercentPainter(RenderContext context, ShapeStyle style)
	{
		PercentPainter painter = new PercentPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintFractionPainter(RenderContext context, ShapeStyle style)
	{
		FractionPainter painter = new FractionPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintScientificPainter(RenderContext context, ShapeStyle style)
	{
		ScientificPainter painter = new ScientificPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintTextDirectionPainter(RenderContext context, ShapeStyle style)
	{
		TextDirectionPainter painter = new TextDirectionPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintIndentLevelPainter(RenderContext context, ShapeStyle style)
	{
		IndentLevelPainter painter = new IndentLevelPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintPrefixPainter(RenderContext context, ShapeStyle style)
	{
		PrefixPainter painter = new PrefixPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintSuffixPainter(RenderContext context, ShapeStyle style)
	{
		SuffixPainter painter = new SuffixPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintLocalePainter(RenderContext context, ShapeStyle style)
	{
		LocalePainter painter = new LocalePainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintCalendarPainter(RenderContext context, ShapeStyle style)
	{
		CalendarPainter painter = new CalendarPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintEraPainter(RenderContext context, ShapeStyle style)
	{
		EraPainter painter = new EraPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintWeekdayPainter(RenderContext context, ShapeStyle style)
	{
		WeekdayPainter painter = new WeekdayPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintMonthPainter(RenderContext context, ShapeStyle style)
	{
		MonthPainter painter = new MonthPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintYearPainter(RenderContext context, ShapeStyle style)
	{
		YearPainter painter = new YearPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintHourPainter(RenderContext context, ShapeStyle style)
	{
		HourPainter painter = new HourPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintMinutePainter(RenderContext context, ShapeStyle style)
	{
		MinutePainter painter = new MinutePainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintSecondPainter(RenderContext context, ShapeStyle style)
	{
		SecondPainter painter = new SecondPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintMillisecondPainter(RenderContext context, ShapeStyle style)
	{
		MillisecondPainter painter = new MillisecondPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintAmPmPainter(RenderContext context, ShapeStyle style)
	{
		AmPmPainter painter = new AmPmPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintTimeZonePainter(RenderContext context, ShapeStyle style)
	{
		// The time-zone variant builds a DecoratedShapeRenderer, and the offset variant below
		// builds RoundedFrameShape2.
		DecoratedShapeRenderer painter = new DecoratedShapeRenderer(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintOffsetPainter(RenderContext context, ShapeStyle style)
	{
		RoundedFrameShape2 painter = new RoundedFrameShape2(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintDurationPainter(RenderContext context, ShapeStyle style)
	{
		DurationPainter painter = new DurationPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintIntervalPainter(RenderContext context, ShapeStyle style)
	{
		IntervalPainter painter = new IntervalPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintRangePainter(RenderContext context, ShapeStyle style)
	{
		RangePainter painter = new RangePainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintStepPainter(RenderContext context, ShapeStyle style)
	{
		StepPainter painter = new StepPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintBoundsPainter(RenderContext context, ShapeStyle style)
	{
		BoundsPainter painter = new BoundsPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintLimitPainter(RenderContext context, ShapeStyle style)
	{
		LimitPainter painter = new LimitPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintTargetPainter(RenderContext context, ShapeStyle style)
	{
		TargetPainter painter = new TargetPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintGoalPainter(RenderContext context, ShapeStyle style)
	{
		GoalPainter painter = new GoalPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintThresholdPainter(RenderContext context, ShapeStyle style)
	{
		ThresholdPainter painter = new ThresholdPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintLevelPainter(RenderContext context, ShapeStyle style)
	{
		// Level drawing goes through PresetShape2.
		PresetShape2 painter = new PresetShape2(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintTierPainter(RenderContext context, ShapeStyle style)
	{
		TierPainter painter = new TierPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintRankPainter(RenderContext context, ShapeStyle style)
	{
		RankPainter painter = new RankPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintScorePainter(RenderContext context, ShapeStyle style)
	{
		ScorePainter painter = new ScorePainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintBadgePainter(RenderContext context, ShapeStyle style)
	{
		BadgePainter painter = new BadgePainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintMedalPainter(RenderContext context, ShapeStyle style)
	{
		MedalPainter painter = new MedalPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintTrophyPainter(RenderContext context, ShapeStyle style)
	{
		TrophyPainter painter = new TrophyPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintRibbonPainter(RenderContext context, ShapeStyle style)
	{
		// Ribbon drawing goes through GroupedShape.
		GroupedShape painter = new GroupedShape(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintFlagPainter(RenderContext context, ShapeStyle style)
	{
		FlagPainter painter = new FlagPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintPinPainter(RenderContext context, ShapeStyle style)
	{
		PinPainter painter = new PinPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintTagPainter(RenderContext context, ShapeStyle style)
	{
		TagPainter painter = new TagPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintLabelPainter(RenderContext context, ShapeStyle style)
	{
		LabelPainter painter = new LabelPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintCaptionPainter(RenderContext context, ShapeStyle style)
	{
		CaptionPainter painter = new CaptionPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintSubtitlePainter(RenderContext context, ShapeStyle style)
	{
		SubtitlePainter painter = new SubtitlePainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintFooterPainter(RenderContext context, ShapeStyle style)
	{
		FooterPainter painter = new FooterPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintHeadingPainter(RenderContext context, ShapeStyle style)
	{
		HeadingPainter painter = new HeadingPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}

	internal static void PaintBannerPainter(RenderContext context, ShapeStyle style)
	{
		// Like every dispatcher here, this passes aury() and ausa() separately, even though the
		// painter also receives the whole style.
		BannerPainter painter = new BannerPainter(context, style.aury(), style.ausa(), style);
		painter.__n5feceb66ffc86f38d952786c();
	}
}
