/*
 * Decodes binary formatting records into color, gradient, border and cell-range objects.
 * ReadChartData walks a run of tagged entries in a caller's array and collects the recognised ones
 * into an EntryCollection. ReadNumberValue decodes one color descriptor, which ReadChildRecord and
 * ParseSheetRecords reuse for border lines, fills and font color. ParseSheetRecords calls ahfa on
 * the stream and then reads a property list from ahen, finishing with one call that passes the
 * built adapter on. ParseCellRecords reads its header from ahen before touching the stream, so
 * ahen must already hold the current record; it then pulls follow-up records with id 2175 from the
 * stream.
 */
using System;
using System.Drawing;
using System.Text;

internal partial class RecordParser2
{

	/// <summary>
	/// Each entry has a kind byte at offset, a 16-bit size at offset+2 and its payload from
	/// offset+4. The loop stops early once offset passes the end of data. Because offset is passed
	/// by ref, the caller resumes just after the last entry consumed.
	/// </summary>
	private EntryCollection ReadChartData(byte[] data, ref int offset, int count)
	{
		EntryCollection entries = new EntryCollection();
		for (int index = 0; index < count; index++)
		{
			if (offset >= data.Length)
			{
				break;
			}
			FieldKind kind = (FieldKind) data[offset];
			KeyValueEntry entry = new KeyValueEntry();
			entry.Key = kind;
			// This size is the entry's whole length from its kind byte, since offset advances by
			// it and not by size plus 4.
			int size = BitConverter.ToUInt16(data, offset + 2);
			switch (kind)
			{
				case FieldKind.ForeColorRgb:
				case FieldKind.BackColorRgb:
					// Only the three bytes at payload 0 to 2 are used, as red, green and blue; the
					// three-argument Color.FromArgb makes the color fully opaque.
					entry.Value = Color.FromArgb(data[offset + 4],
					                             data[offset + 5],
					                             data[offset + 6]);
					break;
				case FieldKind.ForegroundColor:
				case FieldKind.BackgroundColor:
				case FieldKind.TopBorderColor:
				case FieldKind.BottomBorderColor:
				case FieldKind.LeftBorderColor:
				case FieldKind.RightBorderColor:
				case FieldKind.DiagonalBorderColor:
				case FieldKind.TextColor:
					entry.Value = ReadCellValue(data, offset + 4);
					break;
				case FieldKind.Gradient:
					{
						int position = offset + 4;
						GradientFill gradient = new GradientFill(null, null);
						entry.Value = gradient;
						// A nonzero first payload byte selects a path fill, and zero selects a
						// linear fill. Both branches leave position at payload+12, so the
						// four-double rectangle, the stop count at payload+44 and the stops from
						// payload+48 sit at the same places either way.
						if (data[position] != 0)
						{
							position += 4;
							gradient.Fill = new CellBorder3();
							gradient.PathFill.format = CellFormat10.Path;
							position += 8;
							// Fractions are scaled by 100000 and truncated, so 0.5 becomes 50000
							// and 0.123456 becomes 12345.
							gradient.PathFill.leftEdge = (int) (BitConverter.ToDouble(data, position) * 100000);
							gradient.PathFill.bottomEdge = (int) (BitConverter.ToDouble(data, position + 8) * 100000);
							gradient.PathFill.rightEdge = (int) (BitConverter.ToDouble(data, position + 16) * 100000);
							gradient.PathFill.topEdge = (int) (BitConverter.ToDouble(data, position + 24) * 100000);
						}
						else
						{
							gradient.Fill = new AxisData();
							position += 4;
							// The angle double is scaled by 6000, so 45.0 becomes 270000.
							gradient.LinearFill.tuz = (int) (BitConverter.ToDouble(data, position) * 6000);
							position += 8;
							gradient.PathRect.leftEdge = (int) (BitConverter.ToDouble(data, position) * 100000);
							gradient.PathRect.bottomEdge = (int) (BitConverter.ToDouble(data, position + 8) * 100000);
							gradient.PathRect.rightEdge = (int) (BitConverter.ToDouble(data, position + 16) * 100000);
							gradient.PathRect.topEdge = (int) (BitConverter.ToDouble(data, position + 24) * 100000);
						}
						position += 32;
						int stopCount = BitConverter.ToInt32(data, position);
						position += 4;
						// Each stop takes 22 bytes: a type byte, an Int32 or RGB value at +2, a
						// position double at +6 and an amount double at +14. The stop is added to
						// Stops before its color kind is set. A type other than 1, 2 or 3 leaves
						// the kind unset.
						for (int stopIndex = 0; stopIndex < stopCount; stopIndex++)
						{
							ColorSettings stop = new ColorSettings(gradient.Stops);
							stop.colorOptions.Highlighted = false;
							gradient.Stops.apiw(stop);
							switch (data[position])
							{
								case 1:
									stop.colorOptions.SetKind(BorderLineStyle.Indexed, BitConverter.ToInt32(data, position + 2));
									break;
								case 2:
									{
										// Packs three bytes as 0xRRGGBB, so bytes 0x12, 0x34 and
										// 0x56 give 0x123456.
										int rgb = (data[position + 2] << 16) + (data[position + 3] << 8) + data[position + 4];
										stop.colorOptions.SetKind(BorderLineStyle.Rgb, rgb);
										break;
									}
								case 3:
									stop.colorOptions.SetKind(BorderLineStyle.Theme, BitConverter.ToInt32(data, position + 2));
									break;
							}
							position += 6;
							// The stored position is a fraction, scaled so that 0.25 becomes 25.
							stop.SetScale(BitConverter.ToDouble(data, position) * 100d);
							position += 8;
							stop.colorOptions.Amount = BitConverter.ToDouble(data, position);
							position += 8;
						}
						break;
					}
				case FieldKind.FontScheme:
					entry.Value = (int) data[offset + 4];
					break;
				case FieldKind.IndentLevel:
					entry.Value = BitConverter.ToInt16(data, offset + 4);
					break;
				default:
					// Unrecognised kinds still advance offset by their size, but continue skips
					// AddEntry, so they never appear in the result.
					offset = offset + size;
					continue;
			}
			offset = offset + size;
			entries.AddEntry(entry);
		}
		return entries;
	}

