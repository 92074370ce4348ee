/*
 * Lays out a radical from three slots added in order: the degree (class632_1, kind const_7), the
 * drawn sign (class632_3) and the radicand (class632_2, kind const_8). Other kinds throw.
 * vmethod_2 measures the slots, draws the sign to fit the radicand, shrinks a non-empty degree and
 * sets the radicand's reference, then hands off to base measurement.
 */
using System;
using System.Drawing;

internal partial class RadicalLayout : LayoutBox
{
	internal RadicalLayout(EquationNode node) : base(node)
	{
		this.class632_1 = new LayoutBox(node);
		this.class632_2 = new LayoutBox(node, false);
		this.class632_3 = new LayoutBox(node);
		base.vmethod_0(this.class632_1);
		base.vmethod_0(this.class632_3);
		base.vmethod_0(this.class632_2);
	}

	internal override void vmethod_0(LayoutBox child)
	{
		ElementKind kind;
		kind = child.method_17().Context().Kind();
		if (kind != ElementKind.const_7)
		{
			if (kind == ElementKind.const_8)
			{
				this.class632_2.vmethod_0(child);
				return;
			}
			throw new ArgumentException("Cannot add child of this type to the Radical element. Only Argument and Degree parts are allowed.");
		}
		this.class632_1.vmethod_0(child);
	}

	internal override void vmethod_2()
	{
		this.class632_1.method_0();
		this.class632_2.method_0();
		this.class632_3.method_0();
		this.DrawRadicalSign();
		if (this.class632_1.method_26().Width > 0f)
		{
			RectangleF bounds = this.class632_1.method_26();
			// A degree with positive width loses half of method_80 from its width, takes its full
			// height as its reference, and is halved in scale. For example, width 10 with
			// method_80 of 12 gives 4 before scaling.
			float width = bounds.Width - this.method_16().method_80() / 2f;
			this.class632_1.method_27(new RectangleF(bounds.X, bounds.Y, width, bounds.Height));
			this.class632_1.method_10(this.class632_1.method_26().Height);
			this.class632_1.method_5(0.5f, 0.5f);
		}
		// The radicand's reference is half its height.
		this.class632_2.method_10(this.class632_2.method_26().Height / 2f);
		base.vmethod_2();
	}

	private void DrawRadicalSign()
	{
		spr䎠 font = ((spr䣁)spr䢹.ᜄ()).ᜀ(this.method_20(), this.method_16().method_80(), FontStyle.Regular);
		SizeF signSize = font.ᜂ('√'.ToString());
		// The stroke width is method_80 divided by 30, so 15 gives 0.5.
		float lineWidth = this.method_16().method_80() / 30f;
		float height = this.class632_2.method_26().Height * 1.1f;
		PointF barEnd = new PointF(this.class632_2.method_26().Width + signSize.Width, 0f);
		PointF barStart = new PointF(signSize.Width, 0f);
		// The sign is four joined segments. With a glyph 10 wide and a radicand 30 wide and 20
		// high, the overbar runs from (40,0) back to (10,0), then down to (6,22). From there it
		// rises by half of font.ᜑ() to x 2, and ends at x 0.
		PointF tickBottom = new PointF(signSize.Width * 0.6f, height);
		PointF tickTop = new PointF(signSize.Width * 0.2f, height - font.ᜑ() / 2f);
		PointF hookEnd = new PointF(0f, height - font.ᜑ() * 0.8f / 2f);
		spr䟞 sign = new spr䟞();
		sign.ᜀ(new spr䎰(new spr䎲(this.method_19()), lineWidth));
		spr䟟 bar = spr䟟.ᜀ(barEnd, barStart);
		spr䟟 longStroke = spr䟟.ᜀ(barStart, tickBottom);
		spr䟟 shortStroke = spr䟟.ᜀ(tickBottom, tickTop);
		spr䟟 hook = spr䟟.ᜀ(tickTop, hookEnd);
		sign.ᜀ(bar);
		sign.ᜀ(longStroke);
		sign.ᜀ(shortStroke);
		sign.ᜀ(hook);
		spr䟞 thickStroke = new spr䟞();
		// The short stroke is drawn again in its own shape at twice the stroke width.
		thickStroke.ᜀ(new spr䎰(new spr䎲(this.method_19()), lineWidth * 2f));
		thickStroke.ᜀ(shortStroke.ᜂ());
		this.class632_3.method_14().ᜀ(sign);
		this.class632_3.method_14().ᜀ(thickStroke);
		// The sign slot is only as wide as the glyph, so the overbar extends over the radicand
		// that follows.
		this.class632_3.method_27(new RectangleF(this.class632_3.method_26().X, this.class632_3.method_26().Y, signSize.Width, height));
	}
}
