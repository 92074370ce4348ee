/*
 * Writes a nested stream of records into the ByteSink m_builder, drawn from the WorkbookContext2
 * given at construction. WriteSheetBody is the entry point. It always writes a primary block and
 * adds a secondary block when HasSelection holds. Each block writes a header, a position record,
 * sub-blocks for its format sources, and then the CellData groups whose akvb() flag matches that
 * block. Nesting is marked by writing 4147 before a run of child records and 4148 after it, with
 * each pair opened and closed in one method. The fields m_autoSeriesName and m_autoTitle carry
 * state between calls, so the order of writes matters.
 */
using System;
using System.Collections;

internal class ViewRecord2
{
    #region Fields

    /// <summary>
    /// Output sink for every record this class writes; it is shared with the record objects, which
    /// serialize into it directly.
    /// </summary>
    private ByteSink m_builder;
    private Workbook2 _wbRecords;
    /// <summary>
    /// Source of all the data written here: the groups in rni, the format sources rqe..rqj, the
    /// layout and the drawing data.
    /// </summary>
    private WorkbookContext2 m_chartFormatMain;
    /// <summary>
    /// Obtained from bookArray.tdg() and passed to most record constructors that need a
    /// workbook-level kind.
    /// </summary>
    private BlockKind3 m_workbookImpl;

    private SheetSerializer2 m_parserCategoryOriginal;
    /// <summary>
    /// Set when WriteCellRecords or WriteSheetView emits the ParametersPacket of kind 0.
    /// WritePrimaryBlock and WriteSecondaryBlock then close it with an AreaRecord of bounds 0 and
    /// clear the flag, so at most one such packet stays open per block.
    /// </summary>
    internal bool m_autoSeriesName;
    /// <summary>
    /// Set when a ParametersPacket of kind 4 has been emitted. WriteRowData and WriteIndexedBlock
    /// close it with an AreaRecord of bounds 4 and clear the flag, so the kind-4 pair stays within
    /// one sub-block.
    /// </summary>
    private bool m_autoTitle;

    #endregion

    #region Constructors

    /// <summary>
    /// Only stores references; nothing is written until WriteSheetBody runs.
    /// </summary>
    internal ViewRecord2( Workbook2 bookArray, int bookSubType, WorkbookContext2 vzCharFormatMain,
        SheetSerializer2 parserCatOriginal, ByteSink _builder )
    {
        m_workbookImpl = bookArray.tdg();
        m_chartFormatMain = vzCharFormatMain;
        m_parserCategoryOriginal = parserCatOriginal;
        m_builder = _builder;
        _wbRecords = bookArray;
    }

    #endregion Constructors

    #region Methods

    /// <summary>
    /// The primary block runs first because its WriteBlockStart writes 2 or 1 according to
    /// HasSelection. The same test here decides whether a second block follows, keeping that count
    /// and the blocks actually written in step.
    /// </summary>
    internal void WriteSheetBody()
    {
        WritePrimaryBlock();
        if ( HasSelection() )
        {
            WriteSecondaryBlock();
        }
    }

    /// <summary>
    /// Does nothing for a null style. Otherwise it writes the fill pattern and lets
    /// WriteFillReference add the element data, reusing the palette flag the pattern record
    /// computed.
    /// </summary>
    private void WriteFillStyle( AttrList serFormat )
    {
        if ( serFormat == null )
            return;

        FillPatternRecord aLook = new FillPatternRecord( m_workbookImpl, _wbRecords.tdh() );
        aLook.Style = serFormat;
        aLook.__n5feceb66ffc86f38d952786c( m_builder );

        WriteFillReference( serFormat, aLook.UsesPalette );
    }

    /// <summary>
    /// The element block is written only when the style's orl() holds or the preceding fill pattern
    /// used the palette. A nested HeaderBlock follows only for fill kind 2 with a non-null
    /// CellFormat9, and it is wrapped in its own 4147/4148 pair.
    /// </summary>
    private void WriteFillReference( AttrList serFormat, bool append )
    {
        if ( serFormat == null )
        {
            return;
        }
        if ( !serFormat.orl() && !append )
        {
            return;
        }

        ElementBlock dex = new ElementBlock();
        dex.abqa( serFormat.oru() );
        dex.__n5feceb66ffc86f38d952786c( m_builder );

        CellFormat9 curAddr = null;
        // Only fill kind 2 can carry a CellFormat9. For every other kind curAddr stays null and
        // the method stops after the element block.
        if ( serFormat.oru().bbfe() == (FillKind)2 )
        {
            curAddr = serFormat.oru().bbfg().agik();
        }
        if ( curAddr == null )
        {
            return;
        }

        m_builder.abrc( 4147 );
        HeaderBlock evnelin = new HeaderBlock( curAddr );
        evnelin.__n5feceb66ffc86f38d952786c( m_builder );
        m_builder.abrc( 4148 );
    }

    /// <summary>
    /// Order of output: block start, info with index 0, open, plot-area position, sub-blocks for
    /// rqe/rqf/rqj, their conditional formats, an optional BookXf section, then every group not
    /// flagged by akvb(), and close.
    /// </summary>
    private void WritePrimaryBlock()
    {
        WriteBlockStart();
        WriteBlockInfo( 0 );
        m_builder.abrc( 4147 );

        PlotAreaRecord formatsList = new PlotAreaRecord( false );
        formatsList.WritePosition( (BlockContext)m_chartFormatMain.rqc() );
        formatsList.__n5feceb66ffc86f38d952786c( m_builder );

        // The kind comes from the context by default. When groups exist, the kind of the group
        // returned by mkq(false) overrides it, so sub-block layout follows the groups' own kind.
        TokenKind5 bookSubType = m_chartFormatMain.rpx();
        if ( m_chartFormatMain.rni.Count != 0 )
        {
            bookSubType = m_chartFormatMain.rni.mkq( false ).akux();
        }

        // Only connector kinds get per-source sub-blocks. Form kinds write index 0 as an indexed
        // block rather than as row data, and picture kinds add the third sub-block with index 2.
        if ( ShapeCollection2.IsConnectorKind( bookSubType ) )
        {
            if ( ShapeCollection2.IsFormKind( bookSubType ) )
            {
                WriteIndexedBlock( m_chartFormatMain.rqe(), 0, bookSubType, false );
            }
            else
            {
                WriteRowData( m_chartFormatMain.rqe(), bookSubType, false );
            }
            WriteIndexedBlock( m_chartFormatMain.rqf(), 1, bookSubType, false );
            if ( ShapeCollection2.IsPictureKind( bookSubType ) )
            {
                WriteTertiaryBlock( m_chartFormatMain.rqj(), bookSubType );
            }
        }

        WriteConditionalFormats( m_chartFormatMain.rqe() );
        WriteConditionalFormats( m_chartFormatMain.rqf() );
        // rqi's conditional formats are written only for picture kinds and only when rqj exists
        // with a tyv() value. This mirrors the condition under which the third sub-block carries
        // data.
        if ( ShapeCollection2.IsPictureKind( bookSubType ) && m_chartFormatMain.rqj() != null &&
            m_chartFormatMain.rqj().tyv() != null )
        {
            WriteConditionalFormats( m_chartFormatMain.rqi() );
        }

        // A BookXf section is added when alignment ors() differs from value 1 or rky().argv()
        // holds; with the default alignment and no rky flag it is skipped entirely.
        if ( m_chartFormatMain.rqc().rla().ors() != (CellAlignment2)1 ||
            m_chartFormatMain.rqc().rky().argv() )
        {
            m_builder.abrc( 4149 );
            WriteBookXf( (BlockContext)m_chartFormatMain.rqc(), false );
        }

        // Groups with akvb() true belong to the secondary block and are skipped here. Together
        // with the opposite test in WriteSecondaryBlock, each group is written in exactly one
        // block.
        for ( int _excelApp = 0; _excelApp < m_chartFormatMain.rni.Count; _excelApp++ )
        {
            if ( m_chartFormatMain.rni.mkq( _excelApp ).akvb() )
                continue;

            CellData chartGroup = m_chartFormatMain.rni.mkq( _excelApp );
            // Only group 0, and only when it belongs to this block, gets append = true. This lets
            // WriteCellData add the layout block at most once across both blocks; for example,
            // with group 0 flagged, no group in the primary block gets true.
            bool _macroRecording = _excelApp == 0 && !IsFirstGroupFlagged();
            WriteCellData( chartGroup, _macroRecording );
        }

        // Closes a kind-0 ParametersPacket left open by a group or sub-block. The flag is reset so
        // the secondary block starts with none open.
        if ( m_autoSeriesName )
        {
            AreaRecord condition = new AreaRecord();
            condition.SetBounds( 0, 0, 0, 0 );
            condition.__n5feceb66ffc86f38d952786c( m_builder );
            m_autoSeriesName = false;
        }

        m_builder.abrc( 4148 );
    }

