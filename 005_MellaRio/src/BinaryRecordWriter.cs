/*
 * Turns one rule block into a binary record. Build first adds up the size from the rule kind, its
 * compiled formulas and the block's own size, then allocates the data array and fills it in order.
 * Each helper takes the current offset and returns the offset just past what it wrote. Build sets
 * currentRule at its start, and BuildErrorContext reads it later, so the size and write helpers
 * that throw depend on Build having run first. The value and color helpers are shared by the color
 * scale, data bar and icon set writers.
 */
using System;
using System.Text;

internal class BinaryRecordWriter : PacketBase
{
	/// <summary>
	/// The rule of the block being built; Build sets it, and BuildErrorContext reads it when a
	/// helper raises an error.
	/// </summary>
	private CellRecord11 currentRule;

	internal BinaryRecordWriter()
	{
		// The record type is fixed at construction, so every instance writes this one type.
		SetRecordType(2170);
	}

	internal void Build(ConditionalRuleBlock record)
	{
		currentRule = record.rule;
		// The base size of 18 is increased in steps; for example a TopBottom rule with no formulas
		// reaches 24 here, then adds record.GetSize() and 24.
		int size = 18;
		byte[] first = null;
		byte[] second = null;
		byte type;
		switch (currentRule.RuleType())
		{
		case ScriptArea.CellValue:
			type = 1;
			// Formulas are compiled before their bytes are read; the cell-value kind is the only
			// one that takes a second formula.
			currentRule.CompileFormulas();
			first = currentRule.GetFirstFormula();
			second = currentRule.GetSecondFormula();
			break;
		case ScriptArea.ColorScale:
			type = 3;
			size += GetColorScaleSize(currentRule.ColorScale());
			break;
		case ScriptArea.DataBar:
			type = 4;
			size += GetDataBarSize(currentRule.DataBar());
			break;
		case ScriptArea.IconSet:
			type = 6;
			size += GetIconSetSize(currentRule.IconSet());
			break;
		case ScriptArea.TopBottom:
			type = 5;
			size += 6;
			break;
		// Every kind not listed above gets type 2 and a single formula; raw bytes stored on the
		// block are used instead of compiling when present.
		default:
			type = 2;
			if (record.rawData == null)
			{
				currentRule.CompileFormulas();
				first = currentRule.GetFirstFormula();
			}
			else
			{
				first = record.rawData;
			}
			break;
		}
		// Each formula array starts with a 2-byte length prefix that is not copied, so a 10-byte
		// array adds 8. The second formula counts only when a first exists.
		if (first != null)
		{
			size += first.Length - 2;
			if (second != null)
			{
				size += second.Length - 2;
			}
		}
		size += record.GetSize();
		size += 24;
		SetDataLength((short)size);
		data = new byte[size];
		// Only bytes 0 and 1 are set here; bytes 2 to 11 stay zero from the new array.
		data[0] = 122;
		data[1] = 8;
		int offset = 12;
		data[offset] = type;
		// The comparison operator is written only for type 1 (cell value) rules; every other kind
		// writes the code for ValueKind.None.
		ValueKind comparison = (type == 1) ? currentRule.Operator() : ValueKind.None;
		data[offset + 1] = ElementWriter.ToCode(comparison);
		offset += 2;
		if (first != null)
		{
			// Two 16-bit length slots at offsets 14 and 16 stay zero when no formula exists; the
			// second stays zero when there is only one formula.
			Array.Copy(BitConverter.GetBytes((short)(first.Length - 2)), 0, data, offset, 2);
			if (second != null)
			{
				Array.Copy(BitConverter.GetBytes((short)(second.Length - 2)), 0, data, offset + 2, 2);
			}
		}
		// Both slots are skipped whether filled or not, so the formula block always starts at
		// offset 18.
		offset += 4;
		offset = WriteFormulaBlock(record.reader, record.extensions, data, offset);
		if (first != null)
		{
			Array.Copy(first, 2, data, offset, first.Length - 2);
			offset += first.Length - 2;
			if (second != null)
			{
				Array.Copy(second, 2, data, offset, second.Length - 2);
				offset += second.Length - 2;
			}
		}
		// Two zero bytes follow the formula bodies; the next byte gets value 2 when the rule stops
		// later rules on a match.
		offset += 2;
		if (currentRule.StopIfTrue())
		{
			data[offset] = 2;
		}
		offset++;
		// Priority and the type code from GetRuleTypeCode are written as unsigned 16-bit values;
		// the 17-byte template follows them.
		Array.Copy(BitConverter.GetBytes((ushort)currentRule.Priority()), 0, data, offset, 2);
		offset += 2;
		Array.Copy(BitConverter.GetBytes((ushort)GetRuleTypeCode(currentRule)), 0, data, offset, 2);
		offset += 2;
		offset = WriteRuleTemplate(currentRule, data, offset);
		// Only these four kinds append extension data, which matches the extra sizes added in the
		// first switch.
		switch (currentRule.RuleType())
		{
		case ScriptArea.ColorScale:
			offset = WriteColorScale(currentRule.ColorScale(), data, offset);
			break;
		case ScriptArea.DataBar:
			offset = WriteDataBar(currentRule.DataBar(), data, offset);
			break;
		case ScriptArea.IconSet:
			offset = WriteIconSet(currentRule.IconSet(), data, offset);
			break;
		case ScriptArea.TopBottom:
			offset = WriteTopBottom(currentRule.TopBottom(), data, offset);
			break;
		}
	}

