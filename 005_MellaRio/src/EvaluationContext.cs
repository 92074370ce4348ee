/*
 * Holds one workbook's state: calendar model, sheet collection, palette, options and paths. It
 * drives loading, saving, recalculation and conversion of stored references. Loading either takes
 * a format from the options or detects one, may decrypt a container, calls ResetVersion to fix the
 * version, and then hands the stream to a format-specific reader. Saving maps the requested mode
 * to a version, converts page order when that changes, and writes directly or through an encrypted
 * container. Version changes go through ResolvePageOrder and SwitchPageOrder, which rewrite stored
 * formula bytes between Legacy and Extended forms. The isDirty flag, recalcEngine and
 * dependencyTracker together decide whether recalculation runs incrementally or over every cell.
 */
using System;

using System.Collections;

using System.Drawing;

using System.IO;

using System.Text;

using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Spreadsheet.Collections;


internal class EvaluationContext
{
	/// <summary>
	/// Compared with the first eight bytes of a stream read as a little-endian Int64; on a match,
	/// the explicit OpenXml and BinaryPackage load paths decrypt the stream as a container before
	/// loading it.
	/// </summary>
	private const long CompoundFileSignature = -2226271756974174256L;

	private CalendarContext model;

	private MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting;

	private SheetContext3 sheets;

	/// <summary>
	/// Chooses the recalculation path in RenderWithOptions: when set, only the cells queued in
	/// recalcEngine are recalculated. Flush and ResetState clear it and flush both trackers.
	/// </summary>
	internal bool isDirty;

	/// <summary>
	/// Set by LoadDocument to the loaded package. IsReady, HasCalcChain and HasSheetData fall back
	/// on it when the sheet container lacks the streams they look for.
	/// </summary>
	internal FileIndex documentHolder;

	private EncryptionMode formatMode;

	private BaseOptions saveOptions;

	/// <summary>
	/// Set by SetColor and SetPalette; only ResetVersion without kept content clears it, Clear does
	/// not.
	/// </summary>
	internal bool hasCustomPalette = false;

	private string folderPath;

	internal SheetBuilder sheetBuilder;

	public CalendarContext Model
	{
		get
		{
			return this.model;
		}
		set
		{
			this.model = value;
		}
	}

	public MellaRio.Core.Converter.Exporting.EMF.ConverterSetting Setting
	{
		get
		{
			return this.setting;
		}
		set
		{
			this.setting = value;
		}
	}

	/// <summary>
	/// Queue of dirty cells walked by the incremental path of RenderWithOptions; Flush and
	/// ResetState flush its dependents.
	/// </summary>
	internal DirtyTracker recalcEngine = new DirtyTracker();

	internal DependencyTracker dependencyTracker = new DependencyTracker();

	private string currentPath = "";

	/// <summary>
	/// Passed to every CryptoSession created when saving encrypted output; Clear restores it to
	/// 128.
	/// </summary>
	private int chunkSize = 128;

	internal PaletteHolder paletteHolder = new PaletteHolder();

	/// <summary>
	/// Starts as Xlsx with writeMode Extended; constructors that call SetVersion overwrite both
	/// before the model is built.
	/// </summary>
	internal Connection compatibilityVersion = Connection.Xlsx;

	private PageOrder writeMode = PageOrder.Extended;

	private Hashtable namedValues = new Hashtable();

	private EnableFlag encryption;

	private ExtensionList customProperties;

	private string documentTitle;

	/// <summary>
	/// Builds an empty workbook in Biff8 form, which ResolvePageOrder maps to Legacy page order.
	/// </summary>
	public EvaluationContext()
	{
		this.SetVersion(Connection.Biff8);
		this.model = new CalendarContext(this, CalendarSetting.Default);
		this.sheets = new SheetContext3(this);
	}

	/// <summary>
	/// The model and sheets built here are replaced by LoadFile, which creates its own from the
	/// options; only the version and page order set here carry over.
	/// </summary>
	public EvaluationContext(string fileName, Connection version)
	{
		this.SetVersion(version);
		this.model = new CalendarContext(this, CalendarSetting.Default);
		this.sheets = new SheetContext3(this);
		this.LoadFile(fileName, new LoadOptions());
	}

	/// <summary>
	/// No SetVersion here, so version and page order keep their field initializers (Xlsx, Extended)
	/// until the loader calls ResetVersion.
	/// </summary>
	public EvaluationContext(string fileName)
	{
		this.LoadFile(fileName, new LoadOptions());
	}

	/// <summary>
	/// resetModel true makes LoadStream build the model and sheet collection, since none exist yet.
	/// </summary>
	public EvaluationContext(Stream stream)
	{
		this.LoadStream(stream, new LoadOptions(), true);
	}

	public EvaluationContext(string fileName, LoadOptions options)
	{
		this.LoadFile(fileName, options);
	}

	public EvaluationContext(Stream stream, LoadOptions options)
	{
		this.LoadStream(stream, options, true);
	}

	/// <summary>
	/// Looks the key up in the model's custom-name table and returns the mapped string, or the key
	/// itself when no entry exists; for example, a key with no mapping comes back unchanged.
	/// </summary>
	internal string ResolveKey(string key)
	{
		if (this.Model.GetOrCreateCustomNames()[key] == null)
		{
			return key;
		}
		return (string)this.Model.GetOrCreateCustomNames()[key];
	}

	/// <summary>
	/// Resets paths, sheets, model, package holder, format mode, chunk size, trackers and save
	/// options. Palette, version, page order and encryption flag are left as they were.
	/// </summary>
	internal void Clear()
	{
		this.currentPath = "";
		this.folderPath = null;
		// The old sheet collection gets its tdv call before being dropped and replaced.
		this.sheets.tdv();
		this.sheets = null;
		this.model = new CalendarContext(this, CalendarSetting.Default);
		this.sheets = new SheetContext3(this);
		this.documentHolder = null;
		this.formatMode = EncryptionMode.None;
		this.chunkSize = 128;
		this.ResetState();
		this.saveOptions = null;
	}

	/// <summary>
	/// Called after each save whose options do not request clearing; it has no effect.
	/// </summary>
	internal void Touch()
	{
	}

	/// <summary>
	/// With keepContent true, only the version, page order and model are reset, so data already
	/// read survives. Otherwise paths, sheets, package holder, palette and trackers are reset as
	/// well.
	/// </summary>
	private void ResetVersion(Connection version, bool keepContent)
	{
		if (keepContent)
		{
			this.SetVersion(version);
			this.model.Reset(version, this.writeMode, true);
			return;
		}
		this.saveOptions = null;
		this.currentPath = "";
		this.folderPath = null;
		this.sheets = new SheetContext3(this);
		this.SetVersion(version);
		this.model.Reset(version, this.writeMode, false);
		this.documentHolder = null;
		this.paletteHolder = new PaletteHolder();
		this.hasCustomPalette = false;
		this.ResetState();
	}

	/// <summary>
	/// Differs from ResetState only in calling RebuildIndex before flushing the trackers.
	/// </summary>
	internal void Flush()
	{
		this.RebuildIndex();
		if (this.isDirty)
		{
			this.isDirty = false;
			this.recalcEngine.FlushDependents();
			this.dependencyTracker.xnl();
		}
	}

	internal void ResetState()
	{
		if (this.isDirty)
		{
			this.isDirty = false;
			this.recalcEngine.FlushDependents();
			this.dependencyTracker.xnl();
		}
	}

