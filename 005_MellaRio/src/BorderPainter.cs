/// <summary>
/// Draws a shape's optional fill and outline, then works out the rectangle left over for its
/// content and passes it with the style's settings to GraphicsHelper. Paint calls PaintFrame first,
/// so the content is drawn over the frame.
/// </summary>
internal class BorderPainter : ShapeBase
{
	internal BorderPainter(RenderContext context, float left, float top, ShapeStyle style)
		: base(context, left, top, style)
	{
	}

	private void PaintFrame(RenderContext context, ShapeStyle style)
	{
		if (!style.aoof().aboq())
		{
			System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
			graphicsPath.AddRectangle(style.aooe());
			System.Drawing.Brush brush = GraphicsHelper.mxe(style.aoof(), graphicsPath);
			context.__n6b86b273ff34fce19d6b804e(brush, style.aooe());
		}
		if (style.aoog().aidj())
		{
			return;
		}
		spr2619 savedStart = style.aoog().aidr();
		spr2619 savedEnd = style.aoog().aidu();
		// Both ends are set to atie only while the pen is built and are restored afterwards, so
		// the style object comes out unchanged for later painting.
		style.aoog().aidk(spr2619.atie);
		style.aoog().aidn(spr2619.atie);
		System.Drawing.Pen pen = GraphicsHelper.mxe(style.aoog());
		// Pens wider than one unit draw from aoob/aooc, and thinner ones from the aopb point.
		if (style.aoog().aidq() > 1f)
		{
			context.__nd4735e3a265e16eee03f5971(pen, style.aoob(), style.aooc(), style.aonx(), style.aonz());
		}
		else
		{
			context.__nd4735e3a265e16eee03f5971(pen, style.aopb().X, style.aopb().Y, style.aonx(), style.aonz());
		}
		style.aoog().aidk(savedStart);
		style.aoog().aidn(savedEnd);
	}

	internal override void Paint()
	{
		PaintFrame(fru, fry);
		System.Drawing.RectangleF bounds = fry.aooe();
		if (!fry.aoog().aidj())
		{
			// Each side is pulled in by half the outline width, so the content starts inside the
			// stroke.
			bounds.Inflate(-(fry.aoog().aidq() / 2f), -(fry.aoog().aidq() / 2f));
		}
		if (bounds.Height < fry.aooh().Height)
		{
			// The box grows to the aooh height around its old centre: a height of 10 against 16
			// gives an offset of 3, so Y moves up by 3.
			float offset = (fry.aooh().Height - bounds.Height) / 2f;
			bounds = new System.Drawing.RectangleF(bounds.X, bounds.Y - offset, bounds.Width, fry.aooh().Height);
		}
		float iconWidth = GraphicsHelper.mxe(fry.aooh());
		// Left directions move the box right by the icon width, while right directions only narrow
		// it.
		if (fry.aooj() == ArrowDirection.Left || fry.aooj() == ArrowDirection.LeftTop)
		{
			bounds.X += iconWidth;
		}
		else if (fry.aooj() == ArrowDirection.Right || fry.aooj() == ArrowDirection.RightTop)
		{
			bounds.Width -= iconWidth;
		}
		bounds.X += (float)fry.aonr().abof();
		bounds.Y += (float)fry.aonr().aboh();
		GraphicsHelper.mxe(fru, fry, bounds, fry.aoos(), fry.aoon(), fry.aooh(), fry.aooi(), fry.aooj(), fry.aook());
	}
}
