/*
 * Builds one binary stream entry from a WorkbookContext4 by appending a fixed sequence of records
 * into an in-memory buffer, then passes that buffer to ArchiveFile.WriteStreamEntry. WriteProject
 * stores the record pool and calls SerializeWorkbookContent, which runs each section writer in a
 * set order; every writer appends to the shared m_strmData field. Most sections are framed by
 * TaggedPayload start and end records, and optional sections are skipped when their source is null
 * or empty. The buffer is created in the constructor and closed and set to null after writing, so
 * each instance serves a single WriteProject call.
 */
using System;
using System.IO;
using System.Collections;

internal partial class ProjectWriter
{
	#region Variables
	
	/// <summary>
	/// Source of the absz.yrx table handed to the range, span and cell record writers, and of the
	/// options stored in m_options.
	/// </summary>
	private ExportContext2 ms_verinfo;
	/// <summary>
	/// Taken from the version info's absw member; passed to HeaderBlock and OperandRecord, and its
	/// Sheets().tco() value goes to every RangeRecord.
	/// </summary>
	private EvaluationContext			m_options;
    /// <summary>
    /// Receives every record in write order; it is not flushed until WriteProject hands the whole
    /// buffer to ArchiveFile.
    /// </summary>
    private MemoryStream    m_strmData;
	private ArchiveFile		m_Parser;
	/// <summary>
	/// Assigned by WriteProject and read by every Serialize method, so none of them can run before
	/// WriteProject sets it.
	/// </summary>
	private WorkbookContext4			m_recordPool;

	#endregion


	#region .ctors
	
	/// <summary>
	/// Only stores the collaborators and opens an empty buffer; nothing is written until
	/// WriteProject.
	/// </summary>
	internal ProjectWriter(ArchiveFile parser, ExportContext2 ver_info)
	{
		ms_verinfo = ver_info;
		m_options = ver_info.absw;
		m_Parser = parser;
		m_strmData = new MemoryStream();
	}
	#endregion


	#region Methods

	/// <summary>
	/// The pool must be stored before SerializeWorkbookContent runs, since every section reads it;
	/// once the entry is written the buffer is closed and nulled, so a second call on the same
	/// instance finds no buffer.
	/// </summary>
	internal void WriteProject(WorkbookContext4 recordPool, string path, WriteOptions encoding)
	{
		m_recordPool = recordPool;
		SerializeWorkbookContent();
		ArchiveFile.WriteStreamEntry(path, m_strmData, encoding);
		m_strmData.Close();
		m_strmData = null;
	}

	/// <summary>
	/// Section order is fixed: tagged record 129, the workbook header, objects, header block,
	/// column blocks and rows always come first, then the optional sections, and tagged record 130
	/// closes the stream. Moving a section changes where its records land in the output.
	/// </summary>
	private void SerializeWorkbookContent()
	{
		WorkbookContext workbookData = m_recordPool.Workbook;

		TaggedPayload bof = new TaggedPayload(129);
		bof.WriteTo(m_strmData);

		RecordWriter header = new RecordWriter();
		header.WriteHeader(workbookData);
		header.WriteTo(m_strmData);

		this.SerializeObjects();
		this.SerializeHeaderBlock(workbookData, m_options);
		this.SerializeBlocks();
		this.SerializeRows();

		// The guard tests lne() but the record is built from lnd().
		if(workbookData.lne() != null)
		{
			CapabilityPacket date1904 = new CapabilityPacket(workbookData.lnd());
			date1904.WriteTo(m_strmData);
		}

		// Uses the same static writer that other callers can aim at a different stream, here
		// pointed at this buffer.
		if(workbookData.lpf() > 0)
		{
			WriteTypedNode(workbookData.lni(), m_strmData);
		}

		// Both checks are needed because SerializeRangeList reads agpy().Count without testing for
		// null.
		if(workbookData.lnm().agpy() != null && workbookData.lnm().agpy().Count != 0)
		{
			this.SerializeRangeList(workbookData);
		}

		// The null test is on the lmz field while the count comes from lqq(); SerializeCellTables
		// repeats only the count test.
		if(workbookData.lmz != null && workbookData.lqq().Count != 0)
		{
			this.SerializeCellTables(workbookData);
		}

		if(workbookData.lpz().Count != 0)
		{
			this.SerializeRangeObjects(workbookData);
		}

		if(m_recordPool.Columns != null && m_recordPool.Columns.Count > 0)
		{
			SerializeNameRecords();
		}

		// Written unconditionally: its three leading records and the closing cell-format record
		// appear even when both optional format lists are empty.
		SerializeFormats(workbookData);

		if(m_recordPool.Theme.ahof != null)
		{
			LinkTable country = new LinkTable(m_recordPool.Theme.ahof);
			country.WriteTo(m_strmData);
		}

		if(m_recordPool.NameTable.kpz != null)
		{
			UnicodeStringRecord winProtect = new UnicodeStringRecord(m_recordPool.NameTable.kpz);
			winProtect.WriteTo(m_strmData);
		}

		// Always called, but an empty lqb() list adds no records and no framing.
		SerializeCellInfos(workbookData);

		if(m_recordPool.LinkTable.kpz != null)
		{
			StringMessage template = new StringMessage(m_recordPool.LinkTable.kpz);
			template.WriteTo(m_strmData);
		}

		if (m_recordPool.ImageRelId != null)
		{
			StringReply backup = new StringReply(this.m_recordPool.ImageRelId);
			backup.WriteTo(this.m_strmData);
		}

		// These three sections close the stream before the end record; each one writes nothing at
		// all, not even framing, when its source is empty.
		this.SerializeGeneralInfo();
		SerializeFont();
		this.SerializeStrings();

		TaggedPayload eof = new TaggedPayload(130);
		eof.WriteTo(m_strmData);
	}