	internal void RebuildIndex()
	{
		// Returns early when GetUseAbsolute is set, when an earlier run already set IsRightToLeft,
		// or when page order is not Extended.
		if (this.Model.GetUseAbsolute() || this.Model.IsRightToLeft || this.WriteMode != PageOrder.Extended)
		{
			return;
		}
		for (int i = 0; i < this.Sheets.Count; i++)
		{
			CellGrid grid = this.Sheets.tco(i).lnm();
			IEnumerator rows = grid.EnumerateCells();
			while (rows.MoveNext())
			{
				CellInfo4 row = (CellInfo4)rows.Current;
				IEnumerator cells = row.akcs();
				while (cells.MoveNext())
				{
					CellValue8 cell = (CellValue8)cells.Current;
					// Only formulas whose agah is null are rewritten, from their agai data,
					// through the sheet collection's writer.
					if (cell.HasFormula() && cell.Formula().agah == null)
					{
						this.Sheets.tds().WriteFormula(cell, cell.Formula().agai, 0, false);
					}
				}
			}
		}
		// Marks the rebuild as done so later calls stop at the guard above.
		this.Model.IsRightToLeft = true;
	}

	private void LoadFile(string fileName, LoadOptions options)
	{
		// Same option setup as LoadStream, except that SetViewLocale is not called here.
		this.model = new CalendarContext(this, options.apoj());
		this.sheets = new SheetContext3(this);
		this.Model.SetReferenceText(options.apob());
		this.Model.SetUseAbsolute(options.apoc());
		this.Model.SetShowOutline(options.apoh());
		if (options.apnt)
		{
			this.Model.SetActiveSheetIndex(options.apom());
		}
		if (options.apnu)
		{
			this.Model.SetIsTracking(options.apoi());
		}
		this.model.IsSelected = options.apof();
		this.model.IsDirtyFlag = options.apol();
		this.encryption = options.apon();
		Stream stream = null;
		try
		{
			// FileShare.ReadWrite lets the file open while another process has it open for
			// writing.
			stream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
			// An empty file returns here; the finally block still closes the stream, but SetPath
			// is skipped, so CurrentPath keeps its previous value.
			if (stream.Length == 0L)
			{
				return;
			}
			if (options.apoa() != ReferenceKind2.Auto)
			{
				this.LoadStream(stream, options, false);
			}
			else
			{
				bool recognized = false;
				int code = 0;
				// bbjf detects the format from the name and content and stores it in the options;
				// recognized reports success and code gives detail on failure.
				options.apoa(NameValidator2.bbjf(fileName, stream, out recognized, out code));
				if (!recognized)
				{
					// These specific codes raise OldFormat; any other unrecognized content raises
					// UnknownFormat.
					if (code == 9 || code == 521 || code == 1033 || code == 2057)
					{
						throw new RecordException(ErrorCode.OldFormat, RecordTableEnumerator.b("", 12));
					}
					throw new RecordException(ErrorCode.UnknownFormat, RecordTableEnumerator.b("", 12));
				}
				if (options.apoa() != ReferenceKind2.Binary)
				{
					this.LoadStream(stream, options, false);
				}
				else
				{
					RecordContainer container = new RecordContainer(stream);
					// A container holding this stream is treated as encrypted: it is decrypted,
					// loaded as a package, and then read as Xlsb or Xlsx depending on which part
					// is present.
					if (container.lxv().wjm(RecordTableEnumerator.b("", 12)) != null)
					{
						Stream decrypted = this.DecryptContainer(container);
						this.LoadDocument(decrypted);
						FileIndex holder = this.documentHolder;
						PackageArchive archive = holder.ActiveSession.RecordTable;
						if (archive.gnf(RecordTableEnumerator.b("", 12), true) != -1)
						{
							this.ResetVersion(Connection.Xlsb, true);
							this.documentHolder = holder;
							new PackageLoader(this).LoadAllParts();
						}
						else
						{
							this.ResetVersion(Connection.Xlsx, true);
							// apod routes the package to WorkbookWriter2.Save; otherwise the
							// holder is restored and ExecuteScoped reads it.
							if (options.apod())
							{
								WorkbookWriter2.Save(this, archive, options.apog());
							}
							else
							{
								this.documentHolder = holder;
								ScopedExecution.ExecuteScoped(this);
							}
						}
					}
					else
					{
						if (container.lxv().wjm(RecordTableEnumerator.b("", 12)) == null && container.lxv().wjm(RecordTableEnumerator.b("", 12)) != null)
						{
							throw new RecordException(ErrorCode.UnknownFormat, RecordTableEnumerator.b("", 12));
						}
						// An unencrypted container is read as Biff8 in one of three modes chosen
						// by apod, apoe, or neither.
						this.ResetVersion(Connection.Biff8, true);
						if (options.apod())
						{
							WorkbookReader reader = new WorkbookReader(this, options.apog());
							reader.ahhg(container);
						}
						else if (options.apoe())
						{
							// With apoe, every stream except the workbook streams is dropped
							// before tbs reads the container.
							this.KeepWorkbookStreams(container);
							this.Sheets.tbs(container);
						}
						else
						{
							ChunkReader chunkReader = new ChunkReader(this);
							chunkReader.ahea(container);
							this.Sheets.tbs(container);
						}
					}
				}
			}
		}
		finally
		{
			if (stream != null)
			{
				stream.Close();
			}
		}
		// Reached only after a non-empty file has loaded without throwing.
		this.SetPath(fileName);
	}

