/*
 * Opens a package archive, either supplied or built from a stream, and reads its XML parts one
 * after another into a shared RecordTable2. The order is fixed: the lookup table comes first, then
 * properties, record parts and sheets. Unless options.mxs() is true, it goes on to media,
 * comments, element counts and the per-entry parts. The lookup table that ReadLookupTable installs
 * is the one that ReadMedia and ProcessSheetParts later query. The counter filled by
 * ReadElementCounts is later handed to every PartRelationshipWriter.
 */
using System;
using System.Collections;
using System.Xml;
using System.IO;

internal partial class WorkbookWriter2
{
	/// <summary>
	/// Receives a FileIndex in afna at the start of Write; the full path clears it again at the
	/// end.
	/// </summary>
	private EvaluationContext context;

	/// <summary>
	/// Used only when no archive was given; OpenPackage builds the archive from it.
	/// </summary>
	private Stream stream;

	private RecordTable2 table;

	private PackageArchive archive;

	/// <summary>
	/// Set only when the element-count part exists; ProcessSheetParts creates an empty one
	/// otherwise.
	/// </summary>
	private ElementCounter counter;

	/// <summary>
	/// IsIncluded and ProcessSheetPartCore treat a null value as "include everything" and "mzp
	/// true".
	/// </summary>
	private ParseOptions options;

	internal static void Save(EvaluationContext context, Stream stream, ParseOptions options)
	{
		WorkbookWriter2 writer = new WorkbookWriter2(context, stream, options);
		writer.Write();
	}

	internal static void Save(EvaluationContext context, PackageArchive archive, ParseOptions options)
	{
		WorkbookWriter2 writer = new WorkbookWriter2(context, archive, options);
		writer.Write();
	}

	/// <summary>
	/// Leaves archive null so that OpenPackage opens it from the stream.
	/// </summary>
	internal WorkbookWriter2(EvaluationContext context, Stream stream, ParseOptions options)
	{
		this.context = context;
		this.stream = stream;
		table = new RecordTable2(context);
		this.options = options;
	}

	internal WorkbookWriter2(EvaluationContext context, PackageArchive archive, ParseOptions options)
	{
		this.context = context;
		this.archive = archive;
		table = new RecordTable2(context);
		this.options = options;
	}

	/// <summary>
	/// If options.mxs() is true, the run stops after the sheets, so afna stays set and
	/// archive.goi() is not called.
	/// </summary>
	internal void Write()
	{
		OpenPackage();
		CreateFileIndex();
		ReadLookupTable();
		ReadProperties();
		ReadRecordParts();
		ReadSheets();
		if (!options.mxs())
		{
			ReadMedia();
			ReadComments();
			ReadElementCounts();
			ProcessSheetParts();
			context.afna = null;
			archive.goi();
		}
	}

	/// <summary>
	/// Uses table.aypp as the part name when it is set, and retries with a second name if no reader
	/// comes back.
	/// </summary>
	private void ReadProperties()
	{
		PropertiesWriter writer = null;
		XmlTextReader xmlTextReader = null;
		string a = "";
		string a2 = "";
		if (table.aypp != null)
		{
			a = table.aypp;
		}
		writer = new PropertiesWriter(table, archive);
		xmlTextReader = OpenXmlReader(archive, a);
		if (xmlTextReader == null)
		{
			xmlTextReader = OpenXmlReader(archive, a2);
		}
		writer.afae(xmlTextReader);
		xmlTextReader.Close();
	}

	/// <summary>
	/// For each PartInfo, a companion part is parsed into a hashtable when the archive has it;
	/// otherwise null is passed to XmlRecordReader.
	/// </summary>
	private void ReadRecordParts()
	{
		ArrayList ayps = table.ayps;
		if (ayps.Count == 0)
		{
			return;
		}
		for (int i = 0; i < ayps.Count; i++)
		{
			PartInfo part = (PartInfo)ayps[i];
			while (part.anku.StartsWith(""))
			{
				part.anku = part.anku.Substring(4);
			}
			string text = "" + part.anku;
			// Builds the companion part's name from the directory and the file name of anku.
			string a = "" + Path.GetDirectoryName(part.anku) + "" + Path.GetFileName(part.anku) + "";
			Hashtable hashtable = null;
			// Throughout this class, a gnf result of -1 is treated as "part not present".
			if (archive.gnf(a, true) != -1)
			{
				XmlTextReader xmlTextReader = OpenXmlReader(archive, a);
				hashtable = PartParser.nao(xmlTextReader);
				xmlTextReader.Close();
			}
			XmlTextReader reader = OpenXmlReader(archive, text);
			XmlRecordReader recordReader = new XmlRecordReader(table, hashtable);
			recordReader.ReadDocument(reader);
			reader.Close();
		}
	}

	private void CreateFileIndex()
	{
		context.afna = new FileIndex(context);
	}