    /// <summary>
    /// Same shape as WritePrimaryBlock but with info index 1, a plot-area record without position
    /// data, and the rqh/rqg sources. It has no third sub-block and no BookXf section, and it
    /// writes only the groups flagged by akvb().
    /// </summary>
    private void WriteSecondaryBlock()
    {
        WriteBlockInfo( 1 );

        m_builder.abrc( 4147 );
        PlotAreaRecord formatsList = new PlotAreaRecord( false );
        formatsList.__n5feceb66ffc86f38d952786c( m_builder );

        TokenKind5 bookSubType = m_chartFormatMain.rpx();

        // mkq(true) may return null when no group matches, and then the context's own kind from
        // rpx() stays in force.
        CellData axIX = m_chartFormatMain.rni.mkq( true );
        if ( axIX != null )
        {
            bookSubType = axIX.akux();
        }

        if ( ShapeCollection2.IsConnectorKind( bookSubType ) )
        {
            if ( ShapeCollection2.IsFormKind( bookSubType ) )
            {
                WriteIndexedBlock( m_chartFormatMain.rqh(), 0, bookSubType, true );
            }
            else
            {
                WriteRowData( m_chartFormatMain.rqh(), bookSubType, true );
            }
            WriteIndexedBlock( m_chartFormatMain.rqg(), 1, bookSubType, true );
        }

        WriteConditionalFormats( m_chartFormatMain.rqh() );
        WriteConditionalFormats( m_chartFormatMain.rqg() );

        for ( int i = 0; i < m_chartFormatMain.rni.Count; i++ )
        {
            if ( !m_chartFormatMain.rni.mkq( i ).akvb() )
                continue;

            CellData axIY = m_chartFormatMain.rni.mkq( i );
            // The layout block is offered only to group 0 when group 0 is flagged, the complement
            // of the primary block's test.
            bool _macroRecording = i == 0 && IsFirstGroupFlagged();
            WriteCellData( axIY, _macroRecording );
        }

        if ( m_autoSeriesName )
        {
            AreaRecord condition = new AreaRecord();
            condition.SetBounds( 0, 0, 0, 0 );
            condition.__n5feceb66ffc86f38d952786c( m_builder );
            m_autoSeriesName = false;
        }

        m_builder.abrc( 4148 );
    }

    /// <summary>
    /// Writes a sub-block with index 0 whose body is built from a FormatRecordBuilder. append is
    /// true when called from the secondary block, and it then suppresses the formula-cell records.
    /// </summary>
    internal void WriteRowData( CellFormatSource barItemsFile, TokenKind5 serFormatFile, bool append )
    {
        SingleBytePacket toI = new SingleBytePacket( 0 );
        toI.__n5feceb66ffc86f38d952786c( m_builder );
        m_builder.abrc( 4147 );

        WriteMergeRange( 0, barItemsFile, serFormatFile );
        FormatRecordBuilder plotGroupFile = new FormatRecordBuilder( barItemsFile );
        plotGroupFile.__n5feceb66ffc86f38d952786c( m_builder );

        // WriteCellValue may start a kind-4 ParametersPacket through WriteSheetView, which the
        // m_autoTitle check at the end of this method closes.
        WriteSortState( barItemsFile );
        WriteCellValue( barItemsFile, serFormatFile );
        WritePrintSetup( barItemsFile );
        WriteValidation( barItemsFile );
        WritePageSetup( barItemsFile );
        WriteHeaderFooter( barItemsFile );

        if ( !append )
        {
            WriteFormulaCells( serFormatFile );
        }

        // When twg holds stored byte arrays, each becomes its own page-break record. Otherwise a
        // single page-break record is built from the source itself.
        if ( barItemsFile.twg != null )
        {
            for ( int i = 0; i < barItemsFile.twg.Count; i++ )
            {
                PageBreakRecord3 pageBreak = new PageBreakRecord3();
                pageBreak.pdd( (byte[])barItemsFile.twg[i] );
                pageBreak.__n5feceb66ffc86f38d952786c( m_builder );
            }
        }
        else
        {
            PageBreakRecord3 pageBreak = new PageBreakRecord3();
            pageBreak.pdd( barItemsFile );
            pageBreak.__n5feceb66ffc86f38d952786c( m_builder );
        }

        if ( m_autoTitle )
        {
            AreaRecord area = new AreaRecord();
            area.SetBounds( 4, 0, 0, 0 );
            area.__n5feceb66ffc86f38d952786c( m_builder );
            m_autoTitle = false;
        }

        m_builder.abrc( 4148 );
    }

    /// <summary>
    /// Writes a sub-block with the given index (0 or 1 from the callers) whose body starts with a
    /// CellValueWriter. WriteCellRecords may open kind-0 and kind-4 parameter packets; the kind-4
    /// one is closed at the end of this method and the kind-0 one by the enclosing block.
    /// </summary>
    private void WriteIndexedBlock( CellFormatSource barItemsFile,
        byte seriesN, TokenKind5 bookSubType, bool append )
    {
        SingleBytePacket toI = new SingleBytePacket( seriesN );
        toI.__n5feceb66ffc86f38d952786c( m_builder );
        m_builder.abrc( 4147 );

        CellValueWriter pGroup = new CellValueWriter();
        pGroup.WriteValue( barItemsFile );
        pGroup.__n5feceb66ffc86f38d952786c( m_builder );

        WriteCellRecords( barItemsFile );
        WriteSortState( barItemsFile );
        WriteStringValue( barItemsFile, bookSubType );
        WritePrintSetup( barItemsFile );
        WriteValidation( barItemsFile );
        WritePageSetup( barItemsFile );
        WriteHeaderFooter( barItemsFile );

        // Hyperlink records go only into the primary block and only for auto-shape kinds.
        if ( !append && ShapeCollection2.IsAutoShapeKind( bookSubType ) )
            WriteHyperlinks();

        if ( m_autoTitle )
        {
            AreaRecord area = new AreaRecord();
            area.SetBounds( 4, 0, 0, 0 );
            area.__n5feceb66ffc86f38d952786c( m_builder );
            m_autoTitle = false;
        }

        m_builder.abrc( 4148 );
    }