	/// <summary>
	/// With no attachments nothing is written; otherwise record 638, one NamedValueBlock per
	/// attachment, then record 640. Two attachments give four records. Each entry is cast to
	/// AttachmentPart, so any other element type raises InvalidCastException.
	/// </summary>
	private void SerializeGeneralInfo()
	{
		System.Collections.ArrayList tabs = m_recordPool.Attachments;
		int tabsCount = tabs.Count;
		if (tabsCount == 0)
			return;
		TaggedPayload supBookCountRec = new TaggedPayload(638);
		supBookCountRec.WriteTo(m_strmData);
		for (int i = 0; i < tabsCount; i++)
		{
			AttachmentPart tab = (AttachmentPart)tabs[i];
			NamedValueBlock supBook = new NamedValueBlock(tab);
			supBook.WriteTo(m_strmData);
		}
		TaggedPayload supBookCountRecEnd = new TaggedPayload(640);
		supBookCountRecEnd.WriteTo(m_strmData);
	}

	/// <summary>
	/// Writes only when lmi exists and its ayom collection is non-empty: record 643, one
	/// TwoStringPacket per NodeEntry2 in enumeration order, then record 645.
	/// </summary>
	private void SerializeFont()
	{
		NodeEntry2 currFont = null;
		System.Collections.IEnumerator fontList = null;
		TaggedPayload fontCountRec = null;
		TwoStringPacket fontDetailsRec = null;
		if (m_recordPool.Workbook.lmi != null)
		{
			if (m_recordPool.Workbook.lmi.ayom.Count != 0)
			{
				fontCountRec = new TaggedPayload(643);
				fontCountRec.WriteTo(m_strmData);
				fontList = m_recordPool.Workbook.lmi.ayom.GetEnumerator();
				while (fontList.MoveNext())
				{
					currFont = (NodeEntry2)fontList.Current;
					fontDetailsRec = new TwoStringPacket(currFont);
					fontDetailsRec.WriteTo(m_strmData);
				}
				TaggedPayload fontCountRecEnd = new TaggedPayload(645);
				fontCountRecEnd.WriteTo(m_strmData);
			}        
		}
	}
	
	/// <summary>
	/// The opening record 660 carries the entry count, so the strings that follow must match it;
	/// they are written in the enumeration order of ahnd.Values, each cast to string. The closing
	/// record 662 carries no count.
	/// </summary>
	private void SerializeStrings()
	{
		if (m_recordPool.ahnd.Count > 0)
		{
			TaggedPayload sst = new TaggedPayload(660, m_recordPool.ahnd.Count);
			sst.WriteTo(m_strmData);
			IEnumerator values = m_recordPool.ahnd.Values.GetEnumerator();
			while (values.MoveNext())
			{
				string text = (string)values.Current;
				TextHeaderRecord str = new TextHeaderRecord(text);
				str.WriteTo(m_strmData);
			}
			TaggedPayload extSst = new TaggedPayload(662);
			extSst.WriteTo(m_strmData);
		}
	}

