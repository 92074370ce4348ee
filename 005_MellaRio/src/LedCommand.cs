/*
 * Builds a 20-byte record, code 0x1009, describing a marker: fill RGB in bytes 0–2, outline RGB in
 * 4–6, shape code in byte 8, flags in byte 10, fill and outline palette indexes in 12 and 14, and
 * size in 16–17. EncodeEffect reads a FormatTarget and calls the private writers, which resolve
 * colors through the shared ColorPalette2.
 */
using System;
using System.Text;
using System.Drawing;

internal class LedCommand : BiffRecord3
{
	private ColorPalette2 _paletteControl;

	internal LedCommand(Session iWb, ColorPalette2 customColor)
	{
		this.SetCode((short)0x1009);
		this.XlsBook = iWb;
		this._paletteControl = customColor;
		this.SetDataLength(0x14);
		this.buffer = new byte[0x14];
		this.buffer[10] = 1;
		this.buffer[0x0C] = 0x4D;
		this.buffer[0x0E] = 0x4D;
		this.buffer[0x10] = 0x3C;
	}

	internal void EncodeEffect(FormatTarget format, int autoIndex)
	{
		// Automatic mode returns at once, leaving the constructor defaults in place.
		if (format.Mode == LineStyle2.Automatic)
		{
			return;
		}

		// Clears bit 0 of the flags; the 0x20 and 0x10 bits set below for a missing fill or
		// outline are never cleared, so they persist across repeated calls.
		this.buffer[0x0A] &= 0xFE;

		switch (format.GetFillType())
		{
			case AlignmentKind2.Automatic:
				this.buffer[0x0C] = (byte)((32 + autoIndex) % 56);
				break;
			case AlignmentKind2.None:
				this.buffer[0x0A] |= 0x20;
				break;
			case AlignmentKind2.Custom:
				// A custom fill with an empty color writes nothing, keeping the earlier bytes.
				if (!ColorUtil.IsEmpty(format.FillColor))
				{
					int index = this._paletteControl.GetColorIndex(format.FillColor);
					this.WriteFillColor(format.FillColor, index);
				}
				break;
		}

		switch (format.OutlineType)
		{
			case AlignmentKind2.Automatic:
				this.buffer[0x0E] = (byte)((32 + autoIndex) % 56);
				break;
			case AlignmentKind2.None:
				this.buffer[0x0A] |= 0x10;
				break;
			case AlignmentKind2.Custom:
				if (!ColorUtil.IsEmpty(format.OutlineColor))
				{
					int index = this._paletteControl.GetColorIndex(format.OutlineColor);
					this.WriteOutlineColor(format.OutlineColor, index);
				}
				break;
		}

		this.WriteMarkerStyle(format.Mode);
		this.WriteSize(format.FontSize);
	}

	private void WriteFillColor(Color color, int index)
	{
		// A value of -1 means no exact match, so the RGB components are tried instead.
		if (index == -1)
		{
			index = this._paletteControl.GetColorIndex(color.R, color.G, color.B);
		}
		this.buffer[0] = color.R;
		this.buffer[1] = color.G;
		this.buffer[2] = color.B;
		this.buffer[12] = (byte)index;
	}

	private void WriteOutlineColor(Color color, int index)
	{
		if (index == -1)
		{
			index = this._paletteControl.GetColorIndex(color.R, color.G, color.B);
		}
		this.buffer[4] = color.R;
		this.buffer[5] = color.G;
		this.buffer[6] = color.B;
		this.buffer[14] = (byte)index;
	}

	private void WriteSize(int lDD)
	{
		// Stores the size times 20 in two bytes; 10 becomes 200, and sizes above 3276 lose their
		// high bits.
		System.Array.Copy(System.BitConverter.GetBytes(lDD * 20), 0, this.buffer, 0x10, 2);
	}

	private void WriteMarkerStyle(LineStyle2 style)
	{
		switch (style)
		{
			case LineStyle2.Plus:
				this.buffer[8] = 9;
				return;
			case LineStyle2.None:
				this.buffer[8] = 0;
				return;
			case LineStyle2.Automatic:
			case LineStyle2.Diamond:
				this.buffer[8] = 2;
				return;
			case LineStyle2.Star:
				this.buffer[8] = 5;
				return;
			case LineStyle2.Square:
				this.buffer[8] = 1;
				return;
			case LineStyle2.X:
				this.buffer[8] = 4;
				return;
			case LineStyle2.Dash:
				this.buffer[8] = 7;
				return;
			case LineStyle2.Circle:
				this.buffer[8] = 8;
				return;
			case LineStyle2.Dot:
				this.buffer[8] = 6;
				return;
			case LineStyle2.Triangle:
				this.buffer[8] = 3;
				return;
		}
	}
}
