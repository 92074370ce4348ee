/*
 * Packs formatting details taken from a CellStyle3 into a 20-byte record held in fwd, and rebuilds
 * that record from a longer byte array laid out differently. The constructors zero the buffer and
 * write a fixed default pattern. BuildFrame then sets the fill, protection and colour bytes itself
 * and calls the border and alignment helpers, which OR or mask bits into the same shared buffer.
 * Values too large for their bit fields, non-default colours and gradients go into the returned
 * FieldSet instead. LoadFrame replaces or remaps the buffer on its own and does not touch any
 * FieldSet.
 */
using System;

/// <summary>
/// fwd is the single buffer that every method here reads or writes; its length stays 20 unless
/// LoadFrame adopts an array of that same length.
/// </summary>
internal class FrameHeader : PacketBase
{
    internal FrameHeader (ExportMode mode)
	{
		fwc = mode;
		fwl ((short) 224);
		fwh (20);
		fwd = new byte[20];
		InitializeDefaults ();
	}
    internal FrameHeader()
	{
		fwl ((short) 224);
		fwh (20);
		fwd = new byte[20];
		InitializeDefaults ();
	}

	#region Clear
	/// <summary>
	/// Bytes 4–5 get the same 245/255 pair that BuildFrame writes when anvy() is false.
	/// </summary>
	internal void InitializeDefaults ()
	{
		Array.Clear (this.fwd, 0, this.fwd.Length);

		this.fwd [4] = 0xf5;
		this.fwd [5] = 0xff;
		this.fwd [6] = 0x20;
		this.fwd [9] = 0xf8;
		this.fwd [18] = 0xc0;
		this.fwd [19] = 0x20;
	}
	#endregion

	#region Result
	/// <summary>
	/// Zero is ignored, so bytes 0–1 keep what they held. BitConverter writes in the machine's byte
	/// order.
	/// </summary>
	internal void SetLeadingWord (UInt16 value)
	{
		if (value == 0)
		{
			return;
		}
		byte[] data = BitConverter.GetBytes (value);
		Array.Copy(data, 0, fwd, 0, 2);
	}
	#endregion

	#region Opposite Logic
	/// <summary>
	/// The fill state picks the fallback: None returns 0x40 without a lookup, Solid uses 0x41 and
	/// any other state uses 0x40. All three read the anuu colour.
	/// </summary>
	internal int ReadStatusCode (CellStyle3 style, out bool isDefault)
	{
		isDefault = true;
		switch (style.anvs ()) {
		case FlagState.None:
			return 0x40;
		case FlagState.Solid:
			return style.anuu.ReadIndexedColor (style.anvu (), 0x41, out isDefault);
		default:
			return style.anuu.ReadIndexedColor (style.anvu (), 0x40, out isDefault);
		}
	}

	/// <summary>
	/// The fallbacks are the reverse of ReadStatusCode's, and only non-solid patterns look up the
	/// anut colour.
	/// </summary>
	internal int ReadCodeValue (CellStyle3 style, out bool isDefault)
	{
		isDefault = true;
		FlagState val = style.anvs ();
		switch (val) {
		case FlagState.None:
			return 0x41;
		case FlagState.Solid:
			return 0x40;
		default:
			return style.anut.ReadIndexedColor (style.anvu (), 0x41, out isDefault);
		}
	}

	internal int EncodeValue (CellStyle3 style, ColorSpec color, out bool isDefault)
	{
		isDefault = true;
		return color.ReadIndexedColor (style.anvu (), 0x40, out isDefault);
	}
	#endregion

	#region Formula
	/// <summary>
	/// Mask 248 clears bits 0–2, which then take a code from 0 (General) to 7 (Distributed). An
	/// alignment not listed leaves the byte unchanged.
	/// </summary>
	private void ApplyHorizontalAlignment (CellStyle3 style)
	{
		switch (style.anws ()) {
		case CellAlignment.Center:
			fwd [6] &= 248;
			fwd [6] |= 2;
			break;
		case CellAlignment.Right:
			fwd [6] &= 248;
			fwd [6] |= 3;
			break;
		case CellAlignment.Fill:
			fwd [6] &= 248;
			fwd [6] |= 4;
			break;
		case CellAlignment.Justify:
			fwd [6] &= 248;
			fwd [6] |= 5;
			break;
		case CellAlignment.CenterAcrossSelection:
			fwd [6] &= 248;
			fwd [6] |= 6;
			break;
		case CellAlignment.General:
			fwd [6] &= 248;
			break;
		case CellAlignment.Left:
			fwd [6] &= 248;
			fwd [6] |= 1;
			break;
		case CellAlignment.Distributed:
			fwd [6] &= 248;
			fwd [6] |= 7;
			break;
		}
	}

