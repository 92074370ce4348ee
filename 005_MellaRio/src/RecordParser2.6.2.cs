/*
 * Part of RecordParser2 that turns binary chart and drawing records into properties on shapes,
 * axes, sheet layout and cell objects. Each reader first calls ReadRecord and then decodes its
 * fields from the shared buffer afls, using aflt as the body length where that is needed.
 * ReadShapeProperties and ReadObjectBody loop over record ids read with reader.baap(aflp) and pass
 * each known id to its reader. Ids 4147 and 4148 raise and lower a depth count, and ids 10 and 574
 * throw. Unknown records are skipped by reading their length and passing it to reader.baao. Parsed
 * results go into context, lookupTable and cellList.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

internal partial class RecordParser2
{
		/// <summary>
		/// Byte 0 of the first record picks the target. 0 to 2 are finished by one reader, 3
		/// continues into the area-fill sequence, and any other value throws. Case 3 needs id 4103
		/// and then id 4106, and an id of 4198 may follow.
		/// </summary>
		private void ReadCellValue(ShapeProperties properties)
		{
			int n = 15;
			ReadRecord();
			byte lineKind = afls[0];
			ushort recordId = reader.baap(aflp);
			if (recordId != 4103)
			{
				throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", n));
			}
			switch (lineKind)
			{
			case 0:
				ReadCellFormat(properties);
				return;
			case 1:
			{
				BorderInfo shadow = new BorderInfo(context, properties);
				ReadFontFormat(shadow);
				properties.StoreShadow(shadow);
				return;
			}
			case 2:
			{
				BorderInfo glow = new BorderInfo(context, properties);
				ReadFontFormat(glow);
				properties.StoreGlow(glow);
				return;
			}
			case 3:
				break;
			default:
				throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", n));
			}
			if (properties.Kind == (ShapeKind)1)
			{
				// Kind 1 works on the area from rgc(). Every other kind works on the area from
				// rgk() and sets compressed.
				ReadFontFormat(context.rgc().ohy());
			}
			else
			{
				compressed = true;
				ReadFontFormat(context.rgk().ohy());
			}
			recordId = reader.baap(aflp);
			if (recordId != 4106)
			{
				throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", n));
			}
			AreaFill fill = (properties.Kind == (ShapeKind)1) ? context.rgc() : context.rgk();
			ApplyStyleRecord(fill);
			recordId = reader.baap(aflp);
			if (recordId == 4198)
			{
				WriteLabelList(fill);
				return;
			}
			// When the id is not 4198, baao is called with -2, the size of the ushort id just
			// read.
			reader.baao(-2);
		}

		/// <summary>
		/// Byte 6 holds the flags. 4 sets IsSelected and 1 sets IsEnabled. When bit 2 is clear, the
		/// ushort at 0 becomes Amount; when it is set, UnitKind is set instead.
		/// </summary>
		private void ReadCellFlags(ShapeProperties properties)
		{
			ReadRecord();
			properties.IsSelected = (afls[6] & 4) != 0;
			properties.IsEnabled = (afls[6] & 1) != 0;
			if ((afls[6] & 2) == 0)
			{
				properties.Amount = (double)BitConverter.ToUInt16(afls, 0);
			}
			else
			{
				properties.UnitKind = (Alignment2)1;
			}
			ushort start = BitConverter.ToUInt16(afls, 2);
			// A start value of 1 leaves StartColumn as it was. The end value at offset 4 is always
			// stored.
			if (start != 1)
			{
				properties.StartColumn = (int)start;
			}
			properties.EndColumn = (int)BitConverter.ToUInt16(afls, 4);
		}

		/// <summary>
		/// Unit 0 hands the serial to DateConverter3 with the workbook setting from yuc(). Units 1
		/// and 2 add the value as months or years to the base date. Any other unit returns the base
		/// date unchanged.
		/// </summary>
		private DateTime ConvertSerialDate(int value, Alignment5 unit)
		{
			if ((int)unit == 0)
			{
				return DateConverter3.atxt((double)value, cellContext.srt().aemp().yuc());
			}
			DateTime result = new DateTime(1900, 1, 1);
			switch (unit)
			{
			case (Alignment5)1:
				result = result.AddMonths(value);
				break;
			case (Alignment5)2:
				result = result.AddYears(value);
				break;
			}
			return result;
		}

		/// <summary>
		/// Byte 16 is a flag set. For example, 0x90 has bit 16 set, so Fill is 2, and bit 128 is
		/// ignored when bit 16 is set. A set bit 1, 2, 4 or 8 means the matching value at offset 0,
		/// 2, 4 or 8 is absent and is not written.
		/// </summary>
		private void ReadCellProperties(ShapeProperties properties)
		{
			ReadRecord();
			bool isDateAxis = (afls[16] & 16) != 0;
			bool isAutomatic = (afls[16] & 128) != 0;
			if (isDateAxis)
			{
				properties.Fill = (BorderStyle4)2;
			}
			else if (!isAutomatic)
			{
				properties.Fill = (BorderStyle4)1;
			}
			else
			{
				properties.Fill = (BorderStyle4)0;
			}
			properties.Outline = ResolveMode((int)afls[12]);
			properties.IsOutlineAuto = (afls[16] & 32) != 0;
			if ((afls[16] & 1) != 1)
			{
				int minimum = BitConverter.ToUInt16(afls, 0);
				// Values are turned into dates only when bit 16 is set and bit 32 is clear.
				// Otherwise the raw ushort is boxed as an int.
				if (isDateAxis && !properties.IsOutlineAuto)
				{
					properties.NumericValue = (object)ConvertSerialDate(minimum, properties.Outline);
				}
				else
				{
					properties.NumericValue = (object)minimum;
				}
			}
			if ((afls[16] & 2) != 2)
			{
				int maximum = BitConverter.ToUInt16(afls, 2);
				if (isDateAxis && !properties.IsOutlineAuto)
				{
					properties.AltValue = (object)ConvertSerialDate(maximum, properties.Outline);
				}
				else
				{
					properties.AltValue = (object)maximum;
				}
			}
			if ((afls[16] & 4) != 4)
			{
				properties.StoreScale((double)BitConverter.ToUInt16(afls, 4));
				properties.IsAuto = false;
				properties.StoreLeftLine(ResolveMode((int)afls[6]));
			}
			if ((afls[16] & 8) != 8)
			{
				properties.StoreFactor((double)BitConverter.ToUInt16(afls, 8));
				properties.IsDefault = false;
				properties.StoreRightLine(ResolveMode((int)afls[10]));
			}
			// When bit 64 is set, IsManual is set and the ushort at offset 14 is not read.
			if ((afls[16] & 64) == 64)
			{
				properties.IsManual = true;
				return;
			}
			properties.Amount = (double)BitConverter.ToUInt16(afls, 14);
		}

		private void ReadVisibilityFlag()
		{
			ReadRecord();
			// isEndOfStream is true only when byte 0 equals 2.
			isEndOfStream = afls[0] == 2;
		}

		private void ReadSheetState()
		{
			ReadRecord();
			context.SetFlags(afls[0]);
			// Only when both bits 8 and 16 of byte 0 are set are auto width, auto height and the
			// enabled state turned off.
			if ((afls[0] & 24) == 24)
			{
				context.Layout().SetAutoWidth(false);
				context.Layout().SetAutoHeight(false);
				context.Layout().SetEnabledState(false);
			}
			// Byte 2 values above 2 leave the active filter unchanged.
			switch (afls[2])
			{
			case 0:
				context.SetActiveFilter((ActiveFilter)0);
				break;
			case 1:
				context.SetActiveFilter((ActiveFilter)1);
				break;
			case 2:
				context.SetActiveFilter((ActiveFilter)2);
				break;
			}
		}

		/// <summary>
		/// Reads a 16.16 fixed-point number: the whole part is at offset+2 and the fraction is at
		/// offset. It scales the number by stq()/72 and rounds half up. For example, whole 36,
		/// fraction 32768 and stq() 96 give 36.5*96/72 = 48.67, which becomes 49.
		/// </summary>
		private int ReadScaledLength(byte[] data, int offset)
		{
			double value = BitConverter.ToUInt16(data, offset + 2) + BitConverter.ToUInt16(data, offset) / 65536f;
			return (int)(value * cellContext.stq() / 72d + 0.5);
		}

		internal void ReadPageMargins()
		{
			// The full set of four values goes to the view state only in read state 2 and when
			// context is entry 0 of the formulas. Every other case keeps only the values at
			// offsets 8 and 12.
			if (formulaContext.GetVisibility() == (ReadState)2 && (object)context == (object)formulaContext.GetFormulas().aljj(0))
			{
				ReadRecord();
				context.ViewState().frv().avok().fou((Alignment)0);
				context.ViewState().frv().avok().fpd(ReadScaledLength(afls, 0));
				context.ViewState().frv().avok().fow(ReadScaledLength(afls, 4));
				context.ViewState().frv().avok().fpc(ReadScaledLength(afls, 8));
				context.ViewState().frv().avok().fpf(ReadScaledLength(afls, 12));
				return;
			}
			ReadRecord();
			horizontalScale = ReadScaledLength(afls, 8);
			bufferOffset = ReadScaledLength(afls, 12);
		}

		private void ReadSheetSize()
		{
			ReadRecord();
			// Both sizes use the same 16.16 layout as ReadScaledLength, but they are stored
			// without scaling or rounding.
			context.rdv((double)(BitConverter.ToUInt16(afls, 2) + BitConverter.ToUInt16(afls, 0) / 65536f));
			context.rer((double)(BitConverter.ToUInt16(afls, 6) + BitConverter.ToUInt16(afls, 4) / 65536f));
			// This peeks at the next id. On 4146 the row cursor gets full shape properties and
			// auto-fit follows from the link. Otherwise defaults are applied and baao(-2) is
			// called.
			aflr = reader.baap(aflp);
			if (aflr == 4146)
			{
				ReadShapeProperties((ElementState)context.RowCursorValue());
				context.SetAutoFit(!context.RowCursorValue().EnsureLink().ohp());
				return;
			}
			context.RowCursorValue().EnsureBinding().apyu(false);
			context.RowCursorValue().EnsureLink().ohn((AlignmentKind2)1);
			reader.baao(-2);
		}

		private void ReadShapeProperties(ElementState element)
		{
			int d = 14;
			ReadOptions(element);
			// The loop returns only when a 4148 brings depth back to 0. A 4148 that arrives before
			// any 4147 sends depth below zero, and the loop keeps going.
			int depth = 0;
			while (true)
			{
				aflr = reader.baap(aflp);
				ushort recordId = aflr;
				switch (recordId)
				{
				case 10:
				case 574:
					throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", d));
				case 4103:
					ReadFontFormat(element.EnsureBinding());
					break;
				case 4106:
					ApplyStyleRecord(element.EnsureLink());
					break;
				case 4147:
					depth++;
					WriteSeparator();
					break;
				case 4148:
					WriteDefaultRecord();
					depth--;
					if (depth == 0)
					{
						return;
					}
					break;
				case 4198:
					WriteLabelList(element.EnsureLink());
					break;
				default:
					aflt = reader.baap(aflp);
					reader.baao((int)aflt);
					break;
				}
			}
		}

		private void ReadObjectBlock()
		{
			ReadRecord();
			// Byte 0 picks where the parsed record goes. aflr is set here, but ReadObjectBody
			// reads ids again itself.
			byte objectKind = afls[0];
			aflr = reader.baap(aflp);
			CellRecord record = new CellRecord(cellContext, context);
			record.acxq(true);
			ReadObjectBody(record, false);
			switch (objectKind)
			{
			case 0:
			case 1:
				if (record.acxt() == null || !record.acxt().hay)
				{
					return;
				}
				// Kinds 0 and 1 are stored only when the font exists and has hay set.
				// Hashtable.Add throws if the same kind is stored twice.
				if (lookupTable == null)
				{
					lookupTable = new Hashtable();
				}
				lookupTable.Add((object)(int)objectKind, (object)record);
				return;
			case 2:
				record.acxq((ElementState)context.RowCursorValue(), false, false);
				return;
			case 3:
				// A resource index of -1 means there is none, so the row cursor keeps its value.
				if (record.GetResourceIndex() == -1)
				{
					return;
				}
				context.RowCursorValue().aoda(record.GetResourceIndex());
				return;
			default:
				return;
			}
		}

		private void ReadObjectBody(CellRecord record, bool applyBounds)
		{
			int d = 0;
			ReadCellFormat(record);
			int depth = 0;
			while (true)
			{
				aflr = reader.baap(aflp);
				ushort recordId = aflr;
				switch (recordId)
				{
				case 10:
				case 574:
					throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", d));
				case 2155:
					ReadFlags(record.acxu());
					break;
				case 2205:
					ReadRecord();
					// The first aflt bytes of the record body are copied into a new array of
					// exactly that length.
					record.acxm = new byte[(int)aflt];
					Array.Copy(afls, 0, record.acxm, 0, (int)aflt);
					break;
				case 2213:
					ReadRecord();
					record.acxn = new byte[(int)aflt];
					Array.Copy(afls, 0, record.acxn, 0, (int)aflt);
					break;
				case 4109:
					record.acwn(ReadText());
					break;
				case 4134:
					record.SetResourceIndex(ReadIndexValue());
					record.acxj = FindItem(record.GetResourceIndex());
					break;
				case 4135:
					ReadFontHeader(record.acxt());
					// Only fonts with hav equal to 4 on records where acxp() is false are
					// collected into cellList. The list is created on first use.
					if (record.acxt().hav == 4 && !record.acxp())
					{
						if (cellList == null)
						{
							cellList = new ArrayList();
						}
						cellList.Add((object)record.acxt());
					}
					break;
				case 4146:
					record.acxl = true;
					ReadShapeProperties((ElementState)record);
					break;
				case 4147:
					WriteSeparator();
					depth++;
					break;
				case 4148:
					WriteDefaultRecord();
					depth--;
					if (depth == 0)
					{
						return;
					}
					break;
				case 4175:
					ReadBounds((ElementState)record, applyBounds);
					break;
				case 4176:
					ReadColumnSpans(record);
					break;
				case 4177:
					ReadObjectName(record);
					break;
				default:
					aflt = reader.baap(aflp);
					reader.baao((int)aflt);
					break;
				}
			}
		}

		/// <summary>
		/// Each 4-byte entry from offset 2 gives a font index at offset+2 and a run end at
		/// offset+4. Each run starts where the previous one ended, and the first starts at 0. With
		/// aflt 14, offsets 2 and 6 are read, which gives two runs.
		/// </summary>
		private void ReadColumnSpans(CellRecord record)
		{
			ReadRecord();
			record.acwe(new ArrayList());
			int start = 0;
			int end = 0;
			for (int offset = 2; offset < aflt - 4; offset += 4)
			{
				start = end;
				end = BitConverter.ToUInt16(afls, offset + 4);
				RichTextRun run = new RichTextRun(start, end - start, cellContext, true);
				run.alhf().wua(cellContext.srk((int)BitConverter.ToUInt16(afls, offset + 2)));
				record.acwk().Add((object)run);
			}
		}

		private void ReadFontName(FontInfo4 font)
		{
			ReadRecord();
			// The record is read even when font is null, so the stream stays in step.
			if (font == null)
			{
				return;
			}
			font.hay = true;
			font.haz = afls[12];
			int length = BitConverter.ToUInt16(afls, 14);
			// A length of 0 leaves hba unchanged. A nonzero byte 16 means UTF-16 text at offset
			// 17, taking 2 bytes per character. Otherwise length ASCII bytes are read.
			if (length == 0)
			{
				return;
			}
			if (afls[16] != 0)
			{
				font.hba = Encoding.Unicode.GetString(afls, 17, 2 * length);
				return;
			}
			font.hba = Encoding.ASCII.GetString(afls, 17, length);
		}

		private void ReadFontHeader(FontInfo4 font)
		{
			ReadRecord();
			font.hav = afls[0];
			font.haw = BitConverter.ToUInt16(afls, 2);
			font.hax = BitConverter.ToUInt16(afls, 4);
		}

		private void ReadObjectName(CellRecord record)
		{
			ReadRecord();
			// acxg is true when bit 0 of byte 2 is clear. The sheet index and name are read only
			// when that bit is set, and an empty or null name is not stored.
			record.acxg = (afls[2] & 1) == 0;
			if (!record.acxg)
			{
				int sheetIndex = BitConverter.ToUInt16(afls, 4);
				string sheetName = FindSheetName(sheetIndex);
				if (sheetName != null && sheetName != "")
				{
					record.acxq(sheetName);
				}
				record.acxq(sheetIndex);
			}
			int formulaLength = BitConverter.ToUInt16(afls, 6);
			if (formulaLength == 0)
			{
				return;
			}
			// The copy starts at offset 6, so the 2-byte length prefix is kept ahead of the
			// formula bytes, and the array needs length+2 bytes.
			record.acvz = new byte[formulaLength + 2];
			Array.Copy(afls, 6, record.acvz, 0, record.acvz.Length);
		}
}
