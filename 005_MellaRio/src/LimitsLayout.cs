/*
 * Stacks a body slot and a limit slot in a row: children of kind const_16 become limits, children
 * of kind const_8 become the body, and anything else throws. bodyFirst fixes the slot order at
 * construction and is kept in bool_3. vmethod_2 measures each limit and scales it by float_9
 * before base measurement, then derives the reference line from the body.
 */
using System;

internal partial class LimitsLayout : RowLayout2
{
	internal LimitsLayout(EquationNode node, bool bodyFirst) : base(node)
	{
		this.bool_3 = bodyFirst;
		this.class632_1 = new LayoutBox(node);
		this.class632_2 = new LayoutBox(node);
		if (bodyFirst)
		{
			base.vmethod_0(this.class632_1);
			base.vmethod_0(this.class632_2);
			return;
		}
		base.vmethod_0(this.class632_2);
		base.vmethod_0(this.class632_1);
	}

	internal override void vmethod_0(LayoutBox child)
	{
		switch (child.method_17().Context().Kind())
		{
		case ElementKind.const_16:
			this.AddLimit(child);
			return;
		case ElementKind.const_8:
			this.AddBody(child);
			return;
		}
		throw new ArgumentException("Cannot add child of this type to the UpperLimit/LowerLimit element. Only Argument and Limit parts are allowed.");
	}

	internal override void vmethod_2()
	{
		foreach (LayoutBox limit in this.class632_2.method_15())
		{
			limit.method_0();
			limit.method_5(this.float_9, this.float_9);
		}
		base.vmethod_2();
		// When the body is first, its reference is used as is. Otherwise the limit slot's height
		// is added, so a limit 8 high and a body reference of 10 give 18.
		this.method_10((this.bool_3 ? this.class632_1.method_9() : (this.class632_2.method_26().Height + this.class632_1.method_9())));
	}

	/// <summary>
	/// AddBody and AddLimit skip the kind check; BigOperatorLayout calls them directly.
	/// </summary>
	internal void AddBody(LayoutBox child)
	{
		this.class632_1.vmethod_0(child);
	}

	internal void AddLimit(LayoutBox child)
	{
		this.class632_2.vmethod_0(child);
	}
}
