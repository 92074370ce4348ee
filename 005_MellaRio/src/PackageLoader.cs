/*
 * Loads a workbook package into an evaluation context, part by part. The constructor takes the
 * archive from the context. LoadAllParts first checks that the content-types part exists and reads
 * the workbook relationships into partTable. It then runs a fixed sequence of loaders and, after
 * that, the general part scan, per-sheet loading, external links and pivot cache linking. Nearly
 * every loader shares partTable as its relationship registry, and per-sheet work goes through
 * PathResolver entries whose relationship file is read before the parts that use it.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal class PackageLoader
{
	/// <summary>
	/// Receives loaded data; its afna member is read and written by many of the steps below.
	/// </summary>
	internal EvaluationContext workbookContext;
	/// <summary>
	/// Relationship and lookup registry built from the context and passed to most loaders created
	/// here.
	/// </summary>
	internal RecordTable2 partTable;
	/// <summary>
	/// Taken from the context in the constructor, so every load reads the context's own package.
	/// </summary>
	internal PackageArchive archive;

	/// <summary>
	/// Callers own the returned reader and close it after parsing.
	/// </summary>
	internal static XmlTextReader OpenPartReader(PackageArchive package, string path)
	{
		return ReaderHelper.mzb(package, path);
	}

	/// <summary>
	/// Reads a whole part into memory as a record stream, or returns null when gnp finds no part;
	/// LoadEmbeddings and LoadMedia skip null, while other callers pass the result on as is.
	/// </summary>
	internal static RecordStream3 ReadPartBlob(PackageArchive package, string path)
	{
		PackagePart part = package.gnp(path);
		if (part == null)
		{
			return null;
		}
		Stream stream = package.gnf(part);
		// The buffer is sized from the part's reported length, cast to int.
		byte[] array = new byte[(int)part.gsi()];
		stream.Read(array, 0, array.Length);
		// Close errors are swallowed so that data already read is still returned.
		try
		{
			stream.Close();
		}
		catch
		{
		}
		return new RecordStream3(array);
	}

	internal PackageLoader(EvaluationContext context)
	{
		this.workbookContext = context;
		this.partTable = new RecordTable2(context);
		this.archive = context.afna.huu.mze;
	}

	/// <summary>
	/// Reads a length with upk() and then that many bytes with upk(num); DecodeBinaryTable uses it
	/// for each record payload.
	/// </summary>
	internal byte[] ReadByteArray(RecordStream3 stream)
	{
		int num = stream.upk();
		return stream.upk(num);
	}

	/// <summary>
	/// Holds the named file open for reading while LoadAllParts runs against the context's archive,
	/// then closes it and ignores close errors.
	/// </summary>
	internal void LoadFile(string fileName)
	{
		FileStream fileStream = File.OpenRead(fileName);
		this.LoadAllParts();
		try
		{
			if (fileStream != null)
			{
				fileStream.Close();
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Order matters: the workbook relationships must be in partTable before any step that resolves
	/// targets through GetLookupTable or LookupTable, such as LoadWorkbookExtension, LoadDrawings
	/// and LoadExternalLinks.
	/// </summary>
	internal void LoadAllParts()
	{
		XmlTextReader xmlTextReader = null;
		try
		{
			string text4 = "/[Content_Types].xml";
			bool exists;
			// gnf(path, true) returns -1 for an absent part; an exception during the lookup is
			// turned into the same RecordException as a missing part, so callers see one error for
			// both cases.
			try
			{
				exists = this.archive.gnf(text4, true) != -1;
			}
			catch
			{
				throw new RecordException(ErrorCode.HtmlCode, text4);
			}
			if (!exists)
			{
				throw new RecordException(ErrorCode.HtmlCode, text4);
			}
			string text5 = "/xl/_rels/workbook.xml.rels";
			xmlTextReader = OpenPartReader(this.archive, text5);
			this.partTable.LookupTable(PartParser.nao(xmlTextReader));
			xmlTextReader.Close();
			this.partTable.Entries(this.workbookContext.afna.hvd.pfw);
			ExternalLinkLoader linkLoader = new ExternalLinkLoader(this);
			// The external-link loader is given the content-types part as a raw blob.
			linkLoader.pdh(ReadPartBlob(this.archive, text4), this.archive);
			this.LoadConnections(this.archive);
			this.LoadWorkbookExtension(this.archive);
			string text2 = "/xl/styles.xml";
			PivotPartLoader pivotPartLoader = new PivotPartLoader(this.partTable);
			xmlTextReader = OpenPartReader(this.archive, text2);
			pivotPartLoader.nbc(xmlTextReader);
			xmlTextReader.Close();
			string text = "/xl/workbook.xml";
			// Optional parts are checked with gnf(path, false) before being opened; the styles
			// part above is opened without such a check.
			if (this.archive.gnf(text, false) != -1)
			{
				ImagePartLoader imagePartLoader = new ImagePartLoader(this.partTable);
				xmlTextReader = OpenPartReader(this.archive, text);
				imagePartLoader.abvj(xmlTextReader);
				xmlTextReader.Close();
			}
			string text3 = RecordTableEnumerator.b("", 6);
			if (this.archive.gnf(text3, false) != -1)
			{
				ChartPartLoader chartPartLoader = new ChartPartLoader(this.partTable);
				xmlTextReader = OpenPartReader(this.archive, text3);
				chartPartLoader.sbs(xmlTextReader);
				xmlTextReader.Close();
			}
			string text6 = RecordTableEnumerator.b("", 6);
			// The sheet data is read without an existence check, so the deserializer gets null
			// when ReadPartBlob finds nothing.
			WorkbookDeserializer deserializer = new WorkbookDeserializer(this);
			deserializer.ReadSheet(ReadPartBlob(this.archive, text6));
			string text7 = RecordTableEnumerator.b("", 6);
			if (this.archive.gnf(text7, false) != -1)
			{
				this.DecodeBinaryTable(ReadPartBlob(this.archive, text7));
			}
			// The scan and drawings run before hvi, and external links and pivot caches after it,
			// so those last two steps see the state hvi leaves.
			this.ScanPackageParts(this.archive);
			this.LoadDrawings(this.archive);
			this.workbookContext.afna.hvi();
			this.LoadExternalLinks();
			this.LinkPivotCaches();
		}
		finally
		{
			// Closes the last opened reader in case an exception left it open.
			if (xmlTextReader != null)
			{
				xmlTextReader.Close();
			}
			this.workbookContext.afna.huu.mzg();
		}
	}

	/// <summary>
	/// For each sheet context with entries in lls, finds a body by Revision2 and pairs its caches
	/// with primary records by position: the j-th amdq entry becomes the qmc of the j-th record.
	/// Field flags are then updated for that options object.
	/// </summary>
	private void LinkPivotCaches()
	{
		for (int num = 0; num < this.workbookContext.afnx().Count; num++)
		{
			WorkbookContext context = this.workbookContext.afnx().tco(num);
			if (context.lls == null || context.lls.Count <= 0)
			{
				continue;
			}
			for (int i = 0; i < context.lls.Count; i++)
			{
				FormatOptions options = context.lls.tkg(i);
				options.Body = this.partTable.aypi.afnx().tex().adli(options.Revision2);
				// Options with no resolved body or cache list are left unlinked.
				if (options.Body == null || options.Body.amdq == null)
				{
					continue;
				}
				for (int j = 0; j < options.Body.amdq.Count; j++)
				{
					options.PrimaryRecords().aqsu(j).qmc = (PivotCache)options.Body.amdq[j];
				}
				this.UpdatePivotFieldFlags(options);
			}
		}
	}

	/// <summary>
	/// For each primary record where qoa() is true, finds the cache fields whose first format's
	/// Value() equals the record's qmo and sets PackedAttributes by layout: Column 2, Page 4, Data
	/// 8. Other modes leave it unchanged, but akhp is still re-applied. For example, a Page record
	/// with qmo 3 sets 4 on every field whose first format value is 3.
	/// </summary>
	private void UpdatePivotFieldFlags(FormatOptions options)
	{
		for (int i = 0; i < options.PrimaryRecords().aqsv(); i++)
		{
			PivotField2 cell = options.PrimaryRecords().aqsu(i);
			if (!cell.qoa() || options.Body.amdw == null)
			{
				continue;
			}
			RecordList2 fields = options.Body.amdw;
			for (int j = 0; j < fields.Count; j++)
			{
				CacheField field = fields.atst(j);
				CellFormat format = (CellFormat)field.akho.aonw[0];
				if (format.Value() != cell.qmo)
				{
					continue;
				}
				if (cell.qmh == LayoutMode.Column)
				{
					format.PackedAttributes = 2;
				}
				else if (cell.qmh == LayoutMode.Page)
				{
					format.PackedAttributes = 4;
				}
				else if (cell.qmh == LayoutMode.Data)
				{
					format.PackedAttributes = 8;
				}
				field.akhp(field.akhp(), field.akhr());
			}
		}
	}

	/// <summary>
	/// Each external reference's asck id must exist in the lookup table, or loading stops with an
	/// exception. For a found id, its relations are loaded first, then the part named after the
	/// target's file name is read by aezb. The relations are attached to aeza() after that read and
	/// before aezj runs.
	/// </summary>
	private void LoadExternalLinks()
	{
		Hashtable hashtable = this.partTable.GetLookupTable();
		ArrayList externalBooks = this.partTable.Items;
		for (int i = 0; i < externalBooks.Count; i++)
		{
			ExternalReference reference = (ExternalReference)externalBooks[i];
			if (hashtable.ContainsKey((object)reference.asck))
			{
				CellInfo3 info = (CellInfo3)hashtable[(object)reference.asck];
				string fileName = Path.GetFileName(info.absa);
				SheetLoader loader = new SheetLoader(this, this.partTable, info.absa, reference.asci, this.archive, fileName);
				Hashtable value = this.LoadExternalLinkRelations(fileName);
				string text = "/xl/externalLinks/" + fileName;
				loader.aezb(ReadPartBlob(this.archive, text));
				loader.aeza().amed = value;
				loader.aezj();
			}
			else
			{
				throw new RecordException(ErrorCode.ExternalLinkNotFoundExceptionId, "/xl/externalLinks/" + reference.asck + ".xml");
			}
		}
	}

	/// <summary>
	/// When the .rels part is absent nothing is set, and whatever AliasTable() returns at that
	/// point is passed back.
	/// </summary>
	private Hashtable LoadExternalLinkRelations(string fileName)
	{
		string text = "/xl/externalLinks/_rels/" + fileName + ".rels";
		if (this.archive.gnf(text, true) != -1)
		{
			XmlTextReader xmlTextReader = PackageFileOpener.ayqv(this.archive, text);
			Hashtable relations = PartParser.nao(xmlTextReader);
			this.partTable.AliasTable(relations);
			xmlTextReader.Close();
		}
		return this.partTable.AliasTable();
	}

	/// <summary>
	/// With no matching relation, huy is cleared. Otherwise the part path is stored in hva even if
	/// the part is missing, and huy is set true only when the part exists and its XML is handed to
	/// MediaRelationshipWriter.
	/// </summary>
	private void LoadWorkbookExtension(PackageArchive package)
	{
		CellInfo3 info = PartParser.nao(this.partTable.GetLookupTable(), "/xl/");
		if (info == null)
		{
			this.workbookContext.afna.huy = false;
			return;
		}
		string path = RecordTableEnumerator.b("", 2) + Path.GetFileName(info.absa);
		this.workbookContext.afna.hva = path;
		if (package.gnf(path, true) == -1)
		{
			return;
		}
		this.workbookContext.afna.huy = true;
		PackagePart part = package.gnp(path);
		Stream stream = package.gnf(part);
		XmlDocument xmlDocument = XmlNodeHelper.bayd(stream);
		stream.Close();
		MediaRelationshipWriter writer = new MediaRelationshipWriter(this.partTable, path);
		writer.phd(xmlDocument);
	}

	/// <summary>
	/// Adds a CellLink for each part where gtl() is false, that is not one of the two docProps
	/// parts and whose anjh category is one of the four listed. Each link gets its path, its
	/// category and, when the anji relationship part exists, the relations parsed by nan. Links are
	/// appended to hvf in enumeration order.
	/// </summary>
	private void ScanPackageParts(PackageArchive package)
	{
		IEnumerator enumerator = package.GetEnumerator();
		while (enumerator.MoveNext())
		{
			PackagePart current = (PackagePart)enumerator.Current;
			if (current.gtl())
			{
				continue;
			}
			string text = current.gsu();
			string text3 = ValueFormatter.anjh(text);
			if (text.EndsWith("/docProps/core.xml") || text.EndsWith("/docProps/app.xml"))
			{
				continue;
			}
			if (!text3.Equals("vml") && !text3.Equals("theme") && !text3.Equals("externalLink") && !text3.Equals(RecordTableEnumerator.b("", 17)))
			{
				continue;
			}
			CellLink link = new CellLink();
			link.apqj = text;
			link.apqi = text3;
			string text2 = ValueFormatter.anji(text);
			if (package.gnf(text2, true) != -1)
			{
				XmlTextReader xmlTextReader = OpenPartReader(package, text2);
				link.apql = PartParser.nan(xmlTextReader);
				xmlTextReader.Close();
			}
			this.workbookContext.afna.hvf.Add(link);
		}
	}

	/// <summary>
	/// The path is opened without an existence check, so what happens for a missing part depends on
	/// OpenPartReader.
	/// </summary>
	private void LoadConnections(PackageArchive package)
	{
		string path = "/xl/externalLinks/";
		ConnectionLoader loader = new ConnectionLoader(this.partTable);
		XmlTextReader stream = OpenPartReader(package, path);
		loader.pjd(stream);
		stream.Close();
	}

	/// <summary>
	/// Each resolver gets partTable as owner and is routed by the prefix of its target from
	/// LookupTable. Targets under "xl/" get the worksheet sequence; targets with the other prefix
	/// get the alternate sequence, but only while anfv is set; anything else is handed to tcw
	/// through the resolver's root directory.
	/// </summary>
	internal void LoadDrawings(PackageArchive package)
	{
		IEnumerator enumerator = this.partTable.Entries().Values.GetEnumerator();
		while (enumerator.MoveNext())
		{
			PathResolver resolver = (PathResolver)enumerator.Current;
			resolver.Owner = this.partTable;
			CellInfo3 info = (CellInfo3)this.partTable.LookupTable()[(object)resolver.BasePath];
			string text = Path.GetFileName(info.absa);
			if (info.absa.StartsWith("xl/"))
			{
				this.LoadSheetParts(resolver, text, package);
				// When this part exists it replaces resolver.Lookup, including any table
				// LoadRelations set during LoadSheetParts.
				string text2 = RecordTableEnumerator.b("", 0) + text + RecordTableEnumerator.b("", 0);
				if (package.gnf(text2, false) != -1)
				{
					XmlTextReader xmlTextReader = OpenPartReader(package, text2);
					resolver.Lookup = PartParser.nao(xmlTextReader);
					xmlTextReader.Close();
				}
			}
			else if (info.absa.StartsWith(RecordTableEnumerator.b("", 0)) && ValueFormatter.anfv)
			{
				this.LoadAlternateSheetParts(resolver, text, package);
			}
			else
			{
				this.partTable.aypi.afnx().tcw(resolver.RootDirectory.lns());
			}
		}
	}

	/// <summary>
	/// Uses the Chartsheet relations folder and runs fewer steps than LoadSheetParts: no media,
	/// sections, embeddings, chart or page-setup images.
	/// </summary>
	private void LoadAlternateSheetParts(PathResolver resolver, string name, PackageArchive package)
	{
		this.LoadRelations(resolver, SheetKind.Chartsheet, name, package);
		string text2 = "/xl/_rels/" + name;
		RecordParser parser = new RecordParser(this);
		parser.ReadRecord(resolver, ReadPartBlob(package, text2));
		this.LoadDrawingPart(resolver, package);
		this.LoadShapes(resolver, package);
		if (resolver.DisplayName != null)
		{
			this.LoadSheetBinary(resolver, package);
		}
	}

	/// <summary>
	/// LoadRelations runs first because LoadMedia, LoadSections and LoadEmbeddings filter
	/// resolver.Lookup, which it sets.
	/// </summary>
	private void LoadSheetParts(PathResolver resolver, string name, PackageArchive package)
	{
		this.LoadRelations(resolver, SheetKind.Worksheet, name, package);
		this.LoadMedia(resolver, package);
		this.LoadSections(resolver, package);
		this.LoadEmbeddings(resolver, package);
		string rootPath = resolver.GetRootPath();
		// The chart part is read only when the resolver yields a root path.
		if (rootPath != null)
		{
			ChartLoader chartLoader = new ChartLoader(this);
			chartLoader.asbh(resolver, ReadPartBlob(package, rootPath));
		}
		string text4 = "/_rels/" + name;
		RecordParser3 parser = new RecordParser3(this);
		parser.ParseRecords(resolver, ReadPartBlob(package, text4));
		this.LoadDrawingPart(resolver, package);
		this.LoadShapes(resolver, package);
		this.LoadPageSetupImages(resolver, package);
		if (resolver.DisplayName != null)
		{
			this.LoadSheetBinary(resolver, package);
		}
	}

	/// <summary>
	/// Resolves DisplayName through the resolver, normalizes the result with ankb and reads that
	/// whole part into the root directory. The file name is then recorded in hvc. Callers invoke it
	/// only when DisplayName is non-null.
	/// </summary>
	private void LoadSheetBinary(PathResolver resolver, PackageArchive package)
	{
		string value = ValueFormatter.ankb(resolver.GetPathValue(resolver.DisplayName));
		PackagePart part = package.gnp(value);
		Stream stream = package.gnf(part);
		byte[] array = new byte[(int)part.gsi()];
		stream.Read(array, 0, (int)part.gsi());
		resolver.RootDirectory.lnf(array);
		this.workbookContext.afna.hvc.Add(Path.GetFileName(value));
	}

	/// <summary>
	/// Creates a new FontLoader for each embedding relation found under the path and skips
	/// relations whose part ReadPartBlob cannot find.
	/// </summary>
	private void LoadEmbeddings(PathResolver resolver, PackageArchive package)
	{
		string path = "/xl/embeddings/";
		ArrayList arrayList = PartParser.naq(resolver.Lookup, path);
		for (int i = 0; i < arrayList.Count; i++)
		{
			CellInfo3 info = (CellInfo3)arrayList[i];
			string path2 = "/xl/embeddings/" + Path.GetFileName(info.absa);
			FontLoader loader = new FontLoader(this);
			RecordStream3 blob = ReadPartBlob(package, path2);
			if (blob != null)
			{
				loader.hrl(resolver, blob);
			}
		}
	}

	/// <summary>
	/// Same pattern as LoadEmbeddings, but each media part found is passed to a new ClientHandler.
	/// </summary>
	private void LoadMedia(PathResolver resolver, PackageArchive package)
	{
		string parentRelationPath = "/xl/media/";
		ArrayList arrayList = PartParser.naq(resolver.Lookup, parentRelationPath);
		for (int i = 0; i < arrayList.Count; i++)
		{
			CellInfo3 info = (CellInfo3)arrayList[i];
			string path = "/xl/media/" + Path.GetFileName(info.absa);
			ClientHandler handler = new ClientHandler(this);
			RecordStream3 blob = ReadPartBlob(package, path);
			if (blob != null)
			{
				handler.Process(resolver, blob);
			}
		}
	}

	/// <summary>
	/// Unlike the media and embedding loops, each section blob is passed to SectionReader even when
	/// it is null.
	/// </summary>
	private void LoadSections(PathResolver resolver, PackageArchive package)
	{
		string path = "/_rels/";
		ArrayList arrayList = PartParser.naq(resolver.Lookup, path);
		for (int i = 0; i < arrayList.Count; i++)
		{
			CellInfo3 info = (CellInfo3)arrayList[i];
			string path2 = "/_rels/" + Path.GetFileName(info.absa);
			SectionReader reader = new SectionReader(this);
			reader.Read(resolver, ReadPartBlob(package, path2));
			string text = "/xl/_rels/vmlDrawing" + Path.GetFileName(info.absa) + ".vml.rels";
			if (package.gnf(text, false) != -1)
			{
				XmlTextReader xmlTextReader = OpenPartReader(package, text);
				PartParser.nao(xmlTextReader);
				xmlTextReader.Close();
			}
		}
	}

	/// <summary>
	/// The rels path is built from the file name of the raw value before ankb normalizes the path.
	/// If that rels part is absent, WorksheetXmlReader2 receives a null relation table. The items
	/// the reader adds are stored on the root directory, and the path is recorded through hvk.
	/// </summary>
	private void LoadDrawingPart(PathResolver resolver, PackageArchive package)
	{
		string path = resolver.GetPathValue(resolver.ServerPath);
		if (path == null)
		{
			return;
		}
		string relsPath = RecordTableEnumerator.b("", 14) + Path.GetFileName(path) + RecordTableEnumerator.b("", 14);
		path = ValueFormatter.ankb(path);
		Hashtable hashtable = null;
		if (package.gnf(relsPath, true) != -1)
		{
			XmlTextReader xmlTextReader = OpenPartReader(package, relsPath);
			hashtable = PartParser.nao(xmlTextReader);
			xmlTextReader.Close();
		}
		WorksheetXmlReader2 worksheetReader = new WorksheetXmlReader2(resolver, hashtable, package, path);
		worksheetReader.ProcessRootElements();
		resolver.RootDirectory.lmi.ayou = worksheetReader.GetAddedItems();
		this.workbookContext.afna.hvk(path);
	}

	/// <summary>
	/// Returns quietly when there are no items or no rels part. If the rels part exists but parses
	/// to nothing, or a titled item's title is not among its keys, loading stops with an exception.
	/// For each titled item the image bytes are read, wrapped by wgc and applied with
	/// ApplyPageSetup.
	/// </summary>
	private void LoadPageSetupImages(PathResolver resolver, PackageArchive package)
	{
		string path = resolver.GetPathValue(resolver.ShareRoot);
		if (path == null)
		{
			return;
		}
		path = ValueFormatter.ankb(path);
		XmlTextReader xmlTextReader = OpenPartReader(package, path);
		LineStyle3 parser = new LineStyle3();
		ArrayList items = parser.ayrt(xmlTextReader);
		xmlTextReader.Close();
		string relsPath = RecordTableEnumerator.b("", 0) + Path.GetFileName(path) + RecordTableEnumerator.b("", 0);
		if (items == null)
		{
			return;
		}
		if (package.gnf(relsPath, true) == -1)
		{
			return;
		}
		xmlTextReader = OpenPartReader(package, relsPath);
		Hashtable relations = PartParser.nao(xmlTextReader);
		xmlTextReader.Close();
		if (relations == null || relations.Count == 0)
		{
			throw new RecordException(ErrorCode.ExternalLinkNotFoundExceptionId, relsPath + RecordTableEnumerator.b("", 0));
		}
		for (int i = 0; i < items.Count; i++)
		{
			PageSetupOptions options = (PageSetupOptions)items[i];
			if (options.title == null)
			{
				continue;
			}
			if (!relations.ContainsKey((object)options.title))
			{
				throw new RecordException(ErrorCode.ExternalLinkNotFoundExceptionId, relsPath + RecordTableEnumerator.b("", 0) + options.title);
			}
			CellInfo3 info = (CellInfo3)relations[(object)options.title];
			string imagePath = ValueFormatter.ankb(info.absa);
			PackagePart part = package.gnp(imagePath);
			Stream stream = package.gnf(part);
			byte[] array = new byte[(int)part.gsi()];
			stream.Read(array, 0, (int)part.gsi());
			PictureShape picture = resolver.RootDirectory.lpe().wgc(options.FunctionName(), array);
			options.ApplyPageSetup(picture, this.workbookContext.afnx().tel());
		}
	}

	/// <summary>
	/// Like LoadDrawingPart, but the rels check uses false and the shape part is parsed as a whole
	/// XmlDocument. Records are added to the root directory only when at least one was imported.
	/// </summary>
	private void LoadShapes(PathResolver resolver, PackageArchive package)
	{
		string path = resolver.GetPathValue(resolver.ProtocolPrefix);
		if (path == null)
		{
			return;
		}
		string relsPath = RecordTableEnumerator.b("", 12) + Path.GetFileName(path) + RecordTableEnumerator.b("", 12);
		path = ValueFormatter.ankb(path);
		Hashtable hashtable = null;
		if (package.gnf(relsPath, false) != -1)
		{
			XmlTextReader xmlTextReader = OpenPartReader(package, relsPath);
			hashtable = PartParser.nao(xmlTextReader);
			xmlTextReader.Close();
		}
		PackagePart part = package.gnp(path);
		Stream stream = package.gnf(part);
		XmlDocument xmlDocument = XmlNodeHelper.bayd(stream);
		stream.Close();
		CellStyleXmlReader styleReader = new CellStyleXmlReader(resolver, xmlDocument, hashtable, package);
		styleReader.ImportDocumentShapes();
		if (styleReader.GetRecords().Count > 0)
		{
			resolver.RootDirectory.lpv().vyd(styleReader.GetRecords());
		}
		this.workbookContext.afna.hvk(path);
	}

	private void AddImage(PathResolver resolver, ImageInfo image, CellInfo3 info, PackageArchive package)
	{
		// Replaces the first three characters of the target with "/xl/": "xl/media/a.png" loses
		// "xl/", leaving "media/a.png", which becomes "/xl/media/a.png".
		string path = "/xl/" + info.absa.Substring(3);
		PackagePart part = package.gnp(path);
		Stream stream = package.gnf(part);
		// Default applies unless ahkz is set, in which case angz maps it.
		AnchorKind2 mediaType = AnchorKind2.Default;
		if (image.ahkz != null)
		{
			mediaType = ValueFormatter.angz(image.ahkz);
		}
		byte[] array = new byte[(int)part.gsi()];
		stream.Read(array, 0, (int)part.gsi());
		resolver.RootDirectory.lpu().vyd(ElementKind4.Image, mediaType, image.ahlc, image.ahld, image.ahla, image.ahlb, image.ahlg, image.ahlh, image.ahle, image.ahlf, array);
		image.ahmf();
	}

	/// <summary>
	/// Worksheets read their rels from the workbook _rels folder and chartsheets from the
	/// external-links _rels folder; any other kind throws. A missing rels part leaves Lookup
	/// unchanged and registers no keys.
	/// </summary>
	private void LoadRelations(PathResolver resolver, SheetKind kind, string name, PackageArchive package)
	{
		string path = null;
		switch (kind)
		{
		case SheetKind.Worksheet:
			path = "/xl/_rels/" + name + ".rels";
			break;
		case SheetKind.Chartsheet:
			path = "/xl/externalLinks/_rels/" + name + ".rels";
			break;
		default:
			throw new RecordException(ErrorCode.BadCallExceptionId, "/xl/externalLinks/_rels/");
		}
		if (package.gnf(path, false) == -1)
		{
			return;
		}
		XmlTextReader xmlTextReader = OpenPartReader(package, path);
		resolver.Lookup = PartParser.nao(xmlTextReader);
		xmlTextReader.Close();
		resolver.RegisterKeys(resolver.RootDirectory.lmi.ayoo);
	}

	/// <summary>
	/// Expects a record of type 159 whose payload starts with a 4-byte count (machine byte order),
	/// followed by that many type-19 records. Each payload starts with a flag byte whose bit 0
	/// marks an index list; a string follows from offset 1. Any mismatch ends decoding silently and
	/// keeps the records already passed to the sink.
	/// </summary>
	internal void DecodeBinaryTable(RecordStream3 stream)
	{
		int recordType = stream.upj();
		if (recordType != 159)
		{
			return;
		}
		BinaryRecordSink sink = this.workbookContext.afnx().szw;
		byte[] data = this.ReadByteArray(stream);
		if (data == null || data.Length < 4)
		{
			return;
		}
		int num = BitConverter.ToInt32(data, 0);
		for (int i = 0; i < num; i++)
		{
			recordType = stream.upj();
			if (recordType != 19)
			{
				return;
			}
			data = this.ReadByteArray(stream);
			if (data == null || data.Length < 1)
			{
				return;
			}
			bool flag = (data[0] & 1) != 0;
			int num2 = 1;
			string text = PacketSerializer.ReadString(data, ref num2);
			if (!flag)
			{
				// Unflagged entries are stored at position i with only their string.
				BinaryRecord3 record = new BinaryRecord3(text, 0);
				sink.asym(record, i);
				continue;
			}
			if (num2 < 0 || data.Length - num2 < 4)
			{
				return;
			}
			int num3 = BitConverter.ToInt32(data, num2);
			// Limits the count to the 4-byte entries that fit: with 20 bytes and num2 at 6,
			// (20-6-4)/4 = 2 entries at most.
			if (num3 < 0 || num3 > (data.Length - num2 - 4) / 4)
			{
				return;
			}
			byte[] array = new byte[num3 * 4];
			num2 += 4;
			for (int j = 0; j < num3; j++)
			{
				Array.Copy(data, num2, array, j * 4, 4);
				int index = BitConverter.ToUInt16(data, num2 + 2);
				// Copies each 4-byte entry and remaps its upper two bytes through
				// partTable.Cache() when the index is below the cache's Count. On a little-endian
				// machine, bytes 01 00 05 00 with 5 mapped to 9 become 01 00 09 00.
				if (index < this.partTable.Cache().Count)
				{
					int num4 = (int)this.partTable.Cache()[(object)index];
					Array.Copy(BitConverter.GetBytes((ushort)num4), 0, array, j * 4 + 2, 2);
				}
				num2 += 4;
			}
			sink.asym(text, i, array);
		}
	}
}