	private void LoadStream(Stream stream, LoadOptions options, bool resetModel)
	{
		if (resetModel)
		{
			this.model = new CalendarContext(this, options.apoj());
			this.sheets = new SheetContext3(this);
		}
		this.Model.SetReferenceText(options.apob());
		this.Model.SetUseAbsolute(options.apoc());
		this.Model.SetShowOutline(options.apoh());
		this.Model.SetViewLocale(options.apoj());
		if (options.apnt)
		{
			this.Model.SetActiveSheetIndex(options.apom());
		}
		if (options.apnu)
		{
			this.Model.SetIsTracking(options.apoi());
		}
		this.model.IsSelected = options.apof();
		this.model.IsDirtyFlag = options.apol();
		this.encryption = options.apon();
		// A non-seekable stream is not length-checked here; the Auto path checks it after
		// buffering.
		if (stream.CanSeek && stream.Length == 0L)
		{
			return;
		}
		if (options.apoa() == ReferenceKind2.Auto)
		{
			bool buffered = false;
			// Detection needs Seek, so a non-seekable input is copied completely into memory
			// first.
			if (!stream.CanSeek)
			{
				MemoryStream buffer = new MemoryStream();
				stream.CopyTo(buffer);
				stream = buffer;
				buffered = true;
				if (stream.Length == 0L)
				{
					return;
				}
			}
			stream.Seek(0L, SeekOrigin.Begin);
			bool recognized = false;
			int code = 0;
			options.apoa(NameValidator2.bbjf((string)null, stream, out recognized, out code));
			if (recognized)
			{
				if (options.apoa() == ReferenceKind2.OpenXml)
				{
					// A seekable original is copied by bbjf into a memory stream rewound to zero
					// before LoadDocument; buffered input is already in memory.
					if (!buffered)
					{
						MemoryStream copy = new MemoryStream();
						NameValidator2.bbjf(stream, (Stream)copy);
						copy.Position = 0L;
						stream = copy;
					}
					this.LoadDocument(stream);
					FileIndex holder = this.documentHolder;
					PackageArchive archive = holder.ActiveSession.RecordTable;
					// Three part checks select Xlsx, Xlsb or SpreadsheetXml. If none matches,
					// control leaves the Auto block and continues below with the detected format.
					if (archive.gnf(RecordTableEnumerator.b("", 9), true) != -1)
					{
						this.ResetVersion(Connection.Xlsx, true);
						if (options.apod())
						{
							WorkbookWriter2.Save(this, archive, options.apog());
							return;
						}
						this.documentHolder = holder;
						ScopedExecution.ExecuteScoped(this);
						return;
					}
					if (archive.gnf(RecordTableEnumerator.b("", 9), true) != -1)
					{
						this.ResetVersion(Connection.Xlsb, true);
						this.documentHolder = holder;
						new PackageLoader(this).LoadAllParts();
						return;
					}
					if (archive.gnf(RecordTableEnumerator.b("", 9), true) != -1)
					{
						this.ResetVersion(Connection.SpreadsheetXml, true);
						XmlReaderFactory2 xmlReader = new XmlReaderFactory2(this);
						xmlReader.ahus(archive);
						return;
					}
				}
				else if (options.apoa() == ReferenceKind2.Binary)
				{
					// Mirrors the binary branch of LoadFile, returning after each reader instead
					// of falling through.
					RecordContainer container = new RecordContainer(stream);
					if (container.lxv().wjm(RecordTableEnumerator.b("", 9)) != null)
					{
						Stream decrypted = this.DecryptContainer(container);
						this.LoadDocument(decrypted);
						FileIndex holder = this.documentHolder;
						PackageArchive archive = holder.ActiveSession.RecordTable;
						if (archive.gnf(RecordTableEnumerator.b("", 9), true) != -1)
						{
							this.ResetVersion(Connection.Xlsb, true);
							this.documentHolder = holder;
							new PackageLoader(this).LoadAllParts();
							return;
						}
						this.ResetVersion(Connection.Xlsx, true);
						if (options.apod())
						{
							WorkbookWriter2.Save(this, archive, options.apog());
							return;
						}
						this.documentHolder = holder;
						ScopedExecution.ExecuteScoped(this);
						return;
					}
					this.ResetVersion(Connection.Biff8, true);
					if (options.apod())
					{
						WorkbookReader reader = new WorkbookReader(this, options.apog());
						reader.ahhg(container);
						return;
					}
					if (options.apoe())
					{
						this.KeepWorkbookStreams(container);
						this.Sheets.tbs(container);
						return;
					}
					ChunkReader chunkReader = new ChunkReader(this);
					chunkReader.ahea(container);
					this.Sheets.tbs(container);
					return;
				}
			}
		}
		// Reached with an explicitly chosen format, or from Auto when detection failed or no
		// expected part was found.
		ReferenceKind2 format = options.apoa();
		if (format == ReferenceKind2.OpenXml)
		{
			this.ResetVersion(Connection.Xlsx, true);
			// Reads eight bytes and rewinds so that later readers start at zero; this needs a
			// seekable stream.
			BinaryReader signatureReader = new BinaryReader(stream);
			long signature = signatureReader.ReadInt64();
			stream.Seek(0L, SeekOrigin.Begin);
			if (signature == CompoundFileSignature)
			{
				stream = this.DecryptContainer(new RecordContainer(stream));
			}
			if (options.apod())
			{
				WorkbookWriter2.Save(this, stream, options.apog());
				return;
			}
			this.LoadDocument(stream);
			ScopedExecution.ExecuteScoped(this);
			return;
		}
		switch (format)
		{
			case ReferenceKind2.SpreadsheetXml:
			{
				this.ResetVersion(Connection.SpreadsheetXml, true);
				XmlReaderFactory2 xmlReader = new XmlReaderFactory2(this);
				xmlReader.ahus(stream);
				return;
			}
			case ReferenceKind2.BinaryPackage:
			{
				this.ResetVersion(Connection.Xlsb, true);
				BinaryReader signatureReader = new BinaryReader(stream);
				long signature = signatureReader.ReadInt64();
				stream.Seek(0L, SeekOrigin.Begin);
				if (signature == CompoundFileSignature)
				{
					stream = this.DecryptContainer(new RecordContainer(stream));
				}
				this.LoadDocument(stream);
				new PackageLoader(this).LoadAllParts();
				return;
			}
		}
		// Every format not handled above is read as Biff8.
		this.ResetVersion(Connection.Biff8, true);
		if (options.apod())
		{
			RecordContainer container = new RecordContainer(stream);
			WorkbookReader reader = new WorkbookReader(this, options.apog());
			reader.ahhg(container);
			return;
		}
		if (options.apoe())
		{
			RecordContainer container = new RecordContainer(stream);
			this.KeepWorkbookStreams(container);
			this.Sheets.tbs(container);
			return;
		}
		// ChunkReader builds the container from the raw stream itself, so no RecordContainer is
		// created here.
		ChunkReader streamReader = new ChunkReader(this);
		RecordContainer records = streamReader.aheb(stream);
		this.Sheets.tbs(records);
	}

	/// <summary>
	/// Keys are collected first and removed afterwards, because removing entries while enumerating
	/// the key collection would invalidate the enumerator. For example, keys WORKBOOK, A and B
	/// leave only WORKBOOK.
	/// </summary>
	private void KeepWorkbookStreams(RecordContainer container)
	{
		ArrayList arrayList = new ArrayList();
		foreach (string current in container.lxv().Keys)
		{
			string b;
			if ((b = current) != null)
			{
				if (b == "WORKBOOK" || b == "WORKBOOK(xl)")
				{
					continue;
				}
			}
			arrayList.Add(current);
		}
		for (int i = 0; i < arrayList.Count; i++)
		{
			container.lxv().Remove(arrayList[i]);
		}
	}

	public void SaveToStream(Stream stream, ConnectionMode mode)
	{
		// The options are built from the mode and the options of the previous save, then kux
		// receives those previous options too.
		BaseOptions a = FormulaTokenConverter.CreateTokenNode(null, mode, this.saveOptions);
		a.kux(this.saveOptions);
		this.WriteStream(stream, a);
	}

	public void SaveToFile(string fileName, ConnectionMode mode)
	{
		// FileMode.Create truncates an existing file; the finally block disposes the stream even
		// when saving throws.
		FileStream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
		try
		{
			this.SaveToStream(fileStream, mode);
		}
		finally
		{
			if (fileStream != null)
			{
				((IDisposable)fileStream).Dispose();
			}
		}
	}