	/// <summary>
	/// Reserves a 4-byte length field, then writes the header data and the entries. When anything
	/// was written, the field is back-filled with the number of bytes written; otherwise it stays
	/// zero and 2 bytes are skipped. Example: a 10-byte header and no entries puts 10 at start-4
	/// and returns start+10.
	/// </summary>
	internal static int WriteFormulaBlock(RecordWriter7 header, EntryCollection entries, byte[] buffer, int offset)
	{
		offset += 4;
		int start = offset;
		if (header != null)
		{
			Array.Copy(header.GetData(), 0, buffer, offset, (int)header.GetDataLength());
			offset += header.GetDataLength();
		}
		if (entries != null)
		{
			// When entries exist, two 0xFF bytes go at +2 and +3 of a 6-byte lead, followed by a
			// 16-bit count and the list items.
			buffer[offset + 2] = byte.MaxValue;
			buffer[offset + 3] = byte.MaxValue;
			offset += 6;
			Array.Copy(BitConverter.GetBytes((ushort)entries.Count), 0, buffer, offset, 2);
			offset += 2;
			offset = ListPacket.WriteListItems(entries, buffer, offset);
		}
		if (offset > start)
		{
			Array.Copy(BitConverter.GetBytes(offset - start), 0, buffer, start - 4, 4);
		}
		else
		{
			offset += 2;
		}
		return offset;
	}

	/// <summary>
	/// The four text kinds share code 8, and WriteRuleTemplate tells them apart. An unlisted time
	/// period, and any unlisted kind, falls back to 1, the same as Expression.
	/// </summary>
	internal static int GetRuleTypeCode(CellRecord11 rule)
	{
		switch (rule.RuleType())
		{
		case ScriptArea.CellValue:
			return 0;
		case ScriptArea.Expression:
			return 1;
		case ScriptArea.ColorScale:
			return 2;
		case ScriptArea.DataBar:
			return 3;
		case ScriptArea.IconSet:
			return 4;
		case ScriptArea.TopBottom:
			return 5;
		case ScriptArea.UniqueValues:
			return 7;
		case ScriptArea.DuplicateValues:
			return 27;
		case ScriptArea.ContainsText:
		case ScriptArea.NotContainsText:
		case ScriptArea.BeginsWith:
		case ScriptArea.EndsWith:
			return 8;
		case ScriptArea.ContainsBlanks:
			return 9;
		case ScriptArea.NotContainsBlanks:
			return 10;
		case ScriptArea.ContainsErrors:
			return 11;
		case ScriptArea.NotContainsErrors:
			return 12;
		case ScriptArea.TimePeriod:
			switch (rule.TimePeriod())
			{
			case CellOption.Today:
				return 15;
			case CellOption.Yesterday:
				return 17;
			case CellOption.Tomorrow:
				return 16;
			case CellOption.Last7Days:
				return 18;
			case CellOption.ThisMonth:
				return 24;
			case CellOption.LastMonth:
				return 19;
			case CellOption.NextMonth:
				return 20;
			case CellOption.ThisWeek:
				return 21;
			case CellOption.LastWeek:
				return 23;
			case CellOption.NextWeek:
				return 22;
			default:
				return 1;
			}
		case ScriptArea.AboveAverage:
		{
			LayerState average = rule.Average();
			if (average.Visible())
			{
				// The four combinations map as: visible and locked 29, visible only 25, locked
				// only 30, neither 26.
				return average.Locked() ? 29 : 25;
			}
			return average.Locked() ? 30 : 26;
		}
		default:
			return 1;
		}
	}

