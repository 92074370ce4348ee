/*
 * Builds one 32-byte settings block for a record with code 4133 by writing bytes in a buffer that
 * every method here shares. The constructor fills in starting bytes, and ApplyDefaults can
 * overwrite the layout bytes. ApplyPrimaryFields, WriteBounds and ApplySecondaryFields each reset
 * the flag bytes and write alignment, rotation and reading order. Each of them calls
 * GetHeaderValues, which runs WritePalette and ApplyMode on the same buffer. ApplyFlags first
 * calls ApplyPrimaryFields, then adds label bits to its result, so the order of writes decides the
 * final bytes.
 */
using System;
using System.Data;
using System.Text;
using System.Drawing;

internal class HeaderBuilder: PacketBase
{
	internal HeaderBuilder(ExportMode aMode) {
		SetRecordCode(4133);
		fMode = aMode;
		SetSerialContinueBytes(32);

		// The buffer is sized from the length set just above, so these two calls must stay in this
		// order.
		fSerialContinue = new byte[GetSerialContinueBytes()];
		fSerialContinue[0] = 2;
		fSerialContinue[1] = 2;
		fSerialContinue[2] = 1;

		fSerialContinue[8] = 0xd6;
		fSerialContinue[9] = 0xff; 
		fSerialContinue[10]= 0xff;
		fSerialContinue[11]= 0xff;

		fSerialContinue[12] = 0xba;
		fSerialContinue[13] = 0xff;
		fSerialContinue[14] = 0xff;
		fSerialContinue[15] = 0xff;

		fSerialContinue[24] = 0xb1;
		fSerialContinue[26] = 0x4d;
		
		fSerialContinue[28] = 0x50; 
		fSerialContinue[29] = 0x1a;
	}

	internal void ApplyDefaults()
	{
		// Only bytes 8 to 29 are overwritten, and not all of them; bytes 0 to 7, 18, 19, 22, 23,
		// 26, 27, 30 and 31 keep their earlier values.
		fSerialContinue[8] = 22;
		fSerialContinue[9] = 6;
		fSerialContinue[10] = 0;
		fSerialContinue[11] = 0;
		fSerialContinue[12] = 175;
		fSerialContinue[13] = 1;
		fSerialContinue[14] = 0;
		fSerialContinue[15] = 0;
		fSerialContinue[16] = 70;
		fSerialContinue[17] = 3;
		fSerialContinue[20] = 216;
		fSerialContinue[21] = 1;
		fSerialContinue[24] = 145;
		fSerialContinue[25] = 64;
		fSerialContinue[28] = 48;
		fSerialContinue[29] = 178;
	}

