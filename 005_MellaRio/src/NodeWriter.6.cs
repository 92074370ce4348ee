/*
 * Helpers of NodeWriter that turn source spreadsheet objects into calls on destination objects.
 * Cell values are formatted to text or read as numbers, palette colors are unpacked and handed to
 * the writer, and border, fill, series and label settings are copied one property at a time. The
 * methods read shared class fields (palette, document, writer, isInitialized, useCache) instead of
 * taking them as parameters. WriteSeries relies on GetRangeValues to expand cell ranges.
 * WriteLabelOptions takes font and color either from text runs or from a related cell record.
 */
using System;
using System.Drawing;
using System.Collections;

internal partial class NodeWriter : IDisposable
{
	#region Functions

	/// <summary>
	/// Returns the plain text when the cell has no value or empty text. Otherwise it picks a format
	/// and applies it to the value, after converting date cells from a serial number to a DateTime.
	/// </summary>
	private string FormatCellText(CellValue2 a_cell)
	{
		if (a_cell.hdy == null || a_cell.Text() == "")
			return a_cell.Text();

		string format = a_cell.name;
		// An explicit format name wins. The index lookup runs only when no name is set and the
		// index is nonzero.
		if ((format == null || format == "") && a_cell.index != 0)
			format = palette.afok().zsf().oik(a_cell.index);

		switch (a_cell.dataType)
		{
			case CellKind6.Date:
				double doubleValue = 0d;
				try
				{
					// This cast unboxes, so a value boxed as any type other than double (an int,
					// say) throws, and the cell's plain text is returned instead.
					doubleValue = (double)a_cell.hdy;
				}
				catch
				{
					return a_cell.Text();
				}
				DateTime date = DateConverter.avgo(doubleValue, document.rps().lof().afok().zqz());
				// An empty format is passed on as null in both branches.
				if (format == "")
					format = null;
				FormatResult2 format2 = palette.afok().zsf().oik(format, (object)date, false);
				return format2.afwx();

			default:
				if (format == "")
					format = null;
				FormatResult2 format1 = palette.afok().zsf().oik(format, a_cell.hdy, false);
				return format1.afwx();
		}
	}

	/// <summary>
	/// Number cells always report success, using 0 when conversion fails. Date and Time cells
	/// succeed only with non-empty text, and their conversion errors are not caught. String cells
	/// fail.
	/// </summary>
	private bool TryGetNumber(CellValue2 a_cell, out double val)
	{
		switch (a_cell.dataType)
		{
			case CellKind6.Number:
				try{val = Convert.ToDouble(a_cell.hdy);}
				catch{val = 0;}
				return true;

			case CellKind6.Date:
			case CellKind6.Time:
				if (a_cell.Text() != string.Empty)
				{
					val = Convert.ToDouble(a_cell.hdy);
					return true;
				}
				val = 0;
				return false;

			case CellKind6.String:
				val = 0;
				return false;

			// Any other kind counts as numeric with value 0, so callers see a zero rather than a
			// missing value.
			default:
				val = 0;
				return true;
		}
	}

	/// <summary>
	/// Linear scan comparing each value with Equals. Returns the first matching key in Hashtable
	/// enumeration order, which is unspecified, or null when nothing matches.
	/// </summary>
	private object FindKeyByValue(Hashtable loHash,object snRef)
	{
		foreach(DictionaryEntry item in loHash)
		{
			if(item.Value.Equals(snRef))
				return item.Key;
		}
		return null;	
	}