	/// <summary>
	/// Writes the leading byte 16, then kind-specific bytes at the start of the next 16. It always
	/// returns offset+16, so the template takes 17 bytes and unused bytes stay zero.
	/// </summary>
	internal static int WriteRuleTemplate(CellRecord11 rule, byte[] buffer, int offset)
	{
		buffer[offset] = 16;
		offset++;
		switch (rule.RuleType())
		{
		case ScriptArea.TopBottom:
		{
			FlagRecord3 filter = rule.TopBottom();
			byte flags = 0;
			// Bit 1 is set for a top (not bottom) filter and bit 2 for a percent filter; the rank
			// follows as a short at offset+1. WriteTopBottom uses the same flag layout.
			if (!filter.IsBottom())
			{
				flags |= 1;
			}
			if (filter.IsPercent())
			{
				flags |= 2;
			}
			buffer[offset] = flags;
			Array.Copy(BitConverter.GetBytes((short)filter.Rank()), 0, buffer, offset + 1, 2);
			break;
		}
		case ScriptArea.ContainsText:
			buffer[offset] = 0;
			break;
		case ScriptArea.NotContainsText:
			buffer[offset] = 1;
			break;
		case ScriptArea.BeginsWith:
			buffer[offset] = 2;
			break;
		case ScriptArea.EndsWith:
			buffer[offset] = 3;
			break;
		case ScriptArea.TimePeriod:
		{
			// Because period starts at 0, an unlisted time period is written like Today.
			short period = 0;
			switch (rule.TimePeriod())
			{
			case CellOption.Today:
				period = 0;
				break;
			case CellOption.Yesterday:
				period = 1;
				break;
			case CellOption.Tomorrow:
				period = 6;
				break;
			case CellOption.Last7Days:
				period = 2;
				break;
			case CellOption.ThisMonth:
				period = 9;
				break;
			case CellOption.LastMonth:
				period = 5;
				break;
			case CellOption.NextMonth:
				period = 8;
				break;
			case CellOption.ThisWeek:
				period = 3;
				break;
			case CellOption.LastWeek:
				period = 4;
				break;
			case CellOption.NextWeek:
				period = 7;
				break;
			}
			Array.Copy(BitConverter.GetBytes(period), 0, buffer, offset, 2);
			break;
		}
		case ScriptArea.AboveAverage:
		{
			LayerState average = rule.Average();
			Array.Copy(BitConverter.GetBytes((short)average.Level()), 0, buffer, offset, 2);
			break;
		}
		}
		return offset + 16;
	}

	private int GetDataBarSize(ArrayCell bar)
	{
		// The 22 bytes cover WriteDataBar's fixed part: 3 skipped, 1 flag byte, 2 fixed bytes and
		// a 16-byte color; the two value sizes are added to that.
		int size = 22;
		size += GetValueSize(bar.MinimumValue);
		return size + GetValueSize(bar.MaximumValue);
	}

	private int WriteDataBar(ArrayCell bar, byte[] buffer, int offset)
	{
		offset += 3;
		// Bit 2 of the flag byte is set unless the bar is shown alone.
		if (!bar.ShowBarOnly())
		{
			buffer[offset] |= 2;
		}
		offset++;
		buffer[offset] = 10;
		buffer[offset + 1] = 90;
		offset += 2;
		offset = WriteColor(bar.GetBarColor(), buffer, offset);
		offset = WriteValue(bar.GetMinimumValue(), buffer, offset);
		offset = WriteValue(bar.GetMaximumValue(), buffer, offset);
		return offset;
	}

	private int GetColorScaleSize(BorderSetting scale)
	{
		int size = 6;
		// Each point costs its value size plus 32: an 8-byte position after the value, plus an
		// 8-byte position and a 16-byte color in the color list. The 6 covers the header.
		size += GetValueSize(scale.MinimumPoint) + 32;
		if (scale.HasMidPoint())
		{
			size += GetValueSize(scale.MidPoint) + 32;
		}
		size += GetValueSize(scale.MaximumPoint) + 32;
		return size;
	}

