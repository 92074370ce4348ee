/// <summary>
/// Converts stored text measurements into integers scaled by 4000 and writes them onto a row, a
/// sheet's cell block, a column, an interval element or a grid. The nine string fields are shared
/// state that must be set before any Write method runs. In each method, a measurement text is
/// applied only when it is non-null and its matching value field is empty. An exactly empty
/// StateKey either sets an extra flag or, for the sheet, picks which setters receive the numbers.
/// </summary>
internal class PageLayoutWriter
{
	internal string StateKey;
	internal string FirstValue;
	internal string SecondValue;
	internal string ThirdValue;
	internal string FourthValue;
	internal string HeightText;
	internal string WidthText;
	internal string OffsetText;
	internal string SpanText;
	internal void WriteRowLayout(Workbook5 workbook, sprᾄ row)
	{
		// Only an exactly empty StateKey sets the flag; a null StateKey compares unequal to "" and
		// leaves the flag untouched.
		if (this.StateKey == "")
		{
			row.jcg(true);
		}
		// When First and Second are both null or empty, height and width are written with both
		// flags cleared, and the method returns early.
		if (this.FirstValue == null || this.FirstValue == "")
		{
			if (this.SecondValue == null || this.SecondValue == "")
			{
				if (this.HeightText != null)
				{
					// Adding 0.5 before the int cast rounds non-negative results to the nearest
					// integer. For example, if ᝍ returns 0.00015, then 0.6 + 0.5 = 1.1, which
					// truncates to 1.
					row.ᜎ((int)(ValueConverter2.ᝍ(this.HeightText) * 4000.0 + 0.5));
					row.jcu(false);
					row.jcl(false);
				}
				if (this.WidthText != null)
				{
					row.ᜍ((int)(ValueConverter2.ᝍ(this.WidthText) * 4000.0 + 0.5));
					row.jcw(false);
					row.jcm(false);
				}
				return;
			}
		}
		if (this.FirstValue == "" && this.SecondValue == "")
		{
			row.jcx(false);
			if (this.HeightText != null)
			{
				row.ᜎ((int)(ValueConverter2.ᝍ(this.HeightText) * 4000.0 + 0.5));
				row.jcu(false);
				row.jcl(true);
			}
			if (this.WidthText != null)
			{
				row.ᜍ((int)(ValueConverter2.ᝍ(this.WidthText) * 4000.0 + 0.5));
				row.jcw(false);
				row.jcm(true);
			}
		}
	}
	internal void WriteSheetLayout(Workbook5 workbook)
	{
		// The block is fetched once, and every write below goes to that same block.
		CellBlock block = workbook.jgb();
		// With an empty StateKey, height and width go straight into the mty and mtz fields and
		// offset and span go through ᜁ and ᜀ. Otherwise the ᜎ, ᜍ, ᜅ and ᜆ setters are used, the
		// same ones the column writer uses.
		if (this.StateKey == "")
		{
			// First must be exactly "" here, so null skips height, while Third and Fourth below
			// accept null as well.
			if (this.FirstValue == "" && this.HeightText != null)
			{
				block.mty = (int)(ValueConverter2.ᝍ(this.HeightText) * 4000.0 + 0.5);
				block.jcu(false);
				block.jcl(true);
			}
			if (this.SecondValue == "" && this.WidthText != null)
			{
				block.mtz = (int)(ValueConverter2.ᝍ(this.WidthText) * 4000.0 + 0.5);
				block.jcw(false);
				block.jcm(true);
			}
			if ((this.ThirdValue == null || this.ThirdValue == "") && this.OffsetText != null)
			{
				block.ᜁ((int)(4000.0 * ValueConverter2.ᝍ(this.OffsetText) + 0.5));
				block.jcn(false);
			}
			if ((this.FourthValue == null || this.FourthValue == "") && this.SpanText != null)
			{
				block.ᜀ((int)(4000.0 * ValueConverter2.ᝍ(this.SpanText) + 0.5));
				block.jco(false);
			}
		}
		else
		{
			if (this.FirstValue == "" && this.HeightText != null)
			{
				block.ᜎ((int)(ValueConverter2.ᝍ(this.HeightText) * 4000.0 + 0.5));
				block.jcu(false);
				block.jcl(true);
			}
			if (this.SecondValue == "" && this.WidthText != null)
			{
				block.ᜍ((int)(ValueConverter2.ᝍ(this.WidthText) * 4000.0 + 0.5));
				block.jcw(false);
				block.jcm(true);
			}
			if ((this.ThirdValue == null || this.ThirdValue == "") && this.OffsetText != null)
			{
				block.ᜅ((int)(4000.0 * ValueConverter2.ᝍ(this.OffsetText) + 0.5));
				block.jcn(false);
			}
			if ((this.FourthValue == null || this.FourthValue == "") && this.SpanText != null)
			{
				block.ᜆ((int)(4000.0 * ValueConverter2.ᝍ(this.SpanText) + 0.5));
				block.jco(false);
			}
		}
		// ORs 24 (bits 8 and 16) into the byte read from ᝈ, keeping its other bits, whether or not
		// any measurement was written.
		workbook.ᜀ((byte)(workbook.ᝈ() | 24));
	}
	internal void WriteColumnLayout(Workbook5 workbook, ColumnRecord column)
	{
		if (this.StateKey == "")
		{
			column.jcg(true);
		}
		if (this.FirstValue == "" && this.HeightText != null)
		{
			column.ᜎ((int)(ValueConverter2.ᝍ(this.HeightText) * 4000.0 + 0.5));
			column.jcu(false);
			column.jcl(true);
		}
		if (this.SecondValue == "" && this.WidthText != null)
		{
			column.ᜍ((int)(ValueConverter2.ᝍ(this.WidthText) * 4000.0 + 0.5));
			column.jcw(false);
			column.jcm(true);
		}
		if ((this.ThirdValue == null || this.ThirdValue == "") && this.OffsetText != null)
		{
			column.ᜅ((int)(ValueConverter2.ᝍ(this.OffsetText) * 4000.0 + 0.5));
			column.jcn(false);
		}
		if ((this.FourthValue == null || this.FourthValue == "") && this.SpanText != null)
		{
			column.ᜆ((int)(ValueConverter2.ᝍ(this.SpanText) * 4000.0 + 0.5));
			column.jco(false);
		}
	}
	internal void WriteIntervalLayout(Workbook5 workbook, ElementBuilder element)
	{
		// Unlike the other writers, null and "" are treated alike and both flags are cleared. The
		// values go through IExtendedRecord's members.
		if ((this.FirstValue == null || this.FirstValue == "") && this.HeightText != null)
		{
			((IExtendedRecord)element).ᜉ((int)(ValueConverter2.ᝍ(this.HeightText) * 4000.0 + 0.5));
			element.jcu(false);
			element.jcl(false);
		}
		if ((this.SecondValue == null || this.SecondValue == "") && this.WidthText != null)
		{
			((IExtendedRecord)element).ᜏ((int)(ValueConverter2.ᝍ(this.WidthText) * 4000.0 + 0.5));
			element.jcw(false);
			element.jcm(false);
		}
		// Runs every time, even when neither measurement was present.
		element.ᜂ(ReservedRecordIds.ᜉ);
	}
	internal void WriteGridLayout(Workbook5 workbook, sprἇ grid)
	{
		if (this.StateKey == "")
		{
			grid.jcg(true);
		}
		// The grid takes only height and width; offset and span texts are ignored.
		if (this.FirstValue == "" && this.HeightText != null)
		{
			grid.ᜎ((int)(ValueConverter2.ᝍ(this.HeightText) * 4000.0 + 0.5));
			grid.jcu(false);
			grid.jcl(true);
		}
		if (this.SecondValue == "" && this.WidthText != null)
		{
			grid.ᜍ((int)(ValueConverter2.ᝍ(this.WidthText) * 4000.0 + 0.5));
			grid.jcw(false);
			grid.jcm(true);
		}
	}
}