    /// <summary>
    /// Emits a single HeaderBlock record built from the workbook data and the evaluation options.
    /// </summary>
    private void SerializeHeaderBlock(WorkbookContext workbookData, EvaluationContext options)
    {
        HeaderBlock pageSserailizer = new HeaderBlock(workbookData, options);
        pageSserailizer.WriteTo(m_strmData);
    }
		
    /// <summary>
    /// Static and stream-parameterised, so it relies on no instance state. Writes a ValueHeader for
    /// the editor's area, then for each cell that is not Ignored a HeaderRecord2, a body chosen by
    /// the cell kind and end record 164; the whole list closes with record 162. Ignored cells leave
    /// no trace, not even their end record, and a kind matched by no case gets only the header and
    /// the end record.
    /// </summary>
    internal static void WriteTypedNode(RangeEditor editor, System.IO.MemoryStream stream)
    {
        ValueHeader protRevTokRec = new ValueHeader(editor.Area());
        protRevTokRec.WriteTo(stream);
        for (int i = 0; i < editor.CellList().Count; i++)
        {
            Cell4 reservedRec = editor.CellList().arie(i);
            if (reservedRec.arir() == ElementKind5.Ignored)
                continue;
            HeaderRecord2 reservedCompositeRec = new HeaderRecord2(reservedRec);
            reservedCompositeRec.WriteTo(stream);
            switch (reservedRec.arir())
            {
                case ElementKind5.ArrayFormula:
                    {
                        IntegerValueRecord hideobjSerializer = new IntegerValueRecord();
                        hideobjSerializer.WriteValue((ArrayFormula)reservedRec.ariq());
                        hideobjSerializer.WriteTo(stream);
                    }
                    break;
                case ElementKind5.Criteria:
                    {
                        CriteriaCollection thermRecord = (CriteriaCollection)reservedRec.ariq();
                        int thmCount = 0;
                        // The flag is 1 only when all criteria must match and more than one
                        // exists: MatchAll with one criterion gives 0, three criteria without
                        // MatchAll also give 0, three with MatchAll give 1.
                        if (thermRecord.MatchAll() && thermRecord.Count > 1)
                            thmCount = 1;
                        TaggedPayload thmRec = new TaggedPayload(172, thmCount);
                        thmRec.WriteTo(stream);
                        for (int j = 0; j < thermRecord.Count; j++)
                        {
                            Slot rec = thermRecord.GetCriterion(j);
                            TypedValueEncoder cuschsz = new TypedValueEncoder();
                            cuschsz.Encode(rec);
                            cuschsz.WriteTo(stream);
                        }
                        TaggedPayload thmEndRec = new TaggedPayload(173);
                        thmEndRec.WriteTo(stream);
                    }
                    break;
                case ElementKind5.DateRange:
                    {
                        DateRangeFilter rec = (DateRangeFilter)reservedRec.ariq();
                        ValueSerializer csmsRec = new ValueSerializer();
                        csmsRec.WriteValue(rec);
                        csmsRec.WriteTo(stream);
                    }
                    break;
                case ElementKind5.Attributes:
                    {
                        AttributeBag2 ids = (AttributeBag2)reservedRec.ariq();
                        ValueListRecord mmsr = new ValueListRecord(ids);
                        mmsr.WriteTo(stream);
                        // Each item is either a CellStyle2, written as a LiteralRecord, or cast to
                        // string for a TextLabelRecord; any other type makes that cast throw.
                        for (int j = 0; j < ids.Count; j++)
                        {
                            object rec = ids.ayah(j);
                            if (rec is CellStyle2)
                            {
                                LiteralRecord feat11bs = new LiteralRecord();
                                feat11bs.bblw((CellStyle2)rec);
                                feat11bs.WriteTo(stream);
                            }
                            else
                            {
                                TextLabelRecord feat11rt = new TextLabelRecord((string)rec);
                                feat11rt.WriteTo(stream);
                            }
                        }
                        // Closes the attribute list before the per-cell end record 164 that
                        // follows the switch.
                        TaggedPayload idsEndRec = new TaggedPayload(166);
                        idsEndRec.WriteTo(stream);
                    }
                    break;
                case ElementKind5.ErrorCell:
                    {
                        IdentityPacket scenman = new IdentityPacket();
                        scenman.WriteIdentity((ErrorCell)reservedRec.ariq());
                        scenman.WriteTo(stream);
                    }
                    break;
                case ElementKind5.CellStyle:
                    {
                        StatePacket useselfs = new StatePacket();
                        useselfs.WriteState((CellStyleInfo)reservedRec.ariq());
                        useselfs.WriteTo(stream);
                    }
                    break;
                default:
                    break;
            }
            TaggedPayload reservedEndRec = new TaggedPayload(164);
            reservedEndRec.WriteTo(stream);
        }
        TaggedPayload endOfRecords = new TaggedPayload(162);
        endOfRecords.WriteTo(stream);
    }