	/// <summary>
	/// Mask 143 clears bits 4–6, leaving horizontal bits 0–2 and bit 3 intact. Top leaves all three
	/// clear.
	/// </summary>
	private void ApplyVerticalAlignment (CellStyle3 style)
	{
		switch (style.anwr ()) {
		case CellAlignment.Bottom:
			fwd [6] &= 143;
			fwd [6] |= 0x20;
			break;
		case CellAlignment.Justify:
			fwd [6] &= 143;
			fwd [6] |= 0x30;
			break;
		case CellAlignment.Distributed:
			fwd [6] &= 143;
			fwd [6] |= 0x40;
			break;
		case CellAlignment.Center:
			fwd [6] &= 143;
			fwd [6] |= 0x10;
			break;
		case CellAlignment.Top:
			fwd [6] &= 143;
			break;
		}
	}

	/// <summary>
	/// An array of equal length is used as the buffer itself rather than copied. An array that is
	/// not longer is ignored. A longer one, which needs at least 20 bytes, is remapped field by
	/// field.
	/// </summary>
	internal void LoadFrame (byte[] data)
	{
		if (this.fwd.Length == data.Length) {
			this.fwd = data;
			return;
		}
		if (data.Length <= this.fwd.Length) {
			return;
		}
		Array.Copy (data, 0, this.fwd, 0, 7);
		for (int i = 7; i < 16; i++) {
			this.fwd [i] = 0;
		}
		// Any rotation byte other than 90, 180 or 255 leaves the low bits of fwd[7] at 0.
		byte rotation = data [7];
		if (rotation == 90) {
			fwd [7] = 2;
		}
		else if (rotation == 180) {
			fwd [7] = 3;
		}
		else if (rotation == 255) {
			fwd [7] = 1;
		}
		if ((data [9] & 4) != 0) {
			fwd [7] |= 4;
		}
		if ((data [9] & 8) != 0) {
			fwd [7] |= 8;
		}
		if ((data [9] & 16) != 0) {
			fwd [7] |= 16;
		}
		if ((data [9] & 32) != 0) {
			fwd [7] |= 32;
		}
		if ((data [9] & 64) != 0) {
			fwd [7] |= 64;
		}
		if ((data [9] & 128) != 0) {
			fwd [7] |= 128;
		}
		fwd [8] = data [18];
		fwd [9] = data [19];
		// Example: data[17]=0x0C gives 3 and data[11]=0x10 gives 0x40, so fwd[10]=0x43.
		byte bits = (byte) (data [17] & 252);
		bits >>= 2;
		fwd [10] = bits;
		bits = (byte) (data [11] & 48);
		bits <<= 2;
		fwd [10] |= bits;
		bits = (byte) (data [11] & 64);
		bits >>= 6;
		fwd [11] = bits;
		bits = (byte) (data [12] & 128);
		if (bits != 0) {
			fwd [11] |= 2;
		}
		bits = (byte) (data [13] & 63);
		bits <<= 2;
		fwd [11] |= bits;
		bits = (byte) (data [11] & 7);
		fwd [12] = bits;
		bits = (byte) (data [10] & 7);
		bits <<= 3;
		fwd [12] |= bits;
		bits = (byte) (data [10] & 48);
		bits <<= 2;
		fwd [12] |= bits;
		bits = (byte) (data [10] & 64);
		bits >>= 6;
		fwd [13] = bits;
		bits = (byte) (data [14] & 127);
		bits <<= 1;
		fwd [13] |= bits;
		// Bytes 16–19 are not written here and keep their earlier values.
		fwd [14] = data [12];
		fwd [15] = data [13];
	}
	#endregion

