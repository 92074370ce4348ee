/*
 * Lays out a fraction from two slot boxes: children of kind const_12 fill class632_1 and children
 * of kind const_11 fill class632_2, and any other kind throws. vmethod_1 picks an arrangement from
 * the element's role: stacked with a bar, stacked without, linear with a slash, or skewed across a
 * two-by-two table. Each arrangement wraps the slots in a new container added through
 * base.vmethod_0, arranges it, then sets the reference line and draws any rule with DrawLine.
 * method_1 runs after whichever arrangement was chosen.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class FractionLayout : LayoutBox
{
	internal FractionLayout(EquationNode node) : base(node)
	{
		class632_1 = new LayoutBox(node, false);
		class632_2 = new LayoutBox(node, false);
	}

	internal override void vmethod_0(LayoutBox child)
	{
		ElementKind kind;
		kind = child.method_17().Context().Kind();
		if (kind != ElementKind.const_11)
		{
			if (kind == ElementKind.const_12)
			{
				class632_1.vmethod_0(child);
				return;
			}
			throw new ArgumentException("Fraction element error.");
		}
		class632_2.vmethod_0(child);
	}

	protected override void vmethod_1()
	{
		switch (this.FractionElement().Role())
		{
			case ElementRole.const_0:
			// Unknown roles fall back to the barred stacked layout, the same as const_0.
			default:
				this.ArrangeStacked(true);
				break;
			case ElementRole.const_1:
				this.ArrangeLinear();
				break;
			case ElementRole.const_2:
				this.ArrangeStacked(false);
				break;
			case ElementRole.const_3:
				this.ArrangeSkewed();
				break;
		}
		this.method_1();
	}

	private void ArrangeStacked(bool drawBar)
	{
		RowLayout2 row = new RowLayout2(this.method_17());
		base.vmethod_0(row);
		row.vmethod_0(class632_1);
		row.vmethod_0(class632_2);
		base.vmethod_1();
		// The reference line sits at the first slot's height plus half the row spacing. For
		// example, a top 12 high with spacing 4 gives 14.
		this.method_10(class632_1.method_26().Height + row.method_34() / 2f);
		if (drawBar)
		{
			float offset = 1f;
			// The bounds grow by 2 and every child shifts right by 1. For a content width W, the
			// bar then runs from 1 to W+1 and leaves one empty unit at each side.
			this.method_27(new RectangleF(this.method_26().X, this.method_26().Y, this.method_26().Width + 2f, this.method_26().Height));
			foreach (LayoutBox box in this.method_15())
			{
				// A transform is created on demand so the shift has something to append to.
				if (spr䎮.ᜁ(box.method_14().ᜄ(), null))
				{
					box.method_14().ᜀ(new spr䎮());
				}
				box.method_14().ᜄ().ᜁ(offset, 0f, MatrixOrder.Append);
			}
			// The bar is drawn one line thickness away from the reference line.
			this.DrawLine(offset, this.method_9() + this.LineThickness(), this.method_26().Width - offset, this.method_9() + this.LineThickness());
		}
		if (this.method_17().HasMultipleSignificantAncestors())
		{
			// The whole box is scaled by float_5 on both axes only when the node has multiple
			// significant ancestors.
			this.method_5(float_5, float_5);
		}
	}

	private void ArrangeSkewed()
	{
		// The column spacing is half of method_80. The top row holds the first slot and an empty
		// box, and the bottom row holds an empty box and the second slot, which places them
		// diagonally.
		float spacing = this.method_16().method_80() / 2f;
		TableLayout table = new TableLayout(this.method_17(), 2);
		table.method_33(spacing);
		base.vmethod_0(table);
		MatrixRowLayout topRow = new MatrixRowLayout(table, this.method_17());
		table.vmethod_0(topRow);
		MatrixRowLayout bottomRow = new MatrixRowLayout(table, this.method_17());
		table.vmethod_0(bottomRow);
		topRow.vmethod_0(class632_1);
		topRow.vmethod_0(new LayoutBox(this.method_17()));
		bottomRow.vmethod_0(new LayoutBox(this.method_17()));
		bottomRow.vmethod_0(class632_2);
		base.vmethod_1();
		this.method_10(class632_1.method_26().Height);
		// The line y = float_4·x + intercept passes through the middle of the column gap at the
		// reference height. For example, with float_4 of -2, a first slot 10 wide and 12 high, and
		// spacing 4, the intercept is 36. The start point (y 20 when the second slot is 12 high)
		// then gives x 8, and the end point (y 4) gives x 16.
		float intercept = this.method_9() - (class632_1.method_26().Width + spacing / 2f) * float_4;
		float startY = class632_1.method_26().Height + class632_2.method_26().Height * 2f / 3f;
		float endY = class632_1.method_26().Height * 1f / 3f;
		float startX = (startY - intercept) / float_4;
		float endX = (endY - intercept) / float_4;
		this.DrawLine(startX, startY, endX, endY);
	}

	private void ArrangeLinear()
	{
		this.class632_1.method_0();
		this.class632_2.method_0();
		float numeratorBaseline = this.class632_1.method_9();
		float denominatorDescent = this.class632_2.method_26().Height - this.class632_2.method_9();
		// The slot with less room is padded so that the first slot's reference equals the second
		// slot's descent. The second slot grows at the bottom, or the first slot grows and its
		// reference moves down by the same amount.
		if (numeratorBaseline > denominatorDescent)
		{
			this.class632_2.method_27(new RectangleF(0f, 0f, this.class632_2.method_26().Width, this.class632_2.method_26().Height + (numeratorBaseline - denominatorDescent)));
		}
		else if (numeratorBaseline < denominatorDescent)
		{
			this.class632_1.method_27(new RectangleF(0f, 0f, this.class632_1.method_26().Width, this.class632_1.method_26().Height + (denominatorDescent - numeratorBaseline)));
			this.class632_1.method_10(this.class632_1.method_9() + (denominatorDescent - numeratorBaseline));
		}
		// After padding, both values equal some d, so the slash runs from 5/6 to 1/6 of 2d. For
		// example, with d 6, a first slot 8 wide and float_4 of -2, it runs from (8,10) to (12,2).
		float startY = (this.class632_1.method_9() + (this.class632_2.method_26().Height - this.class632_2.method_9())) * 5f / 6f;
		float endY = (this.class632_1.method_9() + (this.class632_2.method_26().Height - this.class632_2.method_9())) * 1f / 6f;
		float startX = this.class632_1.method_26().Width;
		float intercept = startY - this.class632_1.method_26().Width * float_4;
		float endX = (endY - intercept) / float_4;
		TableLayout table = new TableLayout(this.method_17(), 2);
		// The column spacing equals the slash's horizontal run, 4 in that example, so the second
		// slot starts where the slash ends.
		table.method_33(endX - startX);
		base.vmethod_0(table);
		MatrixRowLayout row = new MatrixRowLayout(table, this.method_17());
		table.vmethod_0(row);
		row.vmethod_0(this.class632_1);
		row.vmethod_0(this.class632_2);
		base.vmethod_1();
		this.method_10(this.class632_1.method_9());
		this.DrawLine(startX, startY, endX, endY);
	}

	private void DrawLine(float x1, float y1, float x2, float y2)
	{
		// Each call adds a separate shape holding one segment, built with a spr䎰 from method_19()
		// and the current line thickness.
		spr䟞 shape = new spr䟞();
		shape.ᜀ(new spr䎰(new spr䎲(this.method_19()), this.LineThickness()));
		spr䟟 line = spr䟟.ᜀ(new PointF(x1, y1), new PointF(x2, y2));
		shape.ᜀ(line);
		this.method_14().ᜀ(shape);
	}

	[System.Runtime.CompilerServices.SpecialName]
	private ReferenceElement FractionElement()
	{
		return (ReferenceElement)this.method_17().Context();
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float LineThickness()
	{
		// The line thickness is one twentieth of method_80; for example, 12 gives 0.6.
		return this.method_16().method_80() / 20f;
	}
}
