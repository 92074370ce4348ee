/*
 * Builds a spreadsheet package from an EvaluationContext and writes it to a stream, part by part,
 * through a WriteOptions archive. WritePackage runs Prepare, which opens the optional source
 * session and builds the ExportContext2, and then calls one writer method per part family in a
 * fixed order. Parts from the source archive are copied first. Workbook-level XML parts follow,
 * then every worksheet with its dependent parts, then shared strings, styles, the VBA project and
 * the content types, after which the archive is finished. Generated parts are written through
 * XmlTextWriter instances from XmlReaderFactory.CreateWriter, and raw bytes through AddEntry,
 * Write and Flush. The source archive, the export context and the record writer are shared
 * instance state that later steps rely on.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;

internal partial class PackageWriter
{
	/// <summary>
	/// The evaluation context being exported; the constructor sets its format to Xlsx, and it
	/// supplies sheets, files, settings and progress.
	/// </summary>
	private EvaluationContext context;

	/// <summary>
	/// Destination stream; Prepare wraps it in the output archive, and it is never written to
	/// directly.
	/// </summary>
	private Stream outputStream;

	/// <summary>
	/// Output archive that every part is added to; it stays null until Prepare creates it, so
	/// nothing may write before Prepare runs.
	/// </summary>
	private WriteOptions archive;

	/// <summary>
	/// Export state built in Prepare from the context, the source archive, the macro flag and the
	/// format; it is shared by all writer methods and collects content types and registered parts
	/// for the final content-types step.
	/// </summary>
	private ExportContext2 exportContext;

	/// <summary>
	/// True only for Xltm and Xlsm; it gates WriteVbaProject and is passed into ExportContext2.
	/// </summary>
	private bool isMacroEnabled;

	/// <summary>
	/// Archive of the source file, taken from the active file session in Prepare; it stays null
	/// when there is no session, and then every copy and rewrite method returns without doing
	/// anything.
	/// </summary>
	private PackageArchive sourceArchive;

	private SheetOptions sheetOptions;

	/// <summary>
	/// Created in WritePackage just before the worksheets are written; each sheet writer gets it as
	/// its Recorder, and WriteSharedStrings reads it afterwards, so it must outlive the sheet loop.
	/// </summary>
	private RecordWriter5 recordWriter;

	/// <summary>
	/// The initializer is always replaced by the constructor argument.
	/// </summary>
	private Connection format = Connection.Xlsx;

	/// <summary>
	/// Only stores state; no stream or archive is touched until WritePackage. The options are kept
	/// for the worksheet writers.
	/// </summary>
	internal PackageWriter(EvaluationContext context, Stream stream, Connection format, SheetOptions options)
	{
		this.context = context;
		outputStream = stream;
		this.format = format;
		// Only these two formats enable macro output; any other format leaves isMacroEnabled
		// false, so WriteVbaProject writes nothing even when the context has macros.
		if (format == Connection.Xltm || format == Connection.Xlsm)
		{
			isMacroEnabled = true;
		}
		// The context is set to Xlsx whatever format was passed; the requested format is kept in
		// the field and handed to ExportContext2 instead.
		this.context.SetFormat(Connection.Xlsx);
		sheetOptions = options;
	}

	/// <summary>
	/// Writes the whole package in one call: progress starts, Prepare builds the state, and then
	/// the steps below run in order. Progress End is reached only when every step succeeds, while
	/// the finally block closes the source session on both success and failure.
	/// </summary>
	internal void WritePackage()
	{
		context.GetSheetContext().GetProgress().Begin();
		// Prepare sits outside the try, so an exception from it, such as the no-sheets error, does
		// not reach the finally block.
		Prepare();
		try
		{
			// Source parts are copied before any generated part is written.
			CopyRootParts();
			WriteExportRecords();
			WriteRawPart();
			WriteCache();
			WriteSheetProperties();
			WriteAppProperties();
			WriteCustomParts();
			WriteChartSheets();
			WriteCalcChain();
			WriteDefinedNames();
			WriteWebSettings();
			WritePrintSettings();
			WriteTheme();
			WriteWorkbookRelations();
			WriteExternalLinks();
			// Must be created after the earlier steps and before WriteWorksheets, because
			// WriteSheetData hands this instance to every sheet writer.
			recordWriter = new RecordWriter5(context, exportContext.StringTable);
			WriteWorksheets();
			// Runs after all worksheets, so it writes from the same recordWriter that every sheet
			// writer used as its Recorder.
			WriteSharedStrings();
			WriteStyles();
			WriteVbaProject();
			// Runs after every step that calls AddContentType or RegisterPart on exportContext, so
			// the content-types part sees all of those entries.
			WriteContentTypes();
			// Finish is called only on the success path; after it the archive takes no more parts.
			archive.Finish();
			context.GetSheetContext().GetProgress().End();
		}
		finally
		{
			// Closes the session that Prepare opened; both null checks guard against exports with
			// no source files.
			if (context.Files != null && context.Files.ActiveSession != null)
			{
				context.Files.ActiveSession.Close();
			}
		}
	}

	/// <summary>
	/// Writes the context's raw XML as one part without changing it; it does nothing when the raw
	/// XML is null or empty.
	/// </summary>
	private void WriteRawPart()
	{
		if (exportContext.Context.GetRawXml() == null || exportContext.Context.GetRawXml().Length <= 0)
		{
			return;
		}
		string text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
		XmlTextWriter xmlTextWriter = XmlReaderFactory.CreateWriter(text, archive);
		// WriteRaw copies the text without escaping, so the stored raw XML must already be
		// well-formed.
		xmlTextWriter.WriteRaw(exportContext.Context.GetRawXml());
		xmlTextWriter.Flush();
	}

	/// <summary>
	/// Writes the VBA project only when the context has macros and the output format is
	/// macro-enabled. When the source path is known the parts are copied from the source archive;
	/// otherwise the bytes come from the sheet context's VBA stream.
	/// </summary>
	private void WriteVbaProject()
	{
		if (!context.HasMacros() || !isMacroEnabled)
		{
			return;
		}
		// The copy branch returns at once, so the stream path below runs only when there is no
		// current source path.
		if (context.Files != null && context.Files.CurrentPath != null)
		{
			CopyVbaParts();
			return;
		}
		Stream stream = context.GetSheetContext().GetVbaStream();
		// The whole stream length is taken as the buffer size, and a single Read fills it before
		// the stream is closed.
		int length = (int)stream.Length;
		byte[] array = new byte[length];
		stream.Read(array, 0, length);
		stream.Close();
		string url = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
		// Raw bytes go to the entry most recently added with AddEntry and end with Flush, the
		// pattern every binary part here uses.
		PackagePart part = archive.AddEntry(url);
		part.SetModified(DateTime.Now);
		archive.Write(array, 0, array.Length);
		archive.Flush();
	}

	/// <summary>
	/// Copies from the source archive each external link's main part, its companion part, and every
	/// target listed in that companion part. Names are formed from the file name of the link's
	/// SourcePath alone, so any directory part of that path is dropped.
	/// </summary>
	private void CopyExternalReferenceParts()
	{
		if (context.Files == null)
		{
			return;
		}
		ArrayList arrayList = context.Files.Refresher.ExternalLinks;
		for (int i = 0; i < arrayList.Count; i++)
		{
			ExternalReference reference = (ExternalReference)arrayList[i];
			string fileName = Path.GetFileName(reference.SourcePath);
			string partName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + fileName;
			// false means an exact name match, and the part keeps the same name in the output.
			CopyParts(partName, partName, false);
			string url = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + fileName + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
			CopyParts(url, url, false);
			// With no source archive the method stops at the first link, because no later step can
			// read anything.
			if (sourceArchive == null)
			{
				return;
			}
			// A missing companion part is not an error; the link's main part has already been
			// copied.
			if (sourceArchive.IndexOf(url, true) == -1)
			{
				continue;
			}
			XmlTextReader xmlTextReader = PackageFileOpener.OpenReader(sourceArchive, url);
			// Parsed into a Hashtable, so the targets below are copied in the table's enumeration
			// order, not the order in the part.
			Hashtable hashtable = PartParser.ParseTable(xmlTextReader);
			xmlTextReader.Close();
			if (hashtable == null || hashtable.Count <= 0)
			{
				continue;
			}
			IEnumerator enumerator = hashtable.Values.GetEnumerator();
			while (enumerator.MoveNext())
			{
				CellInfo3 relation = (CellInfo3)enumerator.Current;
				// Null table values are skipped rather than failing the cast.
				if (relation == null)
				{
					continue;
				}
				string target = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + relation.Target;
				CopyParts(target, target, false);
			}
		}
	}

	/// <summary>
	/// Copies existing external-link parts from the source first, then writes a workbook part, a
	/// relations part and, when present, a styles part for each non-skipped entry in
	/// exportContext.ExternalParts. The Hashtable enumeration order decides the order of these
	/// parts in the archive.
	/// </summary>
	private void WriteExternalLinks()
	{
		if (context.Files != null)
		{
			ArrayList arrayList = context.Files.Refresher.ExternalLinks;
			if (arrayList.Count > 0)
			{
				CopyExternalReferenceParts();
			}
		}
		Hashtable hashtable = exportContext.ExternalParts;
		if (hashtable == null)
		{
			return;
		}
		IDictionaryEnumerator enumerator = hashtable.GetEnumerator();
		while (enumerator.MoveNext())
		{
			CellBlock2 block = (CellBlock2)enumerator.Key;
			// Skipped blocks produce no parts at all, not even the relations part.
			if (block.IsSkipped)
			{
				continue;
			}
			ExternalReference reference = (ExternalReference)enumerator.Value;
			string partName;
			string relationsName;
			string stylesName;
			// Without a stored part name, all three names are built from the reference Number;
			// with one, they are derived from PartName below.
			if (reference.PartName == null)
			{
				partName = string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), reference.Number, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
				relationsName = string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), reference.Number, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
				stylesName = string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), reference.Number, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
			}
			else
			{
				// When the separator is missing, the full PartName is used; when it is found, only
				// the text before its first occurrence is used as the base name.
				int index = reference.PartName.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
				if (index == -1)
				{
					partName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) + reference.PartName;
					relationsName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) + reference.PartName + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
					// PartName must be at least 20 characters long here, or Substring throws; the
					// styles name uses the text after the first 20 characters.
					stylesName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) + reference.PartName.Substring(20);
				}
				else
				{
					string baseName = reference.PartName.Substring(0, index);
					partName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) + baseName + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
					relationsName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) + baseName + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
					// The same length rule holds for baseName: shorter than 20 characters throws.
					stylesName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) + baseName.Substring(20) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
				}
			}
			WorkbookXmlWriter workbookWriter = new WorkbookXmlWriter(block);
			XmlTextWriter xmlTextWriter = XmlReaderFactory.CreateWriter(partName, archive);
			workbookWriter.WriteDocument(xmlTextWriter);
			xmlTextWriter.Flush();
			// A block without relations still gets a relations part, with one relation whose
			// target is built from the reference Number.
			if (block.Relations == null || block.Relations.Count <= 0)
			{
				string target = string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), reference.Number, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
				WriteSingleRelation(relationsName, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), target, null);
			}
			else
			{
				ArrayList relations = new ArrayList();
				IEnumerator keys = block.Relations.Keys.GetEnumerator();
				while (keys.MoveNext())
				{
					string key = (string)keys.Current;
					CellInfo3 relation = (CellInfo3)block.Relations[key];
					// Each relation target is cut at the first separator and given
					// exportContext.RelationsExtension; this changes the CellInfo3 objects stored
					// in block.Relations themselves.
					int position = relation.Target.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
					if (position != -1)
					{
						relation.Target = relation.Target.Substring(0, position) + exportContext.RelationsExtension;
					}
					relations.Add(block.Relations[key]);
				}
				// The relations part name is rebuilt from the text after the last separator in
				// partName, so any folder prefix of the workbook part name is replaced.
				int slash = partName.LastIndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
				partName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) + partName.Substring(slash + 1) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
				xmlTextWriter = XmlReaderFactory.CreateWriter(partName, archive);
				RecordExporter.WriteRecordList(xmlTextWriter, relations);
				xmlTextWriter.Flush();
			}
			// The styles part is optional; a null Styles moves on to the next block.
			if (block.Styles == null)
			{
				continue;
			}
			StyleWriter styleWriter = new StyleWriter(block);
			xmlTextWriter = XmlReaderFactory.CreateWriter(stylesName, archive);
			styleWriter.Write(xmlTextWriter);
			xmlTextWriter.Flush();
		}
	}

	/// <summary>
	/// Writes a relations part holding exactly one relation with a fixed id; targetMode may be
	/// null, as several callers pass it.
	/// </summary>
	private void WriteSingleRelation(string partName, string type, string target, string targetMode)
	{
		ArrayList arrayList = new ArrayList();
		CellInfo3 relation = new CellInfo3(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), type, target, targetMode);
		arrayList.Add(relation);
		XmlTextWriter xmlTextWriter = XmlReaderFactory.CreateWriter(partName, archive);
		RecordExporter.WriteRecordList(xmlTextWriter, arrayList);
		xmlTextWriter.Flush();
	}

	/// <summary>
	/// Writes one part per accepted defined name, plus a relations part for names that point to a
	/// URL or path. The counter rises only for accepted names, so the part numbers have no gaps:
	/// for the names [Url, empty, Internal] the first gets 1 and the third gets 2.
	/// </summary>
	private void WriteDefinedNames()
	{
		DefinedNameCollection names = context.GetSheetContext().GetDefinedNames();
		// The whole step is skipped when the export context reports no defined-name parts, even if
		// names exist.
		if (!exportContext.HasDefinedNameParts())
		{
			return;
		}
		int number = 0;
		for (int i = 0; i < names.Count; i++)
		{
			PathValue name = names.Item(i);
			string primary = name.Primary();
			// Names whose primary value is null, empty or whitespace are skipped before numbering.
			if (primary == null || primary.Trim().Length == 0)
			{
				continue;
			}
			// Only Internal, Url and Path names are exported; any other kind is skipped and takes
			// no number.
			if (name.Kind() != ReferenceKind3.Internal && name.Kind() != ReferenceKind3.Url && name.Kind() != ReferenceKind3.Path)
			{
				continue;
			}
			number++;
			string partName = string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), number, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
			string relationsName = string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), number, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
			if (name.Kind() == ReferenceKind3.Url || name.Kind() == ReferenceKind3.Path)
			{
				string target;
				string type;
				// A Url takes its qualified name as the target, and a Path takes the second value
				// returned by SplitPathParts.
				if (name.Kind() != ReferenceKind3.Path)
				{
					type = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
					target = name.QualifiedName();
				}
				else
				{
					string prefix;
					string rest;
					name.SplitPathParts(out prefix, out rest);
					target = rest;
					type = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
				}
				// The target is normalized by a string replacement before it is written.
				target = target.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
				if (target != null && target != "")
				{
					WriteSingleRelation(relationsName, type, target, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
				}
			}
			// Every accepted name gets this part, including Internal names, which get no relations
			// part.
			XmlTextWriter xmlTextWriter = XmlReaderFactory.CreateWriter(partName, archive);
			SheetStyleWriter styleWriter = new SheetStyleWriter(exportContext, name);
			styleWriter.Write(xmlTextWriter);
			xmlTextWriter.Flush();
		}
	}

	/// <summary>
	/// Writes a sheet's drawing part, its relations when it has defined names, and every picture it
	/// holds; it does nothing when the drawing has no FullName.
	/// </summary>
	private void WriteCells(WorkbookContext4 sheet)
	{
		if (sheet.Drawing.FullName == null)
		{
			return;
		}
		string partName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15) + sheet.Drawing.BaseName;
		CellXmlWriter cellWriter = new CellXmlWriter(sheet);
		// CellXmlWriter adds its own part to the archive under partName instead of receiving an
		// XmlTextWriter.
		cellWriter.Write(archive, partName);
		string prefix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
		string relationsName = prefix + sheet.Drawing.BaseName + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
		if (sheet.Drawing.DefinedNames.Count > 0)
		{
			XmlTextWriter xmlTextWriter = XmlReaderFactory.CreateWriter(relationsName, archive);
			RecordExporter.WriteRecordList(xmlTextWriter, sheet.Drawing.DefinedNames);
			xmlTextWriter.Flush();
		}
		int count = sheet.Drawing.Pictures.Count;
		if (count == 0)
		{
			return;
		}
		for (int i = 0; i < count; i++)
		{
			ImageEntry image = (ImageEntry)sheet.Drawing.Pictures[i];
			WriteImage(image);
			// Each picture's file name is registered with the export context after its bytes are
			// written.
			exportContext.RegisterPart(image.FileName);
		}
	}

	/// <summary>
	/// Writes the sheets in the order of exportContext.Sheets; when the settings ask for it, a
	/// sheet's cells are cleared only after WriteSheet has written all of that sheet's parts.
	/// </summary>
	private void WriteWorksheets()
	{
		for (int i = 0; i < exportContext.Sheets.Count; i++)
		{
			WorkbookContext4 sheet = (WorkbookContext4)exportContext.Sheets[i];
			WriteSheet(sheet);
			if (context.GetSettings().ShouldReleaseCells())
			{
				sheet.Sheet.GetCells().Clear();
			}
		}
	}

	/// <summary>
	/// Writes the main part for worksheets and chartsheets and then every dependent part in a fixed
	/// order. A sheet of any other kind gets no main part but still goes through all the dependent
	/// writers.
	/// </summary>
	private void WriteSheet(WorkbookContext4 sheet)
	{
		if (sheet.Sheet.GetKind() == SheetKind.Worksheet)
		{
			WriteSheetData(sheet);
		}
		else if (sheet.Sheet.GetKind() == SheetKind.Chartsheet)
		{
			WriteSheetView(sheet);
		}
		WriteSheetRelations(sheet);
		WritePivot(sheet);
		WriteSpreadsheetPart(sheet);
		WriteCells(sheet);
		WriteMatchedEntries(sheet.TextBuilder.Entries);
		WriteHyperlinks(sheet);
		WriteHostParts(sheet);
		WriteAttachments(sheet);
		WriteObjects(sheet);
		WriteExportEntries(sheet);
		WriteBinaryParts(sheet);
		WriteIteratorParts(sheet);
		WriteImages(sheet);
	}

	/// <summary>
	/// Writes one XML part per image item of the sheet, using the item's Caption as the part name;
	/// items with a null Caption are skipped.
	/// </summary>
	private void WriteImages(WorkbookContext4 sheet)
	{
		WorkbookContext workbookContext = sheet.Sheet;
		CellCollection3 images = workbookContext.GetImages();
		if (images.Count == 0)
		{
			return;
		}
		for (int i = 0; i < images.Count; i++)
		{
			AccessFlags item = images.GetItem(i);
			string caption = item.Caption;
			if (caption == null)
			{
				continue;
			}
			XmlTextWriter xmlTextWriter = XmlReaderFactory.CreateWriter(caption, archive);
			ImageWriter imageWriter = new ImageWriter(exportContext, item);
			imageWriter.Write(xmlTextWriter);
			xmlTextWriter.Flush();
		}
	}

	/// <summary>
	/// Stores each export entry's payload bytes unchanged under a name that ends with the entry's
	/// suffix.
	/// </summary>
	private void WriteExportEntries(WorkbookContext4 sheet)
	{
		int count = sheet.ExportEntries.Count;
		if (count == 0)
		{
			return;
		}
		for (int i = 0; i < count; i++)
		{
			ExportEntry entry = (ExportEntry)sheet.ExportEntries[i];
			string url = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6) + entry.suffix;
			PackagePart part = archive.AddEntry(url);
			part.SetModified(DateTime.Now);
			archive.Write(entry.payload, 0, entry.payload.Length);
			archive.Flush();
		}
	}

	/// <summary>
	/// BinaryParts maps part names to byte arrays, and each pair is stored as is, in Hashtable
	/// enumeration order.
	/// </summary>
	private void WriteBinaryParts(WorkbookContext4 sheet)
	{
		if (sheet.BinaryParts == null || sheet.BinaryParts.Count == 0)
		{
			return;
		}
		IEnumerator enumerator = sheet.BinaryParts.Keys.GetEnumerator();
		while (enumerator.MoveNext())
		{
			string name = (string)enumerator.Current;
			PackagePart part = archive.AddEntry(name);
			part.SetModified(DateTime.Now);
			byte[] array = (byte[])sheet.BinaryParts[name];
			archive.Write(array, 0, array.Length);
			archive.Flush();
		}
	}

	/// <summary>
	/// For each sheet relation of one particular type, looks up the embedded object by the
	/// relation's Target and writes it with ObjectWriter, then copies the matching companion part
	/// from the source archive. Relations with no object under their Target are skipped.
	/// </summary>
	private void WriteObjects(WorkbookContext4 sheet)
	{
		// Needs both source files and a sheet object table; without either, nothing is written.
		if (context.Files == null || sheet.Sheet.Objects == null)
		{
			return;
		}
		int count = sheet.Relations.Count;
		for (int i = 0; i < count; i++)
		{
			CellInfo3 relation = (CellInfo3)sheet.Relations[i];
			if (!(relation.Type == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)))
			{
				continue;
			}
			object item = sheet.Sheet.Objects.Items[relation.Target];
			if (item == null)
			{
				continue;
			}
			// Items in the object table are expected to be ChartPicture; any other type fails this
			// cast.
			ChartPicture picture = (ChartPicture)item;
			ObjectWriter objectWriter = new ObjectWriter(sheet, picture.Data);
			string txtParam = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) + Path.GetFileName(relation.Target);
			objectWriter.Write(archive, txtParam);
			string text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) + Path.GetFileName(relation.Target) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
			// The two-argument overload copies by exact name and keeps the same name in the
			// output.
			CopyParts(text, text);
		}
	}

	/// <summary>
	/// Stores each attachment's content bytes under a name built from its FileName; attachments
	/// with empty content are skipped.
	/// </summary>
	private void WriteAttachments(WorkbookContext4 sheet)
	{
		int count = sheet.Attachments.Count;
		if (count == 0)
		{
			return;
		}
		for (int i = 0; i < count; i++)
		{
			AttachmentPart attachment = (AttachmentPart)sheet.Attachments[i];
			if (attachment.Content.IsEmpty())
			{
				continue;
			}
			byte[] array = attachment.Content.ToArray();
			string url = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) + attachment.FileName;
			PackagePart part = archive.AddEntry(url);
			part.SetModified(DateTime.Now);
			archive.Write(array, 0, array.Length);
			archive.Flush();
		}
	}

	/// <summary>
	/// IteratorParts maps each CellIterator to a relation id. For each pair the relation is found
	/// in sheet.Relations, an XML part is written for the iterator, a content type is registered,
	/// and, when the iterator has relations, a relations part is written next to it.
	/// </summary>
	private void WriteIteratorParts(WorkbookContext4 sheet)
	{
		if (sheet.IteratorParts.Count == 0)
		{
			return;
		}
		IDictionaryEnumerator enumerator = sheet.IteratorParts.GetEnumerator();
		while (enumerator.MoveNext())
		{
			CellIterator iterator = (CellIterator)enumerator.Key;
			string id = (string)enumerator.Value;
			// The id must be present in sheet.Relations, and the target must be at least two
			// characters long, because Substring(2) drops its first two characters.
			CellInfo3 relation = PartParser.FindById(sheet.Relations, id);
			string text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) + relation.Target.Substring(2);
			XmlTextWriter xmlTextWriter = XmlReaderFactory.CreateWriter(text, archive);
			XmlPartWriter partWriter = new XmlPartWriter(sheet, iterator);
			partWriter.WriteDocument(xmlTextWriter);
			xmlTextWriter.Flush();
			// Registered here because this part name is created during export, so
			// ContentTypesWriter would not see it otherwise.
			exportContext.AddContentType(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) + text, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
			if (iterator.Relations == null || iterator.Relations.Count <= 0)
			{
				continue;
			}
			ArrayList arrayList = new ArrayList();
			IEnumerator keys = iterator.Relations.Keys.GetEnumerator();
			while (keys.MoveNext())
			{
				string key = (string)keys.Current;
				arrayList.Add(iterator.Relations[key]);
			}
			// The relations part name is built from the text after the last separator in the
			// iterator part name.
			int slash = text.LastIndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
			text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) + text.Substring(slash + 1) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
			xmlTextWriter = XmlReaderFactory.CreateWriter(text, archive);
			RecordExporter.WriteRecordList(xmlTextWriter, arrayList);
			xmlTextWriter.Flush();
		}
	}

	/// <summary>
	/// Writes one part and one single-relation part per host item of the sheet, numbered by the
	/// number exportContext.PartNumbers assigns to that item.
	/// </summary>
	private void WriteHostParts(WorkbookContext4 sheet)
	{
		Host hosts = sheet.Sheet.Hosts;
		if (hosts == null || hosts.Count == 0)
		{
			return;
		}
		for (int i = 0; i < hosts.Count; i++)
		{
			FormatOptions options = hosts.GetItem(i);
			// Every host item must be a key in PartNumbers, because a missing key gives null and
			// unboxing it throws.
			int number = (int)exportContext.PartNumbers[options];
			string partName = string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), number, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
			string relationsName = string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), number, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
			if (options.Body == null)
			{
				return;
			}
			// The item's Body must be a key in ExternalParts; the reference supplies the data for
			// the writer and the Number used in the relation target.
			ExternalReference reference = (ExternalReference)exportContext.ExternalParts[options.Body];
			XmlTextWriter xmlTextWriter = XmlReaderFactory.CreateWriter(partName, archive);
			SheetXmlWriter4 sheetWriter = new SheetXmlWriter4(options, reference.Data);
			sheetWriter.WriteDocument(xmlTextWriter);
			xmlTextWriter.Flush();
			string target = string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), reference.Number, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
			WriteSingleRelation(relationsName, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), target, null);
		}
	}

	/// <summary>
	/// Writes each matched entry's part, its images, its relations when it has any, and its nested
	/// spreadsheet. WriteEntrySpreadsheet calls back into this method for nested entries, so the
	/// recursion goes as deep as the entries are nested.
	/// </summary>
	private void WriteMatchedEntries(ArrayList entries)
	{
		for (int i = 0; i < entries.Count; i++)
		{
			MatchedEntry entry = (MatchedEntry)entries[i];
			// The part name includes the entry Index formatted by ValueFormatter, so two entries
			// with the same Index write the same part name.
			string partName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) + ValueFormatter.FormatIndex(entry.Index) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
			XmlTextWriter xmlTextWriter = XmlReaderFactory.CreateWriter(partName, archive);
			SheetXmlWriter2 sheetWriter = new SheetXmlWriter2(entry);
			sheetWriter.WriteDocument(xmlTextWriter);
			xmlTextWriter.Flush();
			WriteEntryImages(entry);
			if (entry.Relations.Count != 0)
			{
				WriteEntryRelations(entry);
			}
			if (entry.TextBuilder != null)
			{
				WriteEntrySpreadsheet(entry);
			}
		}
	}

	/// <summary>
	/// Writes and registers every image of a matched entry; the count check only skips the loop
	/// when the list is empty.
	/// </summary>
	private void WriteEntryImages(MatchedEntry entry)
	{
		int count = entry.Images.Count;
		if (count == 0)
		{
			return;
		}
		for (int i = 0; i < count; i++)
		{
			ImageEntry image = (ImageEntry)entry.Images[i];
			WriteImage(image);
			exportContext.RegisterPart(image.FileName);
		}
	}

	/// <summary>
	/// Same as WriteEntryImages, but for the images collected by a RecordTextBuilder.
	/// </summary>
	private void WriteBuilderImages(RecordTextBuilder builder)
	{
		int count = builder.Images.Count;
		if (count == 0)
		{
			return;
		}
		for (int i = 0; i < count; i++)
		{
			ImageEntry image = (ImageEntry)builder.Images[i];
			WriteImage(image);
			exportContext.RegisterPart(image.FileName);
		}
	}

	/// <summary>
	/// Shared by all image writers: stores the image bytes under a name built from its FileName and
	/// leaves registration to the caller.
	/// </summary>
	private void WriteImage(ImageEntry image)
	{
		string url = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18) + image.FileName;
		PackagePart part = archive.AddEntry(url);
		part.SetModified(DateTime.Now);
		archive.Write(image.Data, 0, image.Data.Length);
		archive.Flush();
	}

	/// <summary>
	/// The relations part name uses the same formatted Index as the entry part written in
	/// WriteMatchedEntries.
	/// </summary>
	private void WriteEntryRelations(MatchedEntry entry)
	{
		int index = entry.Index;
		string url = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) + ValueFormatter.FormatIndex(index) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
		XmlTextWriter xmlTextWriter = XmlReaderFactory.CreateWriter(url, archive);
		RecordExporter.WriteRecordList(xmlTextWriter, entry.Relations);
		xmlTextWriter.Flush();
	}

	/// <summary>
	/// Writes the builder's part, its relations when it holds strings, registers the content type,
	/// and then recurses into any nested entries.
	/// </summary>
	private void WriteEntrySpreadsheet(MatchedEntry entry)
	{
		string text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) + entry.TextBuilder.Name;
		XmlTextWriter xmlTextWriter = XmlReaderFactory.CreateWriter(text, archive);
		SpreadsheetXmlWriter spreadsheetWriter = new SpreadsheetXmlWriter(entry.TextBuilder);
		spreadsheetWriter.WriteDocument(xmlTextWriter);
		xmlTextWriter.Flush();
		ArrayList strings = entry.TextBuilder.Strings;
		if (strings != null && strings.Count > 0)
		{
			string relationsName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) + entry.TextBuilder.Name + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
			xmlTextWriter = XmlReaderFactory.CreateWriter(relationsName, archive);
			RecordExporter.WriteRecordList(xmlTextWriter, strings);
			xmlTextWriter.Flush();
		}
		// Registered only after the part and its relations have been written.
		exportContext.AddContentType(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) + text, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
		if (entry.TextBuilder.Entries.Count != 0)
		{
			WriteMatchedEntries(entry.TextBuilder.Entries);
		}
	}

	/// <summary>
	/// Writes a hyperlink part and its relations only when the sheet has links with at least one
	/// defined name.
	/// </summary>
	private void WriteHyperlinks(WorkbookContext4 sheet)
	{
		WorkbookWriter links = sheet.Links;
		if (links == null || links.DefinedNames == null || links.DefinedNames.Count == 0)
		{
			return;
		}
		string text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) + links.BaseName;
		XmlTextWriter xmlTextWriter = XmlReaderFactory.CreateWriter(text, archive);
		HyperlinkWriter hyperlinkWriter = new HyperlinkWriter(sheet);
		hyperlinkWriter.Write(xmlTextWriter);
		xmlTextWriter.Flush();
		if (links.DefinedNames == null || links.DefinedNames.Count <= 0)
		{
			return;
		}
		string url = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) + links.BaseName + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
		xmlTextWriter = XmlReaderFactory.CreateWriter(url, archive);
		RecordExporter.WriteRecordList(xmlTextWriter, links.DefinedNames);
		xmlTextWriter.Flush();
	}

	/// <summary>
	/// Writes the sheet's text-builder part when it has content, then its images, then a relations
	/// part only when the builder holds strings.
	/// </summary>
	private void WriteSpreadsheetPart(WorkbookContext4 sheet)
	{
		if (sheet.TextBuilder.Content == null)
		{
			return;
		}
		string text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) + sheet.TextBuilder.Name;
		string text2 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) + sheet.TextBuilder.Name + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
		XmlTextWriter xmlTextWriter = XmlReaderFactory.CreateWriter(text, archive);
		SpreadsheetXmlWriter spreadsheetWriter = new SpreadsheetXmlWriter(sheet.TextBuilder);
		spreadsheetWriter.WriteDocument(xmlTextWriter);
		xmlTextWriter.Flush();
		WriteBuilderImages(sheet.TextBuilder);
		if (sheet.TextBuilder.Strings == null || sheet.TextBuilder.Strings.Count <= 0)
		{
			return;
		}
		xmlTextWriter = XmlReaderFactory.CreateWriter(text2, archive);
		RecordExporter.WriteRecordList(xmlTextWriter, sheet.TextBuilder.Strings);
		xmlTextWriter.Flush();
	}

	/// <summary>
	/// Writes a pivot part only when the sheet reports one, under a name that includes PivotName.
	/// </summary>
	private void WritePivot(WorkbookContext4 sheet)
	{
		if (sheet.HasPivot())
		{
			string url = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) + sheet.PivotName;
			XmlTextWriter xmlTextWriter = XmlReaderFactory.CreateWriter(url, archive);
			PivotPart pivotPart = new PivotPart(sheet);
			pivotPart.Write(xmlTextWriter);
			xmlTextWriter.Flush();
		}
	}

	/// <summary>
	/// Writes the sheet's relations under a name that includes its formatted Index; an empty or
	/// null list writes nothing.
	/// </summary>
	private void WriteSheetRelations(WorkbookContext4 sheet)
	{
		if (sheet.Relations == null || sheet.Relations.Count == 0)
		{
			return;
		}
		string url = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) + ValueFormatter.FormatIndex(sheet.Index) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
		if (sheet.Sheet.GetKind() == SheetKind.Chartsheet)
		{
			url = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) + ValueFormatter.FormatIndex(sheet.Index) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
		}
		XmlTextWriter xmlTextWriter = XmlReaderFactory.CreateWriter(url, archive);
		RecordExporter.WriteRecordList(xmlTextWriter, sheet.Relations);
		xmlTextWriter.Flush();
	}

	/// <summary>
	/// The main part for a chartsheet, named from the sheet's formatted Index.
	/// </summary>
	private void WriteSheetView(WorkbookContext4 sheet)
	{
		string url = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) + ValueFormatter.FormatIndex(sheet.Index) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
		XmlTextWriter xmlTextWriter = XmlReaderFactory.CreateWriter(url, archive);
		SheetViewWriter viewWriter = new SheetViewWriter(sheet);
		viewWriter.Write(xmlTextWriter);
		xmlTextWriter.Flush();
	}

	/// <summary>
	/// The main part for a worksheet; the writer uses the shared string table, the sheet options
	/// and the shared recordWriter, so WritePackage must create recordWriter first.
	/// </summary>
	private void WriteSheetData(WorkbookContext4 sheet)
	{
		string url = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) + ValueFormatter.FormatIndex(sheet.Index) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
		XmlTextWriter xmlTextWriter = XmlReaderFactory.CreateWriter(url, archive);
		SheetXmlWriter3 sheetWriter = new SheetXmlWriter3(sheet, exportContext.StringTable, sheetOptions);
		sheetWriter.Recorder = recordWriter;
		sheetWriter.WriteDocument(xmlTextWriter);
		xmlTextWriter.Flush();
	}

	/// <summary>
	/// Writes whatever exportContext.WorkbookRelations holds at this point, so relations added
	/// after this step would not appear in the part.
	/// </summary>
	private void WriteWorkbookRelations()
	{
		string url = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
		XmlTextWriter xmlTextWriter = XmlReaderFactory.CreateWriter(url, archive);
		RecordExporter.WriteRecordList(xmlTextWriter, exportContext.WorkbookRelations);
		xmlTextWriter.Flush();
	}

	/// <summary>
	/// Always writes the generated part; when source files exist, it then rewrites the source
	/// relations part found from the file name of Files.LastName.
	/// </summary>
	private void WritePrintSettings()
	{
		string url = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
		XmlTextWriter xmlTextWriter = XmlReaderFactory.CreateWriter(url, archive);
		PrintSettingsWriter settingsWriter = new PrintSettingsWriter(exportContext);
		settingsWriter.Write(xmlTextWriter);
		xmlTextWriter.Flush();
		if (context.Files == null)
		{
			return;
		}
		string source = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) + Path.GetFileName(context.Files.LastName) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
		string target = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
		RewriteRelations(source, target);
	}

	/// <summary>
	/// Skipped when the context has no theme; the writer itself reads from the export context.
	/// </summary>
	private void WriteTheme()
	{
		if (context.Theme == null)
		{
			return;
		}
		string url = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
		XmlTextWriter xmlTextWriter = XmlReaderFactory.CreateWriter(url, archive);
		ThemeWriter themeWriter = new ThemeWriter(exportContext);
		themeWriter.Write(xmlTextWriter);
		xmlTextWriter.Flush();
	}

	private void WriteStyles()
	{
		string url = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
		XmlTextWriter xmlTextWriter = XmlReaderFactory.CreateWriter(url, archive);
		StyleSheetWriter styleSheetWriter = new StyleSheetWriter(exportContext);
		styleSheetWriter.Write(xmlTextWriter);
		xmlTextWriter.Flush();
	}

	private void WriteSharedStrings()
	{
		string url = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
		XmlTextWriter xmlTextWriter = XmlReaderFactory.CreateWriter(url, archive);
		recordWriter.WriteStrings(xmlTextWriter);
		xmlTextWriter.Flush();
	}

	private void WriteWebSettings()
	{
		string url = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
		XmlTextWriter xmlTextWriter = XmlReaderFactory.CreateWriter(url, archive);
		WebSettingsWriter settingsWriter = new WebSettingsWriter(exportContext);
		settingsWriter.Write(xmlTextWriter);
		xmlTextWriter.Flush();
	}

	/// <summary>
	/// CalcChainWriter writes to the archive directly, so it decides on its own whether to add a
	/// part.
	/// </summary>
	private void WriteCalcChain()
	{
		CalcChainWriter calcChainWriter = new CalcChainWriter(exportContext);
		calcChainWriter.Write(archive);
	}

	/// <summary>
	/// Writes a fixed XML document: a standalone declaration, and a root element with one attribute
	/// and three text elements.
	/// </summary>
	private void WriteSettingsPart()
	{
		string url = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
		XmlTextWriter xmlTextWriter = XmlReaderFactory.CreateWriter(url, archive);
		xmlTextWriter.WriteStartDocument(true);
		xmlTextWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		xmlTextWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		xmlTextWriter.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		xmlTextWriter.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		xmlTextWriter.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteEndDocument();
		xmlTextWriter.Flush();
	}

	/// <summary>
	/// Writes a fixed XML document: a root with two attributes and one container element holding
	/// eight empty elements, each with one attribute. WriteEndDocument closes the root.
	/// </summary>
	private void WriteSchemaList()
	{
		string url = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
		XmlTextWriter xmlTextWriter = XmlReaderFactory.CreateWriter(url, archive);
		xmlTextWriter.WriteStartDocument(true);
		xmlTextWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
		xmlTextWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
		xmlTextWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
		xmlTextWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), null);
		xmlTextWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), null);
		xmlTextWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), null);
		xmlTextWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), null);
		xmlTextWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), null);
		xmlTextWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), null);
		xmlTextWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), null);
		xmlTextWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), null);
		xmlTextWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), null);
		xmlTextWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteEndDocument();
		xmlTextWriter.Flush();
	}

	/// <summary>
	/// Writes a fixed XML document with the same layout as WriteSchemaList but with a single inner
	/// element.
	/// </summary>
	private void WriteSchemaEntry()
	{
		string url = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
		XmlTextWriter xmlTextWriter = XmlReaderFactory.CreateWriter(url, archive);
		xmlTextWriter.WriteStartDocument(true);
		xmlTextWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		xmlTextWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		xmlTextWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		xmlTextWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), null);
		xmlTextWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), null);
		xmlTextWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteEndDocument();
		xmlTextWriter.Flush();
	}

	/// <summary>
	/// Writes a fixed XML document with the same layout as WriteSchemaList but with eleven inner
	/// elements.
	/// </summary>
	private void WriteExtendedSchemaList()
	{
		string url = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
		XmlTextWriter xmlTextWriter = XmlReaderFactory.CreateWriter(url, archive);
		xmlTextWriter.WriteStartDocument(true);
		xmlTextWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
		xmlTextWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
		xmlTextWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
		xmlTextWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), null);
		xmlTextWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), null);
		xmlTextWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), null);
		xmlTextWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), null);
		xmlTextWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), null);
		xmlTextWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), null);
		xmlTextWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), null);
		xmlTextWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), null);
		xmlTextWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), null);
		xmlTextWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), null);
		xmlTextWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), null);
		xmlTextWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), null);
		xmlTextWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteEndDocument();
		xmlTextWriter.Flush();
	}

	/// <summary>
	/// Writes a group of parts with their three single-entry relations parts. The whole group is
	/// skipped when any linked folder's SourcePath contains a given string, and it is also skipped
	/// when the context has no extensions and the workbook relations lack a given relation.
	/// </summary>
	private void WriteCustomParts()
	{
		FileIndex files = context.Files;
		if (files != null)
		{
			ArrayList folders = files.Folders;
			foreach (CellLink link in folders)
			{
				// The first match ends the method, so none of the parts below are written in that
				// case.
				if (link.SourcePath.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) != -1)
				{
					return;
				}
			}
		}
		// Either condition is enough: extensions alone, or the relation alone, causes the parts to
		// be written.
		bool hasRelation = exportContext.HasRelation(exportContext.WorkbookRelations, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
		ExtensionList extensions = exportContext.Context.GetExtensions();
		if (extensions.Count == 0 && !hasRelation)
		{
			return;
		}
		string url = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
		XmlTextWriter xmlTextWriter = XmlReaderFactory.CreateWriter(url, archive);
		DocPropsWriter docPropsWriter = new DocPropsWriter(exportContext);
		docPropsWriter.Write(xmlTextWriter);
		xmlTextWriter.Flush();
		// The order of the fixed parts matters only for their order in the archive; each one is
		// written completely before the next starts.
		WriteSettingsPart();
		url = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
		xmlTextWriter = XmlReaderFactory.CreateWriter(url, archive);
		CorePropsWriter corePropsWriter = new CorePropsWriter(exportContext);
		corePropsWriter.Write(xmlTextWriter);
		xmlTextWriter.Flush();
		WriteSchemaList();
		WriteSchemaEntry();
		WriteExtendedSchemaList();
		// Each of the three blocks below builds a new list with one relation and writes it as its
		// own relations part.
		ArrayList relations = new ArrayList();
		CellInfo3 relation = new CellInfo3();
		relation.Id = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
		relation.Type = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
		relation.Target = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
		relations.Add(relation);
		string relationsName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
		xmlTextWriter = XmlReaderFactory.CreateWriter(relationsName, archive);
		RecordExporter.WriteRecordList(xmlTextWriter, relations);
		xmlTextWriter.Flush();
		relations = new ArrayList();
		relation = new CellInfo3();
		relation.Id = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
		relation.Type = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
		relation.Target = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
		relations.Add(relation);
		relationsName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
		xmlTextWriter = XmlReaderFactory.CreateWriter(relationsName, archive);
		RecordExporter.WriteRecordList(xmlTextWriter, relations);
		xmlTextWriter.Flush();
		relations = new ArrayList();
		relation = new CellInfo3();
		relation.Id = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
		relation.Type = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
		relation.Target = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
		relations.Add(relation);
		relationsName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
		xmlTextWriter = XmlReaderFactory.CreateWriter(relationsName, archive);
		RecordExporter.WriteRecordList(xmlTextWriter, relations);
		xmlTextWriter.Flush();
	}

	/// <summary>
	/// Skipped unless the export context reports app properties.
	/// </summary>
	private void WriteAppProperties()
	{
		if (!exportContext.HasAppProperties())
		{
			return;
		}
		string url = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
		XmlTextWriter xmlTextWriter = XmlReaderFactory.CreateWriter(url, archive);
		AppPropsWriter appPropsWriter = new AppPropsWriter(exportContext);
		appPropsWriter.Write(xmlTextWriter);
		xmlTextWriter.Flush();
	}

	/// <summary>
	/// Written on every export, with no condition.
	/// </summary>
	private void WriteSheetProperties()
	{
		string url = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
		XmlTextWriter xmlTextWriter = XmlReaderFactory.CreateWriter(url, archive);
		SheetPropsWriter sheetPropsWriter = new SheetPropsWriter(exportContext);
		sheetPropsWriter.Write(xmlTextWriter);
		xmlTextWriter.Flush();
	}

	/// <summary>
	/// Written on every export; CacheXmlSerializer builds its content from the export context.
	/// </summary>
	private void WriteCache()
	{
		string url = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
		XmlTextWriter xmlTextWriter = XmlReaderFactory.CreateWriter(url, archive);
		CacheXmlSerializer cacheSerializer = new CacheXmlSerializer(exportContext);
		cacheSerializer.WriteCacheXml(xmlTextWriter);
		xmlTextWriter.Flush();
	}

	/// <summary>
	/// Written on every export; RecordExporter writes the export records straight to the given XML
	/// writer.
	/// </summary>
	private void WriteExportRecords()
	{
		string url = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
		XmlTextWriter xmlTextWriter = XmlReaderFactory.CreateWriter(url, archive);
		RecordExporter.ExportRecords(exportContext, xmlTextWriter);
		xmlTextWriter.Flush();
	}

	/// <summary>
	/// The name and content come from the export context's collected entries, so this must be the
	/// last part before Finish.
	/// </summary>
	private void WriteContentTypes()
	{
		XmlTextWriter xmlTextWriter = XmlReaderFactory.CreateWriter(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), archive);
		ContentTypesWriter contentTypesWriter = new ContentTypesWriter(exportContext);
		contentTypesWriter.Write(xmlTextWriter);
		xmlTextWriter.Flush();
	}

	/// <summary>
	/// Writes one part for all charts in the sheet context, and nothing when there are none.
	/// </summary>
	private void WriteChartSheets()
	{
		ChartRecordCollection charts = exportContext.Context.GetSheetContext().GetCharts();
		if (charts == null || charts.Count == 0)
		{
			return;
		}
		string url = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
		XmlTextWriter xmlTextWriter = XmlReaderFactory.CreateWriter(url, archive);
		XmlSheetWriter sheetWriter = new XmlSheetWriter(exportContext);
		sheetWriter.WriteSheet(xmlTextWriter);
		xmlTextWriter.Flush();
	}

	/// <summary>
	/// Copies every source part whose name starts with a given prefix and whose file name is
	/// unknown to context.Files, keeping the original name. Because sourceArchive is set only when
	/// context.Files exists, Files cannot be null past the first check.
	/// </summary>
	private void CopyRemainingParts()
	{
		if (sourceArchive == null)
		{
			return;
		}
		string prefix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
		IEnumerator enumerator = sourceArchive.GetEnumerator();
		while (enumerator.MoveNext())
		{
			PackagePart part = (PackagePart)enumerator.Current;
			if (!part.GetName().StartsWith(prefix))
			{
				continue;
			}
			if (context.Files.HasName(Path.GetFileName(part.GetName())))
			{
				continue;
			}
			CopyPart(part, part.GetName());
		}
	}

	/// <summary>
	/// Copies the VBA part from the source path, its companion part, and the target of one file
	/// item found by key; a leading slash is removed from that target because archive names are
	/// relative.
	/// </summary>
	private void CopyVbaParts()
	{
		string path = context.Files.CurrentPath;
		CopyParts(path, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
		CopyParts(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17) + Path.GetFileName(path) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
		NamedItem2 item = context.Files.FindItemByKey(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
		if (item == null)
		{
			return;
		}
		string target = item.Target;
		if (target[0] == '/')
		{
			target = target.Substring(1);
		}
		CopyParts(target, target);
	}

	/// <summary>
	/// Copies the root-level source parts by prefix, two of them only when the workbook is signed
	/// or has custom XML, then the remaining parts and the linked folders. It does nothing without
	/// source files.
	/// </summary>
	private void CopyRootParts()
	{
		if (context.Files == null)
		{
			return;
		}
		CopyPrefix(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
		CopyPrefix(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
		if (context.GetProtection().IsSigned())
		{
			CopyPrefix(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
		}
		CopyPrefix(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
		if (context.HasCustomXml())
		{
			CopyPrefix(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
		}
		CopyPrefix(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
		CopyPrefix(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
		CopyPrefix(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
		CopyPrefix(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
		// This one entry is copied by exact name rather than by prefix.
		CopyParts(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
		CopyPrefix(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
		CopyRemainingParts();
		CopyLinkedFolders();
	}

	/// <summary>
	/// Copies each linked folder's source part to its target name and then rewrites its relations
	/// part, using ValueFormatter.GetRelationsPath for both names.
	/// </summary>
	private void CopyLinkedFolders()
	{
		if (context.Files == null || context.Files.Folders.Count == 0)
		{
			return;
		}
		ArrayList folders = context.Files.Folders;
		for (int i = 0; i < folders.Count; i++)
		{
			CellLink link = (CellLink)folders[i];
			CopyParts(link.SourcePath, link.TargetPath);
			string source = ValueFormatter.GetRelationsPath(link.SourcePath);
			string target = ValueFormatter.GetRelationsPath(link.TargetPath);
			RewriteRelations(source, target);
		}
	}

	/// <summary>
	/// Reads a relations part from the source archive, lets context.Files rename its entries, and
	/// writes the list under targetName. A missing source archive or a missing source part does
	/// nothing.
	/// </summary>
	private void RewriteRelations(string sourceName, string targetName)
	{
		if (sourceArchive == null)
		{
			return;
		}
		if (sourceArchive.IndexOf(sourceName, true) == -1)
		{
			return;
		}
		XmlTextReader xmlTextReader = PackageFileOpener.OpenReader(sourceArchive, sourceName);
		ArrayList collection = PartParser.ParseList(xmlTextReader);
		xmlTextReader.Close();
		// Renaming happens before writing, so the output relations point at the names used in the
		// new package.
		context.Files.RenameEntries(collection);
		XmlTextWriter xmlTextWriter = XmlReaderFactory.CreateWriter(targetName, archive);
		RecordExporter.WriteRecordList(xmlTextWriter, collection);
		xmlTextWriter.Flush();
	}

	/// <summary>
	/// Prefix copy: every matching part keeps its own name, so the same value serves as both
	/// arguments.
	/// </summary>
	private void CopyPrefix(string prefix)
	{
		CopyParts(prefix, prefix, true);
	}

	private void CopyParts(string name, string targetName)
	{
		CopyParts(name, targetName, false);
	}

	private void CopyParts(string name, string targetName, bool byPrefix)
	{
		CopyParts(name, targetName, byPrefix, null);
	}

	/// <summary>
	/// Central copy routine. byPrefix false copies the single part named exactly name to
	/// targetName. byPrefix true copies every part whose name starts with name under its own name;
	/// for example, with prefix "a/" and parts "a/x.xml", "a/y/" (a directory) and "b/z.xml", only
	/// a/x.xml is copied. Parts whose names contain excluded are skipped.
	/// </summary>
	private void CopyParts(string name, string targetName, bool byPrefix, string excluded)
	{
		if (sourceArchive == null)
		{
			return;
		}
		IEnumerator enumerator = sourceArchive.GetEnumerator();
		while (enumerator.MoveNext())
		{
			PackagePart part = (PackagePart)enumerator.Current;
			if (!byPrefix && part.GetName() != name)
			{
				continue;
			}
			if (byPrefix && !part.GetName().StartsWith(name))
			{
				continue;
			}
			if (excluded != null && part.GetName().IndexOf(excluded) != -1)
			{
				continue;
			}
			// In prefix mode targetName is overwritten for each part, so the argument passed in is
			// ignored.
			if (byPrefix)
			{
				targetName = part.GetName();
			}
			// Directory entries are never copied, only their files.
			if (part.IsDirectory())
			{
				continue;
			}
			// Targets with this ending are parsed and rewritten so their entries are renamed,
			// instead of being copied byte for byte.
			if (targetName.EndsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)))
			{
				RewriteRelations(part.GetName(), targetName);
			}
			else
			{
				CopyPart(part, targetName);
			}
		}
	}

	/// <summary>
	/// Streams a source part into a new output entry through a 1024-byte buffer; for a 2500-byte
	/// part the reads return 1024, 1024, 452 and then 0, and the last write of 0 bytes adds
	/// nothing.
	/// </summary>
	private void CopyPart(PackagePart source, string targetName)
	{
		PackagePart part = archive.AddEntry(targetName);
		part.SetModified(DateTime.Now);
		byte[] array = new byte[1024];
		int read = 0;
		Stream stream = sourceArchive.OpenPart(source);
		do
		{
			read = stream.Read(array, 0, array.Length);
			archive.Write(array, 0, read);
		}
		while (read > 0);
		archive.Flush();
	}

	/// <summary>
	/// Resets the sheet context, opens the source session when one exists, builds the export
	/// context and creates the output archive. The no-sheets check runs before the archive exists,
	/// so a failed export writes nothing to the output stream.
	/// </summary>
	private void Prepare()
	{
		context.GetSheetContext().ResetState();
		if (context.Files != null && context.Files.ActiveSession != null)
		{
			context.Files.ActiveSession.Open();
			// sourceArchive stays null without a session, which turns every copy method into a
			// no-op.
			sourceArchive = context.Files.ActiveSession.Archive;
		}
		exportContext = new ExportContext2(context, sourceArchive, isMacroEnabled, format);
		if (exportContext.Sheets.Count == 0)
		{
			// A package needs at least one sheet, so an empty export fails here with
			// ErrorCode.NoSheets.
			throw new RecordException(ErrorCode.NoSheets, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		}
		archive = new WriteOptions(outputStream);
		// Output entries are compressed with Deflate, and the archive is opened in create mode.
		archive.SetOption(ArchiveFlag.Deflate);
		archive.SetOption(ArchiveMode.Create);
	}
}
