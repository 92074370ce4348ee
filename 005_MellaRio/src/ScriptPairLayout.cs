internal partial class ScriptPairLayout : LayoutBox
{
	/// <summary>
	/// The one-argument form puts the scripts before the base when the node's element kind is
	/// const_26.
	/// </summary>
	internal ScriptPairLayout(EquationNode node) : this(node, node.Context().Kind() == ElementKind.const_26)
	{
	}

	internal ScriptPairLayout(EquationNode node, bool scriptsFirst) : base(node)
	{
		this.class632_1 = new LayoutBox(node);
		this.class636_0 = new RowLayout2(node);
		this.class632_2 = new LayoutBox(node);
		this.class632_3 = new LayoutBox(node);
		this.class636_0.vmethod_0(this.class632_3);
		this.class636_0.vmethod_0(this.class632_2);
		if (scriptsFirst)
		{
			base.vmethod_0(this.class636_0);
			base.vmethod_0(this.class632_1);
			return;
		}
		base.vmethod_0(this.class632_1);
		base.vmethod_0(this.class636_0);
	}

	internal override void vmethod_0(LayoutBox child)
	{
		// Kind const_24 goes to class632_2, kind const_25 to class632_3, and any other kind to the
		// base slot, so no kind is rejected.
		ElementKind kind = child.method_17().Context().Kind();
		if (kind != ElementKind.const_24)
		{
			if (kind == ElementKind.const_25)
			{
				this.class632_3.vmethod_0(child);
				return;
			}
			this.class632_1.vmethod_0(child);
			return;
		}
		this.class632_2.vmethod_0(child);
	}

	internal override void vmethod_2()
	{
		this.class632_2.method_0();
		this.class632_3.method_0();
		this.class632_1.method_0();
		float scriptsHeight = this.class632_3.method_26().Height - this.class632_3.method_9() + this.class632_2.method_9();
		// The scripts column is spaced apart when the base is taller than the upper slot's descent
		// plus the lower slot's reference. For example, a base 20 high, an upper slot 10 high with
		// reference 8, and a lower reference of 7 give 9 and a gap of 11.
		float gap = this.class632_1.method_26().Height - scriptsHeight;
		if (gap > 0f)
		{
			this.class636_0.method_35(gap);
		}
		this.class636_0.method_0();
		// The reference is the upper slot's reference plus half the base height.
		this.class636_0.method_10(this.class632_3.method_9() + this.class632_1.method_26().Height / 2f);
		if (this.IsOutsideScript())
		{
			// The scripts are scaled by float_4 only when IsOutsideScript finds no enclosing
			// script.
			this.class636_0.method_5(this.float_4, this.float_4);
		}
		this.method_4(this.class636_0);
		this.method_4(this.class632_1);
	}

	private bool IsOutsideScript()
	{
		EquationNode current = this.method_17();
		// The walk climbs through parents of NodeKind2.const_49. It returns false at a parent
		// whose element is of kind const_24 or const_25, and true at any other parent kind or at
		// the root.
		while (current.method_6() != null)
		{
			if (current.method_6().GetKind() == NodeKind2.const_49)
			{
				EquationNode parent = (EquationNode)current.method_6();
				if (parent.Context().Kind() == ElementKind.const_24 || parent.Context().Kind() == ElementKind.const_25)
				{
					return false;
				}
				current = parent;
				continue;
			}
			return true;
		}
		return true;
	}
}