	private void WritePalette(WorkbookContext3 a_Options)
	{
		int i=0;
		if (isInitialized)
		{
			ColorEntry[] entries = a_Options.afnz.bbnc;
			// Fixed length of 12. When there are fewer entries, the remaining slots keep the
			// default empty Color.
			System.Drawing.Color[] lColor = new System.Drawing.Color[12];
			while(i < lColor.Length && i < entries.Length)
			{	
				lColor[i] = entries[i].ytr();
				i++;
			}
			writer.__n5feceb66ffc86f38d952786c(lColor);
			return;
		}

		SortedList lsl = new System.Collections.SortedList();
		lsl = a_Options.afos().tdh().rct();
		// SortedList[i] looks up the key i, not position i. The array holds every key from 8
		// upward. For example, Count 64 gives 56 slots: keys 24 to 63 fill 40 of them, and keys 8
		// to 23 fill the last 16.
		System.Drawing.Color[] lArr = new System.Drawing.Color[lsl.Count-8];
		int lInt;
		int index = 0;
		int r;
		int g;
		int b;
		//theme colors from key 24 upwards
		i = 24;
		while(i<lsl.Count)
		{
			lInt =(int)lsl[i];
			// The int packs colors as 0x00BBGGRR. For example, 0x0000FF80 yields r=0x80, g=0xFF,
			// b=0. FromArgb with three arguments makes the color fully opaque.
			r = lInt&0xff;			// Red   layout:  r = value & 0xff
			g = (lInt&0xff00)>>8;	// Green layout:  g = (value & 0xff00) >> 8
			b = (lInt&0xff0000)>>16;// Blue	layout:  b = (value & 0xff0000) >> 16
			lArr[index++] = System.Drawing.Color.FromArgb(r,g,b);
			i++;
		}
		//then theme colors with keys 8 to 23
		i=8;
		while(i<24)
		{
			lInt =(int)lsl[i];
			r = lInt&0xff;			// Red   layout:  r = value & 0xff
			g = (lInt&0xff00)>>8;	// Green layout:  g = (value & 0xff00) >> 8
			b = (lInt&0xff0000)>>16;// Blue	layout:  b = (value & 0xff0000) >> 16 
			lArr[index++] = System.Drawing.Color.FromArgb(r,g,b);
			i++;
		}
		writer.__n5feceb66ffc86f38d952786c(lArr);
	}

	private void WriteBorderSettings(AttributeBuilder a_Parent,BorderBase a_Destination)
	{
		if(!a_Parent.agit)
		{
			// Scales agjd by tfg()/72 and rounds to nearest by adding 0.5 before truncating. For
			// example, 1.5 with tfg 96 gives 2.0 + 0.5, which truncates to 2.
			a_Destination.__n5feceb66ffc86f38d952786c((int)(a_Parent.agjd() * palette.afos().tfg() / 72f + 0.5f));
		}
		a_Destination.__n5feceb66ffc86f38d952786c(ColorConverter.MapKindToCode(a_Parent.agja()));
		AttributeRecord lColor = a_Parent.agjf();
		if(lColor != null)
		{
			// The nested border and fill destinations are written only when the source has them,
			// leaving them unset otherwise.
			WriteBorder(lColor, a_Destination.__n6b86b273ff34fce19d6b804e());
		}
		AttrList glassGradientCore = a_Parent.agje();
		if(glassGradientCore != null)
		{
			WriteFillColor(glassGradientCore, a_Destination.__n5feceb66ffc86f38d952786c());
		}
	}

	private void WriteStyleBundle(StyleBundle a_Source, IGridCell a_Destination)
	{
		if(a_Source.CurrentFormat() != null)
		{
			WriteFillColor(a_Source.Format(), a_Destination.__n5feceb66ffc86f38d952786c());
		}
		if(a_Source.CurrentBorders() != null)
		{
			WriteBorder(a_Source.Borders(), a_Destination.__n6b86b273ff34fce19d6b804e());
		}
	}

	/// <summary>
	/// A single-cell range is repeated once per item counted by the parent record. For example, one
	/// cell holding 5 with a count of 3 yields [5, 5, 5]. Otherwise each cell's value is added in
	/// range order, and an empty range gives an empty list.
	/// </summary>
	private System.Collections.ArrayList GetRangeValues(CellRecord3 a_Parent,CellRange6 a_Range)
	{
		bool autoFlag = false;
		ArrayList ltCells = a_Range.__n5feceb66ffc86f38d952786c(true,useCache,ref autoFlag);
		ArrayList ltResult = new ArrayList();
		if(ltCells.Count == 1)
		{
			int count = a_Parent.aujm().khf();
			object c =((CellValue2)ltCells[0]).hdy;
			for (int i = 0; i < count; i++)
			{
				ltResult.Add(c);
			}

			return ltResult;
		}

		for (int i = 0; i < ltCells.Count; i++)
		{
			object o =((CellValue2)ltCells[i]).hdy;
			ltResult.Add(o);
		}

		return ltResult;
	}

