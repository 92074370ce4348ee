/// <summary>
/// Writes the workbook held by an evaluation context onto a stream as a compressed package of named
/// parts. SaveToFile and WriteToStream store the target in the stream field, then WritePackage
/// calls Prepare, which builds the export context and the WriteOptions output over that stream, and
/// then runs a fixed sequence of part writers. Each writer opens a named part through output and
/// fills it with XML or raw bytes. When the context has a document holder, its source archive is
/// kept in the archive field, and parts of it are copied byte for byte into the output, matched by
/// prefix or by exact name. The output, archive and exportContext fields are set only in Prepare,
/// so every other writer depends on Prepare having run first in the same call.
/// </summary>
internal class ArchiveFile
{
	private EvaluationContext context;

	/// <summary>
	/// Assigned by WriteToStream. SaveToFile closes it in its finally block; WriteToStream alone
	/// leaves it open for the caller.
	/// </summary>
	private System.IO.Stream stream;

	/// <summary>
	/// Created in Prepare. Each part's bytes are written to this object right after axoa opens that
	/// part, so parts are produced strictly one after another.
	/// </summary>
	private WriteOptions output;

	private ExportContext2 exportContext;

	/// <summary>
	/// Source package taken from the document holder in Prepare. It stays null when there is no
	/// holder, and the copy methods enumerate it, so they are reached only behind holder checks.
	/// </summary>
	private PackageArchive archive;

	/// <summary>
	/// Passed to the ExportContext2 constructor in Prepare. The constructor always overwrites the
	/// initializer.
	/// </summary>
	private bool exportFlag = true;

	internal ArchiveFile(EvaluationContext context, bool exportFlag)
	{
		this.context = context;
		this.exportFlag = exportFlag;
	}

	/// <summary>
	/// Wraps any failure, including one from File.Create, in a RecordException with
	/// ErrorCode.SaveFailed that keeps only the original message.
	/// </summary>
	internal void SaveToFile(string fileName)
	{
		try
		{
			System.IO.FileStream fileStream = System.IO.File.Create(fileName);
			WriteToStream(fileStream);
		}
		catch (System.Exception ex)
		{
			throw new RecordException(ErrorCode.SaveFailed, ex.Message);
		}
		finally
		{
			// stream is the field WriteToStream just set to fileStream, so this closes the created
			// file. If File.Create threw before WriteToStream ran, the field still holds whatever
			// an earlier call left in it.
			if (stream != null)
			{
				stream.Close();
			}
		}
	}

	/// <summary>
	/// Runs the whole export against target without closing it. The finally block calls mzg on the
	/// holder's huu object whether or not writing succeeded, matching the mzf call Prepare makes on
	/// the same object.
	/// </summary>
	internal void WriteToStream(System.IO.Stream target)
	{
		stream = target;
		try
		{
			WritePackage();
		}
		finally
		{
			if (context.documentHolder != null && context.documentHolder.huu != null)
			{
				context.documentHolder.huu.mzg();
			}
		}
	}

	/// <summary>
	/// Order matters. Prepare must come first because it creates exportContext and output, and
	/// output.axow is the last call on the package writer, after the content types part has been
	/// written.
	/// </summary>
	private void WritePackage()
	{
		Prepare();
		CopyCommonParts();
		WriteCollectedRecords();
		WriteCache();
		WriteSheetProps();
		WriteAppProps();
		WriteCalcChain();
		WriteNamedParts(output);
		// The chart and scene writers get this instance and the export context, so they can call
		// back into internal helpers such as WriteRelationshipFile or WriteStreamEntry, and they
		// write into the shared output.
		string chartName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0D$YA", 10);
		ChartPartWriter chartWriter = new ChartPartWriter(this, exportContext);
		chartWriter.pct(chartName, output);
		string sceneName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0D$YA", 10);
		SceneSerializer sceneSerializer = new SceneSerializer(this, exportContext);
		sceneSerializer.Save(sceneName, output);
		// The embedded object part is written only when asym on the sheets' szw returns a non-zero
		// value.
		if (context.Sheets().szw.asym() != 0u)
		{
			string objectName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0D$YA", 10);
			EmbeddedObjectWriter objectWriter = new EmbeddedObjectWriter(this, context);
			objectWriter.WriteEntry(objectName, output);
		}
		WritePrintSettings();
		WriteRecordsPart();
		WriteSheets();
		WriteWorkbookPart();
		WriteContentTypes();
		output.axow();
	}

