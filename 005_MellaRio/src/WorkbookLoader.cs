/*
 * Loads a whole workbook package, opened from a stream or from a supplied CacheStoreFactory, into
 * a WorkbookContext2 built over the caller's WorkbookContext. Run calls the part loaders in a
 * fixed order: it opens and checks the package, installs a StyleTable, then reads workbook
 * relationships, document properties, sheet entries and drawings. If options.mps() returns true it
 * stops there. Otherwise it reads the pivot table, connections, cell index and the selected
 * worksheets, then clears context.aema and calls store.gmr(). Each part is read through
 * OpenXmlReader and closed once its loader has consumed it, and all results gather in the shared
 * workbook field.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Helper class to load whole book.
/// </summary>
internal class WorkbookLoader
{
    /// <summary>
    /// Receives the StyleTable in aema during Run; a completed Run sets aema back to null.
    /// </summary>
    private WorkbookContext context;
    /// <summary>
    /// Used only by OpenPackage, and only when no store was supplied.
    /// </summary>
    private Stream stream;
    /// <summary>
    /// Shared target for every part loader, built from context in both constructors.
    /// </summary>
    private WorkbookContext2 workbook;
    private CacheStoreFactory store;
    /// <summary>
    /// Filled by LoadCellIndex when the cell index part exists, otherwise created empty by
    /// LoadWorksheets; then handed to each WorksheetWriter.
    /// </summary>
    private CellIndexReader cellIndexReader;
    /// <summary>
    /// May be null: ShouldLoadSheet then selects every sheet and LoadSheetPart uses true for its
    /// flag.
    /// </summary>
    private LoadOptions options;

    /// <summary>
    /// Load document.
    /// </summary>
    internal static void Load( WorkbookContext context, System.IO.Stream stream, LoadOptions options )
    {
        // Builds a loader and runs it at once; callers need no instance.
        WorkbookLoader loader = new WorkbookLoader( context, stream, options );
        loader.Run( );
    }

    /// <summary>
    /// Load document.
    /// </summary>
    internal static void Load( WorkbookContext context, CacheStoreFactory store, LoadOptions options )
    {
        WorkbookLoader loader = new WorkbookLoader( context, store, options );
        loader.Run( );
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    internal WorkbookLoader( WorkbookContext context, System.IO.Stream stream, LoadOptions options )
    {
        this.context = context;
        this.stream = stream;
        // Both constructors wrap the same context, so parsed parts land in the caller's
        // WorkbookContext through this object.
        workbook = new WorkbookContext2( context );
        this.options = options;
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    internal WorkbookLoader( WorkbookContext context, CacheStoreFactory store, LoadOptions options )
    {
        this.context = context;
        this.store = store;
        workbook = new WorkbookContext2( context );
        this.options = options;
    }

    /// <summary>
    /// Load document.
    /// </summary>
    internal void Run( )
    {
        // Must come first: with the stream constructor, store is null until OpenPackage creates
        // it, and every later step reads from store.
        this.OpenPackage( );
        // The style table has to exist before any part is parsed.
        this.CreateStyleTable( );
        this.LoadWorkbookRelationships( );
        this.LoadDocumentProperties( );
        this.LoadSheetEntries( );
        this.LoadDrawings( );

        // This early return also skips clearing context.aema and calling store.gmr().
        if ( options.mps( ) )
        {
            return;
        }

        this.LoadPivotTable( );
        this.LoadConnections( );
        this.LoadCellIndex( );
        this.LoadWorksheets( );

        context.aema = null;

        store.gmr( );
    }

    /// <summary>
    /// Load document properties part.
    /// </summary>
    private void LoadDocumentProperties( )
    {
        string path = RecordTableEnumerator.b( "", 11 );
        string fallbackPath = RecordTableEnumerator.b( "", 11 );

        // A non-null axgn replaces the default properties path.
        if ( workbook.axgn != null )
        {
            path = workbook.axgn;
        }

        DocumentPropertiesReader propertiesReader = new DocumentPropertiesReader( workbook, store );
        System.Xml.XmlTextReader reader = WorkbookLoader.OpenXmlReader( store, path );
        // A null reader from the first path triggers one more try with fallbackPath.
        if ( reader == null )
        {
            reader = WorkbookLoader.OpenXmlReader( store, fallbackPath );
        }

        propertiesReader.adzh( reader );

        reader.Close( );
    }

    /// <summary>
    /// Load sheet entries with their relationships.
    /// </summary>
    private void LoadSheetEntries( )
    {
        ArrayList entries = workbook.axgq;

        for ( int index = 0; index < entries.Count; ++index )
        {
            SheetEntry entry = (SheetEntry)entries[ index ];

            // When the prefix is present, the first four characters are removed before the path is
            // rebuilt.
            if ( entry.amha.StartsWith( RecordTableEnumerator.b( "", 1 ) ) )
            {
                entry.amha = entry.amha.Substring( 4 );
            }

            string partPath = RecordTableEnumerator.b( "", 1 ) + entry.amha;
            // Builds the relationships path from the directory and file name of amha, joined with
            // the same separator string.
            string relationshipsPath = RecordTableEnumerator.b( "", 1 )
                + Path.GetDirectoryName( entry.amha )
                + RecordTableEnumerator.b( "", 1 )
                + Path.GetFileName( entry.amha )
                + RecordTableEnumerator.b( "", 1 );
            Hashtable relationships = null;

            // A result of -1 from gkx is treated as the part being absent; relationships then
            // stays null and RecordWriter gets null.
            if ( store.gkx( relationshipsPath, true ) != -1 )
            {
                System.Xml.XmlTextReader relationshipsReader = WorkbookLoader.OpenXmlReader( store, relationshipsPath );
                relationships = XmlMapper.msp( relationshipsReader );
                relationshipsReader.Close( );
            }

            System.Xml.XmlTextReader reader = WorkbookLoader.OpenXmlReader( store, partPath );
            RecordWriter writer = new RecordWriter( workbook, relationships );
            writer.hwg( reader );
            reader.Close( );
        }
    }

    /// <summary>
    /// Create style table.
    /// </summary>
    private void CreateStyleTable( )
    {
        context.aema = new StyleTable( context );
    }

    /// <summary>
    /// Check into package.
    /// </summary>
    private void OpenPackage( )
    {
        string path = RecordTableEnumerator.b( "", 4 );

        // Every failure in this block, stream opening included, comes out as the same
        // FormulaException with ErrorCode3.aaz.
        try
        {
            if ( store == null )
            {
                store = CacheStoreFactory.gks( stream );
            }
            // The package is rejected if this required part is missing.
            if ( store.gkx( path, true ) == -1 )
            {
                throw new FormulaException( ErrorCode3.aaz,
                    RecordTableEnumerator.b( "", 4 ) );
            }
        }
        catch
        {
            throw new FormulaException( ErrorCode3.aaz,
                RecordTableEnumerator.b( "", 4 ) );
        }
    }

    /// <summary>
    /// Load drawings.
    /// </summary>
    private void LoadDrawings( )
    {
        string path = RecordTableEnumerator.b( "", 4 );
        DrawingLoader drawingLoader = new DrawingLoader( workbook );

        System.Xml.XmlTextReader reader = WorkbookLoader.OpenXmlReader( store, path );

        drawingLoader.rqi( reader );

        reader.Close( );
    }

    /// <summary>
    /// Load workbook relationship.
    /// </summary>
    private void LoadWorkbookRelationships( )
    {
        string path = RecordTableEnumerator.b( "", 14 );
        System.Xml.XmlTextReader reader;

        reader = WorkbookLoader.OpenXmlReader( store, path );
        // The parsed relationships are given to the workbook before the later steps that look up
        // targets through axgt.
        Hashtable relationships = XmlMapper.msp( reader );
        workbook.axgs( relationships );

        reader.Close( );
    }

    /// <summary>
    /// Load pivot table part.
    /// </summary>
    private void LoadPivotTable( )
    {
        System.Xml.XmlDocument document;
        string path;
        Argument part;

        // A null target means no pivot part is listed, and the step ends.
        CacheFileInfo target = XmlMapper.msp(
            workbook.axgt( ), RecordTableEnumerator.b( "", 15 ) );

        if ( target == null )
        {
            return;
        }

        // Only the file name of aavu is kept; its directory is replaced by the fixed prefix.
        path = RecordTableEnumerator.b( "", 15 ) + Path.GetFileName( target.aavu );
        if ( store.gkx( path, true ) == -1 )
        {
            return;
        }
        part = store.gms( path );

        using ( Stream partStream = store.glz( part ) )
        {
            // Unlike the other parts, this one is loaded whole into an XmlDocument for
            // PivotTableLoader.
            document = XmlHelper.LoadXmlFromStream( partStream );
            partStream.Close( );
        }

        new PivotTableLoader( workbook, path ).oxq(
            document );
    }

    /// <summary>
    /// Load data connections.
    /// </summary>
    private void LoadConnections( )
    {
        string path = RecordTableEnumerator.b( "", 0 );
        System.Xml.XmlTextReader reader;

        ConnectionsLoader connectionsLoader = new ConnectionsLoader( workbook );

        // The same part is read in two passes, oyg then oyh; XmlTextReader is forward-only, so
        // each pass needs a fresh reader.
        reader = WorkbookLoader.OpenXmlReader( store, path );
        connectionsLoader.oyg( reader );
        reader.Close( );

        reader = WorkbookLoader.OpenXmlReader( store, path );
        connectionsLoader.oyh( reader );
        reader.Close( );
    }

    /// <summary>
    /// Load cell index part.
    /// </summary>
    private void LoadCellIndex( )
    {
        string path = RecordTableEnumerator.b( "", 19 );

        // The cell index part is optional; if it is absent, cellIndexReader stays null here.
        if ( store.gkx( path, true ) != -1 )
        {
            cellIndexReader = new CellIndexReader( workbook );
            System.Xml.XmlTextReader reader;

            reader = WorkbookLoader.OpenXmlReader( store, path );
            cellIndexReader.rrh( reader );

            reader.Close( );
        }
    }

    /// <summary>
    /// Load worksheets.
    /// </summary>
    private void LoadWorksheets( )
    {
        // Ensures every WorksheetWriter gets a reader even when no cell index part was found.
        if ( cellIndexReader == null )
        {
            cellIndexReader = new CellIndexReader( workbook );
        }

        // Sheets are matched to their relationship targets by hto.
        System.Collections.Hashtable targets = workbook.axgt( );
        System.Collections.IEnumerator sheets =
          workbook.axgr( ).Values.GetEnumerator( );

        while ( sheets.MoveNext( ) )
        {
            ReaderOptions sheet = (ReaderOptions)sheets.Current;
            CacheFileInfo target = (CacheFileInfo)
              targets[ sheet.hto ];

            string fileName = Path.GetFileName(
              target.aavu );

            // Targets whose aavu does not contain this marker are skipped.
            if ( target.aavu.IndexOf( RecordTableEnumerator.b( "", 18 ) ) == -1 )
            {
                continue;
            }

            if ( !this.ShouldLoadSheet( sheet ) )
            {
                continue;
            }

            this.LoadSheet( sheet, fileName );
        }
    }

    /// <summary>
    /// Check whether the sheet is selected for loading.
    /// </summary>
    private bool ShouldLoadSheet( ReaderOptions sheet )
    {
        if ( options == null )
        {
            return true;
        }

        // mpm takes precedence: when it is set, only sheet numbers are compared and mpn is
        // ignored. For example, mpm = {1, 3} loads a sheet with htm 3 but not one with htm 2.
        if ( options.mpm != null )
        {
            for ( int index = 0; index <
                options.mpm.Length; index++ )
            {
                int sheetNumber = options.mpm[ index ];
                if ( sheet.htm == sheetNumber )
                {
                    return true;
                }
            }

            return false;
        }

        if ( options.mpn != null )
        {
            for ( int index = 0; index <
                options.mpn.Length; index++ )
            {
                string sheetName = options.mpn[ index ];
                // Names match case-insensitively through ToLower, and null entries are skipped.
                if ( sheetName != null && sheet.htp.lft( ).ToLower( ) ==
                  sheetName.ToLower( ) )
                {
                    return true;
                }
            }

            return false;
        }

        // With both lists null, every sheet is loaded.
        return true;
    }

    /// <summary>
    /// Load a worksheet.
    /// </summary>
    private void LoadSheet( ReaderOptions sheet, string fileName )
    {
        this.LoadSheetPart( sheet, fileName );
    }

    private void LoadSheetPart( ReaderOptions sheet, string fileName )
    {
        bool flag;

        // When no options are given, the writer flag defaults to true.
        if ( options != null )
        {
            flag = options.mpr( );
        }
        else
        {
            flag = true;
        }

        string path = RecordTableEnumerator.b( "", 15 ) + fileName;
        WorksheetWriter writer = new WorksheetWriter( workbook,
          sheet, flag );
        System.Xml.XmlTextReader reader =
          WorkbookLoader.OpenXmlReader( store, path );

        // The cell index reader is set on the writer before oxh consumes the sheet XML.
        writer.oxj( cellIndexReader );
        writer.oxh( reader );
        reader.Close( );
    }

    /// <summary>
    /// Every part read in this class goes through this helper, which delegates to
    /// XmlReaderFactory2.mra.
    /// </summary>
    internal static System.Xml.XmlTextReader OpenXmlReader( CacheStoreFactory store,
      string path )
    {
        return XmlReaderFactory2.mra( store, path );
    }
}
