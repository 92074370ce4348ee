/// <summary>
/// Holds an AttrList created for a context and owner, together with a Tracker record and a Dirty
/// flag, and copies its settings onto other objects. The private Traverse(AttrList) always copies
/// the alignment to the target. Only when that alignment is Center does it also copy the fill: it
/// sets the target's fill kind to Solid, Texture or Gradient to match and copies the matching part,
/// and for any other kind it sets BitFormat.Png and copies the bbfh part. The public overloads
/// apply this to the two attribute lists of a block or record and then pass Dirty on. A ColorLayer
/// is treated as an AttrList itself, and Tracker is passed on only when it is non-null.
/// </summary>
internal class NodeWrapper
{
	private AttrList attributes;

	internal AttributeRecord Tracker;

	internal bool Dirty;

	internal NodeWrapper(WorkbookContext2 context, object owner)
	{
		this.attributes = new AttrList(context, owner);
	}

	internal AttrList GetAttributes()
	{
		return this.attributes;
	}

	internal void SetAttributes(AttrList value)
	{
		this.attributes = value;
	}

	internal CellAlignment2 GetAlignment()
	{
		return this.attributes.ors();
	}

	internal void SetAlignment(CellAlignment2 value)
	{
		this.attributes.orp(value);
	}

	private void Traverse(AttrList target)
	{
		target.orp(this.attributes.ors());
		if (this.attributes.ors() != CellAlignment2.Center)
		{
			return;
		}
		if (this.attributes.oru().bbfe() == FillKind.Solid)
		{
			target.oru().bbfb(FillKind.Solid);
			target.oru().bbff().tvk(this.attributes.oru().bbff());
		}
		else if (this.attributes.oru().bbfe() == FillKind.Texture)
		{
			target.oru().bbfb(FillKind.Texture);
			target.oru().bbfi().abbz(this.attributes.oru().bbfi());
		}
		else if (this.attributes.oru().bbfe() == FillKind.Gradient)
		{
			target.oru().bbfb(FillKind.Gradient);
			target.oru().bbfg().agie(this.attributes.oru().bbfg());
		}
		else
		{
			target.oru().bbfb(BitFormat.Png);
			target.oru().bbfh().auia(this.attributes.oru().bbfh());
		}
	}

	internal void Traverse(BlockContext block)
	{
		this.Traverse(block.rla());
		this.Traverse(block.rky());
		block.rlz(this.Dirty);
	}

	internal void Traverse(CellRecord3 record)
	{
		this.Traverse(record.auji());
		this.Traverse(record.aujq());
		record.auks(this.Dirty);
	}

	internal void Traverse(CellRecord7 record)
	{
		this.Traverse(record.abeg());
		this.Traverse(record.abee());
		record.abdz(this.Dirty);
	}

	internal void Traverse(ColorLayer layer)
	{
		this.Traverse((AttrList)layer);
		this.Traverse(layer.osc());
	}

	internal void Traverse(AttributeBuilder builder, WorkbookContext3 context)
	{
		this.Traverse(builder.agiz());
		this.Traverse(builder.agiy());
	}

	internal void Traverse(AttributeRecord record)
	{
		if (this.Tracker != null)
		{
			record.arfo(this.Tracker);
		}
	}

	internal void Traverse(StyleBundle bundle)
	{
		this.Traverse(bundle.Format());
		this.Traverse(bundle.Borders());
	}
}
