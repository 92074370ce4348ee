/*
 * Turns preset byte tables from GradientPresetData into Page3 gradient stops, and matches pages
 * back to presets. A table holds a 16-bit stop count at offset 0, a 16-bit entry size at offset 4,
 * and 8-byte entries from offset 6. Each entry has three colour bytes, then a 16-bit fraction and
 * a whole-part byte that together give the position. BuildPageFromBytes decodes one table,
 * optionally reversed and mirrored. ReadPage decodes each table to find the preset that equals a
 * page.
 */
using System;
using System.Drawing;

internal class GradientPresets
{
	/// <summary>
	/// Returns the first ColorIndex2 whose table has the page's stop count and, index by index, the
	/// same position and ARGB colour; with no match it returns Custom.
	/// </summary>
	internal static ColorIndex2 ReadPage(Workbook2 workbook, Page3 page)
	{
		foreach (ColorIndex2 preset in Enum.GetValues(typeof(ColorIndex2)))
		{
			byte[] data = GradientPresetData.GetBytes(preset);
			int count = BitConverter.ToUInt16(data, 0);
			int entrySize = BitConverter.ToUInt16(data, 4);
			// A table passes when its entry size is 8 or when count times entry size equals the
			// bytes after the 6-byte header.
			if (entrySize != 8 && count * entrySize != data.Length - 6)
			{
				continue;
			}
			if (count != page.Count)
			{
				continue;
			}
			bool g = true;
			int offset = 6;
			for (int i = 0; i < count; i++)
			{
				GradientStop stop = page.GetStop(i);
				// Three-argument FromArgb sets alpha to 255, so the ARGB compared below is opaque.
				Color color = Color.FromArgb((int)data[offset], (int)data[offset + 1], (int)data[offset + 2]);
				int argb = color.ToArgb();
				offset += 4;
				// Example: a fraction of 32768 and a whole byte of 0 give (0.5 + 0) * 100 = 50.
				double position = (double)(((float)BitConverter.ToUInt16(data, offset) / 65536f + (float)data[offset + 2]) * 100f);
				// Positions are scaled by 100 here, as BuildPageFromBytes stores them.
				if (Math.Abs(position - stop.GetPosition()) > double.Epsilon || stop.StopColor.GetArgb(workbook) != argb)
				{
					g = false;
					break;
				}
				offset += 4;
			}
			if (g)
			{
				return preset;
			}
		}
		return ColorIndex2.Custom;
	}

	internal static Page3 BuildPage(GradientElement element, ColorIndex2 preset, bool reverse, bool mirror)
	{
		byte[] data = GradientPresetData.GetBytes(preset);
		return BuildPageFromBytes(element, data, reverse, mirror);
	}

	internal static Page3 BuildPageFromBytes(GradientElement element, byte[] data, bool reverse, bool mirror)
	{
		// num is the stop count and num2 the entry size; a header that fails the check yields
		// null.
		int num = (int)BitConverter.ToUInt16(data, 0);
		int num2 = (int)BitConverter.ToUInt16(data, 4);
		if (num2 != 8 && num * num2 != data.Length - 6)
		{
			return null;
		}
		int num3 = 6;
		Page3 page = new Page3(element);
		for (int i = 0; i < num; i++)
		{
			GradientStop stop = new GradientStop(page);
			// Red, green and blue bytes pack into one integer, so 0x12, 0x34, 0x56 give 0x123456.
			stop.StopColor.SetColor(ColorChannel.Rgb, ((int)data[num3] << 16) + ((int)data[num3 + 1] << 8) + (int)data[num3 + 2]);
			num3 += 4;
			stop.SetPosition((double)(((float)BitConverter.ToUInt16(data, num3) / 65536f + (float)data[num3 + 2]) * 100f));
			num3 += 4;
			// Reverse sets each position to 100 minus itself and inserts at the front, so 0, 30,
			// 100 become 0, 70, 100.
			if (reverse)
			{
				stop.SetPosition(100.0 - stop.GetPosition());
				page.Insert(0, stop);
			}
			else
			{
				page.Add(stop);
			}
		}
		// Mirror halves the original stops into 0 to 50. For each stop not at 50 it inserts a
		// reflected copy at index num, ahead of earlier copies, so 0, 30, 100 become 0, 15, 50,
		// 85, 100. Copies never shift the first num stops.
		if (mirror)
		{
			for (int j = 0; j < num; j++)
			{
				GradientStop stop2 = page.GetStop(j);
				stop2.SetPosition(stop2.GetPosition() / 2.0);
				if (100.0 - stop2.GetPosition() != stop2.GetPosition())
				{
					GradientStop value = new GradientStop(page);
					value.SetPosition(100.0 - stop2.GetPosition());
					value.StopColor.CopyFrom(stop2.StopColor);
					page.Insert(num, value);
				}
			}
		}
		return page;
	}

	/// <summary>
	/// Returns the table for each listed BorderStyle6 preset, and null for any other value.
	/// </summary>
	internal static byte[] GetSectionBytes(BorderStyle6 style)
	{
		switch (style)
		{
		case BorderStyle6.Preset1:
			return GradientPresetData.Preset1Bytes();
		case BorderStyle6.Preset2:
			return GradientPresetData.Preset2Bytes();
		case BorderStyle6.Preset3:
			return GradientPresetData.Preset3Bytes();
		case BorderStyle6.Preset4:
			return GradientPresetData.Preset4Bytes();
		case BorderStyle6.Preset5:
			return GradientPresetData.Preset5Bytes();
		case BorderStyle6.Preset6:
			return GradientPresetData.Preset6Bytes();
		case BorderStyle6.Preset7:
			return GradientPresetData.Preset7Bytes();
		case BorderStyle6.Preset8:
			return GradientPresetData.Preset8Bytes();
		case BorderStyle6.Preset9:
			return GradientPresetData.Preset9Bytes();
		case BorderStyle6.Preset10:
			return GradientPresetData.Preset10Bytes();
		case BorderStyle6.Preset11:
			return GradientPresetData.Preset11Bytes();
		case BorderStyle6.Preset12:
			return GradientPresetData.Preset12Bytes();
		case BorderStyle6.Preset13:
			return GradientPresetData.Preset13Bytes();
		case BorderStyle6.Preset14:
			return GradientPresetData.Preset14Bytes();
		case BorderStyle6.Preset15:
			return GradientPresetData.Preset15Bytes();
		case BorderStyle6.Preset16:
			return GradientPresetData.Preset16Bytes();
		case BorderStyle6.Preset17:
			return GradientPresetData.Preset17Bytes();
		case BorderStyle6.Preset18:
			return GradientPresetData.Preset18Bytes();
		case BorderStyle6.Preset19:
			return GradientPresetData.Preset19Bytes();
		case BorderStyle6.Preset20:
			return GradientPresetData.Preset20Bytes();
		case BorderStyle6.Preset21:
			return GradientPresetData.Preset21Bytes();
		case BorderStyle6.Preset22:
			return GradientPresetData.Preset22Bytes();
		case BorderStyle6.Preset23:
			return GradientPresetData.Preset23Bytes();
		case BorderStyle6.Preset24:
			return GradientPresetData.Preset24Bytes();
		default:
			return null;
		}
	}
}
