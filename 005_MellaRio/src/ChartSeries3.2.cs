/*
 * Stores one chart series' settings for a cell record: position, gap width, alignment, visibility,
 * the enabled flag, the category and value ranges, and data labels. Formula text set through the
 * public formula properties is first normalized, then parsed into a range using the owner's
 * context. Blank text clears the range instead. The data-label collection is created only when
 * first asked for, or when CopyFrom brings labels over from another series.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal class ChartSeries3 : AttributeRecord
{
	private CellRecord3 owner;

	private CellDataType3 position = CellDataType3.Auto;

	private double gapWidth;

	private LevelKind alignment = LevelKind.Center;

	private bool visible = true;

	private bool enabled = true;

	private CellRange6 categoryReference;

	private CellRange6 valueReference;

	private DataLabelCollection dataLabels;

	/// <summary>
	/// The base constructor call dereferences owner, so owner must not be null. Visibility can only
	/// be set here or by CopyFrom.
	/// </summary>
	internal ChartSeries3(CellRecord3 owner, bool visible)
		: base(owner.aujw().aksz(), owner)
	{
		this.owner = owner;
		this.visible = visible;
	}

	/// <summary>
	/// Labels are rebuilt as a new collection bound to this series and then filled from the source.
	/// If the source has no labels, this series keeps whatever labels it already had.
	/// </summary>
	internal void CopyFrom(ChartSeries3 source)
	{
		arfo(source);
		position = source.position;
		gapWidth = source.gapWidth;
		alignment = source.alignment;
		valueReference = source.valueReference;
		categoryReference = source.categoryReference;
		enabled = source.enabled;
		visible = source.visible;
		if (source.dataLabels != null)
		{
			dataLabels = new DataLabelCollection(owner.aujl().akun().mkq(), this, FormatGroup.DataLabel);
			dataLabels.fmr(source.dataLabels);
		}
	}

	public CellDataType3 Position
	{
		get
		{
			return position;
		}
		set
		{
			position = value;
		}
	}

	public LevelKind Alignment
	{
		get
		{
			return alignment;
		}
		set
		{
			alignment = value;
		}
	}

	internal void SetAlignment(LevelKind value)
	{
		alignment = value;
	}

	public double GapWidth
	{
		get
		{
			return gapWidth;
		}
		set
		{
			// Only negative widths are rejected. Zero is accepted.
			if (value < 0.0)
			{
				throw new ArgumentException(RecordTableEnumerator.b("舾楤⁘敮慧楴敶", 16));
			}
			gapWidth = value;
		}
	}

	/// <summary>
	/// Unlike the GapWidth setter, this has no range check, so internal callers can store negative
	/// widths.
	/// </summary>
	internal void SetGapWidth(double value)
	{
		gapWidth = value;
	}

	internal bool Visible
	{
		get
		{
			return visible;
		}
	}

	public bool Enabled
	{
		get
		{
			return enabled;
		}
		set
		{
			enabled = value;
		}
	}

	public string CategoryFormula
	{
		get
		{
			return categoryReference?.__ne7f6c011776e8db7cd330b54();
		}
		set
		{
			string text = NormalizeFormula(value);
			// Null, whitespace-only text or a lone "=" all reach this branch and clear the
			// category range.
			if (text == null || text == "")
			{
				categoryReference = null;
			}
			else
			{
				categoryReference = CellRangeParser.apju(owner.aujx(), owner.aujy(), text);
			}
		}
	}

	/// <summary>
	/// Trims the text and strips one leading '='. For example, "  =A1:A5 " becomes "A1:A5", "==A1"
	/// becomes "=A1", and "=" or "   " becomes null.
	/// </summary>
	private string NormalizeFormula(string formula)
	{
		if (formula == null)
		{
			return null;
		}
		formula = formula.Trim();
		if (formula == "")
		{
			return null;
		}
		if (formula[0] == '=')
		{
			formula = formula.Substring(1);
			if (formula == "")
			{
				return null;
			}
		}
		return formula;
	}

	internal CellRange6 CategoryReference
	{
		get
		{
			return categoryReference;
		}
		set
		{
			categoryReference = value;
		}
	}

	public string ValueFormula
	{
		get
		{
			if (valueReference != null)
			{
				return valueReference.__ne7f6c011776e8db7cd330b54();
			}
			return null;
		}
		set
		{
			string text = NormalizeFormula(value);
			if (text == null || text == "")
			{
				valueReference = null;
			}
			else
			{
				valueReference = CellRangeParser.apju(owner.aujx(), owner.aujy(), text);
			}
		}
	}

	internal CellRange6 ValueReference
	{
		get
		{
			return valueReference;
		}
		set
		{
			valueReference = value;
		}
	}

	internal CellRecord3 Owner
	{
		get
		{
			return owner;
		}
	}

	/// <summary>
	/// Created lazily on first access, so reading this property always allocates a collection if
	/// none exists yet.
	/// </summary>
	internal DataLabelCollection DataLabels
	{
		get
		{
			if (dataLabels == null)
			{
				dataLabels = new DataLabelCollection(owner.aujl().akun().mkq(), this, FormatGroup.DataLabel);
			}
			return dataLabels;
		}
	}
}