	private void WriteSeries(ChartSeries3 a_Source, IElementSink a_Destination)
	{
		a_Destination.__n5feceb66ffc86f38d952786c(ColorConverter.MapToQuadResult(a_Source.Position()));
		a_Destination.__n5feceb66ffc86f38d952786c(a_Source.GapWidth());
		a_Destination.__n5feceb66ffc86f38d952786c(ColorConverter.MapToTripleResult(a_Source.Alignment()));
		// Values and categories are written only for position 0 with alignment 0 or Second.
		// Position, gap width and alignment are always written.
		if(a_Source.Position() == 0
			&& (a_Source.Alignment() == 0 || a_Source.Alignment() == LevelKind.Second))
		{
			CellRange6 valueRange = a_Source.ValueReference();
			// A range with this flag set is written as LabelMode.Auto and is not expanded into
			// values.
			if(valueRange.__nef2d127de37b942baad06145())
			{
				a_Destination.__n5feceb66ffc86f38d952786c(LabelMode.Auto);
			}
			else
			{
				ArrayList ltValues = this.GetRangeValues(a_Source.Owner(),valueRange);
				if(ltValues != null)
					a_Destination.__n5feceb66ffc86f38d952786c(ltValues.ToArray());
			}

			CellRange6 categoryRange = a_Source.CategoryReference();
			if(categoryRange.__nef2d127de37b942baad06145())
			{
				a_Destination.__n5feceb66ffc86f38d952786c(LabelMode.Auto);
			}
			else
			{
				ArrayList ltCategories = this.GetRangeValues(a_Source.Owner(),categoryRange);
				if(ltCategories != null)
					a_Destination.__n6b86b273ff34fce19d6b804e(ltCategories.ToArray());
			}
		}
		a_Destination.__n5feceb66ffc86f38d952786c(a_Source.Visible());
		// The series itself supplies the border attributes through an explicit cast.
		this.WriteBorder((AttributeRecord)a_Source, a_Destination.__n5feceb66ffc86f38d952786c());
	}

