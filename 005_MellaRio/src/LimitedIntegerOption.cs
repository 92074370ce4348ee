/// <summary>
/// Cell target whose four numeric settings accept only values from 0 to 4000 inclusive and silently
/// ignore any others. Its data series format is built lazily on the first request. It also keeps a
/// selection index that starts at -1 and is stored without checks.
/// </summary>
internal class LimitedIntegerOption : CellTarget
{
	private int selection = -1;

	internal LimitedIntegerOption(SheetContext context)
		: base(context)
	{
		qns(CellKind3.Default);
	}

	public override int GetOffset()
	{
		return qpd();
	}

	public override void SetOffset(int value)
	{
		// Out-of-range input is dropped without error: SetOffset(4001) or SetOffset(-1) leaves the
		// stored offset unchanged. The same rule holds for spacing, weight and scale.
		if (value >= 0 && value <= 4000)
		{
			qpc(value);
		}
	}

	public override int GetSpacing()
	{
		return qpf();
	}

	public override void SetSpacing(int value)
	{
		if (value >= 0 && value <= 4000)
		{
			qpe(value);
		}
	}

	public override int GetWeight()
	{
		return qpg();
	}

	public override void SetWeight(int value)
	{
		if (value >= 0 && value <= 4000)
		{
			qph(value);
		}
	}

	public override int GetScale()
	{
		return qpj();
	}

	public override void SetScale(int value)
	{
		if (value >= 0 && value <= 4000)
		{
			qpi(value);
		}
	}

	public override CellFormat6 GetDataSeries()
	{
		// Built only on the first call and cached in qnj, so later changes to qnk or qnl do not
		// affect a format that is already built.
		if (qnj == null)
		{
			qnj = new CellFormat6(qoh().qtc(), null, true);
			qnj.whj(10.0);
			// A qnk of -1 means there is no source index: the format keeps its defaults and gets a
			// fresh comment only when qnl is set.
			if (qnk != -1)
			{
				CellFormat6 stylePr = qoh().qtc().sfa(qnk);
				qnj.whx(stylePr);
				qnj.wgw.gpy(true);
				CellComment comment = qoh().quc(qnk);
				if (comment != null)
				{
					// The found comment is copied into a new CellComment through acpb instead of
					// being attached directly.
					CellComment copy = new CellComment(comment.acpa, 0, false);
					copy.acpb(comment);
					qnj.who(copy);
				}
				else if (qnl)
				{
					qnj.who(new CellComment(qoh(), 10, true));
				}
			}
			else if (qnl)
			{
				qnj.who(new CellComment(qoh(), 10, true));
			}
		}
		return qnj;
	}

	internal int GetSelection()
	{
		return selection;
	}

	internal void SetSelection(int value)
	{
		selection = value;
	}

	internal void CopyFrom(LimitedIntegerOption source)
	{
		// Delegates to the qns overload that takes another instance; the private selection field
		// is not copied here.
		qns(source);
	}
}
