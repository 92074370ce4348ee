/*
 * Holds a 64-entry indexed color table in a SortedList keyed 0 to 63, with each color packed as an
 * int: red in the low byte, green in the next and blue in the third. The constructor loads
 * defaults. Entries 0 to 7 form a base set and entries 8 to 63 an editable range, which CopyFrom
 * copies, GetCustomColors mirrors and the lookups search first. Colors convert between Color and
 * the packed form in both directions, and the lazily built Color array stays in step until
 * CopyFrom drops it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.Serialization.Formatters;

[Serializable]
internal class ColorPalette
{
	/// <summary>
	/// Keys are boxed int indexes and values are boxed packed ints, so every read unboxes with an
	/// (int) cast.
	/// </summary>
	private SortedList colorTable;

	private Color[] customColors;

	internal ColorPalette()
	{
		colorTable = new SortedList();
		// Entries 8 to 15 start as copies of 0 to 7, so a default color can match in either range.
		colorTable[0] = 0;
		colorTable[1] = 16777215;
		colorTable[2] = 255;
		colorTable[3] = 65280;
		colorTable[4] = 16711680;
		colorTable[5] = 65535;
		colorTable[6] = 16711935;
		colorTable[7] = 16776960;
		colorTable[8] = 0;
		colorTable[9] = 16777215;
		colorTable[10] = 255;
		colorTable[11] = 65280;
		colorTable[12] = 16711680;
		colorTable[13] = 65535;
		colorTable[14] = 16711935;
		colorTable[15] = 16776960;
		colorTable[16] = 128;
		colorTable[17] = 32768;
		colorTable[18] = 8388608;
		colorTable[19] = 32896;
		colorTable[20] = 8388736;
		colorTable[21] = 8421376;
		colorTable[22] = 12632256;
		colorTable[23] = 8421504;
		colorTable[24] = 16751001;
		colorTable[25] = 6697881;
		colorTable[26] = 13434879;
		colorTable[27] = 16777164;
		colorTable[28] = 6684774;
		colorTable[29] = 8421631;
		colorTable[30] = 13395456;
		colorTable[31] = 16764108;
		colorTable[32] = 8388608;
		colorTable[33] = 16711935;
		colorTable[34] = 65535;
		colorTable[35] = 16776960;
		colorTable[36] = 8388736;
		colorTable[37] = 128;
		colorTable[38] = 8421376;
		colorTable[39] = 16711680;
		colorTable[40] = 16763904;
		colorTable[41] = 16777164;
		colorTable[42] = 13434828;
		colorTable[43] = 10092543;
		colorTable[44] = 16764057;
		colorTable[45] = 13408767;
		colorTable[46] = 16751052;
		colorTable[47] = 10079487;
		colorTable[48] = 16737843;
		colorTable[49] = 13421619;
		colorTable[50] = 52377;
		colorTable[51] = 52479;
		colorTable[52] = 39423;
		colorTable[53] = 26367;
		colorTable[54] = 10053222;
		colorTable[55] = 9868950;
		colorTable[56] = 6697728;
		colorTable[57] = 6723891;
		colorTable[58] = 13056;
		colorTable[59] = 13107;
		colorTable[60] = 13209;
		colorTable[61] = 6697881;
		colorTable[62] = 10040115;
		colorTable[63] = 3355443;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SortedList GetColorTable()
	{
		return colorTable;
	}

	/// <summary>
	/// Scans 63 down to 8 before 0 to 7, so a color found in both ranges returns the higher index;
	/// -1 means no exact match.
	/// </summary>
	private int FindIndex(int rgb)
	{
		for (int i = 63; i >= 8; i--)
		{
			if (rgb == (int)colorTable[i])
			{
				return i;
			}
		}
		for (int i = 0; i < 8; i++)
		{
			if (rgb == (int)colorTable[i])
			{
				return i;
			}
		}
		return -1;
	}

	internal int GetIndex(Color color)
	{
		// Alpha is dropped; for example R=1, G=2, B=3 packs to 1 + 512 + 196608 = 197121.
		int rgb = color.R + (color.G << 8) + (color.B << 16);
		return FindIndex(rgb);
	}

	internal void SetColor(int rgb, int index)
	{
		// The SortedList indexer adds any missing key, so an index outside 0 to 63 creates a new
		// entry and raises Count.
		colorTable[index] = rgb;
	}

	internal void SetColor(Color color, int index)
	{
		int rgb = color.R + (color.G << 8) + (color.B << 16);
		SetColor(rgb, index);
		if (customColors != null)
		{
			// The cache holds entries 8 to 63 at positions 0 to 55, hence the offset of 8.
			customColors[index - 8] = color;
		}
	}

	internal void CopyFrom(ColorPalette source)
	{
		// Only the editable range is copied; entries 0 to 7 keep this palette's own values.
		for (int i = 8; i < 64; i++)
		{
			colorTable[i] = source.colorTable[i];
		}
		// Clearing the cache makes the next GetCustomColors rebuild it from the copied entries.
		customColors = null;
	}

	internal Color GetColor(int index)
	{
		// Reads only the low three bytes, and the resulting Color is opaque.
		int num = (int)colorTable[index];
		int red = num & 0xFF;
		int green = (num & 0xFF00) >> 8;
		int blue = (num & 0xFF0000) >> 16;
		return Color.FromArgb(red, green, blue);
	}

	internal int GetSwappedValue(int index)
	{
		int num = (int)colorTable[index];
		int num2 = num & 0xFF;
		int num3 = (num & 0xFF0000) >> 16;
		// Keeps the second and fourth bytes and swaps the first and third; for example 0x00112233
		// becomes 0x00332211.
		num = (int)((uint)num & 0xFF00FF00u);
		num |= num2 << 16;
		return num | num3;
	}

	/// <summary>
	/// Picks the index with the smallest squared RGB distance, scanning 8 to 63 and then 0 to 7.
	/// The comparison is strict, so a tie keeps the earlier hit and a base entry wins only when
	/// strictly closer. For channels in 0 to 255 the distance is at most 195075.
	/// </summary>
	internal int FindNearest(int red, int green, int blue)
	{
		int result = -1;
		int num = int.MaxValue;
		int num2 = 0;
		int num3 = 8;
		while (num3 <= 63)
		{
			int num4 = (int)colorTable[num3];
			int num5 = num4 & 0xFF;
			int num6 = (num4 & 0xFF00) >> 8;
			int num7 = (num4 & 0xFF0000) >> 16;
			num2 = (red - num5) * (red - num5) + (blue - num7) * (blue - num7) + (green - num6) * (green - num6);
			if (num2 < num)
			{
				num = num2;
				result = num3;
			}
			num3++;
		}
		for (int i = 0; i < 8; i++)
		{
			int num4 = (int)colorTable[i];
			int num5 = num4 & 0xFF;
			int num6 = (num4 & 0xFF00) >> 8;
			int num7 = (num4 & 0xFF0000) >> 16;
			num2 = (red - num5) * (red - num5) + (blue - num7) * (blue - num7) + (green - num6) * (green - num6);
			if (num2 < num)
			{
				num = num2;
				result = i;
			}
		}
		return result;
	}

	/// <summary>
	/// Unpacks rgb the same way GetColor does, then runs the same search as the three-channel
	/// overload.
	/// </summary>
	internal int FindNearest(int rgb)
	{
		int red = rgb & 0xFF;
		int green = (rgb & 0xFF00) >> 8;
		int blue = (rgb & 0xFF0000) >> 16;
		int num = -1;
		int num2 = int.MaxValue;
		int num3 = 0;
		int num4 = 8;
		while (num4 <= 63)
		{
			int num5 = (int)colorTable[num4];
			int num6 = num5 & 0xFF;
			int num7 = (num5 & 0xFF00) >> 8;
			int num8 = (num5 & 0xFF0000) >> 16;
			num3 = (red - num6) * (red - num6) + (blue - num8) * (blue - num8) + (green - num7) * (green - num7);
			if (num3 < num2)
			{
				num2 = num3;
				num = num4;
			}
			num4++;
		}
		for (int i = 0; i < 8; i++)
		{
			int num5 = (int)colorTable[i];
			int num6 = num5 & 0xFF;
			int num7 = (num5 & 0xFF00) >> 8;
			int num8 = (num5 & 0xFF0000) >> 16;
			num3 = (red - num6) * (red - num6) + (blue - num8) * (blue - num8) + (green - num7) * (green - num7);
			if (num3 < num2)
			{
				num2 = num3;
				num = i;
			}
		}
		return num;
	}

	private Color ToColor(int rgb)
	{
		int red = rgb & 0xFF;
		int green = (rgb & 0xFF00) >> 8;
		int blue = (rgb & 0xFF0000) >> 16;
		return Color.FromArgb(red, green, blue);
	}

	internal Color GetColorByIndex(int index)
	{
		// These indexes bypass the table: 80 yields a fixed color and the others yield
		// Color.Empty.
		switch (index)
		{
		case 64:
		case 65:
		case 67:
		case 77:
		case 78:
		case 79:
		case 81:
		case 32767:
			return Color.Empty;
		case 80:
			return Color.FromArgb(255, 255, 225);
		}
		if (index <= colorTable.Count)
		{
			int rgb = (int)colorTable[index];
			return ToColor(rgb);
		}
		return Color.Empty;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal Color[] GetCustomColors()
	{
		// Built from entries 8 to 63 and rebuilt after CopyFrom; later SetColor calls update it, but
		// SetColor(int, int) does not.
		if (customColors == null)
		{
			customColors = new Color[56];
			for (int i = 0; i < 56; i++)
			{
				customColors[i] = GetColor(i + 8);
			}
		}
		return customColors;
	}

	internal bool Contains(Color color)
	{
		int num = color.R + (color.G << 8) + (color.B << 16);
		// Tests every key from 0 to Count - 1, base entries included, for an exact packed match.
		for (int i = 0; i < colorTable.Count; i++)
		{
			if (num == (int)colorTable[i])
			{
				return true;
			}
		}
		return false;
	}

	internal int GetValue(int index)
	{
		// Indexes of 64 and above return 0 instead of reading the table.
		if (index < 64)
		{
			return (int)colorTable[index];
		}
		return 0;
	}
}
