/*
 * Paints and measures chart text boxes: each draw method fills a style rectangle with a brush,
 * optionally strokes it with a pen, then hands the text to DrawRotatedText, which handles 0, ±90
 * and any other angle. DrawContent works from a LayoutItem and DrawLayout from an ItemState2.
 * MeasureItemSize and MeasureTextSize size the same text through TextMeasurer.vcw. MeasureItemSize
 * writes its result into the style's arsm rectangle.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Drawing.Text;

internal struct TextPainter
{
	/// <summary>
	/// Skips drawing when the style's arsx() is a ValueAxis and model.cxm().artk() is true, or when
	/// item.bavv() is false.
	/// </summary>
	public static void DrawContent(ChartModel2 model, LayoutItem item)
	{
		if (item.bavu().arsx() is ValueAxis && model.cxm().artk())
		{
			return;
		}
		BarStyle style = item.bavu();
		if (!item.bavv())
		{
			return;
		}
		RenderContext3 context = model.__n0b918943df0962bc7a1824c0();
		item.bavu().artf();
		Rectangle rectangle = item.bavu().arsl;
		Brush brush = BrushFactory.ahyg(item.bavu().arsy(), PathConverter.amfa(rectangle));
		context.__n6b86b273ff34fce19d6b804e(brush, rectangle);
		if (item.bavu().arsz().avpg())
		{
			context.__n6b86b273ff34fce19d6b804e(PenFactory.amig(item.bavu().arsz()), rectangle);
		}
		// Keeps the current hint so it can be put back after the text is drawn.
		TextRenderingHint textRenderingHint = model.__n0b918943df0962bc7a1824c0().__ne629fa6598d732768f7c726b();
		if (model.cxh().arsy().__nd4735e3a265e16eee03f5971() && item.bavu().arsy().__nd4735e3a265e16eee03f5971())
		{
			model.__n0b918943df0962bc7a1824c0().__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);
		}
		DrawRotatedText(model.__n0b918943df0962bc7a1824c0(), style.arsl, item.__nd4735e3a265e16eee03f5971(), item.__n6b86b273ff34fce19d6b804e(), style.__nc2356069e9d1e79ca9243781(), style.__n4e07408562bedb8b60ce05c1(), item.__n4e07408562bedb8b60ce05c1(), item.__n4b227777d4dd1fc61c6f884f());
		// Uses the same test as the block that set AntiAlias, so the saved hint is restored only
		// when it was changed.
		if (model.cxh().arsy().__nd4735e3a265e16eee03f5971() && style.arsy().__nd4735e3a265e16eee03f5971())
		{
			model.__n0b918943df0962bc7a1824c0().__n5feceb66ffc86f38d952786c(textRenderingHint);
		}
	}

	public static void DrawLayout(ChartModel2 model, ItemState2 state)
	{
		// Same fill, stroke and text steps as DrawContent, without the rendering-hint switch, and
		// skipped when the state's __n6b86b273ff34fce19d6b804e() is zero or
		// __ne7f6c011776e8db7cd330b54() is false.
		if ((int)state.__n6b86b273ff34fce19d6b804e() == 0)
		{
			return;
		}
		if (!state.__ne7f6c011776e8db7cd330b54())
		{
			return;
		}
		RenderContext3 context = model.__n0b918943df0962bc7a1824c0();
		BarStyle style = state.fgi();
		style.artf();
		Rectangle rectangle = style.arsl;
		Brush brush = BrushFactory.ahyg(style.arsy(), PathConverter.amfa(rectangle));
		context.__n6b86b273ff34fce19d6b804e(brush, rectangle);
		if (style.arsz().avpg())
		{
			context.__n6b86b273ff34fce19d6b804e(PenFactory.amig(style.arsz()), rectangle);
		}
		DrawRotatedText(model.__n0b918943df0962bc7a1824c0(), style.arsl, state.__nd4735e3a265e16eee03f5971(), state.__n4e07408562bedb8b60ce05c1(), style.__nc2356069e9d1e79ca9243781(), style.__n4e07408562bedb8b60ce05c1(), state.__n4b227777d4dd1fc61c6f884f(), state.__nef2d127de37b942baad06145());
	}

	public static Size MeasureItemSize(ChartModel2 model, ItemState2 state, SizeF maxSize, Rectangle bounds)
	{
		BarStyle style = state.fgi();
		Size size = new Size(0, 0);
		// When the guard fails, size stays 0×0.
		if ((int)state.__n6b86b273ff34fce19d6b804e() != 0 && state.__ne7f6c011776e8db7cd330b54())
		{
			size = TextMeasurer.vcw(model.__n0b918943df0962bc7a1824c0(), state.__nd4735e3a265e16eee03f5971(), state.__n4e07408562bedb8b60ce05c1(), style.__nc2356069e9d1e79ca9243781(), maxSize, state.__n4b227777d4dd1fc61c6f884f(), state.__nef2d127de37b942baad06145());
			style.artd(bounds.Width);
			style.__n5feceb66ffc86f38d952786c(bounds.Height);
		}
		// Runs on both paths, so a skipped item still gets a 0×0 size stored in its style.
		style.arsm.Size = size;
		return size;
	}

	public static Size MeasureTextSize(RenderContext3 context, LayoutItem item, SizeF maxSize)
	{
		Size result = TextMeasurer.vcw(context, item.__nd4735e3a265e16eee03f5971(), item.__n6b86b273ff34fce19d6b804e(), item.bavu().__nc2356069e9d1e79ca9243781(), maxSize, item.__n4e07408562bedb8b60ce05c1(), item.__n4b227777d4dd1fc61c6f884f());
		return result;
	}

	public static void DrawRotatedText(RenderContext3 context, Rectangle bounds, string text, int angle, Font font, Color color, TextAlignment horizontalAlignment, TextAlignment verticalAlignment)
	{
		StringFormat stringFormat = new StringFormat();
		stringFormat.Alignment = TextMeasurer.vcx(horizontalAlignment);
		stringFormat.LineAlignment = TextMeasurer.vcx(verticalAlignment);
		// Only exactly 0 and ±90 take the aligned paths; every other angle, including 45 or 180,
		// falls through to the general case.
		int absAngle = Math.Abs(angle);
		if (absAngle == 0)
		{
			context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), bounds, stringFormat);
			return;
		}
		if (absAngle == 90)
		{
			// The call receives the centre of bounds, and the later rectangle is laid out around
			// the origin.
			context.__n4e07408562bedb8b60ce05c1(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
			context.__n5feceb66ffc86f38d952786c(-angle);
			// Width and height swap, centred on the origin: bounds (10, 20, 100×40) gives centre
			// (60, 40) and a layout rectangle (-20, -50, 40×100).
			bounds = new Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
			context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), bounds, stringFormat);
			context.__n4e07408562bedb8b60ce05c1();
			return;
		}
		// Diagonal of the box, used as the measuring width. A 30×40 box gives 50.
		double num = Math.Sqrt(Math.Pow(bounds.Width, 2.0) + Math.Pow(bounds.Height, 2.0));
		// NoWrap keeps the text on one line, so the measured size is a single run.
		stringFormat.FormatFlags = StringFormatFlags.NoWrap;
		SizeF sizeF = context.__n5feceb66ffc86f38d952786c(text, font, (int)num, stringFormat);
		context.__n4e07408562bedb8b60ce05c1(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
		context.__n5feceb66ffc86f38d952786c(-angle);
		// The rectangle takes the measured text size, centred on the origin, instead of the box,
		// so the text can run past the box corners.
		RectangleF layoutRectangle = new RectangleF(-sizeF.Width / 2f, -sizeF.Height / 2f, sizeF.Width, sizeF.Height);
		context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), layoutRectangle, stringFormat);
		context.__n4e07408562bedb8b60ce05c1();
	}
}
