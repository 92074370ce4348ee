/*
 * Reads nested binary records from the shared reader agnm and turns them into cell blocks, fill
 * colours and gradients, error, zoom and text settings, labels, series data and styles. The
 * methods share state: agnn holds the last record id read, agnp a length, and agno the payload
 * loaded by ReadNextRecord, which most readers then decode by byte offset. The loops dispatch on
 * each id and track begin and end records with a depth counter, leaving when it returns to zero.
 * When a loop meets an id it does not own, it rewinds with Skip(-2) so the caller reads that id
 * again.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;

internal partial class SheetRecordReader2
{
	#region Methods

	#region Private

	private CellBlock ReadCellBlock(CellFormatSource A_0, bool A_1)
	{
		// 2135 is the id already in agnn when called: it is decoded as the error record; any other
		// record's payload is skipped by its length.
		if (agnn == 2135)
		{
			ReadErrorType(A_0);
		}
		else
		{
			agnp = agnm.ReadUInt16(agnl);
			agnm.Skip((int)agnp);
		}

		int a = 0;
		CellBlock b = new CellBlock(agnr, activeSheet);
		b.SetIsAuto(A_1);
		int c = 0;
		UInt16 d, e;

		// Ids 2129 to 2133 and 2155 are handled here; any other id ends the block.
		while (true)
		{
			agnn = agnm.ReadUInt16(agnl);
			d = agnn;
			switch (d)
			{
				case 2129:
					break;
				case 2130:
				case 2131:
				case 2132:
				case 2133:
					{
						agnp = agnm.ReadUInt16(agnl);
						agnm.Skip((int)agnp);
						continue;
					}
				case 2155:
					{
						ReadCellFormat(b.GetFormatSource());
						continue;
					}
				default:
					{
						// Rewinds the two id bytes so the caller's loop sees this id.
						agnm.Skip(-2);
						return b;
					}
			}

			// A 2129 record wraps another: a is its length, then 4 bytes are skipped and the inner
			// id is read, so 6 bytes are already consumed; a - 6 skips the rest, e.g. a = 20
			// leaves 14 bytes.
			a = agnm.ReadUInt16(agnl);
			agnm.Skip(4);
			agnn = agnm.ReadUInt16(agnl);
			e = agnn;
			switch (e)
			{
				case 10:
				case 574:
					// Ids 10 and 574 abort the read.
					throw new IOException("");
				case 4103:
					{
						ReadBorderProperties(b.GetBorders());
						break;
					}
				case 4106:
					{
						WriteCellStyle(b.GetFormat());
						break;
					}
				case 4109:
					{
						b.SetText(ReadShortString());
						break;
					}
				case 4133:
					{
						ReadCellFormat(b);
						break;
					}
				case 4134:
					{
						b.SetFontIndex(ReadFontIndex());
						b.Font = FindByIndex(b.GetFontIndex());
						// Skips any bytes of the wrapped record past the first 8 + agnp, e.g. a =
						// 30 and agnp = 10 skips 12.
						if (agnp + 8 < a)
						{
							agnm.Skip(a - 8 - agnp);
						}
						break;
					}
				case 4135:
					{
						ReadIndex(b.GetLink());
						// Links of kind 4 with no owner are also collected in comments, which is
						// created on first use.
						if (b.GetLink().LinkKind == 4 && !b.HasOwner())
						{
							if (comments == null)
							{
								comments = new ArrayList();
							}
							comments.Add(b.GetLink());
						}
						break;
					}
				case 4146:
					{
						ReadSheetFlags(b);
						break;
					}
				case 4147:
					{
						// 4147 and 4164 bracket nested content; the block ends when the depth
						// counter returns to zero.
						agnm.Skip(a - 6);
						c++;
						break;
					}
				case 4164:
					{
						agnm.Skip(a - 6);
						c--;
						if (c == 0)
						{
							return b;
						}
						break;
					}
				case 4175:
					{
						WriteXfRecord(b, true);
						break;
					}
				case 4177:
					{
						ReadCellString(b);
						break;
					}
				case 4198:
					{
						ReadWrappedGradient(b.GetFormat());
						break;
					}
				default:
					{
						agnm.Skip(a - 6);
						break;
					}
			}
		}
	}

	/// <summary>
	/// Gathers consecutive gradient payloads; a following record counts only if it is a 2129
	/// wrapper around id 4198 or 60.
	/// </summary>
	private void ReadWrappedGradient(AttrList A_0)
	{
		ArrayList a = new ArrayList();
		while (true)
		{
			ReadNextRecord();
			a.Add(agno);
			agnn = agnm.ReadUInt16(agnl);
			if (agnn != 2129)
			{
				break;
			}
			agnm.Skip(6);
			agnn = agnm.ReadUInt16(agnl);
			if (agnn != 4198 && agnn != 60)
			{
				// Rewinds 10 bytes (outer id, 6 skipped bytes, inner id) so the caller reads the
				// wrapper from its start.
				agnm.Skip(-10);
				break;
			}
		}
		// All collected payloads are merged by CombineRecords and applied at once.
		A_0.GetFillFormat().Apply(A_0.GetFillFormat().CombineRecords(a), false);
	}

	private void ReadFillColor(AttrList A_0)
	{
		ReadNextRecord();
		FormatHolder a = A_0.GetFillFormat().GetColorHolder();
		if (a == null)
		{
			// The record is consumed even when there is no colour holder to receive it.
			return;
		}

		CellFormat9 b = new CellFormat9();
		// Byte 0 selects the colour kind: 2 is RGB, 3 is theme, any other value is indexed.
		switch (agno[0])
		{
			case 2:
				{
					b.Font(ColorKind2.Rgb);
					break;
				}
			case 3:
				{
					b.Font(ColorKind2.Theme);
					break;
				}
			default:
				{
					b.Font(ColorKind2.Indexed);
					break;
				}
		}
		b.styleIndex = BitConverter.ToUInt16(agno, 2);
		b.Flags(BitConverter.ToUInt16(agno, 4));
		if (b.Font() == ColorKind2.Theme)
		{
			// Only theme colours carry a double scale value, at bytes 6 to 13.
			b.Scale(BitConverter.ToDouble(agno, 6));
		}
		a.AddColor(b);
	}

	private void ReadGradient(AttrList A_0)
	{
		ArrayList a = new ArrayList();
		do
		{
			ReadNextRecord();
			a.Add(agno);
			agnn = agnm.ReadUInt16(agnl);
		}
		while (agnn == 4198 || agnn == 60);
		agnm.Skip(-2);
		A_0.GetFillFormat().Apply(A_0.GetFillFormat().CombineRecords(a), false);
	}

	private void ReadErrorType(CellFormatSource A_0)
	{
		ReadNextRecord();
		// Bit 2 of byte 14 marks the value as fixed.
		A_0.SetIsFixed((agno[14] & 2) != 0);
		// Codes other than 1, 2, 5, 8 and 9 leave the error input unchanged.
		switch (agno[4])
		{
			case 1:
				{
					A_0.SetErrorInput(ErrorInput.Null);
					break;
				}
			case 2:
				{
					A_0.SetErrorInput(ErrorInput.DivisionByZero);
					break;
				}
			case 5:
				{
					A_0.SetErrorInput(ErrorInput.Name);
					break;
				}
			case 8:
				{
					A_0.SetErrorInput(ErrorInput.GettingData);
					break;
				}
			case 9:
				{
					A_0.SetErrorInput(ErrorInput.Spill);
					break;
				}
		}
	}

	private void ReadZoom(CellFormatSource A_0)
	{
		ReadNextRecord();
		// Zoom is read only for kind 0, and the lock bit only in mode 1.
		if (A_0.GetKind() != 0)
		{
			return;
		}
		A_0.GetViewState().ZoomPercent = BitConverter.ToUInt16(agno, 4);
		if (A_0.GetMode() != 1)
		{
			return;
		}
		A_0.SetIsLocked((agno[8] & 1) != 0);
	}

	private Color ReadTextProperties(CellFormatSource A_0, out bool A_1)
	{
		ReadNextRecord();

		// Bytes 0 and 1 map values 0 to 3 to fill modes, and byte 2 to a background kind; other
		// values leave the setting unchanged.
		switch (agno[0])
		{
			case 0:
				{
					A_0.SetHorizontalMode(FillMode.Pattern);
					break;
				}
			case 1:
				{
					A_0.SetHorizontalMode(FillMode.Solid);
					break;
				}
			case 2:
				{
					A_0.SetHorizontalMode(FillMode.Gradient);
					break;
				}
			case 3:
				{
					A_0.SetHorizontalMode(FillMode.None);
					break;
				}
		}

		switch (agno[1])
		{
			case 0:
				{
					A_0.SetVerticalMode(FillMode.Pattern);
					break;
				}
			case 1:
				{
					A_0.SetVerticalMode(FillMode.Solid);
					break;
				}
			case 2:
				{
					A_0.SetVerticalMode(FillMode.Gradient);
					break;
				}
			case 3:
				{
					A_0.SetVerticalMode(FillMode.None);
					break;
				}
		}

		switch (agno[2])
		{
			case 0:
				{
					A_0.SetBackgroundKind(PaperSizeKind.A3);
					break;
				}
			case 1:
				{
					A_0.SetBackgroundKind(PaperSizeKind.Legal);
					break;
				}
			case 2:
				{
					A_0.SetBackgroundKind(PaperSizeKind.Letter);
					break;
				}
			case 3:
				{
					A_0.SetBackgroundKind(PaperSizeKind.A4);
					break;
				}
		}

		// Bit 2 of byte 24 forces no border; otherwise byte 3 picks thick (1) or thin (2).
		if ((agno[24] & 2) == 0)
		{
			switch (agno[3])
			{
				case 1:
					{
						A_0.GetViewState().Formatting = BorderKind.Thick;
						break;
					}
				case 2:
					{
						A_0.GetViewState().Formatting = BorderKind.Thin;
						break;
					}
			}
		}
		else
		{
			A_0.GetViewState().Formatting = BorderKind.None;
		}

		if ((agno[24] & 32) == 0)
		{
			// Angles up to 90, and 255, are kept as they are; larger values become negative, e.g.
			// 135 gives 90 - 135 = -45.
			if (agno[28] <= 90 || agno[28] == 255)
			{
				A_0.GetViewState().CurrentAngle = agno[28];
			}
			else
			{
				A_0.GetViewState().CurrentAngle = 90 - agno[28];
			}
		}

		// The locked bit wins when both bits of byte 25 are set.
		if ((agno[25] & 64) != 0)
		{
			A_0.GetViewState().Palette = ProtectionKind.Locked;
		}
		else if ((agno[25] & 128) != 0)
		{
			A_0.GetViewState().Palette = ProtectionKind.Hidden;
		}

		// Bit 1 of byte 24 reports through A_1 that no colour is stored, and the result is
		// Color.Empty; otherwise the colour is read from offset 4.
		A_1 = (agno[24] & 1) != 0;
		if (A_1)
		{
			return Color.Empty;
		}
		return ReadRgbColor(agno, 4);
	}

	private void ReadLabelName(CellFormatSource A_0)
	{
		ReadNextRecord();
		ViewState a = A_0.GetViewState();
		a.IsLabelAuto = false;
		int b = BitConverter.ToUInt16(agno, 0);
		string c = FindNameByIndex(b);
		// When the index has no name, the raw index is kept instead of a label.
		if (c == null || c == "")
		{
			a.WriteSecond(b);
		}
		else
		{
			a.Label = c;
		}
	}

	private void ReadSeries(bool A_0)
	{
		ReadNextRecord();
		// Bytes 18 and 19 give the series index; the entry is created on first use.
		int a = BitConverter.ToUInt16(agno, 18);
		CellData b = activeSheet.GetCellCollection().GetOrCreate(a);
		b.SetIsPrimary(A_0);
		b.SetIsVaried((agno[16] & 1) != 0);
		int c = 0;
		UInt16 d;

		while (true)
		{
			agnn = agnm.ReadUInt16(agnl);
			d = agnn;
			switch (d)
			{
				case 10:
				case 574:
					throw new IOException("");
				case 2154:
					{
						// A block read here is marked automatic and stored in agoc.
						agoc = ReadCellBlock(null, true);
						break;
					}
				case 4102:
					{
						ReadRecord((object)b);
						break;
					}
				case 4117:
					{
						ReadTableRecords();
						break;
					}
				case 4119:
					{
						WriteStyleRecord(b);
						break;
					}
				case 4120:
					{
						WriteFlaggedCode(b);
						break;
					}
				case 4121:
					{
						WriteDimensionRecord(b);
						break;
					}
				case 4122:
					{
						WriteTripleFlags(b);
						break;
					}
				case 4123:
					{
						WriteCellValueRecord(b);
						break;
					}
				case 4124:
					{
						ReadRecordEntries(b);
						break;
					}
				case 4130:
					{
						WriteEmptyRecord(b);
						break;
					}
				case 4132:
					{
						IndexCellRecords();
						break;
					}
				case 4147:
					{
						c++;
						ResetModeTwo();
						break;
					}
				case 4148:
					{
						ClearModeTwo();
						c--;
						if (c == 0)
						{
							// Once the outer begin/end pair closes, the collected series is handed
							// to RouteRequest before returning.
							RouteRequest(b);
							return;
						}
						break;
					}
				case 4154:
					{
						WriteFormatRecord(b);
						break;
					}
				case 4157:
					{
						ReadStyles(b);
						break;
					}
				case 4158:
					{
						WriteDoubleFlags(b);
						break;
					}
				case 4159:
					{
						ReadTokenFlags(b);
						break;
					}
				case 4160:
					{
						WriteSingleFlag(b);
						break;
					}
				case 4193:
					{
						WriteNumericRecord(b);
						break;
					}
				case 4199:
					{
						ReadNextRecord();
						// The raw payload is kept and the entry marked not dirty.
						b.RawData = agno;
						b.SetIsDirty(false);
						break;
					}
				default:
					{
						agnp = agnm.ReadUInt16(agnl);
						agnm.Skip((int)agnp);
						break;
					}
			}
		}
	}

	private void ReadStyles(CellData A_0)
	{
		ReadNextRecord();
		A_0.SetHasStyle(true);
		StyleBundle a = A_0.GetStyles();
		int b = 0;
		UInt16 c;

		while (true)
		{
			agnn = agnm.ReadUInt16(agnl);
			c = agnn;
			switch (c)
			{
				case 10:
				case 574:
					throw new IOException("");
				case 4103:
					{
						ReadBorderProperties(a.Borders());
						break;
					}
				case 4106:
					{
						WriteCellStyle(a.Format());
						break;
					}
				case 4147:
					{
						b++;
						ResetModeTwo();
						break;
					}
				case 4148:
					{
						ClearModeTwo();
						b--;
						if (b == 0)
						{
							// After the nesting closes, a directly following 4157 record is read
							// into the same bundle; any other id is rewound and ends the styles.
							agnn = agnm.ReadUInt16(agnl);
							if (agnn != 4157)
							{
								agnm.Skip(-2);
								return;
							}
							ReadNextRecord();
						}
						break;
					}
				case 4198:
					{
						ReadGradient(a.Format());
						break;
					}
				default:
					{
						agnp = agnm.ReadUInt16(agnl);
						agnm.Skip((int)agnp);
						break;
					}
			}
		}
	}

	private void ReadTokenFlags(CellData A_0)
	{
		ReadNextRecord();
		// Bit 1 of byte 0 selects explicit over implicit tokens, and bit 2 marks shadowing.
		if ((agno[0] & 1) == 0)
		{
			A_0.SetTokenKind(TokenKind5.Implicit);
		}
		else
		{
			A_0.SetTokenKind(TokenKind5.Explicit);
		}
		A_0.SetIsShadowed((agno[0] & 2) != 0);
	}

	#endregion

	#endregion
}
