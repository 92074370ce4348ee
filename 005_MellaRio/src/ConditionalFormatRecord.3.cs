/// <summary>
/// Builds a 16-byte record body for a conditional format's fill. Foreground RGB sits in bytes 0–2
/// and background RGB in bytes 4–6, with their palette indices in bytes 12 and 14; bytes 8 and 10
/// hold fill-mode, pattern and flag bits. The constructor writes defaults and the preset methods
/// overwrite parts of them. SetCondition recomputes everything from the condition through
/// UpdateFormat, which may call ApplyPattern to set byte 8. PaletteMapper turns colors into
/// indices.
/// </summary>
internal class ConditionalFormatRecord : BaseRecord
{
	private PaletteMapper palette;
	/// <summary>
	/// Set to true, and never cleared here, when a foreground color misses the direct lookup or
	/// hits below index 9, or when a background color has no match.
	/// </summary>
	private bool paletteApplied;
	private ConditionalFormat condition;
	/// <summary>
	/// The defaults equal what UpdateFormat writes when there is no foreground and no background:
	/// foreground bytes 255 with index 78, background bytes 0 with index 77.
	/// </summary>
	internal ConditionalFormatRecord(BiffStream stream, PaletteMapper palette)
	{
		this.palette = palette;
		SetRecordCode((short)4106);
		this.stream = stream;
		SetRecordLength(16);
		data = new byte[16];
		data[0] = byte.MaxValue;
		data[1] = byte.MaxValue;
		data[2] = byte.MaxValue;
		data[8] = 1;
		data[10] = 1;
		data[12] = 78;
		data[14] = 77;
	}

	/// <summary>
	/// Clears foreground RGB and byte 8 and sets the foreground index to 77; background bytes and
	/// byte 10 are left as they are.
	/// </summary>
	internal void ResetFormat()
	{
		data[0] = 0;
		data[1] = 0;
		data[2] = 0;
		data[8] = 0;
		data[12] = 77;
	}

	/// <summary>
	/// Byte 2 and flag bytes 8 and 10 are untouched, so they keep whatever an earlier call left.
	/// </summary>
	internal void SetDefaultFill()
	{
		data[0] = 153;
		data[1] = 153;
		data[4] = byte.MaxValue;
		data[5] = byte.MaxValue;
		data[6] = byte.MaxValue;
		data[12] = 24;
		data[14] = 9;
	}

	/// <summary>
	/// The foreground index in byte 12 is not changed, and byte 10 becomes exactly 1, dropping any
	/// bit 2 set earlier.
	/// </summary>
	internal void SetNoFill()
	{
		data[0] = 0;
		data[1] = 0;
		data[2] = 0;
		data[10] = 1;
	}