	internal void ApplyFlags(CellRecord2 aRecord)
	{
		fSerialContinue[28] |= 128;
		fSerialContinue[29] |= 58;
		// ApplyPrimaryFields resets bytes 24, 28 and 29, and every bit change after this call
		// builds on those reset values.
		ApplyPrimaryFields(aRecord);

		object owner = aRecord.GetOwner();
		// For this owner type, byte 25 becomes exactly 64 and no other label bit below is applied.
		if (owner is CellRecord6)
		{
			fSerialContinue[25] = 64;
			return;
		}
		if (owner is RecordSource) fSerialContinue[24] |= 16;

		// Masking with 7 keeps only bits 0 to 2, which clears any label bits left over before they
		// are set again.
		fSerialContinue[25] &= 7;
		if (aRecord.IsShowPercent()) fSerialContinue[25] |= 16;
		if (aRecord.IsShowValue()) fSerialContinue[24] |= 4;

		if (FlagChecker.IsExtendedVersion(aRecord.GetSession().GetVersion()))
		{
			if (aRecord.IsShowSeriesName()) fSerialContinue[25] |= 64;
		}
		else
		{
			if (aRecord.IsShowCategoryName()) fSerialContinue[25] |= 64;
		}

		if (aRecord.IsShowBubbleSize()) fSerialContinue[25] |= 32;
		if (aRecord.IsShowPercent() && aRecord.IsShowCategoryName()) fSerialContinue[25] |= 8;

		// The masks keep only some bits. For example, 19 keeps bits 0, 1 and 4, so the percent bit
		// survives. 251 clears the value bit set on byte 24, and 79 and 47 keep the low four bits
		// plus bit 6 or bit 5.
		if (aRecord.IsLimitedLabel())
		{
			if (aRecord.IsShowPercent())
			{
				fSerialContinue[25] &= 19;
				fSerialContinue[24] &= 251;
			}
			else if (aRecord.IsShowBubbleSize())
			{
				if (aRecord.IsShowValue()) fSerialContinue[25] &= 15;
				else if (aRecord.IsShowCategoryName()) fSerialContinue[25] &= 79;
				else fSerialContinue[25] &= 47;
			}
			else if (aRecord.IsShowValue())
			{
				fSerialContinue[25] &= 15;
			}
		}

		if (aRecord.IsShowLegendKey()) fSerialContinue[24] |= 2;
		if (aRecord.HasNoPlacement) return;

		// The position code is ORed into byte 28, which ApplyPrimaryFields set to 48. Its low four
		// bits are clear, so Center gives 48 | 3 = 51. Any other position value leaves the byte at
		// 48.
		switch (aRecord.GetLabelPosition())
		{
			case DataType.Center:
				fSerialContinue[28] |= 3;
				break;
			case DataType.InsideBase:
				fSerialContinue[28] |= 4;
				break;
			case DataType.InsideEnd:
				fSerialContinue[28] |= 2;
				break;
			case DataType.OutsideEnd:
				fSerialContinue[28] |= 1;
				break;
			case DataType.Above:
				fSerialContinue[28] |= 5;
				break;
			case DataType.Below:
				fSerialContinue[28] |= 6;
				break;
			case DataType.Left:
				fSerialContinue[28] |= 7;
				break;
			case DataType.Right:
				fSerialContinue[28] |= 8;
				break;
			case DataType.BestFit:
				fSerialContinue[28] |= 9;
				break;
			case DataType.Moved:
				fSerialContinue[28] |= 10;
				break;
		}
	}

	internal void WritePalette(Canvas aCanvas)
	{
		// Each guard returns before anything is written, so bytes 4 to 7, 26 and 27 and bit 0 of
		// byte 24 stay as they were.
		if (aCanvas == null) return;
		if (ColorHelper.IsColorEmpty(aCanvas.GetColor())) return;
		if (aCanvas.GetColorIndex() < 0) return;
		if (aCanvas.GetColorIndex() == 32767 || aCanvas.GetColorIndex() == 32759) return;

		fSerialContinue[24] &= 254;
		Color color = aCanvas.GetColor();
		// Packs the color as red in the low byte. On a little-endian machine, pure red (255, 0, 0)
		// gives 255, written as FF 00 00 00 at offsets 4 to 7.
		int rgb = color.B * 65536 + color.G * 256 + color.R;
		Array.Copy(BitConverter.GetBytes(rgb), 0, fSerialContinue, 4, 4);
		Array.Copy(BitConverter.GetBytes((ushort)aCanvas.GetColorIndex()), 0, fSerialContinue, 26, 2);
	}

