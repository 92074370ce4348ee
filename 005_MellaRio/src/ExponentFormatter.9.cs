/*
 * Renders one ElementDescriptor onto a drawing surface and turns it into a bitmap, a file, stream
 * output, a standalone surface or an ExportedImage. Every entry point first checks CanExport.
 * CreateImage then calls BuildSurface, which sets the shared fields sheet, document, isLoaded and
 * output. It picks a BufferedResource or a BitmapSurface, fills it with formatting, layouts, text
 * and nested pictures, and hands the surface and its size to an ImageFactory.ᜀ overload. Because
 * later steps read those fields, BuildSurface must run before anything that uses output. Nested
 * pictures are rendered by child formatters that share the same ConverterSetting.
 */
using MellaRio.Core.Converter.Exporting.EMF;
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal partial class ExponentFormatter : IDisposable
{
	/// <summary>
	/// A null setting is replaced with a default instance, so later writes such as JPEGQuality
	/// always have an object to update.
	/// </summary>
	internal ExponentFormatter(ConverterSetting converterSetting)
	{
		this.converterSetting = converterSetting;
		bool flag = this.converterSetting == null;
		if (flag)
		{
			this.converterSetting = new ConverterSetting();
		}
	}

	/// <summary>
	/// Returns false when either value read from jea() is zero, or when the element kind is Chart,
	/// Picture2, Shape or OleObject; every other element is exportable.
	/// </summary>
	private bool CanExport(ElementDescriptor element)
	{
		bool flag = element.jea().eoi() == 0;
		if (flag)
		{
			return false;
		}
		bool flag2 = element.jea().ញ() == 0;
		if (flag2)
		{
			return false;
		}
		ArrowType kind = element.ᝅ();
		switch (kind)
		{
		case ArrowType.Chart:
		case ArrowType.Picture2:
		case ArrowType.Shape:
		case ArrowType.OleObject:
			return false;
		}
		return true;
	}

	private ShapeContext CreateImage(ElementDescriptor element, Stream stream, ImageFormat format)
	{
		// BuildSurface must come first, because it assigns output, whose ᜧ() size supplies the
		// width and height below.
		this.BuildSurface(element);
		int thx = ImageFactory.thx;
		int width = this.output.ᜧ().Width;
		int height = this.output.ᜧ().Height;
		// The result may be null, so every caller checks it before use.
		ShapeContext result = ImageFactory.ᜀ(thx, width, height, format, this.converterSetting, stream, this.output);
		return result;
	}

	internal void SaveImage(string path, ElementDescriptor element)
	{
		bool flag = !this.CanExport(element);
		if (!flag)
		{
			ImageFormat imageFormat = ImageFormat.Bmp;
			// The format comes from the path's extension, with Bmp passed in as the fallback.
			imageFormat = ImageFormatMapper.ᜀ(Path.GetExtension(path), imageFormat);
			this.SaveImageAs(path, imageFormat, element);
		}
	}

	internal Bitmap GetBitmap(ElementDescriptor element)
	{
		bool flag = !this.CanExport(element);
		Bitmap result;
		if (flag)
		{
			result = null;
		}
		else
		{
			ImageFormat imageFormat = ImageFormat.Bmp;
			// A null stream is passed because the bitmap is taken from the context rather than
			// written out.
			ShapeContext context = this.CreateImage(element, null, imageFormat);
			bool flag2 = context == null;
			if (flag2)
			{
				result = null;
			}
			else
			{
				result = context.ᜅ();
			}
		}
		return result;
	}

	internal void SaveImageAs(string path, ImageFormat format, ElementDescriptor element)
	{
		bool flag = !this.CanExport(element);
		if (!flag)
		{
			// FileMode.Create truncates an existing file, and the file is opened before rendering,
			// so it exists even when the context comes back null.
			FileStream fileStream = new FileStream(path, FileMode.Create);
			try
			{
				ShapeContext context = this.CreateImage(element, fileStream, format);
				bool flag2 = context != null;
				if (flag2)
				{
					context.ᜄ();
				}
			}
			finally
			{
				bool flag3 = fileStream != null;
				if (flag3)
				{
					fileStream.Dispose();
				}
			}
		}
	}

	internal void SaveJpegFile(string path, long quality, ElementDescriptor element)
	{
		bool flag = !this.CanExport(element);
		if (!flag)
		{
			ImageFormat imageFormat = ImageFormat.Jpeg;
			// The quality is stored on the shared setting, so it also applies to later exports by
			// this formatter and to child formatters created in ExportPictures.
			this.converterSetting.JPEGQuality = (int)quality;
			this.SaveImageAs(path, imageFormat, element);
		}
	}

	internal void SaveJpegStream(Stream stream, long quality, ElementDescriptor element)
	{
		bool flag = !this.CanExport(element);
		if (!flag)
		{
			ImageFormat imageFormat = ImageFormat.Jpeg;
			this.converterSetting.JPEGQuality = (int)quality;
			this.WriteImage(stream, imageFormat, element);
		}
	}

	/// <summary>
	/// The caller owns the stream; it is written to here but never disposed.
	/// </summary>
	internal void WriteImage(Stream stream, ImageFormat format, ElementDescriptor element)
	{
		bool flag = !this.CanExport(element);
		if (!flag)
		{
			ShapeContext context = this.CreateImage(element, stream, format);
			bool flag2 = context != null;
			if (flag2)
			{
				context.ᜄ();
			}
		}
	}

	internal ExportedImage BuildExportedImage(ElementDescriptor element)
	{
		bool flag = !this.CanExport(element);
		ExportedImage result;
		if (flag)
		{
			result = null;
		}
		else
		{
			ColorSink2 sink = this.BuildSurface(element);
			// This uses ImageFactory.ᜁ instead of thx, with no setting and no stream, and casts
			// the result with as to reach BuildTransform.
			EmfPageConverter converter = ImageFactory.ᜀ(ImageFactory.ᜁ, this.output.ᜧ().Width, this.output.ᜧ().Height, ImageFormat.Bmp, null, null, sink) as EmfPageConverter;
			result = converter.BuildTransform();
		}
		return result;
	}

	/// <summary>
	/// Uses a throwaway formatter with default settings and takes the EMF route when the workbook's
	/// olg() is true. The finally block calls ᜉ() on sink.ᜀ() on both the success and the exception
	/// path, and the sink is returned after the formatter is disposed.
	/// </summary>
	internal static ColorSink2 RenderSurface(ElementDescriptor element)
	{
		ColorSink2 result;
		using (ExponentFormatter formatter = new ExponentFormatter(null))
		{
			ColorSink2 sink = null;
			try
			{
				bool flag = element.ᜫ().ᝅ().olg();
				if (flag)
				{
					sink = formatter.RenderEmfSurface(element);
				}
				else
				{
					sink = formatter.RenderBitmapSurface(element);
				}
				result = sink;
			}
			finally
			{
				bool flag2 = sink != null && sink.ᜀ() != null;
				if (flag2)
				{
					sink.ᜀ().ᜉ();
				}
			}
		}
		return result;
	}

	internal BitmapSurface RenderBitmapSurface(ElementDescriptor element)
	{
		bool flag2 = !this.CanExport(element);
		BitmapSurface result;
		if (flag2)
		{
			result = null;
		}
		else
		{
			ImageFormat imageFormat = ImageFormat.Bmp;
			// The returned context is discarded; only the side effect of filling bitmapSurface
			// through BuildSurface is needed.
			this.CreateImage(element, null, imageFormat);
			this.bitmapSurface.__ndaa8f60f065c43639695d66b();
			result = this.bitmapSurface;
		}
		return result;
	}

	internal BufferedResource RenderEmfSurface(ElementDescriptor element)
	{
		bool flag = !this.CanExport(element);
		BufferedResource result;
		if (flag)
		{
			result = null;
		}
		else
		{
			ImageFormat imageFormat = ImageFormat.Bmp;
			this.CreateImage(element, null, imageFormat);
			this.bufferedResource.__n8e460346e8391531988bbcb9();
			result = this.bufferedResource;
		}
		return result;
	}

	private ColorSink2 BuildSurface(ElementDescriptor element)
	{
		this.document = element.ᜫ().ᝅ();
		// When isFiltered is set, the mode comes from the element's own display mode; otherwise it
		// comes from the workbook flag.
		if (this.isFiltered)
		{
			this.isLoaded = element.jfd() == DisplayMode.ᜁ;
		}
		else
		{
			this.isLoaded = this.document.olg();
		}
		this.sheet = element;
		this.hasCaption = element.ᜏ() != null && element.ᜏ().Length > 0;
		// If the element has a non-empty ᜏ() value but no groups in jei(), jec() is called before
		// rendering continues.
		bool flag = this.hasCaption && element.jei().Count == 0;
		if (flag)
		{
			element.jec();
		}
		Font font = this.CreateFontFromStyle(element.ᜯ().ᜉ());
		Color color = Color.Empty;
		// A background colour is set only when lhd.ᜁ() is false and the colour is not empty.
		bool flag2 = !element.ᜯ().ᜉ().lhd.ᜁ();
		if (flag2)
		{
			Color fillColor = element.ᜯ().ᜉ().lhx();
			if (!fillColor.IsEmpty)
			{
				Color baseColor = element.ᜯ().ᜉ().lhx();
				if (baseColor.A != 0)
				{
					color = element.ᜯ().ᜉ().lhx();
				}
				else
				{
					Color opaque = element.ᜯ().ᜉ().lhx();
					// A zero alpha is forced to opaque by OR-ing 0xFF000000; for example, ARGB
					// 0x00336699 becomes 0xFF336699.
					color = Color.FromArgb(opaque.ToArgb() | -16777216);
				}
			}
		}
		// output aliases one of the two typed fields, and ProcessItems or LayoutShapes later
		// receives the field that matches.
		if (this.isLoaded)
		{
			this.bufferedResource = new BufferedResource(font, color);
			this.output = this.bufferedResource;
		}
		else
		{
			this.bitmapSurface = new BitmapSurface(font, color);
			this.output = this.bitmapSurface;
		}
		this.output.ᜀ(TextHelper.ᜁ());
		this.output.ᜇ(this.sheet.jef().ᜃ().ᜯ().ᝅ().ᜧ().mcx());
		// Order matters: formatting, layouts and child syncing come before item layout, and
		// pictures are appended last as nested sinks.
		this.ApplyTableFormatting();
		this.ExportShapeLayouts();
		this.SyncChildren();
		if (this.isLoaded)
		{
			this.ProcessItems(element, this.bufferedResource);
		}
		else
		{
			this.LayoutShapes(element, this.bitmapSurface);
		}
		this.ExportPictures();
		return this.output;
	}

	private void ApplyTableFormatting()
	{
		this.output.ᜀ(this.sheet.ᜫ().ᝅ().ᜧ().ᜫ());
		this.output.ᜄ(this.sheet.ᜎ());
		bool flag = this.output.__n8e460346e8391531988bbcb9() == -1;
		if (flag)
		{
			// A value of -1 read back from output is replaced with 2.
			this.output.ᜄ(2);
		}
		this.LoadPalette(this.sheet.ᜫ().ᝅ());
		this.output.ᜀ(ValueConverter3.ᜀ(this.sheet.ᝅ()));
		this.output.ᜅ(this.sheet.jet());
		this.SyncViewport();
		this.SyncLayerState();
		this.ApplyPlacement();
		this.SyncPosition();
		// On the EMF route, runs are applied when ntw() is false or ntp() is non-empty. On the
		// bitmap route, a null ntp() with ntq() true and exactly one group falls back to that
		// group's cell text before the runs are applied.
		if (this.isLoaded)
		{
			if (this.sheet.ᝎ() != null)
			{
				bool hasText = !this.sheet.jej().ntw() || (this.sheet.jej().ntp() != null && this.sheet.jej().ntp() != "");
				if (hasText)
				{
					this.ApplyRichTextRuns(this.sheet.jej(), this.output.ᜋ(), true);
				}
			}
		}
		else if (this.sheet.ᝎ() != null)
		{
			if (this.sheet.jej().ntp() != null)
			{
				if (this.sheet.jej().ntp() != "")
				{
					this.ApplyRichTextRuns(this.sheet.jej(), this.output.ᜋ(), true);
				}
			}
			else if (this.sheet.jej().ntq() && this.sheet.jei().Count == 1 && this.sheet.jei().ᜀ(0).ᜨ() != null)
			{
				string text = this.GetCellText(this.sheet.jei().ᜀ(0));
				if (text != null)
				{
					this.output.ᜋ().ᜀ(text);
					this.ApplyRichTextRuns(this.sheet.jej(), this.output.ᜋ(), true);
				}
			}
		}
		else if (this.sheet.jei().Count == 1 && this.sheet.jei().ᜀ(0).ᜨ() != null)
		{
			string text2 = this.GetCellText(this.sheet.jei().ᜀ(0));
			if (text2 != null)
			{
				this.output.ᜋ().ᜀ(text2);
			}
		}
		// The remaining properties are copied only when BoundsHelper.ᜐ accepts the sheet's ᝅ()
		// value.
		bool flag2 = !BoundsHelper.ᜐ(this.sheet.ᝅ());
		if (flag2)
		{
			return;
		}
		this.output.ᜇ(this.sheet.ᝍ());
		this.output.ᜈ(this.sheet.ᜂ());
		this.output.ᜉ(this.sheet.jez());
		this.output.ᜅ(this.sheet.ᝏ());
		this.output.ᜁ(this.sheet.ᜆ());
		this.output.ᜂ(this.sheet.ᜊ());
		this.output.ᜆ(this.sheet.ᝋ());
		this.output.ᜊ((int)this.sheet.ᜌ());
		if (this.sheet.ᜄ() != null)
		{
			this.CopyShapeFormat(this.sheet.ᝇ(), this.output.__ndaa8f60f065c43639695d66b());
		}
		if (this.sheet.ᝃ() != null)
		{
			this.CopyShapeFormat(this.sheet.jew(), this.output.ᜍ());
		}
		// The third and fourth format slots each fall back to jew() when their own source is null
		// and ᝃ() is present.
		if (this.sheet.ᝁ() != null)
		{
			this.CopyShapeFormat(this.sheet.ᜉ(), this.output.__n6235e2d6b703075f237d6e78());
		}
		else if (this.sheet.ᝃ() != null)
		{
			this.CopyShapeFormat(this.sheet.jew(), this.output.__n6235e2d6b703075f237d6e78());
		}
		if (this.sheet.ᜱ() != null)
		{
			this.CopyShapeFormat(this.sheet.ᜰ(), this.output.__n9ba8e90e2376b82eff7294a5());
		}
		else if (this.sheet.ᝃ() != null)
		{
			this.CopyShapeFormat(this.sheet.jew(), this.output.__n9ba8e90e2376b82eff7294a5());
		}
	}

	private void ExportPictures()
	{
		// Only items of kind ItemKind.ᜅ are rendered. Each one gets its own formatter, so its
		// fields stay separate from this one, and this recurses into pictures nested inside
		// pictures.
		foreach (sprả item in this.sheet.jeg())
		{
			bool flag3 = item.ᜨ() != ItemKind.ᜅ;
			if (!flag3)
			{
				sprῂ picture = (sprῂ)((object)item);
				ElementDescriptor element = picture.ᜁ();
				ExponentFormatter formatter = new ExponentFormatter(this.converterSetting);
				ColorSink2 sink = formatter.BuildSurface(element);
				// The child sink is configured with ᜆ(false) and the item's ᝌ() and eol() values
				// before it is added to this surface's ᜤ() collection.
				sink.ᜆ(false);
				sink.ᜂ(item.ᝌ());
				sink.ᜃ(item.eol());
				this.output.ᜤ().ᜀ(sink);
			}
		}
	}

	private void ExportShapeLayouts()
	{
		this.RefreshRows();
		int index = 0;
		ArrayList list = new ArrayList();
		// Groups are matched to rows by reference, and indexes are assigned in row order and then
		// in group order before sorting by ShapeLayout's own ordering.
		foreach (sprứ row in this.sheet.ᝉ())
		{
			foreach (ColorGroup group in this.sheet.jei())
			{
				bool flag = group.ᜮ() && object.ReferenceEquals(group.utd(), row);
				if (flag)
				{
					ShapeLayout layout = new ShapeLayout(group);
					layout.ᜀ(index);
					index++;
					list.Add(layout);
				}
			}
		}
		list.Sort();
		for (int i = 0; i < list.Count; i++)
		{
			ShapeLayout shapeLayout = (ShapeLayout)list[i];
			OperatorKind kind = ValueConverter3.ᜀ(shapeLayout.ᜁ().ᝍ());
			ColumnStyle style = this.output.ᜑ().ᜀ(kind);
			style.ᜈ(shapeLayout.ᜂ());
			this.WriteRecord(shapeLayout.ᜁ(), style);
			// A style that WriteRecord left with no entries is removed from the end of ᜑ().
			if (style.ᜋ().Count == 0)
			{
				this.output.ᜑ().RemoveAt(this.output.ᜑ().Count - 1);
			}
			else if (shapeLayout.ᜁ().ᝃ() != null && shapeLayout.ᜁ().ᝃ().Count > 0)
			{
				this.WriteRecords(style, shapeLayout.ᜁ());
			}
		}
	}

	/// <summary>
	/// The element currently being rendered, set by BuildSurface.
	/// </summary>
	private ElementDescriptor sheet;

	/// <summary>
	/// The active surface, the same object as either bitmapSurface or bufferedResource.
	/// </summary>
	private ColorSink2 output;

	private BitmapSurface bitmapSurface;

	private BufferedResource bufferedResource;

	private ConverterSetting converterSetting;

	private Workbook document;

	private bool hasCaption;

	/// <summary>
	/// Set from outside the class; it changes how BuildSurface chooses isLoaded.
	/// </summary>
	internal bool isFiltered;

	private bool isClosed;

	/// <summary>
	/// The true default is always overwritten by BuildSurface before it is read.
	/// </summary>
	private bool isLoaded = true;
}