	/// <summary>
	/// The descriptor at offset is decoded by ReadNumberValue and stored in bbca. The byte 8 past
	/// offset is converted by NumericHelper.bbme and passed to bbcf. The isExtended result is
	/// discarded.
	/// </summary>
	internal void ReadChildRecord(BorderLine line, byte[] data, int offset)
	{
		bool isExtended = false;
		line.bbca = ReadNumberValue(data, offset, out isExtended);
		offset += 8;
		line.bbcf(NumericHelper.bbme(ahen[offset]));
	}

	/// <summary>
	/// Byte 0 carries the color kind in bits 1 to 7, with bit 0 ignored. For example, 0x05 gives
	/// (0x05 &amp; 0xFE) &gt;&gt; 1 = 2, which is RGB. Byte 1 holds an index. The Int16 at +2 is a
	/// tint divided by 32767, so 32767 maps to 1.0 and -16384 to about -0.5. Indexed and theme
	/// values of 64 or more, and any unknown kind, yield a transparent color. Kind 4 only sets
	/// isExtended and leaves the color unset apart from its tint.
	/// </summary>
	internal ColorValue ReadNumberValue(byte[] data, int offset, out bool isExtended)
	{
		isExtended = false;
		ColorValue color = new ColorValue(false);
		color.Amount = BitConverter.ToInt16(data, offset + 2) / 32767d;
		int kind = (data[offset] & 0xfe) >> 1;
		switch (kind)
		{
			case 0:
				color.Transparent = true;
				break;
			case 1:
				if (data[offset + 1] < 64)
				{
					color.SetKind(BorderLineStyle.Indexed, (int) data[offset + 1]);
				}
				else
				{
					color.Transparent = true;
				}
				break;
			case 2:
				// The RGB bytes follow the 4-byte header, at offsets +4 to +6.
				offset += 4;
				color.SetKind(BorderLineStyle.Rgb, (data[offset] << 16) + (data[offset + 1] << 8) + data[offset + 2]);
				break;
			case 3:
				if (data[offset + 1] < 64)
				{
					color.SetKind(BorderLineStyle.Theme, (int) data[offset + 1]);
				}
				else
				{
					color.Transparent = true;
				}
				break;
			case 4:
				isExtended = true;
				break;
			default:
				color.Transparent = true;
				break;
		}
		return color;
	}

