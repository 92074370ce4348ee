/*
 * Builds a 12-byte record, code 0x1007, describing a line or border: bytes 0–2 hold RGB, byte 4 a
 * pattern, bytes 6–7 a weight, byte 8 flags and byte 10 a palette index. The constructor seeds
 * defaults, the preset methods overwrite selected bytes, and the two Apply overloads derive the
 * fields from a BorderInfo, resolving colors through the shared ColorPalette2. All methods write
 * into one buffer, so whichever runs last decides each byte they share.
 */
using System.Drawing;

internal class DisplayCommand : BiffRecord3
{
	private ColorPalette2 _paletteControl;
	private BorderInfo _iFRange;

	internal DisplayCommand(Session iWb, ColorPalette2 customColor)
	{
		this._paletteControl = customColor;
		this.SetCode((short)0x1007);
		this.XlsBook = iWb;
		this.SetDataLength(0x0C);
		this.buffer = new byte[0x0C];

		this.buffer[6] = 0xFF;
		this.buffer[7] = 0xFF;
		this.buffer[8] = 0x09;
		this.buffer[10] = 0x4D;
	}

	internal void ResetBrightness()
	{
		this.buffer[0] = 0x80;
		this.buffer[1] = 0x80;
		this.buffer[2] = 0x80;
		this.buffer[6] = 0;
		this.buffer[7] = 0;
		this.buffer[8] = 0;
		this.buffer[10] = 23;
	}

	internal void SetMute()
	{
		this.buffer[6] = 0;
		this.buffer[7] = 0;
		this.buffer[8] = 1;
		this.buffer[10] = 0x4F;
	}

	internal void SetPulse()
	{
		this.buffer[4] = 5;
		this.buffer[8] = 8;
		this.buffer[10] = 0x4D;
	}

	internal void SetStatic()
	{
		this.buffer[8] = 0;
		this.buffer[10] = 0x4F;
	}

	internal void Apply(BorderInfo border, int autoIndex)
	{
		this._iFRange = border;

		// An invisible border fixes pattern 5 and returns early, so the weight and the auto bit of
		// byte 8 are not recomputed.
		if (!this._iFRange.IsVisible)
		{
			this.buffer[4] = 5;
			this.buffer[6] = 0xFF;
			this.buffer[7] = 0xFF;
			this.buffer[8] = 8;
			this.buffer[10] = 0x4D;
			return;
		}

		if (ColorUtil.IsEmpty(this._iFRange.Color))
		{
			if (!this._iFRange.IsAuto)
			{
				// Wraps into 0–55 starting at 32; for example autoIndex 30 gives (32 + 30) % 56 =
				// 6.
				this.buffer[10] = (byte)((32 + autoIndex) % 56);
				this.buffer[8] = 0;
			}
			else
			{
				this.buffer[0] = 0;
				this.buffer[1] = 0;
				this.buffer[2] = 0;
				this.buffer[10] = 0x4D;
				this.buffer[8] = 9;
			}
		}
		else
		{
			Color color = this._iFRange.Color;
			int index = this._paletteControl.GetColorIndex(color);
			// When the exact Color lookup returns -1, the lookup is retried with the RGB
			// components alone.
			if (index == -1)
			{
				index = this._paletteControl.GetColorIndex(color.R, color.G, color.B);
			}
			this.buffer[0] = color.R;
			this.buffer[1] = color.G;
			this.buffer[2] = color.B;
			this.buffer[10] = (byte)index;
			this.buffer[8] = 0;
		}

		this.buffer[4] = (byte)this._iFRange.Pattern;

		if (this._iFRange.Weight != UnderlineKind.Hairline)
		{
			this.buffer[6] = (byte)this._iFRange.Weight;
			this.buffer[7] = 0;
		}
		else
		{
			this.buffer[6] = 0xFF;
			this.buffer[7] = 0xFF;
		}

		// Runs last so that bit 0 of byte 8 follows IsAuto whatever flag value was set above.
		if (this._iFRange.IsAuto)
		{
			this.buffer[8] |= 1;
		}
		else
		{
			this.buffer[8] &= 0xFE;
		}
	}

	internal void Apply(BorderInfo border, bool isAxis)
	{
		this._iFRange = border;

		if (ColorUtil.IsEmpty(this._iFRange.Color))
		{
			this.buffer[0] = 0;
			this.buffer[1] = 0;
			this.buffer[2] = 0;
			this.buffer[10] = 0x4D;
			this.buffer[8] = 9;
		}
		else
		{
			Color color = this._iFRange.Color;
			int index = this._paletteControl.GetColorIndex(color);
			if (index == -1)
			{
				index = this._paletteControl.GetColorIndex(color.R, color.G, color.B);
			}
			// When neither lookup finds a palette entry, the color bytes and index keep whatever
			// they held before.
			if (index != -1)
			{
				this.buffer[0] = color.R;
				this.buffer[1] = color.G;
				this.buffer[2] = color.B;
				this.buffer[10] = (byte)index;
				this.buffer[8] &= 0x07;
				if (isAxis)
				{
					this.buffer[8] = 4;
				}
			}
		}

		this.buffer[4] = (byte)this._iFRange.Pattern;

		if (!this._iFRange.IsVisible)
		{
			this.buffer[4] = 5;
			if (isAxis)
			{
				this.buffer[8] = 4;
			}
		}

		// For axes, any nonzero pattern forces byte 8 to 4; the later auto step can still set bit
		// 0, giving 5.
		if (this.buffer[4] != 0 && isAxis)
		{
			this.buffer[8] = 4;
		}

		if (this._iFRange.Weight != UnderlineKind.Hairline)
		{
			this.buffer[6] = (byte)this._iFRange.Weight;
			this.buffer[7] = 0;
		}
		else
		{
			this.buffer[6] = 0xFF;
			this.buffer[7] = 0xFF;
		}

		if (this._iFRange.IsAuto)
		{
			this.buffer[8] |= 1;
		}
		else
		{
			this.buffer[8] &= 0xFE;
		}
	}

	internal void ClearFlags()
	{
		this.buffer[8] = 0;
	}
}