    /// <summary>
    /// Writes the sub-block with index 2. curve may be null; the helpers return early on null, and
    /// the font record is then written without properties.
    /// </summary>
    private void WriteTertiaryBlock( CellFormatSource curve, TokenKind5 serFormat )
    {
        SingleBytePacket toI = new SingleBytePacket( 2 );
        toI.__n5feceb66ffc86f38d952786c( m_builder );
        m_builder.abrc( 4147 );

        WriteMergeRange( 2, curve, serFormat );
        WriteSortState( curve );

        FontRecord4 ser = new FontRecord4( m_workbookImpl );
        if ( curve != null )
        {
            ser.WriteProperties( curve );
        }
        ser.__n5feceb66ffc86f38d952786c( m_builder );

        WritePrintSetup( curve );
        WriteValidation( curve );
        WritePageSetup( curve );
        WriteHeaderFooter( curve );

        m_builder.abrc( 4148 );
    }

    /// <summary>
    /// Writes nothing unless the kind is an auto-shape kind and rrd() is non-null. Otherwise it
    /// writes a header with tag 3, a frame from the formula info's osc(), and its fill style.
    /// </summary>
    internal void WriteFormulaCells( TokenKind5 adB )
    {
        if ( !ShapeCollection2.IsAutoShapeKind( adB ) )
        {
            return;
        }
        if ( m_chartFormatMain.rrd() == null )
        {
            return;
        }

        FormulaInfo af = m_chartFormatMain.rra();
        BlockHeader2 i1205 = new BlockHeader2( 3 );
        i1205.__n5feceb66ffc86f38d952786c( m_builder );
        SpritePacket ids1205 = new SpritePacket( _wbRecords.tdg(), _wbRecords.tdh() );
        ids1205.WriteFrame( af.osc(), false );
        ids1205.__n5feceb66ffc86f38d952786c( m_builder );
        WriteFillStyle( (AttrList)af );
    }

    /// <summary>
    /// Same sequence as WriteFormulaCells, gated on rqz() instead of the kind and taking its data
    /// from rqx().
    /// </summary>
    internal void WriteHyperlinks()
    {
        if ( m_chartFormatMain.rqz() == null )
            return;

        ColorLayer af = m_chartFormatMain.rqx();
        BlockHeader2 i1205 = new BlockHeader2( 3 );
        i1205.__n5feceb66ffc86f38d952786c( m_builder );
        SpritePacket ids1205 = new SpritePacket( _wbRecords.tdg(), _wbRecords.tdh() );
        ids1205.WriteFrame( af.osc(), false );
        ids1205.__n5feceb66ffc86f38d952786c( m_builder );
        WriteFillStyle( (AttrList)af );
    }

    /// <summary>
    /// When tzw() is false a tag-0 header and a default frame are written, which is the only case
    /// that writes output without source data. When tzw() holds, output follows only if tyx() is
    /// non-null, and then the frame is written with append = true.
    /// </summary>
    internal void WriteValidation( CellFormatSource curveGroup )
    {
        if ( curveGroup == null )
            return;

        if ( !curveGroup.tzw() )
        {
            BlockHeader2 i1205 = new BlockHeader2( 0 );
            i1205.__n5feceb66ffc86f38d952786c( m_builder );
            SpritePacket ids1205 = new SpritePacket( m_workbookImpl, _wbRecords.tdh() );
            ids1205.ApplyDefaults();
            ids1205.__n5feceb66ffc86f38d952786c( m_builder );
            return;
        }

        if ( curveGroup.tyx() != null )
        {
            BlockHeader2 i1205 = new BlockHeader2( 0 );
            i1205.__n5feceb66ffc86f38d952786c( m_builder );
            SpritePacket ids1205 = new SpritePacket( m_workbookImpl, _wbRecords.tdh() );
            ids1205.WriteFrame( curveGroup.tyw(), true );
            ids1205.__n5feceb66ffc86f38d952786c( m_builder );
        }
    }

    /// <summary>
    /// Writes an index value, taking it from fontInfo.xqm() when fontInfo is present. It returns
    /// with no output when fontInfo is null and index is -1.
    /// </summary>
    private void WriteValueIndex( FontInfo4 fontInfo, int index, int count, ArrayList items )
    {
        if ( fontInfo == null && index == -1 )
            return;

        if ( fontInfo != null )
        {
            index = fontInfo.xqm();
        }

        // With no item list a single ValuePacket holds the index.
        if ( items == null )
        {
            ValuePacket packet = new ValuePacket( index );
            packet.__n5feceb66ffc86f38d952786c( m_builder );
            return;
        }

        RangeReader fbi = new RangeReader();
        // mzt returns -1 when it finds no existing entry for the index. Then the index packet is
        // followed by the RangeReader's own record; otherwise only the returned position is
        // written.
        int fbi2ObjectIdx = fbi.mzt( count, index, items );

        if ( fbi2ObjectIdx != -1 )
        {
            ValuePacket fbi8 = new ValuePacket( fbi2ObjectIdx );
            fbi8.__n5feceb66ffc86f38d952786c( m_builder );
            return;
        }

        ValuePacket fbi2 = new ValuePacket( index );
        fbi2.__n5feceb66ffc86f38d952786c( m_builder );
        fbi.__n5feceb66ffc86f38d952786c( m_builder );
    }

    /// <summary>
    /// serGroup must be non-null because tyv() is called on it directly. The section is written
    /// only when the cell info has non-empty text or adyh() holds.
    /// </summary>
    internal void WriteConditionalFormats( CellFormatSource serGroup )
    {
        CellInfo3 ser = serGroup.tyv();
        if ( ser == null )
            return;

        bool hasText = ser.adyd() != null && ser.adyd() != "";
        if ( !hasText && !ser.adyh() )
            return;

        CellWriter2 objCreator = new CellWriter2( m_workbookImpl );
        objCreator.anbt( ser );
        objCreator.__n5feceb66ffc86f38d952786c( m_builder );

        m_builder.abrc( 4147 );

        // A layout record is written only when rlr() or rlt() is non-zero, so a default position
        // of 0,0 produces none.
        if ( ser.rlr() != 0 || ser.rlt() != 0 )
        {
            PlotAreaRecord formatsList = new PlotAreaRecord( false );
            formatsList.WriteLayout( ser );
            formatsList.__n5feceb66ffc86f38d952786c( m_builder );
        }

        // The text length is passed as the count, for example 5 for a five-character text, and 0
        // when there is no text.
        WriteValueIndex( ser.rlc(), ser.rld(), hasText ? ser.adyd().Length : 0, ser.adyb() );

        EndRecord catLab = new EndRecord();
        catLab.alhl();
        catLab.__n5feceb66ffc86f38d952786c( m_builder );

        if ( hasText )
        {
            StringRecord5 text = new StringRecord5( m_workbookImpl, ser.adyd() );
            text.__n5feceb66ffc86f38d952786c( m_builder );
        }

        if ( ser.adyl() )
        {
            WriteBookXf( (BlockContext)ser, true );
        }

        BlockRecord wrap = new BlockRecord();
        ProtectionMode titlePos = serGroup.tyc();
        // Maps protection mode 0 to 3, 1 to 2 and 2 to 7. Any other mode leaves the record unset,
        // but it is still written.
        switch ( titlePos )
        {
            case (ProtectionMode)0:
                wrap.aynf( (byte)3 );
                break;
            case (ProtectionMode)1:
                wrap.aynf( (byte)2 );
                break;
            case (ProtectionMode)2:
                wrap.aynf( (byte)7 );
                break;
        }
        wrap.__n5feceb66ffc86f38d952786c( m_builder );

        m_builder.abrc( 4148 );
    }