	public void WriteStream(Stream stream, BaseOptions options)
	{
		// Stored first so that the SaveOptions getter used in the branches below returns these
		// options.
		this.saveOptions = options;
		// When kvh is set, rok runs on every rule of every sheet before anything is written.
		if (options.kvh())
		{
			for (int i = 0; i < this.Sheets.Count; i++)
			{
				WorkbookContext sheet = this.Sheets.tco(i);
				for (int j = 0; j < sheet.loj().Count; j++)
				{
					sheet.loj().amnb(j).rok();
				}
			}
		}
		for (int i = 0; i < this.sheets.Count; i++)
		{
			WorkbookContext sheet = this.sheets.tco(i);
			// Each sheet receives its position index before writing.
			sheet.lnx(i);
		}
		// A StringNode passes its own force flag through appr; other options use the TargetVersion
		// setter, which always forces. Either path converts stored formula bytes before writing
		// when page order changes.
		Connection version = FormulaTokenConverter.MapTokenKindToFunctionId(options.kuw(), this.compatibilityVersion);
		if (options is StringNode)
		{
			this.ApplyTargetVersion(version, ((StringNode)options).appr());
		}
		else
		{
			this.TargetVersion = version;
		}
		switch (options.kuw())
		{
			case ConnectionMode.Xlsx:
			case ConnectionMode.Xlsx2010:
			case ConnectionMode.Xlsx2013:
			case ConnectionMode.Xlsx2016:
			{
				// When no reference text is set, the model has sheets and tep is nonzero, a
				// default text is set, which sends the output through the encrypted container
				// below.
				if ((this.Model.GetReferenceText() == null || this.Model.GetReferenceText() == "") && this.Model.GetHasSheets() && this.Sheets.tep() != 0)
				{
					this.Model.SetReferenceText(RecordTableEnumerator.b("", 14));
				}
				if (this.Model.GetReferenceText() != null && this.Model.GetReferenceText() != "")
				{
					// The workbook is written to memory, rewound and encrypted using chunkSize.
					// The header and encrypted content become two streams of a new container,
					// which is then written to the target.
					MemoryStream content = new MemoryStream();
					WorkbookWriter3.WriteWorkbook(this, content, version, options);
					content.Seek(0L, SeekOrigin.Begin);
					CryptoSession session = new CryptoSession(this.Model.GetReferenceText(), this.chunkSize);
					MemoryStream header = session.BuildHeaderStream();
					content = session.EncryptStreamWithLength(content);
					RecordContainer container = new RecordContainer(SheetContext3.szz);
					container.lxv().wjl(RecordTableEnumerator.b("", 14), header);
					container.lxv().wjl(RecordTableEnumerator.b("", 14), content);
					container.lxu(stream);
				}
				else
				{
					WorkbookWriter3.WriteWorkbook(this, stream, version, options);
				}
				// kva clears the whole workbook after saving; otherwise Touch is called.
				if (this.SaveOptions.kva())
				{
					this.Clear();
					return;
				}
				this.Touch();
				return;
			}
			case ConnectionMode.SpreadsheetXml:
			{
				// RebuildIndex runs first so that every formula has generated bytes before
				// writing.
				this.RebuildIndex();
				SpreadsheetWriter2 writer = new SpreadsheetWriter2(this);
				writer.Save(stream);
				if (this.SaveOptions.kva())
				{
					this.Clear();
					return;
				}
				this.Touch();
				return;
			}
			case ConnectionMode.Xlsb:
			{
				if ((this.Model.GetReferenceText() == null || this.Model.GetReferenceText() == "") && this.Model.GetHasSheets() && this.Sheets.tep() != 0)
				{
					this.Model.SetReferenceText(RecordTableEnumerator.b("", 14));
				}
				if (this.Model.GetReferenceText() != null && this.Model.GetReferenceText() != "")
				{
					MemoryStream content = new MemoryStream();
					ArchiveFile archive = new ArchiveFile(this, this.IsReady);
					archive.WriteToStream((Stream)content);
					content.Seek(0L, SeekOrigin.Begin);
					CryptoSession session = new CryptoSession(this.Model.GetReferenceText(), this.chunkSize);
					MemoryStream header = session.BuildHeaderStream();
					content = session.EncryptStreamWithLength(content);
					RecordContainer container = new RecordContainer(SheetContext3.szz);
					container.lxv().wjl(RecordTableEnumerator.b("", 14), header);
					container.lxv().wjl(RecordTableEnumerator.b("", 14), content);
					container.lxu(stream);
				}
				else
				{
					ArchiveFile archive = new ArchiveFile(this, this.IsReady);
					archive.WriteToStream(stream);
				}
				if (this.SaveOptions.kva())
				{
					this.Clear();
					return;
				}
				this.Touch();
				return;
			}
			default:
			{
				// Seekable targets are written directly; other targets get the output through a
				// memory buffer that is then copied across.
				if (stream.CanSeek)
				{
					new global::BinaryWriter(this).ahde(stream);
				}
				else
				{
					MemoryStream buffer = new MemoryStream();
					new global::BinaryWriter(this).ahde((Stream)buffer);
					buffer.WriteTo(stream);
				}
				if (this.SaveOptions.kva())
				{
					this.Clear();
					return;
				}
				this.Touch();
				return;
			}
		}
	}

	public SheetContext3 Sheets
	{
		get
		{
			return this.sheets;
		}
	}

	internal SheetTreeNode SheetTree
	{
		get
		{
			return this.sheets.tcy();
		}
	}

	internal CellStyle5 PivotCacheHolder()
	{
		// A new CellStyle5 is built and initialized on each call, so callers get distinct objects.
		CellStyle5 style = new CellStyle5(this.sheets);
		style.apbj(this.sheets, 15);
		return style;
	}

	public CellsColor ColorsView()
	{
		return new CellsColor(this);
	}

	public void CurrentPathChanged()
	{
	}

	/// <summary>
	/// Stores the full name and derives the folder with a trailing backslash; for example,
	/// C:\data\book.xls gives the folder C:\data\.
	/// </summary>
	private void SetPath(string fileName)
	{
		this.currentPath = fileName;
		fileName.LastIndexOf('\\');
		this.folderPath = System.IO.Path.GetDirectoryName(fileName);
		if (this.folderPath != null)
		{
			this.folderPath += '\\';
		}
	}

	internal void LoadDocument(Stream stream)
	{
		// Replaces any earlier holder. Load paths capture the new holder and reassign it after
		// ResetVersion before handing it to a reader.
		this.documentHolder = new FileIndex(this);
		this.documentHolder.ActiveSession = new RecordStreamLoader();
		this.documentHolder.ActiveSession.LoadFromStream(stream);
	}

	internal EncryptionMode FormatMode
	{
		get
		{
			return this.formatMode;
		}
		set
		{
			this.formatMode = value;
		}
	}

	internal int ChunkSize
	{
		get
		{
			return this.chunkSize;
		}
		set
		{
			this.chunkSize = value;
		}
	}

	internal BaseOptions SaveOptionsCurrent()
	{
		return this.saveOptions;
	}

	internal BaseOptions SaveOptions
	{
		get
		{
			// Created on first read, so callers never get null; the private field stays null until
			// a save or this getter sets it.
			if (this.saveOptions == null)
			{
				this.saveOptions = new BaseOptions();
			}
			return this.saveOptions;
		}
		set
		{
			this.saveOptions = value;
		}
	}

	internal bool HasCustomPalette
	{
		get
		{
			return this.hasCustomPalette;
		}
	}

	public Color GetColor(PaletteIndex index)
	{
		// Reads from paletteHolder, whereas the Palette property reads the model's cell store; the
		// two are separate sources.
		return this.paletteHolder.bbml((int)index);
	}

	public void SetColor(PaletteIndex index, Color color)
	{
		this.paletteHolder.bbmh[(int)index].ysx(color);
		this.hasCustomPalette = true;
	}

	public string PaletteName
	{
		get
		{
			return this.paletteHolder.bbmg;
		}
	}

	public Color[] Palette
	{
		get
		{
			return this.model.GetCellStore().rbz();
		}
	}

