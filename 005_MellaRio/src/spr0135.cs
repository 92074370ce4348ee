/*
 * Builds GDI+ brushes for cell fills, and fills fixed-size byte buffers for several RecordBase
 * messages. BrushFactory either hands a rectangle GraphicsPath to the object returned by hmj() or
 * builds a SolidBrush from one of the border's colors. Each message passes its own code to fxp and
 * seeds fxh with fixed bytes, and later methods set or clear bits in that buffer, so those methods
 * must run after the buffer exists. ColorConfigMessage turns a CellFontInfo into color bytes and
 * palette indices through a ColorMapper. It sets hasCustomColor when a lookup fails or returns an
 * index below 9.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal struct BrushFactory
{
	public static void PaintRegion(RenderContext context, RectangleF bounds, CellBorder2 border)
	{
		// Paints nothing when this value is zero; otherwise the brush lives only for the single
		// fill call and is disposed afterwards.
		if (border.__n4b227777d4dd1fc61c6f884f() != 0)
		{
			using (Brush brush = CreateBrush(border, bounds))
			{
				context.__n6b86b273ff34fce19d6b804e(brush, bounds);
			}
		}
	}

	public static Brush CreateBrush(CellBorder2 border, RectangleF bounds)
	{
		// Always asks for the primary color, so any alternate color is never used here.
		return CreateFillBrush(border, bounds, false);
	}

	public static Brush CreateFillBrush(CellBorder2 border, RectangleF bounds, bool useAlternateColor)
	{
		// When hmk() is true, the bounds become a one-rectangle path, and the brush comes from
		// hmj() with a fixed scale of 1.
		if (border.hmk())
		{
			GraphicsPath graphicsPath = new GraphicsPath();
			graphicsPath.AddRectangle(bounds);
			return border.hmj().__n5feceb66ffc86f38d952786c(graphicsPath, useAlternateColor, 1f);
		}
		if (useAlternateColor)
		{
			return new SolidBrush(border.__n6b86b273ff34fce19d6b804e());
		}
		return new SolidBrush(border.__n4e07408562bedb8b60ce05c1());
	}

	public static Brush CreateScaledBrush(CellBorder2 border, RectangleF bounds, float scale)
	{
		if (border.hmk())
		{
			GraphicsPath graphicsPath = new GraphicsPath();
			graphicsPath.AddRectangle(bounds);
			return border.hmj().__n5feceb66ffc86f38d952786c(graphicsPath, false, scale);
		}
		// Each of the three components is multiplied by scale and truncated, so 200 at scale 0.5
		// becomes 100. A product above 255 makes Color.FromArgb throw, and the resulting color is
		// always fully opaque.
		Color color = Color.FromArgb((int)(ColorCheck.afyk(border.__n4e07408562bedb8b60ce05c1()) * scale), (int)(ColorCheck.afyl(border.__n4e07408562bedb8b60ce05c1()) * scale), (int)(ColorCheck.afym(border.__n4e07408562bedb8b60ce05c1()) * scale));
		// An empty or unset source color overrides the scaled result, so the brush gets
		// Color.Empty.
		if (ColorCheck.afyi(border.__n4e07408562bedb8b60ce05c1()))
		{
			color = Color.Empty;
		}
		return new SolidBrush(color);
	}
}


internal class DeviceReportMessage : RecordBase
{
	public DeviceReportMessage(int index, ColorValue color) : base()
	{
		fxp((short)2146);
		// The Extended model gets a 40-byte buffer that also holds the index's low byte at 20 and
		// a number from offset 24. Other models get 20 bytes, and byte 12 mirrors the buffer
		// length in both cases.
		if (color.ColorModel() == DeviceMode.Extended)
		{
			fxl(40);
			fxh = new byte[40];
			fxh[12] = 40;
			fxh[20] = (byte)index;
		}
		else
		{
			fxl(20);
			fxh = new byte[20];
			fxh[12] = 20;
		}
		fxh[0] = 98;
		fxh[1] = 8;
		// Writes the full index as four bytes at 16–19 in the machine's byte order.
		Array.Copy(BitConverter.GetBytes(index), 0, fxh, 16, 4);
		if (color.ColorModel() == DeviceMode.Extended)
		{
			BinaryRecordWriter.WriteNumberValue(color, fxh, 24);
		}
	}

}


internal class FeatureFlagsMessage : RecordBase
{
	internal FeatureFlagsMessage() : base()
	{
		fxp((short)2151);
	}

	/// <summary>
	/// Allocates a fresh buffer on every call, so any earlier flag bits are discarded. The
	/// constructor leaves fxh unset until this runs.
	/// </summary>
	internal void BuildFeatureFlags(FeatureSet features)
	{
		fxl(23);
		// The buffer is sized from fxk() rather than from a literal.
		fxh = new byte[fxk()];
		fxh[0] = 103;
		fxh[1] = 8;
		fxh[12] = 2;
		fxh[14] = 1;
		fxh[15] = 255;
		fxh[16] = 255;
		fxh[17] = 255;
		fxh[18] = 255;
		// Byte 19 uses all eight bits and byte 20 uses bits 1 through 64. For example, with only
		// qjr and qjc true, byte 20 ends up as 5.
		if (features.qjr())
		{
			fxh[20] |= 4;
		}
		if (features.qki())
		{
			fxh[20] |= 64;
		}
		if (features.qke())
		{
			fxh[19] |= 1;
		}
		if (features.qkf())
		{
			fxh[19] |= 2;
		}
		if (features.qjm())
		{
			fxh[19] |= 4;
		}
		if (features.qjq())
		{
			fxh[19] |= 8;
		}
		if (features.qjd())
		{
			fxh[19] |= 16;
		}
		if (features.qjv())
		{
			fxh[19] |= 32;
		}
		if (features.qjh())
		{
			fxh[19] |= 128;
		}
		if (features.qjy())
		{
			fxh[19] |= 64;
		}
		if (features.qjc())
		{
			fxh[20] |= 1;
		}
		if (features.qjb())
		{
			fxh[20] |= 2;
		}
		if (features.qju())
		{
			fxh[20] |= 8;
		}
		if (features.qji())
		{
			fxh[20] |= 16;
		}
		if (features.qjz())
		{
			fxh[20] |= 32;
		}
	}

}


internal class HandshakeMessage : RecordBase
{
	internal HandshakeMessage() : base()
	{
		fxp((short)2134);
		fxl(10);
		fxh = new byte[10];
		fxh[0] = 86;
		fxh[1] = 8;
		fxh[4] = 100;
		fxh[6] = 2;
		fxh[8] = 172;
		fxh[9] = 177;
	}

}


internal class ModeSelectMessage : RecordBase
{
	internal ModeSelectMessage(byte mode) : base()
	{
		fxp((short)4146);
		fxl(4);
		fxh = new byte[4];
		// Byte 0 starts at zero, so ApplyModeFlags's bit 4 is its only source of set bits.
		fxh[2] = mode;
	}

	internal void ApplyModeFlags(BorderStyle3 style)
	{
		if (style.rko())
		{
			fxh[0] |= 4;
		}
	}

}


internal class ColorConfigMessage : RecordBase
{
	private ColorMapper colorMapper;
	private bool hasCustomColor;
	private CellFontInfo settings;
	internal ColorConfigMessage(CellPosition position, ColorMapper mapper) : base()
	{
		colorMapper = mapper;
		fxp((short)4106);
		// Defaults are bytes 0–2 at 255, bytes 4–6 at 0, index 78 at 12 and 77 at 14, and bytes 8
		// and 10 at 1. The Set* methods below overwrite parts of this layout.
		fxg = position;
		fxl(16);
		fxh = new byte[16];
		fxh[0] = 255;
		fxh[1] = 255;
		fxh[2] = 255;
		fxh[8] = 1;
		fxh[10] = 1;
		fxh[12] = 78;
		fxh[14] = 77;
	}

	internal void SetOffColors()
	{
		fxh[0] = 0;
		fxh[1] = 0;
		fxh[2] = 0;
		fxh[8] = 0;
		fxh[12] = 77;
	}

	internal void SetDimColors()
	{
		fxh[0] = 153;
		fxh[1] = 153;
		fxh[4] = 255;
		fxh[5] = 255;
		fxh[6] = 255;
		fxh[12] = 24;
		fxh[14] = 9;
	}

	internal void SetStandbyColors()
	{
		fxh[0] = 0;
		fxh[1] = 0;
		fxh[2] = 0;
		fxh[10] = 1;
	}

	internal void SetFlashMode(int mode)
	{
		// Only mode 1 adds bit 2 to byte 10; any other value leaves the buffer unchanged.
		if (mode == 1)
		{
			fxh[10] |= 2;
		}
	}

	/// <summary>
	/// Returns the settings last stored by ApplySettingsProperty, or null before any call.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal CellFontInfo Settings()
	{
		return settings;
	}

	/// <summary>
	/// Recomputes bytes straight away, which replaces earlier Set* changes to bytes 0–2, 4–6, 12
	/// and 14.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal void ApplySettingsProperty(CellFontInfo value)
	{
		settings = value;
		UpdateFromSettings();
	}

	/// <summary>
	/// Once set, the flag is never cleared, so it reports any custom color seen across repeated
	/// ApplySettingsProperty calls.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasCustomColor()
	{
		return hasCustomColor;
	}

	private void UpdateFromSettings()
	{
		bool noFill = settings.oqi() == BooleanKind.None;
		Color foreColor = settings.oqg();
		Color backColor = settings.oqe();
		int index;
		// An empty foreground over a real background is treated as white, so it goes through the
		// palette lookup below.
		if (ColorCheck.afyi(foreColor) && !ColorCheck.afyi(backColor))
		{
			foreColor = Color.White;
		}
		if (noFill || ColorCheck.afyi(foreColor))
		{
			fxh[0] = 255;
			fxh[1] = 255;
			fxh[2] = 255;
			fxh[12] = 78;
		}
		else
		{
			// The first lookup uses the Color itself. If it fails, the second lookup uses the R, G
			// and B values, and only a second failure falls back to the default 255/78 bytes.
			index = colorMapper.rbj(foreColor);
			if (index == -1)
			{
				hasCustomColor = true;
				index = colorMapper.rbj(foreColor.R, foreColor.G, foreColor.B);
				if (index == -1)
				{
					fxh[0] = 255;
					fxh[1] = 255;
					fxh[2] = 255;
					fxh[12] = 78;
				}
				else
				{
					fxh[0] = foreColor.R;
					fxh[1] = foreColor.G;
					fxh[2] = foreColor.B;
					fxh[12] = (byte)index;
					fxh[10] &= 254;
				}
			}
			else
			{
				fxh[0] = foreColor.R;
				fxh[1] = foreColor.G;
				fxh[2] = foreColor.B;
				fxh[12] = (byte)index;
				fxh[10] &= 254;
				// A match below index 9 still counts as custom, even though the index is stored.
				if (index < 9)
				{
					hasCustomColor = true;
				}
			}
		}
		if (noFill || ColorCheck.afyi(backColor))
		{
			fxh[4] = 0;
			fxh[5] = 0;
			fxh[6] = 0;
			fxh[14] = 77;
		}
		else
		{
			index = colorMapper.rbj(backColor);
			if (index == -1)
			{
				hasCustomColor = true;
				fxh[4] = 0;
				fxh[5] = 0;
				fxh[6] = 0;
				fxh[14] = 77;
			}
			else
			{
				fxh[4] = backColor.R;
				fxh[5] = backColor.G;
				fxh[6] = backColor.B;
				fxh[14] = (byte)index;
				fxh[10] &= 254;
			}
		}
		// These cases assign byte 10 outright, which undoes the bit-0 clears above; any other kind
		// keeps them.
		switch (settings.oqi())
		{
			case BooleanKind.Automatic:
				fxh[10] = 1;
				break;
			case BooleanKind.None:
				fxh[8] = 0;
				fxh[10] = 0;
				break;
			case BooleanKind.Custom:
				fxh[8] |= 1;
				fxh[10] = 0;
				break;
		}
		// The pattern lookup runs after the switch, so it can replace the byte 8 value the Custom
		// case just set.
		if (settings.oqo() != null && settings.oqk().bbdr() == ColorSourceKind.Pattern)
		{
			ApplyKeyLabel();
		}
		// Bit 2 is added last, so none of the assignments above can remove it.
		if (settings.oqj())
		{
			fxh[10] |= 2;
		}
	}

	internal void ApplyKeyLabel()
	{
		// Returns without changes unless oqo() is non-null and the color source is a pattern.
		// Labels not listed below leave byte 8 as it was.
		if (settings.oqo() == null)
		{
			return;
		}
		if (settings.oqk().bbdr() != ColorSourceKind.Pattern)
		{
			return;
		}
		KeyLabel label = settings.oqk().bbef();
		switch (label)
		{
			case KeyLabel.Percent5:
			case KeyLabel.Percent10:
				fxh[8] = 18;
				break;
			case KeyLabel.Percent20:
			case KeyLabel.SmallConfetti:
			case KeyLabel.DottedDiamond:
				fxh[8] = 17;
				break;
			case KeyLabel.Percent25:
			case KeyLabel.Percent30:
			case KeyLabel.LargeConfetti:
				fxh[8] = 16;
				break;
			case KeyLabel.Percent40:
				fxh[8] = 2;
				break;
			case KeyLabel.Percent50:
			case KeyLabel.Percent60:
			case KeyLabel.Percent70:
			case KeyLabel.Percent75:
			case KeyLabel.Percent80:
				fxh[8] = 3;
				break;
			case KeyLabel.Percent90:
				fxh[8] = 4;
				break;
			case KeyLabel.LightDownwardDiagonal:
			case KeyLabel.DashedDownwardDiagonal:
			case KeyLabel.ZigZag:
			case KeyLabel.Wave:
			case KeyLabel.DiagonalBrick:
			case KeyLabel.DottedGrid:
			case KeyLabel.Shingle:
			case KeyLabel.OutlinedDiamond:
				fxh[8] = 13;
				break;
			case KeyLabel.LightUpwardDiagonal:
			case KeyLabel.DashedUpwardDiagonal:
			case KeyLabel.Weave:
			case KeyLabel.Divot:
				fxh[8] = 14;
				break;
			case KeyLabel.DarkDownwardDiagonal:
			case KeyLabel.WideDownwardDiagonal:
				fxh[8] = 7;
				break;
			case KeyLabel.DarkUpwardDiagonal:
			case KeyLabel.WideUpwardDiagonal:
				fxh[8] = 8;
				break;
			case KeyLabel.LightVertical:
			case KeyLabel.NarrowVertical:
			case KeyLabel.DashedVertical:
				fxh[8] = 12;
				break;
			case KeyLabel.LightHorizontal:
			case KeyLabel.NarrowHorizontal:
			case KeyLabel.DashedHorizontal:
				fxh[8] = 11;
				break;
			case KeyLabel.DarkVertical:
				fxh[8] = 6;
				break;
			case KeyLabel.DarkHorizontal:
				fxh[8] = 5;
				break;
			case KeyLabel.HorizontalBrick:
			case KeyLabel.SmallGrid:
			case KeyLabel.LargeGrid:
				fxh[8] = 15;
				break;
			case KeyLabel.Plaid:
			case KeyLabel.Sphere:
			case KeyLabel.SmallCheckerBoard:
			case KeyLabel.LargeCheckerBoard:
			case KeyLabel.SolidDiamond:
				fxh[8] = 9;
				break;
			case KeyLabel.Trellis:
				fxh[8] = 10;
				break;
		}
	}

}