    /// <summary>
    /// lpe() is read four times; its result feeds the three fixed records here and the closing
    /// cell-format record. The lox() and lnu() lists are optional, and each adds its own header
    /// record, one BoundsPacket per entry and its end record, 393 or 395.
    /// </summary>
    private void SerializeFormats(WorkbookContext workbookData)
    {
        CellFormat11 dxfCollection = workbookData.lpe();
        HeaderInfo u1904Rec = new HeaderInfo(workbookData.lpe());
        u1904Rec.WriteTo(m_strmData);
        CoordinateBlock usePrRec = new CoordinateBlock(workbookData.lpe());
        usePrRec.WriteTo(m_strmData);
        FlagsRecord4 upcRec = new FlagsRecord4(workbookData.lpe());
        upcRec.WriteTo(m_strmData);
        if (workbookData.lox().Count > 0)
        {
            ContextRecord tabColorRec1 = new ContextRecord(workbookData);
            tabColorRec1.WriteTo(m_strmData);
            for (int i = 0; i < workbookData.lox().Count; i++)
            {
                BoundsPacket xfRec1 = new BoundsPacket();
                xfRec1.WriteBounds(workbookData.lox().qpd(i));
                xfRec1.WriteTo(m_strmData);
            }
            TaggedPayload xfEndRec = new TaggedPayload(393);
            xfEndRec.WriteTo(m_strmData);
        }
        if (workbookData.lnu().Count > 0)
        {
            DomainRecord tabColorRec2 = new DomainRecord(workbookData);
            tabColorRec2.WriteTo(m_strmData);
            for (int i = 0; i < workbookData.lnu().Count; i++)
            {
                BoundsPacket cxfRec = new BoundsPacket();
                cxfRec.WriteBounds(workbookData.lnu().ames(i));
                cxfRec.WriteTo(m_strmData);
            }
            TaggedPayload cxfEndRec = new TaggedPayload(395);
            cxfEndRec.WriteTo(m_strmData);
        }
        // The cell-format record always follows the optional lists, so it comes last in this
        // section.
        this.SerializeCellFormat(dxfCollection);
    }

    /// <summary>
    /// Always writes a ShapeRecord filled by hsu from the collection, then end record 480, with no
    /// empty check.
    /// </summary>
    private void SerializeCellFormat(CellFormat11 format)
    {
        ShapeRecord dxfSerializer = new ShapeRecord();
        dxfSerializer.hsu(format);
        dxfSerializer.WriteTo(m_strmData);
        TaggedPayload dxfCollectionEndRec = new TaggedPayload(480);
        dxfCollectionEndRec.WriteTo(m_strmData);
    }

    /// <summary>
    /// No framing records: each CellInfo becomes one BatchSerializer record in list order.
    /// </summary>
    private void SerializeCellInfos(WorkbookContext workbookData)
    {
        for (int i = 0; i < workbookData.lqb().Count; i++)
        {
            CellInfo paletteRec = workbookData.lqb().tsr(i);
            BatchSerializer paletteSerializer = new BatchSerializer();
            paletteSerializer.Serialize(paletteRec);
            paletteSerializer.WriteTo(m_strmData);
        }
    }

    /// <summary>
    /// Each Columns entry is cast to NameSource and written as a NameRecordMessage, with no
    /// surrounding start or end record.
    /// </summary>
    private void SerializeNameRecords()
    {
        for (int i = 0; i < m_recordPool.Columns.Count; i++)
        {
            NameSource color = (NameSource)m_recordPool.Columns[i];
            NameRecordMessage recSerializer = new NameRecordMessage();
            recSerializer.WriteNameRecord(color);
            recSerializer.WriteTo(m_strmData);
        }
    }

