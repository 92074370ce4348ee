/*
 * Renders a worksheet to an image, a stream, a file or an in-memory output object. Each public
 * entry first checks CanRender, then Render calls PrepareOutput, which picks a ChartModel2 or a
 * PlotArea2 sink based on isDirty, stores it in factory and fills it with page setup, styles,
 * body, title and layout. RenderFactory then builds a RenderContext sized to the sink, which
 * either writes to the given stream or yields a bitmap. The fields sheet, context, isDirty and
 * factory are only valid after PrepareOutput has run. When IsLicensed is false, bitmaps get a
 * warning drawn on them and metafile output gets a flag.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Spire.License;
using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class DocumentExporter : IDisposable
{
	/// <summary>
	/// Worksheet being prepared; set in PrepareOutput and read by ApplyPageSetup and the helpers it
	/// calls.
	/// </summary>
	private WorkbookContext2 sheet;

	/// <summary>
	/// Sink chosen by PrepareOutput: after each call it equals either bitmapOutput or
	/// metafileOutput, and Render reads its size from it.
	/// </summary>
	private IOutputSink factory;

	private ChartModel2 bitmapOutput;

	private PlotArea2 metafileOutput;

	private ConverterSetting settings;

	private EvaluationContext context;

	/// <summary>
	/// True when rog() returns a non-empty array; an entry list that is still empty then gets
	/// filled in PrepareOutput.
	/// </summary>
	private bool hasEntries;

	/// <summary>
	/// When set, the output kind comes from worksheet.rrh() instead of from the evaluation
	/// context's afov().
	/// </summary>
	internal bool useSheetMode;

	private InternalLicense license;

	private bool stateFlag;

	/// <summary>
	/// True selects PlotArea2 output and false selects ChartModel2; the initial value is
	/// overwritten on every PrepareOutput call.
	/// </summary>
	private bool isDirty = true;

	internal DocumentExporter(ConverterSetting converterSetting)
	{
		settings = converterSetting;
		// Replacing null with a default keeps settings non-null, which the JPEG overloads rely on
		// when they write JPEGQuality.
		if (settings == null)
		{
			settings = new ConverterSetting();
		}
	}

	/// <summary>
	/// Chart, dialog, macro and module sheets are rejected, as is any sheet where either value read
	/// from roc() is zero; callers then return null or do nothing.
	/// </summary>
	private bool CanRender(WorkbookContext2 worksheet)
	{
		switch (worksheet.rpc())
		{
		case RecordKind.ChartSheet:
		case RecordKind.DialogSheet:
		case RecordKind.MacroSheet:
		case RecordKind.ModuleSheet:
			return false;
		}
		if (worksheet.roc().fvm() == 0)
		{
			return false;
		}
		if (worksheet.roc().fvh() == 0)
		{
			return false;
		}
		return true;
	}

	private RenderContext Render(WorkbookContext2 worksheet, Stream stream, ImageFormat format)
	{
		PrepareOutput(worksheet);
		// aqzw selects the render mode; RenderToCanvas passes aqzx instead, and a null stream
		// means the result stays in memory.
		int gap = RenderFactory.aqzw;
		return RenderFactory.aqzy(gap, factory.__n0b918943df0962bc7a1824c0().Width, factory.__n0b918943df0962bc7a1824c0().Height, format, settings, stream, (ExportContext)factory);
	}

	internal void SaveToFile(string fileName, WorkbookContext2 worksheet)
	{
		if (!CanRender(worksheet))
		{
			return;
		}
		ImageFormat imageFormat = ImageFormat.Bmp;
		// The file extension picks the format, with Bmp passed as the fallback.
		imageFormat = FormatResolver.ruz(Path.GetExtension(fileName), imageFormat);
		SaveToFile(fileName, imageFormat, worksheet);
	}

	internal void SetLicense(InternalLicense internalLicense)
	{
		license = internalLicense;
	}

	internal Bitmap ToBitmap(WorkbookContext2 worksheet)
	{
		Bitmap bitmap = null;
		if (!CanRender(worksheet))
		{
			return null;
		}
		ImageFormat imageFormat = ImageFormat.Bmp;
		// A null stream is passed, so the bitmap is taken from the render context instead of being
		// written out.
		RenderContext renderContext = Render(worksheet, null, imageFormat);
		if (renderContext != null)
		{
			bitmap = renderContext.__n59e19706d51d39f66711c265();
			Graphics g = Graphics.FromImage(bitmap);
			if (!IsLicensed())
			{
				DrawEvaluationWarning(g);
			}
		}
		return bitmap;
	}

	private bool IsLicensed()
	{
		LicenseType licenseType = LicenseType.Trial;
		// An explicitly set license is validated first; without a valid one, LicenseManager is
		// asked for a license for the Workbook type.
		if (license != null && LicenseValidator.ihx(license))
		{
			licenseType = LicenseType.Standard;
		}
		else
		{
			System.ComponentModel.License validLicense = null;
			System.ComponentModel.LicenseManager.IsValid(typeof(MellaRio.Workbook), this, out validLicense);
			licenseType = LicenseValidator.ihx(validLicense);
		}
		// A license whose product name matches this string counts as licensed whatever the
		// validator returned.
		if (license != null && license.ProductName == RecordTableEnumerator.b("-E\u001a\\", 16))
		{
			return true;
		}
		if (licenseType == LicenseType.Standard)
		{
			return true;
		}
		return false;
	}

	internal static void DrawEvaluationWarning(Graphics graphics)
	{
		// The font family and the warning text both come from RecordTableEnumerator.b.
		Font font = new Font(RecordTableEnumerator.b("XCI\\4LSM", 9), 10f);
		string[] lines = new string[1] { RecordTableEnumerator.b("XCI\\4LSM", 9) + NameValidator2.bbje() };
		SizeF[] sizes = new SizeF[lines.Length];
		PointF location = new PointF(0f, 0f);
		for (int i = 0; i < lines.Length; i++)
		{
			sizes[i] = graphics.MeasureString(lines[i], font);
		}
		// Alpha 153 out of 255 makes the red text partly transparent; drawing starts at (10, 20)
		// and each line moves down by its measured height.
		SolidBrush brush = new SolidBrush(Color.FromArgb(153, 255, 0, 0));
		location.Y = 20f;
		location.X = 10f;
		for (int j = 0; j < lines.Length; j++)
		{
			graphics.DrawString(lines[j], font, brush, new RectangleF(location, sizes[j]));
			location.Y += sizes[j].Height;
		}
	}

	internal void SaveToFile(string fileName, ImageFormat format, WorkbookContext2 worksheet)
	{
		if (!CanRender(worksheet))
		{
			return;
		}
		// FileMode.Create overwrites an existing file, and the stream is closed after the render
		// context has written to it.
		using (FileStream stream = new FileStream(fileName, FileMode.Create))
		{
			RenderContext renderContext = Render(worksheet, stream, format);
			renderContext?.__n670671cd97404156226e5079();
		}
	}

	internal void SaveToFile(string fileName, long quality, WorkbookContext2 worksheet)
	{
		if (!CanRender(worksheet))
		{
			return;
		}
		ImageFormat jpegFormat = ImageFormat.Jpeg;
		// The quality is stored in the shared settings, so it also applies to later exports from
		// this instance.
		settings.JPEGQuality = (int)quality;
		SaveToFile(fileName, jpegFormat, worksheet);
	}

	internal void SaveToStream(Stream stream, long quality, WorkbookContext2 worksheet)
	{
		if (!CanRender(worksheet))
		{
			return;
		}
		ImageFormat jpegFormat = ImageFormat.Jpeg;
		settings.JPEGQuality = (int)quality;
		SaveToStream(stream, jpegFormat, worksheet);
	}

	internal void SaveToStream(Stream stream, ImageFormat format, WorkbookContext2 worksheet)
	{
		SaveToStream(stream, format, worksheet, false);
	}

	internal void SaveToStream(Stream stream, ImageFormat format, WorkbookContext2 worksheet, bool asMetafile)
	{
		if (!CanRender(worksheet))
		{
			return;
		}
		RenderContext renderContext = Render(worksheet, stream, format);
		if (renderContext == null)
		{
			return;
		}
		// The normal write call is used unless a metafile was asked for and the context is
		// EmfFlags; in that case axcj receives true when the output is unlicensed.
		if (!asMetafile || !(renderContext is EmfFlags))
		{
			renderContext.__n670671cd97404156226e5079();
			return;
		}
		(renderContext as EmfFlags).axcj(!IsLicensed());
	}

	internal Canvas3 RenderToCanvas(WorkbookContext2 worksheet)
	{
		if (!CanRender(worksheet))
		{
			return null;
		}
		IOutputSink output = PrepareOutput(worksheet);
		int gap = RenderFactory.aqzx;
		// Settings and stream are null here, and the result is cast to EmfRasterRenderer to read
		// its drawing state.
		EmfRasterRenderer renderer = (EmfRasterRenderer)RenderFactory.aqzy(gap, factory.__n0b918943df0962bc7a1824c0().Width, factory.__n0b918943df0962bc7a1824c0().Height, ImageFormat.Bmp, null, null, (ExportContext)output);
		return renderer.GetDrawingState();
	}

	internal static IOutputSink CreateOutput(WorkbookContext2 worksheet)
	{
		IOutputSink output = null;
		// A temporary exporter builds the sink and is disposed before the sink is returned.
		using (DocumentExporter exporter = new DocumentExporter(null))
		{
			try
			{
				if (worksheet.rov().tcn().afov())
				{
					output = exporter.GetMetafileOutput(worksheet);
				}
				else
				{
					output = exporter.GetBitmapOutput(worksheet);
				}
			}
			finally
			{
				// The finally block still runs this step on the sink's component if building the
				// sink threw.
				if (output != null && ((ExportContext)output).__n5feceb66ffc86f38d952786c() != null)
				{
					((ExportContext)output).__n5feceb66ffc86f38d952786c().__n624b60c58c9d8bfb6ff1886c();
				}
			}
		}
		return output;
	}

	internal ChartModel2 GetBitmapOutput(WorkbookContext2 worksheet)
	{
		if (!CanRender(worksheet))
		{
			return null;
		}
		Render(worksheet, null, ImageFormat.Bmp);
		bitmapOutput.__nd59eced1ded07f84c145592f();
		return bitmapOutput;
	}

	internal PlotArea2 GetMetafileOutput(WorkbookContext2 worksheet)
	{
		if (!CanRender(worksheet))
		{
			return null;
		}
		Render(worksheet, null, ImageFormat.Bmp);
		metafileOutput.__nd59eced1ded07f84c145592f();
		return metafileOutput;
	}

	private IOutputSink PrepareOutput(WorkbookContext2 worksheet)
	{
		context = worksheet.rov().tcn();
		if (useSheetMode)
		{
			// isDirty is set on every call, so the output kind can change between exports from the
			// same instance.
			isDirty = worksheet.rrh() == DataMode.Metafile;
		}
		else
		{
			isDirty = context.afov();
		}
		sheet = worksheet;
		hasEntries = worksheet.rog() != null && worksheet.rog().Length > 0;
		// rom() runs only when entries exist but the rpe() collection is still empty.
		if (hasEntries && worksheet.rpe().Count == 0)
		{
			worksheet.rom();
		}
		Font font = null;
		Color backColor = Color.Empty;
		font = CreateFont(worksheet.rpi().__n2c624232cdd221771294dfbb());
		if (!worksheet.rpi().__n2c624232cdd221771294dfbb().xpc.gzn() && !worksheet.rpi().__n2c624232cdd221771294dfbb().xqo().IsEmpty)
		{
			if (worksheet.rpi().__n2c624232cdd221771294dfbb().xqo().A != 0)
			{
				backColor = worksheet.rpi().__n2c624232cdd221771294dfbb().xqo();
			}
			else
			{
				// A colour with zero alpha is ORed with -16777216 (0xFF000000) to make it opaque,
				// e.g. 0x00FF0000 becomes opaque red 0xFFFF0000.
				int argb = worksheet.rpi().__n2c624232cdd221771294dfbb().xqo().ToArgb() | -16777216;
				backColor = Color.FromArgb(argb);
			}
		}
		if (!isDirty)
		{
			bitmapOutput = new ChartModel2(font, backColor);
			factory = bitmapOutput;
		}
		else
		{
			metafileOutput = new PlotArea2(font, backColor);
			factory = metafileOutput;
		}
		factory.__n5feceb66ffc86f38d952786c(NameValidator2.bbje());
		factory.__n7902699be42c8a8e46fbbb45(sheet.roy().amna().lnj().tcn().afnp().zqe());
		// This order matters: page setup, layout and items are written before the kind-specific
		// layout or fills and before the final flush.
		ApplyPageSetup();
		InitializeLayout();
		WriteItems();
		if (!isDirty)
		{
			WriteChartLayout(worksheet, bitmapOutput);
		}
		else
		{
			WriteSheetFills(worksheet, metafileOutput);
		}
		FlushOutput();
		return factory;
	}

	private void ApplyPageSetup()
	{
		factory.__n5feceb66ffc86f38d952786c(sheet.rov().tcn().afnp().zrk());
		factory.__n4b227777d4dd1fc61c6f884f(sheet.rnx());
		// A value of -1 read back from the sink is replaced by 2.
		if (factory.__n785f3ec7eb32f30b90cd0fcf() == -1)
		{
			factory.__n4b227777d4dd1fc61c6f884f(2);
		}
		LoadColorPalette(sheet.rov().tcn());
		factory.__n5feceb66ffc86f38d952786c(NameResolver.kkf(sheet.rpc()));
		factory.__nef2d127de37b942baad06145(sheet.rps());
		WriteBounds();
		WriteStyles();
		WriteBody();
		ApplyBorders();
		if (isDirty)
		{
			// For metafile output, a title is written when rpg() exists and either adxt() is false
			// or adxi() is non-empty.
			if (sheet.rpg() != null && (!sheet.rpf().adxt() || (sheet.rpf().adxi() != null && sheet.rpf().adxi() != "")))
			{
				WriteTitle(sheet.rpf(), factory.__n4fc82b26aecb47d2868c4efb(), true);
			}
		}
		else if (sheet.rpg() != null)
		{
			if (sheet.rpf().adxi() != null)
			{
				if (sheet.rpf().adxi() != "")
				{
					WriteTitle(sheet.rpf(), factory.__n4fc82b26aecb47d2868c4efb(), true);
				}
			}
			else if (sheet.rpf().adxm() && sheet.rpe().Count == 1 && sheet.rpe().aksa(0).auje() != null)
			{
				string text = ReadCellText(sheet.rpe().aksa(0));
				if (text != null)
				{
					factory.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(text);
					WriteTitle(sheet.rpf(), factory.__n4fc82b26aecb47d2868c4efb(), true);
				}
			}
		}
		else if (sheet.rpe().Count == 1 && sheet.rpe().aksa(0).auje() != null)
		{
			string text = ReadCellText(sheet.rpe().aksa(0));
			if (text != null)
			{
				factory.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(text);
			}
		}
		// The remaining properties are copied only for sheet kinds that AttributeRules.amnf
		// accepts.
		if (!AttributeRules.amnf(sheet.rpc()))
		{
			return;
		}
		factory.__n7902699be42c8a8e46fbbb45(sheet.rpz());
		factory.__n2c624232cdd221771294dfbb(sheet.rpy());
		factory.__n19581e27de7ced00ff1ce50b(sheet.rqr());
		factory.__nef2d127de37b942baad06145(sheet.rqp());
		factory.__n6b86b273ff34fce19d6b804e(sheet.rqs());
		factory.__nd4735e3a265e16eee03f5971(sheet.rpw());
		factory.__ne7f6c011776e8db7cd330b54(sheet.rqw());
		factory.__n4a44dc15364204a80fe80e90((int)sheet.rqt());
		if (sheet.rqe() != null)
		{
			WriteStyleProperties(sheet.rqc(), factory.__n9400f1b21cb527d7fa3d3eab());
		}
		if (sheet.rqi() != null)
		{
			WriteStyleProperties(sheet.rqf(), factory.__n3fdba35f04dc8c462986c992());
		}
		if (sheet.rqj() != null)
		{
			WriteStyleProperties(sheet.rqg(), factory.__n6f4b6612125fb3a0daecd279());
		}
		else if (sheet.rqi() != null)
		{
			WriteStyleProperties(sheet.rqf(), factory.__n6f4b6612125fb3a0daecd279());
		}
		if (sheet.rql() != null)
		{
			WriteStyleProperties(sheet.rqh(), factory.__nf5ca38f748a1d6eaf726b8a4());
		}
		else if (sheet.rqi() != null)
		{
			WriteStyleProperties(sheet.rqf(), factory.__nf5ca38f748a1d6eaf726b8a4());
		}
	}
}
