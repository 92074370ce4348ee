/*
 * Holds one workbook's state and drives its life cycle: loading, decrypting, calculating,
 * rewriting external links and saving in several formats, with optional encryption on save.
 * LoadFromFile and LoadFromStream rebuild the options and sheet collection, detect or take the
 * container format, then call InitializeFormat so fileFormat and calcMode match the data before a
 * reader fills the sheets. A change of calculation mode, through the SetFileFormat variants or
 * SetCalcMode, runs OnCalcModeChanged, which rewrites every stored token array in names, cells,
 * validations and rules. CalculateCore sweeps all cells until isCalculated is set, then drains
 * calcQueue instead; ClearCalcCache and EnsureCalculated return it to the full sweep.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;

internal class Workbook2
{
	/// <summary>
	/// Per-workbook settings. Its Formula() value is used as the open and save password, and
	/// Flagged/isDefault control the one-time formula registration in ApplyMarkedFormulas.
	/// </summary>
	private CellFormat2 options;

	private MellaRio.Core.Converter.Exporting.EMF.ConverterSetting converterSetting;

	private bool isModified;

	internal bool isWriting;

	private Workbook3 sheets;

	/// <summary>
	/// When true, CalculateCore takes the queue-driven path instead of sweeping every cell;
	/// ClearCalcCache and EnsureCalculated reset it together with calcQueue and calcDependencies.
	/// </summary>
	internal bool isCalculated;

	private SortOperation documentProperties;

	/// <summary>
	/// Package parsed by LoadPackage; readers use it after loading, and HasVbaProject,
	/// HasVbaStorage and RemoveSignatures consult it when it is not null.
	/// </summary>
	internal ExtendedData package;

	private ActiveMode activeMode;

	private SaveOptions saveOptions;

	internal bool colorsModified;

	private string directoryPath;

	private string backupPath;

	private bool shouldRecalculate;

	/// <summary>
	/// Checked by ThrowIfCancelled. Taken from LoadOptions on every load, so it replaces any token
	/// set earlier with SetCancellation.
	/// </summary>
	private CancellationToken cancellation;

	private ValueCache valueCache;

	private string title;

	internal PivotCacheLists tableSchemas;

	private DigitalSignatureSet digitalSignatures;

	internal SignatureInfo signatureInfo;

	private bool isRefreshing;

	private bool isLoaded;

	private bool isInitializing;

	/// <summary>
	/// Returned by Names(). ResolveName does not use this cache; it looks aliases up in
	/// Options().FontAliases().
	/// </summary>
	private FontCache names = new FontCache();

	internal CalcQueue calcQueue = new CalcQueue();

	internal CalcDependencies calcDependencies = new CalcDependencies();

	private string filePath = "";

	private int encryptionKeySize = 128;

	internal Theme2 theme = new Theme2();

	internal StyleCache styleCache = new StyleCache();

	/// <summary>
	/// Formula cells grouped by an int key. CalculateCore evaluates these entries before its sweep
	/// over all cells, matching each to a sheet by sheet key or sheet id.
	/// </summary>
	internal Dictionary<int, List<XmlNodeEntry>> pendingFormulas = new Dictionary<int, List<XmlNodeEntry>>();

	/// <summary>
	/// Overwritten by every constructor that takes a format, and by InitializeFormat during
	/// loading. The one-argument file and stream constructors leave this initial value unless the
	/// load path sets it.
	/// </summary>
	internal AccessMode2 fileFormat = AccessMode2.Value6;

	private CalcMode calcMode = global::CalcMode.Value1;

	private ChartLayoutMode protectionLevel = ChartLayoutMode.Value3;

	private ChartLayoutMode defaultProtection = ChartLayoutMode.Value3;

	/// <summary>
	/// Free-form table exposed through ExtraData(); nothing in this class reads it.
	/// </summary>
	private Hashtable extraData = new Hashtable();

	public Workbook2()
	{
		// SetFileFormatInternal sets calcMode without calling OnCalcModeChanged, because no
		// formulas exist yet to convert.
		SetFileFormatInternal(AccessMode2.Value1);
		options = new CellFormat2(this, DateMode.Value0);
		sheets = new Workbook3(this);
	}

	public Workbook2(string fileName, AccessMode2 format)
	{
		SetFileFormatInternal(format);
		options = new CellFormat2(this, DateMode.Value0);
		sheets = new Workbook3(this);
		// The options and sheets built just above are discarded, because LoadFromFile always
		// creates fresh ones.
		LoadFromFile(fileName, new LoadOptions());
	}

	public Workbook2(string fileName)
	{
		// Options and sheets are created inside LoadFromFile, so nothing is set up here first.
		LoadFromFile(fileName, new LoadOptions());
	}

	public Workbook2(Stream stream)
	{
		// createContent is true, so LoadFromStream builds the options and sheet collection before
		// reading.
		LoadFromStream(stream, new LoadOptions(), true);
	}

	public Workbook2(string fileName, LoadOptions loadOptions)
	{
		// The initializing and loaded flags bracket the load, so code run during loading can tell,
		// through IsInitializing, that the workbook is still being built. If loading throws,
		// isInitializing stays true.
		SetIsInitializing(true);
		LoadFromFile(fileName, loadOptions);
		SetIsLoaded(true);
		SetIsInitializing(false);
	}

	public Workbook2(Stream stream, LoadOptions loadOptions)
	{
		LoadFromStream(stream, loadOptions, true);
	}

	/// <summary>
	/// Returns the alias recorded for a font name in Options().FontAliases(), or the name itself
	/// when no alias exists.
	/// </summary>
	internal string ResolveName(string name)
	{
		string alias = (string)Options().FontAliases()[name];
		if (alias == null)
		{
			return name;
		}
		return alias;
	}

	public FontCache Names()
	{
		return names;
	}

	public CellFormat2 Options()
	{
		return options;
	}

	public void SetOptions(CellFormat2 value)
	{
		options = value;
	}

	public MellaRio.Core.Converter.Exporting.EMF.ConverterSetting ConverterOptions()
	{
		return converterSetting;
	}

	public void SetConverterOptions(MellaRio.Core.Converter.Exporting.EMF.ConverterSetting value)
	{
		converterSetting = value;
	}

	internal bool IsModified()
	{
		return isModified;
	}

	internal void SetIsModified(bool value)
	{
		isModified = value;
	}

	internal void ResetState()
	{
		// Returns the workbook to an empty, unsaved state after a save that requests it. Path,
		// sheets, options, package, mode, key size, calc cache and save options are all reset.
		filePath = "";
		directoryPath = null;
		// The old sheet collection is released before it is dropped, so any resources it holds are
		// freed before the replacement is built.
		sheets.Release();
		sheets = null;
		options = new CellFormat2(this, DateMode.Value0);
		sheets = new Workbook3(this);
		package = null;
		activeMode = global::ActiveMode.Value0;
		encryptionKeySize = 128;
		ClearCalcCache();
		saveOptions = null;
	}

	internal void OnSaved()
	{
	}

	/// <summary>
	/// With keepContent true, only the format, calc mode and option defaults change, so data
	/// already attached by the caller survives. With false, paths, sheets, package, theme, colour
	/// flag and calc cache are also rebuilt.
	/// </summary>
	private void InitializeFormat(AccessMode2 format, bool keepContent)
	{
		if (keepContent)
		{
			// Set quietly: no formula conversion runs, because the readers fill in formulas
			// afterwards.
			SetFileFormatInternal(format);
			options.Reset(format, calcMode, true);
			return;
		}
		saveOptions = null;
		filePath = "";
		directoryPath = null;
		sheets = new Workbook3(this);
		SetFileFormatInternal(format);
		options.Reset(format, calcMode, false);
		package = null;
		theme = new Theme2();
		colorsModified = false;
		ClearCalcCache();
	}

	/// <summary>
	/// Same as ClearCalcCache, but first gives formulas loaded as text their tokens, so the next
	/// full sweep can evaluate them.
	/// </summary>
	internal void EnsureCalculated()
	{
		ApplyMarkedFormulas();
		if (isCalculated)
		{
			isCalculated = false;
			calcQueue.Clear();
			calcDependencies.Clear();
		}
	}

	internal void ClearCalcCache()
	{
		if (isCalculated)
		{
			isCalculated = false;
			calcQueue.Clear();
			calcDependencies.Clear();
		}
	}

	internal void ApplyMarkedFormulas()
	{
		// Runs at most once per workbook. isDefault becomes true after the registration loop, and
		// later calls skip it. When calcMode is not Value1, the method returns without setting
		// isDefault, so the registration is tried again on a later call.
		if (!Options().Flagged() && !Options().isDefault)
		{
			if (CalcMode() != global::CalcMode.Value1)
			{
				return;
			}
			for (int i = 0; i < Sheets().Count; i++)
			{
				IEnumerator rows = Sheets().GetSheet(i).Cells().GetRowEnumerator();
				while (rows.MoveNext())
				{
					IEnumerator cells = ((Row2)rows.Current).GetCellEnumerator();
					while (cells.MoveNext())
					{
						Cell cell = (Cell)cells.Current;
						// Only formulas stored as text without parsed tokens are registered. Cells
						// that already have tokens are left alone.
						if (cell.HasFormula() && cell.GetFormulaData().tokens == null)
						{
							Sheets().Formulas().RegisterFormula(cell, cell.GetFormulaData().text, 0, false);
						}
					}
				}
			}
			Options().isDefault = true;
		}
	}

	internal void LoadFromFile(string fileName, LoadOptions loadOptions)
	{
		// Options and sheets are always rebuilt here, so a Workbook2 reused for another load does
		// not keep settings or sheets from the previous file.
		options = new CellFormat2(this, loadOptions.Locale());
		sheets = new Workbook3(this);
		// The load password is stored as the options' Formula value. DecryptPackage and
		// DecryptWithInfo read it back, and WriteTo later uses it to encrypt on save.
		Options().SetFormula(loadOptions.Password());
		Options().SetFlagged(loadOptions.SkipFormulaMarking());
		Options().SetLanguage(loadOptions.Language());
		if (loadOptions.hasFontName)
		{
			Options().SetFontName(loadOptions.FontName());
		}
		if (loadOptions.hasWidth)
		{
			Options().SetWidth(loadOptions.Width());
		}
		options.isRotated = loadOptions.Rotated();
		options.isMirrored = loadOptions.Mirrored();
		cancellation = loadOptions.Cancellation();
		Stream stream = null;
		// The path is recorded before the file is opened, so FilePath and DirectoryPath are set
		// even if opening or reading fails.
		UpdateFilePath(fileName);
		try
		{
			// FileShare.ReadWrite lets the file be opened while another process has it open for
			// writing.
			stream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
			// An empty file leaves the workbook with the fresh, empty options and sheets built
			// above.
			if (stream.Length == 0L)
			{
				return;
			}
			// OpcodeKind.Value0 means no format was given, so the format is detected from the file
			// name and content. Detection also reports whether the format is readable and a
			// version code.
			if (loadOptions.Format() == OpcodeKind.Value0)
			{
				bool isSupported = false;
				int versionCode = 0;
				loadOptions.SetFormat(StringHelper.DetectFormat(fileName, stream, out isSupported, out versionCode));
				if (isSupported)
				{
					// Text and markup formats are read again from the file by name through their
					// own readers. The open stream is closed by the finally block.
					if (loadOptions.Format() == OpcodeKind.Value5)
					{
						TextFileReader textReader = new TextFileReader(this, new ImportSettings());
						textReader.LoadFile(fileName);
						return;
					}
					if (loadOptions.Format() == OpcodeKind.Value4)
					{
						MarkupFileReader markupReader = new MarkupFileReader(this, new ImportSettings());
						markupReader.LoadFile(fileName);
						return;
					}
					if (loadOptions.Format() == OpcodeKind.Value7)
					{
						// A compound container either holds an encrypted package, a
						// word-processing document or a legacy workbook; the stream names inside
						// decide which.
						CompoundFile file = new CompoundFile(stream);
						if (file.Streams().GetStream("EncryptionInfo") != null)
						{
							// The decrypted package is parsed first. Its archive is then probed
							// for the binary workbook part, to choose between the record reader
							// and the XML package path.
							Stream decrypted = DecryptPackage(file);
							OpcodeKind packageKind = OpcodeKind.Value2;
							LoadPackage(decrypted);
							ExtendedData loaded = package;
							ArchiveOptions archive = loaded.info.archive;
							string binaryPart = "xl/workbook.bin";
							if (archive.IndexOf(binaryPart, true) != -1)
							{
								packageKind = OpcodeKind.Value9;
							}
							if (packageKind == OpcodeKind.Value9)
							{
								InitializeFormat(AccessMode2.Value21, true);
								package = loaded;
								RecordSource source = new RecordSource(this);
								source.Read();
								return;
							}
							InitializeFormat(AccessMode2.Value6, true);
							if (loadOptions.UseStreaming())
							{
								StreamingXlsxReader.ReadArchive(this, archive, loadOptions.StreamingSettings());
								return;
							}
							package = loaded;
							FlaggedOperationRunner.RunWithFlag(this);
							return;
						}
						// A container that has a WordDocument stream but no Workbook stream is
						// rejected before any workbook reader runs.
						if (file.Streams().GetStream("Workbook") == null && file.Streams().GetStream("WordDocument") != null)
						{
							throw new FormulaException(ErrorCode2.Value4, "This is a word doc file.");
						}
						InitializeFormat(AccessMode2.Value1, true);
						if (loadOptions.UseStreaming())
						{
							StreamingXlsReader streamingReader = new StreamingXlsReader(this, loadOptions.StreamingSettings());
							streamingReader.Read(file);
							return;
						}
						// Properties-only loading strips every stream except the two summary
						// streams. LoadStorageExtras then sees only document properties.
						if (loadOptions.PropertiesOnly())
						{
							RemoveNonSummaryStreams(file);
							Sheets().LoadStorageExtras(file);
							return;
						}
						XlsReader xlsReader = new XlsReader(this);
						xlsReader.Read(file);
						Sheets().LoadStorageExtras(file);
						return;
					}
					// All other supported formats are parsed from the already open stream.
					// createContent is false, so the options set above are kept.
					LoadFromStream(stream, loadOptions, false);
					return;
				}
				// These version codes get their own error code and message. Every other undetected
				// format gets the generic message below.
				if (versionCode == 521 || versionCode == 9 || versionCode == 1033 || versionCode == 2057)
				{
					throw new FormulaException(ErrorCode2.Value19, "This Excel file format can not be supported.");
				}
				throw new FormulaException(ErrorCode2.Value4, "This file's format is not supported or you don't specify a correct format.");
			}
			// When the caller names a format, detection is skipped and the open stream is parsed
			// as that format.
			LoadFromStream(stream, loadOptions, false);
		}
		finally
		{
			// The stream is closed even after early returns and exceptions. Readers that open the
			// file by name do their own file access.
			if (stream != null)
			{
				stream.Close();
			}
		}
	}

	/// <summary>
	/// createContent is false when called from LoadFromFile, which has already built fresh options
	/// and sheets. The same load settings are applied again here, plus the engine language.
	/// </summary>
	internal void LoadFromStream(Stream stream, LoadOptions loadOptions, bool createContent)
	{
		if (createContent)
		{
			options = new CellFormat2(this, loadOptions.Locale());
			sheets = new Workbook3(this);
		}
		Options().SetFormula(loadOptions.Password());
		Options().SetFlagged(loadOptions.SkipFormulaMarking());
		Options().SetLanguage(loadOptions.Language());
		Options().SetEngineLanguage(loadOptions.Locale());
		if (loadOptions.hasFontName)
		{
			Options().SetFontName(loadOptions.FontName());
		}
		if (loadOptions.hasWidth)
		{
			Options().SetWidth(loadOptions.Width());
		}
		options.isRotated = loadOptions.Rotated();
		options.isMirrored = loadOptions.Mirrored();
		cancellation = loadOptions.Cancellation();
		// Only seekable streams can report Length here. A non-seekable stream is checked for
		// emptiness after it has been buffered below.
		if (stream.CanSeek && stream.Length == 0L)
		{
			return;
		}
		if (loadOptions.Format() == OpcodeKind.Value0)
		{
			bool isBuffered = false;
			// Format detection below seeks, so a non-seekable stream is first read completely into
			// memory. The memory buffer grows as needed, because Length is unavailable on such
			// streams.
			if (!stream.CanSeek)
			{
				MemoryStream buffer = new MemoryStream();
				stream.CopyTo(buffer);
				stream = buffer;
				isBuffered = true;
				if (stream.Length == 0L)
				{
					return;
				}
			}
			// Rewinds before detection, because a seekable stream passed in by the caller may not
			// be positioned at its start.
			stream.Seek(0L, SeekOrigin.Begin);
			bool isSupported = false;
			int versionCode = 0;
			loadOptions.SetFormat(StringHelper.DetectFormat(null, stream, out isSupported, out versionCode));
			// When detection reports an unsupported format, loading does not throw here as
			// LoadFromFile does; it falls through to the switch on the format detection left in
			// loadOptions.
			if (isSupported)
			{
				if (loadOptions.Format() == OpcodeKind.Value2)
				{
					if (!isBuffered)
					{
						// Unless the stream is already an in-memory buffer, the package is read
						// from a memory copy positioned at 0.
						MemoryStream copy = new MemoryStream();
						StringHelper.CopyStream(stream, copy);
						copy.Position = 0L;
						stream = copy;
					}
					LoadPackage(stream);
					ExtendedData loaded = package;
					ArchiveOptions archive = loaded.info.archive;
					// The archive's parts decide the workbook kind: the XML workbook part first,
					// then the binary workbook part, then an OpenDocument content part. If none is
					// found, control falls through to the format switch below.
					if (archive.IndexOf("xl/workbook.xml", true) != -1)
					{
						InitializeFormat(AccessMode2.Value6, true);
						if (loadOptions.UseStreaming())
						{
							StreamingXlsxReader.ReadArchive(this, archive, loadOptions.StreamingSettings());
							return;
						}
						package = loaded;
						FlaggedOperationRunner.RunWithFlag(this);
						return;
					}
					if (archive.IndexOf("xl/workbook.bin", true) != -1)
					{
						InitializeFormat(AccessMode2.Value21, true);
						package = loaded;
						RecordSource binarySource = new RecordSource(this);
						binarySource.Read();
						return;
					}
					if (archive.IndexOf("content.xml", true) != -1)
					{
						InitializeFormat(AccessMode2.Value18, true);
						OdsReader odsReader = new OdsReader(this);
						odsReader.LoadArchive(archive);
						return;
					}
				}
				else if (loadOptions.Format() == OpcodeKind.Value7)
				{
					// Same compound-container handling as in LoadFromFile, except that there is no
					// check for a word-processing document.
					CompoundFile file = new CompoundFile(stream);
					if (file.Streams().GetStream("EncryptionInfo") != null)
					{
						Stream decrypted = DecryptPackage(file);
						OpcodeKind packageKind = OpcodeKind.Value2;
						LoadPackage(decrypted);
						ExtendedData encryptedPackage = package;
						ArchiveOptions encryptedArchive = encryptedPackage.info.archive;
						string binaryPart = "xl/workbook.bin";
						if (encryptedArchive.IndexOf(binaryPart, true) != -1)
						{
							packageKind = OpcodeKind.Value9;
						}
						if (packageKind == OpcodeKind.Value9)
						{
							InitializeFormat(AccessMode2.Value21, true);
							package = encryptedPackage;
							RecordSource encryptedSource = new RecordSource(this);
							encryptedSource.Read();
							return;
						}
						InitializeFormat(AccessMode2.Value6, true);
						if (loadOptions.UseStreaming())
						{
							StreamingXlsxReader.ReadArchive(this, encryptedArchive, loadOptions.StreamingSettings());
							return;
						}
						package = encryptedPackage;
						FlaggedOperationRunner.RunWithFlag(this);
						return;
					}
					InitializeFormat(AccessMode2.Value1, true);
					if (loadOptions.UseStreaming())
					{
						StreamingXlsReader streamingReader = new StreamingXlsReader(this, loadOptions.StreamingSettings());
						streamingReader.Read(file);
						return;
					}
					if (loadOptions.PropertiesOnly())
					{
						RemoveNonSummaryStreams(file);
						Sheets().LoadStorageExtras(file);
						return;
					}
					XlsReader compoundReader = new XlsReader(this);
					compoundReader.Read(file);
					Sheets().LoadStorageExtras(file);
					return;
				}
			}
		}
		// Reached when a format was given by the caller, or when detection did not end in one of
		// the returns above.
		OpcodeKind format = loadOptions.Format();
		switch (format)
		{
			case OpcodeKind.Value4:
			{
				MarkupFileReader markupReader = new MarkupFileReader(this, new ImportSettings());
				markupReader.LoadStream(stream);
				return;
			}
			case OpcodeKind.Value5:
			{
				TextFileReader textReader = new TextFileReader(this, new ImportSettings());
				textReader.LoadStream(stream);
				return;
			}
			case OpcodeKind.Value6:
			{
				InitializeFormat(AccessMode2.Value18, true);
				OdsReader odsReader = new OdsReader(this);
				odsReader.LoadStream(stream);
				return;
			}
			// The default case reads a legacy compound workbook. It covers every format kind not
			// listed in its own case.
			default:
			{
				InitializeFormat(AccessMode2.Value1, true);
				if (loadOptions.UseStreaming())
				{
					CompoundFile streamingFile = new CompoundFile(stream);
					StreamingXlsReader streamingReader = new StreamingXlsReader(this, loadOptions.StreamingSettings());
					streamingReader.Read(streamingFile);
					return;
				}
				if (loadOptions.PropertiesOnly())
				{
					CompoundFile propertiesFile = new CompoundFile(stream);
					RemoveNonSummaryStreams(propertiesFile);
					Sheets().LoadStorageExtras(propertiesFile);
					return;
				}
				XlsReader xlsReader = new XlsReader(this);
				CompoundFile readFile = xlsReader.ReadStream(stream);
				Sheets().LoadStorageExtras(readFile);
				return;
			}
			case OpcodeKind.Value9:
			{
				InitializeFormat(AccessMode2.Value21, true);
				// Reads the first eight bytes, then rewinds. When they equal the fixed signature,
				// the stream is opened as a compound container and its encrypted package is
				// decrypted before parsing.
				long signature = new BinaryReader(stream).ReadInt64();
				stream.Seek(0L, SeekOrigin.Begin);
				if (signature == -2226271756974174256L)
				{
					stream = DecryptPackage(new CompoundFile(stream));
				}
				LoadPackage(stream);
				RecordSource source = new RecordSource(this);
				source.Read();
				return;
			}
			case OpcodeKind.Value10:
			{
				AlternateFormatReader alternateReader = new AlternateFormatReader(this);
				alternateReader.LoadStream(stream);
				return;
			}
			case OpcodeKind.Value2:
			{
				InitializeFormat(AccessMode2.Value6, true);
				long signature = new BinaryReader(stream).ReadInt64();
				stream.Seek(0L, SeekOrigin.Begin);
				if (signature == -2226271756974174256L)
				{
					stream = DecryptPackage(new CompoundFile(stream));
				}
				if (loadOptions.UseStreaming())
				{
					StreamingXlsxReader.ReadStream(this, stream, loadOptions.StreamingSettings());
					return;
				}
				LoadPackage(stream);
				FlaggedOperationRunner.RunWithFlag(this);
				return;
			}
		}
	}

	/// <summary>
	/// Names are collected first and removed in a second loop, so the stream table is not changed
	/// while its keys are being enumerated.
	/// </summary>
	private void RemoveNonSummaryStreams(CompoundFile file)
	{
		ArrayList streamNames = new ArrayList();
		foreach (string name in file.Streams().Keys)
		{
			// Every stream except the two summary-information streams is removed; their exact
			// names are given here.
			if (!(name == "\u0005SummaryInformation") && !(name == "\u0005DocumentSummaryInformation"))
			{
				streamNames.Add(name);
			}
		}
		for (int i = 0; i < streamNames.Count; i++)
		{
			file.Streams().Remove(streamNames[i]);
		}
	}

	public void Save(Stream stream, OpcodeKind2 format)
	{
		// Builds settings for the requested format from the stored save options, then copies the
		// stored options onto the result. WriteTo then stores these settings as the current save
		// options.
		SaveOptions settings = SaveOptionsFactory.Create(null, format, saveOptions);
		settings.CopyFrom(saveOptions);
		WriteTo(stream, settings);
	}

	public void SaveToFile(string fileName, OpcodeKind2 format)
	{
		// FileMode.Create truncates an existing file, and FileShare.None keeps others from opening
		// it until the save ends.
		using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
		{
			Save(stream, format);
		}
	}

	public void WriteTo(Stream stream, SaveOptions settings)
	{
		// Stored first, so the SaveOptions() calls below and any writer that reads the workbook's
		// save options see these settings.
		saveOptions = settings;
		if (settings.RefreshCharts())
		{
			for (int i = 0; i < Sheets().Count; i++)
			{
				Worksheet4 sheet = Sheets().GetSheet(i);
				for (int j = 0; j < sheet.Charts().Count; j++)
				{
					sheet.Charts().GetChart(j).RefreshSeriesReferences();
				}
			}
		}
		// Sheets are renumbered to their current positions before writing, so each stored index
		// matches its order in the collection.
		for (int k = 0; k < sheets.Count; k++)
		{
			sheets.GetSheet(k).SetIndex(k);
		}
		// The calc mode is saved because the format change below can switch it. Several cases put
		// it back with SetCalcMode after writing, which converts formulas again if it differs.
		CalcMode previousMode = CalcMode();
		AccessMode2 format = SaveOptionsFactory.GetFileFormat(settings.Format(), fileFormat);
		if (settings is ExtendedSaveOptions)
		{
			// Extended save options choose whether formats that allow either mode fall back to
			// Value0; plain options always do.
			SetFileFormatWithFlag(format, ((ExtendedSaveOptions)settings).PreserveCalcMode());
		}
		else
		{
			SetFileFormat(format);
		}
		switch (settings.Format())
		{
			case OpcodeKind2.Value34:
			{
				ApplyMarkedFormulas();
				PackageExporter exporter = new PackageExporter(this);
				// isWriting is true while the exporter runs. If Write throws, it stays true.
				isWriting = true;
				exporter.Write(stream);
				isWriting = false;
				if (SaveOptions().ResetAfterSave())
				{
					ResetState();
					return;
				}
				OnSaved();
				return;
			}
			case OpcodeKind2.Value6:
			case OpcodeKind2.Value7:
			case OpcodeKind2.Value8:
			case OpcodeKind2.Value9:
			{
				// When no password is set, but workbook protection is on and at least one sheet is
				// protected, a default password is applied so the output is written encrypted.
				if (Options().Formula() == null || Options().Formula() == "")
				{
					if (Options().IsProtected() && Sheets().ProtectedSheetCount() != 0)
					{
						Options().SetFormula(MellaRio.Core.Spreadsheet.XlsWorkbook.GetDefaultPassword());
					}
				}
				if (Options().Formula() != null && Options().Formula() != "")
				{
					// An encrypted save writes the package into memory first, encrypts it with the
					// current key size, and stores the result together with its encryption info as
					// the two streams of a new compound container.
					MemoryStream content = new MemoryStream();
					DocumentSaver.Write(this, content, format, settings);
					content.Seek(0L, SeekOrigin.Begin);
					EncryptionContext encryption = new EncryptionContext(Options().Formula(), encryptionKeySize);
					MemoryStream encryptionInfo = encryption.CreateEncryptionInfo();
					content = encryption.Encrypt(content);
					CompoundFile container = new CompoundFile(Workbook3.storageClassId);
					container.Streams().AddStream("EncryptionInfo", encryptionInfo);
					container.Streams().AddStream("EncryptedPackage", content);
					container.Save(stream);
				}
				else
				{
					DocumentSaver.Write(this, stream, format, settings);
				}
				if (SaveOptions().ResetAfterSave())
				{
					ResetState();
				}
				else
				{
					OnSaved();
				}
				SetCalcMode(previousMode);
				return;
			}
			case OpcodeKind2.Value14:
			{
				ApplyMarkedFormulas();
				DocumentExporter documentExporter = new DocumentExporter(this);
				documentExporter.Write(stream);
				if (SaveOptions().ResetAfterSave())
				{
					ResetState();
					return;
				}
				OnSaved();
				return;
			}
			default:
			{
				// The legacy writer writes directly only to seekable streams. For others it writes
				// into a memory buffer, then copies the whole buffer to the stream.
				if (stream.CanSeek)
				{
					new XlsWriter(this).Write(stream);
				}
				else
				{
					MemoryStream buffer = new MemoryStream();
					new XlsWriter(this).Write(buffer);
					buffer.WriteTo(stream);
				}
				if (SaveOptions().ResetAfterSave())
				{
					ResetState();
				}
				else
				{
					OnSaved();
				}
				SetCalcMode(previousMode);
				return;
			}
			case OpcodeKind2.Value16:
			{
				if (Options().Formula() == null || Options().Formula() == "")
				{
					if (Options().IsProtected() && Sheets().ProtectedSheetCount() != 0)
					{
						Options().SetFormula(MellaRio.Core.Spreadsheet.XlsWorkbook.GetDefaultPassword());
					}
				}
				if (Options().Formula() != null && Options().Formula() != "")
				{
					MemoryStream content = new MemoryStream();
					PackageWriter writer = new PackageWriter(this, HasVbaProject());
					writer.Write(content);
					content.Seek(0L, SeekOrigin.Begin);
					EncryptionContext encryption = new EncryptionContext(Options().Formula(), encryptionKeySize);
					MemoryStream encryptionInfo = encryption.CreateEncryptionInfo();
					content = encryption.Encrypt(content);
					CompoundFile container = new CompoundFile(Workbook3.storageClassId);
					container.Streams().AddStream("EncryptionInfo", encryptionInfo);
					container.Streams().AddStream("EncryptedPackage", content);
					container.Save(stream);
				}
				else
				{
					PackageWriter writer = new PackageWriter(this, HasVbaProject());
					writer.Write(stream);
				}
				if (SaveOptions().ResetAfterSave())
				{
					ResetState();
				}
				else
				{
					OnSaved();
				}
				SetCalcMode(previousMode);
				return;
			}
		}
	}

	public Workbook3 Sheets()
	{
		return sheets;
	}

	internal StyleTable GetStyles()
	{
		return sheets.Styles();
	}

	/// <summary>
	/// Builds a new name table over the current sheets, initialised with the value 15.
	/// </summary>
	internal CellFormat5 CreateSnapshot()
	{
		CellFormat5 snapshot = new CellFormat5(sheets);
		snapshot.Initialize(sheets, 15);
		return snapshot;
	}

	public ColorStyleCore CreateExporter()
	{
		return new ColorStyleCore(this);
	}

	public Color[] Palette()
	{
		return options.Palette().Colors();
	}

	/// <summary>
	/// User indexes start 8 slots into the palette: index 0 sets palette entry 8, index 3 sets
	/// entry 11. Only negative indexes are rejected here.
	/// </summary>
	internal void SetPaletteColor(Color color, int index)
	{
		if (index < 0)
		{
			throw new ArgumentException("Index is out of range.");
		}
		options.Palette().SetColor(color, index + 8);
	}

	internal bool ContainsColor(Color color)
	{
		return options.Palette().Contains(color);
	}

	public void RecalculateAll()
	{
		// Value0 mode is raised to Value1 for the calculation and then restored. Each switch runs
		// OnCalcModeChanged, which converts every formula's tokens both ways.
		CalcMode mode = CalcMode();
		if (mode == global::CalcMode.Value0)
		{
			SetCalcMode(global::CalcMode.Value1);
		}
		CalculateCore(false, null);
		if (mode == global::CalcMode.Value0)
		{
			SetCalcMode(mode);
		}
	}

	public void CalculateRange(Worksheet4 sheet, CellRange2 range)
	{
		CalcMode mode = CalcMode();
		if (mode == global::CalcMode.Value0)
		{
			SetCalcMode(global::CalcMode.Value1);
		}
		int firstRow, firstColumn, lastRow, lastColumn;
		// Without a range, the bounds come from four cell-collection accessors. With a range, its
		// start is raised to at least the collection's LastRowIndex and LastColumnIndex values,
		// and its end is first + count - 1. For example, FirstRow 5 with RowCount 3 gives lastRow
		// 7.
		if (range == null)
		{
			firstRow = sheet.Cells().LastRowIndex();
			firstColumn = sheet.Cells().LastColumnIndex();
			lastRow = sheet.Cells().RowCountDefault();
			lastColumn = sheet.Cells().DefaultFontSize();
		}
		else
		{
			firstRow = range.FirstRow() < sheet.Cells().LastRowIndex() ? sheet.Cells().LastRowIndex() : range.FirstRow();
			firstColumn = range.FirstColumn() < sheet.Cells().LastColumnIndex() ? sheet.Cells().LastColumnIndex() : range.FirstColumn();
			lastRow = range.FirstRow() + range.RowCount() - 1;
			lastColumn = range.FirstColumn() + range.ColumnCount() - 1;
		}
		CalcEngine engine = new CalcEngine(this);
		engine.Initialize(false, null);
		RowCollection rows = sheet.Cells().Rows();
		// Rows and columns are also capped by the existing last row and by each row's last column,
		// so cells outside the stored data are never visited.
		for (int rowIndex = firstRow; rowIndex <= lastRow && rowIndex <= rows.GetLastRowIndex(); rowIndex++)
		{
			Row2 row = rows.FindOrInsertRow(rowIndex, false, false);
			for (int columnIndex = firstColumn; columnIndex <= lastColumn && columnIndex <= row.LastColumn(); columnIndex++)
			{
				Cell cell = row.GetCell(columnIndex);
				// Only cells whose value kind is Value4 are evaluated. Each gets formula state 0
				// first, and state 2 if evaluation throws.
				if (cell.GetValueKindInternal() == CellKind.Value4)
				{
					cell.SetFormulaState(0);
					try
					{
						try
						{
							engine.SetTracking(true);
							engine.Evaluate(cell);
							engine.SetTracking(false);
						}
						catch (StackOverflowException)
						{
							cell.AssignValue(FormulaError.Value2, 2);
						}
					}
					catch (CalcAbortException)
					{
						// An aborted calculation clears the engine's evaluation stack and leaves
						// the cell's state unchanged, so the loop can go on with the next cell.
						engine.ResetStack();
					}
					catch (Exception)
					{
						cell.SetFormulaState(2);
					}
				}
			}
		}
		if (mode == global::CalcMode.Value0)
		{
			SetCalcMode(mode);
		}
	}

	public void Calculate(bool ignoreErrors)
	{
		CalculateCore(ignoreErrors, null);
	}

	/// <summary>
	/// Before isCalculated is set, every formula is evaluated. Afterwards, only cells placed in
	/// calcQueue are evaluated. Cells in formula state 2 are skipped in the sweep and in the queue.
	/// </summary>
	internal void CalculateCore(bool ignoreErrors, IFormulaEvaluator evaluator)
	{
		ApplyMarkedFormulas();
		// Full path: reset all formula states, evaluate the pending formulas, then evaluate every
		// remaining formula cell. isCalculated becomes true only when options.Locked() is set.
		if (!isCalculated)
		{
			for (int sheetIndex = 0; sheetIndex < sheets.Count; sheetIndex++)
			{
				RowCollection rows = sheets.GetSheet(sheetIndex).Cells().Rows();
				for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
				{
					Row2 row = rows.GetRowAt(rowIndex);
					for (int cellIndex = 0; cellIndex < row.CellCount(); cellIndex++)
					{
						Cell cell = row.GetCellByIndex(cellIndex);
						if (cell.HasFormula())
						{
							cell.SetFormulaState(0);
						}
					}
				}
			}
			CalcEngine engine = new CalcEngine(this);
			engine.Initialize(ignoreErrors, evaluator);
			foreach (KeyValuePair<int, List<XmlNodeEntry>> pair in pendingFormulas)
			{
				List<XmlNodeEntry> entries = pair.Value;
				for (int entryIndex = 0; entryIndex < entries.Count; entryIndex++)
				{
					XmlNodeEntry entry = entries[entryIndex];
					Worksheet4 target = null;
					// A sheet that has source info is matched only by its key string, compared
					// with the entry's key converted to text. The sheet-id comparison is used only
					// for sheets without source info.
					foreach (Worksheet4 sheet in Sheets())
					{
						if (sheet.sourceInfo != null)
						{
							string sheetKey = sheet.sourceInfo.sheetKey;
							int entryKey = entry.SheetKey();
							if (!(sheetKey == entryKey.ToString()))
							{
								continue;
							}
							target = sheet;
							break;
						}
						if (entry.SheetId() == sheet.SheetId())
						{
							target = sheet;
							break;
						}
					}
					if (target != null)
					{
						Cell cell = target.Cells().GetCellByName(entry.CellName());
						try
						{
							engine.SetTracking(true);
							engine.Evaluate(cell);
							engine.SetTracking(false);
						}
						catch (StackOverflowException)
						{
						}
						catch (Exception)
						{
							cell.SetFormulaState(2);
						}
					}
				}
			}
			for (int sheetIndex = 0; sheetIndex < sheets.Count; sheetIndex++)
			{
				RowCollection rows = sheets.GetSheet(sheetIndex).Cells().Rows();
				for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
				{
					Row2 row = rows.GetRowAt(rowIndex);
					for (int cellIndex = 0; cellIndex < row.CellCount(); cellIndex++)
					{
						Cell cell = row.GetCellByIndex(cellIndex);
						// Cells already evaluated as pending formulas keep their state. A cell
						// whose evaluation failed earlier (state 2) is not tried again in this
						// sweep.
						if (cell.GetValueKindInternal() != CellKind.Value4 || cell.GetFormulaState() == 2)
						{
							continue;
						}
						try
						{
							try
							{
								engine.SetTracking(true);
								engine.Evaluate(cell);
								engine.SetTracking(false);
							}
							catch (StackOverflowException)
							{
								cell.AssignValue(FormulaError.Value2, 2);
							}
						}
						catch (CalcAbortException)
						{
							engine.ResetStack();
						}
						catch (Exception)
						{
							cell.SetFormulaState(2);
						}
					}
				}
			}
			// The queue-driven path is used from the next call on only when the options are
			// locked. Otherwise every call repeats the full sweep.
			if (options.Locked())
			{
				isCalculated = true;
				return;
			}
		}
		else
		{
			CalcEngine engine = new CalcEngine(this);
			engine.Initialize(ignoreErrors, evaluator);
			// Incremental path: each queued cell is evaluated from its stored formula node. Shared
			// formulas have the result spread as an array result; other cells get it assigned
			// directly.
			calcQueue.Prepare();
			while (calcQueue.Count() > 0)
			{
				Cell cell = calcQueue.Dequeue();
				if (cell.GetValueKindInternal() == CellKind.Value4 && cell.GetFormulaState() != 2)
				{
					try
					{
						FormulaNode node = sheets.Formulas().GetFormulaNode(cell);
						if (node != null)
						{
							object value = engine.EvaluateNode(node, cell);
							if (cell.HasSharedFormula())
							{
								ObjectCopier.AssignArrayResult(value, cell);
							}
							else
							{
								cell.AssignValue(value, 2);
							}
						}
					}
					catch (Exception ex)
					{
						// On failure the queue and its visited set are cleared. Unless errors are
						// ignored, the failure is raised with the cell address and sheet name
						// added to the message.
						calcQueue.Reset();
						calcQueue.visited.Clear();
						if (!ignoreErrors)
						{
							throw new FormulaException(ErrorCode2.Value5, DiagnosticLog.Describe(ex) + "\nError in calculating cell " + cell.GetAddress() + " in Worksheet " + cell.GetWorksheet().GetEntry().Name());
						}
					}
				}
			}
			calcQueue.Reset();
			isCalculated = true;
			engine.Finish();
		}
	}

	/// <summary>
	/// Evaluates formulas through a fresh EvaluationContext rather than CalcEngine. Only cells
	/// whose CheckCalculated returns true are calculated, and each sheet is completed before the
	/// next one starts.
	/// </summary>
	internal void VisitCells(bool ignoreErrors, IFormulaEvaluator evaluator)
	{
		EvaluationContext context = new EvaluationContext(this);
		context.SetEvaluator(evaluator);
		context.ignoreErrors = ignoreErrors;
		for (int sheetIndex = 0; sheetIndex < sheets.Count; sheetIndex++)
		{
			RowCollection rows = sheets.GetSheet(sheetIndex).Cells().Rows();
			for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
			{
				Row2 row = rows.GetRowAt(rowIndex);
				for (int cellIndex = 0; cellIndex < row.CellCount(); cellIndex++)
				{
					Cell cell = row.GetCellByIndex(cellIndex);
					if (!cell.HasFormula() || !cell.CheckCalculated(context))
					{
						continue;
					}
					try
					{
						cell.CalculateCell(context);
					}
					catch (CalcAbortException)
					{
						// An abort clears the context's stack and continues with the next cell.
						// Other exceptions propagate to the caller.
						context.ResetStack();
					}
				}
			}
			context.CompleteSheet(sheetIndex);
		}
	}

	internal CellFormat5 NameTable()
	{
		return sheets.NameTable();
	}

	internal void SetNameTable(CellFormat5 value)
	{
		sheets.SetNameTable(value);
	}

	internal bool IsValidFormula(string formula)
	{
		// The text must start with '=' and have at least one more character, so "=" alone and null
		// return false. For "=a1", "A1" is parsed.
		if (formula == null || formula.Length < 2 || formula[0] != '=')
		{
			return false;
		}
		formula = formula.Substring(1);
		FormulaParser parser = new FormulaParser(sheets);
		parser.isValid = true;
		bool valid;
		try
		{
			// The text is upper-cased before parsing, and any exception from parsing or validation
			// means the formula is not valid.
			parser.Parse(formula.ToUpper());
			parser.Validate();
			valid = parser.isValid;
		}
		catch
		{
			valid = false;
		}
		return valid;
	}

	internal bool HasVbaProject()
	{
		// For the storage route, a VBA project counts only when its storage holds the project
		// stream, macros are present and not disabled. A package with a VBA project name counts
		// regardless.
		if (sheets.VbaStorage() != null && sheets.VbaStorage().Streams().Contains("_VBA_PROJECT_CUR") && sheets.HasMacros() && !sheets.IsMacroDisabled())
		{
			return true;
		}
		if (package != null && package.vbaProjectName != null)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Like HasVbaProject, but the storage route does not check whether macros are present or
	/// disabled.
	/// </summary>
	internal bool HasVbaStorage()
	{
		if (sheets.VbaStorage() != null && sheets.VbaStorage().Streams().Contains("_VBA_PROJECT_CUR"))
		{
			return true;
		}
		if (package != null && package.vbaProjectName != null)
		{
			return true;
		}
		return false;
	}

	internal bool IsSignatureRequired()
	{
		return Options().isFlipped;
	}

	/// <summary>
	/// True when signature objects are held, or when the options flag read by IsSignatureRequired
	/// is set.
	/// </summary>
	internal bool HasSignatures()
	{
		if (digitalSignatures != null && digitalSignatures.signatures.Count > 0)
		{
			return true;
		}
		return IsSignatureRequired();
	}

	internal bool IsCompatible()
	{
		CompatibilityChecker checker = new CompatibilityChecker(this);
		return checker.IsCompatible();
	}

	internal void ConvertToCompatible()
	{
		CompatibilityChecker checker = new CompatibilityChecker(this);
		checker.ConvertToCompatible();
	}

	internal void ConvertToLatest()
	{
		CompatibilityChecker checker = new CompatibilityChecker(this);
		checker.ConvertToLatest();
	}

	public string FilePath()
	{
		return filePath;
	}

	public void SetFilePath(string value)
	{
		UpdateFilePath(value);
	}

	/// <summary>
	/// Keeps the directory with a trailing backslash, so that file names can be appended to it
	/// directly. For "C:\data\book.xls" the directory becomes "C:\data\". It stays null when
	/// GetDirectoryName returns null.
	/// </summary>
	private void UpdateFilePath(string path)
	{
		filePath = path;
		directoryPath = Path.GetDirectoryName(path);
		if (directoryPath != null)
		{
			directoryPath += "\\";
		}
	}

	public SortOperation DocumentProperties()
	{
		// Created lazily with its header flag on, so every caller shares one instance.
		if (documentProperties == null)
		{
			documentProperties = new SortOperation(this);
			documentProperties.SetHasHeader(true);
		}
		return documentProperties;
	}

	/// <summary>
	/// Replaces the current package. Callers read the package field right after this call to get
	/// the parsed archive.
	/// </summary>
	internal void LoadPackage(Stream stream)
	{
		package = new ExtendedData(this);
		package.info = new ExtraInfo();
		package.info.Load(stream);
	}

	internal ActiveMode ActiveMode()
	{
		return activeMode;
	}

	internal void SetActiveMode(ActiveMode value)
	{
		activeMode = value;
	}

	internal int EncryptionKeySize()
	{
		return encryptionKeySize;
	}

	internal void SetEncryptionKeySize(int value)
	{
		encryptionKeySize = value;
	}

	internal SaveOptions PeekSaveOptions()
	{
		return saveOptions;
	}

	/// <summary>
	/// Creates default save options on first access, so the save paths can read ResetAfterSave
	/// without a null check.
	/// </summary>
	internal SaveOptions SaveOptions()
	{
		if (saveOptions == null)
		{
			saveOptions = new SaveOptions();
		}
		return saveOptions;
	}

	internal void SetSaveOptions(SaveOptions value)
	{
		saveOptions = value;
	}

	internal bool ColorsModified()
	{
		return colorsModified;
	}

	public Color GetThemeColor(ThemeColorSlot slot)
	{
		return theme.GetColor((int)slot);
	}

	public void SetThemeColor(ThemeColorSlot slot, Color color)
	{
		// The colour is rebuilt from its ARGB parts before it is stored, so the theme gets a plain
		// ARGB colour, not a named one. The modified flag is set for later saving.
		theme.colors[(int)slot].SetColor(Color.FromArgb(color.A, color.R, color.G, color.B));
		colorsModified = true;
	}

	public string ThemeName()
	{
		return theme.name;
	}

	public void SetTheme(string name, Color[] colors)
	{
		theme = new Theme2(name, colors);
		colorsModified = true;
	}

	public void CopyThemeFrom(Workbook2 source, bool copyFonts)
	{
		// Copying a theme also takes over the source workbook's name table.
		theme.CopyFrom(source.theme, copyFonts);
		SetNameTable(source.NameTable());
		colorsModified = true;
	}

	internal string DirectoryPath()
	{
		return directoryPath;
	}

	internal void SetDirectoryPath(string value)
	{
		directoryPath = value;
	}

	internal string BackupPath()
	{
		return backupPath;
	}

	internal void SetBackupPath(string value)
	{
		backupPath = value;
	}

	/// <summary>
	/// True as soon as any external link has kind Value0; UpdateExternalReferences does nothing
	/// when none does.
	/// </summary>
	public bool HasHiddenSheet()
	{
		for (int i = 0; i < Sheets().ExternalLinks().Count; i++)
		{
			if (Sheets().ExternalLinks().GetItem(i).Kind() == CellKind2.Value0)
			{
				return true;
			}
		}
		return false;
	}

	public void UpdateExternalReferences(Workbook2[] workbooks)
	{
		if (!HasHiddenSheet())
		{
			return;
		}
		// The calc cache is dropped first, so values depending on the links are recomputed in full
		// after the references change.
		EnsureCalculated();
		for (int linkIndex = 0; linkIndex < Sheets().ExternalLinks().Count; linkIndex++)
		{
			Cell3 link = Sheets().ExternalLinks().GetItem(linkIndex);
			if (link.Kind() != CellKind2.Value0)
			{
				continue;
			}
			// Links whose resolved file does not exist are skipped and keep their cached data and
			// references.
			string path = link.ResolvePath(this);
			if (!File.Exists(path))
			{
				continue;
			}
			Workbook2 source = null;
			if (workbooks != null)
			{
				for (int i = 0; i < workbooks.Length; i++)
				{
					Workbook2 candidate = workbooks[i];
					// An already open workbook is reused when its path matches, ignoring case.
					// Otherwise the file is loaded with streaming selected but its streaming
					// settings disabled.
					if (candidate.FilePath().ToUpper() == path.ToUpper())
					{
						source = candidate;
						break;
					}
				}
			}
			if (source == null)
			{
				LoadOptions loadOptions = new LoadOptions();
				loadOptions.SetUseStreaming(true);
				loadOptions.StreamingSettings().SetEnabled(false);
				source = new Workbook2(path, loadOptions);
			}
			// Cached values from the previous link target are discarded before names and
			// references are rebuilt.
			ArrayList cachedData = link.CachedData();
			if (cachedData != null)
			{
				cachedData.Clear();
			}
			// A link with no sheet names yet only receives the source's sheet names and rebound
			// names. Cell and chart references are rewritten only in the other branch.
			if (link.SheetNames() == null)
			{
				link.SetSheetNames(new string[source.Sheets().Count]);
				for (int l = 0; l < source.Sheets().Count; l++)
				{
					link.SheetNames()[l] = source.Sheets().GetSheet(l).Name();
				}
				for (int m = 0; m < link.Names().Count; m++)
				{
					CellFormula3 definedName = (CellFormula3)link.Names()[m];
					string reference = definedName.Name();
					// A link name's SheetIndex is one-based, and 0 means workbook scope. Index 1
					// with name "Total" looks up "<source sheet 0>!Total" in the source's defined
					// names.
					if (definedName.SheetIndex() != 0)
					{
						reference = source.Sheets().GetSheet(definedName.SheetIndex() - 1).Name() + "!" + reference;
					}
					CellFormula2 sourceName = source.Sheets().DefinedNames().FindByName(reference);
					if (sourceName != null && sourceName.GetResolvedTokens() != null)
					{
						// When the source defines the name, its resolved tokens replace the link
						// name's tokens. Tokens present afterwards have their external references
						// updated against the source.
						definedName.SetTokens(Sheets(), sourceName.GetResolvedTokens());
					}
					if (definedName.Tokens() != null)
					{
						CellUtil.UpdateExternalReferences(definedName.Tokens(), -1, -1, source.Sheets(), source.Sheets(), 0, link, true, this);
					}
				}
			}
			else
			{
				string[] oldNames = link.SheetNames();
				link.SetSheetNames(new string[source.Sheets().Count]);
				for (int s = 0; s < source.Sheets().Count; s++)
				{
					link.SheetNames()[s] = source.Sheets().GetSheet(s).Name();
				}
				// Maps old sheet positions to new ones by name, ignoring case. Old names [Jan,
				// Feb] against source sheets [Feb, Mar, Jan] give {0→2, 1→0}. An old sheet missing
				// from the source gets no entry.
				Hashtable sheetMap = new Hashtable();
				for (int t = 0; t < oldNames.Length; t++)
				{
					string oldName = oldNames[t].ToUpper();
					for (int v = 0; v < source.Sheets().Count; v++)
					{
						if (source.Sheets().GetSheet(v).Name().ToUpper() == oldName)
						{
							sheetMap.Add(t, v);
							break;
						}
					}
				}
				// The reference table is remapped for this link before formula tokens are
				// rewritten with the new sheet list.
				Sheets().ReferenceTable().RemapSheets(linkIndex, sheetMap);
				for (int w = 0; w < link.Names().Count; w++)
				{
					CellFormula3 definedName = (CellFormula3)link.Names()[w];
					string reference = definedName.Name();
					if (definedName.SheetIndex() != 0)
					{
						reference = source.Sheets().GetSheet(definedName.SheetIndex() - 1).Name() + "!" + reference;
					}
					CellFormula2 sourceName = source.Sheets().DefinedNames().FindByName(reference);
					if (sourceName != null && sourceName.GetResolvedTokens() != null)
					{
						definedName.SetTokens(Sheets(), sourceName.GetResolvedTokens());
					}
					if (definedName.Tokens() != null)
					{
						CellUtil.UpdateExternalReferences(definedName.Tokens(), -1, -1, source.Sheets(), source.Sheets(), 0, link, true, this);
					}
				}
				// Every formula cell, shared formula, chart series value record and workbook
				// defined name is rewritten against this link. Chart data is touched only when it
				// contains an external reference.
				for (int sheetIndex = 0; sheetIndex < sheets.Count; sheetIndex++)
				{
					Worksheet3 cellData = sheets.GetSheet(sheetIndex).Cells();
					for (int rowIndex = 0; rowIndex < cellData.Rows().Count; rowIndex++)
					{
						Row2 row = cellData.Rows().GetRowAt(rowIndex);
						for (int cellIndex = 0; cellIndex < row.CellCount(); cellIndex++)
						{
							Cell cell = row.GetCellByIndex(cellIndex);
							if (cell.HasFormula())
							{
								CellFormula formula = cell.GetFormulaData();
								CellUtil.UpdateExternalReferences(formula.tokens, -1, -1, sheets, source.Sheets(), linkIndex, link, false, this);
								if (formula.SharedFormula() != null)
								{
									CellUtil.UpdateExternalReferences(formula.SharedFormula().GetTokens(), -1, -1, sheets, source.Sheets(), linkIndex, link, false, this);
								}
							}
						}
					}
					ChartElementRules charts = sheets.GetSheet(sheetIndex).Charts();
					for (int chartIndex = 0; chartIndex < charts.Count; chartIndex++)
					{
						ChartModel2 chart = charts.GetChart(chartIndex);
						for (int seriesIndex = 0; seriesIndex < chart.get_SeriesCollection().Count; seriesIndex++)
						{
							IRecordBuffer values = chart.get_SeriesCollection().GetSeries(seriesIndex).ValuesRecord();
							if (values != null)
							{
								byte[] data = values.GetData();
								if (data != null && CellUtil.HasExternalReference(data, -1, -1, sheets))
								{
									CellUtil.UpdateExternalReferences(data, -1, -1, sheets, source.Sheets(), linkIndex, link, false, this);
								}
							}
						}
					}
				}
				for (int nameIndex = 0; nameIndex < sheets.DefinedNames().Count; nameIndex++)
				{
					CellFormula2 definedName = sheets.DefinedNames().GetItem(nameIndex);
					if (definedName.GetTokens() != null)
					{
						CellUtil.UpdateExternalReferences(definedName.GetTokens(), -1, -1, sheets, source.Sheets(), linkIndex, link, false, this);
					}
				}
			}
		}
	}

	internal PropertyBuilder DefinedStyles()
	{
		return Sheets().Properties();
	}

	internal DataValidationCollection DataValidations()
	{
		return Sheets().DataValidations();
	}

	internal AccessMode2 FileFormat()
	{
		return fileFormat;
	}

	/// <summary>
	/// Changing the format can change calcMode. A real change converts all formula tokens through
	/// OnCalcModeChanged before the new mode is stored.
	/// </summary>
	internal void SetFileFormat(AccessMode2 format)
	{
		fileFormat = format;
		CalcMode mode = GetCalcModeFor(format, calcMode, true);
		if (mode != calcMode)
		{
			OnCalcModeChanged(calcMode, mode);
		}
		calcMode = mode;
	}

	/// <summary>
	/// Like SetFileFormat, except that the caller decides whether Value14 and Value20 formats fall
	/// back to Value0 mode.
	/// </summary>
	internal void SetFileFormatWithFlag(AccessMode2 format, bool preferLegacy)
	{
		fileFormat = format;
		CalcMode mode = GetCalcModeFor(format, calcMode, preferLegacy);
		if (mode != calcMode)
		{
			OnCalcModeChanged(calcMode, mode);
		}
		calcMode = mode;
	}

	/// <summary>
	/// Updates format and mode without converting formulas. This is only consistent when no
	/// formulas need converting, or when they are already in the target layout.
	/// </summary>
	internal void SetFileFormatQuiet(AccessMode2 format)
	{
		fileFormat = format;
		CalcMode mode = GetCalcModeFor(format, calcMode, true);
		calcMode = mode;
	}

	internal CalcMode CalcMode()
	{
		return calcMode;
	}

	internal void SetCalcMode(CalcMode mode)
	{
		if (mode != calcMode)
		{
			OnCalcModeChanged(calcMode, mode);
		}
		calcMode = mode;
		// Every mode change also resets the options for format Value1 with the new mode, keeping
		// existing content.
		options.Reset(AccessMode2.Value1, calcMode, true);
	}

	internal ChartLayoutMode ProtectionLevel()
	{
		return protectionLevel;
	}

	internal void SetProtectionLevel(ChartLayoutMode value)
	{
		protectionLevel = value;
	}

	internal ChartLayoutMode DefaultProtection()
	{
		return defaultProtection;
	}

	internal void SetDefaultProtection(ChartLayoutMode value)
	{
		defaultProtection = value;
	}

	private void SetFileFormatInternal(AccessMode2 format)
	{
		fileFormat = format;
		calcMode = GetCalcModeFor(format, calcMode, true);
	}

	/// <summary>
	/// Value1–Value4 always give Value0, and Value6, Value8, Value10, Value12 and Value21 give
	/// Value1. Value14 and Value20 give Value0 only when preferLegacy is set. Any other format
	/// keeps the current mode.
	/// </summary>
	private static CalcMode GetCalcModeFor(AccessMode2 format, CalcMode current, bool preferLegacy)
	{
		switch (format)
		{
			case AccessMode2.Value2:
			case AccessMode2.Value3:
			case AccessMode2.Value4:
			case AccessMode2.Value1:
				return global::CalcMode.Value0;
			default:
				return current;
			case AccessMode2.Value14:
			case AccessMode2.Value20:
				if (preferLegacy)
				{
					return global::CalcMode.Value0;
				}
				return current;
			case AccessMode2.Value6:
			case AccessMode2.Value8:
			case AccessMode2.Value10:
			case AccessMode2.Value12:
			case AccessMode2.Value21:
				return global::CalcMode.Value1;
		}
	}

	internal bool IsAutoCalc()
	{
		return calcMode == global::CalcMode.Value1;
	}

	internal bool IsCalcAutomatic()
	{
		return calcMode == global::CalcMode.Value1;
	}

	internal bool ShouldRecalculate()
	{
		return shouldRecalculate;
	}

	internal void SetShouldRecalculate(bool value)
	{
		shouldRecalculate = value;
	}

	/// <summary>
	/// Only the Value1→Value0 and Value0→Value1 transitions convert formulas. Other transitions
	/// leave the tokens as they are.
	/// </summary>
	private void OnCalcModeChanged(CalcMode previous, CalcMode next)
	{
		switch (previous)
		{
			case global::CalcMode.Value1:
				if (next != global::CalcMode.Value0)
				{
					return;
				}
				RestrictFormulaReferences();
				break;
			case global::CalcMode.Value0:
				if (next == global::CalcMode.Value1)
				{
					ExpandFormulaReferences();
				}
				break;
		}
	}

	private void ExpandFormulaReferences()
	{
		// The cached calculation engine is dropped, because its data refers to the token layout
		// that is about to change.
		sheets.calcEngine = null;
		byte[] tokens;
		int row, column;
		ShapeCollection definedNames = sheets.DefinedNames();
		for (int i = 0; i < definedNames.Count; i++)
		{
			CellFormula2 definedName = definedNames.GetItem(i);
			tokens = definedName.GetTokens();
			// Name token arrays of two bytes or fewer are left unconverted.
			if (tokens != null && tokens.Length > 2)
			{
				definedName.SetTokens(TokenConverter.ConvertTokens(tokens, -1, 0, 0, true));
			}
		}
		foreach (Cell3 link in sheets.ExternalLinks())
		{
			if (link.Names() != null && link.Names().Count > 0)
			{
				for (int k = 0; k < link.Names().Count; k++)
				{
					TokenConverter.ConvertName((CellFormula3)link.Names()[k]);
				}
			}
		}
		for (int m = 0; m < sheets.Count; m++)
		{
			Worksheet4 sheet = sheets.GetSheet(m);
			// Sheets of kind Value2 are handled through their first chart only. The cell,
			// validation, segment and rule conversions below apply to the other sheets.
			if (sheet.Kind() == WorksheetKind.Value2)
			{
				sheet.Charts().GetChart(0).NegateBinaryBlocks();
			}
			else
			{
				if (sheet.AutoFilters() != null && sheet.AutoFilters().Count > 0)
				{
					sheet.AutoFilterData().ExpandReferences();
				}
				foreach (object rowItem in sheet.Cells().Rows())
				{
					foreach (Cell cell in ((Row2)rowItem).Cells())
					{
						if (cell.HasFormula())
						{
							tokens = cell.GetFormulaBytes();
							if (tokens != null)
							{
								// Cell formulas are converted with the cell's own row and column,
								// so positions can be resolved relative to the cell. Shared
								// formula tokens use the same cell position.
								cell.SetFormulaBytes(TokenConverter.ConvertTokens(tokens, -1, cell.GetRow(), cell.GetColumn(), false));
								if (cell.GetFormulaData().SharedFormula() != null)
								{
									tokens = cell.GetFormulaData().SharedFormula().GetTokens();
									cell.GetFormulaData().SharedFormula().SetTokens(TokenConverter.ConvertTokens(tokens, -1, cell.GetRow(), cell.GetColumn(), false));
								}
							}
						}
					}
				}
				FontOptionList validations = sheet.Validations();
				for (int t = 0; t < validations.Count; t++)
				{
					CellRecord2 validation = validations.GetItem(t);
					validation.GetCellAddress(out row, out column);
					if (validation.get_ValueTokens() != null)
					{
						validation.set_ValueTokens(TokenConverter.ConvertTokens(validation.get_ValueTokens(), 0, row, column, true));
					}
					if (validation.get_AlternateTokens() != null)
					{
						validation.set_AlternateTokens(TokenConverter.ConvertTokens(validation.get_AlternateTokens(), 0, row, column, true));
					}
				}
				SegmentList segments = sheet.segments;
				if (segments != null && segments.Count > 0)
				{
					for (int v = 0; v < segments.Count; v++)
					{
						segments.GetBand(v).ConvertFormulas(true);
					}
				}
				CellFormatList formatRules = sheet.FormatRules();
				if (formatRules.Count > 0)
				{
					formatRules.ExpandReferences();
				}
			}
		}
	}

	private void RestrictFormulaReferences()
	{
		sheets.calcEngine = null;
		// Formulas held only as text get tokens first, so they are converted with the rest instead
		// of being skipped.
		ApplyMarkedFormulas();
		byte[] tokens;
		int row, column;
		ShapeCollection definedNames = sheets.DefinedNames();
		for (int i = 0; i < definedNames.Count; i++)
		{
			CellFormula2 definedName = definedNames.GetItem(i);
			tokens = definedName.GetTokens();
			if (tokens != null && tokens.Length > 2)
			{
				definedName.SetTokens(TokenCloner.ConvertTokens(tokens, -1));
			}
		}
		foreach (Cell3 link in sheets.ExternalLinks())
		{
			if (link.Names() != null && link.Names().Count > 0)
			{
				for (int k = 0; k < link.Names().Count; k++)
				{
					TokenCloner.ConvertName((CellFormula3)link.Names()[k]);
				}
			}
		}
		for (int m = 0; m < sheets.Count; m++)
		{
			Worksheet4 sheet = sheets.GetSheet(m);
			if (sheet.Kind() == WorksheetKind.Value2)
			{
				sheet.Charts().GetChart(0).NegateBinaryBlocksLegacy();
			}
			else
			{
				if (sheet.AutoFilters() != null && sheet.AutoFilters().Count > 0)
				{
					sheet.AutoFilters().RestrictReferences();
				}
				// Collects each table's column names with the table's position, so
				// ResetSubtotalTable can match structured references in formulas.
				List<object[]> tableColumns = new List<object[]>();
				for (int s = 0; s < sheet.ListObjects().Count; s++)
				{
					foreach (AttributeItem tableColumn in sheet.ListObjects().GetItem(s).GetColumns())
					{
						tableColumns.Add(new object[] { s, tableColumn.Name() });
					}
				}
				foreach (object rowItem in sheet.Cells().Rows())
				{
					foreach (Cell cell in ((Row2)rowItem).Cells())
					{
						if (cell.HasFormula())
						{
							tokens = cell.GetFormulaBytes();
							if (tokens != null)
							{
								// Runs before the tokens are converted, so the formula text it
								// reads still comes from the original tokens.
								ResetSubtotalTable(cell, sheet, tableColumns);
								cell.SetFormulaBytes(TokenCloner.ConvertTokens(tokens, -1));
								if (cell.GetFormulaData().SharedFormula() != null)
								{
									tokens = cell.GetFormulaData().SharedFormula().GetTokens();
									cell.GetFormulaData().SharedFormula().SetTokens(TokenCloner.ConvertTokens(tokens, -1));
								}
							}
						}
					}
				}
				FontOptionList validations = sheet.Validations();
				for (int w = 0; w < validations.Count; w++)
				{
					CellRecord2 validation = validations.GetItem(w);
					validation.GetCellAddress(out row, out column);
					if (validation.get_ValueTokens() != null)
					{
						validation.set_ValueTokens(TokenCloner.ConvertTokens(validation.get_ValueTokens(), 0));
					}
					if (validation.get_AlternateTokens() != null)
					{
						validation.set_AlternateTokens(TokenCloner.ConvertTokens(validation.get_AlternateTokens(), 0));
					}
				}
				SegmentList segments = sheet.segments;
				if (segments != null && segments.Count > 0)
				{
					for (int y = 0; y < segments.Count; y++)
					{
						segments.GetBand(y).ConvertFormulas(false);
					}
				}
				CellFormatList formatRules = sheet.FormatRules();
				if (formatRules.Count > 0)
				{
					formatRules.RestrictReferences();
				}
			}
		}
	}

	private void ResetSubtotalTable(Cell cell, Worksheet4 sheet, List<object[]> tableColumns)
	{
		// A formula whose text cannot be produced is ignored: the exception is swallowed and
		// formula stays null.
		string formula = null;
		try
		{
			formula = cell.GetFormulaString();
		}
		catch
		{
		}
		if (tableColumns.Count > 0 && formula != null && formula.Contains("=SUBTOTAL"))
		{
			// Takes the text between the first '[' and the first ']'. For
			// "=SUBTOTAL(109,Table1[Amount])" this is "Amount". The first table having a column of
			// exactly that name, compared with case, is marked unsorted.
			int start = cell.GetFormulaString().IndexOf("[");
			int end = cell.GetFormulaString().IndexOf("]");
			if (start != -1 && end != -1)
			{
				string columnName = cell.GetFormulaString().Substring(start + 1, end - start - 1);
				foreach (object[] entry in tableColumns)
				{
					int tableIndex = (int)entry[0];
					if (entry[1].ToString().Equals(columnName))
					{
						sheet.ListObjects().GetItem(tableIndex).SetSorted(false);
						return;
					}
				}
			}
		}
	}

	private Stream DecryptWithInfo(CompoundFile file, byte[] info)
	{
		// Layout as read here: a header length at offset 8 and algorithm, hash and key-size fields
		// at 20, 24 and 32. A salt length comes after the header, followed by salt, verifier, four
		// skipped bytes and the verifier hash. With header length 40 and salt length 16, the salt
		// is bytes 56–71, the verifier 72–87, and the hash runs from 92 to the end.
		int length = BitConverter.ToInt32(info, 8);
		uint algorithm = BitConverter.ToUInt32(info, 20);
		uint hashAlgorithm = BitConverter.ToUInt32(info, 24);
		uint keySize = BitConverter.ToUInt32(info, 32);
		int offset = 12 + length;
		length = BitConverter.ToInt32(info, offset);
		offset += 4;
		byte[] salt = new byte[length];
		byte[] verifier = new byte[length];
		Array.Copy(info, offset, salt, 0, length);
		offset += length;
		Array.Copy(info, offset, verifier, 0, length);
		offset += length;
		offset += 4;
		byte[] verifierHash = new byte[info.Length - offset];
		Array.Copy(info, offset, verifierHash, 0, verifierHash.Length);
		Stream result;
		try
		{
			// With no password supplied, the default password is tried, so packages encrypted with
			// it open without user input.
			string password = Options().Formula();
			if (password == null || password == "")
			{
				password = MellaRio.Core.Spreadsheet.XlsWorkbook.GetDefaultPassword();
			}
			EncryptionContext encryption = new EncryptionContext(password, salt, verifier, verifierHash, "", keySize, 0u, hashAlgorithm, algorithm);
			if (!encryption.VerifyPassword())
			{
				throw new FormulaException(ErrorCode2.Value8, "Invalid password.");
			}
			result = encryption.Decrypt(file.Streams().GetStream("EncryptedPackage"));
		}
		catch
		{
			// Any failure, including a wrong password or a malformed package, is reported as a
			// password error. The message depends on whether the caller supplied a password.
			if (Options().Formula() != null && !(Options().Formula() == ""))
			{
				throw new FormulaException(ErrorCode2.Value8, "Invalid password.");
			}
			throw new FormulaException(ErrorCode2.Value8, "Please provide password for the Workbook file.");
		}
		return result;
	}

	private Stream DecryptPackage(CompoundFile file)
	{
		// The whole EncryptionInfo stream is read into memory. Bytes 0 and 2 decide between the
		// StandardEncryption path and the parser in DecryptWithInfo.
		MemoryStream infoStream = file.Streams().GetStream("EncryptionInfo");
		byte[] info = new byte[(int)infoStream.Length];
		infoStream.Read(info, 0, info.Length);
		if (info[0] == 4 && info[2] == 4)
		{
			string password = MellaRio.Core.Spreadsheet.XlsWorkbook.GetDefaultPassword();
			if (Options().Formula() != null && Options().Formula() != "")
			{
				password = Options().Formula();
			}
			// Here the password is passed as UTF-16 bytes, with the supplied password taking
			// precedence over the default.
			StandardEncryption encryption = new StandardEncryption(file, info, Encoding.Unicode.GetBytes(password));
			if (encryption.VerifyPassword())
			{
				return encryption.Decrypt();
			}
			throw new FormulaException(ErrorCode2.Value8, "Invalid password.");
		}
		return DecryptWithInfo(file, info);
	}

	internal void ThrowIfCancelled()
	{
		// Does nothing when no token is set. Long-running code calls this to stop with a dedicated
		// error code once cancellation is requested.
		if (cancellation != null && cancellation.isCancelled)
		{
			throw new FormulaException(ErrorCode2.Value17, "Interrupted by user");
		}
	}

	public CancellationToken Cancellation()
	{
		return cancellation;
	}

	public void SetCancellation(CancellationToken value)
	{
		cancellation = value;
	}

	/// <summary>
	/// Created on first access, so all callers share one cache.
	/// </summary>
	public ValueCache ValueCache()
	{
		if (valueCache == null)
		{
			valueCache = new ValueCache();
		}
		return valueCache;
	}

	public string Title()
	{
		return title;
	}

	public void SetTitle(string value)
	{
		title = value;
	}

	public void AddTable(string schema, string sheetName, int row, int column)
	{
		// Each call replaces the schema list with a new one holding only this schema.
		tableSchemas = new PivotCacheLists();
		PivotCacheLists schemas = tableSchemas;
		string schemaId = TextUtil.AddSchema(schema, schemas);
		schemas.items.Add(schemaId);
		XmlMapInfo map = new XmlMapInfo();
		// The map id and name both use the current map count plus one. With two maps present, the
		// new map gets id 3 and name "Schema3". The count is read before Add, so it stays the same
		// for all three uses.
		map.id = Sheets().XmlMaps().Count + 1;
		Sheets().XmlMaps().schemaIds.Add(TextUtil.CreateSchemaId(Sheets().XmlMaps().Count + 1));
		Sheets().XmlMaps().selectionNamespaces = "";
		XmlMapInfo namedMap = map;
		string prefix = "Schema";
		int mapNumber = Sheets().XmlMaps().Count + 1;
		namedMap.schemaName = prefix + mapNumber.ToString();
		map.styleInfo = new XmlMapProperties();
		map.styleInfo.enabled = true;
		Sheets().XmlMaps().Add(map);
		Worksheet4 sheet = Sheets().GetSheetByName(sheetName);
		ListObject2 table = new ListObject2(sheet.ListObjects());
		// The new table's display name is "Table1" on every call. The sheet is looked up by name
		// and used without a null check.
		table.SetDisplayName("Table1");
		sheet.ListObjects().Add(table);
		table.SetColumns(new AttributeList(table));
		XmlMapBuilder.Populate(map, schema, sheet, table, row, column);
	}

	public void RemoveSignatures()
	{
		if (package != null)
		{
			package.RemoveSignatures();
		}
		// Signature streams are removed from the VBA storage as well, and the flag read by
		// IsSignatureRequired is cleared, so HasSignatures turns false.
		if (Sheets().VbaStorage() != null)
		{
			Sheets().VbaStorage().Streams().Remove("_signatures");
			Sheets().VbaStorage().Streams().Remove("_xmlsignatures");
		}
		signatureInfo = null;
		digitalSignatures = null;
		Options().isFlipped = false;
	}

	public void SetDigitalSignatures(DigitalSignatureSet value)
	{
		digitalSignatures = value;
	}

	/// <summary>
	/// Signatures set directly take precedence. Otherwise they come from the loaded signature info,
	/// and the result is null when neither is present.
	/// </summary>
	public DigitalSignatureSet GetSignatures()
	{
		if (digitalSignatures != null)
		{
			return digitalSignatures;
		}
		if (signatureInfo == null)
		{
			return null;
		}
		return signatureInfo.GetSignatures();
	}

	internal SignatureInfo SignatureInfo()
	{
		return signatureInfo;
	}

	internal void SetSignatureInfo(SignatureInfo value)
	{
		signatureInfo = value;
	}

	internal void WriteSignatures(Stream stream)
	{
		if (digitalSignatures != null && digitalSignatures.signatures.Count > 0)
		{
			// The stream is rewound before the signatures are written. Nothing is written, and the
			// position is left alone, when no signatures are held.
			stream.Position = 0L;
			PackageSignatureWriter writer = new PackageSignatureWriter(digitalSignatures);
			writer.Write(stream);
		}
	}

	internal void WriteSignaturesToStorage(CompoundFile file)
	{
		if (digitalSignatures != null && digitalSignatures.signatures.Count > 0)
		{
			CompoundSignatureWriter writer = new CompoundSignatureWriter(digitalSignatures);
			writer.Write(file);
		}
	}

	internal int CountRows(string text, string format, CellSearchOptions searchOptions, int startIndex)
	{
		// Each search helper builds a new CellSearcher over the sheets, so no search state is kept
		// between calls. This one also sets the starting index.
		return new CellSearcher(Sheets(), searchOptions) { startIndex = startIndex }.CountRows(text, format);
	}

	internal int CountMatches(int column, object value)
	{
		CellSearcher searcher = new CellSearcher(Sheets());
		return searcher.CountMatches(column, value);
	}

	internal int FindColumn(string text, int row)
	{
		CellSearcher searcher = new CellSearcher(Sheets());
		return searcher.FindColumn(text, row);
	}

	internal int FindRow(bool exactMatch, object value)
	{
		CellSearcher searcher = new CellSearcher(Sheets());
		return searcher.FindRow(exactMatch, value);
	}

	internal Hashtable ExtraData()
	{
		return extraData;
	}

	internal bool IsRefreshing()
	{
		return isRefreshing;
	}

	internal void SetIsRefreshing(bool value)
	{
		isRefreshing = value;
	}

	internal bool IsLoaded()
	{
		return isLoaded;
	}

	internal void SetIsLoaded(bool value)
	{
		isLoaded = value;
	}

	internal bool IsInitializing()
	{
		return isInitializing;
	}

	internal void SetIsInitializing(bool value)
	{
		isInitializing = value;
	}
}