    /// <summary>
    /// The CountRecord is built from the whole list before its items are written, then one
    /// ObjectPacket per range and end record 574.
    /// </summary>
    private void SerializeRangeObjects(WorkbookContext workbookData)
    {
        if (workbookData.lpz().Count > 0)
        {
            CountRecord colInfoRecSerializer = new CountRecord();
            colInfoRecSerializer.WriteCount(workbookData.lpz());
            colInfoRecSerializer.WriteTo(m_strmData);
            for (int i = 0; i < workbookData.lpz().Count; i++)
            {
                CellRange6 colInfoRec = workbookData.lpz().bbda(i);
                ObjectPacket colInfoSerializer = new ObjectPacket();
                colInfoSerializer.Serialize(colInfoRec);
                colInfoSerializer.WriteTo(m_strmData);
            }
            TaggedPayload gutsRec = new TaggedPayload(574);
            gutsRec.WriteTo(m_strmData);
        }
    }

    /// <summary>
    /// Writes two nested levels: each table has an EntryListRecord, then for each cell an
    /// ExpressionRecord, a body chosen by xul(), and end record 464; each table ends with record
    /// 462. Cells of any other kind get only the ExpressionRecord and 464.
    /// </summary>
    private void SerializeCellTables(WorkbookContext workbookData)
    {
        if (workbookData.lqq().Count != 0)
        {
            for (int i2 = 0; i2 < workbookData.lqq().Count; i2++)
            {
                CellTable objDataGroup = (CellTable)workbookData.lqq().apgv(i2);
                EntryListRecord GroupRepSerializer = new EntryListRecord();
                GroupRepSerializer.WriteEntries(objDataGroup);
                GroupRepSerializer.WriteTo(this.m_strmData);
                for (int i3 = 0; i3 < objDataGroup.CellCount(); i3++)
                {
                    Cell3 objDataBlock = objDataGroup.bbdk(i3);
                    ExpressionRecord BlockRepSerializer = new ExpressionRecord();
                    BlockRepSerializer.anbs(objDataBlock);
                    BlockRepSerializer.WriteTo(this.m_strmData);
                    if (objDataBlock.xul() == RecordKind2.Cache)
                    {
                        this.SerializePageCache(objDataBlock);
                    }
                    else if (objDataBlock.xul() == RecordKind2.Border)
                    {
                        this.SerializeBorderBlock(objDataBlock);
                    }
                    else if (objDataBlock.xul() == RecordKind2.Array)
                    {
                        this.SerializeArrayNode(objDataBlock);
                    }
                    TaggedPayload endBlockRec1 = new TaggedPayload(464);
                    endBlockRec1.WriteTo(this.m_strmData);
                }
                TaggedPayload endBlockRec2 = new TaggedPayload(462);
                endBlockRec2.WriteTo(this.m_strmData);
            }
        }
    }

    /// <summary>
    /// Writes the BlockRecord, every request value in order through the CellValue6 overload of
    /// SerializeCell, then end record 466.
    /// </summary>
    private void SerializePageCache(Cell3 block)
    {
        PageCache cmnDataBlock = block.xun();

        BlockRecord commonObjdataBlockSt = new BlockRecord();
        commonObjdataBlockSt.anbt(cmnDataBlock);
        commonObjdataBlockSt.WriteTo(m_strmData);

        for (int i = 0; i < cmnDataBlock.Requests().Count; i++)
        {
            CellValue6 objRec = cmnDataBlock.Requests().aufd(i);
            this.SerializeCell(objRec);
        }

        TaggedPayload endMacrosRec = new TaggedPayload(466);
        endMacrosRec.WriteTo(m_strmData);
    }

    /// <summary>
    /// This CellValue6 overload is separate from the CellInfo4 overload used for rows; overload
    /// resolution picks it by argument type.
    /// </summary>
    private void SerializeCell(CellValue6 value)
    {
        DoubleValueBlock objRecSerializer = new DoubleValueBlock(value);
        objRecSerializer.WriteTo(m_strmData);
    }

    /// <summary>
    /// Record order is GridRecord, the rfe value, the rff value, an OperandRecord from rgd(), then
    /// end record 468; the caller then adds its own 464.
    /// </summary>
    private void SerializeBorderBlock(Cell3 block)
    {
        BorderInfo picDataBlock = block.xuo();
        GridRecord picDataBlockSerializer = new GridRecord(picDataBlock);
        picDataBlockSerializer.WriteTo(m_strmData);

        this.SerializeCell(picDataBlock.rfe);
        this.SerializeCell(picDataBlock.rff);

        OperandRecord objBlockSerializer1 = new OperandRecord(picDataBlock.rgd(), m_options);
        objBlockSerializer1.WriteTo(m_strmData);

        TaggedPayload endBlockRec = new TaggedPayload(468);
        endBlockRec.WriteTo(m_strmData);
    }

