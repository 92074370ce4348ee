/// <summary>
/// Adds a label style and an optional legend style to BaseSettings. The label style is created
/// along with the settings, while the legend is created lazily on the first Legend access. Assign
/// copies the base settings and labels, and copies the legend only when the source has one.
/// </summary>
internal class LayoutSettings : BaseSettings
{
	private WorkbookContext2 context;

	internal CellFormat6 labelStyle;

	protected LegendStyle legend;

	internal LayoutSettings(WorkbookContext2 context)
		: base(context, context)
	{
		this.context = context;
		labelStyle = new CellFormat6(context, this);
	}

	public CellFormat6 Labels
	{
		get
		{
			return labelStyle;
		}
		set
		{
			labelStyle = value;
		}
	}

	internal void Assign(LineWriter source)
	{
		base.CopyFrom((BaseSettings)source);
		labelStyle.CopyFrom(((LayoutSettings)source).labelStyle);
		if (source.legend != null)
		{
			legend = new LegendStyle(context, (object)this, CellKind2.Legend);
			legend.CopyFrom(source.legend);
		}
	}

	internal LegendStyle Legend
	{
		get
		{
			if (legend == null)
			{
				legend = new LegendStyle(context, (object)this, CellKind2.Legend);
			}
			return legend;
		}
	}
}