    /// <summary>
    /// For kinds 69 to 72 the range is first set from the workbook kind and v8type. Source data,
    /// when present, is then applied on top, and the record is always written.
    /// </summary>
    private void WriteMergeRange( int v8type, CellFormatSource ser, TokenKind5 serFormat )
    {
        MergeRange defineName = new MergeRange();
        switch ( serFormat )
        {
            case (TokenKind5)69:
            case (TokenKind5)70:
            case (TokenKind5)71:
            case (TokenKind5)72:
                defineName.pdg( m_workbookImpl, v8type );
                break;
        }
        if ( ser != null )
        {
            defineName.pdg( ser );
        }
        defineName.__n5feceb66ffc86f38d952786c( m_builder );
    }

    /// <summary>
    /// Needs more than one entry in rpz(). A true result from mkp() decides at once; otherwise
    /// rqg().tzw() must hold. In that last case it also marks rpz() entry 0 through aujl(true), so
    /// the call is not free of side effects.
    /// </summary>
    internal bool HasSelection()
    {
        if ( m_chartFormatMain.rpz().Count <= 1 )
            return false;

        if ( m_chartFormatMain.rni.mkp() )
            return true;

        if ( !m_chartFormatMain.rqg().tzw() )
            return false;

        m_chartFormatMain.rpz().aksv( 0 ).aujl( true );
        return true;
    }

    /// <summary>
    /// Writes 4166 and 2, then 2 when a secondary block will follow and 1 otherwise.
    /// </summary>
    private void WriteBlockStart()
    {
        m_builder.abrb( 4166 );
        m_builder.abrb( 2 );

        if ( HasSelection() )
        {
            m_builder.abrb( 2 );
            return;
        }
        m_builder.abrb( 1 );
    }

    /// <summary>
    /// Writes 4161, 18, the block index, and four values from rqc(). When the last two of those
    /// values sum to zero, it first clears a set of layout flags and flushes any pending rsd()
    /// snapshot.
    /// </summary>
    private void WriteBlockInfo( int fbiPos )
    {
        m_builder.abrb( 4161 );
        m_builder.abrb( 18 );
        m_builder.abrc( (short)fbiPos );

        // For example, abbq() = 0 and the second value = 0 give a sum of 0, so the flags are reset
        // before the four values are written.
        if ( m_chartFormatMain.rqc().abbq() +
            m_chartFormatMain.rqc().__n4e07408562bedb8b60ce05c1() == 0 )
        {
            m_chartFormatMain.rpf( false, false );
            m_chartFormatMain.rqc().rlj( false );
            m_chartFormatMain.rqc().rll( false );
            m_chartFormatMain.rqc().rln( false );
            m_chartFormatMain.rqc().rmb( false );
            m_chartFormatMain.rqc().rki( false );

            if ( m_chartFormatMain.rsd() != null )
            {
                // The builder's current abrc() value is saved, the snapshot's ayav is handed to it
                // before the snapshot serializes, and the saved value is restored afterwards. The
                // snapshot is then cleared through rpf(null).
                long pos = m_builder.abrc();
                m_builder.abrc( m_chartFormatMain.rsd().ayav );
                m_chartFormatMain.rsd().ayaw( m_chartFormatMain );
                m_chartFormatMain.rsd().__n5feceb66ffc86f38d952786c( m_builder );
                m_builder.abrc( pos );
                m_chartFormatMain.rpf( (DocumentSnapshot)null );
            }
        }

        m_builder.abrc( m_chartFormatMain.rqc().__nd4735e3a265e16eee03f5971() );
        m_builder.abrc( m_chartFormatMain.rqc().abbo() );
        m_builder.abrc( m_chartFormatMain.rqc().abbq() );
        m_builder.abrc( m_chartFormatMain.rqc().__n4e07408562bedb8b60ce05c1() );
    }

    /// <summary>
    /// Writes a tag-1 header and frame only when tzx() is non-null and tzy().argv() holds.
    /// </summary>
    internal void WritePageSetup( CellFormatSource ser )
    {
        if ( ser == null )
            return;
        if ( ser.tzx() == null )
            return;

        if ( ser.tzy().argv() )
        {
            BlockHeader2 i1349 = new BlockHeader2( 1 );
            i1349.__n5feceb66ffc86f38d952786c( m_builder );
            SpritePacket refsList = new SpritePacket( m_workbookImpl, _wbRecords.tdh() );
            refsList.WriteFrame( ser.tzy(), false );
            refsList.__n5feceb66ffc86f38d952786c( m_builder );
        }
    }

    /// <summary>
    /// Writes a tag-2 header and frame only when tyd() is non-null and tzz().argv() holds.
    /// </summary>
    internal void WriteHeaderFooter( CellFormatSource ser )
    {
        if ( ser == null )
            return;
        if ( ser.tyd() == null )
            return;

        if ( ser.tzz().argv() )
        {
            BlockHeader2 i1349 = new BlockHeader2( 2 );
            i1349.__n5feceb66ffc86f38d952786c( m_builder );
            SpritePacket refsList = new SpritePacket( m_workbookImpl, _wbRecords.tdh() );
            refsList.WriteFrame( ser.tzz(), false );
            refsList.__n5feceb66ffc86f38d952786c( m_builder );
        }
    }

    /// <summary>
    /// A count of zero from tzo() means there is nothing to write. Otherwise it opens the kind-0
    /// and kind-4 parameter packets if they are not already open, and records that in both flags
    /// for the closing AreaRecords.
    /// </summary>
    internal void WriteCellRecords( CellFormatSource curveGroup )
    {
        if ( (int)curveGroup.tzo() == 0 )
            return;

        ParametersPacket i2145_a;
        if ( !m_autoSeriesName )
        {
            i2145_a = new ParametersPacket();
            // The third parameter is 0 when uaa() holds and 1 otherwise.
            i2145_a.WriteParameters( 0, 0, curveGroup.uaa() ? 0 : 1, 0 );
            i2145_a.__n5feceb66ffc86f38d952786c( m_builder );
            m_autoSeriesName = true;
        }

        if ( !m_autoTitle )
        {
            i2145_a = new ParametersPacket();
            i2145_a.WriteParameters( 4, 0, 0, 0 );
            i2145_a.__n5feceb66ffc86f38d952786c( m_builder );
            m_autoTitle = true;
        }

        SheetOffsetRecord i2057 = new SheetOffsetRecord();
        i2057.bbkt( curveGroup.tzq(), curveGroup.tzo() );
        i2057.__n5feceb66ffc86f38d952786c( m_builder );

        ChartShape gData = curveGroup.tyl();
        // Without chart-shape data only the offset record is written. The list header 16 and its
        // closing byte value 16 are then both skipped, so they stay paired.
        if ( gData == null )
            return;

        ListHeaderRecord ids2150b = new ListHeaderRecord();
        ids2150b.abpx( 16 );
        ids2150b.__n5feceb66ffc86f38d952786c( m_builder );

        // One CellBlockRecord2 is reused: each algr or algs call reconfigures it, and the
        // serialize call that follows writes the current configuration.
        CellBlockRecord2 i2151 = new CellBlockRecord2();
        i2151.algr( curveGroup, gData, _wbRecords.tdg() );
        i2151.__n5feceb66ffc86f38d952786c( m_builder );
        i2151.algs();
        i2151.__n5feceb66ffc86f38d952786c( m_builder );
        i2151.algr( gData );
        i2151.__n5feceb66ffc86f38d952786c( m_builder );

        // This algr overload reports whether there is anything to write; the record is serialized
        // only when it returns true.
        if ( i2151.algr( gData.rlc(), gData.rld() ) )
        {
            i2151.__n5feceb66ffc86f38d952786c( m_builder );
        }

        i2151.algr( gData.apjd );
        i2151.__n5feceb66ffc86f38d952786c( m_builder );

        if ( gData.apjg() != null && gData.apjg().Length != 0 )
        {
            i2151.algr( _wbRecords.tdg(), gData.apjg() );
            i2151.__n5feceb66ffc86f38d952786c( m_builder );
        }

        // The extended group of records is written only when rma() is false and apjn() holds.
        if ( !gData.rma() && gData.apjn() )
        {
            i2151.algr( gData.rlm(), (BlockContext)gData );
            i2151.__n5feceb66ffc86f38d952786c( m_builder );
            i2151.algs();
            i2151.__n5feceb66ffc86f38d952786c( m_builder );
            i2151.algr( gData.rky(), _wbRecords.tdg(), _wbRecords.tdh() );
            i2151.__n5feceb66ffc86f38d952786c( m_builder );
            i2151.algr( gData.rla(), _wbRecords.tdg(), _wbRecords.tdh() );
            i2151.__n5feceb66ffc86f38d952786c( m_builder );
            i2151.algr( gData.rla(), _wbRecords.tdh(), m_builder );
            i2151.algt();
            i2151.__n5feceb66ffc86f38d952786c( m_builder );
        }

        i2151.algr();
        i2151.__n5feceb66ffc86f38d952786c( m_builder );
        i2151.algt();
        i2151.__n5feceb66ffc86f38d952786c( m_builder );

        ByteValuePacket i2153 = new ByteValuePacket();
        i2153.SetByteValue( 16 );
        i2153.__n5feceb66ffc86f38d952786c( m_builder );
    }