	/// <summary>
	/// Bit 1 of byte 12 sets IsBusy. The Int16 at 16 counts the properties, which start at 18. Each
	/// property has an Int16 kind, an Int16 size at +2 that includes this 4-byte header, and its
	/// value at +4. Kinds without a case are skipped by their size.
	/// </summary>
	private void ParseSheetRecords(RecordStream stream)
	{
		ahfa(stream);
		SourceHolder holder = new SourceHolder(ahed);
		// Kinds 13 and 14 only record these flags, so kind 10 applies a diagonal border only if
		// one of them came earlier in the list. When both are set, only the up diagonal gets the
		// border.
		bool diagonalUp = false;
		bool diagonalDown = false;
		holder.IsBusy = (ahen[12] & 2) != 0;
		int position = 16;
		int count = BitConverter.ToInt16(ahen, position);
		position += 2;
		bool isExtended = false;
		for (int index = 0; index < count; index++)
		{
			int kind = BitConverter.ToInt16(ahen, position);
			int size = BitConverter.ToInt16(ahen, position + 2);
			switch (kind)
			{
				case 0:
					holder.Adapter.apce(NumericHelper.bbmf(ahen[position + 4]));
					break;
				case 1:
					holder.Adapter.apbk = ReadNumberValue(ahen, position + 4, out isExtended);
					holder.Adapter.apce(CellFlag.ForegroundColor);
					break;
				case 2:
					holder.Adapter.apbj = ReadNumberValue(ahen, position + 4, out isExtended);
					holder.Adapter.apce(CellFlag.BackgroundColor);
					break;
				case 5:
					holder.Source.xpx = ReadNumberValue(ahen, position + 4, out isExtended);
					holder.Adapter.apce(CellFlag.FontColor);
					break;
				case 6:
					ReadChildRecord(holder.Adapter.apcl().abai(BorderSide.Top), ahen, position + 4);
					break;
				case 7:
					ReadChildRecord(holder.Adapter.apcl().abai(BorderSide.Bottom), ahen, position + 4);
					break;
				case 8:
					ReadChildRecord(holder.Adapter.apcl().abai(BorderSide.Left), ahen, position + 4);
					break;
				case 9:
					ReadChildRecord(holder.Adapter.apcl().abai(BorderSide.Right), ahen, position + 4);
					break;
				case 10:
					if (diagonalUp)
					{
						BorderLine line = holder.Adapter.apcl().abai(BorderSide.DiagonalUp);
						ReadChildRecord(line, ahen, position + 4);
					}
					else if (diagonalDown)
					{
						ReadChildRecord(holder.Adapter.apcl().abai(BorderSide.DiagonalDown), ahen, position + 4);
					}
					break;
				case 11:
					// Kinds 11 and 12 apply one payload to both sides of a pair, top and bottom or
					// left and right.
					ReadChildRecord(holder.Adapter.apcl().abai(BorderSide.Top), ahen, position + 4);
					ReadChildRecord(holder.Adapter.apcl().abai(BorderSide.Bottom), ahen, position + 4);
					break;
				case 12:
					ReadChildRecord(holder.Adapter.apcl().abai(BorderSide.Left), ahen, position + 4);
					ReadChildRecord(holder.Adapter.apcl().abai(BorderSide.Right), ahen, position + 4);
					break;
				case 13:
					diagonalUp = ahen[position + 4] == 1;
					break;
				case 14:
					diagonalDown = ahen[position + 4] == 1;
					break;
				case 15:
					holder.Adapter.apcb(NumericHelper.bbmd(ahen[position + 4]));
					break;
				case 16:
					holder.Adapter.apce(NumericHelper.bbmc(ahen[position + 4]));
					break;
				case 17:
					holder.Adapter.apcy((int) ahen[position + 4]);
					break;
				case 18:
					holder.Adapter.apce((int) BitConverter.ToInt16(ahen, position + 4));
					break;
				case 19:
					// Any value other than 1 or 2, including 0, maps to Context.
					switch (ahen[position + 4])
					{
						case 1:
							holder.Adapter.apce(ProtectionKind.LeftToRight);
							break;
						case 2:
							holder.Adapter.apce(ProtectionKind.RightToLeft);
							break;
						default:
							holder.Adapter.apce(ProtectionKind.Context);
							break;
					}
					break;
				case 20:
					holder.Adapter.apcb(ahen[position + 4] != 0);
					break;
				case 22:
					holder.Adapter.apcw(ahen[position + 4] != 0);
					break;
				case 24:
					holder.Source.xqp(BinarySerializer.ReadShortString(ahen, position + 4), HorizontalAlignment3.General);
					break;
				case 25:
					holder.Source.xqk((int) BitConverter.ToInt16(ahen, position + 4));
					break;
				case 26:
					holder.Source.xqp(NumericHelper.bbmb(BitConverter.ToInt16(ahen, position + 4)));
					break;
				case 27:
					// Values other than 1 and 2 change nothing.
					switch (ahen[position + 4])
					{
						case 1:
							holder.Source.xqy(true);
							break;
						case 2:
							holder.Source.xra(true);
							break;
					}
					break;
				case 28:
					holder.Source.xqm(ahen[position + 4] != 0);
					break;
				case 29:
					holder.Source.xqk(ahen[position + 4] != 0);
					break;
				case 34:
					holder.Source.xqm(ahen[position + 4]);
					break;
				case 35:
					holder.Source.xqp(ahen[position + 4]);
					break;
				case 36:
					holder.Source.xra((int) BitConverter.ToInt16(ahen, position + 4));
					break;
				case 37:
					holder.Source.xqp(NumericHelper.bbma(ahen[position + 4]));
					break;
				case 38:
					holder.Adapter.apcb(BinarySerializer.ReadShortString(ahen, position + 4));
					break;
				case 41:
					holder.Adapter.apcb((int) BitConverter.ToInt16(ahen, position + 4));
					break;
				case 43:
					holder.Adapter.apds(ahen[position + 4] != 0);
					break;
				case 44:
					holder.Adapter.apcl(ahen[position + 4] != 0);
					break;
			}
			position += size;
		}
		// The adapter is handed over once, after every property has been applied.
		ahed.teu().agfn(holder.Adapter);
	}

