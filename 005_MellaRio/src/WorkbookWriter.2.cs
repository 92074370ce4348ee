/*
 * Reads a workbook package, taken from a stream or from an already open record collection, into
 * one record table that every part reader shares. WriteAll runs a fixed sequence of loads: the
 * package, a path tracker, entries, page settings, record tables and document properties, then,
 * unless an option check stops it early, the spreadsheet part, cell styles, scan context and
 * sheets. LoadEntries must run first because the name table it stores is what later steps use to
 * find the spreadsheet part and to map sheets to their files. The path tracker sits on the context
 * while loading runs.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;

internal partial class WorkbookWriter
{
	private WorkbookContext3				context;
	private Stream			stream;
	private RecordTable6			recordTable;
	/// <summary>
	/// Set by the second constructor, or opened from the stream in OpenPackage when null.
	/// </summary>
	private RecordCollection4				package;
	/// <summary>
	/// Stays null when its part is absent; LoadSheets then supplies an empty one.
	/// </summary>
	private ScanContext			scanContext;
	private ParseOptions   		options;

	internal static void Save(WorkbookContext3 context, Stream stream, ParseOptions options)
	{
        new WorkbookWriter(context, stream, options).WriteAll();
	}

	internal static void Save(WorkbookContext3 context, RecordCollection4 package, ParseOptions options)
	{
        new WorkbookWriter(context, package, options).WriteAll();
	}
	
	internal WorkbookWriter(WorkbookContext3 context, Stream stream, ParseOptions options)
	{
		this.context = context;
		this.stream = stream;
		recordTable = new RecordTable6(context);
		this.options = options;
	}

	internal WorkbookWriter(WorkbookContext3 context, RecordCollection4 package, ParseOptions options)
	{
		this.context = context;
		this.package = package;
		recordTable = new RecordTable6(context);
		this.options = options;
	}

	internal void WriteAll()
	{
		OpenPackage();
		CreatePathTracker();
		LoadEntries();
		LoadPageSettings();
		LoadRecordTables();
		LoadDocumentProperties();
		
		// Returning here skips every sheet-related load and leaves the path tracker on the
		// context.
		if(options.myn())
			return;

		LoadSpreadsheetPart();
		LoadCellStyles();
		LoadScanContext();
		LoadSheets();
		// Clears the tracker only after all sheets are read, since sheet parsing runs while it is
		// in place.
		context.afnv = null;

		package.gpd();
	}

	private void LoadPageSettings()
	{
		XmlTextReader xtrMain;
		string partName = "";
		// A label on the record table overrides the default part name.
		if (recordTable.Label != null)
			partName = recordTable.Label;
		WorksheetXmlReader flh = new WorksheetXmlReader(recordTable, package);

        xtrMain = OpenPart(package, partName);
        // When the named part cannot be opened, the default part is used instead.
        if (xtrMain == null)
            xtrMain = OpenPart(package, "");
        flh.ReadPageSettings(xtrMain);
        xtrMain.Close();            
	}

	private void LoadRecordTables()
	{
		Hashtable ht;
		XmlTextReader xtrFormats;
		
		foreach(FilterItem fmt in recordTable.PendingItems)
		{
			if (fmt.anlp.StartsWith(""))
				fmt.anlp = fmt.anlp.Substring(4);

			string partName = "" + fmt.anlp;
			string relationsName = "" + Path.GetDirectoryName(fmt.anlp) + "" + Path.GetFileName(fmt.anlp) + "";
			// Reset on each item so a relations table from an earlier item is never reused.
			ht = null;

			// A result of -1 means the part is missing, so no relations table is read and the
			// reader gets null.
			if (package.goa(relationsName, true) != -1)
			{
                xtrFormats = OpenPart(package, relationsName);
				ht = XmlEntryReader.ReadEntryTable(xtrFormats);
				xtrFormats.Close();
			}

            xtrFormats = OpenPart(package, partName);
            RecordTableReader frf = new RecordTableReader(recordTable, ht);
			frf.ReadRecordTable(xtrFormats);
			xtrFormats.Close();
		}
	}

	private void CreatePathTracker()
	{
		context.afnv = new PathTracker(context);
	}

	private void OpenPackage()
	{
		string partName = "";
		// Any failure here, including the throw inside, is reported as the same invalid-template
		// error.
		try
		{
			if (package == null)
				package = RecordCollection4.gnk(stream);

			if (package.goa(partName, true) == -1)
				throw new FormulaException(ErrorCode3.InvalidTemplate, "Template");
		}
		catch
		{
            throw new FormulaException(ErrorCode3.InvalidTemplate, "Template");
		}
	}

	private void LoadDocumentProperties()
	{
        XmlTextReader xtrGeneral = OpenPart(package, "");
        DocPropsWriter prd = new DocPropsWriter(recordTable);
		prd.sbh(xtrGeneral);
		xtrGeneral.Close();
	}

	private void LoadEntries()
	{			
        XmlTextReader xtrTexts = OpenPart(package, "");
		Hashtable ht = XmlEntryReader.ReadEntryTable(xtrTexts);
        recordTable.SetNameTable(ht);
		xtrTexts.Close();
	}

	private void LoadSpreadsheetPart()
	{
        // Returns quietly when the entry or its part is missing, so a package without this part
        // still loads.
        PartInfo emb = XmlEntryReader.FindEntry(recordTable.GetNameTable(), "");
        if (emb == null)
            return;

        string strCorrectPath = "" + Path.GetFileName(emb.absv);
        if (package.goa(strCorrectPath, true) == -1)
            return;

        ArchiveEntry entry = package.gok(strCorrectPath);
        Stream partStream = package.goa(entry);
        XmlDocument document = XmlHelper2.bayy(partStream);
        partStream.Close();

        SpreadsheetPartReader reader = new SpreadsheetPartReader(recordTable, strCorrectPath);
        reader.Load(document);
    }

	private void LoadCellStyles()
	{

        // One parser makes two passes, each on a freshly opened reader, because a reader cannot be
        // rewound.
        XmlTextReader xtrProps = OpenPart(package, "");
        CellStyleParser fpo = new CellStyleParser(recordTable);
		fpo.pio(xtrProps);
		xtrProps.Close();

        xtrProps = OpenPart(package, "");
        fpo.pip(xtrProps);
		xtrProps.Close();
	}

	private void LoadScanContext()
	{
        string partName = "";
        if (package.goa(partName, true) == -1)
            return;

        scanContext = new ScanContext(recordTable);

        XmlTextReader xtrDownload = OpenPart(package, partName);

        scanContext.scg(xtrDownload);
		xtrDownload.Close();
	}

	private void LoadSheets()
	{
        if (scanContext == null)
            scanContext = new ScanContext(recordTable);

        Hashtable ht = recordTable.GetNameTable();

        // Entries whose path lacks "sheet", or that the options exclude, are skipped.
        foreach (FileIndex elem in recordTable.GetEntryTable().Values)
        {
            PartInfo rsr = (PartInfo) ht[elem.SecondPart];
            String sheetFile = Path.GetFileName(rsr.absv);
            if (rsr.absv.IndexOf("sheet") == -1)
            {
                continue;
            }
            if (!IsSheetSelected(elem))
            {
                continue;
            }
            this.LoadSheet(elem, sheetFile);
		}
	}

	/// <summary>
	/// Null options select every sheet. An index list takes precedence over a name list, and names
	/// match case-insensitively, so "Data" selects "DATA". An empty list selects none.
	/// </summary>
	private bool IsSheetSelected(FileIndex siw)
	{
		if (options == null)
			return true;

		if(options.myi != null)
		{
			foreach(int sheetIndex in options.myi)
			{
				if(siw.Index == sheetIndex)
				{
                    return true;
				}
			}
			return false;
		}
		else if(options.myj != null)
		{
			foreach(string sheetName in options.myj)
			{
				if(sheetName != null && siw.RootNode.loo().ToLower() == sheetName.ToLower())
					return true;
			}
			return false;
		}

		return true;
	}

    private void LoadSheet(FileIndex siw, String fileName)
	{
		ReadSheet(siw, fileName);
	}

 	private void ReadSheet(FileIndex siw, string fileName)
	{
        // Without options, empty sheets are ignored by default.
        bool boolIgnoreEmptySheets = true;
        if (options != null)
            boolIgnoreEmptySheets = options.myo();
        SheetPartWriter rel = new SheetPartWriter(recordTable, siw, boolIgnoreEmptySheets);

        XmlTextReader xtrMain = OpenPart(package, "" + fileName);

        // The scan context must be given before parsing starts.
        rel.phr(scanContext);
        rel.php(xtrMain);

		xtrMain.Close();
	}

	internal static XmlTextReader OpenPart(RecordCollection4 package, string partName)
	{
		return XmlSerializationHelper.OpenXmlReader(package, partName);
	}

}
