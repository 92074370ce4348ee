/*
 * Copies the attributes of two sheet-level XML elements into the shared context2 object.
 * ParseWorksheetElement first writes a set of defaults and then sends each attribute through a
 * lazily built static name-to-index table. A switch on that index either stores the raw text,
 * parses it, or compares it with a fixed string to set a flag. ParseDimensionElement reads a cell
 * range and then several offsets that are added to the rows that range set. Both methods put the
 * reader back on the element after walking its attributes, but only ParseDimensionElement skips
 * past the element.
 */
using System.Collections.Generic;
using System.Xml;

internal partial class SheetXmlReader2
{
	/// <summary>
	/// 读取工作表配置属性
	/// </summary>
	private void ParseWorksheetElement(XmlTextReader reader)
	{
		// An empty element returns at once, so none of the defaults below are written and context2
		// keeps whatever it held before.
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		// Defaults go in before the attribute loop because many cases below change a value only on
		// a match. Without an explicit write here, a missing attribute would leave stale state
		// behind.
		this.context2.AllowResize = true;
		this.context2.SetStatusBit32(false);
		this.context2.gdb(true);
		// Records whether the attribute handled by case 9 appeared at all, so the gcb default can
		// be chosen after the loop.
		bool flag = false;
		this.context2.AllowSort = true;
		this.context2.Revision = 1;
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				string localName = reader.LocalName;
				if (localName == null)
				{
					continue;
				}
				// The table is built on first use and cached in a static field, so later calls
				// reuse it. Dictionary.Add throws on duplicate keys, so all 44 names must be
				// distinct. Their indices 0 to 43 must match the case labels below.
				if (LookupTables2.bcbr == null)
				{
					Dictionary<string, int> dictionary = new Dictionary<string, int>(44);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 0);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 1);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 2);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 3);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 4);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 5);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 6);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 7);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 8);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 9);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 10);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 11);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 12);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 13);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 14);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 15);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 16);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 17);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 18);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 19);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 20);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 21);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 22);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 23);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 24);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 25);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 26);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 27);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 28);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 29);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 30);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 31);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 32);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 33);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 34);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 35);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 36);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 37);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 38);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 39);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 40);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 41);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 42);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 43);
					LookupTables2.bcbr = dictionary;
				}
				int num;
				// Attribute names not in the table are skipped silently, so unknown or foreign
				// attributes never cause an error.
				if (!LookupTables2.bcbr.TryGetValue(localName, out num))
				{
					continue;
				}
				switch (num)
				{
					case 0:
						// Cases 0 and 19 store the attribute text as-is, with no parsing or
						// validation.
						this.context2.CacheFields.lva = reader.Value;
						break;
					case 1:
						// Numeric attributes go through ValueFormatter.anhs; what it does with
						// malformed text is decided there, not here.
						this.context2.Revision2 = ValueFormatter.anhs(reader.Value);
						break;
					case 2:
						// Cases written in this shape only ever move a setting in one direction,
						// and only when the value equals the fixed string. Any other value leaves
						// the default from above, or the earlier state, unchanged.
						if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
						{
							this.context2.IsHidden = true;
						}
						break;
					case 3:
						if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
						{
							this.context2.SetStatusBit32(true);
						}
						break;
					case 4:
						if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
						{
							this.context2.UpdateRangeText(true);
						}
						break;
					case 5:
						if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
						{
							this.context2.gci(false);
						}
						break;
					case 6:
						if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
						{
							this.context2.gcg(false);
						}
						break;
					case 7:
						if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
						{
							this.context2.gdd(true);
						}
						break;
					case 8:
						if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
						{
							this.context2.Enabled(SheetState.Hidden);
						}
						break;
					case 9:
						// The flag is set whenever the attribute is present. A value that does not
						// match leaves gcb untouched, and the call after the loop is also skipped.
						flag = true;
						if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
						{
							this.context2.gcb(true);
						}
						break;
					case 10:
						// Unlike the one-way cases, this shape passes the comparison result
						// straight through, so a non-matching value actively sets false.
						this.context2.gcv(reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
						break;
					case 11:
						this.context2.gby(reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
						break;
					case 12:
						if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
						{
							this.context2.gcj(false);
						}
						break;
					case 13:
						this.context2.SetTracked(reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
						break;
					case 14:
						this.context2.gcc(reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
						break;
					case 15:
						if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
						{
							this.context2.AllowResize = false;
						}
						break;
					case 16:
						this.context2.gcm(reader.Value);
						break;
					case 17:
						if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
						{
							this.context2.gbl(true);
						}
						break;
					case 18:
						this.context2.gby(reader.Value);
						break;
					case 19:
						this.context2.CacheFields.lvb = reader.Value;
						break;
					case 20:
						// This attribute is dropped when no Cache object exists, so no cache is
						// created just to hold it.
						if (this.context2.Cache != null)
						{
							this.context2.Cache.amax = reader.Value;
						}
						break;
					case 21:
						if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
						{
							this.context2.IsHidden2 = true;
						}
						break;
					case 22:
						if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
						{
							this.context2.IsLocked = true;
						}
						break;
					case 23:
						if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
						{
							this.context2.gcr(true);
						}
						break;
					case 24:
						// Giving an explicit row count also raises IsVisible. Case 25 likewise
						// raises HasFormula together with ColumnCount.
						this.context2.IsVisible = true;
						this.context2.RowCount = ValueFormatter.anhs(reader.Value);
						break;
					case 25:
						this.context2.HasFormula = true;
						this.context2.ColumnCount = ValueFormatter.anhs(reader.Value);
						break;
					case 26:
						// This overrides the default of 1 written before the loop. Without this
						// attribute, Revision stays 1.
						this.context2.Revision = ValueFormatter.anhs(reader.Value);
						break;
					case 27:
						this.context2.Title2(reader.Value);
						break;
					case 28:
						this.context2.gcd(reader.Value);
						break;
					case 29:
						if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
						{
							this.context2.AllowSort = false;
						}
						break;
					case 30:
						// The value is parsed as a number first, and that result is then converted
						// by angr before gbl receives it.
						this.context2.gbl(ValueFormatter.angr(ValueFormatter.anhs(reader.Value)));
						break;
					case 31:
						this.context2.Level(ValueFormatter.anhs(reader.Value));
						break;
					case 32:
						// This comparison is inverted compared with the other cases. gdb starts as
						// true, becomes false only when the value equals the fixed string, and
						// becomes true for any other text.
						this.context2.gdb(reader.Value != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
						break;
					case 33:
						this.context2.gcn(reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
						break;
					case 34:
						this.context2.gcz(reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
						break;
					case 35:
						this.context2.Label(reader.Value);
						break;
					case 36:
						// Cases 36 to 43 all parse their text with anjv and hand the result
						// straight to the matching setter or property.
						this.context2.gct(ValueFormatter.anjv(reader.Value));
						break;
					case 37:
						this.context2.gbh(ValueFormatter.anjv(reader.Value));
						break;
					case 38:
						this.context2.gdl(ValueFormatter.anjv(reader.Value));
						break;
					case 39:
						this.context2.gcm(ValueFormatter.anjv(reader.Value));
						break;
					case 40:
						this.context2.gbn(ValueFormatter.anjv(reader.Value));
						break;
					case 41:
						this.context2.gbm(ValueFormatter.anjv(reader.Value));
						break;
					case 42:
						this.context2.IsPrinted = ValueFormatter.anjv(reader.Value);
						break;
					case 43:
						this.context2.IsCompressed = ValueFormatter.anjv(reader.Value);
						break;
				}
			}
			// MoveToElement returns the reader from the last attribute to the element node,
			// leaving it positioned as the caller expects.
			reader.MoveToElement();
		}
		// The attribute from case 9 was absent, so gcb is explicitly reset to false. Presence
		// alone decides whether this reset runs.
		if (!flag)
		{
			this.context2.gcb(false);
		}
	}

	/// <summary>
	/// Reads a range attribute into the four row and column bounds, then reads offsets stored
	/// relative to those bounds. It always consumes the whole element.
	/// </summary>
	private void ParseDimensionElement(XmlTextReader reader)
	{
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				string localName = reader.LocalName;
				if (localName == null)
				{
					continue;
				}
				// angi parses the range text into a CellRange4. Its aedv, aedx, aedw and aedy
				// fields fill StartRow, EndRow, ColumnLeft and EndColumn in that order.
				if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
				{
					CellRange4 range = ValueFormatter.angi(reader.Value);
					this.context2.StartRow = range.aedv;
					this.context2.EndRow = range.aedx;
					this.context2.ColumnLeft = range.aedw;
					this.context2.EndColumn = range.aedy;
				}
				else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
				{
					// Offsets are relative to StartRow. For example, if the range gave StartRow 5
					// and this value is 3, CaretIndex becomes 8. This relies on the range
					// attribute coming first; otherwise the StartRow already in context2 is used.
					this.context2.CaretIndex = ValueFormatter.anhs(reader.Value) + this.context2.StartRow;
				}
				else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
				{
					this.context2.CaretRow = ValueFormatter.anhs(reader.Value) + this.context2.StartRow;
				}
				else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
				{
					// This offset is measured from EndRow rather than StartRow. With EndRow 20 and
					// a value of 2, BottomOffset becomes 22.
					this.context2.BottomOffset = ValueFormatter.anhs(reader.Value) + this.context2.EndRow;
				}
			}
			reader.MoveToElement();
		}
		// Skip moves past the element and any content it holds, so the caller continues with the
		// next sibling node.
		reader.Skip();
	}
}