    /// <summary>
    /// For the kinds listed, a font record is written, carrying properties only when tze() holds.
    /// Every other kind goes through WriteSheetView, which may also open parameter packets.
    /// </summary>
    internal void WriteCellValue( CellFormatSource ser, TokenKind5 serFormat )
    {
        switch ( serFormat )
        {
            case (TokenKind5)12:
            case (TokenKind5)13:
            case (TokenKind5)60:
            case (TokenKind5)61:
            case (TokenKind5)62:
            case (TokenKind5)63:
            case (TokenKind5)64:
            case (TokenKind5)69:
            case (TokenKind5)70:
            case (TokenKind5)71:
            case (TokenKind5)72:
                FontRecord4 tb2 = new FontRecord4( m_workbookImpl );
                if ( ser.tze() )
                {
                    tb2.WriteProperties( ser );
                }
                tb2.__n5feceb66ffc86f38d952786c( m_builder );
                break;

            default:
                WriteSheetView( ser );
                break;
        }
    }

    /// <summary>
    /// Writes a font record only when tze() holds; otherwise it writes nothing.
    /// </summary>
    internal void WriteStringValue( CellFormatSource ser, TokenKind5 serFormat )
    {
        if ( ser.tze() )
        {
            FontRecord4 tb2 = new FontRecord4( m_workbookImpl );
            tb2.WriteProperties( ser );
            tb2.__n5feceb66ffc86f38d952786c( m_builder );
        }
    }

    /// <summary>
    /// Passes count 0 and no item list, so WriteValueIndex writes at most a single index packet.
    /// </summary>
    internal void WritePrintSetup( CellFormatSource graphType )
    {
        if ( graphType == null )
            return;
        if ( graphType.tzk() == null )
            return;

        WriteValueIndex( graphType.tzk().ResolveRecords(), graphType.tzk().ActiveIndex, 0, null );
    }

    /// <summary>
    /// Resets m_autoTitle first, so a kind-4 packet counts as open only when this call emits one. A
    /// missing view state counts as zoom 100.
    /// </summary>
    internal void WriteSheetView( CellFormatSource ser )
    {
        int xType;
        ViewState adO = ser.tzk();

        m_autoTitle = false;
        if ( adO != null )
            xType = adO.ZoomPercent;
        else
        {
            xType = 100;
        }

        // The extra records are written when zoom is not 100 or when tyj() is 1 and tzl() is
        // false. For example, zoom 150 qualifies, while zoom 100 with tzl() true does not.
        if ( xType != 100 || ( ser.tyj() == 1 && !ser.tzl() ) )
        {
            m_autoTitle = true;
            ParametersPacket i2145_a = new ParametersPacket();
            // The same ParametersPacket instance is reused for the kind-0 packet, written only if
            // none is open yet, and then for the kind-4 packet.
            if ( !m_autoSeriesName )
            {
                i2145_a.WriteParameters( 0, 0, ser.uaa() ? 0 : 1, 0 );
                i2145_a.__n5feceb66ffc86f38d952786c( m_builder );
                m_autoSeriesName = true;
            }

            i2145_a.WriteParameters( 4, 0, 0, 0 );
            i2145_a.__n5feceb66ffc86f38d952786c( m_builder );
            AutoFilterRecord3 fee = new AutoFilterRecord3();
            fee.bbli( xType, ser.tzl() );
            fee.__n5feceb66ffc86f38d952786c( m_builder );
        }

        FontRecord4 tb2 = new FontRecord4( m_workbookImpl );
        tb2.WriteProperties( ser );
        tb2.__n5feceb66ffc86f38d952786c( m_builder );
    }

    /// <summary>
    /// A source counts as empty when tzo() is 0 or tzq() is false, and the method writes nothing
    /// when both are empty. An index of -1 marks an absent side.
    /// </summary>
    internal void WriteRangeMerge( CellFormatSource curveSer, CellFormatSource curveGroup )
    {
        bool serEmpty = (int)curveSer.tzo() == 0 || !curveSer.tzq();
        bool groupEmpty = (int)curveGroup.tzo() == 0 || !curveGroup.tzq();
        if ( serEmpty && groupEmpty )
            return;

        int curStrRef = -1;
        int curNumRefs = -1;

        if ( !serEmpty )
        {
            // The index is rld() when rlc() is null, and otherwise xqm() of the object from
            // __n2c624232cdd221771294dfbb().
            if ( curveSer.tzp().rlc() == null )
                curStrRef = curveSer.tzp().rld();
            else
                curStrRef = curveSer.tzp().__n2c624232cdd221771294dfbb().xqm();
        }

        if ( !groupEmpty )
        {
            if ( curveGroup.tzp().rlc() == null )
                curNumRefs = curveGroup.tzp().rld();
            else
                curNumRefs = curveGroup.tzp().__n2c624232cdd221771294dfbb().xqm();
        }

        GroupRecord base4 = new GroupRecord();
        base4.asam( curStrRef, curNumRefs );
        base4.__n5feceb66ffc86f38d952786c( m_builder );
        // List header 17 is paired with the closing byte value 17 at the end of the method.
        ListHeaderRecord statement = new ListHeaderRecord();
        statement.abpx( 17 );
        statement.__n5feceb66ffc86f38d952786c( m_builder );
        CellBlockRecord2 ipo = new CellBlockRecord2();

        if ( curStrRef != -1 )
        {
            ipo.algr( curveSer.tzp().__n2c624232cdd221771294dfbb(), _wbRecords.tdg() );
            ipo.__n5feceb66ffc86f38d952786c( m_builder );
            if ( curveSer.tzp().rkm() )
            {
                ipo.algr( (CellEntry)curveSer.tzp().__n2c624232cdd221771294dfbb().xqo() );
                ipo.__n5feceb66ffc86f38d952786c( m_builder );
            }
        }

        if ( curNumRefs != -1 )
        {
            ipo.algr( curveGroup.tzp().__n2c624232cdd221771294dfbb(), _wbRecords.tdg() );
            ipo.__n5feceb66ffc86f38d952786c( m_builder );
            if ( curveGroup.tzp().rkm() )
            {
                ipo.algr( (CellEntry)curveGroup.tzp().__n2c624232cdd221771294dfbb().xqo() );
                ipo.__n5feceb66ffc86f38d952786c( m_builder );
            }
        }

        ByteValuePacket mar = new ByteValuePacket();
        mar.SetByteValue( 17 );
        mar.__n5feceb66ffc86f38d952786c( m_builder );
    }

