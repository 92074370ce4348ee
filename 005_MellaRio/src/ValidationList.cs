/*
 * A list-style drawing shape of kind const_18. Its items come either from an explicit Items array
 * or from a cell range encoded in formulaBytes. Setting Formula compiles the text into bytes and
 * clears Items, so afterwards the item count and selected text are read from the referenced range
 * on whichever sheet the formula names. The selection is stored as a ushort plus a flag, with -1
 * meaning no selection. Setting SelectedIndex also writes the 1-based position into a linked cell
 * when one exists.
 */
using System;
using System.Runtime.CompilerServices;
using LanvoDex.Lists;
using MellaRio;
using spire.license;
using MellaRio.Core;
using MellaRio.Core.Parser;
using MellaRio.Core.Subtotal;
using MellaRio.Core.MetaData;
using MellaRio.Core.Carto;
using MellaRio.Core.Excel;
using MellaRio.Core.OleLink;
using MellaRio.Core.Formulas;
using MellaRio.Core.Coding;
using MellaRio.Core.Connections2007;
using MellaRio.Core.Security;
using MellaRio.Core.FormatParser;
using MellaRio.Core.IO;
using MellaRio.Core.QueryParser;
using MellaRio.Core.Spreadsheet.NamedRanges;
using MellaRio.Core.Spreadsheet.DHtml;
using MellaRio.Core.Localization;
using MellaRio.Core.RawRecord;
using MellaRio.Core.Spreadsheet.PivotTable;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.HtmlExport;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Parser.Utilities;
using MellaRio.Core.Parser.Calculation;
	