    /// <summary>
    /// The optional axzj value controls two places: its cell value after axzi and a second
    /// OperandRecord from axzq(). With it the block is six records (axzi, axzj, axzk, then operands
    /// from axzy, axzq, axzz); without it, four. No end record is written here; SerializeCellTables
    /// adds 464.
    /// </summary>
    private void SerializeArrayNode(Cell3 block)
    {
        ArrayNode macrosBlock = block.xty();
        this.SerializeCell(macrosBlock.axzi);

        if (macrosBlock.axzj != null)
        {
            this.SerializeCell(macrosBlock.axzj);
        }

        this.SerializeCell(macrosBlock.axzk);
        OperandRecord objBlockSerializer1 = new OperandRecord(macrosBlock.axzy(), m_options);
        objBlockSerializer1.WriteTo(m_strmData);

        if (macrosBlock.axzj != null)
        {
            OperandRecord objBlockSerializer2 = new OperandRecord(macrosBlock.axzq(), m_options);
            objBlockSerializer2.WriteTo(m_strmData);
        }

        OperandRecord objBlockSerializer = new OperandRecord(macrosBlock.axzz(), m_options);
        objBlockSerializer.WriteTo(m_strmData);
    }

    /// <summary>
    /// The caller guarantees the list is non-null and non-empty; the count goes into opening record
    /// 177, followed by one CoordinatesPacket per range and end record 178.
    /// </summary>
    private void SerializeRangeList(WorkbookContext workbookData)
    {
        CellRangeList hdinfoblocks = workbookData.lnm().agpy();
        TaggedPayload objaryRec = new TaggedPayload(177, hdinfoblocks.Count);
        objaryRec.WriteTo(m_strmData);
        for (int i = 0; i < hdinfoblocks.Count; i++)
        {
            CellRange4 hdinfoblock = hdinfoblocks.lwd(i);
            CoordinatesPacket hdrecSerializer = new CoordinatesPacket(hdinfoblock);
            hdrecSerializer.WriteTo(m_strmData);
        }

        TaggedPayload rpiendblockRec = new TaggedPayload(178);
        rpiendblockRec.WriteTo(m_strmData);
    }

    /// <summary>
    /// Writes column ranges framed by records 390 and 391. Adjacent segments that xva accepts are
    /// merged into one RangeRecord, and a default block, when present, fills gaps after its start
    /// column and the tail up to 16383. Nothing is written when there are no segments and no
    /// default block whose xvm() is true.
    /// </summary>
    private void SerializeBlocks()
    {
        CellCollection5 segments = m_recordPool.Workbook.lnm().Cells();
        if (segments.Count == 0 && (segments.arcp == null || !segments.arcp.xvm()))
            return;

        TaggedPayload blocksStartRec = new TaggedPayload(390);
        blocksStartRec.WriteTo(m_strmData);

        // 16383 is the last column the tail range reaches; as a start it means no gap can qualify
        // unless a default block supplies a lower one.
        int defaultStart = 16383;
        BlockInfo defaultBlock = segments.arcp;
        if (defaultBlock != null)
        {
            // A default block is used through a new BlockInfo built from it, so the xva(column)
            // calls below act on that copy; one whose xvm() is false is dropped, which disables
            // gap and tail records.
            if (defaultBlock.xvm())
            {
                BlockInfo copy = new BlockInfo(defaultBlock.xuz(), m_recordPool.Workbook, segments.Width(), defaultBlock);
                defaultBlock = copy;
                defaultStart = copy.xuz();
            }
            else
            {
                defaultBlock = null;
            }
        }

        int nextColumn = 0;
        int i = 0;
        while (i < segments.Count)
        {
            BlockInfo current = segments.GetSegmentByIndex(i);
            // A gap record is written only when the segment does not start at nextColumn, a
            // default block exists and the segment starts after defaultStart. With defaultStart
            // 10, nextColumn 6 and a segment at 20, the gap covers 10 to 19; a hole below
            // defaultStart gets no record.
            if (current.xuz() - nextColumn != 0 && defaultBlock != null && current.xuz() > defaultStart)
            {
                if (nextColumn < defaultStart)
                    nextColumn = defaultStart;
                defaultBlock.xva(nextColumn);
                RangeRecord gapRec = new RangeRecord();
                gapRec.abrr(defaultBlock, current.xuz() - 1, m_options.Sheets().tco(), ms_verinfo.absz.yrx);
                gapRec.WriteTo(m_strmData);
            }

            current.xva();
            int joined = 0;
            i++;
            // Segments are joined while each starts exactly one past the last joined column and
            // current.xva(following) returns true.
            while (i < segments.Count)
            {
                BlockInfo following = segments.GetSegmentByIndex(i);
                if (following.xuz() != current.xuz() + joined + 1 || !current.xva(following))
                {
                    // Steps back so the i++ at the bottom of the outer loop lands on the segment
                    // that was not joined. Segments at 3, 4, 5, 8 give one record for 3 to 5,
                    // nextColumn 6, and the next pass starts at 8.
                    i--;
                    break;
                }
                joined++;
                i++;
            }

            RangeRecord rangeRec = new RangeRecord();
            rangeRec.abrr(current, current.xuz() + joined, m_options.Sheets().tco(), ms_verinfo.absz.yrx);
            rangeRec.WriteTo(m_strmData);
            // If the inner loop ran to the end without breaking, i passes Count after the next
            // increment and the outer loop stops.
            nextColumn = current.xuz() + joined + 1;
            i++;
        }

        // The tail starts at the later of nextColumn and defaultStart: default start 10 with the
        // last range ending at 5 gives a tail of 10 to 16383. No tail is written once a range has
        // reached column 16383.
        if (defaultBlock != null && nextColumn <= 16383)
        {
            if (nextColumn < defaultStart)
                nextColumn = defaultStart;
            defaultBlock.xva(nextColumn);
            RangeRecord tailRec = new RangeRecord();
            tailRec.abrr(defaultBlock, 16383, m_options.Sheets().tco(), ms_verinfo.absz.yrx);
            tailRec.WriteTo(m_strmData);
        }

        TaggedPayload blocksEndRec = new TaggedPayload(391);
        blocksEndRec.WriteTo(m_strmData);
    }