    /// <summary>
    /// A non-empty Label takes precedence: its value comes from ReadSecond(). Without one, Second
    /// is written only when non-zero, so a zero Second with no label writes nothing.
    /// </summary>
    internal void WriteSortState( CellFormatSource graphType )
    {
        if ( graphType == null )
            return;
        if ( graphType.tzk() == null )
            return;

        ViewState adO = graphType.tzk();
        if ( adO.Label != null && adO.Label != "" )
        {
            ushort xType = (ushort)adO.ReadSecond();
            m_builder.abrb( 4174 );
            m_builder.abrb( 2 );
            m_builder.abrc( xType );
            return;
        }

        if ( adO.Second != 0 )
        {
            m_builder.abrb( 4174 );
            m_builder.abrb( 2 );
            m_builder.abrc( (ushort)adO.Second );
        }
    }

    /// <summary>
    /// rni must hold at least one group, because mkq(0) is used without a check.
    /// </summary>
    private bool IsFirstGroupFlagged()
    {
        return m_chartFormatMain.rni.mkq( 0 ).akvb();
    }

    /// <summary>
    /// Writes one group: a sequence header, an opened section, the record chosen by the group's
    /// kind, optional trailing records, and the close. Any kind not listed throws FormulaException,
    /// leaving the section opened but not closed.
    /// </summary>
    private void WriteCellData( CellData curveGroupsItem, bool append )
    {
        TokenKind5 seriesHeader = curveGroupsItem.akux();
        SheetInfoRecord ppSeries = new SheetInfoRecord();
        ppSeries.SetSequence( curveGroupsItem.akuz() );
        if ( curveGroupsItem.akvr() )
        {
            ppSeries.MarkFlagged();
        }
        ppSeries.__n5feceb66ffc86f38d952786c( m_builder );
        m_builder.abrc( 4147 );

        switch ( seriesHeader )
        {
            case (TokenKind5)0: case (TokenKind5)1: case (TokenKind5)2:
            case (TokenKind5)3: case (TokenKind5)4: case (TokenKind5)5:
            {
                RowHeightRecord dtFg = new RowHeightRecord();
                dtFg.alhj( seriesHeader );
                dtFg.__n5feceb66ffc86f38d952786c( m_builder );
                WriteDrawingIfAutoShape();
                break;
            }

            case (TokenKind5)6: case (TokenKind5)7: case (TokenKind5)8:
            case (TokenKind5)9: case (TokenKind5)10: case (TokenKind5)11:
            case (TokenKind5)14: case (TokenKind5)15: case (TokenKind5)16:
            case (TokenKind5)17: case (TokenKind5)18: case (TokenKind5)19:
            case (TokenKind5)20:
            {
                PacketHeader header = new PacketHeader( m_workbookImpl, curveGroupsItem.akvu(), curveGroupsItem.akvk() );
                header.SetFlags( seriesHeader, curveGroupsItem.akwb() );
                header.__n5feceb66ffc86f38d952786c( m_builder );
                WriteDrawingIfAutoShape();
                break;
            }

            case (TokenKind5)12: case (TokenKind5)13:
            case (TokenKind5)60: case (TokenKind5)61: case (TokenKind5)62:
            case (TokenKind5)63: case (TokenKind5)64:
            {
                HeaderPacket2 headerPacket = new HeaderPacket2( m_workbookImpl, curveGroupsItem );
                headerPacket.__n5feceb66ffc86f38d952786c( m_builder );
                break;
            }

            case (TokenKind5)21: case (TokenKind5)22: case (TokenKind5)23:
            case (TokenKind5)24: case (TokenKind5)25: case (TokenKind5)26:
            case (TokenKind5)27: case (TokenKind5)28: case (TokenKind5)29:
            case (TokenKind5)30: case (TokenKind5)31: case (TokenKind5)32:
            case (TokenKind5)33: case (TokenKind5)34:
            case (TokenKind5)50: case (TokenKind5)51: case (TokenKind5)52:
            case (TokenKind5)53: case (TokenKind5)54: case (TokenKind5)55:
            case (TokenKind5)56:
            {
                PacketHeader header = new PacketHeader( m_workbookImpl, curveGroupsItem.akvu(), m_chartFormatMain.rqt() );
                header.SetFlags( seriesHeader, curveGroupsItem.akwb() );
                header.__n5feceb66ffc86f38d952786c( m_builder );
                WriteDrawingIfAutoShape();
                break;
            }

            case (TokenKind5)35: case (TokenKind5)36:
            case (TokenKind5)44: case (TokenKind5)47:
            {
                StatusFlagsPacket objL = new StatusFlagsPacket( curveGroupsItem );
                objL.__n5feceb66ffc86f38d952786c( m_builder );
                break;
            }

            case (TokenKind5)37: case (TokenKind5)38: case (TokenKind5)39:
            case (TokenKind5)40: case (TokenKind5)41: case (TokenKind5)42:
            case (TokenKind5)43:
            {
                BorderRecord ddData = new BorderRecord();
                ddData.WriteBorderStyle( curveGroupsItem.akux() );
                ddData.__n5feceb66ffc86f38d952786c( m_builder );
                WriteDrawingIfAutoShape();
                break;
            }

            case (TokenKind5)45: case (TokenKind5)48:
            {
                StatusFlagsPacket objL = new StatusFlagsPacket( curveGroupsItem );
                objL.__n5feceb66ffc86f38d952786c( m_builder );
                WriteDrawingIfAutoShape();
                break;
            }

            case (TokenKind5)46: case (TokenKind5)49:
            {
                ObjectAnchor gDataLabels = new ObjectAnchor( curveGroupsItem );
                gDataLabels.__n5feceb66ffc86f38d952786c( m_builder );
                // Any extra bytes in aktg follow as 4199, their length as a short, and then the
                // bytes themselves.
                if ( curveGroupsItem.aktg != null )
                {
                    m_builder.abrc( (short)4199 );
                    m_builder.abrc( (short)curveGroupsItem.aktg.Length );
                    m_builder.abrc( curveGroupsItem.aktg );
                }
                break;
            }

            case (TokenKind5)57: case (TokenKind5)58:
            {
                ChartAnchorRecord srObject = new ChartAnchorRecord( curveGroupsItem );
                srObject.__n5feceb66ffc86f38d952786c( m_builder );
                break;
            }

            case (TokenKind5)59:
            {
                ModeStatePacket ser2 = new ModeStatePacket( curveGroupsItem );
                ser2.__n5feceb66ffc86f38d952786c( m_builder );
                break;
            }

            case (TokenKind5)69: case (TokenKind5)70:
            case (TokenKind5)71: case (TokenKind5)72:
            {
                FlagsPacket curveText = new FlagsPacket();
                curveText.ApplyFlags( seriesHeader, curveGroupsItem );
                curveText.__n5feceb66ffc86f38d952786c( m_builder );
                WriteDrawingIfAutoShape();
                break;
            }

            default:
                throw new FormulaException( (ErrorCode3)0,
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b( "弢暔濄矆禈肊觌遌瀎", 15 ) );
        }

        // The print block depends on the context's rqf() count, not on the group being written, so
        // it appears in every group when that count is non-zero.
        if ( (int)m_chartFormatMain.rqf().tzo() != 0 )
        {
            PrintBlock frm = new PrintBlock();
            frm.aynh();
            frm.__n5feceb66ffc86f38d952786c( m_builder );
        }

        // The layout block needs both the context's rqo() flag and append, which the callers set
        // only for group 0.
        if ( m_chartFormatMain.rqo() && append )
        {
            WriteLayoutBlock();
        }

        if ( curveGroupsItem.akvn() )
        {
            WriteStyleBundles( curveGroupsItem );
        }

        // Attributes are written in the order 3, 2, 0, 1. Attribute 3 is written only for group
        // kinds.
        if ( curveGroupsItem.akwd() && ShapeCollection2.IsGroupKind( seriesHeader ) )
        {
            WriteAttribute( 3, curveGroupsItem.akwf() );
        }

        if ( curveGroupsItem.akvg() )
        {
            WriteAttribute( 2, curveGroupsItem.akuy() );
        }

        if ( curveGroupsItem.akvj() )
        {
            WriteAttribute( 0, curveGroupsItem.akvm() );
        }

        if ( curveGroupsItem.akvd() )
        {
            WriteAttribute( 1, curveGroupsItem.akvf() );
        }

        // Only the kinds listed get a descriptor section before the group is closed.
        switch ( seriesHeader )
        {
            case (TokenKind5)13:
            case (TokenKind5)21: case (TokenKind5)22: case (TokenKind5)23:
            case (TokenKind5)24: case (TokenKind5)25: case (TokenKind5)26:
            case (TokenKind5)27: case (TokenKind5)28: case (TokenKind5)29:
            case (TokenKind5)30: case (TokenKind5)31: case (TokenKind5)32:
            case (TokenKind5)33: case (TokenKind5)34:
            case (TokenKind5)36: case (TokenKind5)37: case (TokenKind5)38:
            case (TokenKind5)39:
            case (TokenKind5)47: case (TokenKind5)48:
            case (TokenKind5)50: case (TokenKind5)51: case (TokenKind5)52:
            case (TokenKind5)53: case (TokenKind5)54: case (TokenKind5)55:
            case (TokenKind5)56: case (TokenKind5)57:
            case (TokenKind5)60: case (TokenKind5)61: case (TokenKind5)62:
            case (TokenKind5)64:
                WriteDescriptor( curveGroupsItem );
                break;
        }

        m_builder.abrc( 4148 );
    }

