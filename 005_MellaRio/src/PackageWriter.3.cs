/*
 * Writes a workbook out as a zip package. The constructor stores the output stream and cipher
 * mode. Save calls Prepare, which builds the BookContext and an ArchiveWriter over that stream,
 * and then runs a fixed sequence of part writers. Each writer gets an XmlTextWriter for a part
 * name from XmlPartWriter.xbl on the archive, lets a dedicated writer class fill it, and flushes.
 * When appBase.qzv is set, the FileStore kept in listing supplies entries that the Copy helpers
 * stream into the new archive, with relationship entries read and serialized again through
 * CopyRelations. The builder, zipStream, listing and packUri fields are assigned during Save, so
 * every helper depends on Prepare having run first.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;

using MellaRio.Core.Parser.Biff_Records;

internal partial class PackageWriter
{
	private WorkbookContext2 appBase;

	private Stream streamOut;

	private ArchiveWriter zipStream;

	private BookContext builder;

	/// <summary>
	/// Set only for CipherMode2.CompactStrict and CipherMode2.Compact; WriteBinaryPart writes
	/// nothing unless it is true.
	/// </summary>
	private bool isCompact;

	/// <summary>
	/// Stays null unless appBase.qzv and its aqie are both non-null in Prepare; every copy helper
	/// returns early on null, so nothing is copied from a source package in that case.
	/// </summary>
	private FileStore listing;

	private ExportSettings pwd;

	/// <summary>
	/// Created in Save just before WriteDocuments. The same instance is handed to each
	/// DocumentWriter and is then used by WriteStyles, so both calls must stay after its
	/// assignment.
	/// </summary>
	private StyleWriterPart packUri;

	private CipherMode2 excelVer = CipherMode2.Default;

	/// <summary>
	/// Only records its inputs. The BookContext and the archive are not created until Save calls
	/// Prepare.
	/// </summary>
	internal PackageWriter(WorkbookContext2 appBase, Stream streamOut, CipherMode2 ver, ExportSettings pwd)
	{
		this.appBase = appBase;
		this.streamOut = streamOut;
		excelVer = ver;
		if (ver == CipherMode2.CompactStrict)
		{
			isCompact = true;
		}
		else if (ver == CipherMode2.Compact)
		{
			isCompact = true;
		}
		// appBase.rap always receives CipherMode2.Default, whatever mode was requested. The
		// requested mode survives only in excelVer and isCompact, which later go to the
		// BookContext.
		appBase.rap(CipherMode2.Default);
		this.pwd = pwd;
	}

	/// <summary>
	/// Prepare runs outside the try block, so if it throws (for example when the workbook has no
	/// documents), the finally block never runs and anwp is not called. After that, parts are
	/// written in the order listed. packUri must exist before the documents are written, and the
	/// styles, calc chain, binary and workbook parts follow the documents.
	/// </summary>
	internal void Save()
	{
		appBase.ras().hrp().apjf();
		Prepare();
		try
		{
			CopyStandardParts();
			WriteSerializedPart();
			WriteRawXmlPart();
			WriteProperties();
			WriteScenarios();
			WriteSignatures();
			WriteSharedParts();
			WriteUnknownParts();
			WriteImageParts();
			WriteObjectParts();
			WriteDataConnections();
			WriteTemplate();
			WriteTheme();
			WriteContentList();
			WriteSheetParts();
			packUri = new StyleWriterPart(appBase, builder.six);
			WriteDocuments();
			WriteStyles();
			WriteCalcChain();
			WriteBinaryPart();
			WriteWorkbookPart();
			// Reached only when every earlier step returned without throwing; it is the last call
			// on the archive before hrp().apjg().
			zipStream.avcl();
			appBase.ras().hrp().apjg();
		}
		finally
		{
			// Runs on success and on failure, and calls anwp on the aqie that Prepare called anwo
			// on.
			if (appBase.qzv != null && appBase.qzv.aqie != null)
			{
				appBase.qzv.aqie.anwp();
			}
		}
	}

	/// <summary>
	/// Copies builder.siu.rbw() into its own part verbatim through WriteRaw. It skips the part when
	/// the value is null or empty, and it calls rbw() up to three times, so that call must return
	/// the same content each time.
	/// </summary>
	private void WriteRawXmlPart()
	{
		if (builder.siu.rbw() == null)
		{
			return;
		}
		if (builder.siu.rbw().Length <= 0)
		{
			return;
		}
		string partName = FilePassRecord.b("", 3);
		XmlTextWriter writer = XmlPartWriter.xbl(partName, zipStream);
		writer.WriteRaw(builder.siu.rbw());
		writer.Flush();
	}

	/// <summary>
	/// Writes only when appBase.rba() is true and the mode is compact. A loaded package with aqih
	/// set takes its binary part from the source archive; otherwise the bytes come from
	/// ras().hry().
	/// </summary>
	private void WriteBinaryPart()
	{
		if (!appBase.rba())
		{
			return;
		}
		if (!isCompact)
		{
			return;
		}
		if (appBase.qzv != null && appBase.qzv.aqih != null)
		{
			CopyExternalWorkbook();
			return;
		}
		// The whole stream is read into one buffer sized from its Length, and the stream is closed
		// here before the bytes are written.
		Stream source = appBase.ras().hry();
		int length = (int)source.Length;
		byte[] data = new byte[length];
		source.Read(data, 0, length);
		source.Close();
		string entryName = FilePassRecord.b("", 19);
		// As everywhere in this class, the entry is created with avbp, stamped with the current
		// time, and then filled by writing straight to zipStream.
		ArchiveEntry entry = zipStream.avbp(entryName);
		entry.iwl(DateTime.Now);
		zipStream.Write(data, 0, data.Length);
		zipStream.Flush();
	}

	/// <summary>
	/// For each EmbeddedFile in qzv.aqin.kcd, copies its part and its relationship part by exact
	/// name. It then reads that relationship part from the source listing and copies every target
	/// it names.
	/// </summary>
	private void CopyEmbeddedFileParts()
	{
		if (appBase.qzv == null)
		{
			return;
		}
		ArrayList files = appBase.qzv.aqin.kcd;
		for (int i = 0; i < files.Count; i++)
		{
			EmbeddedFile file = (EmbeddedFile)files[i];
			string fileName = Path.GetFileName(file.wai);
			string partName = FilePassRecord.b("", 5) + fileName;
			CopyParts(partName, partName, false);
			string relsName = FilePassRecord.b("", 5) + fileName + FilePassRecord.b("", 5);
			CopyParts(relsName, relsName, false);
			// A null listing ends the whole method, not just this file; the two CopyParts calls
			// above already did nothing in that case.
			if (listing == null)
			{
				return;
			}
			// irf returning -1 means the relationship part is not in the source listing, so there
			// are no targets to follow.
			if (listing.irf(relsName, true) == -1)
			{
				continue;
			}
			XmlTextReader reader = PartStreamOpener.ajky(listing, relsName);
			Hashtable relations = ObjectConverter.wcy(reader);
			reader.Close();
			if (relations == null || relations.Count <= 0)
			{
				continue;
			}
			IEnumerator enumerator = relations.Values.GetEnumerator();
			while (enumerator.MoveNext())
			{
				NameReference reference = (NameReference)enumerator.Current;
				if (reference == null)
				{
					continue;
				}
				// Relationship targets are relative, so the same prefix used for the part names is
				// put in front before the exact-name copy.
				string target = reference.awee;
				target = FilePassRecord.b("", 5) + target;
				CopyParts(target, target, false);
			}
		}
	}

	/// <summary>
	/// Copies embedded file parts first, then writes a column part, relationships and an optional
	/// table part for each NameScope in builder.sjb whose lex flag is false.
	/// </summary>
	private void WriteSheetParts()
	{
		if (appBase.qzv != null)
		{
			ArrayList files = appBase.qzv.aqin.kcd;
			if (files.Count > 0)
			{
				CopyEmbeddedFileParts();
			}
		}
		Hashtable sheets = builder.sjb;
		if (sheets == null)
		{
			return;
		}
		IDictionaryEnumerator enumerator = sheets.GetEnumerator();
		while (enumerator.MoveNext())
		{
			NameScope scope = (NameScope)enumerator.Key;
			if (scope.lex)
			{
				continue;
			}
			EmbeddedFile file = (EmbeddedFile)enumerator.Value;
			string partName;
			string relsName;
			string tableName;
			// Names come from wal when wak is null. Otherwise wak is used whole or cut at the
			// first separator. In both cases the table name drops the first 20 characters, so that
			// text must be at least 20 characters long or Substring throws.
			if (file.wak == null)
			{
				partName = string.Concat(FilePassRecord.b("", 8), file.wal, FilePassRecord.b("", 8));
				relsName = string.Concat(FilePassRecord.b("", 8), file.wal, FilePassRecord.b("", 8));
				tableName = string.Concat(FilePassRecord.b("", 8), file.wal, FilePassRecord.b("", 8));
			}
			else
			{
				int index = file.wak.IndexOf(FilePassRecord.b("", 8));
				if (index == -1)
				{
					partName = FilePassRecord.b("", 8) + file.wak;
					relsName = FilePassRecord.b("", 8) + file.wak + FilePassRecord.b("", 8);
					// Example: a 25-character wak without the separator gives a table name of the
					// prefix plus its last 5 characters.
					tableName = FilePassRecord.b("", 8) + file.wak.Substring(20);
				}
				else
				{
					// Only the text before the first separator is kept. For the table name, that
					// text must be at least 20 characters long.
					string baseName = file.wak.Substring(0, index);
					partName = FilePassRecord.b("", 8) + baseName + FilePassRecord.b("", 8);
					relsName = FilePassRecord.b("", 8) + baseName + FilePassRecord.b("", 8);
					tableName = FilePassRecord.b("", 8) + baseName.Substring(20) + FilePassRecord.b("", 8);
				}
			}
			ColumnsWriter columnsWriter = new ColumnsWriter(scope);
			XmlTextWriter writer = XmlPartWriter.xbl(partName, zipStream);
			columnsWriter.adom(writer);
			writer.Flush();
			// Each reference's target is cut at its first separator and builder.sjk is appended.
			// This changes the NameReference stored in scope.lev itself, so later readers of lev
			// see the rewritten target.
			if (scope.lev != null && scope.lev.Count > 0)
			{
				ArrayList relations = new ArrayList();
				IEnumerator keys = scope.lev.Keys.GetEnumerator();
				while (keys.MoveNext())
				{
					string key = (string)keys.Current;
					NameReference reference = (NameReference)scope.lev[key];
					int position = reference.awee.IndexOf(FilePassRecord.b("", 8));
					if (position != -1)
					{
						string target = reference.awee.Substring(0, position) + builder.sjk;
						reference.awee = target;
					}
					relations.Add(scope.lev[key]);
				}
				// Keeps only the text after the last separator and wraps it in a prefix and
				// suffix. partName is reused as the relationship part name from here on.
				int slash = partName.LastIndexOf(FilePassRecord.b("", 8));
				partName = FilePassRecord.b("", 8) + partName.Substring(slash + 1) + FilePassRecord.b("", 8);
				writer = XmlPartWriter.xbl(partName, zipStream);
				XmlSerializer.aayt(writer, relations);
				writer.Flush();
			}
			else
			{
				// Without relationships of its own, the scope still gets a one-entry relationship
				// part pointing at a target built from wal.
				string target = string.Concat(FilePassRecord.b("", 8), file.wal, FilePassRecord.b("", 8));
				WriteRelationship(relsName, FilePassRecord.b("", 8), target, null);
			}
			// The table part is written only when scope.lef is set.
			if (scope.lef == null)
			{
				continue;
			}
			TableWriter tableWriter = new TableWriter(scope);
			writer = XmlPartWriter.xbl(tableName, zipStream);
			tableWriter.agzb(writer);
			writer.Flush();
		}
	}

	/// <summary>
	/// Serializes a list holding one NameReference with a fixed id and the given type, target and
	/// target mode. A null targetMode is passed to the NameReference unchanged.
	/// </summary>
	private void WriteRelationship(string partName, string type, string target, string targetMode)
	{
		ArrayList relations = new ArrayList();
		NameReference reference = new NameReference(FilePassRecord.b("", 4), type, target, targetMode);
		relations.Add(reference);
		XmlTextWriter writer = XmlPartWriter.xbl(partName, zipStream);
		XmlSerializer.aayt(writer, relations);
		writer.Flush();
	}

	/// <summary>
	/// Runs only when builder.sld() is true. The object list is fetched before that check.
	/// </summary>
	private void WriteObjectParts()
	{
		ObjectList objects = appBase.ras().htm();
		if (!builder.sld())
		{
			return;
		}
		int index = 0;
		for (int i = 0; i < objects.Count; i++)
		{
			CellBlock block = objects.abod(i);
			string text = block.axvl();
			// Blocks with null or whitespace-only text are skipped and do not use up a part
			// number.
			if (text == null || text.Trim().Length == 0)
			{
				continue;
			}
			// Only Embedded, Default and Linked blocks produce parts.
			if (block.axvf() != CellKind.Embedded && block.axvf() != CellKind.Default && block.axvf() != CellKind.Linked)
			{
				continue;
			}
			// Part numbers count only qualifying blocks, so they have no gaps. Blocks of empty,
			// Embedded and Linked in that order become parts 1 and 2.
			index++;
			string partName = string.Concat(FilePassRecord.b("", 10), index, FilePassRecord.b("", 10));
			string relsName = string.Concat(FilePassRecord.b("", 10), index, FilePassRecord.b("", 10));
			// Embedded blocks get no relationship part. Default blocks take their target from
			// axvg(). Linked blocks take it from the second out value of axvi, discard the
			// address, and use a different relationship type.
			if (block.axvf() == CellKind.Default || block.axvf() == CellKind.Linked)
			{
				string target = null;
				string type = FilePassRecord.b("", 10);
				if (block.axvf() != CellKind.Linked)
				{
					target = block.axvg();
				}
				else
				{
					string address;
					block.axvi(out address, out target);
					type = FilePassRecord.b("", 10);
				}
				target = target.Replace(FilePassRecord.b("", 10), FilePassRecord.b("", 10));
				// A relationship part is written only when the target is non-empty, but the
				// settings part below is written for every qualifying block.
				if (target != null && target != "")
				{
					WriteRelationship(relsName, type, target, FilePassRecord.b("", 10));
				}
			}
			XmlTextWriter writer = XmlPartWriter.xbl(partName, zipStream);
			SettingsXmlWriter settingsWriter = new SettingsXmlWriter(builder, block);
			settingsWriter.WriteDocument(writer);
			writer.Flush();
		}
	}

	/// <summary>
	/// Skipped when gpu.adni is null. ChartWriter writes its own entry into the archive under the
	/// given name. The relationship part follows only when adnk is non-empty.
	/// </summary>
	private void WriteChartPart(Document2 document)
	{
		if (document.gpu.adni == null)
		{
			return;
		}
		string partName = FilePassRecord.b("", 0) + document.gpu.adnj;
		ChartWriter chartWriter = new ChartWriter(document);
		chartWriter.alcg(zipStream, partName);
		string prefix = FilePassRecord.b("", 0);
		string relsName = prefix + document.gpu.adnj + FilePassRecord.b("", 0);
		if (document.gpu.adnk.Count > 0)
		{
			XmlTextWriter writer = XmlPartWriter.xbl(relsName, zipStream);
			XmlSerializer.aayt(writer, document.gpu.adnk);
			writer.Flush();
		}
		int count = document.gpu.adnp.Count;
		for (int i = 0; i < count; i++)
		{
			// Each file listed in adnp is written as a raw entry, and its name kdd is registered
			// with builder.skj.
			FileEntry file = (FileEntry)document.gpu.adnp[i];
			WriteFileEntry(file);
			builder.skj(file.kdd);
		}
	}

	/// <summary>
	/// Documents are written in builder.siw order. When rbi().glt() is true, xla runs on each
	/// document's fez() only after that document has been written.
	/// </summary>
	private void WriteDocuments()
	{
		for (int i = 0; i < builder.siw.Count; i++)
		{
			Document2 document = (Document2)builder.siw[i];
			WriteDocument(document);
			if (appBase.rbi().glt())
			{
				document.gpg.fez().xla();
			}
		}
	}

	/// <summary>
	/// The main part depends on the sheet type: worksheets get WriteDocumentPart, chartsheets get
	/// WriteAppProperties, and other types get neither. Every remaining helper runs for every
	/// document and returns early when its own data is absent.
	/// </summary>
	private void WriteDocument(Document2 document)
	{
		if (document.gpg.ffe() == CellType.Worksheet)
		{
			WriteDocumentPart(document);
		}
		else if (document.gpg.ffe() == CellType.Chartsheet)
		{
			WriteAppProperties(document);
		}
		WriteDocumentRelations(document);
		WriteCoreProperties(document);
		WriteListObject(document);
		WriteChartPart(document);
		// document.gpt is dereferenced here and in WriteListObject without a null check, so every
		// document must carry one.
		WriteNameEntries(document.gpt.kcr);
		WriteNamedRanges(document);
		WriteCommentParts(document);
		WriteObjectData(document);
		WritePivotParts(document);
		WriteDocumentImages(document);
		WriteExtraParts(document);
		WriteConnectionParts(document);
		WriteSeriesProperties(document);
	}

	/// <summary>
	/// Each chart series with a non-null ldh gets a part under exactly that name, with no prefix
	/// added; series with a null ldh are skipped.
	/// </summary>
	private void WriteSeriesProperties(Document2 document)
	{
		CellFormat3 format = document.gpg;
		ChartList charts = format.ffa();
		if (charts.Count == 0)
		{
			return;
		}
		for (int i = 0; i < charts.Count; i++)
		{
			ChartSeries series = charts.akfd(i);
			string partName = series.ldh;
			if (partName == null)
			{
				continue;
			}
			XmlTextWriter writer = XmlPartWriter.xbl(partName, zipStream);
			PropertyWriter propertyWriter = new PropertyWriter(builder, series);
			propertyWriter.agyz(writer);
			writer.Flush();
		}
	}

	/// <summary>
	/// Writes each ImageEntry's bytes (wbz) unchanged under the prefix plus its name wby.
	/// </summary>
	private void WriteDocumentImages(Document2 document)
	{
		int count = document.gqb.Count;
		if (count == 0)
		{
			return;
		}
		for (int i = 0; i < count; i++)
		{
			ImageEntry image = (ImageEntry)document.gqb[i];
			string entryName = FilePassRecord.b("", 18) + image.wby;
			ArchiveEntry entry = zipStream.avbp(entryName);
			entry.iwl(DateTime.Now);
			zipStream.Write(image.wbz, 0, image.wbz.Length);
			zipStream.Flush();
		}
	}

	/// <summary>
	/// gqa maps complete entry names to byte arrays. Each pair is written as given, without a
	/// prefix.
	/// </summary>
	private void WriteExtraParts(Document2 document)
	{
		if (document.gqa == null)
		{
			return;
		}
		if (document.gqa.Count == 0)
		{
			return;
		}
		IEnumerator enumerator = document.gqa.Keys.GetEnumerator();
		while (enumerator.MoveNext())
		{
			string entryName = (string)enumerator.Current;
			ArchiveEntry entry = zipStream.avbp(entryName);
			entry.iwl(DateTime.Now);
			byte[] data = (byte[])document.gqa[entryName];
			zipStream.Write(data, 0, data.Length);
			zipStream.Flush();
		}
	}

	/// <summary>
	/// Needs both a loaded source package and a pivot holder (gpg.fdv). Only relationships whose
	/// type equals the compared string are considered, and those whose target has no cache in
	/// fdv.alab are skipped.
	/// </summary>
	private void WritePivotParts(Document2 document)
	{
		if (appBase.qzv == null)
		{
			return;
		}
		if (document.gpg.fdv == null)
		{
			return;
		}
		int count = document.gpn.Count;
		for (int i = 0; i < count; i++)
		{
			NameReference reference = (NameReference)document.gpn[i];
			if (!(reference.awed == FilePassRecord.b("", 8)))
			{
				continue;
			}
			object cache = document.gpg.fdv.alab[reference.awee];
			if (cache == null)
			{
				continue;
			}
			PivotCache pivotCache = (PivotCache)cache;
			PivotWriter pivotWriter = new PivotWriter(document, pivotCache.anwk);
			// The part is named after the file-name portion of the relationship target. Its
			// relationship part can only come from the source package, so it is copied by exact
			// name rather than generated.
			string partName = FilePassRecord.b("", 8) + Path.GetFileName(reference.awee);
			pivotWriter.xsn(zipStream, partName);
			string relsName = FilePassRecord.b("", 8) + Path.GetFileName(reference.awee) + FilePassRecord.b("", 8);
			CopyPart(relsName, relsName);
		}
	}

	/// <summary>
	/// Objects whose gqy.tnf() is true are skipped. The others have their tnr() bytes written under
	/// the prefix plus grb.
	/// </summary>
	private void WriteObjectData(Document2 document)
	{
		int count = document.gpv.Count;
		if (count == 0)
		{
			return;
		}
		for (int i = 0; i < count; i++)
		{
			ChartObject chartObject = (ChartObject)document.gpv[i];
			if (chartObject.gqy.tnf())
			{
				continue;
			}
			byte[] data = chartObject.gqy.tnr();
			string entryName = FilePassRecord.b("", 14) + chartObject.grb;
			ArchiveEntry entry = zipStream.avbp(entryName);
			entry.iwl(DateTime.Now);
			zipStream.Write(data, 0, data.Length);
			zipStream.Flush();
		}
	}

	/// <summary>
	/// gqc maps each ColumnBlock to the name of a relationship in gpn. ObjectConverter.wda resolves
	/// that name, and the target minus its first two characters forms the part name, so targets
	/// must be at least two characters long.
	/// </summary>
	private void WriteConnectionParts(Document2 document)
	{
		if (document.gqc.Count == 0)
		{
			return;
		}
		IDictionaryEnumerator enumerator = document.gqc.GetEnumerator();
		while (enumerator.MoveNext())
		{
			ColumnBlock block = (ColumnBlock)enumerator.Key;
			string name = (string)enumerator.Value;
			NameReference reference = ObjectConverter.wda(document.gpn, name);
			string partName = FilePassRecord.b("", 12) + reference.awee.Substring(2);
			XmlTextWriter writer = XmlPartWriter.xbl(partName, zipStream);
			ConnectionWriter connectionWriter = new ConnectionWriter(document, block);
			connectionWriter.xsd(writer);
			writer.Flush();
			// The name registered with builder.skr gets the prefix again on top of partName.
			builder.skr(FilePassRecord.b("", 12) + partName, FilePassRecord.b("", 12));
			if (block.lkh == null)
			{
				continue;
			}
			if (block.lkh.Count <= 0)
			{
				continue;
			}
			ArrayList relations = new ArrayList();
			IEnumerator keys = block.lkh.Keys.GetEnumerator();
			while (keys.MoveNext())
			{
				string key = (string)keys.Current;
				relations.Add(block.lkh[key]);
			}
			// The relationship part is named from the text after the last separator of the part
			// name, the same way WriteSheetParts does it.
			int slash = partName.LastIndexOf(FilePassRecord.b("", 12));
			partName = FilePassRecord.b("", 12) + partName.Substring(slash + 1) + FilePassRecord.b("", 12);
			writer = XmlPartWriter.xbl(partName, zipStream);
			XmlSerializer.aayt(writer, relations);
			writer.Flush();
		}
	}

	/// <summary>
	/// Writes one comment part and one relationship part per link in gpg.fdf. Each part is numbered
	/// from builder.sjc, and a link missing from sjc makes the unboxing cast throw.
	/// </summary>
	private void WriteCommentParts(Document2 document)
	{
		LinkCollection links = document.gpg.fdf;
		if (links == null)
		{
			return;
		}
		if (links.Count == 0)
		{
			return;
		}
		for (int i = 0; i < links.Count; i++)
		{
			CellLink link = links.yro(i);
			int index = (int)builder.sjc[link];
			string partName = string.Concat(FilePassRecord.b("", 7), index, FilePassRecord.b("", 7));
			string relsName = string.Concat(FilePassRecord.b("", 7), index, FilePassRecord.b("", 7));
			// A link with no acby ends the whole loop, so later links in the collection are not
			// written.
			if (link.acby == null)
			{
				return;
			}
			// The owning sheet's EmbeddedFile supplies wah to the comment writer and wal to the
			// relationship target.
			EmbeddedFile file = (EmbeddedFile)builder.sjb[link.acby];
			XmlTextWriter writer = XmlPartWriter.xbl(partName, zipStream);
			CommentWriter commentWriter = new CommentWriter(link, file.wah);
			commentWriter.aayw(writer);
			writer.Flush();
			string target = string.Concat(FilePassRecord.b("", 7), file.wal, FilePassRecord.b("", 7));
			WriteRelationship(relsName, FilePassRecord.b("", 7), target, null);
		}
	}

	/// <summary>
	/// Each entry is numbered by aaxm through Int32Formatter.anrw. Its part is written first, then
	/// its files, then relationships when aaxo is non-empty, then its list object when aaxq is set.
	/// </summary>
	private void WriteNameEntries(ArrayList entries)
	{
		for (int i = 0; i < entries.Count; i++)
		{
			NameEntry entry = (NameEntry)entries[i];
			string partName = FilePassRecord.b("", 11) + Int32Formatter.anrw(entry.aaxm) + FilePassRecord.b("", 11);
			XmlTextWriter writer = XmlPartWriter.xbl(partName, zipStream);
			SheetPartWriter sheetWriter = new SheetPartWriter(entry);
			sheetWriter.kdw(writer);
			writer.Flush();
			WriteEntryFiles(entry);
			if (entry.aaxo.Count != 0)
			{
				WriteEntryRelations(entry);
			}
			if (entry.aaxq != null)
			{
				WriteEntryList(entry);
			}
		}
	}

	/// <summary>
	/// Writes each attached FileEntry and registers its name with builder.skj; an empty list writes
	/// nothing.
	/// </summary>
	private void WriteEntryFiles(NameEntry entry)
	{
		int count = entry.aaxn.Count;
		if (count == 0)
		{
			return;
		}
		for (int i = 0; i < count; i++)
		{
			FileEntry file = (FileEntry)entry.aaxn[i];
			WriteFileEntry(file);
			builder.skj(file.kdd);
		}
	}

	/// <summary>
	/// Same pattern as WriteEntryFiles, but over a FileNode's kcy list.
	/// </summary>
	private void WriteNodeFiles(FileNode node)
	{
		int count = node.kcy.Count;
		if (count == 0)
		{
			return;
		}
		for (int i = 0; i < count; i++)
		{
			FileEntry file = (FileEntry)node.kcy[i];
			WriteFileEntry(file);
			builder.skj(file.kdd);
		}
	}

	/// <summary>
	/// Stores the file's bytes kdc under the prefix plus its name kdd. Callers register that same
	/// kdd with builder.skj.
	/// </summary>
	private void WriteFileEntry(FileEntry file)
	{
		string entryName = FilePassRecord.b("", 14) + file.kdd;
		ArchiveEntry entry = zipStream.avbp(entryName);
		entry.iwl(DateTime.Now);
		zipStream.Write(file.kdc, 0, file.kdc.Length);
		zipStream.Flush();
	}

	/// <summary>
	/// The relationship part takes the same aaxm number as its entry part, so the two names stay
	/// paired.
	/// </summary>
	private void WriteEntryRelations(NameEntry entry)
	{
		int index = entry.aaxm;
		string relsName = FilePassRecord.b("", 16) + Int32Formatter.anrw(index) + FilePassRecord.b("", 16);
		XmlTextWriter writer = XmlPartWriter.xbl(relsName, zipStream);
		XmlSerializer.aayt(writer, entry.aaxo);
		writer.Flush();
	}

	/// <summary>
	/// Writes the list object named by kcn, its relationships when kco is non-empty, and its
	/// registration with builder.skr. It then recurses through WriteNameEntries into kcr, which
	/// ends only when the nested lists have no entries.
	/// </summary>
	private void WriteEntryList(NameEntry entry)
	{
		string partName = FilePassRecord.b("", 4) + entry.aaxq.kcn;
		XmlTextWriter writer = XmlPartWriter.xbl(partName, zipStream);
		ListObjectWriter listWriter = new ListObjectWriter(entry.aaxq);
		listWriter.wdg(writer);
		writer.Flush();
		ArrayList relations = entry.aaxq.kco;
		if (relations != null && relations.Count > 0)
		{
			string relsName = FilePassRecord.b("", 4) + entry.aaxq.kcn + FilePassRecord.b("", 4);
			writer = XmlPartWriter.xbl(relsName, zipStream);
			XmlSerializer.aayt(writer, relations);
			writer.Flush();
		}
		builder.skr(FilePassRecord.b("", 4) + partName, FilePassRecord.b("", 4));
		if (entry.aaxq.kcr.Count == 0)
		{
			return;
		}
		WriteNameEntries(entry.aaxq.kcr);
	}

	/// <summary>
	/// Nothing is written unless gps exists and its adnk relationship list is non-empty. In that
	/// case both the range part and its relationship part, named from adnj, are written.
	/// </summary>
	private void WriteNamedRanges(Document2 document)
	{
		NamedRangeList ranges = document.gps;
		if (ranges == null)
		{
			return;
		}
		if (ranges.adnk == null)
		{
			return;
		}
		if (ranges.adnk.Count == 0)
		{
			return;
		}
		string partName = FilePassRecord.b("", 17) + ranges.adnj;
		XmlTextWriter writer = XmlPartWriter.xbl(partName, zipStream);
		NamedRangeWriter rangeWriter = new NamedRangeWriter(document);
		rangeWriter.xss(writer);
		writer.Flush();
		if (ranges.adnk != null && ranges.adnk.Count > 0)
		{
			string relsName = FilePassRecord.b("", 17) + ranges.adnj + FilePassRecord.b("", 17);
			writer = XmlPartWriter.xbl(relsName, zipStream);
			XmlSerializer.aayt(writer, ranges.adnk);
			writer.Flush();
		}
	}

	/// <summary>
	/// Skipped when gpt.kcm is null. Otherwise writes the list object part named by kcn and the
	/// node's files, and then writes the relationship part only when kco is non-empty.
	/// </summary>
	private void WriteListObject(Document2 document)
	{
		if (document.gpt.kcm == null)
		{
			return;
		}
		string partName = FilePassRecord.b("", 16) + document.gpt.kcn;
		string relsName = FilePassRecord.b("", 16) + document.gpt.kcn + FilePassRecord.b("", 16);
		XmlTextWriter writer = XmlPartWriter.xbl(partName, zipStream);
		ListObjectWriter listWriter = new ListObjectWriter(document.gpt);
		listWriter.wdg(writer);
		writer.Flush();
		WriteNodeFiles(document.gpt);
		if (document.gpt.kco == null)
		{
			return;
		}
		if (document.gpt.kco.Count <= 0)
		{
			return;
		}
		writer = XmlPartWriter.xbl(relsName, zipStream);
		XmlSerializer.aayt(writer, document.gpt.kco);
		writer.Flush();
	}

	/// <summary>
	/// Written only when document.gqu() is true, under the prefix plus gpm.
	/// </summary>
	private void WriteCoreProperties(Document2 document)
	{
		if (!document.gqu())
		{
			return;
		}
		string partName = FilePassRecord.b("", 4) + document.gpm;
		XmlTextWriter writer = XmlPartWriter.xbl(partName, zipStream);
		CorePropertiesWriter propertiesWriter = new CorePropertiesWriter(document);
		propertiesWriter.sor(writer);
		writer.Flush();
	}

	/// <summary>
	/// Skipped when gpn is null or empty. The part is numbered by gpj, and chartsheets have the
	/// name built again in their own branch.
	/// </summary>
	private void WriteDocumentRelations(Document2 document)
	{
		if (document.gpn == null)
		{
			return;
		}
		if (document.gpn.Count == 0)
		{
			return;
		}
		string relsName = FilePassRecord.b("", 15) + Int32Formatter.anrw(document.gpj) + FilePassRecord.b("", 15);
		if (document.gpg.ffe() == CellType.Chartsheet)
		{
			relsName = FilePassRecord.b("", 15) + Int32Formatter.anrw(document.gpj) + FilePassRecord.b("", 15);
		}
		XmlTextWriter writer = XmlPartWriter.xbl(relsName, zipStream);
		XmlSerializer.aayt(writer, document.gpn);
		writer.Flush();
	}

	/// <summary>
	/// Used only for chartsheets, numbered by the document's gpj.
	/// </summary>
	private void WriteAppProperties(Document2 document)
	{
		string partName = FilePassRecord.b("", 17) + Int32Formatter.anrw(document.gpj) + FilePassRecord.b("", 17);
		XmlTextWriter writer = XmlPartWriter.xbl(partName, zipStream);
		AppPropertiesWriter propertiesWriter = new AppPropertiesWriter(document);
		propertiesWriter.azjx(writer);
		writer.Flush();
	}

	/// <summary>
	/// smy must be assigned packUri before sna is called, so that every worksheet writes through
	/// the shared StyleWriterPart that WriteStyles later emits.
	/// </summary>
	private void WriteDocumentPart(Document2 document)
	{
		string partName = FilePassRecord.b("", 1) + Int32Formatter.anrw(document.gpj) + FilePassRecord.b("", 1);
		XmlTextWriter writer = XmlPartWriter.xbl(partName, zipStream);
		DocumentWriter documentWriter = new DocumentWriter(document, builder.six, pwd);
		documentWriter.smy = packUri;
		documentWriter.sna(writer);
		writer.Flush();
	}

	/// <summary>
	/// Serializes builder.siy, the same list that WriteSharedParts checks with builder.skq earlier
	/// in Save.
	/// </summary>
	private void WriteContentList()
	{
		string partName = FilePassRecord.b("", 10);
		XmlTextWriter writer = XmlPartWriter.xbl(partName, zipStream);
		XmlSerializer.aayt(writer, builder.siy);
		writer.Flush();
	}

	/// <summary>
	/// The template part is always written. Relationships are copied only for a loaded package,
	/// from a name derived from the file name of qzv.aqik.
	/// </summary>
	private void WriteTemplate()
	{
		string partName = FilePassRecord.b("", 18);
		XmlTextWriter writer = XmlPartWriter.xbl(partName, zipStream);
		TemplateWriter templateWriter = new TemplateWriter(builder);
		templateWriter.agyd(writer);
		writer.Flush();
		if (appBase.qzv == null)
		{
			return;
		}
		string sourceRels = FilePassRecord.b("", 18) + Path.GetFileName(appBase.qzv.aqik) + FilePassRecord.b("", 18);
		string targetRels = FilePassRecord.b("", 18);
		CopyRelations(sourceRels, targetRels);
	}

	/// <summary>
	/// Written only when appBase.rah is non-null.
	/// </summary>
	private void WriteTheme()
	{
		if (appBase.rah == null)
		{
			return;
		}
		string partName = FilePassRecord.b("", 18);
		XmlTextWriter writer = XmlPartWriter.xbl(partName, zipStream);
		ThemeWriter themeWriter = new ThemeWriter(builder);
		themeWriter.azjq(writer);
		writer.Flush();
	}

	private void WriteCalcChain()
	{
		string partName = FilePassRecord.b("", 1);
		XmlTextWriter writer = XmlPartWriter.xbl(partName, zipStream);
		CalcChainWriter chainWriter = new CalcChainWriter(builder);
		chainWriter.agyt(writer);
		writer.Flush();
	}

	/// <summary>
	/// Emits what packUri collected. Save calls this after WriteDocuments so that every worksheet
	/// has already used the same instance.
	/// </summary>
	private void WriteStyles()
	{
		string partName = FilePassRecord.b("", 12);
		XmlTextWriter writer = XmlPartWriter.xbl(partName, zipStream);
		packUri.agyj(writer);
		writer.Flush();
	}

	private void WriteDataConnections()
	{
		string partName = FilePassRecord.b("", 12);
		XmlTextWriter writer = XmlPartWriter.xbl(partName, zipStream);
		DataConnectionWriter connectionWriter = new DataConnectionWriter(builder);
		connectionWriter.gry(writer);
		writer.Flush();
	}

	/// <summary>
	/// ImageWriter writes its entries straight into the archive, so no XmlTextWriter is created
	/// here.
	/// </summary>
	private void WriteImageParts()
	{
		ImageWriter imageWriter = new ImageWriter(builder);
		imageWriter.xsj(zipStream);
	}

	/// <summary>
	/// A small fixed XML document with a standalone declaration: one root with one attribute and
	/// three text elements. Only WriteSharedParts calls it.
	/// </summary>
	private void WriteInfoPart()
	{
		string partName = FilePassRecord.b("", 17);
		XmlTextWriter writer = XmlPartWriter.xbl(partName, zipStream);
		writer.WriteStartDocument(true);
		writer.WriteStartElement(FilePassRecord.b("", 17));
		writer.WriteAttributeString(FilePassRecord.b("", 17), null, FilePassRecord.b("", 17));
		writer.WriteElementString(FilePassRecord.b("", 17), FilePassRecord.b("", 17));
		writer.WriteElementString(FilePassRecord.b("", 17), FilePassRecord.b("", 17));
		writer.WriteElementString(FilePassRecord.b("", 17), FilePassRecord.b("", 17));
		writer.WriteEndElement();
		writer.WriteEndDocument();
		writer.Flush();
	}

	/// <summary>
	/// A fixed document: a root with two attributes holding one wrapper with eight child elements,
	/// each with one attribute. WriteEndDocument closes the root, because it closes any element
	/// still open.
	/// </summary>
	private void WriteFixedPartA()
	{
		string partName = FilePassRecord.b("", 6);
		XmlTextWriter writer = XmlPartWriter.xbl(partName, zipStream);
		writer.WriteStartDocument(true);
		writer.WriteStartElement(FilePassRecord.b("", 6));
		writer.WriteAttributeString(FilePassRecord.b("", 6), null, FilePassRecord.b("", 6));
		writer.WriteAttributeString(FilePassRecord.b("", 6), FilePassRecord.b("", 6), null, FilePassRecord.b("", 6));
		writer.WriteStartElement(FilePassRecord.b("", 6), null);
		writer.WriteStartElement(FilePassRecord.b("", 6), null);
		writer.WriteAttributeString(FilePassRecord.b("", 6), FilePassRecord.b("", 6));
		writer.WriteEndElement();
		writer.WriteStartElement(FilePassRecord.b("", 6), null);
		writer.WriteAttributeString(FilePassRecord.b("", 6), FilePassRecord.b("", 6));
		writer.WriteEndElement();
		writer.WriteStartElement(FilePassRecord.b("", 6), null);
		writer.WriteAttributeString(FilePassRecord.b("", 6), FilePassRecord.b("", 6));
		writer.WriteEndElement();
		writer.WriteStartElement(FilePassRecord.b("", 6), null);
		writer.WriteAttributeString(FilePassRecord.b("", 6), FilePassRecord.b("", 6));
		writer.WriteEndElement();
		writer.WriteStartElement(FilePassRecord.b("", 6), null);
		writer.WriteAttributeString(FilePassRecord.b("", 6), FilePassRecord.b("", 6));
		writer.WriteEndElement();
		writer.WriteStartElement(FilePassRecord.b("", 6), null);
		writer.WriteAttributeString(FilePassRecord.b("", 6), FilePassRecord.b("", 6));
		writer.WriteEndElement();
		writer.WriteStartElement(FilePassRecord.b("", 6), null);
		writer.WriteAttributeString(FilePassRecord.b("", 6), FilePassRecord.b("", 6));
		writer.WriteEndElement();
		writer.WriteStartElement(FilePassRecord.b("", 6), null);
		writer.WriteAttributeString(FilePassRecord.b("", 6), FilePassRecord.b("", 6));
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndDocument();
		writer.Flush();
	}

	/// <summary>
	/// Same layout as WriteFixedPartA, but the wrapper holds a single child element.
	/// </summary>
	private void WriteFixedPartB()
	{
		string partName = FilePassRecord.b("", 12);
		XmlTextWriter writer = XmlPartWriter.xbl(partName, zipStream);
		writer.WriteStartDocument(true);
		writer.WriteStartElement(FilePassRecord.b("", 12));
		writer.WriteAttributeString(FilePassRecord.b("", 12), null, FilePassRecord.b("", 12));
		writer.WriteAttributeString(FilePassRecord.b("", 12), FilePassRecord.b("", 12), null, FilePassRecord.b("", 12));
		writer.WriteStartElement(FilePassRecord.b("", 12), null);
		writer.WriteStartElement(FilePassRecord.b("", 12), null);
		writer.WriteAttributeString(FilePassRecord.b("", 12), FilePassRecord.b("", 12));
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndDocument();
		writer.Flush();
	}

	/// <summary>
	/// Same layout as WriteFixedPartA, but the wrapper holds eleven child elements.
	/// </summary>
	private void WriteFixedPartC()
	{
		string partName = FilePassRecord.b("", 3);
		XmlTextWriter writer = XmlPartWriter.xbl(partName, zipStream);
		writer.WriteStartDocument(true);
		writer.WriteStartElement(FilePassRecord.b("", 3));
		writer.WriteAttributeString(FilePassRecord.b("", 3), null, FilePassRecord.b("", 3));
		writer.WriteAttributeString(FilePassRecord.b("", 3), FilePassRecord.b("", 3), null, FilePassRecord.b("", 3));
		writer.WriteStartElement(FilePassRecord.b("", 3), null);
		writer.WriteStartElement(FilePassRecord.b("", 3), null);
		writer.WriteAttributeString(FilePassRecord.b("", 3), FilePassRecord.b("", 3));
		writer.WriteEndElement();
		writer.WriteStartElement(FilePassRecord.b("", 3), null);
		writer.WriteAttributeString(FilePassRecord.b("", 3), FilePassRecord.b("", 3));
		writer.WriteEndElement();
		writer.WriteStartElement(FilePassRecord.b("", 3), null);
		writer.WriteAttributeString(FilePassRecord.b("", 3), FilePassRecord.b("", 3));
		writer.WriteEndElement();
		writer.WriteStartElement(FilePassRecord.b("", 3), null);
		writer.WriteAttributeString(FilePassRecord.b("", 3), FilePassRecord.b("", 3));
		writer.WriteEndElement();
		writer.WriteStartElement(FilePassRecord.b("", 3), null);
		writer.WriteAttributeString(FilePassRecord.b("", 3), FilePassRecord.b("", 3));
		writer.WriteEndElement();
		writer.WriteStartElement(FilePassRecord.b("", 3), null);
		writer.WriteAttributeString(FilePassRecord.b("", 3), FilePassRecord.b("", 3));
		writer.WriteEndElement();
		writer.WriteStartElement(FilePassRecord.b("", 3), null);
		writer.WriteAttributeString(FilePassRecord.b("", 3), FilePassRecord.b("", 3));
		writer.WriteEndElement();
		writer.WriteStartElement(FilePassRecord.b("", 3), null);
		writer.WriteAttributeString(FilePassRecord.b("", 3), FilePassRecord.b("", 3));
		writer.WriteEndElement();
		writer.WriteStartElement(FilePassRecord.b("", 3), null);
		writer.WriteAttributeString(FilePassRecord.b("", 3), FilePassRecord.b("", 3));
		writer.WriteEndElement();
		writer.WriteStartElement(FilePassRecord.b("", 3), null);
		writer.WriteAttributeString(FilePassRecord.b("", 3), FilePassRecord.b("", 3));
		writer.WriteEndElement();
		writer.WriteStartElement(FilePassRecord.b("", 3), null);
		writer.WriteAttributeString(FilePassRecord.b("", 3), FilePassRecord.b("", 3));
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndDocument();
		writer.Flush();
	}

	/// <summary>
	/// Writes nothing when any linked range of a loaded package has an admo containing the searched
	/// string. Otherwise it writes only when builder.siy has the matching entry or
	/// builder.siu.rbv() is non-empty.
	/// </summary>
	private void WriteSharedParts()
	{
		SheetContext context = appBase.qzv;
		if (context != null)
		{
			ArrayList ranges = context.aqip;
			IEnumerator enumerator = ranges.GetEnumerator();
			// This mirrors what foreach expands to: the enumerator is disposed even when the early
			// return leaves the loop.
			try
			{
				while (enumerator.MoveNext())
				{
					LinkedRange range = (LinkedRange)enumerator.Current;
					if (range.admo.IndexOf(FilePassRecord.b("", 11)) != -1)
					{
						return;
					}
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}
		bool hasEntry = builder.skq(builder.siy, FilePassRecord.b("", 11));
		ExtensionList extensions = builder.siu.rbv();
		if (extensions.Count == 0 && !hasEntry)
		{
			return;
		}
		string partName = FilePassRecord.b("", 11);
		XmlTextWriter writer = XmlPartWriter.xbl(partName, zipStream);
		SharedStringsWriter sharedStringsWriter = new SharedStringsWriter(builder);
		sharedStringsWriter.son(writer);
		writer.Flush();
		WriteInfoPart();
		partName = FilePassRecord.b("", 11);
		writer = XmlPartWriter.xbl(partName, zipStream);
		StylesWriter stylesWriter = new StylesWriter(builder);
		stylesWriter.abaa(writer);
		writer.Flush();
		WriteFixedPartA();
		WriteFixedPartB();
		WriteFixedPartC();
		// Each of the three relationship parts below gets a fresh one-element list with a new
		// NameReference whose awec, awed and awee are set directly.
		ArrayList relations = new ArrayList();
		NameReference reference = new NameReference();
		reference.awec = FilePassRecord.b("", 11);
		reference.awed = FilePassRecord.b("", 11);
		reference.awee = FilePassRecord.b("", 11);
		relations.Add(reference);
		string relsName = FilePassRecord.b("", 11);
		writer = XmlPartWriter.xbl(relsName, zipStream);
		XmlSerializer.aayt(writer, relations);
		writer.Flush();
		relations = new ArrayList();
		reference = new NameReference();
		reference.awec = FilePassRecord.b("", 11);
		reference.awed = FilePassRecord.b("", 11);
		reference.awee = FilePassRecord.b("", 11);
		relations.Add(reference);
		relsName = FilePassRecord.b("", 11);
		writer = XmlPartWriter.xbl(relsName, zipStream);
		XmlSerializer.aayt(writer, relations);
		writer.Flush();
		relations = new ArrayList();
		reference = new NameReference();
		reference.awec = FilePassRecord.b("", 11);
		reference.awed = FilePassRecord.b("", 11);
		reference.awee = FilePassRecord.b("", 11);
		relations.Add(reference);
		relsName = FilePassRecord.b("", 11);
		writer = XmlPartWriter.xbl(relsName, zipStream);
		XmlSerializer.aayt(writer, relations);
		writer.Flush();
	}

	/// <summary>
	/// Written only when builder.slc() is true.
	/// </summary>
	private void WriteSignatures()
	{
		if (!builder.slc())
		{
			return;
		}
		string partName = FilePassRecord.b("", 9);
		XmlTextWriter writer = XmlPartWriter.xbl(partName, zipStream);
		SignatureWriter schema = new SignatureWriter(builder);
		schema.alcs(writer);
		writer.Flush();
	}

	private void WriteScenarios()
	{
		string partName = FilePassRecord.b("", 13);
		XmlTextWriter writer = XmlPartWriter.xbl(partName, zipStream);
		ScenarioWriter scenarioWriter = new ScenarioWriter(builder);
		scenarioWriter.anzm(writer);
		writer.Flush();
	}

	private void WriteProperties()
	{
		string partName = FilePassRecord.b("", 6);
		XmlTextWriter writer = XmlPartWriter.xbl(partName, zipStream);
		DocumentPropertiesWriter propertiesWriter = new DocumentPropertiesWriter(builder);
		propertiesWriter.WriteDocumentProperties(writer);
		writer.Flush();
	}

	/// <summary>
	/// XmlSerializer.aays takes the builder first and the writer second, unlike aayt.
	/// </summary>
	private void WriteSerializedPart()
	{
		string partName = FilePassRecord.b("", 18);
		XmlTextWriter writer = XmlPartWriter.xbl(partName, zipStream);
		XmlSerializer.aays(builder, writer);
		writer.Flush();
	}

	/// <summary>
	/// The last part Save writes before avcl is called on the archive.
	/// </summary>
	private void WriteWorkbookPart()
	{
		XmlTextWriter writer = XmlPartWriter.xbl(FilePassRecord.b("", 18), zipStream);
		WorkbookPartWriter workbookWriter = new WorkbookPartWriter(builder);
		workbookWriter.ajnf(writer);
		writer.Flush();
	}

	/// <summary>
	/// The part comes from builder.siu.ras().htz() and is skipped when that list is null or empty.
	/// </summary>
	private void WriteUnknownParts()
	{
		UnknownPartList parts = builder.siu.ras().htz();
		if (parts == null)
		{
			return;
		}
		if (parts.Count == 0)
		{
			return;
		}
		string partName = FilePassRecord.b("", 11);
		XmlTextWriter writer = XmlPartWriter.xbl(partName, zipStream);
		CustomXmlWriter customWriter = new CustomXmlWriter(builder);
		customWriter.ajnb(writer);
		writer.Flush();
	}

	/// <summary>
	/// Copies every source entry under the prefix unchanged, except those whose file name
	/// appBase.qzv.aqiv accepts. qzv is dereferenced without a check, which holds because only
	/// CopyStandardParts calls this, after its own qzv test.
	/// </summary>
	private void CopyUnknownEntries()
	{
		if (listing == null)
		{
			return;
		}
		string prefix = FilePassRecord.b("", 7);
		IEnumerator enumerator = listing.GetEnumerator();
		while (enumerator.MoveNext())
		{
			ArchiveEntry entry = (ArchiveEntry)enumerator.Current;
			if (!entry.ixm().StartsWith(prefix))
			{
				continue;
			}
			if (appBase.qzv.aqiv(Path.GetFileName(entry.ixm())))
			{
				continue;
			}
			CopyEntry(entry, entry.ixm());
		}
	}

	/// <summary>
	/// Copies the aqih part and its relationship part to fixed names, then copies whatever target
	/// aqiw resolves.
	/// </summary>
	private void CopyExternalWorkbook()
	{
		string workbookName = appBase.qzv.aqih;
		CopyPart(workbookName, FilePassRecord.b("", 0));
		CopyPart(FilePassRecord.b("", 0) + Path.GetFileName(workbookName) + FilePassRecord.b("", 0), FilePassRecord.b("", 0));
		ExternalLink link = appBase.qzv.aqiw(FilePassRecord.b("", 0));
		if (link == null)
		{
			return;
		}
		string target = link.ajkn;
		// Exact-name matching in CopyParts needs the target in the listing's form, so a leading
		// slash is removed; "/x/y" becomes "x/y". An empty target makes target[0] throw.
		if (target[0] == '/')
		{
			target = target.Substring(1);
		}
		CopyPart(target, target);
	}

	/// <summary>
	/// Runs only for a loaded package. It copies source parts by prefix, two of them only when
	/// hys() or rbc() allow it, plus one by exact name, and finally the unknown entries and the
	/// linked ranges.
	/// </summary>
	private void CopyStandardParts()
	{
		if (appBase.qzv == null)
		{
			return;
		}
		CopyXmlParts(FilePassRecord.b("", 18));
		CopyXmlParts(FilePassRecord.b("", 18));
		if (appBase.rak().hys())
		{
			CopyXmlParts(FilePassRecord.b("", 18));
		}
		CopyXmlParts(FilePassRecord.b("", 18));
		if (appBase.rbc())
		{
			CopyXmlParts(FilePassRecord.b("", 18));
		}
		CopyXmlParts(FilePassRecord.b("", 18));
		CopyXmlParts(FilePassRecord.b("", 18));
		CopyXmlParts(FilePassRecord.b("", 18));
		CopyXmlParts(FilePassRecord.b("", 18));
		CopyPart(FilePassRecord.b("", 18), FilePassRecord.b("", 18));
		CopyXmlParts(FilePassRecord.b("", 18));
		CopyUnknownEntries();
		CopyLinkedRanges();
	}

	/// <summary>
	/// Each range is copied from admo to admp, and its relationship part is copied between the
	/// names Int32Formatter.anto derives from those two paths.
	/// </summary>
	private void CopyLinkedRanges()
	{
		if (appBase.qzv == null)
		{
			return;
		}
		if (appBase.qzv.aqip.Count == 0)
		{
			return;
		}
		ArrayList ranges = appBase.qzv.aqip;
		for (int i = 0; i < ranges.Count; i++)
		{
			LinkedRange range = (LinkedRange)ranges[i];
			CopyPart(range.admo, range.admp);
			string sourceRels = Int32Formatter.anto(range.admo);
			string targetRels = Int32Formatter.anto(range.admp);
			CopyRelations(sourceRels, targetRels);
		}
	}

	/// <summary>
	/// Relationships are read from the source through ObjectConverter.wcx and passed to qzv.aqis
	/// before serialization, so any change aqis makes to the list is what gets written. A missing
	/// listing or source part writes nothing.
	/// </summary>
	private void CopyRelations(string sourceName, string targetName)
	{
		if (listing == null)
		{
			return;
		}
		if (listing.irf(sourceName, true) == -1)
		{
			return;
		}
		XmlTextReader reader = PartStreamOpener.ajky(listing, sourceName);
		ArrayList relations = ObjectConverter.wcx(reader);
		reader.Close();
		appBase.qzv.aqis((ICollection)relations);
		XmlTextWriter writer = XmlPartWriter.xbl(targetName, zipStream);
		XmlSerializer.aayt(writer, relations);
		writer.Flush();
	}

	/// <summary>
	/// Prefix mode: every source entry starting with prefix is copied under its own name.
	/// </summary>
	private void CopyXmlParts(string prefix)
	{
		CopyParts(prefix, prefix, true);
	}

	private void CopyPart(string sourceName, string targetName)
	{
		CopyParts(sourceName, targetName, false);
	}

	/// <summary>
	/// Exact-name mode: every entry whose name equals sourceName is copied to targetName.
	/// </summary>
	private void CopyParts(string sourceName, string targetName, bool matchPrefix)
	{
		CopyParts(sourceName, targetName, matchPrefix, null);
	}

	/// <summary>
	/// Scans the whole listing. In prefix mode targetName is replaced by each matching entry's own
	/// name, so the passed target is ignored. Entries containing exclude, and entries for which
	/// iyb() is true, are skipped.
	/// </summary>
	private void CopyParts(string sourceName, string targetName, bool matchPrefix, string exclude)
	{
		if (listing == null)
		{
			return;
		}
		IEnumerator enumerator = listing.GetEnumerator();
		while (enumerator.MoveNext())
		{
			ArchiveEntry entry = (ArchiveEntry)enumerator.Current;
			if (matchPrefix)
			{
				if (!entry.ixm().StartsWith(sourceName))
				{
					continue;
				}
			}
			else if (entry.ixm() != sourceName)
			{
				continue;
			}
			if (exclude != null && entry.ixm().IndexOf(exclude) != -1)
			{
				continue;
			}
			if (matchPrefix)
			{
				targetName = entry.ixm();
			}
			if (entry.iyb())
			{
				continue;
			}
			// Targets with this ending are parsed and written again through CopyRelations. All
			// others are copied byte for byte.
			if (targetName.EndsWith(FilePassRecord.b("", 19)))
			{
				CopyRelations(entry.ixm(), targetName);
			}
			else
			{
				CopyEntry(entry, targetName);
			}
		}
	}

	/// <summary>
	/// Streams the source in 1024-byte chunks. The final Read returning 0 writes zero bytes and
	/// ends the loop, so empty entries still get created.
	/// </summary>
	private void CopyEntry(ArchiveEntry source, string targetName)
	{
		ArchiveEntry entry = zipStream.avbp(targetName);
		entry.iwl(DateTime.Now);
		byte[] buffer = new byte[1024];
		int read = 0;
		Stream stream = listing.ire(source);
		do
		{
			read = stream.Read(buffer, 0, buffer.Length);
			zipStream.Write(buffer, 0, read);
		}
		while (read > 0);
		zipStream.Flush();
	}

	/// <summary>
	/// ras().hsn() runs first. For a loaded package, anwo is called before anwn is read into
	/// listing. An empty builder.siw throws before the ArchiveWriter exists, so nothing is written
	/// to streamOut.
	/// </summary>
	private void Prepare()
	{
		appBase.ras().hsn();
		if (appBase.qzv != null && appBase.qzv.aqie != null)
		{
			appBase.qzv.aqie.anwo();
			listing = appBase.qzv.aqie.anwn;
		}
		builder = new BookContext(appBase, listing, isCompact, excelVer);
		if (builder.siw.Count == 0)
		{
			throw new FormulaException(ErrorCode.InvalidWorkbook, FilePassRecord.b("", 8));
		}
		zipStream = new ArchiveWriter(streamOut);
		// Both avbp overloads taking ZipOptions.Deflate and ZipMode.Default are applied before any
		// entry is added.
		zipStream.avbp(ZipOptions.Deflate);
		zipStream.avbp(ZipMode.Default);
	}
}
