/*
 * Holds one entry made of a double value, an optional text and an aik category. The constructors
 * fill these from a given number or from a range, and Matches looks only at the stored value.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal class CellEntry3
{

	private double cellValue;

	private string cellText;

	private aik cellCategory;

	internal double Value
	{
		get
		{
			return this.cellValue;
		}
		set
		{
			this.cellValue = value;
		}
	}

	internal string Text
	{
		get
		{
			return this.cellText;
		}
		set
		{
			this.cellText = value;
		}
	}

	internal aik Category
	{
		get
		{
			return this.cellCategory;
		}
		set
		{
			this.cellCategory = value;
		}
	}

	internal CellEntry3()
	{
		this.cellCategory = aik.ᜀ;
	}

	internal CellEntry3(CellSpan span, double value)
	{
		this.cellValue = value;
		this.cellCategory = aik.ᜀ;
	}

	/// <summary>
	/// Unlike the other constructors, this one leaves the category at its default rather than
	/// setting aik.ᜀ.
	/// </summary>
	internal CellEntry3(CellRange2 range, int index)
	{
		int num = 9;
		this.cellValue = range.ovb();
		this.cellText = string.Concat(RecordTableEnumerator.b("", num), anc.ᜀ(index));
	}

	/// <summary>
	/// double.Equals treats NaN as equal to NaN, which == would not.
	/// </summary>
	internal bool Matches(CellSpan span, double value)
	{
		return this.cellValue.Equals(value);
	}
}