	internal void ApplyPrimaryFields(CellRecord2 aRecord)
	{
		// 145 has bits 0, 4 and 7 set. Later steps clear or set these bits: WritePalette clears
		// bit 0, ApplyMode clears bit 7, and the text checks clear or set bit 4.
		fSerialContinue[24] = 145;

		// Alignments not listed leave byte 0 unchanged, which is 2 from the constructor unless it
		// was changed before.
		switch (aRecord.GetHorizontalAlignment())
		{
			case CellAlignment.Center:
				fSerialContinue[0] = 2;
				break;
			case CellAlignment.Distributed:
				fSerialContinue[0] = 7;
				break;
			case CellAlignment.Justify:
				fSerialContinue[0] = 4;
				break;
			case CellAlignment.Left:
				fSerialContinue[0] = 1;
				break;
			case CellAlignment.Right:
				fSerialContinue[0] = 3;
				break;
		}

		switch (aRecord.GetVerticalAlignment())
		{
			case CellAlignment.Bottom:
				fSerialContinue[1] = 3;
				break;
			case CellAlignment.Center:
				fSerialContinue[1] = 2;
				break;
			case CellAlignment.Distributed:
				fSerialContinue[1] = 7;
				break;
			case CellAlignment.Justify:
				fSerialContinue[1] = 4;
				break;
			case CellAlignment.Top:
				fSerialContinue[1] = 1;
				break;
		}

		// A non-empty text takes precedence. Only when it is null or empty do the deleted and
		// auto-text checks run, and only the first one that matches.
		if (aRecord.GetText() != null && aRecord.GetText() != "")
		{
			fSerialContinue[24] &= 239;
		}
		else if (aRecord.IsDeleted())
		{
			fSerialContinue[24] |= 64;
		}
		else if (aRecord.IsAutoText())
		{
			fSerialContinue[24] |= 16;
		}

		GetHeaderValues((ViewItem)aRecord);

		// Negative angles are stored above 90. For example, -45 becomes 90 - (-45) = 135, while 30
		// stays 30.
		if (aRecord.GetRotation() < 0) fSerialContinue[30] = (byte)(90 - aRecord.GetRotation());
		else fSerialContinue[30] = (byte)aRecord.GetRotation();

		fSerialContinue[28] = 48;
		// Reading order is kept in the high nibble of byte 29. 16 | 64 = 80 for left-to-right and
		// 16 | 128 = 144 for right-to-left.
		fSerialContinue[29] = 16;
		switch (aRecord.GetReadingOrder())
		{
			case AlignmentMode2.LeftToRight:
				fSerialContinue[29] |= 64;
				break;
			case AlignmentMode2.RightToLeft:
				fSerialContinue[29] |= 128;
				break;
		}
	}

	internal void WriteBounds(BoundsSource aSource)
	{
		fSerialContinue[24] = 145;

		// Without a layout, the block uses the source's own position and size. Either way, four
		// bytes of each value go to offsets 8, 12, 16 and 20.
		if (aSource.GetLayout() == null)
		{
			Array.Copy(BitConverter.GetBytes(aSource.GetPosX()), 0, fSerialContinue, 8, 4);
			Array.Copy(BitConverter.GetBytes(aSource.GetPosY()), 0, fSerialContinue, 12, 4);
			Array.Copy(BitConverter.GetBytes(aSource.GetSizeX()), 0, fSerialContinue, 16, 4);
			Array.Copy(BitConverter.GetBytes(aSource.GetSizeY()), 0, fSerialContinue, 20, 4);
		}
		else
		{
			BoundsRecord layout = aSource.GetLayout();
			Array.Copy(BitConverter.GetBytes(layout.Left), 0, fSerialContinue, 8, 4);
			Array.Copy(BitConverter.GetBytes(layout.Top), 0, fSerialContinue, 12, 4);
			Array.Copy(BitConverter.GetBytes(layout.Width), 0, fSerialContinue, 16, 4);
			Array.Copy(BitConverter.GetBytes(layout.Height), 0, fSerialContinue, 20, 4);
		}

		switch (aSource.GetHorizontalAlignment())
		{
			case CellAlignment.Center:
				fSerialContinue[0] = 2;
				break;
			case CellAlignment.Distributed:
				fSerialContinue[0] = 7;
				break;
			case CellAlignment.Justify:
				fSerialContinue[0] = 4;
				break;
			case CellAlignment.Left:
				fSerialContinue[0] = 1;
				break;
			case CellAlignment.Right:
				fSerialContinue[0] = 3;
				break;
		}

		switch (aSource.GetVerticalAlignment())
		{
			case CellAlignment.Bottom:
				fSerialContinue[1] = 3;
				break;
			case CellAlignment.Center:
				fSerialContinue[1] = 2;
				break;
			case CellAlignment.Distributed:
				fSerialContinue[1] = 7;
				break;
			case CellAlignment.Justify:
				fSerialContinue[1] = 4;
				break;
			case CellAlignment.Top:
				fSerialContinue[1] = 1;
				break;
		}

		// This runs before the text checks, unlike in ApplyPrimaryFields. The result is the same,
		// because palette and mode touch bits 0 and 7 while the text checks touch bits 4 and 6.
		GetHeaderValues((ViewItem)aSource);

		if (aSource.GetText() != null && aSource.GetText() != "")
		{
			fSerialContinue[24] &= 239;
		}
		else if (aSource.IsDeleted())
		{
			fSerialContinue[24] |= 64;
		}
		else if (aSource.IsAutoText())
		{
			fSerialContinue[24] |= 16;
		}

		if (aSource.GetRotation() < 0) fSerialContinue[30] = (byte)(90 - aSource.GetRotation());
		else fSerialContinue[30] = (byte)aSource.GetRotation();

		fSerialContinue[28] = 48;
		// The value 10 is added unless auto-fit and locked are both true, giving 48 | 10 = 58.
		if (!(aSource.GetAutoFit() && aSource.IsLocked())) fSerialContinue[28] |= 10;

		fSerialContinue[29] = 16;
		switch (aSource.GetReadingOrder())
		{
			case AlignmentMode2.LeftToRight:
				fSerialContinue[29] |= 64;
				break;
			case AlignmentMode2.RightToLeft:
				fSerialContinue[29] |= 128;
				break;
		}
	}

