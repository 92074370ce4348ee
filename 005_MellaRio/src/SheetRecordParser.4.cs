/*
 * Reads a stream of numbered records into lists of CellStyle, ChartLink, ConditionalFormat,
 * CellStyle4 and ExternalName entries, then turns them into CellFormat objects registered with the
 * workbook context. ParseRecords sends each record id to a Read method, which loads the payload
 * into m_data and appends one entry to a list. Ids it does not handle are passed over by reading
 * their length and skipping that many bytes. Later records refer to entries by their position in
 * these lists, so the order in which entries are appended matters. When id 279 arrives, WriteCells
 * converts the lists: CellStyle entries first, then style records, then cell records that may name
 * a style record as parent, and finally column widths.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class SheetRecordParser
{
	private Workbook2 m_workbook;
	private WorkbookContext2 m_context;
	private RecordStream m_stream;
	private BiffDocument m_document;
	/// <summary>
	/// CellStyle entries from record 43, in read order. A cell record's TopBorder field is a
	/// position in this list.
	/// </summary>
	private ArrayList m_cellStyles;
	/// <summary>
	/// ChartLink entries from record 45. A cell record's RightBorder field is a position in this
	/// list.
	/// </summary>
	private ArrayList m_chartLinks;
	/// <summary>
	/// ConditionalFormat entries from record 46. A cell record's BottomBorder field is a position
	/// in this list.
	/// </summary>
	private ArrayList m_conditionalFormats;
	/// <summary>
	/// CellStyle4 entries read after record 626. Their positions are what a cell record's
	/// DiagonalBorder field refers to.
	/// </summary>
	private ArrayList m_styleRecords;
	/// <summary>
	/// CellStyle4 entries read after record 617. Each one becomes one buffered CellFormat in
	/// WriteCells.
	/// </summary>
	private ArrayList m_cellRecords;
	/// <summary>
	/// ExternalName entries from record 48. FindNameRecord matches their ivr field against a style
	/// record's position.
	/// </summary>
	private ArrayList m_externalNames;
	private int m_recordId;
	private int m_recordLength;
	/// <summary>
	/// Payload of the record being read. Each Read method overwrites it, and ReadCellReference and
	/// WriteShapeProperty read bytes from it directly.
	/// </summary>
	private byte[] m_data;
	private LinkedSheet m_linkedSheet;

	internal SheetRecordParser(BiffDocument document)
	{
		m_document = document;
		m_workbook = document.gek;
		m_context = m_workbook.acwy();
		m_cellStyles = new ArrayList();
		m_chartLinks = new ArrayList();
		m_externalNames = new ArrayList();
		m_styleRecords = new ArrayList();
		m_cellRecords = new ArrayList();
		m_conditionalFormats = new ArrayList();
		m_linkedSheet = document.gel;
	}

	/// <summary>
	/// The loop's only exit is the return after id 279, which first runs WriteCells.
	/// </summary>
	internal void ParseRecords(RecordStream stream)
	{
		m_stream = stream;
		// Palette records are consumed by their own loop, which stops at id 279 or 474.
		ReadPaletteColors();
		m_stream.spt(0);
		// records and isCellRecord decide which list record 47 appends to. They keep their initial
		// values until id 617 or 626 sets them.
		ArrayList records = null;
		bool isCellRecord = false;

		while (true)
		{
			m_recordId = m_stream.spr();
			int id = m_recordId;

			// Ids above 279 are split off first, so the second switch covers only 43 to 48 and the
			// end id 279.
			if (id > 279)
			{
				switch (id)
				{
					case 507:
						ReadObjectRecords();
						break;
					case 508:
						ReadStringTableNames();
						break;
					case 509:
						m_recordLength = m_stream.sps();
						m_stream.spr((long)m_recordLength);
						break;
					case 510:
						ReadTableStyle();
						break;
					default:
						// 617 points record 47 at the cell list, where flag bits are kept as read.
						// 626 points it at the style list, where ReadCellRecords inverts them.
						// Both records' own payloads are skipped.
						if (id == 617)
						{
							m_recordLength = m_stream.sps();
							m_stream.spr((long)m_recordLength);
							records = m_cellRecords;
							isCellRecord = true;
						}
						else if (id == 626)
						{
							m_recordLength = m_stream.sps();
							m_stream.spr((long)m_recordLength);
							records = m_styleRecords;
							isCellRecord = false;
						}
						else
						{
							m_recordLength = m_stream.sps();
							m_stream.spr((long)m_recordLength);
						}
						break;
				}
			}
			else
			{
				switch (id)
				{
					case 43:
						ReadFormatRecords();
						break;
					case 44:
						ReadFontRecords();
						break;
					case 45:
						ReadChartSeries();
						break;
					case 46:
						ReadConditionalFormats();
						break;
					case 47:
						ReadCellRecords(records, isCellRecord);
						break;
					case 48:
						ReadNameRecords();
						break;
					default:
						if (id == 279)
						{
							// spr(1L) is called here as in the other end-of-section branches,
							// before conversion starts.
							m_stream.spr(1L);
							WriteCells();
							return;
						}
						m_recordLength = m_stream.sps();
						m_stream.spr((long)m_recordLength);
						break;
				}
			}
		}
	}

	/// <summary>
	/// The order matters. CellStyle entries are registered before any format copies them by index,
	/// and style records are converted before cell records so that styleIndexes is complete when
	/// cell records look up their parents.
	/// </summary>
	internal void WriteCells()
	{
		// The linked sheet gets a new table that maps each CellStyle's list position to the index
		// GetIndex reports after rbw registers it.
		m_linkedSheet.avoz(new Hashtable());
		for (int i = 0; i < m_cellStyles.Count; i++)
		{
			CellStyle cellStyle = (CellStyle)m_cellStyles[i];
			m_context.rbw(cellStyle);
			m_linkedSheet.avpb().Add(i, cellStyle.GetIndex());
		}

		RecordBuffer buffer = m_context.red();
		// Maps a style record's position to the index its CellFormat received, so cell records can
		// find their parent through DiagonalBorder.
		Hashtable styleIndexes = new Hashtable(m_styleRecords.Count);
		for (int i = 0; i < m_styleRecords.Count; i++)
		{
			CellStyle4 style = (CellStyle4)m_styleRecords[i];
			CellFormat format = new CellFormat(m_context);
			format.amej((byte)0);
			// Style formats pass applyAll false, so only the groups whose Has flag is set are
			// copied from the record.
			WriteCellRecord(style, format, false);
			format.amel(false);
			format.amev(-1);
			// Position 0 always gets the empty name, and a position with a matching ExternalName
			// gets that name. Any other position keeps a null name and is registered through rcd
			// instead.
			ExternalName externalName = FindNameRecord(i);
			string name = null;

			if (i == 0)
			{
				name = "";
			}
			else if (externalName != null)
			{
				name = externalName.ivq;
				if (name.Equals(""))
					name = "";
			}

			if (name == null)
			{
				styleIndexes[i] = m_context.rcd(format);
			}
			else
			{
				format.ameg(name);
				// The empty name, which position 0 always has, puts the format into buffer slot 0
				// after amej(252) and records index 0 for it.
				if (name.Equals(""))
				{
					format.amej((byte)252);
					buffer.ymx(0, format);
					styleIndexes[i] = 0;
				}
				else
				{
					styleIndexes[i] = m_context.red().ynb(format);
				}
			}
		}

		// Maps each cell record's position to the buffer index of its format. The linked sheet
		// keeps this table.
		m_document.gel.avop = new Hashtable(m_cellRecords.Count);
		for (int i = 0; i < m_cellRecords.Count; i++)
		{
			CellStyle4 style = (CellStyle4)m_cellRecords[i];
			int parentIndex = 0;
			// A DiagonalBorder of 0, or one with no style entry, leaves the parent at 0. For
			// example, DiagonalBorder 3 with styleIndexes[3] equal to 41 gives parent 41.
			if (style.DiagonalBorder > 0 && styleIndexes.ContainsKey((int)style.DiagonalBorder))
				parentIndex = (int)styleIndexes[(int)style.DiagonalBorder];

			CellFormat format = new CellFormat(m_context);
			format.amej((byte)0);
			format.amel(true);
			format.amev(parentIndex);
			// Cell formats pass applyAll true, so every group is copied whatever its Has flag
			// says.
			WriteCellRecord(style, format, true);

			// The first cell record is always placed at buffer slot 15 and mapped to 15. Each
			// later record gets whatever index ymy returns.
			if (i != 0)
			{
				int index = buffer.ymy(format);
				m_document.gel.avop.Add(i, index);
			}
			else
			{
				buffer.ymx(15, format);
				m_context.rcx(format);
				format.amev(0);
				m_document.gel.avop.Add(0, 15);
			}
		}

		UpdateColumnWidths();
	}

	private void UpdateColumnWidths()
	{
		WorkbookContext2 context = m_workbook.acwy();
		context.req();
		// Rounds reo()*8 + rep() down to a multiple of 8 and adds 8. With reo 7 and rep 5: 61
		// becomes 56, then 64, and the ratio is (64 − 5) / 7 ≈ 8.43, which is passed to every
		// item's settings.
		int width = ((context.reo() * 8 + context.rep()) / 8 + 1) * 8;
		double ratio = (double)(width - context.rep()) / (double)context.reo();
		for (int i = 0; i < context.Count; i++)
		{
			PlotSettings settings = context.rcq(i).jsj();
			settings.adzz().aoel(ratio);
		}
	}

	/// <summary>
	/// Copies six groups of a CellStyle4 into format. Each group is copied when applyAll is true or
	/// its Has flag is set, and each flag is stored on the format either way. Index fields that
	/// fall outside their list fail IsInRange, so that group is not copied.
	/// </summary>
	internal void WriteCellRecord(CellStyle4 style, CellFormat format, bool applyAll)
	{
		if (applyAll || style.HasDiagonalBorderColor)
		{
			// A Rotation of 0 leaves the format's existing value untouched.
			if (style.Rotation > 0)
				format.amel(style.Rotation);
			format.ameg(style.HorizontalAlignment);
			format.amej(style.VerticalAlignment);
			format.ames(style.Indent);
			format.amfa(style.IsWrapped);
			format.amev(style.ShrinkToFit);
			format.amej(style.FontInfo);
		}
		format.amfc(style.HasDiagonalBorderColor);

		// Each edge is applied only when its reference is present. The diagonal reference goes to
		// the down diagonal, the up diagonal or both, depending on the two flags read with it.
		if ((applyAll || style.HasBottomBorderColor) && IsInRange(m_conditionalFormats, (int)style.BottomBorder))
		{
			ConditionalFormat border = (ConditionalFormat)m_conditionalFormats[(int)style.BottomBorder];
			if (border.spz != null)
				ApplyBorder(format.ameo().ynz(ChildKind.Left), border.spz);
			if (border.sqb != null)
				ApplyBorder(format.ameo().ynz(ChildKind.Right), border.sqb);
			if (border.spy != null)
				ApplyBorder(format.ameo().ynz(ChildKind.Top), border.spy);
			if (border.sqa != null)
				ApplyBorder(format.ameo().ynz(ChildKind.Bottom), border.sqa);
			if (border.sqc != null)
			{
				if (border.sqd)
					ApplyBorder(format.ameo().ynz(ChildKind.DiagonalDown), border.sqc);
				if (border.sqe)
					ApplyBorder(format.ameo().ynz(ChildKind.DiagonalUp), border.sqc);
			}
		}
		format.ames(style.HasBottomBorderColor);

		if ((applyAll || style.HasRightBorderColor) && IsInRange(m_chartLinks, (int)style.RightBorder))
		{
			ChartLink fill = (ChartLink)m_chartLinks[(int)style.RightBorder];
			format.amej(fill.nhw);
			format.amdp.fnj(fill.nhu);
			format.amdo.fnj(fill.nhv);
		}
		format.ameq(style.HasRightBorderColor);

		if ((applyAll || style.HasTopBorderColor) && IsInRange(m_cellStyles, (int)style.TopBorder))
		{
			format.amfj().CopyFrom((CellStyle)m_cellStyles[(int)style.TopBorder]);
		}
		format.ameg(style.HasTopBorderColor);

		if (applyAll || style.HasLeftBorderColor)
		{
			// LeftBorder is treated as a number-format id. The result of the context's rbw for
			// that id and the raw id are both set on the format.
			format.ames(m_workbook.acwy().rbw((int)style.LeftBorder));
			format.amej((int)style.LeftBorder);
		}
		format.ameu(style.HasLeftBorderColor);

		if (applyAll || style.IsProtected)
		{
			format.amfb(style.IsItalic);
			format.amfl(style.IsVisible);
		}
		format.amff(style.IsProtected);
	}

	/// <summary>
	/// Guards list lookups against indexes read from the data. A negative index, or any index when
	/// the list is empty, fails.
	/// </summary>
	private static bool IsInRange(ArrayList list, int index)
	{
		return index >= 0 && index < list.Count;
	}

	/// <summary>
	/// Copies avlt into the edge's axze and passes avlu to axzh.
	/// </summary>
	private void ApplyBorder(CellRange2 edge, CellReference reference)
	{
		edge.axze.fnj(reference.avlt);
		edge.axzh(reference.avlu);
	}

	/// <summary>
	/// Two strings are read starting at offset 4, and the second offset depends on the first
	/// string. A null first string moves the offset by 4, otherwise by 4 plus two bytes per
	/// character, so after a 5-character string the second string starts at 18.
	/// </summary>
	private void ReadStringTableNames()
	{
		StringTable table = m_context.rfg();
		m_data = m_document.geo(m_stream);
		int offset = 4;
		table.aqtm(BinaryHelper.asgo(m_data, offset));
		if (table.aqtm() == null)
			offset += 4;
		else
			offset += 4 + table.aqtm().Length * 2;
		table.aqto(BinaryHelper.asgo(m_data, offset));
	}

	/// <summary>
	/// The string at offset 6 is looked up in the string table, and bits 1 and 2 of byte 0 set two
	/// flags on that sheet. Nested records are then read until 511: each 512 goes to
	/// ReadPendingLink and all others are skipped.
	/// </summary>
	private void ReadTableStyle()
	{
		m_data = m_document.geo(m_stream);
		string name = BinaryHelper.asgo(m_data, 6);
		int index = m_context.rfg().aqtp(name);
		Worksheet2 sheet = m_context.rfg().aqtm(index);
		sheet.ahou((m_data[0] & 2) != 0);
		sheet.ahot((m_data[0] & 4) != 0);

		while (true)
		{
			m_recordId = m_stream.spr();
			int id = m_recordId;
			switch (id)
			{
				case 511:
					m_stream.spr(1L);
					return;
				case 512:
					ReadPendingLink(sheet);
					break;
				default:
					m_recordLength = m_stream.sps();
					m_stream.spr((long)m_recordLength);
					break;
			}
		}
	}

	/// <summary>
	/// Reads three 32-bit values at offsets 0, 4 and 8. The SheetCallback is set before the try, so
	/// it stays even when building the link throws. Such an exception is discarded, which drops
	/// that one link and lets parsing continue.
	/// </summary>
	private void ReadPendingLink(Worksheet2 sheet)
	{
		m_data = m_document.geo(m_stream);
		sheet.ahou(new SheetCallback(sheet));
		int type = BitConverter.ToInt32(m_data, 0);
		int size = BitConverter.ToInt32(m_data, 4);
		int flags = BitConverter.ToInt32(m_data, 8);
		try
		{
			PendingLink link = new PendingLink(sheet.ahow(), ValueCodec.ayjs(type));
			link.xwe(size);
			link.xwd = flags;
			sheet.ahow().atzx(link);
		}
		catch
		{
		}
	}

	/// <summary>
	/// A 16-bit count at offset 4 is followed by that many entries, each with a 16-bit type and a
	/// 16-bit size. The offset always advances by size, so unknown types are passed over. Values
	/// accumulate on record.itc, which is handed to rec().adnr at the end.
	/// </summary>
	internal void ReadObjectRecords()
	{
		ObjectRecord record = new ObjectRecord(m_context);
		bool diagonalUp = false;
		bool diagonalDown = false;
		m_data = m_document.geo(m_stream);
		// Bit 7 of byte 1 sets itb.
		record.itb = (m_data[1] & 128) != 0;
		int offset = 4;
		int count = BitConverter.ToInt16(m_data, offset);
		offset += 2;
		bool isExtended = false;
		ChartData gradient = new ChartData();
		ArrayList stopPositions = new ArrayList(4);
		ArrayList stopColors = new ArrayList(4);

		for (int i = 0; i < count; i++)
		{
			int type = BitConverter.ToInt16(m_data, offset);
			int size = BitConverter.ToInt16(m_data, offset + 2);

			switch (type)
			{
				case 0:
					record.itc.amej(ValueCodec.ayjj(m_data[offset + 4]));
					break;
				case 1:
					record.itc.amdp = ReadValue(m_data, offset + 4, out isExtended);
					record.itc.ameg(ChangeKind.ForegroundColor);
					break;
				case 2:
					record.itc.amdo = ReadValue(m_data, offset + 4, out isExtended);
					record.itc.ameg(ChangeKind.BackgroundColor);
					break;
				// Type 3 reads five doubles at +8 through +40 into the gradient, truncating the
				// first one to int.
				case 3:
				{
					int gradientType = BitConverter.ToInt32(m_data, offset + 4);
					if (gradientType == 0)
						gradient.amtn = "";
					else if (gradientType == 1)
						gradient.amtn = "";
					gradient.amto = (int)BitConverter.ToDouble(m_data, offset + 8);
					gradient.amtj = BitConverter.ToDouble(m_data, offset + 16);
					gradient.amtk = BitConverter.ToDouble(m_data, offset + 24);
					gradient.amtl = BitConverter.ToDouble(m_data, offset + 32);
					gradient.amtm = BitConverter.ToDouble(m_data, offset + 40);
					record.itc.ameg(ChangeKind.BackgroundColor);
					break;
				}
				// Type 4 is one gradient stop: a double position at +6 and a colour at +14. Stops
				// are buffered and attached only after every entry has been read.
				case 4:
				{
					double position = BitConverter.ToDouble(m_data, offset + 6);
					BorderSpec color = ReadValue(m_data, offset + 14, out isExtended);
					stopPositions.Add(position);
					stopColors.Add(color);
					break;
				}
				case 5:
					record.itd().Fill = ReadValue(m_data, offset + 4, out isExtended);
					record.itc.ameg(ChangeKind.FontColor);
					break;
				case 6:
					WriteShapeProperty(record.itc.ameo().ynz(ChildKind.Top), m_data, offset + 4);
					break;
				case 7:
					WriteShapeProperty(record.itc.ameo().ynz(ChildKind.Bottom), m_data, offset + 4);
					break;
				case 8:
					WriteShapeProperty(record.itc.ameo().ynz(ChildKind.Left), m_data, offset + 4);
					break;
				case 9:
					WriteShapeProperty(record.itc.ameo().ynz(ChildKind.Right), m_data, offset + 4);
					break;
				// Type 10 uses only flags from types 13 and 14 that appeared earlier in the
				// record. Up is chosen when both are set, and nothing is written when neither is
				// set.
				case 10:
					if (diagonalUp)
						WriteShapeProperty(record.itc.ameo().ynz(ChildKind.DiagonalUp), m_data, offset + 4);
					else if (diagonalDown)
						WriteShapeProperty(record.itc.ameo().ynz(ChildKind.DiagonalDown), m_data, offset + 4);
					break;
				case 11:
					WriteShapeProperty(record.itc.ameo().ynz(ChildKind.InsideVertical), m_data, offset + 4);
					break;
				case 12:
					WriteShapeProperty(record.itc.ameo().ynz(ChildKind.InsideHorizontal), m_data, offset + 4);
					break;
				case 13:
					diagonalUp = m_data[offset + 4] == 1;
					break;
				case 14:
					diagonalDown = m_data[offset + 4] == 1;
					break;
				case 15:
					record.itc.ameg(ValueCodec.ayjh(m_data[offset + 4]));
					break;
				case 16:
					record.itc.amej(ValueCodec.ayjg(m_data[offset + 4]));
					break;
				case 17:
					record.itc.ames((int)m_data[offset + 4]);
					break;
				case 18:
					record.itc.amel((int)BitConverter.ToInt16(m_data, offset + 4));
					break;
				case 19:
					switch (m_data[offset + 4])
					{
						case 1:
							record.itc.amej(AlignmentMode2.LeftToRight);
							break;
						case 2:
							record.itc.amej(AlignmentMode2.RightToLeft);
							break;
						default:
							record.itc.amej(AlignmentMode2.Context);
							break;
					}
					break;
				case 20:
					record.itc.amfa(m_data[offset + 4] != 0);
					break;
				case 22:
					record.itc.amev(m_data[offset + 4] != 0);
					break;
				case 24:
					record.itd().SetLabelWithScript(BinaryHelper.asgk(m_data, offset + 4), CellFormatFlags.None);
					break;
				case 25:
					record.itd().SetWeight((int)BitConverter.ToInt16(m_data, offset + 4));
					break;
				case 26:
					record.itd().SetUnderline(ValueCodec.ayjf(BitConverter.ToInt16(m_data, offset + 4)));
					break;
				case 27:
					switch (m_data[offset + 4])
					{
						case 1:
							record.itd().SetScaled(true);
							break;
						case 2:
							record.itd().SetReduced(true);
							break;
					}
					break;
				case 28:
					record.itd().SetItalic(m_data[offset + 4] != 0);
					break;
				case 29:
					record.itd().SetDiagonalBorder(m_data[offset + 4] != 0);
					break;
				case 34:
					record.itd().SetRevision(m_data[offset + 4]);
					break;
				case 35:
					record.itd().SetLevel(m_data[offset + 4]);
					break;
				case 36:
					record.itd().SetRowHeightRaw((int)BitConverter.ToInt16(m_data, offset + 4));
					break;
				case 37:
					record.itd().vff(ValueCodec.ayjd(m_data[offset + 4]));
					break;
				case 38:
					record.itc.ames(BinaryHelper.asgk(m_data, offset + 4));
					break;
				case 41:
					record.itc.amej((int)BitConverter.ToInt16(m_data, offset + 4));
					break;
				case 43:
					record.itc.amfb(m_data[offset + 4] != 0);
					break;
				case 44:
					record.itc.amfl(m_data[offset + 4] != 0);
					break;
			}

			offset += size;
		}

		// With at least one stop, positions and colours are copied into parallel arrays of equal
		// length, and amtr applies them with the gradient. With no stops, amtr is not called.
		int stopCount = stopPositions.Count;
		if (stopCount != 0)
		{
			gradient.amtp = new double[stopCount];
			gradient.amtq = new BorderSpec[stopCount];
			for (int j = 0; j < stopCount; j++)
			{
				gradient.amtp[j] = (double)stopPositions[j];
				gradient.amtq[j] = (BorderSpec)stopColors[j];
			}
			ChartData.amtr(gradient, record.itc);
		}

		m_context.rec().adnr(record.itc);
	}

	/// <summary>
	/// Layout: five 16-bit indexes at offsets 0 to 8, bytes at 10 and 11, a packed alignment byte
	/// at 12, a second flag byte at 13, and the Has-flag byte at 14.
	/// </summary>
	internal void ReadCellRecords(ArrayList records, bool isCellRecord)
	{
		CellStyle4 style = new CellStyle4();
		// The entry is appended before its fields are read, so its list position is fixed by
		// arrival order.
		records.Add(style);
		m_data = m_document.geo(m_stream);
		style.DiagonalBorder = BitConverter.ToInt16(m_data, 0);
		int offset = 2;
		style.LeftBorder = BitConverter.ToInt16(m_data, offset);
		offset += 2;
		style.TopBorder = BitConverter.ToInt16(m_data, offset);
		offset += 2;
		style.RightBorder = BitConverter.ToInt16(m_data, offset);
		offset += 2;
		style.BottomBorder = BitConverter.ToInt16(m_data, offset);
		offset += 2;
		style.Indent = m_data[offset++];
		// Values above 90 are stored as 90 minus the value, so 135 becomes −45.
		if (style.Indent > 90)
			style.Indent = 90 - style.Indent;
		style.Rotation = m_data[offset++];

		// Bits 0–2 give HorizontalAlignment and bits 3–5 give VerticalAlignment. For example, 0x1A
		// yields 2 and 3, and bit 6 is clear, so IsWrapped is false.
		byte value = (byte)(m_data[offset] & 7);
		style.HorizontalAlignment = ValueCodec.ayjh(value);
		value = (byte)((m_data[offset] & 56) >> 3);
		style.VerticalAlignment = ValueCodec.ayjg(value);
		style.IsWrapped = (m_data[offset] & 64) != 0;
		offset++;
		style.ShrinkToFit = (m_data[offset] & 1) != 0;
		// Bits 6–7 choose the mode: 1 and 2 map to LeftToRight and RightToLeft, and 0 and 3 map to
		// Context.
		value = (byte)((m_data[offset] & 192) >> 6);
		switch (value)
		{
			case 1:
				style.FontInfo = AlignmentMode2.LeftToRight;
				break;
			case 2:
				style.FontInfo = AlignmentMode2.RightToLeft;
				break;
			default:
				style.FontInfo = AlignmentMode2.Context;
				break;
		}

		style.IsVisible = (m_data[offset] & 16) != 0;
		style.IsItalic = (m_data[offset] & 32) != 0;
		style.IsUnderlined = (m_data[offset] & 64) != 0;
		style.IsStrikethrough = (m_data[offset] & 128) != 0;
		offset++;

		// Cell records set a flag when its bit is 1, while style records set it when its bit is 0.
		// The same byte therefore means the opposite in the two lists.
		if (isCellRecord)
		{
			style.HasLeftBorderColor = (m_data[offset] & 1) != 0;
			style.HasTopBorderColor = (m_data[offset] & 2) != 0;
			style.HasDiagonalBorderColor = (m_data[offset] & 4) != 0;
			style.HasBottomBorderColor = (m_data[offset] & 8) != 0;
			style.HasRightBorderColor = (m_data[offset] & 16) != 0;
			style.IsProtected = (m_data[offset] & 32) != 0;
		}
		else
		{
			style.HasLeftBorderColor = (m_data[offset] & 1) == 0;
			style.HasTopBorderColor = (m_data[offset] & 2) == 0;
			style.HasDiagonalBorderColor = (m_data[offset] & 4) == 0;
			style.HasBottomBorderColor = (m_data[offset] & 8) == 0;
			style.HasRightBorderColor = (m_data[offset] & 16) == 0;
			style.IsProtected = (m_data[offset] & 32) == 0;
		}
	}

	/// <summary>
	/// Linear search that returns the first ExternalName whose ivr equals index, or null if there
	/// is none. When ivr values repeat, the earlier entry wins.
	/// </summary>
	internal ExternalName FindNameRecord(int index)
	{
		for (int i = 0; i < m_externalNames.Count; i++)
		{
			ExternalName name = (ExternalName)m_externalNames[i];
			if (name.ivr == index)
				return name;
		}
		return null;
	}

	/// <summary>
	/// ivr is the 32-bit value at offset 0. If bit 0 of byte 4 is set, ayjd on bytes 6 and 7
	/// supplies the name. When that yields null or empty, the string at offset 8 is used instead.
	/// </summary>
	internal void ReadNameRecords()
	{
		ExternalName name = new ExternalName();
		m_externalNames.Add(name);
		m_data = m_document.geo(m_stream);
		name.ivr = BitConverter.ToInt32(m_data, 0);
		if ((m_data[4] & 1) != 0)
			name.ivq = ValueCodec.ayjd((int)m_data[6], (int)m_data[7]);
		if (name.ivq == null || name.ivq == "")
			name.ivq = BinaryHelper.asgo(m_data, 8);
	}

	/// <summary>
	/// After the flag byte, four 10-byte references sit at offsets 1, 11, 21 and 31, stored as spy,
	/// sqa, spz and sqb. WriteCellRecord applies them to Top, Bottom, Left and Right. A fifth
	/// reference at 41 is read only when a diagonal flag is set.
	/// </summary>
	internal void ReadConditionalFormats()
	{
		m_data = m_document.geo(m_stream);
		ConditionalFormat border = new ConditionalFormat();
		border.sqd = (m_data[0] & 1) != 0;
		border.sqe = (m_data[0] & 2) != 0;
		int offset = 1;
		border.spy = ReadCellReference(m_data, offset);
		offset += 10;
		border.sqa = ReadCellReference(m_data, offset);
		offset += 10;
		border.spz = ReadCellReference(m_data, offset);
		offset += 10;
		border.sqb = ReadCellReference(m_data, offset);
		offset += 10;
		if (border.sqe || border.sqd)
		{
			border.sqc = ReadCellReference(m_data, offset);
			offset += 10;
		}
		m_conditionalFormats.Add(border);
	}

	/// <summary>
	/// The byte at offset goes through ayji, and the colour starts two bytes later. That byte is
	/// read from m_data, which is the array the caller passes.
	/// </summary>
	internal CellReference ReadCellReference(byte[] data, int offset)
	{
		CellReference reference = new CellReference();
		reference.avlu = ValueCodec.ayji(m_data[offset]);
		offset += 2;
		bool isExtended = false;
		reference.avlt = ReadNumericValue(data, offset, out isExtended);
		return reference;
	}

	/// <summary>
	/// Byte 0 gives nhw through ayjj. Two colours follow at offsets 4 and 12.
	/// </summary>
	internal void ReadChartSeries()
	{
		m_data = m_document.geo(m_stream);
		ChartLink fill = new ChartLink();
		m_chartLinks.Add(fill);
		fill.nhw = ValueCodec.ayjj(m_data[0]);
		bool isExtended = false;
		fill.nhu = ReadNumericValue(m_data, 4, out isExtended);
		fill.nhv = ReadNumericValue(m_data, 12, out isExtended);
	}

	/// <summary>
	/// Fields sit at offsets 0 (16-bit), 2 (bits 1 and 3), 4 (16-bit weight), 6 (1 or 2 selects
	/// scaled or reduced), 8, 9 and 10. Byte 11 is skipped, an 8-byte colour starts at 12, a scheme
	/// byte sits at 20, and the label string starts at 21.
	/// </summary>
	internal void ReadFormatRecords()
	{
		m_data = m_document.geo(m_stream);
		CellStyle font = new CellStyle(m_context, null, false);
		m_cellStyles.Add(font);
		int offset = 0;
		font.SetRowHeightRaw((int)BitConverter.ToInt16(m_data, offset));
		offset += 2;
		font.SetItalic((m_data[offset] & 2) != 0);
		font.SetDiagonalBorder((m_data[offset] & 8) != 0);
		offset += 2;
		font.SetWeight((int)BitConverter.ToInt16(m_data, offset));
		offset += 2;
		switch (m_data[offset])
		{
			case 1:
				font.SetScaled(true);
				break;
			case 2:
				font.SetReduced(true);
				break;
		}
		offset += 2;
		font.SetUnderline(ValueCodec.ayjf(m_data[offset]));
		offset++;
		font.SetLevel(m_data[offset++]);
		font.SetRevision(m_data[offset++]);
		offset++;
		bool isExtended = false;
		font.Fill = ReadNumericValue(m_data, offset, out isExtended);
		offset += 8;
		CellFormatFlags scheme = ValueCodec.ayje(m_data[offset]);
		offset++;
		font.SetLabelWithScript(BinaryHelper.asgn(m_data, ref offset), scheme);
	}

	/// <summary>
	/// A 16-bit id at offset 0 is followed by a string from offset 2. rbw(id) is called only when
	/// the id exceeds the context's rdt value, and the record is then appended to reb().
	/// </summary>
	internal void ReadFontRecords()
	{
		m_data = m_document.geo(m_stream);
		ushort id = BitConverter.ToUInt16(m_data, 0);
		int offset = 2;
		string format = BinaryHelper.asgn(m_data, ref offset);
		FontRecord record = new FontRecord();
		record.ayif(format, id);
		if (m_context.rdt() < id)
			m_context.rbw(id);
		m_context.reb().Add(record);
	}

	/// <summary>
	/// Every 475 record is counted, but the first eight are not stored. From the ninth on, each is
	/// stored at count minus 8, so the tenth goes to slot 1. Bytes 0–2 become red, green and blue,
	/// and byte 3 becomes alpha.
	/// </summary>
	internal void ReadPaletteColors()
	{
		int index = 0;
		while (true)
		{
			m_recordId = m_stream.spr();
			int id = m_recordId;
			switch (id)
			{
				case 279:
				case 474:
					m_stream.spr(1L);
					return;
				case 475:
					m_data = m_document.geo(m_stream);
					if (index >= 8)
						m_workbook.acwq(Color.FromArgb(m_data[3], m_data[0], m_data[1], m_data[2]), index - 8);
					index++;
					break;
				default:
					m_recordLength = m_stream.sps();
					m_stream.spr((long)m_recordLength);
					break;
			}
		}
	}

	/// <summary>
	/// Bytes 2–3, read as signed 16-bit and divided by 32767, go to fnj, so 16384 gives about 0.5.
	/// Bits 1–7 of byte 0 pick the kind. Kinds 1 and 3 use byte 1 as an index when it is below 64.
	/// Kind 2 packs bytes 4–6, so 0x12, 0x34, 0x56 gives 0x123456.
	/// </summary>
	internal static BorderSpec ReadNumericValue(byte[] data, int offset, out bool isExtended)
	{
		isExtended = false;
		BorderSpec color = new BorderSpec(false);
		// Unrecognised kinds, and index bytes of 64 or more, fall back to fnj(true). Only kinds
		// above 3 also set isExtended.
		color.fnj(BitConverter.ToInt16(data, offset + 2) / 32767d);
		int type = (data[offset] & 254) >> 1;
		switch (type)
		{
			case 0:
				color.fnj(true);
				break;
			case 1:
				if (data[offset + 1] < 64)
					color.fni(BorderProperty.Indexed, (int)data[offset + 1]);
				else
					color.fnj(true);
				break;
			case 2:
				offset += 4;
				color.fni(BorderProperty.Rgb, (data[offset] << 16) + (data[offset + 1] << 8) + data[offset + 2]);
				break;
			case 3:
				if (data[offset + 1] < 64)
					color.fni(BorderProperty.Theme, (int)data[offset + 1]);
				else
					color.fnj(true);
				break;
			default:
				color.fnj(true);
				isExtended = true;
				break;
		}
		return color;
	}

	/// <summary>
	/// The colour occupies 8 bytes at offset, and the byte after it is read from m_data and passed
	/// through ayji.
	/// </summary>
	internal void WriteShapeProperty(CellRange2 edge, byte[] data, int offset)
	{
		bool isExtended = false;
		edge.axze = ReadValue(data, offset, out isExtended);
		offset += 8;
		edge.axzh(ValueCodec.ayji(m_data[offset]));
	}

	/// <summary>
	/// Same layout as ReadNumericValue, with one difference. Kind 4 sets isExtended without calling
	/// fnj(true), and kinds above 4 call fnj(true) without setting isExtended.
	/// </summary>
	internal BorderSpec ReadValue(byte[] data, int offset, out bool isExtended)
	{
		isExtended = false;
		BorderSpec color = new BorderSpec(false);
		color.fnj(BitConverter.ToInt16(data, offset + 2) / 32767d);
		int type = (data[offset] & 254) >> 1;
		switch (type)
		{
			case 0:
				color.fnj(true);
				break;
			case 1:
				if (data[offset + 1] < 64)
					color.fni(BorderProperty.Indexed, (int)data[offset + 1]);
				else
					color.fnj(true);
				break;
			case 2:
				offset += 4;
				color.fni(BorderProperty.Rgb, (data[offset] << 16) + (data[offset + 1] << 8) + data[offset + 2]);
				break;
			case 3:
				if (data[offset + 1] < 64)
					color.fni(BorderProperty.Theme, (int)data[offset + 1]);
				else
					color.fnj(true);
				break;
			case 4:
				isExtended = true;
				break;
			default:
				color.fnj(true);
				break;
		}
		return color;
	}
}