	/// <summary>
	/// Bits 0 and 1 of byte 12 set IsWrapped and IsSealed. The bounds come from offsets 14 to 26,
	/// and the Int32 at 30 gives how many follow-up records to read.
	/// </summary>
	private void ParseCellRecords(LineLayout layout, RecordStream stream)
	{
		layout.IsWrapped = (ahen[12] & 1) != 0;
		layout.IsSealed = (ahen[12] & 2) != 0;
		if ((ahen[12] & 4) != 0)
		{
			layout.adwe = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
		}
		CellBounds bounds = default(CellBounds);
		bounds.Left = BitConverter.ToInt32(ahen, 14);
		bounds.aeer = BitConverter.ToUInt16(ahen, 18);
		bounds.aees = BitConverter.ToUInt16(ahen, 22);
		bounds.Bottom = BitConverter.ToUInt16(ahen, 26);
		layout.SetRange(bounds);
		int remaining = BitConverter.ToInt32(ahen, 30);
		while (remaining > 0)
		{
			remaining--;
			recordId = stream.bblo(ahem);
			// The first record with a different id ends the method for good, even if remaining is
			// still above zero.
			if (recordId != 2175)
			{
				stream.bblm(-2);
				return;
			}
			ahfa(stream);
			ushort options = BitConverter.ToUInt16(ahen, 12);
			ParsedOperand operand = new ParsedOperand(layout);
			// Bit 0 of options marks global scope, and bits 1 to 4 pick the operand kind. For
			// example, options 0x0005 gives (5 >> 1) & 15 = 2, which is Formula2, and is also
			// global.
			switch ((options >> 1) & 15)
			{
				case 0:
					{
						string text = null;
						// The character count is at 38, the encoding flag at 42 and the characters
						// from 43. The Unicode path reads length*2 bytes. A zero or negative
						// length leaves Text null.
						int length = BitConverter.ToInt32(ahen, 38);
						if (length > 0)
						{
							if (ahen[42] != 0)
							{
								text = Encoding.Unicode.GetString(ahen, 43, length * 2);
							}
							else
							{
								text = Encoding.ASCII.GetString(ahen, 43, length);
							}
						}
						operand.Text = text;
						break;
					}
				case 1:
					{
						int styleIndex = BitConverter.ToInt32(ahen, 30);
						// An index outside the range leaves Formula unset, but the operand is
						// still scoped and appended below.
						if (styleIndex > -1 && styleIndex < ahed.teu().Count)
						{
							CellStyle2 style = new CellStyle2(layout.root.afos());
							style.apch(layout.root.afos().teu().agfm(styleIndex));
							operand.Formula = style;
						}
						break;
					}
				case 2:
					{
						int styleIndex = BitConverter.ToInt32(ahen, 30);
						if (styleIndex > -1 && styleIndex < ahed.teu().Count)
						{
							CellStyle2 style = new CellStyle2(layout.root.afos());
							style.apch(layout.root.afos().teu().agfm(styleIndex));
							operand.Formula2 = style;
						}
						break;
					}
				case 3:
					operand.AssignRange(CodeConverter.IntToMode(BitConverter.ToInt32(ahen, 30)), BitConverter.ToInt32(ahen, 34));
					break;
				default:
					// Kinds 4 to 15 drop the record, which still counts against remaining because
					// it was decremented above.
					continue;
			}
			if ((options & 1) != 0)
			{
				operand.Scope = FormatFlag.Global;
			}
			layout.Append(operand);
			int position;
			int last;
			// IsWrapped decides which Int32 pair bounds the run. The operand takes the first
			// position and gets one copy for each later position up to last, inclusive. For
			// example, position 3 and last 5 append operands at 3, 4 and 5. If last is not above
			// position, only the one operand is appended.
			if (layout.IsWrapped)
			{
				position = BitConverter.ToInt32(ahen, 14);
				last = BitConverter.ToInt32(ahen, 18);
			}
			else
			{
				position = BitConverter.ToInt32(ahen, 22);
				last = BitConverter.ToInt32(ahen, 26);
			}
			operand.Position = position;
			while (position < last)
			{
				position++;
				ParsedOperand copy = new ParsedOperand(layout);
				copy.CopyFrom(operand);
				copy.Position = position;
				layout.Append(copy);
			}
		}
	}

	/// <summary>
	/// The getter returns the ahen array itself, so writes through it change the buffer the parse
	/// methods read.
	/// </summary>
	internal byte[] Payload
	{
		get
		{
			return ahen;
		}
	}

	internal ushort Flags
	{
		get
		{
			return ahel;
		}
	}
}
