/*
 * Copies one record's cell values and formatting onto a target object in a fixed order. It first
 * sets the target's text from a string, a cached value or the joined values of a parsed formula.
 * It then makes one call per value in the record's main list, fills a second list or 1-based
 * positions for some record kinds, and a third list for one kind. After that it passes sub-objects
 * and flags across. Whether CopyElement or CopyNode runs decides how WriteNode is applied later.
 * The fields hasHeader, hasPalette, sheet, context and chartWriter are read along the way.
 */
using System;
using System.Collections;

internal partial class DocumentSerializer : IDisposable
{
	private void WriteSheet(CellRecord4 record, CellReference2 target)
	{
		target.ᜀ(Converter2.ᜀ(record.uth()));
		// text is reused by every value loop below, and flag stays false for every call that
		// receives it.
		string text = null;
		bool flag = false;
		if (record.ᜑ() != null)
		{
			if (record.ᜑ() is string)
			{
				target.ᜀ(record.ᜨ());
			}
			else if (hasHeader && record.usb != null)
			{
				target.ᜀ(record.usb);
			}
			else
			{
				// GetValues sets isReference; when it is true, the cached usb is used instead of
				// joined values, and nothing is set if usb is null.
				bool isReference = false;
				IRecordList tokens = ByteSink2.ᜀ(record.ᜫ(), record.ᜐ());
				tokens.FormulaBytes((byte[])record.ᜑ());
				ArrayList values = tokens.GetValues(false, hasHeader, ref isReference);
				if (isReference)
				{
					if (record.usb != null)
					{
						target.ᜀ(record.usb);
					}
				}
				else if (values != null && values.Count != 0)
				{
					// The text is reset to empty, then each formatted value is appended with a
					// separator between values but not after the last, so three values give two
					// separators.
					target.ᜀ("");
					for (int i = 0; i < values.Count; i++)
					{
						CellValue5 value = (CellValue5)values[i];
						target.ᜀ(target.ᜉ() + FormatCellValue(value));
						if (i != values.Count - 1)
						{
							target.ᜀ(target.ᜉ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u001F", 9));
						}
					}
				}
			}
		}

		bool hasReference = false;
		ArrayList items = record.utb().GetValues(true, hasHeader, ref hasReference);
		// An empty or null main list returns here, so none of the formatting further down is
		// applied.
		if (items == null || items.Count == 0)
		{
			return;
		}

		for (int i = 0; i < items.Count; i++)
		{
			CellValue5 value = (CellValue5)items[i];
			// When the sheet flag is on, values without ᜃ get no call, so fewer entries than items
			// may be made.
			if (sheet.jem() && !value.ᜃ)
			{
				continue;
			}
			double number;
			TryReadDouble(value, out number);
			CellWriter2 point = target.ᜋ().ᜀ(number);
			point.ᜁ(value.ffy);
			point.ᜁ(Converter2.ᜀ(value.ᜆ));
			text = value.ᜂ;
			// Empty text falls back to a lookup by ffz, but only when ffz is nonzero; with ffz
			// zero, text stays null or empty.
			if ((text == null || text == "") && value.ffz != 0)
			{
				text = context.ᜧ().ᜫ().ᜀ(value.ffz);
			}
			point.ᜁ(text);
			point.ᜆ(flag);
			if (value.ᜄ)
			{
				if (sheet.jel() == default(FillKind2))
				{
					point.ᜀ(true);
				}
				else if (sheet.jel() == FillKind2.ᜂ)
				{
					point.ᜂ(true);
					point.ᜀ(true);
				}
			}
			if (value.ᜆ == CellKind6.ᜂ)
			{
				point.ᜄ(true);
			}
		}

		if (BlankTest.ᜇ(record.ᝍ()) || BlankTest.ᜁ(record.ᝍ()))
		{
			bool useIndexes = false;
			if (record.utd() != null)
			{
				items = record.utd().GetValues(true, hasHeader, ref hasReference);
				// The loop stops at the item whose index is the last entry position, so with five
				// items and three entries it ends after index 2.
				for (int i = 0; items != null && i < items.Count; i++)
				{
					CellValue5 value = (CellValue5)items[i];
					int index = i;
					double number;
					TryReadDouble(value, out number);
					CellWriter2 point = target.ᜋ().ᜀ(index);
					point.ᜀ(number);
					point.ᜀ(value.ffy);
					point.ᜀ(Converter2.ᜀ(value.ᜆ));
					text = value.ᜂ;
					if ((text == null || text == "") && value.ffz != 0)
					{
						text = context.ᜧ().ᜫ().ᜀ(value.ffz);
					}
					point.ᜀ(text);
					point.ᜅ(flag);
					if (value.ᜆ == CellKind6.ᜂ)
					{
						point.ᜃ(true);
					}
					// Taking this branch skips the switch, so such an item can never set
					// useIndexes.
					if (value.ᜄ && sheet.jel() == default(FillKind2))
					{
						target.ᜋ().ᜀ(index).ᜁ(true);
						if (index == target.ᜋ().get_Count() - 1)
						{
							break;
						}
						continue;
					}
					switch (value.ᜆ)
					{
					case CellKind6.ᜂ:
						point.ᜁ(true);
						break;
					case CellKind6.ᜅ:
					case CellKind6.ᜆ:
						useIndexes = true;
						break;
					}
					if (index == target.ᜋ().get_Count() - 1)
					{
						break;
					}
				}
			}
			else
			{
				// Without a second list, entries are always numbered by position.
				useIndexes = true;
			}

			// Each entry gets the number i + 1, so three entries get 1, 2 and 3, and two of their
			// flags are cleared.
			if (useIndexes)
			{
				for (int i = 0; i < target.ᜋ().get_Count(); i++)
				{
					CellWriter2 point = target.ᜋ().ᜀ(i);
					point.ᜁ(false);
					point.ᜃ(false);
					point.ᜀ((double)(i + 1));
				}
				if (BlankTest.ᜁ(record.ᝍ()))
				{
					chartWriter.ᜆ().ᜂ(1d);
				}
			}
		}

		if (BlankTest.ᜁ(record.ᝍ()) && record.ᜧ() != null)
		{
			target.ᜇ(record.ᝊ());
			target.ᜈ(record.ᜡ());
			target.ᜀ(Converter2.ᜀ(record.ᜂ()));
			items = record.ᜧ().GetValues(true, hasHeader, ref hasReference);
			int position = 0;
			// A null list is treated as empty; the loop also ends when no entry exists at the
			// index or the last entry is reached.
			foreach (CellValue5 value in items ?? new ArrayList())
			{
				int index = position;
				double number;
				TryReadDouble(value, out number);
				CellWriter2 point = target.ᜋ().ᜀ(index);
				if (point == null)
				{
					break;
				}
				point.ᜂ(number);
				text = value.ᜂ;
				if ((text == null || text == "") && value.ffz != 0)
				{
					text = context.ᜧ().ᜫ().ᜀ(value.ffz);
				}
				point.ᜂ(text);
				point.ᜇ(flag);
				position++;
				if (index == target.ᜋ().get_Count() - 1)
				{
					break;
				}
			}
		}

		if (ᜀ(record.ᝍ()))
		{
			ᜀ(record.ᜉ(), target.ᜈ());
		}

		if (record.usw() != null)
		{
			ᜀ(record.usv(), target.ᜇ());
		}
		else if (record.uti().ᜧ() != null)
		{
			ᜀ(record.uti().ᜧ(), target.ᜇ());
		}

		if (record.usy() != null)
		{
			ᜀ(record.ᜇ(), target.ᜆ());
		}
		else if (record.uti().ᜊ() != null)
		{
			ᜀ(record.uti().ᜊ(), target.ᜆ());
		}

		// When either copy branch runs, WriteNode is later applied only to target.ᜃ() and not to
		// each entry.
		bool copied = false;
		if (record.ᜍ() != null)
		{
			copied = true;
			for (int i = 0; i < target.ᜋ().get_Count(); i++)
			{
				CopyElement(record, target.ᜋ().ᜀ(i), i);
			}
			// For these two sheet token kinds one more call is made on target.ᜂ(), with the entry
			// count as its index.
			if (sheet.ᝅ() == TokenKind3.ᜱ || sheet.ᝅ() == TokenKind3.ᜮ)
			{
				CopyElement(record, target.ᜂ(), target.ᜋ().get_Count());
			}
		}
		else if ((record.usy() != null && !record.ᜇ().ᜩ())
			|| (record.usw() != null && record.usv().ᜊ() != default)
			|| (record.utj() != null && record.ᜉ().ᜄ() != default)
			|| (record.utj() != null && record.ᜉ().ᜁ().ᜮ() != default)
			|| (record.utj() != null && record.ᜉ().ᜆ().ᜊ() != default))
		{
			copied = true;
			for (int i = 0; i < target.ᜋ().get_Count(); i++)
			{
				CopyNode(record, target.ᜋ().ᜀ(i));
			}
			if (sheet.ᝅ() == TokenKind3.ᜱ || sheet.ᝅ() == TokenKind3.ᜮ)
			{
				CopyNode(record, target.ᜂ());
			}
		}

		// Only when the alignment is not ᜅ, SimpleMarked becomes Simple and ᝀ becomes Combined;
		// other kinds are left as they are.
		if (target.ᜈ().ᜃ() != Alignment5.ᜅ)
		{
			switch (target.ᜎ())
			{
			case TokenKind.SimpleMarked:
				target.ᜀ(TokenKind.Simple);
				break;
			case TokenKind.ᝀ:
				target.ᜀ(TokenKind.Combined);
				break;
			}
		}

		target.ᜀ(record.ᜩ());
		target.ᜂ(record.ᜊ());
		if (record.ᝉ() != null)
		{
			WriteNode(record.ᝋ(), target.ᜃ(), record.ᝍ());
			if (!copied)
			{
				for (int i = 0; i < target.ᜋ().get_Count(); i++)
				{
					WriteNode(record.ᝋ(), target.ᜋ().ᜀ(i).ᜈ(), record.ᝍ());
				}
			}
		}

		if (record.ᜎ() != null)
		{
			ᜀ(record.ᜄ(), target.ᜅ());
		}

		if (record.uto() != null)
		{
			ᜀ(record.utn(), target.ᜄ());
		}

		// Each flag is written to the target first, and its related sub-object is copied only when
		// that flag is true.
		target.ᜁ(record.utg());
		target.ᜃ(record.utq());
		if (record.utq())
		{
			ᜀ(record.utr(), target.__n8e460346e8391531988bbcb9());
		}

		target.ᜄ(record.ᝈ());
		if (record.ᝈ())
		{
			ᜀ(record.utp(), target.__ne22aa5195d3e052c35b9387e());
		}

		target.ᜆ(record.ᜣ());
		if (record.ᜣ())
		{
			ᜀ(record.ᜦ(), target.__n72e339a6c48df2d7f70e5ceb());
		}

		target.ᜅ(record.ᜢ());
		if (record.ᜢ())
		{
			ᜀ(record.uts(), target.__nf49f21b85715087a7275ff65());
			ᜀ(record.ᝌ(), target.__n31947bfb9e0da96472aaac41());
		}

		target.ᜂ((int)record.ᜀ());
		target.ᜃ((int)record.ᝏ());
		target.ᜄ((int)record.ᝐ());
		target.ᜅ(record.ᜌ());
		target.ᜆ((int)record.ᝀ());
		// The float value is set only when utv() is false.
		if (!record.utv())
		{
			target.ᜀ((float)record.ᜟ());
		}

		if (record.utu())
		{
			target.ᜀ(SpecialValue.ᜀ);
		}
		else
		{
			target.ᜀ(Converter2.ᜀ(record.ᜯ()));
			target.ᜀ(record.utt());
		}

		target.ᜇ(record.ᜁ());
		if (record.ᜁ())
		{
			ᜀ(record.ᜪ(), target.ᜠ());
		}

		target.ᜀ(record.ust());
		target.ᜁ(record.utz());
		// ᜉ is written only when hasPalette is false.
		if (!hasPalette)
		{
			target.ᜉ(record.uua());
		}
		target.ᜊ(record.ᜏ());
	}
}