    /// <summary>
    /// Writes the kind byte and then the attribute frame, with no section markers.
    /// </summary>
    private void WriteAttribute( byte kind, AttributeRecord attribute )
    {
        BytePacket packet = new BytePacket( kind );
        packet.__n5feceb66ffc86f38d952786c( m_builder );
        SpritePacket refsList = new SpritePacket( m_workbookImpl, _wbRecords.tdh() );
        refsList.WriteFrame( attribute, false );
        refsList.__n5feceb66ffc86f38d952786c( m_builder );
    }

    /// <summary>
    /// Keyed on the context's kind from rpx(), not the group's kind.
    /// </summary>
    private void WriteDrawingIfAutoShape()
    {
        if ( !ShapeCollection2.IsAutoShapeKind( m_chartFormatMain.rpx() ) )
            return;

        DrawingRecord3 drawing = new DrawingRecord3();
        drawing.yjo( m_chartFormatMain );
        drawing.__n5feceb66ffc86f38d952786c( m_builder );
    }

    /// <summary>
    /// Writes two sections of the same shape, from akvp() and then akvq(). Each holds a count, a
    /// border frame, a fill pattern and an optional fill reference, and uses block kind 5 rather
    /// than m_workbookImpl.
    /// </summary>
    private void WriteStyleBundles( CellData series )
    {
        CountPacket count = new CountPacket( series.akvk() );
        count.__n5feceb66ffc86f38d952786c( m_builder );
        m_builder.abrc( 4147 );

        StyleBundle bundle = series.akvp();
        SpritePacket sprite = new SpritePacket( (BlockKind3)5, _wbRecords.tdh() );
        // In the first bundle, borders are written only when CurrentBorders() is non-null. The
        // second bundle writes them whenever the bundle exists, and a frame record is written
        // either way.
        if ( bundle != null && bundle.CurrentBorders() != null )
        {
            sprite.WriteFrame( bundle.Borders(), false );
        }
        sprite.__n5feceb66ffc86f38d952786c( m_builder );

        FillPatternRecord fill = new FillPatternRecord( (BlockKind3)5, _wbRecords.tdh() );
        if ( bundle != null )
        {
            fill.Style = bundle.Format();
        }
        fill.__n5feceb66ffc86f38d952786c( m_builder );
        if ( bundle != null )
        {
            WriteFillReference( bundle.Format(), fill.UsesPalette );
        }
        m_builder.abrc( 4148 );

        count = new CountPacket( series.akvk() );
        count.__n5feceb66ffc86f38d952786c( m_builder );
        m_builder.abrc( 4147 );

        bundle = series.akvq();
        sprite = new SpritePacket( (BlockKind3)5, _wbRecords.tdh() );
        if ( bundle != null )
        {
            sprite.WriteFrame( bundle.Borders(), false );
        }
        sprite.__n5feceb66ffc86f38d952786c( m_builder );

        fill = new FillPatternRecord( (BlockKind3)5, _wbRecords.tdh() );
        if ( bundle != null )
        {
            fill.Style = bundle.Format();
        }
        fill.__n5feceb66ffc86f38d952786c( m_builder );
        if ( bundle != null )
        {
            WriteFillReference( bundle.Format(), fill.UsesPalette );
        }
        m_builder.abrc( 4148 );
    }

    private void WriteEndMarker( TokenKind5 kind )
    {
        EndMarker seriesColour = new EndMarker();
        seriesColour.yjs( kind );
        seriesColour.__n5feceb66ffc86f38d952786c( m_builder );
    }

    /// <summary>
    /// Writes the descriptor and its end marker inside a section. With no node state the section is
    /// closed at once; otherwise each non-null part adds one record.
    /// </summary>
    private void WriteDescriptor( CellData series )
    {
        DescriptorRecord descriptor = new DescriptorRecord();
        descriptor.pdc( series.akux() );
        descriptor.__n5feceb66ffc86f38d952786c( m_builder );
        m_builder.abrc( 4147 );
        WriteEndMarker( series.akux() );

        NodeState state = series.akuq();
        if ( state == null )
        {
            m_builder.abrc( 4148 );
            return;
        }

        if ( state.NodeSetProperty() != null )
        {
            SpritePacket refsList = new SpritePacket( m_workbookImpl, _wbRecords.tdh() );
            refsList.WriteFrame( state.NodeSetProperty(), false );
            refsList.__n5feceb66ffc86f38d952786c( m_builder );
        }

        if ( state.NodeList() != null )
        {
            FillPatternRecord fill = new FillPatternRecord( m_workbookImpl, _wbRecords.tdh() );
            fill.Style = state.NodeList();
            fill.__n5feceb66ffc86f38d952786c( m_builder );
        }

        if ( state.Handler() != null )
        {
            ListMarker marker = new ListMarker();
            marker.appp( state.Handler() );
            marker.__n5feceb66ffc86f38d952786c( m_builder );
        }

        // The flags packet is written only when at least one of the two flags is set, and its
        // middle flag is always false.
        if ( state.IsRetained() || state.IsFlagged() )
        {
            ThreeFlagPacket flags = new ThreeFlagPacket( state.IsRetained(), false, state.IsFlagged() );
            flags.__n5feceb66ffc86f38d952786c( m_builder );
        }

        if ( state.ValueBindingProperty() != null )
        {
            ReferenceRecord2 reference = new ReferenceRecord2( _wbRecords.tdg(), _wbRecords.tdh() );
            reference.rzt( state.ValueBindingProperty(), 0 );
            reference.__n5feceb66ffc86f38d952786c( m_builder );
        }

        m_builder.abrc( 4148 );
    }