	/// <summary>
	/// Copies parts from the source archive that are tied to the holder's hux name, including one
	/// whose name is built from that file name. It then looks up a named item through hvm; when one
	/// exists, its kql part is copied under the same name.
	/// </summary>
	private void CopySourceParts()
	{
		string sourceName = context.documentHolder.hux;
		CopyPart(sourceName, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 17));
		CopyPart(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 17) + System.IO.Path.GetFileName(sourceName) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 17), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 17));
		NamedItem2 namedItem = context.documentHolder.hvm(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 17));
		if (namedItem == null)
		{
			return;
		}
		string partName = namedItem.kql;
		// A leading slash is dropped so the name can match the archive's part names by plain
		// string equality in CopyMatchingParts; "/a/b.bin" becomes "a/b.bin".
		if (partName[0] == '/')
		{
			partName = partName.Substring(1);
		}
		CopyPart(partName, partName);
	}

	/// <summary>
	/// Does nothing unless the context reports IsReady. A document with a source name gets its
	/// parts copied from the source archive; otherwise the stream from tcc is read in full into a
	/// single new part.
	/// </summary>
	private void WriteWorkbookPart()
	{
		if (!context.IsReady())
		{
			return;
		}
		if (context.documentHolder != null && context.documentHolder.hux != null)
		{
			CopySourceParts();
			return;
		}
		System.IO.Stream source = context.Sheets().tcc();
		// The whole source is buffered in memory, and its length is cast to int.
		int length = (int)source.Length;
		byte[] data = new byte[length];
		source.Read(data, 0, length);
		source.Close();
		string name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 1);
		PackagePart part = output.axoa(name);
		part.gsh(System.DateTime.Now);
		output.Write(data, 0, data.Length);
		output.Flush();
	}

	/// <summary>
	/// Without a document holder, archive is null, so nothing can be copied. Each prefix copy keeps
	/// the part names it finds. Two of the copies depend on the model's zrv flag and on
	/// HasSheetData, and the method ends with the extra prefix-filtered and linked copies.
	/// </summary>
	private void CopyCommonParts()
	{
		if (context.documentHolder == null)
		{
			return;
		}
		CopyPartsWithPrefix(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 0));
		CopyPartsWithPrefix(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 0));
		CopyPartsWithPrefix(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 0));
		CopyPartsWithPrefix(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 0));
		if (context.Model().zrv())
		{
			CopyPartsWithPrefix(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 0));
		}
		CopyPartsWithPrefix(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 0));
		if (context.HasSheetData())
		{
			CopyPartsWithPrefix(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 0));
		}
		CopyPartsWithPrefix(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 0));
		CopyPartsWithPrefix(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 0));
		CopyPartsWithPrefix(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 0));
		CopyPart(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 0));
		CopyPart(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 0));
		CopyPartsWithPrefix(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 0));
		CopyPrefixedParts();
		CopyLinkedParts();
	}

	/// <summary>
	/// Copies every source part whose name starts with the prefix, unless hvl on the holder returns
	/// true for that part's file name. The copy keeps the part's own name. It is reached only from
	/// CopyCommonParts, after that method has checked the holder for null.
	/// </summary>
	private void CopyPrefixedParts()
	{
		string prefix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 1);
		System.Collections.IEnumerator enumerator = archive.GetEnumerator();
		while (enumerator.MoveNext())
		{
			PackagePart part = (PackagePart)enumerator.Current;
			if (part.gsu().StartsWith(prefix) && !context.documentHolder.hvl(System.IO.Path.GetFileName(part.gsu())))
			{
				CopyPart(part, part.gsu());
			}
		}
	}

	/// <summary>
	/// For each CellLink in the holder's hvf list, the part named apqj is copied to apqk, and then
	/// the record part derived from each name by ValueFormatter.anji is copied as well. Links whose
	/// apqk starts with the checked prefix are skipped entirely.
	/// </summary>
	private void CopyLinkedParts()
	{
		if (context.documentHolder == null)
		{
			return;
		}
		if (context.documentHolder.hvf.Count == 0)
		{
			return;
		}
		System.Collections.ArrayList links = context.documentHolder.hvf;
		for (int i = 0; i < links.Count; i++)
		{
			CellLink link = (CellLink)links[i];
			if (link.apqk.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 12)))
			{
				continue;
			}
			CopyPart(link.apqj, link.apqk);
			string sourceName = ValueFormatter.anji(link.apqj);
			string targetName = ValueFormatter.anji(link.apqk);
			CopyRecordPart(sourceName, targetName);
		}
	}

	/// <summary>
	/// Returns silently when gnf reports -1 for the source name. Otherwise the part is parsed into
	/// a record list, handed to the holder's hvi, and only then written under the target name, so
	/// any change hvi makes to the list appears in the output. The reader is closed before the new
	/// part is opened.
	/// </summary>
	private void CopyRecordPart(string sourceName, string targetName)
	{
		if (archive.gnf(sourceName, true) == -1)
		{
			return;
		}
		System.Xml.XmlTextReader reader = PackageFileOpener.ayqv(archive, sourceName);
		System.Collections.ArrayList records = PartParser.nan(reader);
		reader.Close();
		context.documentHolder.hvi(records);
		System.Xml.XmlTextWriter xmlTextWriter = CreateWriter(targetName, output);
		RecordExporter.WriteRecordList(xmlTextWriter, records);
		xmlTextWriter.Flush();
	}

	/// <summary>
	/// Walks the sheets' defined names and writes a part for each one with a non-blank primary
	/// value and an Internal, File or Url kind. relationId counts only entries that pass both
	/// filters, so the numbering has no gaps: kinds Url, (blank), Internal give ids 1 and 2.
	/// </summary>
	private void WriteNamedParts(WriteOptions options)
	{
		DefinedNameCollection names = context.Sheets().tdq();
		int relationId = 0;
		string target = null;
		string targetMode = null;
		for (int i = 0; i < names.Count; i++)
		{
			PathValue pathValue = names.Item(i);
			string primary = pathValue.Primary();
			if (primary == null || primary.Trim().Length == 0)
			{
				continue;
			}
			if (pathValue.Kind() != ReferenceKind3.Internal && pathValue.Kind() != ReferenceKind3.File && pathValue.Kind() != ReferenceKind3.Url)
			{
				continue;
			}
			relationId++;
			string partName = string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 1), relationId, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 1));
			string relationsName = string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 1), relationId, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 1));
			// Only File and Url kinds get a relationship file. For a Url, the target is the second
			// half returned by SplitValue instead of the qualified name, and no file is written
			// when the target ends up null or empty.
			if (pathValue.Kind() == ReferenceKind3.File || pathValue.Kind() == ReferenceKind3.Url)
			{
				target = pathValue.QualifiedName();
				target = target.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 1));
				targetMode = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 1);
				if (pathValue.Kind() == ReferenceKind3.Url)
				{
					string first;
					string second;
					pathValue.SplitValue(out first, out second);
					target = second;
					targetMode = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 1);
				}
				if (target != null && target != "")
				{
					WriteRelationshipFile(relationsName, targetMode, target, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 1));
				}
			}
			// Internal entries reach this step without a relationship file but still get their own
			// numbered part.
			CellWriter5 cellWriter = new CellWriter5(this, pathValue);
			cellWriter.hsb(partName, options);
		}
	}

	/// <summary>
	/// The calc chain writer writes straight to output rather than through an XmlTextWriter made
	/// here.
	/// </summary>
	private void WriteCalcChain()
	{
		CalcChainWriter calcChainWriter = new CalcChainWriter(exportContext);
		calcChainWriter.anlj(output);
	}

	/// <summary>
	/// Skipped when the name table has no FullName. The records part is written only when
	/// DefinedNames is non-empty, and each picture becomes its own image part whose file name is
	/// registered with the export context through abul.
	/// </summary>
	private void WriteNameTable(WorkbookContext4 sheet)
	{
		if (sheet.NameTable.FullName == null)
		{
			return;
		}
		string name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 7) + sheet.NameTable.BaseName;
		CellXmlWriter cellXmlWriter = new CellXmlWriter(sheet);
		cellXmlWriter.asfo(output, name);
		string prefix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 7);
		string recordsName = prefix + sheet.NameTable.BaseName + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 7);
		if (sheet.NameTable.DefinedNames.Count > 0)
		{
			System.Xml.XmlTextWriter xmlTextWriter = CreateWriter(recordsName, output);
			RecordExporter.WriteRecordList(xmlTextWriter, sheet.NameTable.DefinedNames);
			xmlTextWriter.Flush();
		}
		int count = sheet.NameTable.Pictures.Count;
		for (int i = 0; i < count; i++)
		{
			ImageEntry image = (ImageEntry)sheet.NameTable.Pictures[i];
			WriteImage(image);
			exportContext.abul(image.FileName);
		}
	}

	/// <summary>
	/// Writes the image's raw bytes into a part whose name ends with image.FileName, stamped with
	/// the current time.
	/// </summary>
	private void WriteImage(ImageEntry image)
	{
		string name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 16) + image.FileName;
		PackagePart part = output.axoa(name);
		part.gsh(System.DateTime.Now);
		output.Write(image.Data, 0, image.Data.Length);
		output.Flush();
	}

	/// <summary>
	/// Sheets are written in the order of the export context's absy list, which Prepare has already
	/// checked is non-empty.
	/// </summary>
	private void WriteSheets()
	{
		for (int i = 0; i < exportContext.absy.Count; i++)
		{
			WorkbookContext4 sheet = (WorkbookContext4)exportContext.absy[i];
			WriteSheet(sheet);
		}
	}

	/// <summary>
	/// Only worksheets and chartsheets get a main part. Every sheet, of any kind, still gets the
	/// relationship, comment, theme, name table, theme entry, link table and hyperlink steps, each
	/// of which may decide on its own to write nothing.
	/// </summary>
	private void WriteSheet(WorkbookContext4 sheet)
	{
		if (sheet.Workbook.lnr() == SheetKind.Worksheet)
		{
			WriteProjectPart(sheet);
		}
		else if (sheet.Workbook.lnr() == SheetKind.Chartsheet)
		{
			WriteSnapshotPart(sheet);
		}
		WriteRelationships(sheet);
		WriteComments(sheet);
		WriteThemePart(sheet);
		WriteNameTable(sheet);
		WriteThemeEntries(sheet);
		WriteLinkTable(sheet);
		WriteHyperlinks(sheet);
	}

	/// <summary>
	/// ahnd maps each cell to a relationship id. The id is resolved against the sheet's
	/// relationships, and the first two characters of that relationship's absa become the end of
	/// the part name; for example, an absa of "ab/c" contributes "/c". Each written part is then
	/// registered with the export context through abut.
	/// </summary>
	private void WriteHyperlinks(WorkbookContext4 sheet)
	{
		if (sheet.ahnd.Count == 0)
		{
			return;
		}
		System.Collections.IDictionaryEnumerator enumerator = sheet.ahnd.GetEnumerator();
		while (enumerator.MoveNext())
		{
			CellIterator cell = (CellIterator)enumerator.Key;
			string relationId = (string)enumerator.Value;
			CellInfo3 relation = PartParser.naq(sheet.Relationships, relationId);
			string name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 0) + relation.absa.Substring(2);
			HyperlinkWriter3 hyperlinkWriter = new HyperlinkWriter3(this, cell);
			hyperlinkWriter.pdt(name, output);
			exportContext.abut(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 0) + name, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 0));
		}
	}

	/// <summary>
	/// Returns when the sheet has no link table or the table has no defined names. Otherwise the
	/// hyperlink writer's XML is written first, and the defined names follow in a separate records
	/// part.
	/// </summary>
	private void WriteLinkTable(WorkbookContext4 sheet)
	{
		WorkbookWriter linkTable = sheet.LinkTable;
		if (linkTable == null || linkTable.DefinedNames == null || linkTable.DefinedNames.Count == 0)
		{
			return;
		}
		string name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 3) + linkTable.BaseName;
		System.Xml.XmlTextWriter xmlTextWriter = CreateWriter(name, output);
		HyperlinkWriter hyperlinkWriter = new HyperlinkWriter(sheet);
		hyperlinkWriter.algx(xmlTextWriter);
		xmlTextWriter.Flush();
		if (linkTable.DefinedNames == null || linkTable.DefinedNames.Count <= 0)
		{
			return;
		}
		string recordsName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 3) + linkTable.BaseName + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 3);
		xmlTextWriter = CreateWriter(recordsName, output);
		RecordExporter.WriteRecordList(xmlTextWriter, linkTable.DefinedNames);
		xmlTextWriter.Flush();
	}

	/// <summary>
	/// Each entry in Theme.ahok is named from ValueFormatter.anhq applied to its ahow index. Its
	/// images are always written, while its records part and theme part are written only when ahoy
	/// is non-empty and ahpa is non-null.
	/// </summary>
	private void WriteThemeEntries(WorkbookContext4 sheet)
	{
		for (int i = 0; i < sheet.Theme.ahok.Count; i++)
		{
			MatchedEntry entry = (MatchedEntry)sheet.Theme.ahok[i];
			string name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 16) + ValueFormatter.anhq(entry.ahow) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 16);
			System.Xml.XmlTextWriter xmlTextWriter = CreateWriter(name, output);
			SheetXmlWriter2 sheetWriter = new SheetXmlWriter2(entry);
			sheetWriter.WriteDocument(xmlTextWriter);
			xmlTextWriter.Flush();
			WriteEntryImages(entry);
			if (entry.ahoy.Count != 0)
			{
				WriteEntryRecords(entry);
			}
			if (entry.ahpa != null)
			{
				WriteEntryTheme(entry);
			}
		}
	}

	private void WriteEntryImages(MatchedEntry entry)
	{
		int count = entry.ahox.Count;
		for (int i = 0; i < count; i++)
		{
			ImageEntry image = (ImageEntry)entry.ahox[i];
			WriteImage(image);
			exportContext.abul(image.FileName);
		}
	}

	/// <summary>
	/// Uses the same anhq formatting of ahow as WriteThemeEntries, so the records part name lines
	/// up with the entry's main part.
	/// </summary>
	private void WriteEntryRecords(MatchedEntry entry)
	{
		int index = entry.ahow;
		string name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 11) + ValueFormatter.anhq(index) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 11);
		System.Xml.XmlTextWriter xmlTextWriter = CreateWriter(name, output);
		RecordExporter.WriteRecordList(xmlTextWriter, entry.ahoy);
		xmlTextWriter.Flush();
	}

	/// <summary>
	/// Writes the entry's ahpa object, then its ahoh records only when the list is non-empty. The
	/// part is registered with abut under a prefix placed before the already-prefixed name.
	/// </summary>
	private void WriteEntryTheme(MatchedEntry entry)
	{
		string name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 14) + entry.ahpa.ahog;
		System.Xml.XmlTextWriter xmlTextWriter = CreateWriter(name, output);
		SpreadsheetXmlWriter spreadsheetWriter = new SpreadsheetXmlWriter(entry.ahpa);
		spreadsheetWriter.WriteDocument(xmlTextWriter);
		xmlTextWriter.Flush();
		System.Collections.ArrayList records = entry.ahpa.ahoh;
		if (records != null && records.Count > 0)
		{
			string recordsName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 14) + entry.ahpa.ahog + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 14);
			xmlTextWriter = CreateWriter(recordsName, output);
			RecordExporter.WriteRecordList(xmlTextWriter, records);
			xmlTextWriter.Flush();
		}
		exportContext.abut(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 14) + name, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 14));
	}

	/// <summary>
	/// Returns when Theme.ahof is null. Both part names are built from ahog before anything is
	/// written, and the records part is skipped when ahoh is null or empty.
	/// </summary>
	private void WriteThemePart(WorkbookContext4 sheet)
	{
		if (sheet.Theme.ahof == null)
		{
			return;
		}
		string name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 13) + sheet.Theme.ahog;
		string recordsName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 13) + sheet.Theme.ahog + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 13);
		System.Xml.XmlTextWriter xmlTextWriter = CreateWriter(name, output);
		SpreadsheetXmlWriter spreadsheetWriter = new SpreadsheetXmlWriter(sheet.Theme);
		spreadsheetWriter.WriteDocument(xmlTextWriter);
		xmlTextWriter.Flush();
		if (sheet.Theme.ahoh == null || sheet.Theme.ahoh.Count <= 0)
		{
			return;
		}
		xmlTextWriter = CreateWriter(recordsName, output);
		RecordExporter.WriteRecordList(xmlTextWriter, sheet.Theme.ahoh);
		xmlTextWriter.Flush();
	}

	/// <summary>
	/// Written only for sheets that report HasNamedRanges. The part name ends with the sheet name.
	/// </summary>
	private void WriteComments(WorkbookContext4 sheet)
	{
		if (!sheet.HasNamedRanges())
		{
			return;
		}
		string name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 0) + sheet.SheetName;
		CommentWriter2 commentWriter = new CommentWriter2(this, sheet);
		commentWriter.avgw(name, output);
	}

	/// <summary>
	/// Skipped when the sheet has no relationships. The part name embeds StartColumn, and a
	/// chartsheet has its name rebuilt from the same pieces.
	/// </summary>
	private void WriteRelationships(WorkbookContext4 sheet)
	{
		if (sheet.Relationships == null || sheet.Relationships.Count == 0)
		{
			return;
		}
		string name = string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 18), sheet.StartColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 18));
		if (sheet.Workbook.lnr() == SheetKind.Chartsheet)
		{
			name = string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 18), sheet.StartColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 18));
		}
		System.Xml.XmlTextWriter xmlTextWriter = CreateWriter(name, output);
		RecordExporter.WriteRecordList(xmlTextWriter, sheet.Relationships);
		xmlTextWriter.Flush();
	}

	/// <summary>
	/// Main part for chartsheets. The name embeds StartColumn, as in WriteRelationships.
	/// </summary>
	private void WriteSnapshotPart(WorkbookContext4 sheet)
	{
		string name = string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 18), sheet.StartColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 18));
		SnapshotWriter snapshotWriter = new SnapshotWriter(this, exportContext);
		snapshotWriter.WriteDocument(sheet, name, output);
	}

	/// <summary>
	/// Main part for worksheets, built by ProjectWriter from the sheet and the export context.
	/// </summary>
	private void WriteProjectPart(WorkbookContext4 sheet)
	{
		string name = string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 14), sheet.StartColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 14));
		ProjectWriter projectWriter = new ProjectWriter(this, exportContext);
		projectWriter.WriteProject(sheet, name, output);
	}

	/// <summary>
	/// Writes the export context's abta record list as a single part.
	/// </summary>
	private void WriteRecordsPart()
	{
		string name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 12);
		System.Xml.XmlTextWriter xmlTextWriter = CreateWriter(name, output);
		RecordExporter.WriteRecordList(xmlTextWriter, exportContext.abta);
		xmlTextWriter.Flush();
	}

	/// <summary>
	/// The generated part is always written. With a document holder, a source part named after the
	/// file name of hva is also copied across, and nothing is copied if the archive has no part of
	/// that name.
	/// </summary>
	private void WritePrintSettings()
	{
		string name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 16);
		System.Xml.XmlTextWriter xmlTextWriter = CreateWriter(name, output);
		PrintSettingsWriter printSettingsWriter = new PrintSettingsWriter(exportContext);
		printSettingsWriter.apsg(xmlTextWriter);
		xmlTextWriter.Flush();
		if (context.documentHolder == null)
		{
			return;
		}
		string source = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 16) + System.IO.Path.GetFileName(context.documentHolder.hva) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 16);
		string target = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 16);
		CopyPart(source, target);
	}

	/// <summary>
	/// Written only when the export context's abve returns true.
	/// </summary>
	private void WriteAppProps()
	{
		if (!exportContext.abve())
		{
			return;
		}
		string name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 5);
		System.Xml.XmlTextWriter xmlTextWriter = CreateWriter(name, output);
		AppPropsWriter appPropsWriter = new AppPropsWriter(exportContext);
		appPropsWriter.pjg(xmlTextWriter);
		xmlTextWriter.Flush();
	}

	private void WriteSheetProps()
	{
		string name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 8);
		System.Xml.XmlTextWriter xmlTextWriter = CreateWriter(name, output);
		SheetPropsWriter sheetPropsWriter = new SheetPropsWriter(exportContext);
		sheetPropsWriter.urr(xmlTextWriter);
		xmlTextWriter.Flush();
	}

	private void WriteCache()
	{
		string name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 4);
		System.Xml.XmlTextWriter xmlTextWriter = CreateWriter(name, output);
		CacheXmlSerializer cacheSerializer = new CacheXmlSerializer(exportContext);
		cacheSerializer.WriteCacheXml(xmlTextWriter);
		xmlTextWriter.Flush();
	}

	private void WriteCollectedRecords()
	{
		string name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 8);
		System.Xml.XmlTextWriter xmlTextWriter = CreateWriter(name, output);
		RecordExporter.CollectRecords(exportContext, xmlTextWriter);
		xmlTextWriter.Flush();
	}

	/// <summary>
	/// Called after every other part has been written.
	/// </summary>
	private void WriteContentTypes()
	{
		System.Xml.XmlTextWriter xmlTextWriter = CreateWriter(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 3), output);
		ContentTypesWriter contentTypesWriter = new ContentTypesWriter(exportContext);
		contentTypesWriter.avjp(xmlTextWriter);
		xmlTextWriter.Flush();
	}

	/// <summary>
	/// The prefix is also passed as the target, but CopyMatchingParts replaces the target with each
	/// matched part's own name, so the copies keep their original names.
	/// </summary>
	private void CopyPartsWithPrefix(string prefix)
	{
		CopyMatchingParts(prefix, prefix, true);
	}

	private void CopyPart(string source, string target)
	{
		CopyMatchingParts(source, target, false);
	}

	/// <summary>
	/// In prefix mode, every part whose name starts with source is copied under its own name. In
	/// exact mode, only parts named exactly source are copied, under target. If nothing matches, no
	/// part is created.
	/// </summary>
	private void CopyMatchingParts(string source, string target, bool matchPrefix)
	{
		System.Collections.IEnumerator enumerator = archive.GetEnumerator();
		while (enumerator.MoveNext())
		{
			PackagePart part = (PackagePart)enumerator.Current;
			if (matchPrefix)
			{
				if (!part.gsu().StartsWith(source))
				{
					continue;
				}
				target = part.gsu();
			}
			else if (part.gsu() != source)
			{
				continue;
			}
			PackagePart newPart = output.axoa(target);
			newPart.gsh(System.DateTime.Now);
			// Copies in 1024-byte chunks until Read returns 0; the last Write passes a count of 0.
			byte[] buffer = new byte[1024];
			int read = 0;
			System.IO.Stream partStream = archive.gnf(part);
			do
			{
				read = partStream.Read(buffer, 0, buffer.Length);
				output.Write(buffer, 0, read);
			}
			while (read > 0);
			output.Flush();
		}
	}

	/// <summary>
	/// Same chunked copy as CopyMatchingParts, but for a part already found, written under the
	/// given target name.
	/// </summary>
	private void CopyPart(PackagePart part, string target)
	{
		PackagePart newPart = output.axoa(target);
		newPart.gsh(System.DateTime.Now);
		byte[] buffer = new byte[1024];
		int read = 0;
		System.IO.Stream partStream = archive.gnf(part);
		do
		{
			read = partStream.Read(buffer, 0, buffer.Length);
			output.Write(buffer, 0, read);
		}
		while (read > 0);
		output.Flush();
	}

	/// <summary>
	/// Calls tcr on the sheets, then mzf on the holder's huu before taking its archive. The export
	/// context is built even when archive is null. A SaveFailed exception is thrown when the
	/// context lists no sheets, and at that point output does not exist yet, so nothing has been
	/// written to the stream.
	/// </summary>
	private void Prepare()
	{
		context.Sheets().tcr();
		if (context.documentHolder != null)
		{
			context.documentHolder.huu.mzf();
			archive = context.documentHolder.huu.mze;
		}
		exportContext = new ExportContext2(context, archive, exportFlag, false);
		if (exportContext.absy.Count == 0)
		{
			throw new RecordException(ErrorCode.SaveFailed, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 3));
		}
		output = new WriteOptions(stream);
		// Called with ArchiveFlag.Compressed rather than a part name, before any part is opened.
		output.axoa(ArchiveFlag.Compressed);
	}

	/// <summary>
	/// Opens a part and stamps it with the current time, then returns an indented UTF-8
	/// XmlTextWriter over the shared output. Callers only Flush it, because closing the
	/// XmlTextWriter would also close output while later parts still need it.
	/// </summary>
	private static System.Xml.XmlTextWriter CreateWriter(string name, WriteOptions options)
	{
		PackagePart part = options.axoa(name);
		part.gsh(System.DateTime.Now);
		System.Xml.XmlTextWriter xmlTextWriter = new System.Xml.XmlTextWriter(options, System.Text.Encoding.UTF8);
		xmlTextWriter.Formatting = System.Xml.Formatting.Indented;
		return xmlTextWriter;
	}

	/// <summary>
	/// Writes a relationship part holding exactly one relationship, built from the given type,
	/// target and mode. It is internal so helper writers that receive this instance can call it.
	/// </summary>
	internal void WriteRelationshipFile(string name, string type, string target, string targetMode)
	{
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		CellInfo3 relation = new CellInfo3(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0@&_", 6), type, target, targetMode);
		arrayList.Add(relation);
		System.Xml.XmlTextWriter xmlTextWriter = CreateWriter(name, output);
		RecordExporter.WriteRecordList(xmlTextWriter, arrayList);
		xmlTextWriter.Flush();
	}

	/// <summary>
	/// Rewinds data to position 0 first, so the whole stream is copied whatever its current
	/// position. It copies in 1024-byte chunks until Read returns 0.
	/// </summary>
	internal static void WriteStreamEntry(string name, System.IO.MemoryStream data, WriteOptions options)
	{
		PackagePart part = options.axoa(name);
		part.gsh(System.DateTime.Now);
		data.Position = 0L;
		byte[] buffer = new byte[1024];
		int read = 0;
		do
		{
			read = data.Read(buffer, 0, buffer.Length);
			options.Write(buffer, 0, read);
		}
		while (read > 0);
	}
}
