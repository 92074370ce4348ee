/*
 * Copies one cell's field settings into a record and back. ReadFrom builds a record from a
 * CellInfo, WriteTo pushes a record's values into a CellInfo, and MatchesRecord compares two
 * records. Text and Label pass through ValueConverter2 in both directions, and the column is
 * remapped so the two methods reverse each other.
 */
using System;

internal class SheetFieldRecord
{
	internal string Text;

	internal string Label;

	internal int Column;

	internal bool IsRelative;

	internal int Extent;

	internal bool IsHidden;

	internal ReferenceInfo Reference;

	internal FormatInfo PrimaryFormat;

	internal FormatInfo SecondaryFormat;

	internal SheetFieldRecord()
	{
		this.Text = null;
		this.Label = null;
		this.Column = 0;
		this.IsRelative = false;
		this.Extent = 0;
		this.IsHidden = false;
	}

	/// <summary>
	/// Extent and the two format fields are not compared, so records that differ only there count
	/// as matching.
	/// </summary>
	internal bool MatchesRecord(SheetFieldRecord other)
	{
		if (this.Text != other.Text)
		{
			return false;
		}
		if (this.Label != other.Label)
		{
			return false;
		}
		if (this.IsRelative != other.IsRelative)
		{
			return false;
		}
		if (this.IsHidden != other.IsHidden)
		{
			return false;
		}
		if (this.Column != other.Column)
		{
			return false;
		}
		return this.Reference == other.Reference;
	}

	/// <summary>
	/// A null Text or Label and a zero or negative Extent leave the cell's current values in place.
	/// Relative, hidden, column and reference are written on every call.
	/// </summary>
	internal void WriteTo(CellInfo cell, bool extended)
	{
		if (this.Text != null)
		{
			cell.SetPrimaryFormat(ValueConverter2.FromText(this.Text));
		}
		if (this.Label != null)
		{
			cell.SetSecondaryFormat(ValueConverter2.FromLabel(this.Label));
		}
		if (this.Extent > 0)
		{
			// The extended flag selects which extent setter receives the value.
			if (extended)
			{
				cell.SetExtendedExtent(this.Extent);
			}
			else
			{
				cell.SetExtent(this.Extent);
			}
		}
		cell.SetRelative(this.IsRelative);
		cell.SetHidden(this.IsHidden);
		// This reverses ReadFrom's mapping, with 255 left as is. For example, a cell column of -5
		// is read as 90 - (-5) = 95, and 95 is written back as 90 - 95 = -5.
		if (this.Column != 255 && this.Column > 90)
		{
			cell.SetColumn(90 - this.Column);
		}
		else
		{
			cell.SetColumn(this.Column);
		}
		cell.SetReference(this.Reference);
	}

	internal static SheetFieldRecord ReadFrom(CellInfo cell)
	{
		bool hasContent = cell.HasContent();
		if (!hasContent)
		{
			// An empty cell falls back to the owner's item at the cell's own index. Index 0 and
			// out-of-range indexes skip the fallback.
			int index = cell.GetIndex();
			if (index > 0 && index < cell.GetOwner().GetItems().Count)
			{
				CellInfo item = cell.GetOwner().GetItems().GetItem(index);
				hasContent = item.HasContent();
			}
		}
		if (!hasContent)
		{
			// Returns null when neither the cell nor that item has content.
			return null;
		}

		SheetFieldRecord record = new SheetFieldRecord();
		if (cell.IsRecord(RecordKind.Text))
		{
			record.Text = ValueConverter2.ToText(cell.GetPrimaryFormat());
		}
		if (cell.IsRecord(RecordKind.Label))
		{
			record.Label = ValueConverter2.ToLabel(cell.GetSecondaryFormat());
		}
		int column = cell.GetColumn();
		if (column < 0)
		{
			record.Column = 90 - column;
		}
		else
		{
			record.Column = column;
		}
		record.IsRelative = cell.GetRelative();
		record.Extent = cell.GetExtent();
		record.IsHidden = cell.GetHidden();
		record.Reference = cell.GetReference();
		// The raw formats are stored alongside the converted Text and Label values.
		record.PrimaryFormat = cell.GetPrimaryFormat();
		record.SecondaryFormat = cell.GetSecondaryFormat();
		return record;
	}
}
