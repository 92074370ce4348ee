/*
 * Writes a sheet's records to XML as one parent element whose children each cover a slice of at
 * most 100 entries of a record's ᜄ() collection. WriteTable keeps only records whose ᜄ() is
 * non-empty and counts the slices, so the total can be written as an attribute before any child.
 * It then calls WriteRowRange once per slice. WriteRowRange writes attributes that depend on the
 * record's state, then an optional formula child and an optional value child, turning parseable
 * date or time text into numbers.
 */
using System;

internal partial class WorksheetXmlWriter
{
	private void WriteTable(System.Xml.XmlTextWriter A_0)
	{
		// The capacity is set to the full record count, although records with an empty ᜄ() are
		// dropped below.
		System.Collections.ArrayList records = new System.Collections.ArrayList(sheet.gwv().Count);
		System.Collections.IEnumerator enumerator = sheet.gwv().GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				CellRecord6 record = (CellRecord6)enumerator.Current;
				if (record.ᜄ().Count > 0)
				{
					records.Add(record);
				}
			}
		}
		finally
		{
			// Disposes the enumerator if it supports IDisposable, as a foreach loop would.
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		int count = records.Count;
		// With no non-empty records, nothing is written, not even the parent element.
		if (count == 0)
		{
			return;
		}
		int blockSize = 100;
		A_0.WriteStartElement("");
		int blockTotal = 0;
		// The slice count must be known before the first child is written, because it is an
		// attribute of the parent. For example, 250 entries give 250 / 100 = 2, plus 1, which
		// makes 3 slices.
		for (int index = 0; index < count; index++)
		{
			CellRecord6 record = (CellRecord6)records[index];
			if (record.ᜄ().Count > blockSize)
			{
				blockTotal += record.ᜄ().Count / blockSize;
			}
			blockTotal++;
		}
		A_0.WriteAttributeString("", ValueConverter2.ᜅ(blockTotal));
		for (int index = 0; index < count; index++)
		{
			CellRecord6 record = (CellRecord6)records[index];
			if (record.ᜄ().Count <= blockSize)
			{
				this.WriteRowRange(record, 0, record.ᜄ().Count, A_0);
			}
			else
			{
				int blockCount = record.ᜄ().Count / blockSize;
				for (int block = 0; block < blockCount; block++)
				{
					// For 250 entries, this writes [0,100) and [100,200), and the call after the
					// loop writes [200,250).
					this.WriteRowRange(record, block * blockSize, (block + 1) * blockSize, A_0);
				}
				// When Count is an exact multiple of 100, this range is empty and WriteRowRange
				// returns at once.
				this.WriteRowRange(record, blockCount * blockSize, record.ᜄ().Count, A_0);
			}
		}
		A_0.WriteEndElement();
	}

	private void WriteRowRange(CellRecord6 A_0, int A_1, int A_2, System.Xml.XmlTextWriter A_3)
	{
		// An empty or inverted range writes no element at all.
		if (A_1 >= A_2)
		{
			return;
		}
		A_3.WriteStartElement("");
		if (A_0.ᜇ() != sprᨗ.ᜁ)
		{
			if (A_0.ᜇ() == sprᨗ.ᜀ)
			{
				A_3.WriteAttributeString("", "");
			}
			else if (A_0.ᜇ() == sprᨗ.ᜂ)
			{
				A_3.WriteAttributeString("", "");
			}
		}
		if (A_0.ᜅ() != ViewKind.ᜀ)
		{
			A_3.WriteAttributeString("", ValueConverter2.ᜀ(A_0.ᜅ()));
		}
		if (A_0.ghy() != CellKind.ᜀ && A_0.ghy() != CellKind.ᜆ)
		{
			string kind = ValueConverter2.ᜀ(A_0.ghy());
			A_3.WriteAttributeString("", kind);
		}
		if (A_0.ᜍ())
		{
			A_3.WriteAttributeString("", "");
		}
		if (A_0.ᜅ() == ViewKind.ᜃ && !A_0.ᜁ())
		{
			A_3.WriteAttributeString("", "");
		}
		if (A_0.ᜊ())
		{
			A_3.WriteAttributeString("", "");
		}
		if (A_0.gib())
		{
			A_3.WriteAttributeString("", "");
		}
		if (A_0.ghz() != null && A_0.ghz().Length > 0)
		{
			A_3.WriteAttributeString("", A_0.ghz());
		}
		if (A_0.ᜏ() != null && A_0.ᜏ().Length > 0)
		{
			A_3.WriteAttributeString("", A_0.ᜏ());
		}
		if (A_0.ᜉ() != null && A_0.ᜉ().Length > 0)
		{
			A_3.WriteAttributeString("", A_0.ᜉ());
		}
		if (A_0.gia() != null && A_0.gia().Length > 0)
		{
			A_3.WriteAttributeString("", A_0.gia());
		}
		if (A_0.ᜐ() != 0)
		{
			A_3.WriteAttributeString("", ValueConverter2.ᜀ(A_0.ᜐ()));
		}
		string range = ValueConverter2.ᜀ(A_0.ᜄ(), A_1, A_2);
		A_3.WriteAttributeString("", range);
		if (A_0.gic() != null && A_0.gic().Length > 0)
		{
			string formula = A_0.gic();
			if (A_0.ᜅ() == ViewKind.ᜃ)
			{
				// Indexing the first character is safe here because the length check above rules
				// out an empty string.
				if (formula[0] == '=')
				{
					formula = formula.Substring(1);
				}
				else if (formula[0] != '"')
				{
					formula = "" + formula + "";
				}
			}
			else if (A_0.ᜅ() == ViewKind.ᜄ || A_0.ᜅ() == ViewKind.ᜅ)
			{
				if (formula[0] == '=')
				{
					formula = formula.Substring(1);
				}
				// Text rejected by NameValidator.ᜈ goes through date parsing. DateTime.Parse uses
				// the current culture.
				if (!NameValidator.ᜈ(formula))
				{
					try
					{
						DateTime date = DateTime.Parse(formula);
						if (A_0.ᜅ() == ViewKind.ᜅ)
						{
							// Only the time part is kept, as a fraction of a day; for example,
							// 18:00 gives 0.75.
							TimeSpan timeOfDay = date.TimeOfDay;
							formula = ValueConverter2.ᜀ(timeOfDay.TotalDays);
						}
						else
						{
							// A full date is converted to a number using a setting read from the
							// workbook.
							formula = ValueConverter2.ᜀ(DateConverter.ᜀ(date, workbook.ᜧ().mdd()));
						}
					}
					catch
					{
						// Text that cannot be parsed as a date falls back to the same ᝇ conversion
						// used for other kinds.
						formula = ValueConverter2.ᝇ(formula);
					}
				}
			}
			else
			{
				formula = ValueConverter2.ᝇ(formula);
			}
			A_3.WriteStartElement("");
			A_3.WriteString(ValueConverter2.ᝯ(formula));
			A_3.WriteEndElement();
		}
		// The value child is written only for these two kinds, and only when there is text.
		if ((A_0.ghy() == CellKind.ᜀ || A_0.ghy() == CellKind.ᜇ) && A_0.ᜈ() != null && A_0.ᜈ().Length > 0)
		{
			A_3.WriteStartElement("");
			string value = ValueConverter2.ᝇ(A_0.ᜈ());
			if ((A_0.ᜅ() == ViewKind.ᜄ || A_0.ᜅ() == ViewKind.ᜅ) && !NameValidator.ᜈ(value))
			{
				try
				{
					DateTime date = DateTime.Parse(value);
					if (A_0.ᜅ() == ViewKind.ᜅ)
					{
						TimeSpan timeOfDay = date.TimeOfDay;
						value = ValueConverter2.ᜀ(timeOfDay.TotalDays);
					}
					else
					{
						value = ValueConverter2.ᜀ(DateConverter.ᜀ(date, workbook.ᜧ().mdd()));
					}
				}
				catch
				{
					value = ValueConverter2.ᝇ(value);
				}
			}
			A_3.WriteString(ValueConverter2.ᝯ(value));
			A_3.WriteEndElement();
		}
		A_3.WriteEndElement();
	}
}