	/// <summary>
	/// Any failure, including one raised inside the try, is replaced by a RecordException with
	/// eStatusErrorOccurred, and the inner exception is dropped.
	/// </summary>
	private void OpenPackage()
	{
		string text = "";
		try
		{
			if (archive == null)
			{
				archive = PackageArchive.gmp(stream);
			}
			if (archive.gnf(text, true) == -1)
			{
				throw new RecordException(ErrorCode.eStatusErrorOccurred, "");
			}
		}
		catch
		{
			throw new RecordException(ErrorCode.eStatusErrorOccurred, "");
		}
	}

	private void ReadSheets()
	{
		string a = "";
		SheetReader obj = new SheetReader(table);
		XmlTextReader reader = OpenXmlReader(archive, a);
		obj.ReadSheet(reader);
		reader.Close();
	}

	private void ReadLookupTable()
	{
		string text = "";
		XmlTextReader xmlTextReader = OpenXmlReader(archive, text);
		Hashtable ht = PartParser.nao(xmlTextReader);
		// Later lookups through GetLookupTable see this hashtable.
		table.ReplaceLookupTable(ht);
		xmlTextReader.Close();
	}

	private void ReadMedia()
	{
		string text = null;
		// Returns quietly when the lookup table yields no entry.
		CellInfo3 obj = PartParser.nao(table.GetLookupTable(), "");
		if (obj == null)
		{
			return;
		}
		text = "" + Path.GetFileName(obj.absa);
		if (archive.gnf(text, true) != -1)
		{
			PackagePart reader = archive.gnp(text);
			Stream input = archive.gnf(reader);
			XmlDocument xmlDocument = XmlNodeHelper.bayd(input);
			input.Close();
			MediaRelationshipWriter writer = new MediaRelationshipWriter(table, text);
			writer.phd(xmlDocument);
		}
	}

	/// <summary>
	/// The same part is read twice with fresh readers, since an XmlTextReader only moves forward:
	/// pht reads the first pass and phu the second.
	/// </summary>
	private void ReadComments()
	{
		string a = "";
		CommentWriter writer = new CommentWriter(table);
		XmlTextReader xmlTextReader = OpenXmlReader(archive, a);
		writer.pht(xmlTextReader);
		xmlTextReader.Close();
		xmlTextReader = OpenXmlReader(archive, a);
		writer.phu(xmlTextReader);
		xmlTextReader.Close();
	}

	private void ReadElementCounts()
	{
		string a = "";
		if (archive.gnf(a, true) == -1)
		{
			return;
		}
		counter = new ElementCounter(table);
		XmlTextReader reader = OpenXmlReader(archive, a);
		counter.sbl(reader);
		reader.Close();
	}

	/// <summary>
	/// Each PathResolver is matched to its CellInfo3 by BasePath. It is processed only when absa
	/// passes the IndexOf test and IsIncluded accepts it.
	/// </summary>
	private void ProcessSheetParts()
	{
		if (counter == null)
		{
			counter = new ElementCounter(table);
		}
		Hashtable lookup = table.GetLookupTable();
		IEnumerator enumerator = table.GetEntries().Values.GetEnumerator();
		while (enumerator.MoveNext())
		{
			PathResolver resolver = (PathResolver)enumerator.Current;
			CellInfo3 obj = (CellInfo3)lookup[resolver.BasePath];
			string text = Path.GetFileName(obj.absa);
			if (obj.absa.IndexOf("") != -1 && IsIncluded(resolver))
			{
				ProcessSheetPart(resolver, text);
			}
		}
	}

	/// <summary>
	/// When mxn is set it alone decides and mxo is ignored. For example, mxn = {2} rejects a Level
	/// 3 resolver even if its root directory is listed in mxo. Otherwise the mxo names are compared
	/// case-insensitively and null entries are skipped.
	/// </summary>
	private bool IsIncluded(PathResolver resolver)
	{
		if (options == null)
		{
			return true;
		}
		if (options.mxn != null)
		{
			for (int i = 0; i < options.mxn.Length; i++)
			{
				if (resolver.Level == options.mxn[i])
				{
					return true;
				}
			}
			return false;
		}
		if (options.mxo == null)
		{
			return true;
		}
		for (int j = 0; j < options.mxo.Length; j++)
		{
			string text = options.mxo[j];
			if (text != null && resolver.RootDirectory.lns().ToLower() == text.ToLower())
			{
				return true;
			}
		}
		return false;
	}

	private void ProcessSheetPart(PathResolver resolver, string fileName)
	{
		ProcessSheetPartCore(resolver, fileName);
	}

	private void ProcessSheetPartCore(PathResolver resolver, string fileName)
	{
		bool mzp = true;
		if (options != null)
		{
			mzp = options.mxt();
		}
		string a = "" + fileName;
		PartRelationshipWriter obj = new PartRelationshipWriter(table, resolver, mzp);
		XmlTextReader reader = OpenXmlReader(archive, a);
		// The counter must be attached before pgu consumes the reader.
		obj.pgw(counter);
		obj.pgu(reader);
		reader.Close();
	}

	/// <summary>
	/// Every part read in this class goes through this one helper.
	/// </summary>
	internal static XmlTextReader OpenXmlReader(PackageArchive archive, string name)
	{
		return ReaderHelper.mzb(archive, name);
	}
}
