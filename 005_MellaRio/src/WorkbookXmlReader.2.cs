/*
 * Reads one entry of a zipped package as XML in two passes and loads what it finds into a shared
 * context and a workbook. Load opens the entry, runs ReadSection over it, rewinds the stream and
 * then walks the root's children a second time. That second walk hands named key/value entries to
 * context.ᜐ, one kind of child to spr᷍, and item lists down through ReadItem and ReadNames to
 * named cells. The itemsOnly flag makes most branches skip their element, except the per-item
 * reading that fills the SheetItem objects already held in context.ᜍ.
 */
using System;
using System.Xml;

internal partial class WorkbookXmlReader
{
	private Workbook2 workbook;
	private sprᩞ context;
	/// <summary>
	/// Assigned only by Load, so ReadSection and every Read* method need Load to have run first.
	/// </summary>
	private System.Xml.XmlTextReader reader;
	private bool itemsOnly;
	/// <summary>
	/// Created on first use in ReadItem and shared by every later item in the same pass; cleared
	/// when a pass ends.
	/// </summary>
	private ExtLstReader extLstReader;
	private ItemReader itemReader;

	internal WorkbookXmlReader(Workbook2 workbook, sprᩞ context, bool itemsOnly)
	{
		this.workbook = workbook;
		this.context = context;
		this.itemsOnly = itemsOnly;
	}

	internal void ReadSection()
	{
		string local;
		// An empty element has no children to walk, so Skip is called to step past it and the
		// position matches the non-empty path.
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		if (!ReaderHelper.ᜀ(reader))
		{
			return;
		}
		reader.Read();
		while (ReaderHelper.ᜀ(reader))
		{
			local = reader.LocalName.ToLower();
			if (local == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19))
			{
				if (this.itemsOnly)
				{
					reader.Skip();
				}
				else
				{
					spr᷍ sectionReader = new spr᷍(context, false);
					sectionReader.ᜂ(reader);
				}
			}
			else
			{
				reader.Skip();
			}
		}
		// Dropping the reader means a later pass builds a fresh ExtLstReader instead of reusing
		// one from this pass.
		extLstReader = null;
	}

	internal void Load(spr᷊ package)
	{
		string local;
		ZipEntry entry = package.eza(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
		System.IO.Stream stream = package.ᜄ(entry);
		reader = XmlReaderFactory.ᜀ(stream);
		ReadSection();
		// Rewinding lets the same stream be read again from the start, so the stream must be
		// seekable. The first pass's work is done before the main pass, wherever its element sits
		// in the document.
		stream.Seek(0L, System.IO.SeekOrigin.Begin);
		reader = XmlReaderFactory.ᜀ(stream);
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		if (!ReaderHelper.ᜀ(reader))
		{
			return;
		}
		reader.Read();
		while (ReaderHelper.ᜀ(reader))
		{
			local = reader.LocalName.ToLower();
			if (local == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
			{
				if (itemsOnly)
				{
					reader.Skip();
				}
				else
				{
					ReadEntries();
				}
			}
			else if (local == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
			{
				if (itemsOnly)
				{
					reader.Skip();
				}
				else
				{
					spr᷍ sectionReader = new spr᷍(context, false);
					sectionReader.ᜁ(reader);
				}
			}
			else if (local == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
			{
				ReadItemList();
			}
			else
			{
				reader.Skip();
			}
		}
		extLstReader = null;
	}

	private void ReadEntries()
	{
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (ReaderHelper.ᜀ(reader))
		{
			if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14))
			{
				ReadEntry();
			}
			else
			{
				reader.Skip();
			}
		}
	}

	private void ReadEntry()
	{
		string key = null;
		string value = null;
		string local;
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				local = reader.LocalName;
				if (local == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
				{
					key = reader.Value;
				}
				else if (local == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
				{
					value = reader.Value;
				}
			}
			// Returns from the last attribute to the element, so the Skip below moves past the
			// whole element and not from an attribute node.
			reader.MoveToElement();
		}
		// Only the first entry for a key is stored; later duplicates are ignored, and an entry
		// with no key attribute is dropped.
		if (key != null && context.ᜐ[key] == null)
		{
			context.ᜐ.Add(key, value);
		}
		reader.Skip();
	}

	private void ReadItemList()
	{
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (ReaderHelper.ᜀ(reader))
		{
			if (reader.LocalName.ToLower() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16))
			{
				ReadItem();
			}
			else
			{
				reader.Skip();
			}
		}
	}

	private void ReadItem()
	{
		int index;
		string local;
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		index = 0;
		// Runs once for each non-empty item element, before any of its children are read.
		context.ᜂ[context.ᜏ] = 15;
		reader.Read();
		while (ReaderHelper.ᜀ(reader))
		{
			local = reader.LocalName.ToLower();
			if (local == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
			{
				if (itemsOnly)
				{
					if (itemReader == null)
					{
						itemReader = new ItemReader(context);
					}
					// The counter starts at zero for each item element, so the nth matching child
					// is paired with entry n of context.ᜍ, cast to SheetItem.
					itemReader.ᜀ(reader, (SheetItem)context.ᜍ[index++]);
				}
				else
				{
					if (extLstReader == null)
					{
						extLstReader = new ExtLstReader(context);
					}
					extLstReader.ᜀ(reader);
				}
			}
			else if (local == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
			{
				if (itemsOnly)
				{
					reader.Skip();
				}
				else
				{
					ReadNames();
				}
			}
			else if (local == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
			{
				SkipElement();
			}
			else
			{
				reader.Skip();
			}
		}
	}

	private void SkipElement()
	{
		reader.Skip();
	}

	private void ReadNames()
	{
		string local;
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (ReaderHelper.ᜀ(reader))
		{
			local = reader.LocalName.ToLower();
			if (local == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)
				|| local == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14))
			{
				ReadName();
			}
			else
			{
				reader.Skip();
			}
		}
	}

	private void ReadName()
	{
		string name = null;
		string value = null;
		string formula = null;
		string local;
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				local = reader.LocalName;
				if (local == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19))
				{
					name = reader.Value;
				}
				else if (local == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19))
				{
					value = reader.Value;
				}
				else if (local == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19))
				{
					formula = reader.Value;
				}
			}
			reader.MoveToElement();
		}
		// All attributes are collected before this Skip, so the element is consumed even when the
		// name is rejected below.
		reader.Skip();
		if (name == null)
		{
			return;
		}
		// Names with this prefix are ignored and produce no cell.
		if (name.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19)))
		{
			return;
		}
		// A non-empty value wins over a formula: for example, when both attributes are present,
		// only the value cell is added.
		if (value != null && value != "")
		{
			Cell valueCell = new Cell(workbook.ola(), name);
			valueCell.ᜂ(ItemReader.ᜀ(value, (string)null));
			workbook.ola().ᝐ().ᜀ(valueCell, false);
			return;
		}
		if (formula != null && formula != "")
		{
			Cell formulaCell = new Cell(workbook.ola(), name);
			string converted = FormulaConverter.ᜎ(formula);
			// The converted formula gets a leading "=", for example a converted "A1+B1" is stored
			// as "=A1+B1".
			formulaCell.ᜂ("=" + converted);
			workbook.ola().ᝐ().ᜀ(formulaCell, false);
		}
	}
}