	public void SetPalette(string name, Color[] colors)
	{
		// Replaces the whole palette holder, so earlier SetColor changes are discarded.
		this.paletteHolder = new PaletteHolder(name, colors);
		this.hasCustomPalette = true;
	}

	internal void SetPaletteEntry(Color color, int index)
	{
		// Only indices 0 to 55 are accepted, and each is stored eight slots higher: index 0 goes
		// to slot 8, index 55 to slot 63.
		if (index < 0 || index > 55)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 2));
		}
		this.model.GetCellStore().rby(color, index + 8);
	}

	internal string FolderPath
	{
		get
		{
			return this.folderPath;
		}
		set
		{
			this.folderPath = value;
		}
	}

	internal bool HasPaletteColor(Color color)
	{
		return this.model.GetCellStore().rbz(color);
	}

	public void RenderAll()
	{
		this.RenderWithOptions(false, null);
	}

	public void RenderSelective(bool ignoreErrors)
	{
		this.RenderWithOptions(ignoreErrors, null);
	}

	/// <summary>
	/// When isDirty is set, only queued cells are recalculated; otherwise every formula cell on
	/// every sheet is.
	/// </summary>
	internal void RenderWithOptions(bool ignoreErrors, CellContext context)
	{
		this.RebuildIndex();
		if (this.isDirty)
		{
			CalcEngine2 renderer = new CalcEngine2(this);
			renderer.Persist(ignoreErrors, context);
			this.recalcEngine.Propagate();
			while (this.recalcEngine.Remaining() > 0)
			{
				CellValue8 cell = this.recalcEngine.Next();
				// Cells that are not formulas, or whose ucg is 2, are skipped.
				if (cell.GetValueKind2() != CellKind4.Formula || cell.ucg() == 2)
				{
					continue;
				}
				try
				{
					FormulaNode formula = this.sheets.tds().GetFormulaOrThrow(cell);
					if (formula == null)
					{
						continue;
					}
					object value = renderer.Materialize(formula, cell);
					// Array formulas spread their result over their cells; other formulas store
					// one value with ApplyValue flag 2.
					if (cell.ubk())
					{
						BinaryEncoder.WriteArrayValues(value, cell);
					}
					else
					{
						cell.ApplyValue(value, 2);
					}
				}
				catch (Exception ex)
				{
					// On failure the engine is reset and its dirty set cleared. With ignoreErrors
					// the loop continues, otherwise an error is thrown joining the message, cell
					// address and sheet name with separators.
					this.recalcEngine.Reset();
					this.recalcEngine.DirtyCells.Clear();
					if (!ignoreErrors)
					{
						string[] parts = new string[5];
						parts[0] = ExceptionHelper.GetMessage(ex);
						parts[1] = RecordTableEnumerator.b("", 16);
						parts[2] = cell.ToAddress();
						parts[3] = RecordTableEnumerator.b("", 16);
						parts[4] = cell.Sheet().Context().lns();
						throw new RecordException(ErrorCode.FormulaError, string.Concat(parts));
					}
				}
			}
			// The engine is reset and isDirty stays set, so the next call takes this incremental
			// path again.
			this.recalcEngine.Reset();
			this.isDirty = true;
			renderer.Flush();
			return;
		}
		// Before the full pass, every formula cell's uac is set to zero, then each cell is loaded
		// through a single engine.
		for (int i = 0; i < this.sheets.Count; i++)
		{
			CellBlockCollection blocks = this.sheets.tco(i).lnm().CellStore();
			for (int j = 0; j < blocks.Count; j++)
			{
				CellInfo4 row = blocks.FetchBlock(j);
				for (int k = 0; k < row.akck(); k++)
				{
					CellValue8 cell = row.akco(k);
					if (cell.HasFormula())
					{
						cell.uac(0);
					}
				}
			}
		}
		CalcEngine2 spr = new CalcEngine2(this);
		spr.Persist(ignoreErrors, context);
		for (int i = 0; i < this.sheets.Count; i++)
		{
			CellBlockCollection blocks = this.sheets.tco(i).lnm().CellStore();
			for (int j = 0; j < blocks.Count; j++)
			{
				CellInfo4 row = blocks.FetchBlock(j);
				for (int k = 0; k < row.akck(); k++)
				{
					CellValue8 cell = row.akco(k);
					if (cell.GetValueKind2() != CellKind4.Formula || cell.ucg() == 2)
					{
						continue;
					}
					try
					{
						spr.Load(cell);
					}
					catch (CalcException)
					{
						spr.Reset();
					}
					catch (Exception ex)
					{
						if (!ignoreErrors)
						{
							string[] parts = new string[5];
							parts[0] = ExceptionHelper.GetMessage(ex);
							parts[1] = RecordTableEnumerator.b("", 16);
							parts[2] = cell.ToAddress();
							parts[3] = RecordTableEnumerator.b("", 16);
							parts[4] = this.sheets.tco(i).lns();
							throw new RecordException(ErrorCode.FormulaError, string.Concat(parts));
						}
					}
				}
			}
		}
		// isDirty is set only when the model reports a pending calculation, which switches the
		// next call to the incremental path.
		if (this.model.GetIsCalcPending())
		{
			this.isDirty = true;
		}
	}

	internal void RenderSheets(bool ignoreErrors, CellContext context)
	{
		// One context is shared across all sheets. Formula cells that TryWrite accepts are saved,
		// a CalcException discards its records, and each sheet's entries are removed once its
		// cells are done.
		CellContext2 cellContext = new CellContext2(this);
		cellContext.SetCurrentStyle(context);
		cellContext.IsDirty = ignoreErrors;
		for (int i = 0; i < this.sheets.Count; i++)
		{
			CellBlockCollection blocks = this.sheets.tco(i).lnm().CellStore();
			for (int j = 0; j < blocks.Count; j++)
			{
				CellInfo4 row = blocks.FetchBlock(j);
				for (int k = 0; k < row.akck(); k++)
				{
					CellValue8 cell = row.akco(k);
					if (!cell.HasFormula() || !cell.TryWrite(cellContext))
					{
						continue;
					}
					try
					{
						cell.SaveItem(cellContext);
					}
					catch (CalcException)
					{
						cellContext.DisposeRecords();
					}
				}
			}
			cellContext.RemoveEntriesForSheet(i);
		}
	}

	internal CellStyle5 PivotCache
	{
		get
		{
			return this.sheets.tec();
		}
		set
		{
			this.sheets.tbz(value);
		}
	}

	internal bool IsFormula(string text)
	{
		// Needs at least two characters starting with '=': "=" alone is false. "=sum(a1)" is
		// parsed as "SUM(A1)".
		if (text == null || text.Length < 2 || text[0] != '=')
		{
			return false;
		}
		text = text.Substring(1);
		FormulaParser4 parser = new FormulaParser4(this.sheets);
		// The parser's own flag gives the result; any exception during parsing yields false.
		parser.bazl = true;
		try
		{
			parser.bazr(text.ToUpper());
			parser.bazs();
			return parser.bazl;
		}
		catch
		{
			return false;
		}
	}

	internal bool IsReady
	{
		get
		{
			// True when the sheet container holds the looked-up stream and tcg holds while tci
			// does not; otherwise true only when a package holder with a path exists.
			if (this.sheets.tca() != null && this.sheets.tca().lxv().Contains((object)RecordTableEnumerator.b("", 8)) && this.sheets.tcg() && !this.sheets.tci())
			{
				return true;
			}
			return this.documentHolder != null && this.documentHolder.CurrentPath != null;
		}
	}

	internal bool HasCalcChain
	{
		get
		{
			if (this.sheets.tca() != null && this.sheets.tca().lxv().Contains((object)RecordTableEnumerator.b("", 4)))
			{
				return true;
			}
			return this.documentHolder != null && this.documentHolder.CurrentPath != null;
		}
	}

	internal bool HasSheetData
	{
		get
		{
			// A package holder takes precedence; without one, the answer comes from whether the
			// sheet container has the looked-up stream.
			if (this.documentHolder != null)
			{
				return this.documentHolder.IsComplete;
			}
			if (this.Sheets.tca() == null)
			{
				return false;
			}
			return this.Sheets.tca().lxv().ContainsKey((object)RecordTableEnumerator.b("", 10));
		}
	}

	internal bool HasErrors
	{
		get
		{
			// A new ErrorChecker runs on every read.
			ErrorChecker checker = new ErrorChecker(this);
			return checker.alfr();
		}
	}

	public string CurrentPath
	{
		get
		{
			return this.currentPath;
		}
		set
		{
			this.SetPath(value);
		}
	}

	public bool HasUnsavedRecords()
	{
		// True as soon as any link in the collection is external.
		for (int i = 0; i < this.Sheets.tdq().Count; i++)
		{
			PathValue link = this.Sheets.tdq().ajxz(i);
			if (link.Kind == ReferenceKind3.External)
			{
				return true;
			}
		}
		return false;
	}

	public void MergeWorkbooks(EvaluationContext[] workbooks)
	{
		if (!this.HasUnsavedRecords())
		{
			return;
		}
		// Pending recalculation state is flushed before links are rewritten.
		this.Flush();
		for (int i = 0; i < this.Sheets.tdq().Count; i++)
		{
			PathValue link = this.Sheets.tdq().ajxz(i);
			if (link.Kind != ReferenceKind3.External)
			{
				continue;
			}
			string path = link.EscapeValue(this);
			// Links whose file does not exist are skipped and left unchanged.
			if (!File.Exists(path))
			{
				continue;
			}
			EvaluationContext source = null;
			if (workbooks != null)
			{
				for (int j = 0; j < workbooks.Length; j++)
				{
					EvaluationContext candidate = workbooks[j];
					// Paths are compared case-insensitively against the supplied workbooks'
					// CurrentPath.
					if (candidate.CurrentPath.ToUpper() == path.ToUpper())
					{
						source = candidate;
						break;
					}
				}
			}
			if (source == null)
			{
				// Workbooks not supplied are loaded here with apod set and apog().mxr(false).
				LoadOptions options = new LoadOptions();
				options.apod(true);
				options.apog().mxr(false);
				source = new EvaluationContext(path, options);
			}
			ArrayList nodes = link.Nodes;
			if (nodes != null)
			{
				nodes.Clear();
			}
			string[] oldSegments = link.Segments;
			// The link's sheet list is replaced by the source's sheet names in order.
			link.Segments = new string[source.Sheets.Count];
			for (int j = 0; j < source.Sheets.Count; j++)
			{
				link.Segments[j] = source.Sheets.tco(j).lns();
			}
			if (oldSegments == null)
			{
				this.UpdateLinkedNames(link, source);
				continue;
			}
			// Maps each old sheet position to its new position by case-insensitive name. For
			// example, old [Jan, Feb] against new [Feb, Mar, Jan] gives {0→2, 1→0}; names that
			// disappeared get no entry.
			Hashtable sheetMap = new Hashtable();
			for (int j = 0; j < oldSegments.Length; j++)
			{
				string sheetName = oldSegments[j].ToUpper();
				for (int k = 0; k < source.Sheets.Count; k++)
				{
					if (source.Sheets.tco(k).lns().ToUpper() == sheetName)
					{
						sheetMap.Add((object)j, (object)k);
						break;
					}
				}
			}
			this.Sheets.tcx().mef(i, sheetMap);
			this.UpdateLinkedNames(link, source);
			for (int j = 0; j < this.sheets.Count; j++)
			{
				CellGrid grid = this.sheets.tco(j).lnm();
				for (int k = 0; k < grid.CellStore().Count; k++)
				{
					CellInfo4 row = grid.CellStore().FetchBlock(k);
					for (int m = 0; m < row.akck(); m++)
					{
						CellValue8 cell = row.akco(m);
						if (!cell.HasFormula())
						{
							continue;
						}
						CellBinding formula = cell.Formula();
						// Cell formulas, array formula data, rule data carrying the trailing
						// marker, and defined-name bytes are all rewritten against the source
						// sheets for link i.
						MessageRouter.WriteFrameWithFlags(formula.agah, -1, -1, this.sheets, source.Sheets, i, link, false, this);
						if (formula.agam() != null)
						{
							MessageRouter.WriteFrameWithFlags(formula.agam().aeej(), -1, -1, this.sheets, source.Sheets, i, link, false, this);
						}
					}
				}
				AttributeRules rules = this.sheets.tco(j).loj();
				for (int k = 0; k < rules.Count; k++)
				{
					WorkbookContext2 rule = rules.amnb(k);
					for (int m = 0; m < rule.rpe().Count; m++)
					{
						BinaryStream data = rule.rpe().aksa(m).aujm();
						if (data == null)
						{
							continue;
						}
						byte[] bytes = data.__n4b227777d4dd1fc61c6f884f();
						if (bytes != null && MessageRouter.HasTrailingMarker(bytes, -1, -1, this.sheets))
						{
							MessageRouter.WriteFrameWithFlags(bytes, -1, -1, this.sheets, source.Sheets, i, link, false, this);
						}
					}
				}
			}
			for (int j = 0; j < this.sheets.tbx().Count; j++)
			{
				Formula3 name = this.sheets.tbx().qpo(j);
				if (name.aaeb() != null)
				{
					MessageRouter.WriteFrameWithFlags(name.aaeb(), -1, -1, this.sheets, source.Sheets, i, link, false, this);
				}
			}
		}
	}

	private void UpdateLinkedNames(PathValue link, EvaluationContext source)
	{
		for (int i = 0; i < link.Entries.Count; i++)
		{
			DefinedName entry = (DefinedName)link.Entries[i];
			string name = entry.axuc();
			// A nonzero axub is a one-based sheet index: with 2, the name is prefixed with source
			// sheet 1's name and a separator before lookup.
			if (entry.axub() != 0)
			{
				name = source.Sheets.tco(entry.axub() - 1).lns() + RecordTableEnumerator.b("", 5) + name;
			}
			Formula3 target = source.Sheets.tbx().qpp(name);
			if (target != null && target.DisplayText() != null)
			{
				entry.axty(this.Sheets, target.DisplayText());
			}
			// The entry's own bytes are rewritten against the source sheets with the final flag
			// set to true.
			if (entry.axud() != null)
			{
				MessageRouter.WriteFrameWithFlags(entry.axud(), -1, -1, source.Sheets, source.Sheets, 0, link, true, this);
			}
		}
	}

	internal RecordTable3 Formulas
	{
		get
		{
			return this.Sheets.tef();
		}
	}

	internal RecordReader3 Names
	{
		get
		{
			return this.Sheets.teh();
		}
	}

	internal Connection TargetVersion
	{
		get
		{
			return this.compatibilityVersion;
		}
		set
		{
			this.compatibilityVersion = value;
			// Forces conversion. SwitchPageOrder runs before writeMode is updated, so the
			// conversion sees the old mode.
			PageOrder order = ResolvePageOrder(value, this.writeMode, true);
			if (order != this.writeMode)
			{
				this.SwitchPageOrder(this.writeMode, order);
			}
			this.writeMode = order;
		}
	}

	internal void ApplyTargetVersion(Connection version, bool force)
	{
		this.compatibilityVersion = version;
		PageOrder order = ResolvePageOrder(version, this.writeMode, force);
		if (order != this.writeMode)
		{
			this.SwitchPageOrder(this.writeMode, order);
		}
		this.writeMode = order;
	}

	/// <summary>
	/// Updates version and page order without converting stored formula bytes.
	/// </summary>
	internal void ApplyVersionQuiet(Connection version)
	{
		this.compatibilityVersion = version;
		PageOrder order = ResolvePageOrder(version, this.writeMode, true);
		this.writeMode = order;
	}

	internal PageOrder WriteMode
	{
		get
		{
			return this.writeMode;
		}
	}

	internal void SetWriteMode(PageOrder order)
	{
		if (order != this.writeMode)
		{
			this.SwitchPageOrder(this.writeMode, order);
		}
		this.writeMode = order;
	}

	/// <summary>
	/// Like ApplyVersionQuiet, this converts nothing; it is used by constructors and ResetVersion.
	/// </summary>
	private void SetVersion(Connection version)
	{
		this.compatibilityVersion = version;
		this.writeMode = ResolvePageOrder(version, this.writeMode, true);
	}

	/// <summary>
	/// Binary versions map to Legacy and package versions to Extended. Ods and Template give Legacy
	/// when forced and keep the current order otherwise. For example, Template with force false
	/// while Extended stays Extended.
	/// </summary>
	private static PageOrder ResolvePageOrder(Connection version, PageOrder current, bool force)
	{
		switch (version)
		{
			case Connection.Biff2:
			case Connection.Biff3:
			case Connection.Biff4:
			case Connection.Biff8:
				return PageOrder.Legacy;
			case Connection.Xlsx:
			case Connection.Xlsx2010:
			case Connection.Xlsx2013:
			case Connection.Xlsx2016:
			case Connection.Xlsb:
				return PageOrder.Extended;
			case Connection.Ods:
			case Connection.Template:
				if (!force)
				{
					return current;
				}
				return PageOrder.Legacy;
			default:
				return current;
		}
	}

	internal bool IsBatchMode
	{
		get
		{
			return this.writeMode == PageOrder.Extended;
		}
	}

	internal bool IsBatchActive
	{
		get
		{
			return this.writeMode == PageOrder.Extended;
		}
	}

	/// <summary>
	/// Only a change between Legacy and Extended converts anything; any other pair does nothing.
	/// </summary>
	private void SwitchPageOrder(PageOrder current, PageOrder target)
	{
		if (current == PageOrder.Legacy && target == PageOrder.Extended)
		{
			this.ExtendReferences();
		}
		else if (current == PageOrder.Extended && target == PageOrder.Legacy)
		{
			this.CompactReferences();
		}
	}

	private void ExtendReferences()
	{
		this.sheets.taj = null;
		NameTable2 names = this.sheets.tbx();
		for (int i = 0; i < names.Count; i++)
		{
			Formula3 name = names.qpo(i);
			byte[] data = name.aaeb();
			// Names of two bytes or fewer are left untouched.
			if (data != null && data.Length > 2)
			{
				name.aaec(SegmentCodec.ConvertRecord(data, -1, 0, 0, true));
			}
		}
		foreach (PathValue link in this.sheets.tdq())
		{
			if (link.Entries == null || link.Entries.Count <= 0)
			{
				continue;
			}
			for (int j = 0; j < link.Entries.Count; j++)
			{
				DefinedName entry = (DefinedName)link.Entries[j];
				SegmentCodec.PadHeader(entry);
			}
		}
		for (int i = 0; i < this.sheets.Count; i++)
		{
			WorkbookContext sheet = this.sheets.tco(i);
			// A chart sheet is converted through its first rule, and cell processing is skipped
			// for it.
			if (sheet.lnr() == SheetKind.Chart)
			{
				WorkbookContext2 chart = sheet.loj().amnb(0);
				chart.rrf();
				continue;
			}
			if (sheet.lpv() != null && sheet.lpv().Count > 0)
			{
				sheet.lpu().vyi();
			}
			CellGrid grid = sheet.lnm();
			foreach (CellInfo4 row in grid.CellStore())
			{
				foreach (CellValue8 cell in row.akcl())
				{
					if (!cell.HasFormula())
					{
						continue;
					}
					byte[] data = cell.GetRawBytes();
					if (data == null)
					{
						continue;
					}
					// Formula bytes are converted using the cell's row (uac) and column; attached
					// array data gets the same conversion.
					cell.uaf(SegmentCodec.ConvertRecord(data, -1, cell.uac(), cell.Column(), false));
					if (cell.Formula().agam() != null)
					{
						data = cell.Formula().agam().aeej();
						cell.Formula().agam().aeeg(SegmentCodec.ConvertRecord(data, -1, cell.uac(), cell.Column(), false));
					}
				}
			}
			CollectionRecord ranges = sheet.lpz();
			for (int j = 0; j < ranges.Count; j++)
			{
				CellRange6 range = ranges.bbda(j);
				int firstRow;
				int firstColumn;
				// Range data is converted relative to the range's first row and column.
				range.kdz(out firstRow, out firstColumn);
				if (range.ket() != null)
				{
					range.kef(SegmentCodec.ConvertRecord(range.ket(), 0, firstRow, firstColumn, true));
				}
				if (range.kel() != null)
				{
					range.kdz(SegmentCodec.ConvertRecord(range.kel(), 0, firstRow, firstColumn, true));
				}
			}
			RowList rows = sheet.lmz;
			if (rows != null && rows.Count > 0)
			{
				for (int j = 0; j < rows.Count; j++)
				{
					CellTable table = rows.GetRow(j);
					table.ApplyToCells(true);
				}
			}
			MergeCells merges = sheet.lqt();
			if (merges.Count > 0)
			{
				merges.tfh();
			}
		}
	}

	private void CompactReferences()
	{
		this.sheets.taj = null;
		// RebuildIndex runs while writeMode is still Extended, since callers assign the new mode
		// only after this returns, so missing formula bytes are generated before compaction.
		this.RebuildIndex();
		NameTable2 names = this.sheets.tbx();
		for (int i = 0; i < names.Count; i++)
		{
			Formula3 name = names.qpo(i);
			byte[] data = name.aaeb();
			if (data != null && data.Length > 2)
			{
				name.aaec(PacketTransformer.amkp(data, -1));
			}
		}
		foreach (PathValue link in this.sheets.tdq())
		{
			if (link.Entries == null || link.Entries.Count <= 0)
			{
				continue;
			}
			for (int j = 0; j < link.Entries.Count; j++)
			{
				DefinedName entry = (DefinedName)link.Entries[j];
				PacketTransformer.amkp(entry);
			}
		}
		for (int i = 0; i < this.sheets.Count; i++)
		{
			WorkbookContext sheet = this.sheets.tco(i);
			if (sheet.lnr() == SheetKind.Chart)
			{
				WorkbookContext2 chart = sheet.loj().amnb(0);
				chart.rrg();
				continue;
			}
			if (sheet.lpv() != null && sheet.lpv().Count > 0)
			{
				sheet.lpv().vyo();
			}
			CellGrid grid = sheet.lnm();
			foreach (CellInfo4 row in grid.CellStore())
			{
				foreach (CellValue8 cell in row.akcl())
				{
					if (!cell.HasFormula())
					{
						continue;
					}
					byte[] data = cell.GetRawBytes();
					if (data == null)
					{
						continue;
					}
					cell.uaf(PacketTransformer.amkp(data, -1));
					if (cell.Formula().agam() != null)
					{
						data = cell.Formula().agam().aeej();
						cell.Formula().agam().aeeg(PacketTransformer.amkp(data, -1));
					}
				}
			}
			CollectionRecord ranges = sheet.lpz();
			for (int j = 0; j < ranges.Count; j++)
			{
				CellRange6 range = ranges.bbda(j);
				int firstRow;
				int firstColumn;
				range.kdz(out firstRow, out firstColumn);
				if (range.ket() != null)
				{
					range.kef(PacketTransformer.amkp(range.ket(), 0));
				}
				if (range.kel() != null)
				{
					range.kdz(PacketTransformer.amkp(range.kel(), 0));
				}
			}
			RowList rows = sheet.lmz;
			if (rows != null && rows.Count > 0)
			{
				for (int j = 0; j < rows.Count; j++)
				{
					CellTable table = rows.GetRow(j);
					table.ApplyToCells(false);
				}
			}
			MergeCells merges = sheet.lqt();
			if (merges.Count > 0)
			{
				merges.tff();
			}
		}
	}

	private Stream DecryptWithHeader(RecordContainer container, byte[] header)
	{
		// The int at offset 8 gives a block length. Flags, key bits and hash size sit at offsets
		// 20, 24 and 32. If that length is 32, the salt size is read at 44 and the salt starts at
		// 48. The verifier follows, then four skipped bytes, then the verifier hash up to the end.
		int offset = 8;
		int length = BitConverter.ToInt32(header, offset);
		uint flags = BitConverter.ToUInt32(header, offset + 12);
		uint keyBits = BitConverter.ToUInt32(header, offset + 16);
		uint hashSize = BitConverter.ToUInt32(header, offset + 24);
		offset = 12 + length;
		length = BitConverter.ToInt32(header, offset);
		offset += 4;
		byte[] salt = new byte[length];
		byte[] verifier = new byte[length];
		Array.Copy(header, offset, salt, 0, length);
		offset += length;
		Array.Copy(header, offset, verifier, 0, length);
		offset += length;
		offset += 4;
		byte[] verifierHash = new byte[header.Length - offset];
		Array.Copy(header, offset, verifierHash, 0, verifierHash.Length);
		try
		{
			CryptoSession session = null;
			string password = this.Model.GetReferenceText();
			// A built-in default password is used when the model has no reference text.
			if (password == null || password == "")
			{
				password = RecordTableEnumerator.b("", 19);
			}
			session = new CryptoSession(password, salt, verifier, verifierHash, "", hashSize, 0u, keyBits, flags);
			// A wrong password throws InvalidPassword, and the catch converts any other failure in
			// this block into InvalidPassword as well.
			if (!session.VerifyPassword())
			{
				throw new RecordException(ErrorCode.InvalidPassword, RecordTableEnumerator.b("", 19));
			}
			return session.EncryptStream(container.lxv().wjm(RecordTableEnumerator.b("", 19)));
		}
		catch
		{
			if (this.Model.GetReferenceText() == null || this.Model.GetReferenceText() == "")
			{
				throw new RecordException(ErrorCode.InvalidPassword, RecordTableEnumerator.b("", 19));
			}
			throw new RecordException(ErrorCode.InvalidPassword, RecordTableEnumerator.b("", 19));
		}
	}

	private Stream DecryptContainer(RecordContainer container)
	{
		MemoryStream infoStream = container.lxv().wjm(RecordTableEnumerator.b("", 12));
		byte[] header = new byte[(int)infoStream.Length];
		infoStream.Read(header, 0, header.Length);
		// When bytes 0 and 2 are both 4, EncryptedDataReader is used; otherwise the header is
		// parsed by DecryptWithHeader.
		if (header[0] != 4 || header[2] != 4)
		{
			return this.DecryptWithHeader(container, header);
		}
		string password = RecordTableEnumerator.b("", 12);
		if (this.Model.GetReferenceText() != null && this.Model.GetReferenceText() != "")
		{
			password = this.Model.GetReferenceText();
		}
		// The password is passed as UTF-16 little-endian bytes.
		EncryptedDataReader reader = new EncryptedDataReader(container, header, Encoding.Unicode.GetBytes(password));
		if (!reader.auez())
		{
			throw new RecordException(ErrorCode.InvalidPassword, RecordTableEnumerator.b("", 12));
		}
		return reader.aufa();
	}

	internal void EnsureNotProtected()
	{
		// Throws only when an encryption flag exists and is enabled.
		if (this.encryption != null && this.encryption.IsEnabled)
		{
			throw new RecordException(ErrorCode.Protected, RecordTableEnumerator.b("", 2));
		}
	}

	public EnableFlag Encryption
	{
		get
		{
			return this.encryption;
		}
		set
		{
			this.encryption = value;
		}
	}

	public ExtensionList CustomProperties
	{
		get
		{
			// Created on first read, so the property never returns null.
			if (this.customProperties == null)
			{
				this.customProperties = new ExtensionList();
			}
			return this.customProperties;
		}
	}

	public string DocumentTitle
	{
		get
		{
			return this.documentTitle;
		}
		set
		{
			this.documentTitle = value;
		}
	}

	public void AddImageSheet(string source, string sheetName, int rowIndex, int columnIndex)
	{
		// A new builder replaces any previous one on each call.
		this.sheetBuilder = new SheetBuilder();
		SheetBuilder builder = this.sheetBuilder;
		string key = ValueFormatter.angb(source, builder);
		builder.aezu.Add((object)key);
		XmlMapEntry part = new XmlMapEntry();
		// The part number and name suffix use the collection's Count plus one, read before asyf
		// registers the part; for example, with two existing entries the part gets number 3.
		part.nzg = this.Sheets.ted().Count + 1;
		this.Sheets.ted().asyc.Add((object)ValueFormatter.angb(this.Sheets.ted().Count + 1));
		this.Sheets.ted().asyd = "";
		part.nzl = string.Concat((object)RecordTableEnumerator.b("", 11), (object)(this.Sheets.ted().Count + 1));
		part.nzn = new MessageState();
		part.nzn.IsEnabled = true;
		this.Sheets.ted().asyf(part);
		WorkbookContext sheet = this.Sheets.tby(sheetName);
		CellIterator iterator = new CellIterator(sheet.lop());
		iterator.qsu(RecordTableEnumerator.b("", 11));
		sheet.lop().tle(iterator);
		// The iterator is registered on the sheet and wrapped before the loader fills the sheet
		// from the source at the given row and column.
		iterator.qrm(new NodeWrapper(iterator));
		SpreadsheetXmlLoader.LoadSheetDocument(part, source, sheet, iterator, rowIndex, columnIndex);
	}

	internal Hashtable NamedValues
	{
		get
		{
			return this.namedValues;
		}
	}
}