	/// <summary>
	/// Only style 1 has an effect, ORing bit 2 into byte 10; other values do not clear that bit.
	/// </summary>
	internal void SetLineStyle(int style)
	{
		if (style == 1)
		{
			data[10] |= 2;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ConditionalFormat GetCondition()
	{
		return condition;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetCondition(ConditionalFormat value)
	{
		condition = value;
		UpdateFormat();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsPaletteApplied()
	{
		return paletteApplied;
	}

	private void UpdateFormat()
	{
		bool isNone = condition.GetFillMode() == ColorIndex.None;
		System.Drawing.Color foreColor = condition.GetForegroundColor();
		System.Drawing.Color backColor = condition.GetBackgroundColor();
		// A background without a foreground gets a white foreground, so it still takes the lookup
		// path below; for example, empty fore and red back give fore white.
		if (ColorHelper2.IsEmpty(foreColor) && !ColorHelper2.IsEmpty(backColor))
		{
			foreColor = System.Drawing.Color.White;
		}
		int index;
		if (isNone || ColorHelper2.IsEmpty(foreColor))
		{
			data[0] = byte.MaxValue;
			data[1] = byte.MaxValue;
			data[2] = byte.MaxValue;
			data[12] = 78;
		}
		else
		{
			// On a miss by Color the lookup is retried by R, G, B; only a hit writes RGB and the
			// index and clears bit 0 of byte 10.
			index = palette.GetColorIndex(foreColor);
			bool found = true;
			if (index == -1)
			{
				paletteApplied = true;
				index = palette.GetColorIndex((int)foreColor.R, (int)foreColor.G, (int)foreColor.B);
				found = index != -1;
			}
			else if (index < 9)
			{
				paletteApplied = true;
			}
			if (found)
			{
				data[0] = foreColor.R;
				data[1] = foreColor.G;
				data[2] = foreColor.B;
				data[12] = (byte)index;
				data[10] &= 254;
			}
			else
			{
				data[0] = byte.MaxValue;
				data[1] = byte.MaxValue;
				data[2] = byte.MaxValue;
				data[12] = 78;
			}
		}
		// Starting at -1 sends fill mode None or an empty background to the zero-RGB, index 77
		// branch.
		index = -1;
		if (!isNone && !ColorHelper2.IsEmpty(backColor))
		{
			index = palette.GetColorIndex(backColor);
			// Unlike the foreground, a background miss is not retried by RGB.
			if (index == -1)
			{
				paletteApplied = true;
			}
		}
		if (index == -1)
		{
			data[4] = 0;
			data[5] = 0;
			data[6] = 0;
			data[14] = 77;
		}
		else
		{
			data[4] = backColor.R;
			data[5] = backColor.G;
			data[6] = backColor.B;
			data[14] = (byte)index;
			data[10] &= 254;
		}
		// Assigning byte 10 here discards the earlier bit 0 clears for Automatic, None and Custom;
		// Custom keeps byte 8's other bits, while None zeroes it.
		switch (condition.GetFillMode())
		{
		case ColorIndex.Automatic:
			data[10] = 1;
			break;
		case ColorIndex.None:
			data[8] = 0;
			data[10] = 0;
			break;
		case ColorIndex.Custom:
			data[8] |= 1;
			data[10] = 0;
			break;
		}
		// Runs after the fill mode, so a listed pattern replaces byte 8, including the Custom bit.
		if (condition.GetFillFormat() != null && condition.GetFill().GetFillType() == ValueType.Pattern)
		{
			ApplyPattern();
		}
		// ORed last so that the fill-mode assignment to byte 10 cannot erase it.
		if (condition.GetInvertIfNegative())
		{
			data[10] |= 2;
		}
	}

	/// <summary>
	/// Needs a condition set first; it repeats the pattern guard, and patterns missing from the
	/// switch leave byte 8 unchanged.
	/// </summary>
	internal void ApplyPattern()
	{
		if (condition.GetFillFormat() == null || condition.GetFill().GetFillType() != ValueType.Pattern)
		{
			return;
		}
		switch (condition.GetFill().GetPattern())
		{
		case FormatPattern.Percent10:
		case FormatPattern.Percent20:
			data[8] = 18;
			break;
		case FormatPattern.Percent25:
		case FormatPattern.NarrowHorizontal:
		case FormatPattern.DiagonalBrick:
			data[8] = 17;
			break;
		case FormatPattern.Percent30:
		case FormatPattern.Percent40:
		case FormatPattern.DashedVertical:
			data[8] = 16;
			break;
		case FormatPattern.Percent50:
			data[8] = 2;
			break;
		case FormatPattern.Percent60:
		case FormatPattern.Percent70:
		case FormatPattern.Percent75:
		case FormatPattern.Percent80:
		case FormatPattern.Percent90:
			data[8] = 3;
			break;
		case FormatPattern.DarkHorizontal:
			data[8] = 4;
			break;
		case FormatPattern.DarkVertical:
		case FormatPattern.WideUpwardDiagonal:
		case FormatPattern.DashedHorizontal:
		case FormatPattern.LargeConfetti:
		case FormatPattern.LargeGrid:
		case FormatPattern.SolidDiamond:
		case FormatPattern.OutlinedDiamond:
		case FormatPattern.Wave:
			data[8] = 13;
			break;
		case FormatPattern.DarkDownwardDiagonal:
		case FormatPattern.DashedUpwardDiagonal:
		case FormatPattern.LargeCheckerBoard:
		case FormatPattern.ZigZag:
			data[8] = 14;
			break;
		case FormatPattern.DarkUpwardDiagonal:
		case FormatPattern.Trellis:
			data[8] = 7;
			break;
		case FormatPattern.SmallCheckerBoard:
		case FormatPattern.LightHorizontal:
			data[8] = 8;
			break;
		case FormatPattern.LightVertical:
		case FormatPattern.LightUpwardDiagonal:
		case FormatPattern.DashedDownwardDiagonal:
			data[8] = 12;
			break;
		case FormatPattern.LightDownwardDiagonal:
		case FormatPattern.SmallGrid:
		case FormatPattern.NarrowVertical:
			data[8] = 11;
			break;
		case FormatPattern.DottedDiamond:
			data[8] = 6;
			break;
		case FormatPattern.WideDownwardDiagonal:
			data[8] = 5;
			break;
		case FormatPattern.HorizontalBrick:
		case FormatPattern.Weave:
		case FormatPattern.DottedGrid:
			data[8] = 15;
			break;
		case FormatPattern.SmallConfetti:
		case FormatPattern.Sphere:
		case FormatPattern.Divot:
		case FormatPattern.Shingle:
		case FormatPattern.Horizontal:
			data[8] = 9;
			break;
		case FormatPattern.Plaid:
			data[8] = 10;
			break;
		}
	}
}
