/*
 * Gathers typed attribute entries from a chart series and later writes them back onto a series.
 * ApplyOptions reads the series flags and records a pattern, a line colour, a gradient or fill
 * colours, and border colours. It keeps a colour only when IsMatch accepts it. TryBuild walks the
 * entries in insertion order and assigns each value back, casting Value according to Kind. Entries
 * are appended without removing duplicates, so a lookup by kind returns the first match while
 * TryBuild lets the last one win.
 */
using System.Collections;

internal class EntryCollection : CollectionBase
{
	/// <summary>
	/// Adds the other collection's Entry references in order; the Entry objects are shared with it,
	/// not cloned.
	/// </summary>
	public void AppendAll(EntryCollection other)
	{
		InnerList.AddRange(other.InnerList);
	}

	public int Add(Entry entry)
	{
		InnerList.Add(entry);
		return Count - 1;
	}

	public int Add(AttributeKind kind, object value)
	{
		Entry entry = new Entry();
		entry.Kind = kind;
		entry.Value = value;
		InnerList.Add(entry);
		return Count - 1;
	}

	public Entry this[int index]
	{
		get
		{
			return (Entry)InnerList[index];
		}
	}

	/// <summary>
	/// Linear search that returns the first entry of the given kind, or null when there is none;
	/// later entries of the same kind are never returned here.
	/// </summary>
	public Entry this[AttributeKind kind]
	{
		get
		{
			for (int i = 0; i < Count; i++)
			{
				if (this[i].Kind == kind)
				{
					return this[i];
				}
			}
			return null;
		}
	}

	/// <summary>
	/// True only for an RGB colour whose value, resolved against the workbook theme, is absent from
	/// the workbook palette; every other channel yields false, so such colours are never recorded.
	/// </summary>
	internal bool IsMatch(WorkbookContext4 workbook, ColorRecord color)
	{
		ColorChannel channel = color.GetChannel();
		switch (channel)
		{
		case ColorChannel.Rgb:
			return !workbook.GetPalette().Contains(color.Resolve(workbook.GetTheme()));
		default:
			return false;
		}
	}

	internal void ApplyOptions(ChartSeries series)
	{
		WorkbookContext4 workbook = series.GetWorkbook();
		// A pattern is recorded only when its flag is set and its value is above 15; a value of 15
		// or below adds nothing.
		if (series.HasFlag(RecordFlag.Pattern) && series.GetPattern() > 15)
		{
			Add(AttributeKind.Pattern, series.GetPattern());
		}
		if (series.HasFlag(RecordFlag.LineColor) && IsMatch(workbook, series.GetLine().Color))
		{
			Add(AttributeKind.LineColor, series.GetLine().Color);
		}
		// A gradient takes precedence: when the series is a gradient, the separate fore and back
		// colours are not recorded even if the Fill flag is set.
		if (series.IsGradient())
		{
			GradientElement gradient = new GradientElement(null, null);
			gradient.ConfigureGradient(ColorKind3.TwoColor, series.ForeColor, 0d, series.BackColor, series.GetGradientStyle(), series.GetGradientVariant());
			Add(AttributeKind.Gradient, gradient);
		}
		else if (series.HasFlag(RecordFlag.Fill))
		{
			if (series.HasFlag(RecordFlag.ForeColor) && IsMatch(workbook, series.ForeColor))
			{
				Add(AttributeKind.ForeColor, series.ForeColor);
			}
			if (series.HasFlag(RecordFlag.BackColor) && IsMatch(workbook, series.BackColor))
			{
				Add(AttributeKind.BackColor, series.BackColor);
			}
		}
		// Without the Borders flag, none of the per-side border colours are examined.
		if (!series.HasFlag(RecordFlag.Borders))
		{
			return;
		}
		if (series.HasFlag(RecordFlag.TopBorder) && IsMatch(workbook, series.GetBorders().GetBorder(AccessFlags.Top).Color))
		{
			Add(AttributeKind.TopBorderColor, series.GetBorders().GetBorder(AccessFlags.Top).Color);
		}
		if (series.HasFlag(RecordFlag.RightBorder) && IsMatch(workbook, series.GetBorders().GetBorder(AccessFlags.Right).Color))
		{
			Add(AttributeKind.RightBorderColor, series.GetBorders().GetBorder(AccessFlags.Right).Color);
		}
		if (series.HasFlag(RecordFlag.BottomBorder) && IsMatch(workbook, series.GetBorders().GetBorder(AccessFlags.Bottom).Color))
		{
			Add(AttributeKind.BottomBorderColor, series.GetBorders().GetBorder(AccessFlags.Bottom).Color);
		}
		if (series.HasFlag(RecordFlag.LeftBorder) && IsMatch(workbook, series.GetBorders().GetBorder(AccessFlags.Left).Color))
		{
			Add(AttributeKind.LeftBorderColor, series.GetBorders().GetBorder(AccessFlags.Left).Color);
		}
		// Only one diagonal colour is stored; TryBuild applies it to both the DiagonalDown and
		// DiagonalUp borders.
		if (series.HasFlag(RecordFlag.DiagonalBorder) && IsMatch(workbook, series.GetBorders().GetDiagonalColor()))
		{
			Add(AttributeKind.DiagonalBorderColor, series.GetBorders().GetDiagonalColor());
		}
	}