	#region Option
	/// <summary>
	/// Each colour is written only when its side has a line style. The colour is encoded with
	/// fallback 0x40 and recorded in fields when it is not the default. Right, bottom and diagonal
	/// colours straddle two bytes.
	/// </summary>
	private void ApplyBorderColors (CellStyle3 style, FieldSet fields)
	{
		ColorSpec val = null;
		ElementInfo val2;
		int num;
		int bits;
		bool isDefault;
		val = style.anvt ().aadr (BorderFlag.Left).azrl;
		val2 = style.anvt ().aadr (BorderFlag.Left).azrq ();
		if (val2 != ElementInfo.None)
		{
			num = EncodeValue (style, val, out isDefault);
			if (!isDefault)
			{
				fields.oea (FieldKey.LeftBorderColor, val);
			}
			fwd [12] |= (byte) num;
		}
		val = style.anvt ().aadr (BorderFlag.Right).azrl;
		val2 = style.anvt ().aadr (BorderFlag.Right).azrq ();
		if (val2 != ElementInfo.None)
		{
			num = EncodeValue (style, val, out isDefault);
			if (!isDefault)
			{
				fields.oea (FieldKey.RightBorderColor, val);
			}
			// Example: num=0x41 sets bit 7 of fwd[12] and ORs 0x20 into fwd[13]. For 0x40 the bit
			// is cleared instead.
			bits = num & 1;
			num >>= 1;
			if (bits != 0)
			{
				fwd [12] |= 128;
			}
			else
			{
				fwd [12] &= 127;
			}
			fwd [13] |= (byte) num;
		}
		val = style.anvt ().aadr (BorderFlag.Top).azrl;
		val2 = style.anvt ().aadr (BorderFlag.Top).azrq ();
		if (val2 != ElementInfo.None)
		{
			num = EncodeValue (style, val, out isDefault);
			if (!isDefault)
			{
				fields.oea (FieldKey.TopBorderColor, val);
			}
			fwd [14] |= (byte) num;
		}
		val = style.anvt ().aadr (BorderFlag.Bottom).azrl;
		val2 = style.anvt ().aadr (BorderFlag.Bottom).azrq ();
		if (val2 != ElementInfo.None)
		{
			num = EncodeValue (style, val, out isDefault);
			if (!isDefault)
			{
				fields.oea (FieldKey.BottomBorderColor, val);
			}
			bits = num & 1;
			if (bits != 0)
			{
				fwd [14] |= 128;
			}
			else
			{
				fwd [14] &= 127;
			}
			num >>= 1;
			fwd [15] |= (byte) num;
		}
		val = style.anvt ().aads ();
		val2 = style.anvt ().aadt ();
		if (val2 != ElementInfo.None)
		{
			num = EncodeValue (style, val, out isDefault);
			if (!isDefault)
			{
				fields.oea (FieldKey.DiagonalBorderColor, val);
			}
			// The diagonal colour's low two bits go into bits 6–7 of fwd[15], and the rest,
			// shifted right by 2, go into fwd[16]. Example: 0x40 leaves fwd[15] as it is and ORs
			// 0x10 into fwd[16].
			bits = num & 3;
			if (bits != 0)
			{
				fwd [15] |= (byte) (bits << 6);
			}
			bits = num & 65532;
			fwd [16] |= (byte) (bits >> 2);
		}
	}

	/// <summary>
	/// Left and top styles fill the low nibbles of fwd[10] and fwd[11], and right and bottom fill
	/// the high nibbles. These values are only ORed in, so any bits already set stay set.
	/// </summary>
	private void ApplyBorderLines (CellStyle3 style)
	{
		Section val3 = style.anvt ();
		ElementInfo val2 = val3.aadr (BorderFlag.Left).azrq ();
		if (val2 != ElementInfo.None)
		{
			fwd [10] |= (byte) val2;
		}
		val2 = val3.aadr (BorderFlag.Right).azrq ();
		if (val2 != ElementInfo.None)
		{
			fwd [10] |= (byte) ((byte) val2 << 4);
		}
		val2 = val3.aadr (BorderFlag.Top).azrq ();
		if (val2 != ElementInfo.None)
		{
			fwd [11] |= (byte) val2;
		}
		val2 = val3.aadr (BorderFlag.Bottom).azrq ();
		if (val2 != ElementInfo.None)
		{
			fwd [11] |= (byte) ((byte) val2 << 4);
		}
		val2 = style.anvt ().aadt ();
		if (val2 != ElementInfo.None)
		{
			// Shifting by 5 can reach bit 8, which does not fit in fwd[16], so that bit is carried
			// to bit 0 of fwd[17].
			int num = (byte) val2 << 5;
			fwd [16] |= (byte) num;
			num &= 256;
			if (num != 0)
			{
				fwd [17] |= 1;
			}
			else
			{
				fwd [17] &= 254;
			}
			fwd [13] |= (byte) (style.anvt ().aadu () << 6);
		}
	}

