/*
 * Lays out a large operator whose body is a single text element built from the brace element's
 * symbol, with limits added as children. The body comes after the limit slot only when the
 * element's placement is PositionKind.const_1. vmethod_0 accepts only children of kind const_8,
 * and it sends them to the limit slot. After base measurement, vmethod_2 adjusts the row spacing
 * for symbols whose value lies between 9180 and 9183 inclusive.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BigOperatorLayout : LimitsLayout
{
	internal BigOperatorLayout(EquationNode node) : base(node, !(((BraceElement)node.Context()).Placement() == PositionKind.const_1))
	{
		BraceElement element = (BraceElement)node.Context();
		// The body is added through AddBody, so it skips the kind check in vmethod_0.
		TextElement symbol = new TextElement(node.imethod_0(), element.Symbol().ToString(), node.ResolveEntries());
		this.AddBody(symbol);
	}

	internal override void vmethod_0(LayoutBox child)
	{
		if (child.method_17().Context().Kind() != ElementKind.const_8)
		{
			throw new ArgumentException("Group Char error.");
		}
		this.AddLimit(child);
	}

	internal override void vmethod_2()
	{
		base.vmethod_2();
		if (this.IsHorizontalBracket())
		{
			if (!(((BraceElement)this.method_17().Context()).Placement() == PositionKind.const_1))
			{
				_ = this.method_15()[1];
				LayoutBox body = this.method_15()[0] as LayoutBox;
				RectangleF bounds = body.method_26();
				// With the body first, the spacing is minus the body's height plus
				// method_18().ᜏ(). For example, a 20-high body with ᜏ() of 4 gives -16, so the
				// next slot overlaps the body.
				this.method_35(-bounds.Height + body.method_18().ᜏ());
				return;
			}
			_ = this.method_15()[0];
			LayoutBox lowerBody = this.method_15()[1] as LayoutBox;
			if (spr䎮.ᜁ(lowerBody.method_14().ᜄ(), null))
			{
				lowerBody.method_14().ᜀ(new spr䎮());
			}
			// With the limit first, index 1 is the body. It is moved up by ᜏ(), appended after any
			// existing transform, before the same spacing rule is applied.
			lowerBody.method_14().ᜄ().ᜁ(0f, -lowerBody.method_18().ᜏ(), MatrixOrder.Append);
			RectangleF lowerBounds = lowerBody.method_26();
			this.method_35(-lowerBounds.Height + lowerBody.method_18().ᜏ());
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	private bool IsHorizontalBracket()
	{
		BraceElement element = (BraceElement)this.method_17().Context();
		if (element.Symbol() >= 9180 && element.Symbol() <= 9183)
		{
			return true;
		}
		return false;
	}
}
