/*
 * Exposes a value and a label that live in the first entry of an ElementNode created for the given
 * workbook, with string fields as fallbacks. Each Value and Label accessor gets entry 0 from the
 * reader and branches on its NodeKind2. For ᜁ it uses a NodeCollection element, index 0 for the
 * value and 1 for the label. For ᜅ it uses a ListNode converted through ValueConverter2. Setters
 * also keep the string in a fallback field, which getters return when the reader is null or the
 * kind matches neither branch. Position, Offset, Text and Column are plain stored values.
 */
using System;
using MellaRio.Core;
using MellaRio.Core.ModelSerialization;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Interface;
using MellaRio.Core.Convertors;
using MellaRio.Core.Spreadsheet.QueryTables;

internal class CellCursor2
{
	internal int ModeFlag;

	internal bjb TableSource;

	internal int Revision;

	internal int PositionStore;

	internal int ColumnStore;

	internal ElementNode ReaderInstance;

	internal string ValueOverride;

	internal string FallbackLabel;

	internal int OffsetStore;

	internal string TextBuffer;

	internal CellCursor2(Workbook4 workbook)
	{
		// Column and Offset start at -1, while Position, Revision and ModeFlag keep the default 0.
		ColumnStore = -1;
		OffsetStore = -1;
		ReaderInstance = new ElementNode(workbook, this);
		ReaderInstance.ᜀ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
	}

	public ElementNode Reader
	{
		get
		{
			return ReaderInstance;
		}
	}

	public bjb Table
	{
		get
		{
			return TableSource;
		}
	}

	public int Mode
	{
		get
		{
			return ModeFlag;
		}
	}

	public string Value
	{
		get
		{
			// The value is element 0's contents as text for ᜁ, the ListNode contents converted by
			// ValueConverter2.ᜅ for ᜅ, and ValueOverride otherwise.
			ElementNode reader = Reader;
			if (reader == null)
			{
				return ValueOverride;
			}
			sprᭁ entry = reader.ᜎ().ᜁ(0);
			NodeKind2 kind = entry.ᜃ();
			if (kind == NodeKind2.ᜁ)
			{
				NodeCollection collection = (NodeCollection)entry.ᜄ();
				ElementRef element = collection.ᜀ(0);
				return element.ᜂ().ToString();
			}
			if (kind != NodeKind2.ᜅ)
			{
				return ValueOverride;
			}
			ListNode list = (ListNode)entry.ᜄ();
			return ValueConverter2.ᜅ(list.ᜀ());
		}
		set
		{
			ElementNode reader = Reader;
			if (reader != null)
			{
				sprᭁ entry = reader.ᜎ().ᜁ(0);
				NodeKind2 kind = entry.ᜃ();
				if (kind == NodeKind2.ᜁ)
				{
					NodeCollection collection = (NodeCollection)entry.ᜄ();
					ElementRef element = collection.ᜀ(0);
					element.ᜀ((object)value);
				}
				else if (kind == NodeKind2.ᜅ)
				{
					ListNode list = (ListNode)entry.ᜄ();
					list.ᜀ(ValueConverter2.ᝌ(value));
				}
			}
			// This is cached even after writing through the reader, so a later read that falls
			// back returns the last assigned string.
			ValueOverride = value;
		}
	}

	public string Label
	{
		get
		{
			ElementNode reader = Reader;
			if (reader == null)
			{
				return FallbackLabel;
			}
			sprᭁ entry = reader.ᜎ().ᜁ(0);
			if (entry.ᜃ() != NodeKind2.ᜁ)
			{
				return FallbackLabel;
			}
			NodeCollection collection = (NodeCollection)entry.ᜄ();
			// The label is element 1, so a collection with Count 1 returns FallbackLabel instead.
			if (collection.Count <= 1)
			{
				return FallbackLabel;
			}
			ElementRef element = collection.ᜀ(1);
			return element.ᜂ().ToString();
		}
		set
		{
			ElementNode reader = Reader;
			if (reader != null)
			{
				sprᭁ entry = reader.ᜎ().ᜁ(0);
				NodeKind2 kind = entry.ᜃ();
				if (kind == NodeKind2.ᜁ)
				{
					NodeCollection collection = (NodeCollection)entry.ᜄ();
					// With a single element there is no label slot, so only FallbackLabel is
					// updated.
					if (collection.Count > 1)
					{
						ElementRef element = collection.ᜀ(1);
						element.ᜀ((object)value);
					}
				}
				else if (kind == NodeKind2.ᜅ)
				{
					// For ᜅ entries the label is written into the same ListNode that the Value
					// property reads and writes.
					ListNode list = (ListNode)entry.ᜄ();
					list.ᜀ(ValueConverter2.ᝌ(value));
				}
			}
			FallbackLabel = value;
		}
	}

	public int Position
	{
		get
		{
			return PositionStore;
		}
		set
		{
			PositionStore = value;
		}
	}

	public int Offset
	{
		get
		{
			return OffsetStore;
		}
		set
		{
			OffsetStore = value;
		}
	}

	public string Text
	{
		get
		{
			return TextBuffer;
		}
		set
		{
			TextBuffer = value;
		}
	}

	public int Column
	{
		get
		{
			return ColumnStore;
		}
		set
		{
			ColumnStore = value;
		}
	}
}