    /// <summary>
    /// Always framed by records 145 and 146, even with no rows. A row with entries goes through
    /// SerializeRow; an empty row gets a single span record.
    /// </summary>
    private void SerializeRows()
    {
        TaggedPayload rowsStartRec = new TaggedPayload(145);
        rowsStartRec.WriteTo(m_strmData);

        CellGrid palClr = m_recordPool.Workbook.lnm();

        for (int i = 0; i < palClr.CellStore().Count; i++)
        {
            CellInfo4 lclRecInfo = palClr.CellStore().wci(i);

            if (lclRecInfo.akcl().Count != 0)
                this.SerializeRow(palClr, lclRecInfo, lclRecInfo.akcl());
            else
                this.SerializeCell(lclRecInfo);
        }

        TaggedPayload rowsEndRec = new TaggedPayload(146);
        rowsEndRec.WriteTo(m_strmData);
    }

    /// <summary>
    /// Zero for both bounds marks a row with no entries; SerializeRow passes the first and last
    /// entry columns instead.
    /// </summary>
    private void SerializeCell(CellInfo4 rowInfo)
    {
        SpanRecord cltInfoSerializer = new SpanRecord();
        cltInfoSerializer.rzl(rowInfo, 0, 0, ms_verinfo.absz.yrx);
        cltInfoSerializer.WriteTo(m_strmData);
    }

