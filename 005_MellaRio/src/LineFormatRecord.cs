/*
 * Builds a 12-byte line format record body: RGB in bytes 0–2, a style at byte 4, a weight in bytes
 * 6–7, flags at byte 8 and a palette index at byte 10. Palette indexes come from the shared
 * ColorPalette through method_2, or through method_8 with the RGB components when method_2 returns
 * -1. WriteColor and WriteColorWithFlag derive every field from a FillFormat2, while the short
 * setters overwrite fixed subsets of the same bytes.
 */
using System.Drawing;

internal class LineFormatRecord : RecordBase
{
	internal LineFormatRecord(AccessMode2 mode, ColorPalette colorPalette)
	{
		this.palette = colorPalette;
		this.method_5(4103);
		this.enum560_0 = mode;
		this.method_1(12);
		this.byte_0 = new byte[12];
		this.byte_0[6] = byte.MaxValue;
		this.byte_0[7] = byte.MaxValue;
		this.byte_0[8] = 9;
		this.byte_0[10] = 77;
	}

	internal void SetDefaultColors()
	{
		this.byte_0[0] = 128;
		this.byte_0[1] = 128;
		this.byte_0[2] = 128;
		this.byte_0[6] = 0;
		this.byte_0[7] = 0;
		this.byte_0[8] = 0;
		this.byte_0[10] = 23;
	}

	internal void SetAutoColor()
	{
		this.byte_0[6] = 0;
		this.byte_0[7] = 0;
		this.byte_0[8] = 1;
		this.byte_0[10] = 79;
	}

	internal void SetHighlightColor()
	{
		this.byte_0[4] = 5;
		this.byte_0[8] = 8;
		this.byte_0[10] = 77;
	}

	internal void ClearColor()
	{
		this.byte_0[8] = 0;
		this.byte_0[10] = 79;
	}

	internal void WriteColor(FillFormat2 format, int seriesIndex)
	{
		this.fill = format;
		// A fill that does not allow transparency gets fixed style, weight, flag and index bytes,
		// and the method returns before any later step.
		if (!this.fill.AllowsTransparency())
		{
			this.byte_0[4] = 5;
			this.byte_0[6] = byte.MaxValue;
			this.byte_0[7] = byte.MaxValue;
			this.byte_0[8] = 8;
			this.byte_0[10] = 77;
			return;
		}
		else if (!ColorHelper.smethod_2(this.fill.GetColor()))
		{
			int index = this.palette.method_2(this.fill.GetColor());
			if (index != -1)
			{
				this.byte_0[0] = this.fill.GetColor().R;
				this.byte_0[1] = this.fill.GetColor().G;
				this.byte_0[2] = this.fill.GetColor().B;
				this.byte_0[10] = (byte)index;
				this.byte_0[8] = 0;
			}
			else
			{
				Color color = this.fill.GetColor();
				index = this.palette.method_8((int)color.R, (int)color.G, (int)color.B);
				this.byte_0[0] = this.fill.GetColor().R;
				this.byte_0[1] = this.fill.GetColor().G;
				this.byte_0[2] = this.fill.GetColor().B;
				this.byte_0[10] = (byte)index;
				this.byte_0[8] = 0;
			}
		}
		else if (format.IsDefaultSource())
		{
			this.byte_0[0] = 0;
			this.byte_0[1] = 0;
			this.byte_0[2] = 0;
			this.byte_0[10] = 77;
			this.byte_0[8] = 9;
		}
		else
		{
			// When smethod_2 holds and the source is not the default, the index steps through the
			// palette starting at 32: series 3 gives 35, and series 30 gives 62 % 56 = 6.
			int autoIndex = (32 + seriesIndex) % 56;
			this.byte_0[10] = (byte)autoIndex;
			this.byte_0[8] = 0;
		}
		this.byte_0[4] = (byte)this.fill.GetFillStyle();
		// A const_0 weight writes 255 into both weight bytes; any other weight keeps its low byte
		// and gets a zero high byte.
		if (this.fill.GetWeight() == AutoColorKind.const_0)
		{
			this.byte_0[6] = byte.MaxValue;
			this.byte_0[7] = byte.MaxValue;
		}
		else
		{
			this.byte_0[6] = (byte)this.fill.GetWeight();
			this.byte_0[7] = 0;
		}
		// The low bit of byte 8 ends up set exactly when the fill has a default source, whatever
		// the branches above wrote.
		if (this.fill.IsDefaultSource())
		{
			this.byte_0[8] |= 1;
			return;
		}
		this.byte_0[8] &= 254;
	}

	/// <summary>
	/// Maps fields the same way as WriteColor, but a true flag replaces byte 8 with 4 whenever a
	/// palette index is set, the fill disallows transparency, or the style byte is non-zero.
	/// </summary>
	internal void WriteColorWithFlag(FillFormat2 format, bool flag)
	{
		this.fill = format;
		if (!ColorHelper.smethod_2(this.fill.GetColor()))
		{
			Color color = this.fill.GetColor();
			int index = this.palette.method_2(color);
			if (index != -1)
			{
				this.byte_0[0] = this.fill.GetColor().R;
				this.byte_0[1] = this.fill.GetColor().G;
				this.byte_0[2] = this.fill.GetColor().B;
				this.byte_0[10] = (byte)index;
				this.byte_0[8] &= 7;
				if (flag)
				{
					this.byte_0[8] = 4;
				}
			}
			else
			{
				index = this.palette.method_8((int)color.R, (int)color.G, (int)color.B);
				// When method_8 also returns -1, the color bytes keep their previous values.
				if (index != -1)
				{
					this.byte_0[0] = this.fill.GetColor().R;
					this.byte_0[1] = this.fill.GetColor().G;
					this.byte_0[2] = this.fill.GetColor().B;
					this.byte_0[10] = (byte)index;
					this.byte_0[8] &= 7;
					if (flag)
					{
						this.byte_0[8] = 4;
					}
				}
			}
		}
		else
		{
			this.byte_0[0] = 0;
			this.byte_0[1] = 0;
			this.byte_0[2] = 0;
			this.byte_0[10] = 77;
			this.byte_0[8] = 9;
		}
		this.byte_0[4] = (byte)this.fill.GetFillStyle();
		if (!this.fill.AllowsTransparency())
		{
			this.byte_0[4] = 5;
			if (flag)
			{
				this.byte_0[8] = 4;
			}
		}
		if (this.byte_0[4] != 0 && flag)
		{
			this.byte_0[8] = 4;
		}
		if (this.fill.GetWeight() == AutoColorKind.const_0)
		{
			this.byte_0[6] = byte.MaxValue;
			this.byte_0[7] = byte.MaxValue;
		}
		else
		{
			this.byte_0[6] = (byte)this.fill.GetWeight();
			this.byte_0[7] = 0;
		}
		if (this.fill.IsDefaultSource())
		{
			this.byte_0[8] |= 1;
			return;
		}
		this.byte_0[8] &= 254;
	}

	internal void ClearFlags()
	{
		this.byte_0[8] = 0;
	}

	private ColorPalette palette;

	private FillFormat2 fill;
}
