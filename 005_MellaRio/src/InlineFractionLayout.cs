/*
 * Lays out a fraction as one table row of two cells: children of kind const_14 fill the first cell
 * and children of kind const_8 the second, and other kinds throw. The column spacing is a fifth of
 * the resolved method_80 value. After base arrangement, the reference line is copied from the row.
 */
using System;

internal partial class InlineFractionLayout : TableLayout
{
	internal InlineFractionLayout(EquationNode node) : base(node, 2)
	{
		class632_1 = new LayoutBox(node);
		class632_2 = new LayoutBox(node);
		MatrixRowLayout row = new MatrixRowLayout(this, node);
		row.vmethod_0(class632_1);
		row.vmethod_0(class632_2);
		base.vmethod_0(row);
		this.method_33(node.ResolveEntries().method_80() / 5f);
	}

	internal override void vmethod_0(LayoutBox child)
	{
		ElementKind kind;
		kind = child.method_17().Context().Kind();
		if (kind != ElementKind.const_8)
		{
			if (kind == ElementKind.const_14)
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
		base.vmethod_1();
		this.method_10(((LayoutBox)this.method_15()[0]).method_9());
	}
}
