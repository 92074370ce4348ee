/*
 * Converts gradient presets stored as byte tables into stop lists and matches stop lists back to a
 * preset. A table holds a 16-bit stop count at byte 0 and a 16-bit record size at byte 4, then
 * 8-byte records from byte 6. Each record holds red, green and blue, a skipped byte, a 16-bit
 * fraction, a whole-number byte and another skipped byte. FindNearestColor and ParseRecords both
 * decode this layout.
 */
using System;
using System.Drawing;

internal class GradientPresetHelper
{
	/// <summary>
	/// Returns the first preset with the same stop count, exactly equal positions in the same
	/// order, and equal ARGB colours resolved through context; otherwise it returns Custom.
	/// </summary>
	internal static PaletteColor FindNearestColor(ash context, RecordList2 stops)
	{
		foreach (PaletteColor value in Enum.GetValues(typeof(PaletteColor)))
		{
			byte[] array = global::sprῌ.ᜁ(value);
			int count = BitConverter.ToUInt16(array, 0);
			int recordSize = BitConverter.ToUInt16(array, 4);
			if (recordSize != 8 && count * recordSize != array.Length - 6)
			{
				continue;
			}
			if (count != stops.Count)
			{
				continue;
			}
			bool flag = true;
			int offset = 6;
			for (int i = 0; i < count; i++)
			{
				sprⱱ stop = stops.ᜀ(i);
				// Three-argument FromArgb sets alpha to 255.
				Color color = Color.FromArgb(array[offset], array[offset + 1], array[offset + 2]);
				int argb = color.ToArgb();
				offset += 4;
				// Position in percent: a fraction of 32768 with whole byte 0 gives 50, and a
				// fraction of 0 with whole byte 1 gives 100.
				double position = (BitConverter.ToUInt16(array, offset) / 65536f + array[offset + 2]) * 100f;
				// double.Epsilon makes this an exact comparison.
				if (Math.Abs(position - stop.ᜂ()) > double.Epsilon)
				{
					flag = false;
					break;
				}
				if (stop.hfa.ᜀ(context) != argb)
				{
					flag = false;
					break;
				}
				offset += 4;
			}
			if (flag)
			{
				return value;
			}
		}
		return PaletteColor.Custom;
	}

	internal static RecordList2 BuildRecords(GradientSource source, PaletteColor preset, bool reverse, bool mirror)
	{
		byte[] data = global::sprῌ.ᜁ(preset);
		return ParseRecords(source, data, reverse, mirror);
	}

	/// <summary>
	/// Returns null when the header check fails; colours are packed as RRGGBB without alpha.
	/// </summary>
	internal static RecordList2 ParseRecords(GradientSource source, byte[] data, bool reverse, bool mirror)
	{
		int count = BitConverter.ToUInt16(data, 0);
		int recordSize = BitConverter.ToUInt16(data, 4);
		if (recordSize != 8 && count * recordSize != data.Length - 6)
		{
			return null;
		}
		int offset = 6;
		RecordList2 list = new RecordList2(source);
		for (int i = 0; i < count; i++)
		{
			sprⱱ stop = new sprⱱ(list);
			stop.hfa.ᜀ(CellHorizontalAlign.ᜂ, (data[offset] << 16) + (data[offset + 1] << 8) + data[offset + 2]);
			offset += 4;
			stop.ᜁ((BitConverter.ToUInt16(data, offset) / 65536f + data[offset + 2]) * 100f);
			offset += 4;
			// Flipping each position and inserting at the front turns 0, 30, 100 into 0, 70, 100.
			if (reverse)
			{
				stop.ᜁ(100.0 - stop.ᜂ());
				list.ᜁ(0, stop);
			}
			else
			{
				list.ᜀ(stop);
			}
		}
		// Halves each original stop and inserts a copy at 100 minus that position at index count,
		// so 0, 40, 100 becomes 0, 20, 50, 80, 100; a stop at 50 gets no copy.
		if (mirror)
		{
			for (int i = 0; i < count; i++)
			{
				sprⱱ stop = list.ᜀ(i);
				stop.ᜁ(stop.ᜂ() / 2.0);
				if (100.0 - stop.ᜂ() != stop.ᜂ())
				{
					sprⱱ mirrored = new sprⱱ(list);
					mirrored.ᜁ(100.0 - stop.ᜂ());
					mirrored.hfa.ᜁ(stop.hfa);
					list.ᜁ(count, mirrored);
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Unknown ids yield null.
	/// </summary>
	internal static byte[] GetBuiltInFormatBytes(BuiltInFormatId formatId)
	{
		switch (formatId)
		{
		case BuiltInFormatId.ᜀ:
			return global::sprῌ.ᜏ();
		case BuiltInFormatId.ᜁ:
			return global::sprῌ.ᜌ();
		case BuiltInFormatId.ᜂ:
			return global::sprῌ.ᜑ();
		case BuiltInFormatId.ᜃ:
			return global::sprῌ.ᜊ();
		case BuiltInFormatId.ᜄ:
			return global::sprῌ.ᜃ();
		case BuiltInFormatId.ᜅ:
			return global::sprῌ.ᜉ();
		case BuiltInFormatId.ᜆ:
			return global::sprῌ.ᜅ();
		case BuiltInFormatId.ᜇ:
			return global::sprῌ.ᜐ();
		case BuiltInFormatId.ᜈ:
			return global::sprῌ.gaj();
		case BuiltInFormatId.ᜉ:
			return global::sprῌ.ᜀ();
		case BuiltInFormatId.ᜊ:
			return global::sprῌ.gaf();
		case BuiltInFormatId.ᜋ:
			return global::sprῌ.ᜁ();
		case BuiltInFormatId.ᜌ:
			return global::sprῌ.ᜆ();
		case BuiltInFormatId.ᜍ:
			return global::sprῌ.ᜋ();
		case BuiltInFormatId.ᜎ:
			return global::sprῌ.gah();
		case BuiltInFormatId.ᜏ:
			return global::sprῌ.ᜎ();
		case BuiltInFormatId.ᜐ:
			return global::sprῌ.ᜍ();
		case BuiltInFormatId.ᜑ:
			return global::sprῌ.gag();
		case BuiltInFormatId.Preset18:
			return global::sprῌ.ᜄ();
		case BuiltInFormatId.Preset19:
			return global::sprῌ.gai();
		case BuiltInFormatId.Preset20:
			return global::sprῌ.ᜂ();
		case BuiltInFormatId.Preset21:
			return global::sprῌ.ᜇ();
		case BuiltInFormatId.Preset22:
			return global::sprῌ.gak();
		case BuiltInFormatId.Preset23:
			return global::sprῌ.ᜈ();
		default:
			return null;
		}
	}
}