internal class ValidationList : ChartObject
{
	private object tag;
	private byte[] formulaBytes;
	internal string[] Items;
	/// <summary>
	/// selectedIndex is meaningful only while hasSelection is true; every reader checks the flag
	/// first.
	/// </summary>
	private ushort selectedIndex;
	private bool hasSelection;
	private bool showDropdown;
	private ushort dropDownLines = 8;
	internal ValidationList(DrawingObjectCollection shapes) : base(shapes, ShapeKind4.const_18, (object) shapes)
	{
		this.dropDownLines = (ushort) 8;
		this.hasSelection = false;
		return;
	}
	internal ValidationList(DrawingObjectCollection shapes, object tagValue) : base(shapes, ShapeKind4.const_18, (object) shapes)
	{
		this.tag = tagValue;
		this.method_62().method_8().method_2(true);
		return;
	}
	[SpecialName]
	internal object get_Tag()
	{
		return this.tag;
	}
	[SpecialName]
	public string get_Formula()
	{
		if (this.formulaBytes == null)
		{
			return null;
		}
		// The bytes are decoded back to text, and a leading '=' is stripped, so "=A1:A5" would
		// come back as "A1:A5".
		string formula = this.method_60().method_8().method_4(0, this.formulaBytes.Length, this.formulaBytes, 0, 0, false);
		if (formula != null && formula != "" && formula[0] == '=')
		{
			return formula.Substring(1);
		}
		return formula;
	}
	[SpecialName]
	public void set_Formula(string value)
	{
		bool isValid;
		byte[] bytes;
		int nameIndex;
		// Null or empty text clears formulaBytes but leaves Items as they are.
		if (value != null && !(value == ""))
		{
			isValid = false;
			try
			{
				// If compilation reports the text as not valid, it is looked up as a name instead.
				bytes = FormulaCompiler.smethod_2(this.method_60(), this.method_61().method_127(), value, false, true, false, out isValid);
				if (isValid)
				{
					this.formulaBytes = bytes;
				}
				else
				{
					// The second element of the lookup result is the name's index, or -1 when no
					// name matches.
					nameIndex = this.method_60().method_13().method_24(this.method_61().method_127(), value, false, false)[1];
					if (nameIndex != -1)
					{
						// Builds a 5-byte token: byte 35, then the first two bytes BitConverter
						// yields for nameIndex + 1, and the last two bytes left zero. For example,
						// nameIndex 4 stores the value 5.
						bytes = new byte[5];
						bytes[0] = 35;
						System.Array.Copy((System.Array) System.BitConverter.GetBytes(nameIndex + 1), 0, (System.Array) bytes, 1, 2);
						this.formulaBytes = bytes;
					}
					else
					{
						this.formulaBytes = null;
					}
				}
			}
			catch
			{
				// Any exception from compiling or from the name lookup falls back to
				// method_92().method_3 on the text with "=" put back in front.
				this.formulaBytes = this.method_60().method_92().method_3("=" + value, 0, 0, AnchorSide.Code0, WrapMode4.Code0, false, false);
			}
			// Items is dropped after any non-empty assignment, even when formulaBytes ended up
			// null, so item data then comes only from the formula.
			this.Items = null;
			return;
		}
		this.formulaBytes = null;
	}
	[SpecialName]
	internal byte[] get_FormulaBytes()
	{
		return this.formulaBytes;
	}
	[SpecialName]
	internal void set_FormulaBytes(byte[] value)
	{
		this.formulaBytes = value;
	}
	[SpecialName]
	internal CellArea2 GetRange()
	{
		bool isAbsolute;
		return RangeResolver.smethod_3(this.method_60(), this.formulaBytes, 0, 0, 0, out isAbsolute);
	}
	[SpecialName]
	internal int get_ItemCount()
	{
		if (this.Items != null)
		{
			return this.Items.Length;
		}
		if (this.formulaBytes == null)
		{
			return 0;
		}
		CellArea2 range = this.GetRange();
		return range.EndRow - range.StartRow + 1;
	}
	[SpecialName]
	public int get_SelectedIndex()
	{
		if (!this.hasSelection)
		{
			return - 1;
		}
		return (int) this.selectedIndex;
	}
	[SpecialName]
	public void set_SelectedIndex(int index)
	{
		Cell linkedCell;
		// The linked cell stores the position 1-based, so index 2 writes 3; a negative index
		// clears the cell's value.
		if (this.method_198() != null)
		{
			linkedCell = this.method_200();
			if (linkedCell != null)
			{
				if (index >= 0)
				{
					linkedCell.SetIntValue(index + 1);
				}
				else
				{
					linkedCell.vmethod_1(null);
				}
			}
		}
		if (index == -1)
		{
			this.hasSelection = false;
			return;
		}
		// Accepted indexes run from 0 to 65535 and must be below ItemCount. With no Items and no
		// formula the count is 0, so every non-negative index throws.
		if (index >= 0 && index <= 65535)
		{
			if (index >= this.get_ItemCount())
			{
				throw new System.ArgumentException("Invalid selected index.");
			}
		}
		else 
		{
			throw new System.ArgumentException("Invalid selected index.");
		}
		this.selectedIndex = (ushort) index;
		this.hasSelection = true;
	}
	/// <summary>
	/// Skips the range check and the linked cell. The ushort cast wraps large values, so 70000 is
	/// stored as 4464.
	/// </summary>
	internal void SelectIndexUnchecked(int index)
	{
		this.selectedIndex = (ushort) index;
		this.hasSelection = true;
	}
	[SpecialName]
	public string get_SelectedText()
	{
		// An Items entry is used only when the stored index is inside the array. Otherwise the
		// text falls through to the referenced cell, and "" is returned when there is none.
		if (this.Items != null && this.hasSelection && (int) this.selectedIndex < this.Items.Length)
		{
			return this.Items[(int) this.selectedIndex];
		}
		Cell cell = this.GetSelectedRun();
		if (cell != null)
		{
			return cell.GetDisplayText();
		}
		return "";
	}
	[SpecialName]
	internal Cell GetSelectedRun()
	{
		// Reads the cell at the selected offset inside the formula's range. It returns null when
		// there is no formula or no selection.
		if (this.formulaBytes != null && this.hasSelection)
		{
			Worksheet3 sheet = this.method_61().method_10();
			bool isAbsolute;
			CellArea2 range = RangeResolver.smethod_3(this.method_60(), this.formulaBytes, 0, 0, 0, out isAbsolute);
			int referenceIndex = CellUtil.smethod_5(this.method_60(), this.formulaBytes, 0);
			// A formula that references another sheet is resolved through method_45 to a sheet
			// position. A position outside the workbook's sheet count gives null rather than
			// reading the current sheet.
			if (referenceIndex != -1)
			{
				int sheetIndex = this.method_60().method_45().method_16(referenceIndex);
				if (sheetIndex >= 0 && sheetIndex < this.method_60().Count)
				{
					sheet = this.method_60().method_35(sheetIndex).method_10();
				}
				else
				{
					return null;
				}
			}
			// The row is the range start plus the selection and the column is the range's first
			// column, so StartRow 10 with index 2 reads row 12.
			return sheet.FetchCellOrNull(range.StartRow + (int) this.selectedIndex, range.StartColumn, false);
		}
		return null;
	}
	[SpecialName]
	public bool get_ShowDropdown()
	{
		return this.showDropdown;
	}
	[SpecialName]
	public void set_ShowDropdown(bool value)
	{
		this.showDropdown = value;
	}
	[SpecialName]
	public int get_DropDownLines()
	{
		return ( int) this.dropDownLines;
	}
	[SpecialName]
	public void set_DropDownLines(int value)
	{
		// The ushort cast wraps out-of-range values, so -1 is stored and read back as 65535.
		this.dropDownLines = (ushort) value;
	}
	internal void CopyFrom(ValidationList source, CopyContext context)
	{
		this.method_46(source, context);
		this.dropDownLines = source.dropDownLines;
		this.showDropdown = source.showDropdown;
		// The source's bytes are passed through ObjectCopier along with both objects' method_60
		// values, not assigned directly.
		this.formulaBytes = ObjectCopier.smethod_0(source.method_60(), this.method_60(), source.formulaBytes, 0, 0, 0);
		this.selectedIndex = source.selectedIndex;
		this.hasSelection = source.hasSelection;
		// The Items array is shared with the source, not cloned. When the source has no Items,
		// this list keeps its own.
		if (source.Items != null)
		{
			this.Items = source.Items;
		}
		return;
	}
}
