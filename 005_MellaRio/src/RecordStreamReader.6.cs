/*
 * Reads one sheet's record stream until the record with code 10 and applies each record to the
 * workbook settings, the worksheet or the sheet's page setup. Each pass of the loop reads a 16-bit
 * code into m_recordCode and dispatches on it. Simple records are parsed inline from m_recordData
 * after ReadRecordData. Larger ones go to helper readers on the same reader. Any code not listed
 * is skipped by reading its 16-bit length and seeking past that many bytes. The fields
 * m_recordCode, m_recordLength, m_recordData and m_buffer are shared scratch state, overwritten on
 * every record.
 */
using System;
using System.Collections;

internal partial class RecordStreamReader
{
	private void ReadRecords(RecordReader4 reader)
	{
		// A 256-entry table with every entry set to 15, handed to ReadRowValues and
		// ReadIndexedCells.
		ushort[] defaultFormats = new ushort[256];
		for (int index = 0; index < defaultFormats.Length; index++)
		{
			defaultFormats[index] = 15;
		}
		// Clears state left from any earlier stream so records from that stream cannot leak into
		// this one.
		m_pendingRecord = null;
		m_recordTable = new Hashtable();
		// Set only when a code 160 record is seen, then passed to FinishReading when the stream
		// ends.
		bool hasZoom = false;

		// The only normal exit is the code 10 case, so a stream without that record keeps reading
		// until the reader fails.
		while (true)
		{
			m_recordCode = reader.ReadUInt16(m_buffer);
			ushort code = m_recordCode;
			switch (code)
			{
				case 6:
				case 1030:
					ReadObjectRecord(reader);
					break;
				case 10:
					// Skips the two bytes after the terminating code before finishing.
					reader.Seek(2);
					FinishReading(hasZoom);
					return;
				case 12:
					ReadRecordData(reader);
					m_workbook.GetSettings().GetCalculation().SetIterationCount((int)BitConverter.ToUInt16(m_recordData, 0));
					break;
				case 13:
					ReadRecordData(reader);
					ushort calculationMode = BitConverter.ToUInt16(m_recordData, 0);
					// Only 0 and 1 map to Manual and Automatic; every other value, for example 2
					// or 7, becomes AutomaticExceptTables.
					if (calculationMode == 0)
					{
						m_workbook.GetSettings().GetCalculation().SetCalculationMode(ViewOption.Manual);
					}
					else if (calculationMode == 1)
					{
						m_workbook.GetSettings().GetCalculation().SetCalculationMode(ViewOption.Automatic);
					}
					else
					{
						m_workbook.GetSettings().GetCalculation().SetCalculationMode(ViewOption.AutomaticExceptTables);
					}
					break;
				case 15:
					ReadRecordData(reader);
					m_workbook.GetSettings().GetCalculation().SetA1ReferenceStyle(BitConverter.ToUInt16(m_recordData, 0) == 0);
					break;
				case 16:
					ReadRecordData(reader);
					m_workbook.GetSettings().GetCalculation().SetMaxChange(BitConverter.ToDouble(m_recordData, 0));
					break;
				case 17:
					ReadRecordData(reader);
					m_workbook.GetSettings().GetCalculation().SetIterative(m_recordData[0] == 1);
					break;
				case 18:
					ReadRecordData(reader);
					m_worksheet.GetProtection().SetProtectContents(m_recordData[0] == 0);
					break;
				case 19:
					ReadRecordData(reader);
					m_worksheet.GetProtection().SetPasswordHash(BitConverter.ToUInt16(m_recordData, 0));
					break;
				case 20:
					ReadRecordData(reader);
					// An empty or null body leaves any earlier header untouched.
					if (m_recordData != null && m_recordData.Length != 0)
					{
						m_sheet.GetPageSetup().SetHeader(m_recordData);
					}
					break;
				case 21:
					ReadRecordData(reader);
					if (m_recordData != null && m_recordData.Length != 0)
					{
						m_sheet.GetPageSetup().SetFooter(m_recordData);
					}
					break;
				case 26:
					ReadRowRanges(reader);
					break;
				case 27:
					ReadColumnRanges(reader);
					break;
				case 28:
					ReadEnumeratedRecords(reader);
					break;
				case 29:
					ReadStyleRecord2(reader);
					break;
				case 38:
					ReadRecordData(reader);
					double leftMargin = BitConverter.ToDouble(m_recordData, 0);
					// Out-of-range margins are reset rather than rejected; for example, 52.0 or
					// -1.0 becomes 0.0, while 49.0 is kept.
					if (leftMargin < 0d || leftMargin > 49d)
					{
						leftMargin = 0d;
					}
					m_sheet.GetPageSetup().SetLeftMargin(leftMargin);
					break;
				case 39:
					ReadRecordData(reader);
					double rightMargin = BitConverter.ToDouble(m_recordData, 0);
					if (rightMargin < 0d || rightMargin > 49d)
					{
						rightMargin = 0d;
					}
					m_sheet.GetPageSetup().SetRightMargin(rightMargin);
					break;
				case 40:
					ReadRecordData(reader);
					double topMargin = BitConverter.ToDouble(m_recordData, 0);
					if (topMargin < 0d || topMargin > 49d)
					{
						topMargin = 0d;
					}
					m_sheet.GetPageSetup().SetTopMargin(topMargin);
					break;
				case 41:
					ReadRecordData(reader);
					double bottomMargin = BitConverter.ToDouble(m_recordData, 0);
					if (bottomMargin < 0d || bottomMargin > 49d)
					{
						bottomMargin = 0d;
					}
					m_sheet.GetPageSetup().SetBottomMargin(bottomMargin);
					break;
				case 42:
					ReadRecordData(reader);
					// Either of the first two bytes being non-zero means the 16-bit flag is set;
					// the same test is used by the gridline and centering cases.
					m_sheet.GetPageSetup().SetPrintHeadings(m_recordData[0] != 0 || m_recordData[1] != 0);
					break;
				case 43:
					ReadRecordData(reader);
					m_sheet.GetPageSetup().SetPrintGridlines(m_recordData[0] != 0 || m_recordData[1] != 0);
					break;
				case 65:
					ReadViewport(reader);
					break;
				case 77:
					// Reads the length and a 16-bit field by hand instead of calling
					// ReadRecordData, because only a zero in that field starts collecting printer
					// data.
					m_recordLength = reader.ReadUInt16(m_buffer);
					int environment = reader.ReadUInt16(m_buffer);
					if (environment == 0)
					{
						byte[] part = new byte[Math.Max(m_recordLength - 2, 0)];
						if (m_recordLength < 2)
						{
							reader.Seek(m_recordLength - 2);
						}
						reader.ReadBytes(part);
						ArrayList printerParts = new ArrayList();
						printerParts.Add(part);
						int printerLength = part.Length;
						// Gathers the following code 77 and code 60 records into one buffer. A 77
						// part drops its 2-byte leading field, while a 60 part is added whole. For
						// example, a first 77 of length 10 gives 8 bytes, and a following 60 of
						// length 20 brings the total to 28.
						while (true)
						{
							m_recordCode = reader.ReadUInt16(m_buffer);
							if (m_recordCode == 77)
							{
								m_recordLength = reader.ReadUInt16(m_buffer);
								reader.ReadUInt16(m_buffer);
								if (m_recordLength < 2)
								{
									reader.Seek(m_recordLength - 2);
									continue;
								}
								part = new byte[m_recordLength - 2];
								reader.ReadBytes(part);
								printerParts.Add(part);
								printerLength += part.Length;
							}
							else if (m_recordCode == 60)
							{
								ReadRecordData(reader);
								printerParts.Add(m_recordData);
								printerLength += m_recordLength;
							}
							else
							{
								break;
							}
						}
						// Steps back over the code that ended the run, so the main loop reads that
						// record itself.
						reader.Seek(-2);
						byte[] printerData = new byte[printerLength];
						printerLength = 0;
						// Joins the parts in order; the running offset is reset to zero so it
						// tracks the copy position.
						for (int partIndex = 0; partIndex < printerParts.Count; partIndex++)
						{
							part = (byte[])printerParts[partIndex];
							Array.Copy(part, 0, printerData, printerLength, part.Length);
							printerLength += part.Length;
						}
						m_worksheet.GetSheet().GetPageSetup().SetPrinterSettings(printerData);
					}
					else
					{
						reader.Seek(m_recordLength - 2);
					}
					break;
				case 85:
					ReadNumericValue(reader);
					break;
				case 95:
					ReadRecordData(reader);
					m_workbook.GetSettings().GetCalculation().SetRecalcOnSave(m_recordData[0] == 1);
					break;
				case 99:
					ReadRecordData(reader);
					m_worksheet.GetProtection().SetProtectObjects(m_recordData[0] == 0);
					break;
				case 125:
					ReadRowValues(reader, defaultFormats);
					break;
				case 129:
					ReadRecordData(reader);
					m_worksheet.Options = BitConverter.ToInt16(m_recordData, 0);
					// Clear bits switch options off. For example, with Options 192, bits 64 and
					// 128 are set, so the summary flags are left alone, and bit 256 is clear, so
					// percent scaling is on.
					m_sheet.GetPageSetup().SetIsPercentScale((m_worksheet.Options & 256) == 0);
					if ((m_worksheet.Options & 64) == 0)
					{
						m_worksheet.GetOutline().SummaryRowBelow = false;
					}
					if ((m_worksheet.Options & 128) == 0)
					{
						m_worksheet.GetOutline().SummaryColumnRight = false;
					}
					break;
				case 131:
					ReadRecordData(reader);
					m_sheet.GetPageSetup().SetCenterVertically(m_recordData[0] != 0 || m_recordData[1] != 0);
					break;
				case 132:
					ReadRecordData(reader);
					m_sheet.GetPageSetup().SetCenterHorizontally(m_recordData[0] != 0 || m_recordData[1] != 0);
					break;
				case 144:
					ReadRecordData(reader);
					m_worksheet.SetProperties(new PropertySet());
					m_worksheet.GetProperties().Load(m_recordData);
					break;
				case 153:
					ReadRecordData(reader);
					ushort widthValue = BitConverter.ToUInt16(m_recordData, 0);
					// The workbook padding is subtracted and the result is scaled by 256. With
					// padding 0, a value of 2560 gives a width of 10.0. Results below zero are
					// clamped to 0.
					double standardWidth = (widthValue - m_workbook.GetWidthPadding()) / 256d;
					if (standardWidth < 0d)
					{
						standardWidth = 0d;
					}
					m_sheet.SetStandardWidth(standardWidth);
					break;
				case 155:
					reader.Seek(2);
					break;
				case 157:
					ReadRecordData(reader);
					// Adds the name matched for this sheet's index to the cells only when the
					// lookup finds one.
					CellRecord2 filterRecord = m_workbook.GetNames().Find(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), m_worksheet.GetIndex());
					if (filterRecord != null)
					{
						m_worksheet.GetCells().Add(filterRecord);
					}
					break;
				case 158:
					ReadCellRecord(reader, m_worksheet.GetCells());
					break;
				case 160:
					ReadRecordData(reader);
					hasZoom = true;
					ushort numerator = BitConverter.ToUInt16(m_recordData, 0);
					ushort denominator = BitConverter.ToUInt16(m_recordData, 2);
					if (denominator != 0)
					{
						// Integer arithmetic: 3 over 4 gives 300 / 4 = 75. A zero denominator
						// leaves the zoom unchanged, though hasZoom is still set.
						m_worksheet.SetZoom(numerator * 100 / denominator);
					}
					break;
				case 161:
					ReadRecordData(reader);
					// Only the first code 161 record fills the setup data; later ones are read and
					// dropped.
					if (!m_sheet.GetPageSetup().IsSetupLoaded())
					{
						m_sheet.GetPageSetup().SetSetupData(m_recordData);
						m_sheet.GetPageSetup().SetSetupLoaded(true);
					}
					// Peeks at the next code; a 2204 record is parsed into the page setup right
					// away, otherwise the reader rewinds so the main loop handles it.
					m_recordCode = reader.ReadUInt16(m_buffer);
					if (m_recordCode != 2204)
					{
						reader.Seek(-2);
					}
					else
					{
						ParseStringTable(m_sheet.GetPageSetup(), reader, null);
					}
					break;
				case 176:
					ProcessRecord(reader);
					break;
				case 189:
					ReadMultiCell(reader);
					break;
				case 190:
					ReadIndexedCells(reader, defaultFormats);
					break;
				case 215:
					m_workbook.GetSettings().RegisterCellIndex();
					// The body is skipped after the settings call; its bytes are not read.
					m_recordLength = reader.ReadUInt16(m_buffer);
					reader.Seek((int)m_recordLength);
					break;
				case 221:
					ReadRecordData(reader);
					m_worksheet.GetProtection().SetProtectScenarios(m_recordData[0] == 0);
					break;
				case 229:
					ReadEntries(reader);
					break;
				case 233:
					ReadRecordChain(reader);
					break;
				case 236:
					SubstreamParser substreamParser = new SubstreamParser(this, reader, m_workbook, m_worksheet, m_worksheet);
					substreamParser.Parse();
					break;
				case 253:
					ReadIntegerCell(reader);
					break;
				case 426:
					WriteRecordList(reader);
					break;
				case 429:
					ReadNextRecord(reader);
					break;
				case 432:
					ReadRows(reader);
					break;
				case 434:
					ReadRecordData(reader);
					m_worksheet.GetConditionalFormats().Add(m_recordData);
					// The rule count sits at offset 14 and is read only when at least 18 bytes are
					// present. Each rule then occupies a following record whose code is skipped by
					// Seek(2) before its data is read.
					int ruleCount = HasRecordData(18) ? BitConverter.ToInt32(m_recordData, 14) : 0;
					for (int ruleIndex = 0; ruleIndex < ruleCount; ruleIndex++)
					{
						reader.Seek(2);
						ReadRecordData(reader);
						ExtendedFormatReader formatReader = new ExtendedFormatReader(m_worksheet);
						ExtendedFormat2 format = formatReader.Read(m_recordData);
						// Rules that the format reader returns as null are dropped without error.
						if (format != null)
						{
							m_worksheet.GetConditionalFormats().Add(format);
						}
					}
					break;
				case 440:
					ReadChunks(reader);
					break;
				case 442:
					ReadStringRecord2(reader);
					break;
				case 513:
					ReadBlankCell(reader);
					break;
				case 515:
					ReadDoubleCell(reader);
					break;
				case 516:
					ReadStringCell(reader);
					break;
				case 517:
					ReadBoolOrError(reader);
					break;
				case 520:
					ReadCellAttributes(reader);
					break;
				case 549:
					ReadPageSetup(reader);
					break;
				case 574:
					ReadHeader(reader);
					break;
				case 638:
					ReadRkCell(reader);
					break;
				case 1048:
					ReadNameValuePairs(reader);
					break;
				case 2146:
					ReadHeaderInfo(reader);
					break;
				case 2150:
					ParseRecords(reader, m_worksheet.GetRecords());
					break;
				case 2151:
					ReadRecordData(reader);
					if (HasRecordData(13) && m_recordData[12] == 2)
					{
						m_worksheet.GetProtection().SetOptions(m_recordData);
					}
					break;
				case 2152:
					ReadRecordData(reader);
					if (HasRecordData(13) && m_recordData[12] == 2)
					{
						ApplyProtectionFeature();
					}
					else if (HasRecordData(13) && m_recordData[12] == 3)
					{
						ApplyErrorCheckFeature();
					}
					break;
				case 2161:
					ReadRecordData(reader);
					// A body shorter than 27 bytes, or one whose byte 12 is not 5, is kept as a
					// raw record. The record is rebuilt as a 2-byte code, a 2-byte length and at
					// most m_recordLength data bytes, so it can be stored for later.
					if (!HasRecordData(27) || m_recordData[12] != 5)
					{
						if (m_worksheet.GetUnknownRecords() == null)
						{
							m_worksheet.SetUnknownRecords(new ArrayList());
						}
						byte[] record = new byte[m_recordLength + 4];
						Array.Copy(BitConverter.GetBytes(m_recordCode), 0, record, 0, 2);
						Array.Copy(BitConverter.GetBytes(m_recordLength), 0, record, 2, 2);
						if (m_recordData != null)
						{
							Array.Copy(m_recordData, 0, record, 4, Math.Min(m_recordData.Length, (int)m_recordLength));
						}
						m_worksheet.GetUnknownRecords().Add(record);
					}
					else
					{
						// The 32-bit id at offset 23 raises the workbook's MaxId, so the workbook
						// tracks the largest id seen across all such records.
						int recordId = BitConverter.ToInt32(m_recordData, 23);
						if (recordId > m_workbook.MaxId)
						{
							m_workbook.MaxId = recordId;
						}
						ReadRecordBlock(reader);
					}
					break;
				case 2162:
					ReadLinkedRecord(reader);
					break;
				case 2165:
					if (m_worksheet.GetUnknownRecords() == null)
					{
						m_worksheet.SetUnknownRecords(new ArrayList());
					}
					AppendRecord(reader, (int)m_recordCode);
					m_worksheet.GetUnknownRecords().Add(m_recordData);
					break;
				case 2167:
					ReadListRecord(reader);
					break;
				case 2169:
					ReadSheetBlock(reader);
					break;
				case 2171:
					ReadTable(reader);
					break;
				case 2174:
					ReadFormattedRecord(reader, m_worksheet.GetCells());
					break;
				case 2187:
					ReadExtendedRecord(reader);
					break;
				case 2197:
					ReadRecordData(reader);
					SectionSource section = null;
					// Bits 3 to 5 of byte 12 give the feature type. For example, a byte of 16
					// gives (16 >> 3) & 7 = 2, which selects the cells' section source.
					int featureType = HasRecordData(13) ? m_recordData[12] >> 3 & 7 : 0;
					if (featureType == 2)
					{
						section = m_worksheet.GetCells().GetSectionSource();
					}
					if (section != null)
					{
						ReadSection(section, reader);
					}
					break;
				default:
					// Unhandled codes are skipped by their length, which keeps the reader aligned
					// on the next record's code.
					m_recordLength = reader.ReadUInt16(m_buffer);
					reader.Seek((int)m_recordLength);
					break;
			}
		}
	}

	/// <summary>
	/// Guards every fixed-offset read in the loop; a null buffer or one shorter than length returns
	/// false, so those cases fall back to defaults instead of indexing past the data.
	/// </summary>
	private bool HasRecordData(int length)
	{
		return m_recordData != null && m_recordData.Length >= length;
	}
}