	/// <summary>
	/// Fill is written first, then borders and alignment, then the remaining flags. fwd[6] takes
	/// alignment before bit 3 is ORed in, and fwd[17] always ends with bit 1 set.
	/// </summary>
	internal FieldSet BuildFrame (CellStyle3 style, int index)
	{
		FieldSet fields = new FieldSet ();
		bool isDefault;
		if (!style.anvy ())
		{
			// Without anvy() the bits of anwd() are inverted and bits 0–1 are dropped.
			fwd [9] = (byte) (~style.anwd () & 252);
		}
		else
		{
			fwd [9] = (byte) style.anwd ();
		}
		if (style.anvy ())
		{
			fwd [4] = 1;
			fwd [5] = 0;
			if (style.anvz () != 0)
			{
				// Example: anvz()=3 gives 0x31, which replaces the 1/0 pair. A result of 0xFFF1
				// keeps that pair.
				ushort num = (ushort) ((style.anvz () << 4) + 1);
				if (num != 0xFFF1)
				{
					Array.Copy (BitConverter.GetBytes (num), 0, fwd, 4, 2);
				}
			}
		}
		else
		{
			fwd [4] = 245;
			fwd [5] = byte.MaxValue;
		}
		isDefault = false;
		// Gradient fills set pattern code 1 in fwd[17] and add a Descriptor built from both
		// colours to the returned fields.
		if (style.anwh ())
		{
			int num3 = 1;
			num3 <<= 2;
			fwd [17] = (byte) num3;
			int num2 = ReadStatusCode (style, out isDefault);
			if (!isDefault)
			{
				fields.oea (FieldKey.ForegroundColor, style.anuu);
			}
			// Bit 7 of fwd[18] is kept: it may be the default 0xC0's high bit or a bit set by the
			// background colour.
			fwd [18] &= 128;
			fwd [18] |= (byte) num2;
			Descriptor gradient = new Descriptor (null, null);
			gradient.tjx (Alignment3.DiagonalDown, style.anuu, 0d, style.anut, style.anxd (), style.anxe ());
			fields.oea (FieldKey.Gradient, gradient);
		}
		else
		{
			// The background is written before the foreground because the foreground step keeps
			// only bit 7 of fwd[18], which holds the background's low bit.
			if (!ColorHelper.IsColorEmpty (style.anvv ()) && style.anvs () != FlagState.None)
			{
				int num7 = ReadCodeValue (style, out isDefault);
				if (!isDefault)
				{
					fields.oea (FieldKey.BackgroundColor, style.anut);
				}
				if (num7 != -1)
				{
					int num8 = (int) style.anvs ();
					num8 <<= 2;
					fwd [17] = (byte) num8;
					num8 = num7 & 1;
					if (num8 != 1)
					{
						fwd [18] &= 127;
					}
					else
					{
						fwd [18] |= 128;
					}
					num8 = num7 >> 1;
					fwd [19] = (byte) num8;
				}
			}
			if (style.anvs () != FlagState.None)
			{
				int num5 = (int) style.anvs ();
				num5 <<= 2;
				fwd [17] = (byte) num5;
				int num6 = ReadStatusCode (style, out isDefault);
				if (!isDefault)
				{
					fields.oea (FieldKey.ForegroundColor, style.anuu);
				}
				fwd [18] &= 128;
				fwd [18] |= (byte) num6;
			}
		}
		if (style.anxc ())
		{
			fwd [19] |= 64;
		}
		// The border helpers OR into fwd[10]–fwd[17], and the later code masks only fwd[4], fwd[6]
		// and fwd[8].
		ApplyBorderColors (style, fields);
		ApplyBorderLines (style);
		ApplyHorizontalAlignment (style);
		ApplyVerticalAlignment (style);
		if (style.anxa () != AlignmentMode2.Context)
		{
			if (style.anxa () == AlignmentMode2.LeftToRight)
			{
				fwd [8] |= 64;
			}
			else
			{
				fwd [8] |= 128;
			}
		}
		if (style.anwk () != -1)
		{
			Array.Copy (BitConverter.GetBytes ((ushort) style.anwk ()), 0, fwd, 2, 2);
		}
		if (style.anwt ())
		{
			fwd [6] |= 8;
		}
		// Negative angles are stored as 90 minus the angle, so -45 becomes 135.
		if (style.anwp () < 0)
		{
			fwd [7] = (byte) (90 - style.anwp ());
		}
		else
		{
			fwd [7] = (byte) style.anwp ();
		}
		if (!style.anwv ())
		{
			fwd [4] &= 254;
		}
		if (style.anvo ())
		{
			fwd [4] |= 2;
		}
		if (style.anxb ())
		{
			fwd [4] |= 8;
		}
		if (style.anwz ())
		{
			fwd [8] |= 16;
		}
		// Indents fit a 4-bit field. Example: 20 stores 15 and records 20 as Indent in the fields.
		if (style.anwm () != 0)
		{
			fwd [8] &= 240;
			if (style.anwm () > 15)
			{
				fwd [8] |= 15;
				fields.oea (FieldKey.Indent, (short) style.anwm ());
			}
			else
			{
				fwd [8] |= (byte) style.anwm ();
			}
		}
		fwd [17] |= 2;
		return fields;
	}
	#endregion
}
