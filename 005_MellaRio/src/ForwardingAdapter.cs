/// <summary>
/// Exposes a ColumnInfo through the spr3829 members by passing each call straight to it. Flag is
/// always 0, and CanEdit ignores its context and is true only when scl() returns 0 or 1.
/// </summary>
internal class ForwardingAdapter : spr3829
{
	private ColumnInfo columnInfo;

	public ForwardingAdapter(ColumnInfo info)
	{
		columnInfo = info;
	}

	public ContextFlag Flag
	{
		get
		{
			return 0;
		}
	}

	public void Apply(EvalContext context)
	{
		columnInfo.sbp(context);
	}

	public bool CanEdit(EvalContext context)
	{
		switch (columnInfo.scl())
		{
		case 0:
		case 1:
			return true;
		default:
			return false;
		}
	}

	public bool Contains(EvalContext context)
	{
		return columnInfo.sai(context);
	}

	public void SetValue(CellValue3 value, EvalContext context, bool flag)
	{
		columnInfo.sai(value, context, flag);
	}

	public CellValue3 GetValue(EvalContext context)
	{
		return columnInfo.sam(context);
	}

	public CellValue3 Create(EvalContext context)
	{
		return CellFactory.arcw(columnInfo.sbg(), context);
	}
}