	/// <summary>
	/// Applies the entries in list order, so a later entry of the same kind overwrites an earlier
	/// one. Returns true only when a LineColor or LineMode entry was present.
	/// </summary>
	internal bool TryBuild(ChartSeries series)
	{
		bool result = false;
		for (int i = 0; i < Count; i++)
		{
			Entry entry = this[i];
			switch (entry.Kind)
			{
			case AttributeKind.ForeColor:
				series.ForeColor = (ColorRecord)entry.Value;
				break;
			case AttributeKind.BackColor:
				series.BackColor = (ColorRecord)entry.Value;
				break;
			case AttributeKind.Gradient:
			{
				GradientElement gradient = (GradientElement)entry.Value;
				// The gradient paints itself onto the series using the workbook theme instead of
				// setting a single colour field.
				gradient.Render(series, series.GetWorkbook().GetTheme());
				break;
			}
			case AttributeKind.BottomBorderColor:
				series.GetBorders().GetBorder(AccessFlags.Bottom).Color = (ColorRecord)entry.Value;
				break;
			case AttributeKind.LeftBorderColor:
				series.GetBorders().GetBorder(AccessFlags.Left).Color = (ColorRecord)entry.Value;
				break;
			case AttributeKind.TopBorderColor:
				series.GetBorders().GetBorder(AccessFlags.Top).Color = (ColorRecord)entry.Value;
				break;
			case AttributeKind.RightBorderColor:
				series.GetBorders().GetBorder(AccessFlags.Right).Color = (ColorRecord)entry.Value;
				break;
			case AttributeKind.DiagonalBorderColor:
				series.GetBorders().GetBorder(AccessFlags.DiagonalDown).Color = (ColorRecord)entry.Value;
				series.GetBorders().GetBorder(AccessFlags.DiagonalUp).Color = (ColorRecord)entry.Value;
				break;
			case AttributeKind.Other:
				break;
			case AttributeKind.LineColor:
				result = true;
				series.GetLine().Color = (ColorRecord)entry.Value;
				break;
			case AttributeKind.LineMode:
			{
				result = true;
				int mode = (int)entry.Value;
				// A mode of 1 sets a single line and 2 a double line; any other value leaves the
				// line kind unchanged but still makes the result true.
				switch (mode)
				{
				case 1:
					series.GetLine().SetKind(SpanKind.Single);
					break;
				case 2:
					series.GetLine().SetKind(SpanKind.Double);
					break;
				}
				break;
			}
			case AttributeKind.Pattern:
				// The cast expects a boxed short; unboxing a value stored as another numeric type
				// throws InvalidCastException.
				series.SetPattern((short)entry.Value);
				break;
			}
		}
		return result;
	}
}