    /// <summary>
    /// Writes print settings and a nested layout section. It may add a BlockMarker section when
    /// rma() is false and byte payloads from abch/abci wrapped by a kind-9 parameter pair.
    /// </summary>
    private void WriteLayoutBlock()
    {
        BlockContext layout = m_chartFormatMain.rqk();
        PrintSettings settings = new PrintSettings( m_workbookImpl );
        if ( layout != null )
        {
            settings.algu( m_chartFormatMain.rqk() );
        }
        // The settings always take the layout state byte from rpe(), whether or not rqk() supplied
        // a layout.
        settings.algu( (byte)(int)m_chartFormatMain.rpe().GetState() );
        settings.__n5feceb66ffc86f38d952786c( m_builder );
        m_builder.abrc( 4147 );

        int[] position = null;
        // The position record is written, and its computed position kept for the checksum, only
        // when rlh() or rlm() is false. Otherwise position stays null.
        if ( !m_chartFormatMain.rqk().rlh() || !m_chartFormatMain.rqk().rlm() )
        {
            PlotAreaRecord plotArea = new PlotAreaRecord( true );
            position = plotArea.ComputePosition( m_chartFormatMain.rpe() );
            plotArea.__n5feceb66ffc86f38d952786c( m_builder );
        }

        CellWriter2 cfg = new CellWriter2( m_workbookImpl );
        // anbt returns an int array whose first five entries are used later for the abci branch.
        int[] list = cfg.anbt( (BlockContext)m_chartFormatMain.rpe() );
        cfg.__n5feceb66ffc86f38d952786c( m_builder );
        m_builder.abrc( 4147 );

        PlotAreaRecord str = new PlotAreaRecord( false );
        str.__n5feceb66ffc86f38d952786c( m_builder );

        WriteValueIndex( m_chartFormatMain.rpe().rlc(), m_chartFormatMain.rpe().rld(), 0, null );

        EndRecord mpc = new EndRecord();
        mpc.alhl();
        mpc.__n5feceb66ffc86f38d952786c( m_builder );

        m_builder.abrc( 4148 );

        if ( !m_chartFormatMain.rqk().rma() )
        {
            BlockMarker ids2429;
            // Chooses marker 3 when rlm() holds and 2 otherwise, matching WriteBookXf, but the
            // frame here is always written with append = false.
            if ( layout.rlm() )
            {
                ids2429 = new BlockMarker( 3 );
            }
            else
            {
                ids2429 = new BlockMarker( 2 );
            }
            ids2429.upr( layout );
            ids2429.__n5feceb66ffc86f38d952786c( m_builder );
            m_builder.abrc( 4147 );

            SpritePacket refsList = new SpritePacket( m_workbookImpl, _wbRecords.tdh() );
            refsList.WriteFrame( layout.rky(), false );
            refsList.__n5feceb66ffc86f38d952786c( m_builder );
            WriteFillStyle( layout.rla() );
            m_builder.abrc( 4148 );
        }

        ChartLayoutInfo curveParser = m_chartFormatMain.rpe();
        // A ParametersPacket of kind 9 opens this part and the AreaRecord with bounds 9 closes it.
        // It is written only when at least one payload is present.
        if ( curveParser.abch != null || curveParser.abci != null )
        {
            ParametersPacket parameters = new ParametersPacket();
            parameters.WriteParameters( 9, 1, 0, 0 );
            parameters.__n5feceb66ffc86f38d952786c( m_builder );

            if ( curveParser.abch != null )
            {
                // The checksum is stored into abch itself at bytes 12 to 15, so abch must be at
                // least 16 bytes long, or Array.Copy throws.
                int calcSum = ComputeChecksum( curveParser, position );

                Array.Copy( BitConverter.GetBytes( calcSum ), 0, curveParser.abch, 12, 4 );
                int size = curveParser.abch.Length;
                byte[] by = new byte[size + 4];
                by[0] = 0x9d;
                by[1] = 0x08;
                // Bytes 2 and 3 hold the payload length, taken from the first two bytes of the
                // int, which are the low bytes on little-endian platforms. For example, a 20-byte
                // payload gives a 24-byte buffer with bytes 2 and 3 set to 20 and 0.
                Array.Copy( BitConverter.GetBytes( size ), 0, by, 2, 2 );
                Array.Copy( curveParser.abch, 0, by, 4, size );
                m_builder.abrc( by );
            }

            if ( curveParser.abci != null )
            {
                ChecksumCalculator ddDataProxy = new ChecksumCalculator();
                ddDataProxy.oqi( SheetSerializer2.agmu( curveParser.__n2c624232cdd221771294dfbb(),
                    list[0], list[1], list[2], list[3], list[4] ) );

                int size = curveParser.abci.Length;
                byte[] byt2 = new byte[size + 4];
                byt2[0] = 0xa5;
                byt2[1] = 0x08;
                Array.Copy( BitConverter.GetBytes( size ), 0, byt2, 2, 2 );
                Array.Copy( curveParser.abci, 0, byt2, 4, size );
                m_builder.abrc( byt2 );
            }

            AreaRecord area = new AreaRecord();
            area.SetBounds( 9, 0, 0, 0 );
            area.__n5feceb66ffc86f38d952786c( m_builder );
        }

        m_builder.abrc( 4148 );
    }

    /// <summary>
    /// XORs rlr() with rlt(), then with the two position values scaled by tfg()/72 and rounded by
    /// adding 0.5 before truncation, and finally with 1 for each of rli(), rlk() and rlm() that is
    /// false.
    /// </summary>
    private int ComputeChecksum( ChartLayoutInfo pSeries, int[] spSeries )
    {
        int hF = pSeries.rlr() ^ pSeries.rlt();
        if ( spSeries != null )
        {
            // For example, rlr 5 and rlt 3 give 6. A position of 144 with tfg() 96 scales to 192,
            // giving 198, and rli() false then gives 199.
            hF ^= (int)( spSeries[0] * _wbRecords.tfg() / 72f + 0.5 );
            hF ^= (int)( spSeries[1] * _wbRecords.tfg() / 72f + 0.5 );
        }

        hF ^= pSeries.rli() ? 0 : 1;
        hF ^= pSeries.rlk() ? 0 : 1;
        hF ^= pSeries.rlm() ? 0 : 1;

        return hF;
    }

    /// <summary>
    /// Writes marker 3 when rlm() holds and 2 otherwise, configured from the context. The frame of
    /// rky() and the fill style of rla() follow inside one section, and append is passed through to
    /// the frame.
    /// </summary>
    internal void WriteBookXf( BlockContext graphType, bool append )
    {
        BlockMarker ids2429;
        if ( graphType.rlm() )
        {
            ids2429 = new BlockMarker( 3 );
        }
        else
        {
            ids2429 = new BlockMarker( 2 );
        }
        ids2429.upr( graphType );
        ids2429.__n5feceb66ffc86f38d952786c( m_builder );
        m_builder.abrc( 4147 );

        SpritePacket refsList;
        refsList = new SpritePacket( m_workbookImpl, _wbRecords.tdh() );
        refsList.WriteFrame( graphType.rky(), append );
        refsList.__n5feceb66ffc86f38d952786c( m_builder );
        WriteFillStyle( graphType.rla() );
        m_builder.abrc( 4148 );
    }

    #endregion Methods
}