	private int WriteColorScale(BorderSetting scale, byte[] buffer, int offset)
	{
		offset += 3;
		bool hasMidPoint = scale.HasMidPoint();
		// The point count, 3 with a midpoint and 2 without, is written twice and followed by the
		// fixed byte 3.
		buffer[offset] = (byte)(hasMidPoint ? 3 : 2);
		buffer[offset + 1] = buffer[offset];
		offset += 2;
		buffer[offset] = 3;
		offset++;
		offset = WriteValue(scale.GetMinimumPoint(), buffer, offset);
		// The minimum's position slot is left as zero bytes, which read as 0.0; the midpoint gets
		// 0.5 and the maximum 1.0.
		offset += 8;
		if (hasMidPoint)
		{
			offset = WriteValue(scale.GetMidPoint(), buffer, offset);
			Array.Copy(BitConverter.GetBytes(0.5), 0, buffer, offset, 8);
			offset += 8;
		}
		offset = WriteValue(scale.GetMaximumPoint(), buffer, offset);
		Array.Copy(BitConverter.GetBytes(1.0), 0, buffer, offset, 8);
		offset += 8;
		// The color list repeats the positions: zero for the minimum color, then 0.5 and 1.0
		// before the mid and maximum colors.
		offset += 8;
		offset = WriteColor(scale.MinimumColor, buffer, offset);
		if (hasMidPoint)
		{
			Array.Copy(BitConverter.GetBytes(0.5), 0, buffer, offset, 8);
			offset += 8;
			offset = WriteColor(scale.MidColor, buffer, offset);
		}
		Array.Copy(BitConverter.GetBytes(1.0), 0, buffer, offset, 8);
		offset += 8;
		offset = WriteColor(scale.MaximumColor, buffer, offset);
		return offset;
	}

	private int GetIconSetSize(ReportSession iconSet)
	{
		// Six header bytes, plus for each entry its value size and 5 trailing bytes.
		int size = 6;
		if (iconSet.Entries().Count > 0)
		{
			foreach (ChildNode2 item in iconSet.Entries())
			{
				size += GetValueSize(item) + 5;
			}
		}
		return size;
	}