    /// <summary>
    /// Relies on the caller having checked that the list is non-empty, since it reads the first and
    /// last entries for the span bounds. Each entry then gets a record chosen by its kind; kinds
    /// matched by no case get no record but still update the previous entry and go through the
    /// formula check.
    /// </summary>
    private void SerializeRow(CellGrid currpalinfo, CellInfo4 writelltinfo, ArrayList lClrZones)
    {
        CellValue8 lPrevClr = null;
        bool lClrListMod;
        CellKind4 linf;

        SpanRecord cltinfo = new SpanRecord();
        System.Collections.Hashtable VE = ms_verinfo.absz.yrx;
        int l = ((CellValue8)lClrZones[0]).Column();
        int k = ((CellValue8)lClrZones[lClrZones.Count - 1]).Column();

        cltinfo.rzl(writelltinfo, l, k, VE);
        cltinfo.WriteTo(m_strmData);

        for (int i = 0; i < lClrZones.Count; i++)
        {

            CellValue8 paltEntry = (CellValue8)lClrZones[i];

            // The flag is true for the first entry and whenever an entry's column does not
            // directly follow the previous one: columns 2, 3, 5 give true, false, true. The Sheet,
            // SharedSheet and Column writers do not receive it.
            if (lPrevClr == null)
            {
                lClrListMod = true;
            }
            else
            {
                lClrListMod = lPrevClr.Column() + 1 != paltEntry.Column();
            }

            linf = paltEntry.GetValueKind2();

            switch (linf)
            {
                case CellKind4.Token:
                    TokenRecord palInfoBarSerializer = new TokenRecord();
                    palInfoBarSerializer.upo(lClrListMod, paltEntry, VE);
                    palInfoBarSerializer.WriteTo(m_strmData);
                    break;
                case CellKind4.TokenSpan:
                    TokenSpanRecord edxSerializer = new TokenSpanRecord();
                    edxSerializer.appl(lClrListMod, paltEntry, VE);
                    edxSerializer.WriteTo(m_strmData);
                    break;
                case CellKind4.TokenType:
                    TokenTypeRecord cnfInfoSerializer = new TokenTypeRecord();
                    cnfInfoSerializer.mza(lClrListMod, paltEntry, VE);
                    cnfInfoSerializer.WriteTo(m_strmData);
                    break;
                case CellKind4.Sheet:
                case CellKind4.SharedSheet:
                    SheetRecordWriter paltPostSerializer = new SheetRecordWriter();
                    paltPostSerializer.WriteRecord(paltEntry, VE);
                    paltPostSerializer.WriteTo(m_strmData);
                    break;
                case CellKind4.Trivia:
                case CellKind4.SharedTrivia:
                case CellKind4.ExtendedTrivia:
                    TokenTriviaRecord prePaltSerializer = new TokenTriviaRecord();
                    prePaltSerializer.bblx(lClrListMod, paltEntry, VE);
                    prePaltSerializer.WriteTo(m_strmData);
                    break;
                case CellKind4.Column:
                    ColumnRecordWriter palEntSerializer = new ColumnRecordWriter();
                    palEntSerializer.WriteRecordBody(paltEntry, VE);
                    palEntSerializer.WriteTo(m_strmData);
                    break;
            }
            lPrevClr=paltEntry;

            // A formula entry adds one follow-up record from ucb(): an ObjectDataRecord when ubk()
            // is true, otherwise a SignedDataPacket when merged, otherwise nothing.
            if (paltEntry.HasFormula())
            {
                if (paltEntry.ubk())
                {
                    ObjectDataRecord jmp = new ObjectDataRecord(paltEntry.ucb());
                    jmp.WriteTo(m_strmData);
                }
                else if (paltEntry.IsMerged())
                {
                    SignedDataPacket signedRec = new SignedDataPacket(paltEntry.ucb());
                    signedRec.WriteTo(m_strmData);
                }
            }
        }
    }

	/// <summary>
	/// Opens with record 133 and a ModuleRecord for the workbook, adds a ProjectRecord when lnh()
	/// is non-null and one ArgumentRecord per PropertyBag from lpt(), then closes with records 138
	/// and 134 in that order.
	/// </summary>
	private void SerializeObjects()
	{
		TaggedPayload objectGroup = new TaggedPayload(133);
		objectGroup.WriteTo(m_strmData);
		ModuleRecord palette = new ModuleRecord();
		palette.anbr(m_recordPool.Workbook);
		palette.WriteTo(m_strmData);

		if(m_recordPool.Workbook.lnh() != null)
		{
			ProjectRecord blankRecSerializer = new ProjectRecord();
			blankRecSerializer.yiz(m_recordPool.Workbook);
			blankRecSerializer.WriteTo(m_strmData);
		}

		if(m_recordPool.Workbook.lpt() != null)
		{
			ExtraBytes objs = m_recordPool.Workbook.lpt();
			for(int i = 0; i < objs.Count; i ++)
			{
				PropertyBag currObj = (PropertyBag)objs[i];
				ArgumentRecord objRecSerializer = new ArgumentRecord();
				objRecSerializer.ahir(currObj);
				objRecSerializer.WriteTo(m_strmData);
			}
		}

		TaggedPayload objectGroupEnd1 = new TaggedPayload(138);
		objectGroupEnd1.WriteTo(m_strmData);
		TaggedPayload objectGroupEnd2 = new TaggedPayload(134);
		objectGroupEnd2.WriteTo(m_strmData);
	}
		
	#endregion
}
