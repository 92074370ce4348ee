/*
 * Builds a 12-byte epv payload of counts, where bytes 4, 6 and 10 take the value, category and
 * bubble counts as ushorts. Bytes 0, 2 and 8 start at 1 and become 3 when the matching source
 * reports ResultKind.Empty2, or, for values, when a value is a string. The three SetCounts
 * overloads fill this payload from different sources.
 */
using System;
using System.Collections;

internal class SeriesRecord : PacketBase
{
	internal SeriesRecord(sprἋ parent)
	{
		ᜁ(4099);
		ᜂ(12);
		epv = new byte[12];
		epv[0] = 1;
		epv[2] = 1;
		epv[8] = 1;
	}

	internal void SetCounts(CellRowBuffer rows)
	{
		if (rows.ᜍ() == ScaleType.ᜁ)
		{
			epv[4] = 2;
			epv[6] = 2;
		}
	}

	internal void SetCounts(DataValidationRule rule)
	{
		// The method leaves epv unchanged unless rule.ᜉ() is 0 and the selected list is non-null;
		// otherwise both counts get the same number.
		if (rule.ᜉ() != 0)
		{
			return;
		}
		IRecordList values;
		if (rule.ᜇ() != PositionKind.ᜃ)
		{
			values = rule.ᜅ();
		}
		else
		{
			values = rule.ᜃ();
		}
		if (values == null)
		{
			return;
		}
		ushort count = (ushort)values.GetCellCount();
		if (values.ᜏ() == ResultKind.Empty2)
		{
			epv[2] = 3;
		}
		Array.Copy(BitConverter.GetBytes(count), 0, epv, 6, 2);
		Array.Copy(BitConverter.GetBytes(count), 0, epv, 4, 2);
	}

	internal void SetCounts(CellRecord4 record, TokenKind3 kind)
	{
		ushort valueCount = 0;
		ushort categoryCount = 0;
		if (record.utb() != null)
		{
			categoryCount = (ushort)record.utb().GetCellCount();
			if (record.utb().ᜏ() == ResultKind.Empty2)
			{
				epv[2] = 3;
			}
			Array.Copy(BitConverter.GetBytes(categoryCount), 0, epv, 6, 2);
		}
		if (record.utd() != null)
		{
			valueCount = (ushort)record.utd().GetCellCount();
			// Values are clamped to the category count only when every condition holds, so 12
			// values with 10 categories stores 10.
			if (valueCount > categoryCount && !BlankTest.ᜆ(kind) && record.utd().ᜏ() != ResultKind.Empty2 && record.utd().ᜏ() != ResultKind.Array2 && record.utb() != null && record.utb().ᜀ())
			{
				valueCount = categoryCount;
			}
			if (record.utd().ᜏ() == ResultKind.Empty2)
			{
				epv[0] = 3;
			}
			else if (record.utd().ᜏ() != ResultKind.Array2 && record.utd().ᜃ() != null)
			{
				ArrayList values = record.utd().ᜃ();
				for (int i = 0; i < values.Count; i++)
				{
					if (values[i] is string)
					{
						epv[0] = 3;
						break;
					}
				}
			}
		}
		// A zero value count falls back to the category count, so categories-only data still
		// reports a count.
		if (valueCount == 0)
		{
			valueCount = categoryCount;
		}
		Array.Copy(BitConverter.GetBytes(valueCount), 0, epv, 4, 2);
		if (BlankTest.ᜁ(kind))
		{
			ushort bubbleCount = 0;
			if (record.ᜧ() != null)
			{
				bubbleCount = (ushort)record.ᜧ().GetCellCount();
				if (record.ᜧ().ᜏ() == ResultKind.Empty2)
				{
					epv[8] = 3;
				}
			}
			if (bubbleCount == 0)
			{
				bubbleCount = categoryCount;
			}
			Array.Copy(BitConverter.GetBytes(bubbleCount), 0, epv, 10, 2);
		}
	}
}