	private void WriteLabelOptions(BorderOptions a_Source, IRowSink a_Destination,TokenKind5 a_Token)
	{
		// When aebj is set, only an empty text is written and every other label setting is
		// skipped.
		if(a_Source.aebj())
		{
			a_Destination.__n6b86b273ff34fce19d6b804e("");
			return;
		}

		if(!a_Source.aebh())
		{
			if(a_Source.aebv() != null)
			{
				a_Destination.__n6b86b273ff34fce19d6b804e(a_Source.aebv());
				if(a_Source.aebt() != null)
				{
					bool hasFormulas = false;
					// AppendFormattedRuns is used only for multiple runs. With zero runs neither
					// branch applies, so no font or color is written.
					if(a_Source.aebt().Count > 1)
					{
						hasFormulas = this.AppendFormattedRuns(a_Source.aebt(), a_Source.aebv(), a_Destination.__nb17ef6d19c7a5b1ee83b907c());
					}
					if(hasFormulas || a_Source.aebt().Count == 1)
					{
						TextRun2 glassFillColorEnd = (TextRun2)a_Source.aebt()[0];
						a_Destination.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(this.CreateFont(glassFillColorEnd.amlu()));
						System.Drawing.Color fColor = glassFillColorEnd.amlu().xrj();
						if(!fColor.IsEmpty)
						{
							// A color with zero alpha is made opaque by OR-ing in 0xFF000000, so
							// 0x00FF0000 becomes 0xFFFF0000. Empty colors are not written.
							if(fColor.A == 0)
							{
								a_Destination.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(System.Drawing.Color.FromArgb(fColor.ToArgb() | unchecked((int)0xFF000000)));
							}
							else
							{
								a_Destination.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(fColor);
							}
						}
					}
				}
			}
			else
			{
				a_Destination.__n6b86b273ff34fce19d6b804e("");
			}
		}

		a_Destination.__n5feceb66ffc86f38d952786c(a_Source.aecn());
		a_Destination.__n6b86b273ff34fce19d6b804e(a_Source.aecs());
		a_Destination.__nd4735e3a265e16eee03f5971(a_Source.aebp());
		a_Destination.__n4b227777d4dd1fc61c6f884f(a_Source.aecr());
		a_Destination.__n4e07408562bedb8b60ce05c1(a_Source.aecf());
		a_Destination.__nef2d127de37b942baad06145(a_Source.aecl());
		a_Destination.__n5feceb66ffc86f38d952786c(ColorConverter.kla(a_Source.aecy()));
		// aebg chooses between a value derived from the token passed in and the stored aedh
		// setting.
		if(a_Source.aebg)
		{
			a_Destination.__n5feceb66ffc86f38d952786c(this.ClassifyToken(a_Token));
		}
		else
		{
			a_Destination.__n5feceb66ffc86f38d952786c(ColorConverter.kla(a_Source.aedh()));
		}
		this.WriteStyleProperties((BlockContext)a_Source,a_Destination.__n5feceb66ffc86f38d952786c());

		// When the label has no rlc value and rld is -1, the font and color come from the cell
		// record linked through a CellRecord7, if that record has its own rlc or rld.
		if(a_Source.rlc() == null && a_Source.rld() == -1 && a_Source.aedb() is CellRecord7)
		{
			CellRecord7 var = (CellRecord7)a_Source.aedb();
			CellRecord3 record = var.abdw();
			if(record.aukv().rlc() != null || record.aukv().rld() != -1)
			{
				a_Destination.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(this.CreateFont(record.aukv().__n2c624232cdd221771294dfbb()));
				System.Drawing.Color fColor = record.aukv().__n2c624232cdd221771294dfbb().xrj();
				if(!fColor.IsEmpty)
				{
					if(fColor.A == 0)
					{
						a_Destination.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(System.Drawing.Color.FromArgb(fColor.ToArgb() | unchecked((int)0xFF000000)));
					}
					else
					{
						a_Destination.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(fColor);
					}
				}
			}
		}

		a_Destination.__ne7f6c011776e8db7cd330b54(a_Source.aecx());
		// The format is written by index when aecv is nonzero, else as the aect string if that is
		// non-empty. When aecx is true, no format is written.
		if(!a_Source.aecx())
		{
			if(a_Source.aecv() != 0)
			{
				a_Destination.__n5feceb66ffc86f38d952786c(palette.afok().zsf().oik(a_Source.aecv()));
			}
			else if(a_Source.aect() != null && a_Source.aect() != "")
			{
				a_Destination.__n5feceb66ffc86f38d952786c(a_Source.aect());
			}
		}

		a_Destination.__n5feceb66ffc86f38d952786c(a_Source.aebr());
		a_Destination.__n5feceb66ffc86f38d952786c(ColorConverter.kla(a_Source.aebl()));
		a_Destination.__n6b86b273ff34fce19d6b804e(ColorConverter.kla(a_Source.aebo()));

		// rme takes precedence. Its branch returns, so the rmk settings are written only when rme
		// is false; if both are false, neither group is written.
		if(a_Source.rme())
		{
			a_Destination.__n5feceb66ffc86f38d952786c().RowIndex(true);
			a_Destination.__n5feceb66ffc86f38d952786c().__nd4735e3a265e16eee03f5971(a_Source.__n4a44dc15364204a80fe80e90());
			a_Destination.__n5feceb66ffc86f38d952786c().__n4e07408562bedb8b60ce05c1(a_Source.rle());
			a_Destination.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(a_Source.rlv());
			a_Destination.__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e(a_Source.__n6b51d431df5d7f141cbececc());
			return;
		}
		if(a_Source.rmk())
		{
			a_Destination.__n5feceb66ffc86f38d952786c().RowIndex(false);
			a_Destination.__n5feceb66ffc86f38d952786c().__nd4735e3a265e16eee03f5971(a_Source.rml());
			a_Destination.__n5feceb66ffc86f38d952786c().__n4e07408562bedb8b60ce05c1(a_Source.rmn());
			a_Destination.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(a_Source.rmp());
			a_Destination.__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e(a_Source.rmq());
		}
	}
	#endregion
}