	internal void ApplySecondaryFields(ElementNode aElement, RecordNode aNode)
	{
		fSerialContinue[24] = 145;

		switch (aNode.GetHorizontalAlignment())
		{
			case CellAlignment.Center:
				fSerialContinue[0] = 2;
				break;
			case CellAlignment.Distributed:
				fSerialContinue[0] = 7;
				break;
			case CellAlignment.Justify:
				fSerialContinue[0] = 4;
				break;
			case CellAlignment.Left:
				fSerialContinue[0] = 1;
				break;
			case CellAlignment.Right:
				fSerialContinue[0] = 3;
				break;
		}

		switch (aNode.GetVerticalAlignment())
		{
			case CellAlignment.Bottom:
				fSerialContinue[1] = 3;
				break;
			case CellAlignment.Center:
				fSerialContinue[1] = 2;
				break;
			case CellAlignment.Distributed:
				fSerialContinue[1] = 7;
				break;
			case CellAlignment.Justify:
				fSerialContinue[1] = 4;
				break;
			case CellAlignment.Top:
				fSerialContinue[1] = 1;
				break;
		}

		// A hidden element sets bit 6 and skips the text check, so its text never clears bit 4.
		if (!aElement.IsVisible())
		{
			fSerialContinue[24] |= 64;
		}
		else if (aNode.GetText() != null && aNode.GetText() != "")
		{
			fSerialContinue[24] &= 239;
		}

		GetHeaderValues((ViewItem)aNode);

		if (aNode.GetRotation() < 0) fSerialContinue[30] = (byte)(90 - aNode.GetRotation());
		else fSerialContinue[30] = (byte)aNode.GetRotation();

		fSerialContinue[28] = 48;
		if (!(aNode.GetAutoFit() && aNode.IsLocked())) fSerialContinue[28] |= 10;

		fSerialContinue[29] = 16;
		switch (aNode.GetReadingOrder())
		{
			case AlignmentMode2.LeftToRight:
				fSerialContinue[29] |= 64;
				break;
			case AlignmentMode2.RightToLeft:
				fSerialContinue[29] |= 128;
				break;
		}
	}

	internal int[] GetHeaderValues(ViewItem aItem)
	{
		// Both calls change the shared buffer before the values are read, so byte 2 and the flags
		// are already up to date.
		WritePalette(aItem.PeekSurface());
		ApplyMode(aItem.GetHandler());

		int[] values = new int[5];
		// Byte 2 stays 1 from the constructor and gives 525 unless ApplyMode set it to 2 for an
		// opaque handler, which gives 269.
		if (fSerialContinue[2] != 1) values[0] = 269;
		else values[0] = 525;
		values[1] = fSerialContinue[30];
		values[2] = fSerialContinue[0];
		values[3] = fSerialContinue[1];
		// Takes the high nibble of byte 29. For example, 80 becomes 5, 144 becomes 9, and 16
		// becomes 1 when no reading order matched.
		values[4] = (byte)((fSerialContinue[29] & 240) >> 4);
		return values;
	}

	internal void ApplyMode(Handler aHandler)
	{
		// Both listed handlers clear bit 7 of byte 24, so 145 becomes 17. Any other handler leaves
		// the buffer unchanged.
		switch (aHandler)
		{
			case Handler.Transparent:
				fSerialContinue[24] &= 127;
				break;
			case Handler.Opaque:
				fSerialContinue[24] &= 127;
				fSerialContinue[2] = 2;
				break;
		}
	}
}
