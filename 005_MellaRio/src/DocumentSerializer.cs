/*
 * Turns a chart (WorkbookContext2) into output: an image file, a stream, an in-memory Bitmap, a
 * preview, or a configured writer object. Each entry point first runs CanExport, then RenderPage,
 * which calls ConfigureRenderer and passes the writer's resulting size to ImageFactory.Create.
 * ConfigureRenderer uses hasPalette to choose between a SeriesSource and a DataSeriesSource
 * writer, then fills it with page settings, series, shapes and embedded charts. The instance
 * fields hold per-call state: each ConfigureRenderer call overwrites them, and the parameterless
 * helpers rely on it having done so first.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using MellaRio.Core.Converter.Exporting.EMF;

internal partial class DocumentSerializer : IDisposable
{
	/// <summary>
	/// The chart currently being configured. ApplyPageSettings, LayoutShapes and ExportSheets take
	/// no parameters and read it, so ConfigureRenderer must assign it before calling them.
	/// </summary>
	private WorkbookContext2 sheet;
	/// <summary>
	/// Whichever of pageMetafile or pageBitmap the latest ConfigureRenderer call created;
	/// RenderPage and BuildPreview read its size.
	/// </summary>
	private ChartWriter2 chartWriter;
	private SeriesSource pageMetafile;
	private DataSeriesSource pageBitmap;
	private ConverterSetting converterSetting;
	private Workbook2 context;
	private bool hasHeader;
	/// <summary>
	/// When true, hasPalette comes from the chart's color kind instead of the workbook.
	/// </summary>
	internal bool fitToPage;
	private bool isClosed;
	/// <summary>
	/// Chooses the writer type: false gives SeriesSource, true gives DataSeriesSource. Every
	/// ConfigureRenderer call overwrites the initial true.
	/// </summary>
	private bool hasPalette = true;

	/// <summary>
	/// A null setting is replaced with a default instance, so the later JPEGQuality writes and
	/// ImageFactory calls always get an object.
	/// </summary>
	internal DocumentSerializer(ConverterSetting converterSetting)
	{
		this.converterSetting = converterSetting;
		if (this.converterSetting == null)
		{
			this.converterSetting = new ConverterSetting();
		}
	}

	/// <summary>
	/// Rejects shapes with zero height or zero width, and the four surface chart kinds. Callers
	/// then return silently or return null.
	/// </summary>
	private bool CanExport(WorkbookContext2 chart)
	{
		if (chart.GetShape().GetHeight() == 0)
		{
			return false;
		}
		if (chart.GetShape().GetWidth() == 0)
		{
			return false;
		}
		switch (chart.GetKind())
		{
		case TokenKind3.Surface:
		case TokenKind3.SurfaceWireframe:
		case TokenKind3.SurfaceContour:
		case TokenKind3.SurfaceContourWireframe:
			return false;
		}
		return true;
	}

	/// <summary>
	/// Configuration must come first, because the width and height passed to ImageFactory are read
	/// from the writer that ConfigureRenderer builds.
	/// </summary>
	private RenderContext2 RenderPage(WorkbookContext2 chart, Stream stream, ImageFormat format)
	{
		this.ConfigureRenderer(chart);
		int mode = ImageFactory.DefaultMode;
		return ImageFactory.Create(mode, this.chartWriter.GetSize().Width, this.chartWriter.GetSize().Height, format, this.converterSetting, stream, this.chartWriter);
	}

	/// <summary>
	/// The file extension picks the format, with Bmp passed to the resolver as the default.
	/// </summary>
	internal void SaveFile(string fileName, WorkbookContext2 chart)
	{
		if (!this.CanExport(chart))
		{
			return;
		}
		ImageFormat format = ImageFormat.Bmp;
		format = FormatResolver.Resolve(Path.GetExtension(fileName), format);
		this.WriteImage(fileName, format, chart);
	}

	internal Bitmap ToBitmap(WorkbookContext2 chart)
	{
		if (!this.CanExport(chart))
		{
			return null;
		}
		ImageFormat bmp = ImageFormat.Bmp;
		// A null stream keeps the render in memory, so the Bitmap can be read from the context.
		RenderContext2 renderContext = this.RenderPage(chart, null, bmp);
		if (renderContext == null)
		{
			return null;
		}
		return renderContext.GetBitmap();
	}

	internal void WriteImage(string fileName, ImageFormat format, WorkbookContext2 chart)
	{
		if (!this.CanExport(chart))
		{
			return;
		}
		// FileMode.Create replaces any existing file. The file is created before rendering, so it
		// exists even when RenderPage returns null. The using block closes it after Complete.
		using (FileStream fileStream = new FileStream(fileName, FileMode.Create))
		{
			RenderContext2 renderContext = this.RenderPage(chart, fileStream, format);
			if (renderContext != null)
			{
				renderContext.Complete();
			}
		}
	}

	internal void SaveAsJpeg(string fileName, long quality, WorkbookContext2 chart)
	{
		if (!this.CanExport(chart))
		{
			return;
		}
		ImageFormat jpeg = ImageFormat.Jpeg;
		// The quality is stored on the shared converterSetting, so it also applies to later
		// renders by this instance. The long value is narrowed to int.
		this.converterSetting.JPEGQuality = (int)quality;
		this.WriteImage(fileName, jpeg, chart);
	}

	internal void WriteJpeg(Stream stream, long quality, WorkbookContext2 chart)
	{
		if (!this.CanExport(chart))
		{
			return;
		}
		ImageFormat jpeg = ImageFormat.Jpeg;
		this.converterSetting.JPEGQuality = (int)quality;
		this.WriteToStream(stream, jpeg, chart);
	}

	/// <summary>
	/// The stream is written but not closed; the caller keeps ownership of it.
	/// </summary>
	internal void WriteToStream(Stream stream, ImageFormat format, WorkbookContext2 chart)
	{
		if (!this.CanExport(chart))
		{
			return;
		}
		RenderContext2 renderContext = this.RenderPage(chart, stream, format);
		if (renderContext != null)
		{
			renderContext.Complete();
		}
	}

	internal PreviewImage BuildPreview(WorkbookContext2 chart)
	{
		if (!this.CanExport(chart))
		{
			return null;
		}
		ChartWriter2 writer = this.ConfigureRenderer(chart);
		int mode = ImageFactory.PreviewMode;
		// The preview call passes null settings and a null stream. The writer returned by
		// ConfigureRenderer is the same object as chartWriter.
		RenderResult result = (RenderResult)(object)ImageFactory.Create(mode, this.chartWriter.GetSize().Width, this.chartWriter.GetSize().Height, ImageFormat.Bmp, null, null, writer);
		return result.GetResult();
	}

	/// <summary>
	/// A temporary serializer builds the writer. The workbook palette picks the same branch that
	/// ConfigureRenderer picks when fitToPage is false. The finally block closes the writer's
	/// handle, even on the success path that returns the writer.
	/// </summary>
	internal static ChartWriter2 CreatePageRenderer(WorkbookContext2 chart)
	{
		ChartWriter2 result;
		using (DocumentSerializer serializer = new DocumentSerializer(null))
		{
			ChartWriter2 writer = null;
			try
			{
				if (chart.GetParent().GetWorkbook().HasPalette())
				{
					writer = serializer.CreateBitmapWriter(chart);
				}
				else
				{
					writer = serializer.CreateMetafile(chart);
				}
				result = writer;
			}
			finally
			{
				if (writer != null && ((RenderTarget)writer).Handle() != null)
				{
					((RenderTarget)writer).Handle().Close();
				}
			}
		}
		return result;
	}

	internal SeriesSource CreateMetafile(WorkbookContext2 chart)
	{
		if (!this.CanExport(chart))
		{
			return null;
		}
		ImageFormat bmp = ImageFormat.Bmp;
		this.RenderPage(chart, null, bmp);
		// PrepareFloor is called on the metafile writer after rendering and before it is returned.
		this.pageMetafile.PrepareFloor();
		return this.pageMetafile;
	}

	internal DataSeriesSource CreateBitmapWriter(WorkbookContext2 chart)
	{
		if (!this.CanExport(chart))
		{
			return null;
		}
		ImageFormat bmp = ImageFormat.Bmp;
		this.RenderPage(chart, null, bmp);
		this.pageBitmap.PrepareStyle();
		return this.pageBitmap;
	}

	private ChartWriter2 ConfigureRenderer(WorkbookContext2 chart)
	{
		// Example: with fitToPage false, hasPalette follows the workbook; with fitToPage true, a
		// non-Default color kind gives false and Default gives true.
		this.context = chart.GetParent().GetWorkbook();
		if (!this.fitToPage)
		{
			this.hasPalette = this.context.HasPalette();
		}
		else if (chart.GetColorKind() != ColorKind4.Default)
		{
			this.hasPalette = false;
		}
		else
		{
			this.hasPalette = true;
		}
		this.sheet = chart;
		// A non-empty title on a chart with no series triggers EnsureSeries, so the series
		// collection is not empty during layout.
		this.hasHeader = chart.GetTitleText() != null && chart.GetTitleText().Length > 0;
		if (this.hasHeader && chart.GetSeries().Count == 0)
		{
			chart.EnsureSeries();
		}
		Font font = this.CreateFont(chart.GetChartArea().GetFont());
		Color color = Color.Empty;
		// An automatic font color leaves Color.Empty. An explicit color with alpha 0 is ORed with
		// 0xFF000000 (-16777216), which sets alpha to 255 and keeps RGB; for example, 0x00FF0000
		// becomes opaque red 0xFFFF0000.
		if (!chart.GetChartArea().GetFont().colorSource.IsAutomatic())
		{
			Color fontColor = chart.GetChartArea().GetFont().GetColor();
			if (!fontColor.IsEmpty)
			{
				if (chart.GetChartArea().GetFont().GetColor().A != 0)
				{
					color = chart.GetChartArea().GetFont().GetColor();
				}
				else
				{
					Color opaque = chart.GetChartArea().GetFont().GetColor();
					color = Color.FromArgb(opaque.ToArgb() | -16777216);
				}
			}
		}
		if (!this.hasPalette)
		{
			this.pageMetafile = new SeriesSource(font, color);
			this.chartWriter = this.pageMetafile;
		}
		else
		{
			this.pageBitmap = new DataSeriesSource(font, color);
			this.chartWriter = this.pageBitmap;
		}
		// The order matters. The writer must exist before any settings are applied. Page settings,
		// series layout and document settings come next, then the writer-specific positioning or
		// styles, and embedded charts are added last.
		this.chartWriter.Apply(NameValidator.GetDefault());
		this.chartWriter.SetRotation(this.sheet.GetOwner().GetDocument().GetHost().GetWorkbook().GetSettings().GetDefaultRotation());
		this.ApplyPageSettings();
		this.LayoutShapes();
		this.WriteDocumentSettings();
		if (!this.hasPalette)
		{
			this.PositionShapes(chart, this.pageMetafile);
		}
		else
		{
			this.ApplyStyles(chart, this.pageBitmap);
		}
		this.ExportSheets();
		return this.chartWriter;
	}

	private void ApplyPageSettings()
	{
		this.chartWriter.Apply(this.sheet.GetParent().GetWorkbook().GetSettings().GetCulture());
		this.chartWriter.SetStyle(this.sheet.GetStyle());
		// A PrepareStyle result of -1 makes the writer fall back to style 2.
		if (this.chartWriter.PrepareStyle() == -1)
		{
			this.chartWriter.SetStyle(2);
		}
		this.LoadPalette(this.sheet.GetParent().GetWorkbook());
		this.chartWriter.Apply(Converter2.ToChartType(this.sheet.GetKind()));
		this.chartWriter.SetFlag(this.sheet.GetAutoScale());
		this.WriteDocumentInfo();
		this.WriteRunProperties();
		this.WriteContent();
		this.WriteCell();
		// Metafile title rules: explicit non-empty text is formatted and written, and an empty
		// string writes nothing. Null text with auto text and exactly one named series uses that
		// series' resolved name. With no title object at all, a single named series sets the text
		// without formatting.
		if (!this.hasPalette)
		{
			if (this.sheet.TitleOrNull() != null)
			{
				if (this.sheet.GetTitle().GetText() != null)
				{
					if (this.sheet.GetTitle().GetText() != "")
					{
						this.WriteConditionalFormat(this.sheet.GetTitle(), this.chartWriter.GetTitle(), true);
					}
				}
				else if (this.sheet.GetTitle().IsAutoText() && this.sheet.GetSeries().Count == 1 && this.sheet.GetSeries().GetItem(0).GetNameSource() != null)
				{
					string text = this.ResolveText(this.sheet.GetSeries().GetItem(0));
					if (text != null)
					{
						this.chartWriter.GetTitle().SetText(text);
						this.WriteConditionalFormat(this.sheet.GetTitle(), this.chartWriter.GetTitle(), true);
					}
				}
			}
			else if (this.sheet.GetSeries().Count == 1 && this.sheet.GetSeries().GetItem(0).GetNameSource() != null)
			{
				string text = this.ResolveText(this.sheet.GetSeries().GetItem(0));
				if (text != null)
				{
					this.chartWriter.GetTitle().SetText(text);
				}
			}
		}
		else if (this.sheet.TitleOrNull() != null)
		{
			// For the palette writer, the title is written unless it is an auto title with null or
			// empty text.
			if (!this.sheet.GetTitle().IsAutoTitle() || (this.sheet.GetTitle().GetText() != null && this.sheet.GetTitle().GetText() != ""))
			{
				this.WriteConditionalFormat(this.sheet.GetTitle(), this.chartWriter.GetTitle(), true);
			}
		}
		// Charts that are not three-dimensional stop here; the view angles and wall fills below
		// apply only to 3-D kinds.
		if (!BlankTest.IsThreeDimensional(this.sheet.GetKind()))
		{
			return;
		}
		this.chartWriter.SetRotation(this.sheet.GetRotation());
		this.chartWriter.SetElevation(this.sheet.GetElevation());
		this.chartWriter.SetPerspective(this.sheet.GetPerspective());
		this.chartWriter.SetFlag(this.sheet.GetRightAngleAxes());
		this.chartWriter.SetHeightPercent(this.sheet.GetHeightPercent());
		this.chartWriter.SetDepthPercent(this.sheet.GetDepthPercent());
		this.chartWriter.SetVisible(this.sheet.IsWallsVisible());
		this.chartWriter.SetGapWidth((int)this.sheet.GetGapWidth());
		if (this.sheet.FloorOrNull() != null)
		{
			this.WriteFill(this.sheet.GetFloor(), this.chartWriter.PrepareFloor());
		}
		if (this.sheet.WallsOrNull() != null)
		{
			this.WriteFill(this.sheet.GetWalls(), this.chartWriter.GetWalls());
		}
		// The side wall and the back wall each use their own fill when present, and otherwise fall
		// back to the general walls fill.
		if (this.sheet.SideWallOrNull() != null)
		{
			this.WriteFill(this.sheet.GetSideWall(), this.chartWriter.GetSideWall());
		}
		else if (this.sheet.WallsOrNull() != null)
		{
			this.WriteFill(this.sheet.GetWalls(), this.chartWriter.GetSideWall());
		}
		if (this.sheet.BackWallOrNull() != null)
		{
			this.WriteFill(this.sheet.GetBackWall(), this.chartWriter.GetBackWall());
		}
		else if (this.sheet.WallsOrNull() != null)
		{
			this.WriteFill(this.sheet.GetWalls(), this.chartWriter.GetBackWall());
		}
	}

	/// <summary>
	/// Only shapes in state None2 are exported. Each gets a new serializer that shares
	/// converterSetting, so configuring it leaves this instance's fields untouched. The writer is
	/// hidden, given depth and margin from the shape, and added to the embedded list.
	/// </summary>
	private void ExportSheets()
	{
		foreach (WorksheetShapeBase shape in this.sheet.GetShapes())
		{
			if (shape.GetState() != RecordKind2.None2)
			{
				continue;
			}
			ChartShape chartShape = (ChartShape)(object)shape;
			WorkbookContext2 innerChart = chartShape.InnerRecord();
			DocumentSerializer serializer = new DocumentSerializer(this.converterSetting);
			ChartWriter2 writer = serializer.ConfigureRenderer(innerChart);
			writer.SetVisible(false);
			writer.SetDepthPercent(shape.GetColumnOffset());
			writer.SetMargin(shape.ReadRightMargin());
			this.chartWriter.GetEmbeddedCharts().Add(writer);
		}
	}

	/// <summary>
	/// Numbers included series group by group, with a running counter that carries across groups.
	/// For example, group A holding s1 and s3 and group B holding s2 gives orders 0, 1 and 2.
	/// Series that are excluded, or whose group is not listed, are skipped. The entries are then
	/// sorted by ShapeEntry's own comparison.
	/// </summary>
	private void LayoutShapes()
	{
		this.WriteRecords();
		int order = 0;
		ArrayList entries = new ArrayList();
		foreach (object group in this.sheet.GetGroups())
		{
			foreach (CellRecord4 record in this.sheet.GetSeries())
			{
				if (!record.IsIncluded())
				{
					continue;
				}
				if ((object)record.GetGroup() != group)
				{
					continue;
				}
				ShapeEntry entry = new ShapeEntry(record);
				entry.SetOrder(order);
				order++;
				entries.Add(entry);
			}
		}
		entries.Sort();
		for (int i = 0; i < entries.Count; i++)
		{
			ShapeEntry entry = (ShapeEntry)entries[i];
			TokenKind kind = Converter2.ToChartType(entry.GetRecord().GetChartType());
			CellReference2 reference = this.chartWriter.GetSeriesList().Add(kind);
			reference.SetIndex(entry.GetIndex());
			this.WriteSheet(entry.GetRecord(), reference);
			// A series that produced no values is removed by deleting the last list entry.
			if (reference.GetValues().Count == 0)
			{
				this.chartWriter.GetSeriesList().RemoveAt(this.chartWriter.GetSeriesList().Count - 1);
				continue;
			}
			// WriteEntries runs only when the record has a non-null, non-empty point collection.
			if (entry.GetRecord().GetPoints() == null)
			{
				continue;
			}
			if (entry.GetRecord().GetPoints().Count <= 0)
			{
				continue;
			}
			this.WriteEntries(reference, entry.GetRecord());
		}
	}
}
