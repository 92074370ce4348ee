internal partial class GridCell : LayoutNode
{
	private int pendingIndex = -1;

	/// <summary>
	/// New cells start in CellMode.const_0; position, size and surface state come from the
	/// LayoutNode field defaults.
	/// </summary>
	internal GridCell(ChartModel2 chart) : base(chart)
	{
		this.SetCellMode(global::CellMode.const_0);
	}

	public override int Left()
	{
		return this.GetLeft();
	}

	/// <summary>
	/// Values outside 0 to 4000 are dropped silently. An accepted value goes through SetLeft, so
	/// unlike the base setter it leaves layoutValid, leftFixed, stylesChanged and sizeDirty
	/// unchanged. Top, Width and Height below follow the same rule.
	/// </summary>
	public override void Left(int value)
	{
		if (value >= 0 && value <= 4000)
		{
			this.SetLeft(value);
		}
	}

	public override int Top()
	{
		return this.GetTop();
	}

	public override void Top(int value)
	{
		if (value >= 0 && value <= 4000)
		{
			this.SetTop(value);
		}
	}

	public override int Width()
	{
		return this.GetWidth();
	}

	public override void Width(int value)
	{
		if (value >= 0 && value <= 4000)
		{
			this.SetWidth(value);
		}
	}

	public override int Height()
	{
		return this.GetHeight();
	}

	public override void Height(int value)
	{
		if (value >= 0 && value <= 4000)
		{
			this.SetHeight(value);
		}
	}

	/// <summary>
	/// This differs from the base build in two ways. With no source index the surface gets no base
	/// font from the selection state. A fresh DataLabel4 is attached when hasSurface is set,
	/// including when the source index finds no connector. The field is read directly, not through
	/// the virtual HasSurface.
	/// </summary>
	public override FontRecord BuildSurface()
	{
		if (base.surface == null)
		{
			base.surface = new FontRecord(base.OwnerDocument().get_Workbook(), null, true);
			base.surface.method_44(10.0);
			if (this.sourceIndex != -1)
			{
				FontRecord c = base.OwnerDocument().get_Workbook().method_105(this.sourceIndex);
				base.surface.method_55(c);
				base.surface.class2360_0.method_6(true);
				DataLabel4 source = base.OwnerDocument().FindConnectorById(this.sourceIndex);
				if (source != null)
				{
					DataLabel4 copy = new DataLabel4(source.class2010_0, 0, false);
					copy.method_1(source);
					base.surface.method_6(copy);
				}
				else if (this.hasSurface)
				{
					base.surface.method_6(new DataLabel4(base.OwnerDocument(), 10, true));
				}
			}
			else if (this.hasSurface)
			{
				base.surface.method_6(new DataLabel4(base.OwnerDocument(), 10, true));
			}
		}
		return base.surface;
	}

	internal int PendingIndex()
	{
		return this.pendingIndex;
	}

	internal void PendingIndex(int value)
	{
		this.pendingIndex = value;
	}

	/// <summary>
	/// Copies only the LayoutNode state; pendingIndex keeps this cell's own value.
	/// </summary>
	internal void CopyFrom(GridCell other)
	{
		base.CopyFrom(other);
	}
}
