/*
 * Reads worksheet XML into record sinks and cell cursor settings, then pairs entries and rescales
 * their values. ParseRecord picks a border kind and alignment from a record name and builds a sink
 * bound to context2. ReadElement walks one element's children and applies flags, fill and shape
 * format to a cursor. LoadEntries pairs the leading entries with partners and registers their
 * sinks in context2 as primary or secondary. For each node in TextByNode that IsSupportedKey
 * accepts, it then multiplies the chosen sink's values by 100 once.
 */
using System;
using System.Collections;
using System.Xml;

using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader
{
	private IRecordSink ParseRecord(string name)
	{
		// Names matching none of the compared values keep the Default kind.
		BorderKind kind = BorderKind.Default;

		if (name == RecordTableEnumerator.Decode("-222", 13)) kind = BorderKind.Default;
		else if (name == RecordTableEnumerator.Decode("-207", 13)) kind = BorderKind.Value;
		else if (name == RecordTableEnumerator.Decode("-208", 13)) kind = BorderKind.Default;
		else if (name == RecordTableEnumerator.Decode("-209", 13)) kind = BorderKind.Series;

		IRecordSink sink = new IRecordSink(kind, true, this.context2);

		// Alignment is set only for these two names; other names leave it unset here.
		if (name == RecordTableEnumerator.Decode("-211", 13)) sink.SetAlignment(Alignment3.Far);
		else if (name == RecordTableEnumerator.Decode("-212", 13)) sink.SetAlignment(Alignment3.Near);

		// Both styles are applied to every sink, whatever its name.
		sink.SetPrimaryStyle(SinkStyle.Outer);
		sink.SetSecondaryStyle(SinkStyle.Inner);

		return (sink);
	}

	private void ReadElement(XmlTextReader reader, CellCursor cursor)
	{
		string showValue = null;
		string showName = null;
		string showKey = null;
		string visible = null;

		CellRecord3 fill = null;

		// Visibility starts false, so the cursor stays hidden unless a child element turns it on;
		// Read then moves past the opening tag.
		cursor.SetVisible(false);
		reader.Read();

		// Each branch must move the reader past its child, or this loop would meet the same node
		// again; the loop ends at the parent's end tag.
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();

			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("255", 5))
			{
				showValue = ReadValueAttribute(reader);
				if (showValue != null)
				{
					// The flag is true for any value other than the compared one, and a missing
					// attribute leaves the cursor unchanged.
					cursor.SetShowValue(!(showValue == RecordTableEnumerator.Decode("249", 5)));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("261", 5))
			{
				showName = ReadValueAttribute(reader);
				if (showName != null)
				{
					cursor.SetShowName(!(showName == RecordTableEnumerator.Decode("250", 5)));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("250", 5))
			{
				showKey = ReadValueAttribute(reader);
				if (showKey != null)
				{
					cursor.SetShowKey(!(showKey == RecordTableEnumerator.Decode("249", 5)));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("257", 5))
			{
				visible = ReadValueAttribute(reader);
				if (visible != null)
				{
					cursor.SetVisible(!(visible == RecordTableEnumerator.Decode("250", 5)));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("251", 5))
			{
				fill = ReadFillStyle(reader);
				// A fill with no value is read but ignored; otherwise it is resolved against
				// context2 before conversion.
				if (fill.Value != null)
				{
					fill.Resolve(this.context2, false);
					cursor.SetFill(ValueConverter2.Convert(fill.Value, this.workbookContext));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("434", 5))
			{
				// An empty element has no children, so it is skipped rather than passed to
				// ReadShapeFormat.
				if (reader.IsEmptyElement)
				{
					reader.Skip();
				}
				else
				{
					this.ReadShapeFormat(reader, cursor.GetFormat());
				}
			}
			else
			{
				reader.Skip();
			}
		}

		// Consumes the parent's end tag, so the caller resumes after it.
		reader.ReadEndElement();
	}

	private void LoadEntries()
	{
		bool secondary = false;
		// At most the first four entries are paired, so six entries yield four passes.
		int count = Math.Min(entries.Count, 4);

		for (int index = 0; index < count; index++)
		{
			CellEntry4 entry = (CellEntry4)entries[index];

			if (entry.Linked != null) continue;

			CellEntry4 partner = this.SwapValues(entry);

			if (partner == null)
			{
				throw new FormulaException(ErrorCode2.InvalidFormat, RecordTableEnumerator.Decode("373", 12) + entry.Name + RecordTableEnumerator.Decode("373", 12));
			}

			this.MergeEntry(entry, partner);
			this.MergeEntry(partner, entry);

			// Series sinks register as not secondary and change neither IsPrimary nor secondary,
			// so the next non-series pair can still become primary.
			if (entry.Sink.GetKind() == BorderKind.Series)
			{
				this.context2.RegisterSink(false, entry.Sink);
				continue;
			}

			this.context2.RegisterSink(secondary, entry.Sink);
			this.context2.RegisterSink(secondary, partner.Sink);
			entry.IsPrimary = !secondary;
			partner.IsPrimary = !secondary;

			// Only the first non-series pair is primary; every later pair registers as secondary.
			secondary = true;
		}

		IDictionaryEnumerator enumerator = TextByNode.GetEnumerator();

		while (enumerator.MoveNext())
		{
			ItemNode node = (ItemNode)enumerator.Key;
			string text = (string)enumerator.Value;

			if (text == null || text == "") continue;

			string[] names = text.Split(' ');

			CellEntry4 first = FindByName(names[0]);
			CellEntry4 second = FindByName(names[1]);

			if (first == null)
			{
				throw new FormulaException(ErrorCode2.InvalidFormat, RecordTableEnumerator.Decode("373", 12) + names[0] + RecordTableEnumerator.Decode("373", 12));
			}

			if (second == null)
			{
				throw new FormulaException(ErrorCode2.InvalidFormat, RecordTableEnumerator.Decode("373", 12) + names[1] + RecordTableEnumerator.Decode("373", 12));
			}

			// The node follows the first entry's side and becomes secondary when that entry is not
			// primary.
			node.SetSecondary(!first.IsPrimary);

			if (first.Sink.GetKind() == BorderKind.Series) continue;
			if (!this.IsSupportedKey(node)) continue;

			// The Value-kind entry is the one scaled: first, or second when first is Default,
			// falling back to first's partner when the chosen entry is not Value.
			CellEntry4 target = first;
			if (first.Sink.GetKind() == BorderKind.Default) target = second;
			if (target.Sink.GetKind() != BorderKind.Value) target = this.SwapValues(first);

			// IsScaled stops an entry from being multiplied twice when several nodes name it.
			if (target.IsScaled) continue;

			IRecordSink sink = target.Sink;

			// Only positive spacing and offset, a nonzero custom scale and non-automatic bounds
			// are scaled; a minimum of 0.25 becomes 25.
			if (sink.GetSpacing() > 0d) sink.SetSpacing(100d * sink.GetSpacing());
			if (sink.GetOffset() > 0d) sink.SetOffset(100d * sink.GetOffset());
			if (sink.GetScaleMode() == ScaleMode.Custom && sink.GetScaleValue() != 0d) sink.SetScaleValue(100d * sink.GetScaleValue());
			if (!sink.IsMinimumAuto()) sink.SetMinimum(100d * (double)sink.GetMinimum());
			if (!sink.IsMaximumAuto()) sink.SetMaximum(100d * (double)sink.GetMaximum());

			target.IsScaled = true;
		}
	}

	private bool IsSupportedKey(ItemNode node)
	{
		TokenKind3 kind = node.GetTokenKind();

		// Fourteen token kinds return true; every other kind returns false.
		switch (kind)
		{
			case TokenKind3.Kind2:
			case TokenKind3.Kind5:
			case TokenKind3.Kind8:
			case TokenKind3.Kind11:
			case TokenKind3.Kind16:
			case TokenKind3.Kind20:
			case TokenKind3.Kind23:
			case TokenKind3.Kind26:
			case TokenKind3.Kind30:
			case TokenKind3.ExtraA:
			case TokenKind3.ExtraB:
			case TokenKind3.ExtraC:
			case TokenKind3.Kind52:
			case TokenKind3.Kind55:
				return true;

			default:
				return false;
		}
	}
}
