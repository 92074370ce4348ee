/*
 * Reads worksheet XML with an XmlTextReader and turns element attributes into records held by
 * context2. ReadRows walks child elements and hands each matching one to ReadCell. ReadCell builds
 * a PivotField2 with a CellEntry, appends it to the data records, and links it from the anchor
 * when a current cell address exists. It passes matching nested elements to ReadPrintOptions.
 * ReadSheet and ReadWorkbookSettings read only attributes and then skip the element.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System.Collections.Generic;
using System.Xml;

internal partial class SheetXmlReader2
{
	private void ReadSheet(XmlTextReader reader)
	{
		PivotField2 tabRef = null;
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				if (reader.NamespaceURI != "")
				{
					continue;
				}
				string text = reader.LocalName;
				if (text == null)
				{
					continue;
				}
				if (text == Class272.smethod_0(104997))
				{
					int index = ValueFormatter.anhs(reader.Value);
					tabRef.qme.oel = (short)index;
					tabRef.qme.oem = tabRef.qlz.qlu(index).off();
				}
				else if (text == Class272.smethod_0(2049847))
				{
					int num2 = ValueFormatter.anhs(reader.Value);
					tabRef = context2.PrimaryRecords().aqsu(num2);
					context2.Margins().aqst(tabRef);
					tabRef.qmd = new CellEntry();
					tabRef.qme = new CellValueData(tabRef);
					tabRef.qmo = num2;
				}
				else if (text == Class272.smethod_0(149526))
				{
					tabRef.qme.oen = ValueFormatter.anhs(reader.Value);
				}
				else if (text == Class272.smethod_0(67032))
				{
					tabRef.qme.oeo = reader.Value;
				}
				else if (text == Class272.smethod_0(104180))
				{
					tabRef.qme.oep = reader.Value;
				}
			}
			// Returns from the attribute to the element so Skip moves past the whole element.
			reader.MoveToElement();
		}
		reader.Skip();
	}

	private void ReadRows(XmlTextReader reader)
	{
		// A self-closing element has no children and no end tag for ReadEndElement to consume.
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.LocalName == Class272.smethod_0(2049742) && reader.NodeType == XmlNodeType.Element)
			{
				ReadCell(reader);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	private void ReadCell(XmlTextReader reader)
	{
		ArrayPartList parts = context2.DataRecords();
		PivotField2 cell = null;
		string text = null;
		CellEntry entry = null;
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				if (reader.NamespaceURI != "")
				{
					continue;
				}
				string localName = reader.LocalName;
				if (localName == null)
				{
					continue;
				}
				// The name-to-case table is static and built once, on the first attribute seen.
				if (LookupTables2.bcbs == null)
				{
					LookupTables2.bcbs = new Dictionary<string, int>(7)
					{
						{
							Class272.smethod_0(104997),
							0
						},
						{
							Class272.smethod_0(67032),
							1
						},
						{
							Class272.smethod_0(2049847),
							2
						},
						{
							Class272.smethod_0(104794),
							3
						},
						{
							Class272.smethod_0(67057),
							4
						},
						{
							Class272.smethod_0(67091),
							5
						},
						{
							Class272.smethod_0(104760),
							6
						}
					};
				}
				if (!LookupTables2.bcbs.TryGetValue(localName, out var value))
				{
					continue;
				}
				switch (value)
				{
				case 0:
					// Kept for case 1, which copies it into the entry only if this attribute came
					// earlier.
					text = reader.Value;
					break;
				case 1:
				{
					int index = ValueFormatter.anhs(reader.Value);
					cell = new PivotField2();
					cell.qlw = parts;
					cell.qmf = context2.PrimaryRecords().aqsu(index);
					// Gets the record count taken before the add, which is the new record's
					// position: with 3 records it gets 3.
					cell.qmz(parts.aqsv());
					parts.aqst(cell);
					cell.qmz(true);
					cell.qmd = new CellEntry();
					entry = cell.qmd;
					if (text != null)
					{
						entry.adkp = text;
					}
					entry.adkq = cell;
					entry.adkq.qnl(ValueFormatter.anhs(reader.Value));
					break;
				}
				case 2:
					// Cases 2 to 6 write into the entry made in case 1.
					entry.adkl = ValueFormatter.anhs(reader.Value);
					break;
				case 3:
				{
					int result = 0;
					if (int.TryParse(reader.Value, out result))
					{
						entry.adkm = result;
					}
					else
					{
						// A value that is not an integer falls back to 0.
						entry.adkm = 0;
					}
					break;
				}
				case 4:
					entry.adkn = ValueFormatter.anhu(reader.Value);
					// The parsed value, cast to int, selects a lookup result that is stored beside
					// it.
					entry.adko = context.aypi.afnx().tci((int)entry.adkn);
					break;
				case 5:
					entry.adkj = ValueFormatter.anix(reader.Value);
					break;
				case 6:
					entry.adkk = ValueFormatter.aniy(reader.Value);
					break;
				}
			}
			reader.MoveToElement();
		}
		if (context2.CurrentCellAddress() != null)
		{
			CellRef cellRef = new CellRef(context2.Anchor.qlz);
			context2.Anchor.qlz.qlt(cellRef);
			// Count minus one is the index of the record just added: after adding a fourth record,
			// 3.
			cellRef.ofh(context2.DataRecords().aqsv() - 1);
			cellRef.oez = cell;
		}
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			// Nested elements with this name are read into the same cell, and all others are
			// skipped.
			if (reader.LocalName == Class272.smethod_0(104807) && reader.NodeType == XmlNodeType.Element)
			{
				ReadPrintOptions(reader, cell);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	private void ReadWorkbookSettings(XmlTextReader reader)
	{
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				if (reader.NamespaceURI != "")
				{
					continue;
				}
				string name = reader.LocalName;
				if (name == null)
				{
					continue;
				}
				if (name == RecordTableEnumerator.b("", 19))
				{
					context2.Text = reader.Value;
				}
				else if (name == RecordTableEnumerator.b("", 19))
				{
					context2.SetFlagBit1(ValueFormatter.anjv(reader.Value));
				}
				else if (name == RecordTableEnumerator.b("", 19))
				{
					context2.SetFlagBit2(ValueFormatter.anjv(reader.Value));
				}
				else if (name == RecordTableEnumerator.b("", 19))
				{
					context2.SetFlagBit4(ValueFormatter.anjv(reader.Value));
				}
				else if (name == RecordTableEnumerator.b("", 19))
				{
					context2.SetFlagBit8(ValueFormatter.anjv(reader.Value));
				}
				else if (name == RecordTableEnumerator.b("", 19))
				{
					context2.SetFlagBit16(ValueFormatter.anjv(reader.Value));
				}
			}
			// Returns to the element so Skip moves past it rather than past an attribute.
			reader.MoveToElement();
		}
		reader.Skip();
	}
}
