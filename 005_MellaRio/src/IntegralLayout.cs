/*
 * Lays out an integral-like operator: the sign text goes in class632_3, kind const_25 in
 * class632_1, kind const_24 in class632_2 and any other kind in class632_4. The constructor builds
 * the structure once. Either the sign is stacked between the two limit slots inside class636_0, or
 * the sign is placed beside class636_0, which holds both limits; class632_4 follows in either
 * case. vmethod_2 measures class632_4, sizes and adds the sign, scales the limits and positions
 * class636_0, in that order, before base measurement.
 */
using System.Drawing.Drawing2D;

internal partial class IntegralLayout : LayoutBox
{
	internal IntegralLayout(EquationNode node) : base(node)
	{
		this.class583_0 = (IntegralElement)node.Context();
		// bool_3 caches whether the node has multiple significant ancestors; both the structure
		// choice and the sign size depend on it.
		this.bool_3 = node.HasMultipleSignificantAncestors();
		this.class636_0 = new RowLayout2(node);
		this.class632_1 = new LayoutBox(node);
		this.class632_2 = new LayoutBox(node);
		this.class632_3 = new LayoutBox(node);
		this.class632_4 = new LayoutBox(node);
		if (this.UsesSideLimits())
		{
			this.BuildSideLayout();
			return;
		}
		this.BuildStackedLayout();
	}

	internal override void vmethod_0(LayoutBox child)
	{
		switch (child.method_17().Context().Kind())
		{
		case ElementKind.const_24:
			this.class632_2.vmethod_0(child);
			return;
		case ElementKind.const_25:
			this.class632_1.vmethod_0(child);
			return;
		}
		this.class632_4.vmethod_0(child);
	}

	internal override void vmethod_2()
	{
		this.class632_4.method_0();
		CharacterFormat format = (CharacterFormat)this.method_17().ResolveEntries().method_47();
		if (this.class583_0.ShowLimits())
		{
			// When ShowLimits() is true, the sign size comes from spr㾐.ᜃ applied to class632_4's
			// height. Otherwise the size is kept when bool_3 is set and doubled when it is not, so
			// 10 becomes 20.
			format.method_81(spr㾐.ᜃ((double)this.class632_4.method_26().Height));
		}
		else
		{
			format.method_81(this.bool_3 ? format.method_80() : (format.method_80() * 2f));
		}
		this.class632_3.vmethod_0(new TextElement(this.method_17().imethod_0(), this.class583_0.Sign().ToString(), format));
		this.class632_3.method_0();
		// The sign's reference is half its height, so its midpoint is what lines up.
		this.class632_3.method_10(this.class632_3.method_26().Height / 2f);
		// The limits are scaled before arranging, because both arrangements read the limit slots'
		// heights and references.
		this.ScaleLimits();
		if (this.UsesSideLimits())
		{
			this.ArrangeSideLimits();
		}
		else
		{
			this.ArrangeStackedLimits();
		}
		base.vmethod_2();
	}

	private void BuildStackedLayout()
	{
		this.class636_0.vmethod_0(this.class632_1);
		this.class636_0.vmethod_0(this.class632_3);
		this.class636_0.vmethod_0(this.class632_2);
		base.vmethod_0(this.class636_0);
		base.vmethod_0(this.class632_4);
	}

	private void BuildSideLayout()
	{
		this.class636_0.vmethod_0(this.class632_1);
		this.class636_0.vmethod_0(this.class632_2);
		base.vmethod_0(this.class632_3);
		base.vmethod_0(this.class636_0);
		base.vmethod_0(this.class632_4);
	}

	private void ArrangeStackedLimits()
	{
		this.class636_0.method_0();
		// In the stacked form, the reference is the upper slot's height plus the sign's reference,
		// so the column lines up on the sign.
		this.class636_0.method_10(this.class632_1.method_26().Height + this.class632_3.method_9());
	}

	private void ArrangeSideLimits()
	{
		float limitsHeight = this.class632_1.method_26().Height - this.class632_1.method_9() + this.class632_2.method_9();
		// The limits column is padded when the sign is taller than the upper slot's descent plus
		// the lower slot's reference. For example, a sign 30 high with an upper descent of 3 and a
		// lower reference of 9 gives a gap of 18.
		float gap = this.class632_3.method_26().Height - limitsHeight;
		if (gap > 0f)
		{
			this.class636_0.method_35(gap);
		}
		foreach (object row in this.class636_0.method_15())
		{
			((MatrixRowLayout)row).SetAlignment(ColumnAlignment.const_2);
		}
		if (this.IsIntegralSign())
		{
			MatrixRowLayout lowerRow = this.class636_0.method_15()[1] as MatrixRowLayout;
			if (spr䎮.ᜁ(lowerRow.method_14().ᜄ(), null))
			{
				lowerRow.method_14().ᜀ(new spr䎮());
			}
			// For signs in the 8747–8755 range, the lower row moves left by half of method_18().ᜁ
			// for the '∫' string.
			lowerRow.method_14().ᜄ().ᜁ(-this.class632_3.method_18().ᜁ('∫'.ToString()) / 2f, 0f, MatrixOrder.Append);
		}
		this.class636_0.method_0();
		// The reference is the upper slot's reference plus half the sign's height.
		this.class636_0.method_10(this.class632_1.method_9() + this.class632_3.method_26().Height / 2f);
	}

	private void ScaleLimits()
	{
		// Each limit is measured and then scaled by float_4. The slots are re-measured afterwards
		// so their bounds reflect the scaled children.
		foreach (LayoutBox upper in this.class632_1.method_15())
		{
			upper.method_0();
			upper.method_5(this.float_4, this.float_4);
		}
		foreach (LayoutBox lower in this.class632_2.method_15())
		{
			lower.method_0();
			lower.method_5(this.float_4, this.float_4);
		}
		this.class632_1.method_0();
		this.class632_2.method_0();
	}

	[System.Runtime.CompilerServices.SpecialName]
	private bool IsIntegralSign()
	{
		if (this.class583_0.Sign() >= 8747 && this.class583_0.Sign() <= 8755)
		{
			return true;
		}
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private bool UsesSideLimits()
	{
		// const_1 always puts the limits beside the sign. const_0 does so for signs in the range
		// or when bool_3 is set. const_2 and unknown styles do so only when bool_3 is set.
		switch (this.class583_0.Style())
		{
		case IntegralKind.const_0:
			if (this.IsIntegralSign())
			{
				return true;
			}
			return this.bool_3;
		case IntegralKind.const_1:
			return true;
		case IntegralKind.const_2:
		default:
			return this.bool_3;
		}
	}
}
