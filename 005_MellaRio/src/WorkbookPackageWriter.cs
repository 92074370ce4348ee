/*
 * Saves a loaded workbook into a package stream as a series of named parts. WriteWorkbook drives
 * the save. Initialize loads the source package's entry table when the workbook has extension
 * storage, builds the Workbook5 save model and opens the output storage over the caller's stream.
 * Each Write or Copy step then adds named entries to that storage, and Commit finalizes it. Source
 * parts are reproduced through the CopyEntries family, which either streams raw bytes or re-parses
 * relationship lists through CopyRecords. The fields book, storage, records and styleWriter are
 * shared across all steps, so the private methods only work after Initialize has run, and
 * worksheet writing also needs styleWriter to be set.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections;

internal partial class WorkbookPackageWriter
{
	/// <summary>
	/// The caller's workbook. It supplies the context, options, extension and progress reporting,
	/// and the constructor resets its own format to Standard.
	/// </summary>
	private Workbook3 workbook;
	/// <summary>
	/// The caller's output stream; Initialize wraps it in the storage object, and nothing else here
	/// writes to it directly.
	/// </summary>
	private Stream stream;
	/// <summary>
	/// Output package storage, null until Initialize creates it. Parts go in either through
	/// CreateEntry/Write/Flush or through an XmlTextWriter from XmlReaderFactory, and Commit in
	/// WriteWorkbook finalizes the package.
	/// </summary>
	private WriteOptions2 storage;
	/// <summary>
	/// Save model built in Initialize from the workbook, the source records, isTemplate and format.
	/// It provides the sheets, drawings, formats, controls, object ids and content-type
	/// registration used by most steps.
	/// </summary>
	private Workbook5 book;

	/// <summary>
	/// Set by the constructor when the requested format is Template or MacroTemplate. It is passed
	/// to Workbook5 and, together with HasMacros, decides whether WriteTemplate writes anything.
	/// </summary>
	private bool isTemplate;
	/// <summary>
	/// Entry table of the source package. It stays null when the workbook has no extension storage,
	/// and every copy helper returns early in that case, so nothing is copied.
	/// </summary>
	private RecordTable records;

	/// <summary>
	/// Created in WriteWorkbook only after Initialize, because it needs book.Formats, and before
	/// WriteSheets, because WriteWorksheet hands it to every WorksheetWriter; it is null before
	/// that point.
	/// </summary>
	private StyleWriter styleWriter;

	/// <summary>
	/// Requested output format; the default is replaced by the constructor argument.
	/// </summary>
	private CellPosition format = CellPosition.Standard;
	/// <summary>
	/// Writer options, passed unchanged to each WorksheetWriter.
	/// </summary>
	private WriterOptions options;
	/// <summary>
	/// Only stores the arguments and derives isTemplate; no storage is opened until WriteWorkbook.
	/// For example, a request for MacroTemplate gives isTemplate true, keeps format as
	/// MacroTemplate and still sets the workbook itself to Standard.
	/// </summary>
	internal WorkbookPackageWriter(Workbook3 workbook, Stream stream, CellPosition format, WriterOptions options )
	{
		this.workbook = workbook;
		this.stream = stream;
		this.format = format;
		if( format == CellPosition.MacroTemplate || format == CellPosition.Template)
		{
			this.isTemplate = true;
		}
		// The workbook object is switched to Standard whatever was requested; the requested format
		// survives only in the field and reaches the save model through Workbook5.
		this.workbook.SetFormat(CellPosition.Standard);
		this.options = options;
	}

	/// <summary>
	/// Runs the whole save once. Initialize must come first because it sets book, records and
	/// storage, which every later step reads. Commit must come last, after all parts are written.
	/// </summary>
	internal void WriteWorkbook()
	{
		// BeginSave is called before Initialize, so progress is started even when Initialize
		// throws, for example on a workbook with no sheets; EndSave is reached only when every
		// step and Commit succeed.
		workbook.GetContext().GetProgress().BeginSave();
		Initialize();
		try
		{
			// Source parts are copied before any generated part is written.
			CopyOriginalParts();
			WriteContentList();
			WriteWorkbookData();
			WriteContents();
			WriteWorkspace();
			WritePackage();
			WriteControls();
			WriteChartItems();
			WriteDocumentProperties();
			WriteConnections();
			WriteImagesPart();
			WriteExternalLinks();
			WriteCustomData();
			WriteControlList();
			WriteDrawings();

			// Built here because it needs book.Formats from Initialize. WriteStyleParts writes it
			// after WriteSheets, once every worksheet writer has used it.
			styleWriter = new StyleWriter(workbook, book.Formats);

			// Sheets are written after the workbook-level parts and before the style parts and
			// template.
			WriteSheets();
			WriteStyleParts();
			WriteStyles();
			WriteTemplate();
			WriteProperties();
			// Finalizes the output package; EndSave follows only if Commit returns normally.
			storage.Commit();

			workbook.GetContext().GetProgress().EndSave();
		}
		finally
		{
			// The finally block closes the source extension storage on success and on failure
			// alike; the output storage is not closed here.
			if ( workbook.Extension != null && workbook.Extension.Storage != null )
				workbook.Extension.Storage.Close();
		}
	}

	/// <summary>
	/// Copies the source workbook XML verbatim into its own part. It is skipped when the source
	/// returns null or an empty string.
	/// </summary>
	private void WriteWorkbookData()
	{
		if ( book.Source.GetWorkbookXml() != null && book.Source.GetWorkbookXml().Length > 0 )
		{
			string text = "Workbook";
			XmlTextWriter writer = XmlReaderFactory.CreateWriter(text, storage);

			// WriteRaw emits the text without escaping or checking it, so the stored XML must
			// already be well formed.
			writer.WriteRaw( book.Source.GetWorkbookXml() );
			writer.Flush();
		}
	}

	/// <summary>
	/// Writes the template part only for templates that have macros. When the extension knows a
	/// template path, the parts are copied from the source package by CopyTemplate. Otherwise the
	/// context's template stream is read into memory and stored as one entry.
	/// </summary>
	private void WriteTemplate()
	{
		if( !workbook.HasMacros() || !isTemplate )
			return;

		if( workbook.Extension != null && workbook.Extension.TemplatePath != null )
		{
			CopyTemplate();
			return;
		}

		Stream source = workbook.GetContext().GetTemplateStream();
		// The buffer is sized from the stream length, cast to int, so the whole template is held
		// in memory at once.
		int count = (int)source.Length;
		byte[] buffer = new byte[count];
		source.Read(buffer, 0, count);
		// The template stream is closed here, right after it is read, before anything is written.
		source.Close();

		string name = "";
		BlobInfo entry = storage.CreateEntry(name);
		entry.SetModified(DateTime.Now);
		storage.Write(buffer, 0, buffer.Length);
		storage.Flush();
	}

	/// <summary>
	/// For each file in the extension package, copies the part and its relationship entry by exact
	/// name. It then reads that relationship entry as a map and copies every target it lists, so
	/// the files the part refers to travel with it.
	/// </summary>
	private void CopyPackageFiles()
	{
		if( workbook.Extension == null )
			return;

		ArrayList files = workbook.Extension.Package.Files;
		for (int i = 0; i < files.Count; i++)
		{
			FileEntry file = (FileEntry) files[i];
			string fileName = Path.GetFileName(file.Path);
			string name = "" + fileName;
			CopyEntries(name, name, false);
			string relsName = "" + fileName + "";
			CopyEntries(relsName, relsName, false);

			if( records == null )
				return;

			// Files whose relationship entry is not in the source records are skipped, because
			// there is nothing to parse.
			if( records.IndexOf(relsName, true) == -1 )
				continue;

			XmlTextReader xmlTextReader = SheetRenderer.OpenReader( records, relsName );
			// The map values are ExtensionItem records. Null values and empty maps are skipped,
			// and each remaining Target is copied under the same name.
			Hashtable hashtable = XmlRecordReader.ReadRecordMap( xmlTextReader );
			xmlTextReader.Close();

			if( hashtable == null || hashtable.Count <= 0 )
				continue;

			foreach (ExtensionItem item in hashtable.Values)
			{
				if( item == null )
					continue;

				string target = "" + item.Target;
				CopyEntries(target, target, false);
			}
		}
	}

	/// <summary>
	/// First copies the extension package files, when there are any. It then writes one shape part
	/// per drawing table in book.Drawings, plus that table's relationship part and, when the table
	/// has a chart, a chart part. Tables marked IsDirty are skipped here.
	/// </summary>
	private void WriteDrawings()
	{
		if ( workbook.Extension != null )
		{
			ArrayList files = workbook.Extension.Package.Files;
			if ( files.Count > 0 )
				CopyPackageFiles();
		}

		Hashtable drawings = book.Drawings;
		if ( drawings == null )
			return;

		IDictionaryEnumerator enumerator = drawings.GetEnumerator();
		while ( enumerator.MoveNext() )
		{
			ColumnTable table = (ColumnTable) enumerator.Key;
			if ( table.IsDirty )
				continue;

			FileEntry file = (FileEntry) enumerator.Value;
			string partName;
			string relsName;
			string chartName;

			// Three part names are derived per drawing. When PartName contains the marker, the
			// text before it is used as the base name; otherwise the whole PartName is used; and
			// when there is no PartName, the file Id is used instead.
			if ( file.PartName != null )
			{
				string baseName = "";
				int index = file.PartName.IndexOf( "" );
				if ( index != -1 )
				{
					baseName = file.PartName.Substring( 0, index );
					partName = "" + baseName + "";
					relsName = "" + baseName + "";
					// The chart name takes the base name from character 20 onward, so the base
					// name must be at least 20 characters long or Substring throws.
					chartName = "" + baseName.Substring( 20 ) + "";
				}
				else
				{
					partName = "" + file.PartName;
					relsName = "" + file.PartName + "";
					chartName = "" + file.PartName.Substring( 20 );
				}
			}
			else
			{
				partName = "" + file.Id + "";
				relsName = "" + file.Id + "";
				chartName = "" + file.Id + "";
			}

			ShapeWriter shapeWriter = new ShapeWriter( table );
			XmlTextWriter xmlWriter = XmlReaderFactory.CreateWriter( partName, storage );
			shapeWriter.Write( xmlWriter );
			xmlWriter.Flush();

			// A table with its own lookup gets every lookup item written as its relationship list.
			// A table without one gets a single relationship that points at its file Id.
			if ( table.Lookup != null && table.Lookup.Count > 0 )
			{
				ArrayList relations = new ArrayList();
				foreach ( string key in table.Lookup.Keys )
				{
					ExtensionItem item = (ExtensionItem) table.Lookup[ key ];
					int position = item.Target.IndexOf( "" );
					// This changes item.Target in place, so after the save the table's lookup
					// keeps targets that end in book.PartExtension.
					if ( position != -1 )
						item.Target = item.Target.Substring( 0, position ) + book.PartExtension;

					relations.Add( table.Lookup[ key ] );
				}

				// The relationship part name is rebuilt from the part name after its last
				// separator. partName is reused here, so it no longer holds the shape part's name.
				int slash = partName.LastIndexOf( "" );
				partName = "" + partName.Substring( slash + 1 ) + "";
				xmlWriter = XmlReaderFactory.CreateWriter( partName, storage );
				PartListWriter.WriteList( xmlWriter, relations );
				xmlWriter.Flush();
			}
			else
			{
				string target = "" + file.Id + "";
				WriteRelationship( relsName, "", target, null );
			}

			if ( table.Chart != null )
			{
				ChartWriter2 chartWriter = new ChartWriter2( table );
				xmlWriter = XmlReaderFactory.CreateWriter( chartName, storage );
				chartWriter.Write( xmlWriter );
				xmlWriter.Flush();
			}
		}
	}

	/// <summary>
	/// Writes a relationship part that holds exactly one item with the given type, target and
	/// target mode. It is shared by the drawing, connection and OLE object writers.
	/// </summary>
	private void WriteRelationship( string partName, string type, string target, string targetMode )
	{
		ArrayList list = new ArrayList();
		ExtensionItem item = new ExtensionItem( "", type, target, targetMode );
		list.Add( item );
		XmlTextWriter xmlWriter = XmlReaderFactory.CreateWriter( partName, storage );
		PartListWriter.WriteList( xmlWriter, list );
		xmlWriter.Flush();
	}

	/// <summary>
	/// Writes one part per usable connection. Entries with a blank connection string, or a kind
	/// other than Internal, External or Web, are skipped without using a number. For example, the
	/// kinds [Internal, another kind, Web] produce parts numbered 1 and 2.
	/// </summary>
	private void WriteConnections()
	{
		RecordCollection3 connections = workbook.GetContext().GetConnections();
		if( !book.HasConnections() )
			return;

		int number = 0;
		for (int index = 0; index < connections.Count; index++)
		{
			SheetEntry entry = connections.GetItem( index );
			string source = entry.GetConnection();
			if( source == null || source.Trim().Length == 0 )
				continue;

			if( entry.GetKind() != CellKind5.Internal && entry.GetKind() != CellKind5.External && entry.GetKind() != CellKind5.Web )
				continue;

			// The number counts only connections that pass the filters, so the part numbers start
			// at 1 and have no gaps.
			number++;
			string partName = "" + number + "";
			string relsName = "" + number + "";

			// External and Web connections also get a relationship part. A Web connection uses the
			// second value from GetSource as its target, while an External one uses GetTarget;
			// Internal connections get only the connection part.
			if( entry.GetKind() == CellKind5.External || entry.GetKind() == CellKind5.Web )
			{
				string target = null;
				string type = "";
				if( entry.GetKind() == CellKind5.Web )
				{
					string first;
					string second;
					entry.GetSource( out first, out second );
					target = second;
					type = "";
				}
				else
				{
					target = entry.GetTarget();
				}

				target = target.Replace( "", "" );
				if( target != null && target != "" )
					WriteRelationship( relsName, type, target, "" );
			}

			// Every connection that was counted gets its own XML part, written by SheetXmlWriter.
			XmlTextWriter xmlWriter = XmlReaderFactory.CreateWriter( partName, storage );
			SheetXmlWriter sheetWriter = new SheetXmlWriter( book, entry );
			sheetWriter.WriteDocument( xmlWriter );
			xmlWriter.Flush();
		}
	}

	/// <summary>
	/// Writes a sheet's hyperlink part when it has content. It then writes that part's relationship
	/// list, when it has items, and finally each linked image, registering every image name with
	/// book.
	/// </summary>
	private void WriteHyperlinks( PackageBuilder sheet )
	{
		if( sheet.Hyperlinks.Content == null )
			return;

		string name = "" + sheet.Hyperlinks.Name;
		LinkPartWriter partWriter = new LinkPartWriter( sheet );
		partWriter.Write( storage, name );
		string prefix = "";
		string relsName = prefix + sheet.Hyperlinks.Name + "";

		if( sheet.Hyperlinks.Items.Count > 0 )
		{
			XmlTextWriter xmlWriter = XmlReaderFactory.CreateWriter( relsName, storage );
			PartListWriter.WriteList( xmlWriter, sheet.Hyperlinks.Items );
			xmlWriter.Flush();
		}

		int count = sheet.Hyperlinks.Images.Count;
		if( count == 0 )
			return;

		for (int i = 0; i < count; i++)
		{
			ImagePart image = (ImagePart) sheet.Hyperlinks.Images[ i ];
			WriteImage( image );
			book.RegisterPart( image.Name );
		}
	}

	/// <summary>
	/// Writes the sheets in book order. With memory optimization on, each sheet's cells are
	/// released right after that sheet is written, so no later step may need them.
	/// </summary>
	private void WriteSheets()
	{
		for (int i = 0; i < book.Sheets.Count; i++)
		{
			PackageBuilder worksheet = (PackageBuilder) book.Sheets[ i ];
			WriteSheet( worksheet );

			if( workbook.GetOptions().IsMemoryOptimized() )
				worksheet.Workbook.GetCells().Release();
		}
	}

	/// <summary>
	/// Picks the main part from the read mode: worksheet or chartsheet. Any other mode writes no
	/// main part, but the auxiliary steps below still run for every sheet, in this fixed order.
	/// </summary>
	private void WriteSheet( PackageBuilder worksheet )
	{
		if (worksheet.Workbook.GetReadMode() == ReadMode.Worksheet)
		{
			WriteWorksheet( worksheet );
		}
		else if (worksheet.Workbook.GetReadMode() == ReadMode.Chartsheet)
		{
			WriteChartsheet( worksheet );
		}

		WriteSheetRelationships( worksheet );
		WriteLinks( worksheet );
		WriteSheetPart( worksheet );
		WriteHyperlinks( worksheet );
		WritePartNodes( worksheet.SheetPart.Entries );
		WriteRelations( worksheet );
		WriteOleObjects( worksheet );
		WriteAttachments( worksheet );
		WriteEmbeddedCharts( worksheet );
		WritePictures( worksheet );
		WritePartMap( worksheet );
		WriteCellDrawings( worksheet );
		WriteCharts( worksheet );
	}

	/// <summary>
	/// Writes every chart of the sheet's workbook that has a PartName; charts without one are
	/// skipped.
	/// </summary>
	private void WriteCharts( PackageBuilder worksheet )
	{
		Workbook2 sheetBook = worksheet.Workbook;
		ChartPartList charts = sheetBook.GetCharts();
		if( charts.Count == 0 )
			return;

		for (int i = 0; i < charts.Count; i++)
		{
			ChartPart chart = charts.GetItem( i );
			string name = chart.PartName;
			if( name == null )
				continue;

			XmlTextWriter txtWriter = XmlReaderFactory.CreateWriter( name, storage );
			ChartPartWriter chartWriter = new ChartPartWriter( book, chart );
			chartWriter.Write( txtWriter );
			txtWriter.Flush();
		}
	}

	/// <summary>
	/// Stores each picture's raw bytes as an entry whose name is the picture name with a fixed
	/// prefix.
	/// </summary>
	private void WritePictures( PackageBuilder worksheet )
	{
		int count = worksheet.Pictures.Count;
		if (count == 0)
			return;

		for (int id = 0; id < count; id++ )
		{
			PackagePart shapeObj = (PackagePart) worksheet.Pictures[ id ];
			string path = "Worksheets-Drawing" + shapeObj.Name;

			BlobInfo entry = storage.CreateEntry( path );
			entry.SetModified( DateTime.Now );

			storage.Write(shapeObj.Data, 0, shapeObj.Data.Length);
			storage.Flush();
		}
	}

	/// <summary>
	/// Each key is used directly as the entry name, and each value must be a byte array, or the
	/// cast throws.
	/// </summary>
	private void WritePartMap( PackageBuilder worksheet )
	{
		Hashtable partMap = worksheet.PartMap;

		if( partMap == null || partMap.Count == 0 )
			return;

		foreach ( string fileName in partMap.Keys )
		{
			BlobInfo entry = storage.CreateEntry( fileName );
			entry.SetModified( DateTime.Now );
			byte[ ] data = (byte[])partMap[ fileName ];
			storage.Write( data, 0, data.Length );
			storage.Flush();
		}
	}

	/// <summary>
	/// Needs both the extension and the sheet's EmbeddedCharts. For every sheet relationship of the
	/// matching type whose target has a chart record, it writes the chart from the record data. It
	/// then copies that chart's relationship entry from the source by exact name.
	/// </summary>
	private void WriteEmbeddedCharts( PackageBuilder worksheet )
	{
		if ( workbook.Extension == null )
			return;

		if ( worksheet.Workbook.EmbeddedCharts == null )
			return;

		int count = worksheet.Entries.Count;
		for (int i = 0; i < count; i++)
		{
			ExtensionItem chartpart = (ExtensionItem) worksheet.Entries[ i ];
			if ( chartpart.Type != "" )
				continue;

			object record = worksheet.Workbook.EmbeddedCharts.Items[ chartpart.Target ];
			if ( record == null )
				continue;

			CellRecord5 chartRecord = (CellRecord5) record;
			EmbeddedChartWriter chartWriter = new EmbeddedChartWriter( worksheet, chartRecord.Data );
			string path = "" + Path.GetFileName( chartpart.Target );
			chartWriter.Write( storage, path );
			string relsPath = "" + Path.GetFileName( chartpart.Target ) + "";
			CopyEntry( relsPath, relsPath );
		}
	}

	/// <summary>
	/// Writes each attachment whose owner is not empty, naming the entry from info.Type and storing
	/// the owner's bytes.
	/// </summary>
	private void WriteAttachments( PackageBuilder worksheet )
	{
		int count = worksheet.Attachments.Count;
		if ( count == 0 )
			return;

		for (int i = 0; i < count; i++)
		{
			RelationshipInfo info = (RelationshipInfo) worksheet.Attachments[ i ];
			if ( info.Owner.IsEmpty() )
				continue;

			byte[] data = info.Owner.ToArray();
			string path = "" + info.Type;
			BlobInfo entry = storage.CreateEntry( path );
			entry.SetModified( DateTime.Now );
			storage.Write( data, 0, data.Length );
			storage.Flush();
		}
	}

	/// <summary>
	/// Each CellPaths key is a drawing shape and each value a relationship id. FindRecordInList
	/// resolves the id against the sheet's relationships, and the first two characters of that
	/// record's Target are dropped to form the drawing part name. This needs a matching record
	/// whose Target has at least two characters.
	/// </summary>
	private void WriteCellDrawings( PackageBuilder worksheet )
	{
		Hashtable drawingObjectMap = worksheet.CellPaths;
		if( drawingObjectMap.Count == 0 )
			return;

		IDictionaryEnumerator enMap = drawingObjectMap.GetEnumerator();
		while ( enMap.MoveNext() )
		{
			CellEntry2 drawingShape = (CellEntry2)enMap.Key;
			string sDrawingId = (string)enMap.Value;

			ExtensionItem filePath = XmlRecordReader.FindRecordInList(worksheet.Entries, sDrawingId);

			string xmlName = "Worksheets-Drawings" + "/" + filePath.Target.Substring(2);

			XmlTextWriter xmlWriter = XmlReaderFactory.CreateWriter(xmlName, storage);
			DrawingWriter drawingWriter = new DrawingWriter( worksheet, drawingShape );
			drawingWriter.WriteWorkbook( xmlWriter );
			xmlWriter.Flush();

			// The drawing part's content type is registered with book for every drawing written
			// here.
			book.AddContentType( "" + xmlName, "" );

			if( drawingShape.Relations == null || drawingShape.Relations.Count <= 0 )
				continue;

			ArrayList relations = new ArrayList();
			foreach ( string key in drawingShape.Relations.Keys )
				relations.Add( drawingShape.Relations[ key ] );

			// Shapes without relations skip this step. For the rest, the relationship part name is
			// rebuilt from the drawing name after its last separator.
			int slash = xmlName.LastIndexOf( "" );
			xmlName = "" + xmlName.Substring( slash + 1 ) + "";
			xmlWriter = XmlReaderFactory.CreateWriter( xmlName, storage );
			PartListWriter.WriteList( xmlWriter, relations );
			xmlWriter.Flush();
		}
	}

	/// <summary>
	/// Writes an OLE object part and a one-item relationship part for each sheet object. Each
	/// object must have an entry in book.ObjectIds, or unboxing the missing value throws, and its
	/// DrawingKey must map to a FileEntry in book.Drawings.
	/// </summary>
	private void WriteOleObjects( PackageBuilder worksheet )
	{
		SheetObjectList objects = worksheet.Workbook.Objects;
		if( objects == null )
			return;

		if( objects.Count == 0 )
			return;

		for (int i = 0; i < objects.Count; i++)
		{
			WorkbookContext graphObj = objects.GetItem( i );
			int objID = (int) book.ObjectIds[ graphObj ];
			string path = "" + objID + "";
			string relsPath = "" + objID + "";

			if( graphObj.DrawingKey == null )
				return;

			FileEntry mole = (FileEntry) book.Drawings[ graphObj.DrawingKey ];
			XmlTextWriter txtWriter = XmlReaderFactory.CreateWriter( path, storage );
			OleObjectWriter oleObjectWriter = new OleObjectWriter( graphObj, mole.Data );
			oleObjectWriter.Write( txtWriter );
			txtWriter.Flush();

			string target = "" + mole.Id + "";
			WriteRelationship( relsPath, "", target, null );
		}
	}

	/// <summary>
	/// Writes each part node with its images, its relationships when it has any, and its nested
	/// sheet part. WriteNodePart calls back into this method for nested entries, so the recursion
	/// goes as deep as the nesting.
	/// </summary>
	private void WritePartNodes( ArrayList arraylist )
	{
		for (int i = 0; i < arraylist.Count; i++)
		{
			PartNode graphicObj = (PartNode) arraylist[ i ];
			// The part name is built from the node Id, formatted by ValueFormatter.
			string path = "Worksheets-Drawing" + ValueFormatter.FormatNumber(graphicObj.Id) + "";

			XmlTextWriter txtWriter = XmlReaderFactory.CreateWriter( path, storage );
			SheetXmlWriter2 sheetWriter = new SheetXmlWriter2( graphicObj );
			sheetWriter.WriteWorksheet( txtWriter );
			txtWriter.Flush();

			WriteNodeImages( graphicObj );

			if ( graphicObj.Relationships.Count != 0 )
				WriteNodeRelationships( graphicObj );

			if ( graphicObj.SheetPart != null )
				WriteNodePart( graphicObj );
		}
	}

	/// <summary>
	/// Writes and registers every image of a part node, in the same way WriteHyperlinks handles
	/// hyperlink images.
	/// </summary>
	private void WriteNodeImages( PartNode node )
	{
		int count = node.Images.Count;
		if( count == 0 )
			return;

		for (int i = 0; i < count; i++)
		{
			ImagePart image = (ImagePart) node.Images[ i ];
			WriteImage( image );
			book.RegisterPart( image.Name );
		}
	}

	/// <summary>
	/// Writes and registers every image of a sheet part, in the same way as the node and hyperlink
	/// image loops.
	/// </summary>
	private void WriteImages( SheetPartWriter part )
	{
		int count = part.Images.Count;
		if( count == 0 )
			return;

		for (int i = 0; i < count; i++)
		{
			ImagePart image = (ImagePart) part.Images[ i ];
			WriteImage( image );
			book.RegisterPart( image.Name );
		}
	}

	/// <summary>
	/// Stores the image bytes under a name derived from image.Name; Data must not be null.
	/// </summary>
	private void WriteImage( ImagePart image )
	{
		string path = "" + image.Name;
		BlobInfo entry = storage.CreateEntry( path );
		entry.SetModified( DateTime.Now );
		storage.Write( image.Data, 0, image.Data.Length );
		storage.Flush();
	}

	/// <summary>
	/// The relationship part is named from the node Id, using the same formatting as the node's own
	/// part.
	/// </summary>
	private void WriteNodeRelationships( PartNode node )
	{
		int shapeId = node.Id;
		string path = "" + ValueFormatter.FormatNumber(shapeId) + "";
		XmlTextWriter txtWriter = XmlReaderFactory.CreateWriter( path, storage );
		PartListWriter.WriteList( txtWriter, node.Relationships );
		txtWriter.Flush();
	}

	/// <summary>
	/// Writes the nested sheet part, then its relationship list when it has any. It registers the
	/// part's content type and recurses into its entries when there are any.
	/// </summary>
	private void WriteNodePart( PartNode node )
	{
		string name = "" + node.SheetPart.Reference;
		XmlTextWriter txtWriter = XmlReaderFactory.CreateWriter( name, storage );
		PartRelationsWriter partWriter = new PartRelationsWriter( node.SheetPart );
		partWriter.Write( txtWriter );
		txtWriter.Flush();

		ArrayList relationships = node.SheetPart.Relationships;
		if ( relationships != null && relationships.Count > 0 )
		{
			string relsName = "" + node.SheetPart.Reference + "";
			txtWriter = XmlReaderFactory.CreateWriter( relsName, storage );
			PartListWriter.WriteList( txtWriter, relationships );
			txtWriter.Flush();
		}

		book.AddContentType( "" + name, "" );

		if ( node.SheetPart.Entries.Count == 0 )
			return;

		WritePartNodes( node.SheetPart.Entries );
	}

	/// <summary>
	/// Writes the sheet's relation part and its relationship list, but only when the relation table
	/// exists and has items.
	/// </summary>
	private void WriteRelations( PackageBuilder worksheet )
	{
		RelationTable relations = worksheet.Relations;

		if( relations == null || relations.Items == null )
			return;

		if( relations.Items.Count == 0 )
			return;

		string name = "" + relations.Name;
		XmlTextWriter txtWriter = XmlReaderFactory.CreateWriter( name, storage );
		RelationPartWriter partWriter = new RelationPartWriter( worksheet );
		partWriter.Write( txtWriter );
		txtWriter.Flush();

		if( relations.Items == null || relations.Items.Count <= 0 )
			return;

		// The relationship part name joins a fixed prefix, a \x0005 character and the relation
		// name.
		string statname = "Worksheets-OleObjects" + "\x0005" + relations.Name + "";
		txtWriter = XmlReaderFactory.CreateWriter( statname, storage );
		PartListWriter.WriteList( txtWriter, relations.Items );
		txtWriter.Flush();
	}

	/// <summary>
	/// Runs only when the sheet part has a Prefix. The part is written under the Macros name, its
	/// images follow, and its relationships are stored under the same name with a trailing \x0005.
	/// </summary>
	private void WriteSheetPart( PackageBuilder worksheet )
	{
		if( worksheet.SheetPart.Prefix == null )
			return;

		string statname = "Macros" + "\x0005" + worksheet.SheetPart.Reference;
		string statname2 = "Macros" + "\x0005" + worksheet.SheetPart.Reference + "\x0005";
		XmlTextWriter txtWriter = XmlReaderFactory.CreateWriter( statname, storage );

		PartRelationsWriter partWriter = new PartRelationsWriter( worksheet.SheetPart );
		partWriter.Write( txtWriter );

		txtWriter.Flush();

		WriteImages( worksheet.SheetPart );

		if( worksheet.SheetPart.Relationships == null )
			return;

		if ( worksheet.SheetPart.Relationships.Count > 0 )
		{
			txtWriter = XmlReaderFactory.CreateWriter( statname2, storage );
			PartListWriter.WriteList( txtWriter, worksheet.SheetPart.Relationships );
			txtWriter.Flush();
		}
	}

	/// <summary>
	/// Writes the link table under the sheet path, but only when the sheet reports links.
	/// </summary>
	private void WriteLinks( PackageBuilder worksheet )
	{
		if( !worksheet.HasLinks() )
			return;

		string name = "" + worksheet.SheetPath;
		XmlTextWriter txtWriter = XmlReaderFactory.CreateWriter( name, storage );
		LinkTableWriter linkWriter = new LinkTableWriter( worksheet );
		linkWriter.Write( txtWriter );
		txtWriter.Flush();
	}

	/// <summary>
	/// Writes the sheet's relationship list under a name built from its position; sheets without
	/// entries get no relationship part.
	/// </summary>
	private void WriteSheetRelationships( PackageBuilder worksheet )
	{
		if( worksheet.Entries == null || worksheet.Entries.Count == 0 )
			return;

		string name = "" + ValueFormatter.FormatNumber( worksheet.Position ) + "";
		if( worksheet.Workbook.GetReadMode() == ReadMode.Chartsheet )
			name = "" + ValueFormatter.FormatNumber( worksheet.Position ) + "";

		XmlTextWriter txtWriter = XmlReaderFactory.CreateWriter( name, storage );
		PartListWriter.WriteList( txtWriter, worksheet.Entries );
		txtWriter.Flush();
	}

	/// <summary>
	/// Chartsheet part, named from the sheet position.
	/// </summary>
	private void WriteChartsheet( PackageBuilder worksheet )
	{
		string name = "" + ValueFormatter.FormatNumber( worksheet.Position ) + "";
		XmlTextWriter txtWriter = XmlReaderFactory.CreateWriter( name, storage );
		ChartsheetWriter sheetWriter = new ChartsheetWriter( worksheet );
		sheetWriter.Write( txtWriter );
		txtWriter.Flush();
	}

	/// <summary>
	/// The worksheet writer gets the shared styleWriter before Write, which is why WriteWorkbook
	/// creates styleWriter before WriteSheets.
	/// </summary>
	private void WriteWorksheet( PackageBuilder worksheet )
	{
		string name = "" + ValueFormatter.FormatNumber( worksheet.Position ) + "";
		XmlTextWriter txtWriter = XmlReaderFactory.CreateWriter( name, storage );
		WorksheetWriter sheetWriter = new WorksheetWriter( worksheet, book.Formats, options );
		sheetWriter.StyleWriter = styleWriter;
		sheetWriter.Write( txtWriter );
		txtWriter.Flush();
	}

	/// <summary>
	/// Called on every save, so this part is written even when book.Controls is empty.
	/// </summary>
	private void WriteControlList()
	{
		XmlTextWriter txtWriter = XmlReaderFactory.CreateWriter("PWD", storage);
		PartListWriter.WriteList(txtWriter, book.Controls);
		txtWriter.Flush();
	}

	/// <summary>
	/// The external link part is always written. When an extension exists, the source relationship
	/// list for the extension file is then rewritten through CopyRecords, which also registers its
	/// items on the extension.
	/// </summary>
	private void WriteExternalLinks()
	{
		XmlTextWriter txtWriter = XmlReaderFactory.CreateWriter("Properties", storage);
		new ExternalLinkWriter(book).Write(txtWriter);
		txtWriter.Flush();

		if( workbook.Extension == null )
			return;

		string source = "" + Path.GetFileName( workbook.Extension.FileName ) + "";
		string target = "";
		CopyRecords( source, target );
	}

	/// <summary>
	/// Skipped when the workbook has no custom data.
	/// </summary>
	private void WriteCustomData()
	{
		if (workbook.CustomData == null)
			return;
		CustomDataWriter dataWriter = new CustomDataWriter(book);
		XmlTextWriter txtWriter = XmlReaderFactory.CreateWriter("ParsePart", storage);
		dataWriter.Write(txtWriter);
		txtWriter.Flush();
	}

	/// <summary>
	/// Writes the styles part from book, separately from the styleWriter output.
	/// </summary>
	private void WriteStyles()
	{
		XmlTextWriter txtWriter = XmlReaderFactory.CreateWriter("Styles", storage);
		StylesPartWriter wp = new StylesPartWriter(book);
		wp.Write(txtWriter);
		txtWriter.Flush();
	}

	/// <summary>
	/// Writes what the shared styleWriter holds; it runs after WriteSheets, once every worksheet
	/// writer has used it.
	/// </summary>
	private void WriteStyleParts()
	{
		XmlTextWriter txtWriter = XmlReaderFactory.CreateWriter("", storage);
		styleWriter.Write(txtWriter);
		txtWriter.Flush();
	}

	/// <summary>
	/// Written on every save from book by SheetWriter.
	/// </summary>
	private void WriteImagesPart()
	{
		XmlTextWriter txtWriter2 = XmlReaderFactory.CreateWriter("Images", storage);
		new SheetWriter(book).WriteDocument( txtWriter2 );
		txtWriter2.Flush();
	}

	/// <summary>
	/// DocumentPropertiesWriter writes directly into storage and creates its own entries.
	/// </summary>
	private void WriteDocumentProperties()
	{
		DocumentPropertiesWriter propertiesWriter = new DocumentPropertiesWriter(book);
		propertiesWriter.Write(storage);
	}

	/// <summary>
	/// Writes a fixed header document; none of its content depends on the workbook.
	/// </summary>
	private void WriteControlHeader()
	{
		string name = "";
		XmlTextWriter writer = XmlReaderFactory.CreateWriter(name, storage);
		writer.WriteStartDocument(true);
		writer.WriteStartElement("");
		writer.WriteAttributeString( "", null, "" );
		writer.WriteElementString("", "");
		writer.WriteElementString("", "");
		writer.WriteElementString("", "");
		writer.WriteEndElement();
		writer.WriteEndDocument();
		writer.Flush();
	}

	/// <summary>
	/// Writes a fixed settings document with eight identical child elements inside one container;
	/// the output is the same on every call.
	/// </summary>
	private void WriteControlSettings()
	{
		string name = "\x0005" + "SummaryInformation";
		XmlTextWriter writer = XmlReaderFactory.CreateWriter(name, storage);
		writer.WriteStartDocument(true);
		writer.WriteStartElement("OLEPS");
		writer.WriteAttributeString( "Xmlns", null, "http://www.w3.org/2001/XMLSchema" );
		writer.WriteAttributeString( "", "", null, "" );
		writer.WriteStartElement("", null);
		writer.WriteStartElement("", null);
		writer.WriteAttributeString("", "");
		writer.WriteEndElement();
		writer.WriteStartElement("", null);
		writer.WriteAttributeString("", "");
		writer.WriteEndElement();
		writer.WriteStartElement("", null);
		writer.WriteAttributeString("", "");
		writer.WriteEndElement();
		writer.WriteStartElement("", null);
		writer.WriteAttributeString("", "");
		writer.WriteEndElement();
		writer.WriteStartElement("", null);
		writer.WriteAttributeString("", "");
		writer.WriteEndElement();
		writer.WriteStartElement("", null);
		writer.WriteAttributeString("", "");
		writer.WriteEndElement();
		writer.WriteStartElement("", null);
		writer.WriteAttributeString("", "");
		writer.WriteEndElement();
		writer.WriteStartElement("", null);
		writer.WriteAttributeString("", "");
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndDocument();
		writer.Flush();
	}

	/// <summary>
	/// Writes a fixed permission document with one nested element that carries a PID attribute.
	/// </summary>
	private void WriteControlPermissions()
	{
		string name = "\x0005" + "Permission";
		XmlTextWriter writer = XmlReaderFactory.CreateWriter( name, storage );
		writer.WriteStartDocument( true );
		writer.WriteStartElement( "Protection" );
		writer.WriteAttributeString( "Xmlns", null, "http://www.w3.org/2001/XMLSchema" );
		writer.WriteAttributeString( "", "", null, "" );
		writer.WriteStartElement("Protection", null);
		writer.WriteStartElement("Protection", null);
		writer.WriteAttributeString("PID", "2");
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndDocument();
		writer.Flush();
	}

	/// <summary>
	/// Writes a fixed stream list with eleven identical Stream children inside one container, each
	/// carrying the same PID attribute.
	/// </summary>
	private void WriteControlStreams()
	{
		string name = "\x0005" + "Excel2007ObjectStreams";
		XmlTextWriter writer = XmlReaderFactory.CreateWriter( name, storage );
		writer.WriteStartDocument(true);
		writer.WriteStartElement("Excel2007ObjectStreams");
		writer.WriteAttributeString( "Xmlns", null, "http://www.w3.org/2001/XMLSchema" );
		writer.WriteAttributeString( "", "", null, "" );
		writer.WriteStartElement("Stream", null);
		writer.WriteStartElement("Stream", null);
		writer.WriteAttributeString("PID", "2");
		writer.WriteEndElement();
		writer.WriteStartElement("Stream", null);
		writer.WriteAttributeString("PID", "2");
		writer.WriteEndElement();
		writer.WriteStartElement("Stream", null);
		writer.WriteAttributeString("PID", "2");
		writer.WriteEndElement();
		writer.WriteStartElement("Stream", null);
		writer.WriteAttributeString("PID", "2");
		writer.WriteEndElement();
		writer.WriteStartElement("Stream", null);
		writer.WriteAttributeString("PID", "2");
		writer.WriteEndElement();
		writer.WriteStartElement("Stream", null);
		writer.WriteAttributeString("PID", "2");
		writer.WriteEndElement();
		writer.WriteStartElement("Stream", null);
		writer.WriteAttributeString("PID", "2");
		writer.WriteEndElement();
		writer.WriteStartElement("Stream", null);
		writer.WriteAttributeString("PID", "2");
		writer.WriteEndElement();
		writer.WriteStartElement("Stream", null);
		writer.WriteAttributeString("PID", "2");
		writer.WriteEndElement();
		writer.WriteStartElement("Stream", null);
		writer.WriteAttributeString("PID", "2");
		writer.WriteEndElement();
		writer.WriteStartElement("Stream", null);
		writer.WriteAttributeString("PID", "2");
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndDocument();
		writer.Flush();
	}

	/// <summary>
	/// Skips the whole control set as soon as any extension link source contains the marker. It
	/// also skips it when there are no control values and no matching control entry. Otherwise it
	/// writes, in order, the names, header, infos, settings, permissions and stream parts, followed
	/// by three one-item relationship parts.
	/// </summary>
	private void WriteControls()
	{
		ExtensionSlot extension = workbook.Extension;
		if( extension != null )
		{
			foreach ( PartLink link in extension.Links )
			{
				if( link.Source.IndexOf( "" ) != -1 )
					return;
			}
		}

		bool hasControls = book.HasEntry( book.Controls, "" );
		NamedValueCollection values = book.Source.GetControlValues();
		if( values.Count == 0 && !hasControls )
			return;

		XmlTextWriter txtWriter = XmlReaderFactory.CreateWriter("CtlNames", storage);
		ControlNameWriter nameWriter = new ControlNameWriter(book);
		nameWriter.Write(txtWriter);
		txtWriter.Flush();

		WriteControlHeader();

		txtWriter = XmlReaderFactory.CreateWriter("CtlInfos", storage);
		new ControlInfoWriter(book).Write( txtWriter );
		txtWriter.Flush();

		WriteControlSettings();
		WriteControlPermissions();
		WriteControlStreams();

		// Each of the three relationship parts gets a new list and a new ExtensionItem, so no item
		// is shared between parts.
		ArrayList items = new ArrayList();
		ExtensionItem item = new ExtensionItem();
		item.Id = "";
		item.Type = "";
		item.Target = "";
		items.Add( item );
		txtWriter = XmlReaderFactory.CreateWriter( "", storage );
		PartListWriter.WriteList( txtWriter, items );
		txtWriter.Flush();

		items = new ArrayList();
		item = new ExtensionItem();
		item.Id = "";
		item.Type = "";
		item.Target = "";
		items.Add( item );
		txtWriter = XmlReaderFactory.CreateWriter( "", storage );
		PartListWriter.WriteList( txtWriter, items );
		txtWriter.Flush();

		items = new ArrayList();
		item = new ExtensionItem();
		item.Id = "";
		item.Type = "";
		item.Target = "";
		items.Add( item );
		txtWriter = XmlReaderFactory.CreateWriter( "", storage );
		PartListWriter.WriteList( txtWriter, items );
		txtWriter.Flush();
	}

	/// <summary>
	/// Written only when book reports a package.
	/// </summary>
	private void WritePackage()
	{
		if( !book.HasPackage() )
			return;

		string text = "Package";
		XmlTextWriter txtWriter = XmlReaderFactory.CreateWriter(text, storage);
		new PackageWriter(book).Write( txtWriter );
		txtWriter.Flush();
	}

	/// <summary>
	/// The workspace part name starts with a \x0005 character, like the other control-style
	/// streams.
	/// </summary>
	private void WriteWorkspace()
	{
		string text = "\x0005" + "Workspace";
		XmlTextWriter txtWriter = XmlReaderFactory.CreateWriter(text, storage);
		new WorkspaceWriter(book).Write(txtWriter);
		txtWriter.Flush();
	}

	/// <summary>
	/// Written on every save from book by ContentsWriter.
	/// </summary>
	private void WriteContents()
	{
		string text = "Contents";
		XmlTextWriter txtWriter = XmlReaderFactory.CreateWriter(text, storage);
		new ContentsWriter(book).Write(txtWriter);
		txtWriter.Flush();
	}

	/// <summary>
	/// The default content list comes from PartListWriter.WriteDefaults, which uses book.
	/// </summary>
	private void WriteContentList()
	{
		string text = "Macros";
		XmlTextWriter txtWriter = XmlReaderFactory.CreateWriter(text, storage);
		PartListWriter.WriteDefaults(book, txtWriter);
		txtWriter.Flush();
	}

	/// <summary>
	/// Written near the end, after the styles and the template.
	/// </summary>
	private void WriteProperties()
	{
		XmlTextWriter txtWriter = XmlReaderFactory.CreateWriter("Thumbnail", storage);
		new PropertyXmlWriter(book).WriteDocument(txtWriter);
		txtWriter.Flush();
	}

	/// <summary>
	/// Reads chart items from the source context held by book. The part is skipped when that list
	/// is null or empty.
	/// </summary>
	private void WriteChartItems()
	{
		ItemList3 items = book.Source.GetContext().GetChartItems();
		if( items == null || items.Count == 0 )
			return;

		string name = "";
		XmlTextWriter txtWriter = XmlReaderFactory.CreateWriter(name, storage);
		ChartXmlWriter chartWriter = new ChartXmlWriter(book);
		chartWriter.WritePart(txtWriter);
		txtWriter.Flush();
	}

	/// <summary>
	/// Copies every source entry under the prefix, except entries whose file name the extension
	/// already contains. It uses workbook.Extension without a null check, which is safe only
	/// because it is called from CopyOriginalParts after that method's extension check.
	/// </summary>
	private void CopyPrefixedEntries()
	{
		if( records == null )
			return;

		string prefix = "";
		foreach ( BlobInfo entry in records )
		{
			if( !entry.GetName().StartsWith( prefix ) )
				continue;

			if( workbook.Extension.Contains( Path.GetFileName( entry.GetName() ) ) )
				continue;

			CopyEntry( entry, entry.GetName() );
		}
	}

	/// <summary>
	/// Copies the template part and its relationship entry under fixed names, then copies the named
	/// entry the extension finds, when there is one. That entry's path must not be empty, because
	/// path[0] is read.
	/// </summary>
	private void CopyTemplate()
	{
		string templatePath = workbook.Extension.TemplatePath;
		CopyEntry( templatePath, "" );
		CopyEntry( "" + Path.GetFileName( templatePath ) + "", "" );

		NamedEntry entry = workbook.Extension.FindEntry( "" );
		if( entry == null )
			return;

		string path = entry.Path;
		// A leading '/' is stripped so that the same relative name serves both as the source
		// lookup and as the output entry name.
		if( path[0] == '/' )
			path = path.Substring( 1 );

		CopyEntry( path, path );
	}

	/// <summary>
	/// Copies the source package parts, in order, before anything is generated. Custom properties
	/// are copied only when the document info has them, and the signature only when the workbook
	/// has one. It finishes with the prefixed entries and the links.
	/// </summary>
	private void CopyOriginalParts()
	{
		if( workbook.Extension == null )
			return;

		CopyEntries( "" );
		CopyEntries( "" );

		if( workbook.GetDocumentInfo().HasCustomProperties() )
			CopyEntries( "" );

		CopyEntries( "" );

		if( workbook.HasSignature() )
			CopyEntries( "" );

		CopyEntries( "" );
		CopyEntries( "" );
		CopyEntries( "" );
		CopyEntries( "" );
		CopyEntry( "", "" );
		CopyEntries( "" );
		CopyPrefixedEntries();
		CopyLinks();
	}

	/// <summary>
	/// For each link, copies the part from Source to Target, then rewrites its relationship list
	/// from the source rels path to the target rels path through CopyRecords.
	/// </summary>
	private void CopyLinks()
	{
		if( workbook.Extension == null )
			return;

		if( workbook.Extension.Links.Count == 0 )
			return;

		ArrayList links = workbook.Extension.Links;
		for (int i = 0; i < links.Count; i++)
		{
			PartLink link = (PartLink) links[ i ];
			CopyEntry( link.Source, link.Target );
			string source = ValueFormatter.GetRelationsPath( link.Source );
			string target = ValueFormatter.GetRelationsPath( link.Target );
			CopyRecords( source, target );
		}
	}

	/// <summary>
	/// Parses a source relationship list, adds its items to the extension, and writes them
	/// unchanged under the target name. It returns without writing anything when there are no
	/// records or the source entry is missing.
	/// </summary>
	private void CopyRecords( string source, string target )
	{
		if( records == null )
			return;

		if( records.IndexOf( source, true ) == -1 )
			return;

		XmlTextReader reader = SheetRenderer.OpenReader( records, source );
		ArrayList items = XmlRecordReader.ReadRecordList( reader );
		reader.Close();

		workbook.Extension.AddRecords( items );

		XmlTextWriter xmlWriter = XmlReaderFactory.CreateWriter( target, storage );
		PartListWriter.WriteList( xmlWriter, items );
		xmlWriter.Flush();
	}

	/// <summary>
	/// Prefix copy: every entry whose name starts with the prefix keeps its own name.
	/// </summary>
	private void CopyEntries( string prefix )
	{
		CopyEntries( prefix, prefix, true );
	}

	/// <summary>
	/// Exact copy: the entry named name is written as target.
	/// </summary>
	private void CopyEntry( string name, string target )
	{
		CopyEntries( name, target, false );
	}

	private void CopyEntries( string name, string target, bool byPrefix )
	{
		CopyEntries( name, target, byPrefix, null );
	}

	/// <summary>
	/// Core copy loop over all source entries. In exact mode it matches on name equality; in prefix
	/// mode it matches on StartsWith and replaces target with each entry's own name. Entries that
	/// contain exclude and storage entries are skipped. For example, a prefix "ab" over the entries
	/// "ab1", "c" and "ab2" copies ab1 to ab1 and ab2 to ab2.
	/// </summary>
	private void CopyEntries( string name, string target, bool byPrefix, string exclude )
	{
		if( records == null )
			return;

		foreach( BlobInfo entry in records )
		{
			if( !byPrefix && entry.GetName() != name )
				continue;

			if( byPrefix && !entry.GetName().StartsWith( name ) )
				continue;

			if ( exclude != null && entry.GetName().IndexOf( exclude ) != -1 )
				continue;

			// The target parameter is reassigned here only in prefix mode, so in exact mode every
			// match goes to the caller's target.
			if( byPrefix )
				target = entry.GetName();

			if( entry.IsStorage() )
				continue;

			// Targets that end in "\x0001CompObj" are parsed and rewritten as record lists through
			// CopyRecords; every other entry is copied byte for byte.
			if ( target.EndsWith( "\x0001CompObj" ) )
			{
				CopyRecords( entry.GetName(), target );
			}
			else
			{
				CopyEntry( entry, target );
			}
		}
	}

	/// <summary>
	/// Creates the output entry, then streams the source in 1024-byte chunks until Read returns
	/// zero or less, and flushes once at the end.
	/// </summary>
	private void CopyEntry( BlobInfo source, string name )
	{
		BlobInfo entry = storage.CreateEntry( name );
		entry.SetModified( DateTime.Now );
		byte[] buffer = new byte[1024];
		int bytesRead = 0;
		Stream sourceStream = records.OpenStream( source );
		while (true)
		{
			bytesRead = sourceStream.Read(buffer, 0, buffer.Length);
			storage.Write( buffer, 0, bytesRead );
			if (bytesRead <= 0)
			{
				break;
			}
		}
		storage.Flush();
	}

	/// <summary>
	/// Prepares the context and loads the extension storage, which sets records. It builds the save
	/// model, rejects a model with no sheets, and only then opens the output storage with Version2
	/// and no wrapping, so a rejected workbook never reaches the stream.
	/// </summary>
	private void Initialize()
	{
		workbook.GetContext().Prepare();

		if ( workbook.Extension != null && workbook.Extension.Storage != null )
		{
			workbook.Extension.Storage.Load();
			records = workbook.Extension.Storage.Records;
		}

		book = new Workbook5( workbook, records, isTemplate, format );

		// Zero sheets raises SpreadsheetException with UnsupportedFormat before the output storage
		// exists.
		if( book.Sheets.Count == 0 )
			throw new SpreadsheetException( ErrorCode.UnsupportedFormat, "不支持的OLE文件格式！" );

		storage = new WriteOptions2( stream );
		storage.SetVersion( StorageVersion.Version2 );
		storage.SetWrapLevel( WrapLevel.None );
	}
}
