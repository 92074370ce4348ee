/*
 * Writes sheet and chart settings as XML through the shared writer field, reading values from
 * ElementNode, sheet, chart and relationIds. WriteRoot emits fixed expansion attributes, then adds
 * dimension, style, layout and flag data in that order; because these steps only add attributes,
 * it must run while an element is open and before any child content. WriteWorkbook opens Info and
 * Font, and WriteSheet fills a nested Font with attributes before appending the Format and Border
 * children. The Index-Number values are looked up in relationIds by primaryId, secondaryId and
 * seriesId.
 */
using System;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter2
{
	private void WriteRoot(ElementNode A_0)
	{
		writer.WriteAttributeString("H", A_0.tnu() ? "1" : "0");
		writer.WriteAttributeString("ExpandColCount", "1");
		writer.WriteAttributeString("ExpandRowCount", "1");
		// FullColumns is written only when tok() is false.
		if (!A_0.tok())
		{
			writer.WriteAttributeString("FullColumns", "1");
		}
		WriteDimensions(A_0);
		WriteStyle(A_0);
		WriteLayout(A_0);
		WriteFlags(A_0);
	}

	private void WriteDimensions(ElementNode A_0)
	{
		if (!A_0.tnd())
		{
			writer.WriteAttributeString("StandardColWidth", A_0.tnf().ToString());
		}
		if (!A_0.tnh())
		{
			// Adding 0.5 before the int cast rounds a positive fractional quotient to the nearest
			// whole number: tnf() 15 over tnk() 4 gives 3.75, then 4.25, written as "4".
			writer.WriteAttributeString("StandardRowHeight", ((int)(A_0.tnf() / A_0.tnk() + 0.5)).ToString());
		}
		if (!A_0.tna())
		{
			writer.WriteAttributeString("DefaultColWidthUnits", A_0.tmz().ToString());
		}
		if (!A_0.tmv())
		{
			writer.WriteAttributeString("DefaultRowHeightUnits", A_0.tmx().ToString());
		}
	}

	private void WriteOffset(ElementNode A_0)
	{
		switch (A_0.tnr())
		{
		case CellDataType2.Number:
		case CellDataType2.Date:
			writer.WriteAttributeString("StandardColWidthUnits", A_0.tnq().ToString());
			break;
		case CellDataType2.Text:
			writer.WriteAttributeString("StandardColWidthUnits", "SPR5677_3");
			break;
		}
	}

	private void WriteFlags(ElementNode A_0)
	{
		A_0.tob();
	}

	private void WriteLayout(ElementNode A_0)
	{
		switch (A_0.tnp())
		{
		case LineStyle3.None:
			writer.WriteAttributeString("TopRowVisible", "0");
			writer.WriteAttributeString("TopRowBottomPane", "0");
			break;
		case LineStyle3.Solid:
			writer.WriteAttributeString("FreezePanes", "0");
			writer.WriteAttributeString("FrozenNoSplit", "0");
			break;
		case LineStyle3.Dot:
			writer.WriteAttributeString("LeftColumnVisible", "0");
			break;
		case LineStyle3.Dash:
		default:
			writer.WriteAttributeString("SplitHorizontal", "0");
			break;
		}
		// Written for every case, after whichever pane attributes the switch chose.
		writer.WriteAttributeString("ActivePane", NumberFormatter3.ameb(A_0.tmy().ajop()));
	}

	private void WriteStyle(ElementNode A_0)
	{
		switch (A_0.tno())
		{
		case FillType.Solid:
			writer.WriteAttributeString("DisplayPageBreak", "0");
			break;
		case FillType.Gradient:
			writer.WriteAttributeString("DisplayPageBreak", "0");
			break;
		}
		switch (A_0.tnn())
		{
		case FillType.Solid:
			writer.WriteAttributeString("DisplayPageBreak", "1");
			break;
		case FillType.Gradient:
			writer.WriteAttributeString("DisplayPageBreak", "1");
			break;
		}
	}

	private void WriteWorkbook()
	{
		writer.WriteStartElement("Info");
		writer.WriteStartElement("Font");
		WriteSheet();
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	private void WriteSheet()
	{
		writer.WriteStartElement("Font");
		// Every attribute of this Font element must be written before WriteSeries and WriteData,
		// which open child elements.
		writer.WriteAttributeString("FontName", CellTypeFormatter.abbi(sheet.ftr()) + "??");
		writer.WriteAttributeString("Size", CellTypeFormatter.abbi(sheet.ftx()) + "??");
		writer.WriteAttributeString("Gdi", FormatCellType(sheet.aljb().ShapeKind));
		writer.WriteAttributeString("Index-Number", (string)relationIds[primaryId]);
		WriteSeries(chart.TableStyle, secondaryId);
		WriteData();
		WriteEntry();
		writer.WriteEndElement();
	}

	private void WriteSeries(BoundsSource A_0, string A_1)
	{
		if (!HasContent(A_0))
		{
			return;
		}
		writer.WriteStartElement("Format");
		writer.WriteAttributeString("Font-Bold", CellTypeFormatter.abbi(ColumnWidthToPoints(A_0.__n19581e27de7ced00ff1ce50b())) + "??");
		writer.WriteAttributeString("Font-Italic", CellTypeFormatter.abbi(RowHeightToPoints(A_0.__n2c624232cdd221771294dfbb())) + "??");
		writer.WriteAttributeString("Index-Number", (string)relationIds[A_1]);
		writer.WriteStartElement("Color");
		writer.WriteString(A_0.acwp());
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Returns true only for a non-null source whose acwp() text is neither null nor empty and
	/// whose acwt() is false; that text becomes the Color content in WriteSeries.
	/// </summary>
	private bool HasContent(BoundsSource A_0)
	{
		if (A_0 == null)
		{
			return false;
		}
		if (A_0.acwp() == null)
		{
			return false;
		}
		if (A_0.acwt())
		{
			return false;
		}
		if (A_0.acwp() == "")
		{
			return false;
		}
		return true;
	}

	private void WriteData()
	{
		// With gridlines hidden, no Border element is written at all.
		if (!chart.IsGridlinesShown())
		{
			return;
		}
		writer.WriteStartElement("Border");
		try
		{
			// An exception while writing the AutoFilter attributes is caught, so the Border
			// element is still ended below.
			try
			{
				if (chart.AutoFilter != null)
				{
					// Alignment is left out when it is Distributed.
					if (chart.AutoFilter.aafw() != Alignment2.Distributed)
					{
						writer.WriteAttributeString("Alignment", FormatAlignment(chart.AutoFilter.aafw()));
					}
					writer.WriteAttributeString("Width", CellTypeFormatter.abbi(ColumnWidthToPoints(chart.AutoFilter.__n19581e27de7ced00ff1ce50b())) + "??");
					writer.WriteAttributeString("Height", CellTypeFormatter.abbi(RowHeightToPoints(chart.AutoFilter.__n2c624232cdd221771294dfbb())) + "??");
					writer.WriteAttributeString("Index-Number", (string)relationIds[seriesId]);
					if (chart.AutoFilter.rau() > 0)
					{
						// Each of these two attributes is written only for a positive factor, and
						// it scales a PageSetup value by factor/4000: ftr() 8000 with rau() 1000
						// gives 2000.
						writer.WriteAttributeString("LineStyle", CellTypeFormatter.abbi(chart.PageSetup.ftr() * chart.AutoFilter.rau() / 4000.0) + "??");
					}
					if (chart.AutoFilter.rar() > 0)
					{
						writer.WriteAttributeString("Weight", CellTypeFormatter.abbi(chart.PageSetup.ftx() * chart.AutoFilter.rar() / 4000.0) + "??");
					}
				}
			}
			catch (Exception)
			{
			}
		}
		finally
		{
			// Runs whether or not the attributes were written, so the chart is left unlocked
			// either way.
			chart.IsLocked = false;
		}
		writer.WriteEndElement();
	}
}