	private int WriteIconSet(ReportSession iconSet, byte[] buffer, int offset)
	{
		offset += 3;
		buffer[offset] = (byte)iconSet.Entries().Count;
		offset++;
		buffer[offset] = (byte)CodeConverter.ModeToInt(iconSet.Layout());
		offset++;
		// The flag byte gets 1 when the set is not visible and 4 when it is frozen.
		if (!iconSet.Visible())
		{
			buffer[offset] |= 1;
		}
		if (iconSet.Frozen())
		{
			buffer[offset] |= 4;
		}
		offset++;
		// The layout fixes how many entries are written. Fewer entries than that throws with the
		// rule's sheet and range as context, and entries beyond that count are not written.
		int count = CodeTranslator.ClassifyFunctionKind(iconSet.Layout());
		if (iconSet.Entries().Count < count)
		{
			throw new FormulaException(ErrorCode3.Forecast12Save, BuildErrorContext(null).Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("\u0005_", 8)).ToString());
		}
		for (int index = 0; index < count; index++)
		{
			ChildNode2 item = iconSet.Entries().GetItem(index);
			offset = WriteValue(item, buffer, offset);
			// Each entry's value is followed by 5 bytes; the first is 1 when the entry is enabled.
			if (item.Enabled())
			{
				buffer[offset] = 1;
			}
			offset += 5;
		}
		return offset;
	}

	/// <summary>
	/// Writes 6 bytes: the byte 4, two zero bytes, the flag byte and the 16-bit rank.
	/// </summary>
	private static int WriteTopBottom(FlagRecord3 filter, byte[] buffer, int offset)
	{
		buffer[offset] = 4;
		offset += 3;
		if (!filter.IsBottom())
		{
			buffer[offset] |= 1;
		}
		if (filter.IsPercent())
		{
			buffer[offset] |= 2;
		}
		offset++;
		Array.Copy(BitConverter.GetBytes((short)filter.Rank()), 0, buffer, offset, 2);
		offset += 2;
		return offset;
	}

	private int GetValueSize(ChildNode2 value)
	{
		// Highest and Lowest take 3 bytes: a type byte and 2 zero bytes. A numeric kind takes 11
		// bytes (type, 2 zero bytes, 8-byte double) unless its text bytes are longer than 2; then
		// it takes 1 plus their length. A text value with no bytes throws, and other kinds take 0.
		switch (value.Kind())
		{
		case ShapeKind.Highest:
		case ShapeKind.Lowest:
			return 3;
		case ShapeKind.Formula:
		case ShapeKind.Number:
		case ShapeKind.Percent:
		case ShapeKind.Percentile:
			if (!value.IsText())
			{
				return 11;
			}
			if (value.Bytes() == null)
			{
				throw new FormulaException(ErrorCode3.Forecast12Save, BuildErrorContext(null).Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 12)).ToString());
			}
			if (value.Bytes().Length <= 2)
			{
				return 11;
			}
			return 1 + value.Bytes().Length;
		default:
			return 0;
		}
	}

	private static int WriteValue(ChildNode2 value, byte[] buffer, int offset)
	{
		// Type codes written: Formula 7, Number 1, Highest 3, Lowest 2, Percent 4, Percentile 5.
		// Unlisted kinds write nothing and keep the offset.
		switch (value.Kind())
		{
		case ShapeKind.Formula:
			buffer[offset] = 7;
			offset++;
			offset = WriteValueData(value, buffer, offset);
			break;
		case ShapeKind.Highest:
			buffer[offset] = 3;
			offset += 3;
			break;
		case ShapeKind.Lowest:
			buffer[offset] = 2;
			offset += 3;
			break;
		case ShapeKind.Number:
			buffer[offset] = 1;
			offset++;
			offset = WriteValueData(value, buffer, offset);
			break;
		case ShapeKind.Percent:
			buffer[offset] = 4;
			offset++;
			offset = WriteValueData(value, buffer, offset);
			break;
		case ShapeKind.Percentile:
			buffer[offset] = 5;
			offset++;
			offset = WriteValueData(value, buffer, offset);
			break;
		}
		return offset;
	}

	private static int WriteValueData(ChildNode2 value, byte[] buffer, int offset)
	{
		// Text bytes longer than 2 are copied whole, prefix included; otherwise 2 zero bytes and
		// the 8-byte double are written.
		if (value.IsText() && value.Bytes() != null && value.Bytes().Length > 2)
		{
			Array.Copy(value.Bytes(), 0, buffer, offset, value.Bytes().Length);
			return offset + value.Bytes().Length;
		}
		offset += 2;
		Array.Copy(BitConverter.GetBytes(value.AsDouble()), 0, buffer, offset, 8);
		offset += 8;
		return offset;
	}

	/// <summary>
	/// Always writes 16 bytes: a kind byte in a 4-byte header, a 4-byte value and an 8-byte amount.
	/// Automatic and NotSet leave all 16 bytes zero.
	/// </summary>
	internal static int WriteColor(ColorValue color, byte[] buffer, int offset)
	{
		switch (color.Kind())
		{
		case BorderLineStyle.Automatic:
		case BorderLineStyle.NotSet:
			return offset + 16;
		case BorderLineStyle.Theme:
			buffer[offset] = 3;
			offset += 4;
			// Theme and indexed colors copy the integer in the machine's byte order.
			Array.Copy(BitConverter.GetBytes(color.Rgb()), 0, buffer, offset, 4);
			break;
		case BorderLineStyle.Indexed:
			buffer[offset] = 1;
			offset += 4;
			Array.Copy(BitConverter.GetBytes(color.Rgb()), 0, buffer, offset, 4);
			break;
		case BorderLineStyle.Rgb:
		default:
		{
			buffer[offset] = 2;
			offset += 4;
			int rgb = color.Rgb();
			// Rgb is split into red, green, blue order, so 0x336699 gives 0x33, 0x66, 0x99; the
			// fourth byte stays zero.
			buffer[offset] = (byte)((rgb & 0xFF0000) >> 16);
			buffer[offset + 1] = (byte)((rgb & 0xFF00) >> 8);
			buffer[offset + 2] = (byte)(rgb & 0xFF);
			break;
		}
		}
		offset += 4;
		Array.Copy(BitConverter.GetBytes(color.Amount()), 0, buffer, offset, 8);
		return offset + 8;
	}

	private StringBuilder BuildErrorContext(StringBuilder builder)
	{
		// Only the first area of the rule's scope is reported. The text holds the sheet name and
		// the top-left and bottom-right cell names, each set off by separator strings.
		CellBounds bounds = (CellBounds)currentRule.Scope.Areas[0];
		if (builder == null)
		{
			builder = new StringBuilder();
		}
		builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 1)).Append(currentRule.Scope.Sheet.Info.GetName()).Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 1));
		builder.Append(DateConverter.ToCellName(bounds.Left, bounds.Top));
		builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 1));
		builder.Append(DateConverter.ToCellName(bounds.Right, bounds.Bottom));
		builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 1));
		return builder;
	}
}
