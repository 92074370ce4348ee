/*
 * Turns a BiffRecord drawing element into a ShapeFormat description and passes that description to
 * an export job, which draws it into a stream, a file or a Bitmap. The six measuring and rendering
 * entry points first check for a chart element and hand it whole to the ChartHost from afvc(). Any
 * other element goes through ConvertElement, which fills in position, size, text, fill, line and
 * flip settings and recurses into group members. The render methods then zero the offset of a
 * format not flagged avqi, stop when avsh() is false, and build the renderer through
 * CreateRenderer from the format's avse() size. Most Map methods translate one enum into another
 * and fall back to a fixed default for unlisted values.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using MellaRio.Core.Converter.Exporting.EMF;

/// <summary>
/// All members are static and there are no fields, so calls share no state; each call builds its
/// own ShapeFormat from the element it is given.
/// </summary>
internal class EmfConverterHelper
{
	/// <summary>
	/// Charts take their rectangle straight from the host's jqc() values, in RectangleF's x, y,
	/// width, height order. Other elements are converted first, and the rectangle is read from
	/// avse() after avsf() has run on the filled format.
	/// </summary>
	internal static RectangleF GetBoundsRectangle(BiffRecord element)
	{
		if (element.flm() == ElementKind.Chart)
		{
			ChartHost host = ((ControlShape)element).afvc();
			return new RectangleF(
				(float)host.jqc().fmr(),
				(float)host.jqc().fmv(),
				(float)host.jqc().fmh(),
				(float)host.jqc().fmm());
		}
		// MapElementKind picks the render kind the new format is built for, and ConvertElement
		// then fills that format in place.
		ShapeFormat format = new ShapeFormat(MapElementKind(element.flm()));
		ConvertElement(element, format);
		format.avsf();
		return format.avse();
	}

	/// <summary>
	/// Renders the element into the stream and returns the avre()/avrg() pair, read from the format
	/// after drawing. A chart is drawn by its host and reports (0, 0). PointF.Empty has the same
	/// value and is returned when avsh() is false or no renderer is made, so a zero result cannot
	/// tell these cases apart.
	/// </summary>
	internal static PointF GetRenderSize(Stream stream, ConverterSetting setting, BiffRecord element)
	{
		if (element.flm() == ElementKind.Chart)
		{
			ChartHost host = ((ControlShape)element).afvc();
			host.jqi(stream, setting);
			return new PointF(0f, 0f);
		}
		ShapeFormat format = new ShapeFormat(MapElementKind(element.flm()));
		ConvertElement(element, format);
		// The group branch of ConvertElement sets avqi on every child format. For a format without
		// that flag, the position ConvertElement wrote through avrf/avrh is replaced by zero
		// before rendering.
		if (!format.avqi)
		{
			format.avrf(0f);
			format.avrh(0f);
		}
		// When avsh() is false, no renderer is created and the stream is left untouched.
		if (!format.avsh())
		{
			return PointF.Empty;
		}
		ImageFormat imageFormat = setting.ImageFormat;
		RenderContext context = CreateRenderer(element, format, stream, imageFormat, setting);
		if (context == null)
		{
			return PointF.Empty;
		}
		// The size pair is read from the format only after this call has run on the renderer.
		context.__n4fc82b26aecb47d2868c4efb();
		return new PointF(format.avre(), format.avrg());
	}

	/// <summary>
	/// Same steps as RenderToStream, but the caller supplies only an ImageFormat. A chart receives
	/// it directly through the jqi(Stream, ImageFormat) overload. Other elements get a fresh
	/// ConverterSetting whose only assigned member is that format, so every other setting keeps its
	/// default.
	/// </summary>
	internal static void RenderToStreamWithFormat(Stream stream, ImageFormat imageFormat, BiffRecord element)
	{
		if (element.flm() == ElementKind.Chart)
		{
			ChartHost host = ((ControlShape)element).afvc();
			host.jqi(stream, imageFormat);
			return;
		}
		ShapeFormat format = new ShapeFormat(MapElementKind(element.flm()));
		ConvertElement(element, format);
		if (!format.avqi)
		{
			format.avrf(0f);
			format.avrh(0f);
		}
		if (!format.avsh())
		{
			return;
		}
		ConverterSetting setting = new ConverterSetting();
		setting.ImageFormat = imageFormat;
		RenderContext context = CreateRenderer(element, format, stream, imageFormat, setting);
		if (context != null)
		{
			context.__n4fc82b26aecb47d2868c4efb();
		}
	}

	/// <summary>
	/// Writes the element to fileName and picks the image format from the file's extension through
	/// ImageHelper, with BMP passed in as the default. A chart host receives the file name and
	/// setting directly.
	/// </summary>
	internal static void SaveToFile(string fileName, ConverterSetting setting, BiffRecord element)
	{
		if (element.flm() == ElementKind.Chart)
		{
			ChartHost host = ((ControlShape)element).afvc();
			host.jqi(fileName, setting);
			return;
		}
		ShapeFormat format = new ShapeFormat(MapElementKind(element.flm()));
		ConvertElement(element, format);
		if (!format.avqi)
		{
			format.avrf(0f);
			format.avrh(0f);
		}
		if (!format.avsh())
		{
			return;
		}
		ImageFormat imageFormat = ImageFormat.Bmp;
		imageFormat = ImageHelper.GetFormatFromExtension(Path.GetExtension(fileName), imageFormat);
		// FileMode.Create creates the file, or truncates an existing one, before the renderer is
		// built, so the file stays at zero length if CreateRenderer returns null. The using block
		// closes the stream once drawing ends or throws.
		using (FileStream stream = new FileStream(fileName, FileMode.Create))
		{
			RenderContext context = CreateRenderer(element, format, stream, imageFormat, setting);
			if (context != null)
			{
				context.__n4fc82b26aecb47d2868c4efb();
			}
		}
	}

	/// <summary>
	/// Uses the image format held in the caller's setting and passes the whole setting on, both to
	/// a chart host and to the renderer.
	/// </summary>
	internal static void RenderToStream(Stream stream, ConverterSetting setting, BiffRecord element)
	{
		if (element.flm() == ElementKind.Chart)
		{
			ChartHost host = ((ControlShape)element).afvc();
			host.jqi(stream, setting);
			return;
		}
		ShapeFormat format = new ShapeFormat(MapElementKind(element.flm()));
		ConvertElement(element, format);
		if (!format.avqi)
		{
			format.avrf(0f);
			format.avrh(0f);
		}
		if (!format.avsh())
		{
			return;
		}
		ImageFormat imageFormat = setting.ImageFormat;
		RenderContext context = CreateRenderer(element, format, stream, imageFormat, setting);
		if (context != null)
		{
			context.__n4fc82b26aecb47d2868c4efb();
		}
	}

	/// <summary>
	/// Renders into memory rather than a stream: CreateRenderer gets a null stream and BMP format,
	/// and the Bitmap comes from the context's __n6b51d431df5d7f141cbececc() call. Returns null
	/// when avsh() is false or no renderer was made; a chart's bitmap comes from its host.
	/// </summary>
	internal static Bitmap RenderToBitmap(ConverterSetting setting, BiffRecord element)
	{
		if (element.flm() == ElementKind.Chart)
		{
			ChartHost host = ((ControlShape)element).afvc();
			return host.jqi(setting);
		}
		ShapeFormat format = new ShapeFormat(MapElementKind(element.flm()));
		ConvertElement(element, format);
		if (!format.avqi)
		{
			format.avrf(0f);
			format.avrh(0f);
		}
		if (!format.avsh())
		{
			return null;
		}
		ImageFormat imageFormat = ImageFormat.Bmp;
		RenderContext context = CreateRenderer(element, format, null, imageFormat, setting);
		if (context == null)
		{
			return null;
		}
		return context.__n6b51d431df5d7f141cbececc();
	}

	/// <summary>
	/// Builds the export job of kind ExportJobFactory.apdj, sized to the format's avse() rectangle
	/// with each side rounded up to a whole number. For example, a 100.2 by 40.0 rectangle gives
	/// 101 by 40. The result may be null, and every caller checks for that before drawing.
	/// </summary>
	private static RenderContext CreateRenderer(BiffRecord element, ShapeFormat format, Stream stream, ImageFormat imageFormat, ConverterSetting setting)
	{
		int jobKind = ExportJobFactory.apdj;
		return ExportJobFactory.apdl(
			jobKind,
			(int)Math.Ceiling((double)format.avse().Width),
			(int)Math.Ceiling((double)format.avse().Height),
			imageFormat,
			setting,
			stream,
			format);
	}

	/// <summary>
	/// Sums an offset for a nested element by walking up through fkn() parents for as long as the
	/// current element reports flc(). Each step scales the parent's fmh()/fmm() by the current
	/// element's ofi() abxu()/abxr() values over 4000. For example, a parent with fmh() 800 and a
	/// child with abxu() 1000 add 800 * 1000 / 4000 = 200 to X. A top-level element returns {0, 0};
	/// index 0 holds X and index 1 holds Y.
	/// </summary>
	internal static float[] ComputeOffset(BiffRecord element)
	{
		float offsetX = 0f;
		float offsetY = 0f;
		while (element.flc())
		{
			// The cast throws InvalidCastException if fkn() is not a BiffRecord, and the loop ends
			// only at an element whose flc() is false.
			BiffRecord parent = (BiffRecord)element.fkn();
			offsetX += parent.fmh() * element.fkw().ofi().abxu() / 4000f;
			offsetY += parent.fmm() * element.fkw().ofi().abxr() / 4000f;
			element = parent;
		}
		float[] offset = new float[2];
		offset[0] = offsetX;
		offset[1] = offsetY;
		return offset;
	}

	/// <summary>
	/// Fills format from element in a fixed order: text insets, early exits, position, size,
	/// per-kind details, and finally fill, line and flip. It calls itself for each group member, so
	/// a group's format ends up holding a tree of child formats in avqg.
	/// </summary>
	internal static void ConvertElement(BiffRecord element, ShapeFormat format)
	{
		ShapeInsets insets = element.fjx();
		TransformBuilder transform = new TransformBuilder();
		// When akdn() is true, all four insets are zero. Otherwise each inset from fjx() is scaled
		// by the element's fku() huh() or hui() value over 72.
		if (element.fjx().akdn())
		{
			transform.vin(0d);
			transform.vip(0d);
			transform.vim(0d);
			transform.vio(0d);
		}
		else
		{
			transform.vin(insets.akdr() * (element.fku().huh() / 72));
			transform.vip(insets.akdu() * (element.fku().hui() / 72));
			transform.vim(insets.akds() * (element.fku().hui() / 72));
			transform.vio(insets.akdv() * (element.fku().hui() / 72));
		}
		// The insets are stored before any early return, so even a format that stops below keeps
		// them.
		format.avqv(transform);
		// An element kind that MapElementKind turns into ShapeRenderKind.None gets only its
		// insets.
		if (format.avra() == ShapeRenderKind.None)
		{
			return;
		}
		// Elements that fail HasValidSize or report fkc() stop here, with no position, size, fill
		// or line set.
		if (!HasValidSize(element))
		{
			return;
		}
		if (element.fkc())
		{
			return;
		}
		// fjc is given fkf(), and only indices 2 and 3 of its result are used below, as the size
		// of shapes that are not line-like.
		int[] bounds = element.fjc((double)element.fkf());
		// A nested element takes its position from the parent chain through ComputeOffset; a
		// top-level one uses its own fmr()/fmv().
		if (element.flc())
		{
			float[] offset = ComputeOffset(element);
			format.avrf(offset[0]);
			format.avrh(offset[1]);
		}
		else
		{
			format.avrf((float)element.fmr());
			format.avrh((float)element.fmv());
		}
		ShapeKind3 shapeKind = element.fnp();
		// Line, straight connector and NotPrimitive shapes keep their own fmh()/fmm() size, which
		// may be zero on one side. Other shapes use the extent from fjc.
		if (shapeKind == ShapeKind3.Line || shapeKind == ShapeKind3.StraightConnector || shapeKind == ShapeKind3.NotPrimitive)
		{
			format.avrc((float)element.fmh());
			format.avra((float)element.fmm());
		}
		else
		{
			format.avrc((float)bounds[2]);
			format.avra((float)bounds[3]);
		}
		format.avqk = element.fkz();
		format.avqv(element.fln());
		switch (element.flm())
		{
		case ElementKind.Group:
		{
			GroupShape group = (GroupShape)element;
			// Members are insertion-sorted by fjd(), ascending. Each one is placed before the
			// first entry with a strictly larger key, so equal keys keep their original order. For
			// example, keys 3, 1, 3, 2 become 1, 2, 3, 3, with the first 3 still ahead of the
			// second.
			ArrayList children = new ArrayList();
			BiffRecord[] members = group.aicr();
			for (int index = 0; index < members.Length; index++)
			{
				BiffRecord child = members[index];
				if (children.Count == 0)
				{
					children.Add(child);
					continue;
				}
				bool inserted = false;
				for (int position = 0; position < children.Count; position++)
				{
					BiffRecord current = (BiffRecord)children[position];
					if (current.fjd() > child.fjd())
					{
						children.Insert(position, child);
						inserted = true;
						break;
					}
				}
				if (!inserted)
				{
					children.Add(child);
				}
			}
			for (int index = 0; index < children.Count; index++)
			{
				BiffRecord child = (BiffRecord)children[index];
				// Each child gets its own format, linked to this one through avqh and flagged
				// avqi, which stops the render methods from zeroing its position. Chart children
				// also carry their host in avql, with avqj set.
				ShapeFormat childFormat = new ShapeFormat(MapElementKind(child.flm()));
				childFormat.avqh = format;
				childFormat.avqi = true;
				if (child.flm() == ElementKind.Chart)
				{
					childFormat.avqj = true;
					childFormat.avql = ((ControlShape)children[index]).afvc();
				}
				// Each child is fully converted before it is appended, so avqg lists the children
				// in sorted order.
				ConvertElement(child, childFormat);
				format.avqg.Add(childFormat);
			}
			break;
		}
		// Arcs get arrow-head settings and the flip code but no text.
		case ElementKind.Arc:
		{
			ArcShape arc = (ArcShape)element;
			ApplyArcBorders(arc, format);
			ApplyFlipMode(element, format);
			break;
		}
		case ElementKind.Oval:
		{
			OvalShape oval = (OvalShape)element;
			ApplyText(oval.fnz(), format);
			ApplyRotation(element, format);
			break;
		}
		case ElementKind.Polygon:
		{
			PolygonShape polygon = (PolygonShape)element;
			ApplyText(polygon.fnz(), format);
			break;
		}
		// Rectangle, Line and AutoShape store the element itself in avqm and set the flip code
		// before their remaining details.
		case ElementKind.Rectangle:
			format.avqm = element;
			ApplyFlipMode(element, format);
			ApplyText(element.fnz(), format);
			ApplyAdjustValues(element, format);
			ApplyRotation(element, format);
			break;
		case ElementKind.Button:
		{
			FormShape button = (FormShape)element;
			ApplyText(button.fnz(), format);
			break;
		}
		case ElementKind.Label:
		{
			LabelShape label = (LabelShape)element;
			ApplyText(label.fnz(), format);
			break;
		}
		// Pictures and images carry only the element reference; their fill, line and flip are
		// still applied after the switch.
		case ElementKind.Picture:
		case ElementKind.Image:
			format.avqm = element;
			break;
		// Line elements set arrow heads from the element's fjr() format through ApplyLineBorders,
		// then adjust values, text, rotation, text frame and paragraphs.
		case ElementKind.Line:
			format.avqm = element;
			ApplyFlipMode(element, format);
			ApplyLineBorders((LineShape)element, format);
			ApplyAdjustValues(element, format);
			ApplyText(element.fnz(), format);
			ApplyRotation(element, format);
			ApplyTextFrame(element, format);
			ApplyParagraphs(element, format);
			break;
		case ElementKind.Connector:
		{
			ConnectorShape connector = (ConnectorShape)element;
			ApplyText(connector.fnz(), format);
			// The connector style comes from tsp() through MapConnectorKind, so unknown kinds are
			// drawn straight.
			format.avqv(MapConnectorKind(connector.tsp()));
			break;
		}
		case ElementKind.ComboBox:
		{
			ComboBoxShape comboBox = (ComboBoxShape)element;
			ApplyText(comboBox.fnz(), format);
			// kzg() alone picks the ConnectorStyle passed to avqv: true gives Elbow, false gives
			// Straight.
			if (comboBox.kzg())
			{
				format.avqv(ConnectorStyle.Elbow);
			}
			else
			{
				format.avqv(ConnectorStyle.Straight);
			}
			break;
		}
		case ElementKind.CheckBox:
		{
			CheckBoxShape checkBox = (CheckBoxShape)element;
			ApplyText(checkBox.fnz(), format);
			break;
		}
		case ElementKind.SmartArt:
		{
			SmartArtShape smartArt = (SmartArtShape)element;
			// When trx() is non-empty, one string per row is appended to avry(), for rows
			// trz().pjc to trz().pjd inclusive. Each string is read from column trz().pje of the
			// fkv().fez() source. For example, pjc 2 and pjd 4 give three values, and a pjc above
			// pjd gives none.
			if (smartArt.trx() != null && smartArt.trx() != "")
			{
				for (int row = smartArt.trz().pjc; row <= smartArt.trz().pjd; row++)
				{
					string value = smartArt.fkv().fez().xky(row, smartArt.trz().pje, false).airn();
					format.avry().Add(value);
				}
				// tsc() is passed on only when it is non-null, and only when trx() was non-empty.
				if (smartArt.tsc() != null)
				{
					format.avqv((IList)smartArt.tsc());
				}
			}
			break;
		}
		case ElementKind.TextBox:
		{
			TextShape textBox = (TextShape)element;
			ApplyText(textBox.fnz(), format);
			break;
		}
		case ElementKind.OleObject:
		{
			OleObjectShape oleObject = (OleObjectShape)element;
			// Same row read as the SmartArt case, with aesl() as the guard and aeso() as the
			// range; aesq() is passed to avrj when it is present.
			if (oleObject.aesl() != null && oleObject.aesl() != "")
			{
				for (int row = oleObject.aeso().pjc; row <= oleObject.aeso().pjd; row++)
				{
					string value = oleObject.fkv().fez().xky(row, oleObject.aeso().pje, false).airn();
					format.avry().Add(value);
				}
				if (oleObject.aesq() != null)
				{
					format.avrj(oleObject.aesq());
				}
			}
			break;
		}
		case ElementKind.AnchorSource:
		{
			ShapeAnchorSource anchor = (ShapeAnchorSource)element;
			// Text comes from the wto().fpo() source rather than from fnz().
			ApplyText(anchor.wto().fpo(), format);
			break;
		}
		// AutoShape is the only kind that also gets a text body, and it reads arrow heads from its
		// ObjectShape fjr() format.
		case ElementKind.AutoShape:
			format.avqm = element;
			ApplyFlipMode(element, format);
			ApplyObjectBorders((ObjectShape)element, format);
			ApplyAdjustValues(element, format);
			ApplyText(element.fnz(), format);
			ApplyRotation(element, format);
			ApplyTextFrame(element, format);
			ApplyParagraphs(element, format);
			ApplyTextBody(element, format);
			break;
		}
		// These three run for every element that passed the early exits, including groups and
		// kinds with no case above, such as Freeform.
		ApplyFill(element, format);
		ApplyLine(element, format);
		ApplyFlip(element, format);
	}

	/// <summary>
	/// Passes ofj()'s auti() and autd() flags on to the format's avrj and avrh overloads for those
	/// values.
	/// </summary>
	private static void ApplyFlip(BiffRecord element, ShapeFormat format)
	{
		format.avrj(element.fkw().ofj().auti());
		format.avrh(element.fkw().ofj().autd());
	}

	/// <summary>
	/// Line-like kinds (NotPrimitive, Line, StraightConnector and BentConnector3, checked by fln())
	/// may be zero in one dimension but not both, and neither may be negative. For example, 100 by
	/// 0 passes, while 0 by 0 and 100 by -5 fail. Every other kind needs both fmh() and fmm() above
	/// zero.
	/// </summary>
	private static bool HasValidSize(BiffRecord element)
	{
		ShapeKind3 shapeKind = element.fln();
		if (shapeKind == ShapeKind3.NotPrimitive
			|| shapeKind == ShapeKind3.Line
			|| shapeKind == ShapeKind3.StraightConnector
			|| shapeKind == ShapeKind3.BentConnector3)
		{
			if (element.fmh() == 0 && element.fmm() == 0)
			{
				return false;
			}
			return element.fmh() >= 0 && element.fmm() >= 0;
		}
		return element.fmh() > 0 && element.fmm() > 0;
	}

	/// <summary>
	/// Turns a transparency fraction into alpha by truncation: 0 gives 255, 0.25 gives 191 (191.25
	/// truncated), and 1 gives 0. Color.FromArgb throws ArgumentException when alpha leaves 0..255,
	/// for example at a transparency of 2 (alpha -255) or -1 (alpha 510).
	/// </summary>
	private static Color AdjustColor(double transparency, Color color)
	{
		return Color.FromArgb((int)((1d - transparency) * 255d), color);
	}

	/// <summary>
	/// Does nothing unless fjs().wss() is true. The brush read from avrl() is written back before
	/// the switch, so the gradient, texture and pattern cases configure the same object the format
	/// holds. The automatic and solid cases replace the brush with null and use a plain color, and
	/// unlisted FillKind values leave only the write-back.
	/// </summary>
	private static void ApplyFill(BiffRecord element, ShapeFormat format)
	{
		if (!element.fjs().wss())
		{
			return;
		}
		FillInfo fill = element.fjw();
		FillBrush brush = format.avrl().aksn();
		format.avrl().aksn(brush);
		switch (fill.asqg())
		{
		// Automatic fill becomes opaque white with no brush.
		case FillKind.Automatic:
			format.avrl().aksn(false);
			format.avrl().aksn(AdjustColor(0d, Color.White));
			format.avrl().aksn((FillBrush)null);
			return;
		// The None case sets only the aksn flag to true; every drawn case sets it to false.
		case FillKind.None:
			format.avrl().aksn(true);
			return;
		case FillKind.Solid:
			format.avrl().aksn(false);
			format.avrl().aksn(AdjustColor(fill.asqn().afsb(), fill.asqn().afsa()));
			format.avrl().aksn((FillBrush)null);
			return;
		case FillKind.Gradient:
			format.avrl().aksn(false);
			ApplyGradient(element, brush.jum());
			return;
		case FillKind.Texture:
			format.avrl().aksn(false);
			ApplyPictureSettings(fill, brush.jun());
			// The picture bytes are decoded only when aytb() is non-null. Image.FromStream throws
			// ArgumentException for data it cannot decode, and GDI+ needs the stream open while
			// the Image is in use; the MemoryStream here is left open.
			if (fill.asqm().aytb() != null)
			{
				byte[] data = fill.asqm().aytb();
				MemoryStream imageStream = new MemoryStream(data);
				Image image = Image.FromStream(imageStream);
				brush.jun(image, format.avrk());
			}
			return;
		case FillKind.Pattern:
			format.avrl().aksn(false);
			// Pattern colors come from fjs() rather than from the fill info, and each is made
			// opaque only when its alpha is zero.
			brush.jun(
				MakeOpaque(element.fjs().wsk()),
				MakeOpaque(element.fjs().wsp()),
				MapHatchStyle(fill.asqy()));
			return;
		}
	}

	/// <summary>
	/// Returns without change when asqm() is null. When aytc() is true, the settings come from
	/// aytf(), including tiling layout and flip. Otherwise they come from aytd(), with the
	/// alignment mapped from its LayoutState.
	/// </summary>
	private static void ApplyPictureSettings(FillInfo fill, PictureBrush brush)
	{
		PictureFill picture = fill.asqm();
		if (picture == null)
		{
			return;
		}
		brush.mdj(picture.aytc());
		if (picture.aytc())
		{
			brush.mdm(picture.aytf().avip());
			brush.mdj(picture.aytf().avir());
			brush.mdk(picture.aytf().avit());
			brush.mdl(picture.aytf().avis());
			brush.mdj(MapPictureOption(picture.aytf().aviu()));
			brush.mdj(MapPictureOption(picture.aytf().aviq()));
			return;
		}
		brush.mdj(MapPictureOption(picture.aytd().asop()));
		brush.mdo(picture.aytd().asor());
		brush.mdt(picture.aytd().asot());
		brush.mdq(picture.aytd().asoo());
		brush.mdu(picture.aytd().asos());
		brush.mdn(picture.aytd().asoq());
	}

	/// <summary>
	/// Only Stretch and Tile carry over; every other layout maps to None.
	/// </summary>
	private static ImageLayoutMode MapPictureOption(ImageLayout layout)
	{
		switch (layout)
		{
		case ImageLayout.Stretch:
			return ImageLayoutMode.Stretch;
		case ImageLayout.Tile:
			return ImageLayoutMode.Tile;
		default:
			return ImageLayoutMode.None;
		}
	}

	private static ImageFlip MapPictureOption(TileFlip flip)
	{
		switch (flip)
		{
		case TileFlip.Horizontal:
			return ImageFlip.Horizontal;
		case TileFlip.Vertical:
			return ImageFlip.Vertical;
		case TileFlip.Both:
			return ImageFlip.Both;
		default:
			return ImageFlip.None;
		}
	}

	/// <summary>
	/// Stretch, Fill and Fit all collapse to Stretch, and an unlisted state falls back to Bottom
	/// rather than Center.
	/// </summary>
	private static PictureAlignment MapPictureOption(LayoutState state)
	{
		switch (state)
		{
		case LayoutState.Stretch:
			return PictureAlignment.Stretch;
		case LayoutState.Fill:
			return PictureAlignment.Stretch;
		case LayoutState.Fit:
			return PictureAlignment.Stretch;
		case LayoutState.Left:
			return PictureAlignment.Left;
		case LayoutState.Center:
			return PictureAlignment.Center;
		case LayoutState.Right:
			return PictureAlignment.Right;
		case LayoutState.BottomLeft:
			return PictureAlignment.BottomLeft;
		case LayoutState.Bottom:
			return PictureAlignment.Bottom;
		case LayoutState.BottomRight:
			return PictureAlignment.BottomRight;
		default:
			return PictureAlignment.Bottom;
		}
	}

	/// <summary>
	/// Returns early when asql() is null. Each stop's avnn() percentage becomes alpha through
	/// integer math: 50 gives 50 * 255 / 100 = 127, and 100 gives 255. A value above 100 gives
	/// alpha over 255, which Color.FromArgb rejects with ArgumentException. The stop keeps only the
	/// RGB of its color and is added at position avnk().
	/// </summary>
	private static void ApplyGradient(BiffRecord element, GradientBrush brush)
	{
		if (element.fjw().asql() == null)
		{
			return;
		}
		GradientFill gradient = element.fjw().asql();
		brush.ryr((float)gradient.jng());
		brush.ryq(MapDashStyle(gradient.jne()));
		brush.ryq(MapIntToAlign(gradient.jnf()));
		for (int index = 0; index < gradient.jmz().Count; index++)
		{
			GradientStop stop = gradient.jmz().gcv(index);
			int alpha = stop.avnn() * 255 / 100;
			Color color = Color.FromArgb(alpha, stop.avnl().Color.R, stop.avnl().Color.G, stop.avnl().Color.B);
			brush.ryt().avsq(color, (float)stop.avnk());
		}
	}

	/// <summary>
	/// Unlisted anchors fall back to Bottom.
	/// </summary>
	internal static AnchorKind MapAnchor(TextAnchor anchor)
	{
		switch (anchor)
		{
		case TextAnchor.Top:
			return AnchorKind.Top;
		case TextAnchor.Middle:
			return AnchorKind.Middle;
		case TextAnchor.Bottom:
			return AnchorKind.Bottom;
		case TextAnchor.Justified:
			return AnchorKind.Justified;
		default:
			return AnchorKind.Bottom;
		}
	}

	/// <summary>
	/// Unlisted orientations map to TextRotation.Default rather than Horizontal.
	/// </summary>
	internal static TextRotation MapOrientation(TextOrientation orientation)
	{
		switch (orientation)
		{
		case TextOrientation.Horizontal:
			return TextRotation.Horizontal;
		case TextOrientation.TopToBottom:
			return TextRotation.TopToBottom;
		case TextOrientation.CounterClockwise:
			return TextRotation.CounterClockwise;
		case TextOrientation.Clockwise:
			return TextRotation.Clockwise;
		case TextOrientation.Stacked:
			return TextRotation.Stacked;
		default:
			return TextRotation.Default;
		}
	}

	/// <summary>
	/// The hidden flag is set from IsVisible() before the visibility check, so an invisible line
	/// still records it. The remaining values are set only for visible lines.
	/// </summary>
	private static void ApplyLine(BiffRecord element, ShapeFormat format)
	{
		format.avrm().asyh(!element.fjr().IsVisible());
		if (!element.fjr().IsVisible())
		{
			return;
		}
		FormatProperties line = element.fjr();
		format.avrm().asyh(MapAlignment(line.GetVerticalAlign()));
		format.avrm().asyh(MapAlignment(line.GetHorizontalAlign()));
		// Converts the point width by hui()/72 and rounds half up by adding 0.5 and truncating.
		// For example, 0.75 pt at 96 gives 1.0 + 0.5, so 1, and 1.5 pt at 96 gives 2.0 + 0.5, so
		// 2.
		format.avrm().asyh((float)(int)(line.GetPointSize() * element.fku().hui() / 72d + 0.5));
		// A width read back through asyn() below 1 is raised to 1. For example, 0.25 pt at 96
		// gives 0.33 + 0.5, which truncates to 0 and then becomes 1.
		if (format.avrm().asyn() < 1f)
		{
			format.avrm().asyh(1f);
		}
		format.avrm().asyh(AdjustColor(line.GetTransparency(), line.GetForeColor()));
	}

	/// <summary>
	/// Sets six arrow-head values from the arc's getters. Both the asyj/asyh overload and the
	/// MapArrow overload are picked by argument type, so changing a getter's return type changes
	/// which setting it reaches.
	/// </summary>
	private static void ApplyArcBorders(ArcShape arc, ShapeFormat format)
	{
		format.avrm().asyj(MapArrow(arc.aygo()));
		format.avrm().asyh(MapArrow(arc.aygr()));
		format.avrm().asyj(MapArrow(arc.aygq()));
		format.avrm().asyh(MapArrow(arc.aygp()));
		format.avrm().asyj(MapArrow(arc.aygn()));
		format.avrm().asyh(MapArrow(arc.aygs()));
	}

	/// <summary>
	/// Skips everything when axyu() is null or empty. The base font and its color, with alpha
	/// forced to 255, are set only when axyw() is non-null; orientation and both alignments are
	/// always set.
	/// </summary>
	private static void ApplyText(ShapeSource source, ShapeFormat format)
	{
		if (source.axyu() == null || source.axyu() == "")
		{
			return;
		}
		format.avqv(source.axyu());
		if (source.axyw() != null)
		{
			format.avqv(CreateFont(source.axym()));
			format.avqv(Color.FromArgb(255, source.axym().aaih()));
		}
		format.avrj(MapOrientation(source.axys()));
		format.avqv(MapAlignment(source.axyt()));
		format.avqv(MapAlignment(source.axyr()));
		// When axzb() is false, the text stays one plain string with no runs.
		if (!source.axzb())
		{
			return;
		}
		ArrayList items = source.axzc();
		// A single item only replaces the font; no run is built for it.
		if (items.Count == 1)
		{
			ShapeItem single = (ShapeItem)items[0];
			format.avqv(CreateFont(single.avgz()));
			return;
		}
		// Each item cuts its run from the text, starting at avgx() and taking avgy() characters.
		// For example, "Hello World" with items (0, 5) and (5, 6) gives the runs "Hello" and "
		// World". Substring throws ArgumentOutOfRangeException if an item reaches past the end.
		// The color passed to avqv is overwritten for each item, so the last run's color is the
		// one left.
		for (int index = 0; index < items.Count; index++)
		{
			ShapeItem item = (ShapeItem)items[index];
			string text = source.axyu().Substring(item.avgx(), item.avgy());
			Font font = CreateFont(item.avgz());
			format.avqv(Color.FromArgb(255, item.avgz().aaih()));
			TextRun run = new TextRun(text, font,
				Color.FromArgb(255, item.avgz().aaih()), RunKind.Rich);
			format.avrw().Add(run);
		}
	}

	/// <summary>
	/// Encodes the two flip flags in avqf: 1 for none, 2 for vertical only, 3 for both, 4 for
	/// horizontal only.
	/// </summary>
	private static void ApplyFlipMode(BiffRecord element, ShapeFormat format)
	{
		bool flipHorizontal = element.fkw().ofj().auti();
		bool flipVertical = element.fkw().ofj().autd();
		if (!flipVertical && !flipHorizontal)
		{
			format.avqf = 1;
		}
		else if (flipVertical && flipHorizontal)
		{
			format.avqf = 3;
		}
		else if (flipVertical)
		{
			format.avqf = 2;
		}
		else
		{
			format.avqf = 4;
		}
	}

	/// <summary>
	/// Builds a GDI+ Font with aaic() as the family name and aaid() as the size. Bold, italic and
	/// strikeout each come from a flag, and any non-zero aaia() sets underline. The Font
	/// constructor throws ArgumentException for a size of zero or less, infinity or NaN.
	/// </summary>
	internal static Font CreateFont(ContentItem item)
	{
		FontStyle style = FontStyle.Regular;
		if (item.aahq())
		{
			style |= FontStyle.Bold;
		}
		if (item.aahp())
		{
			style |= FontStyle.Italic;
		}
		if (item.aahu())
		{
			style |= FontStyle.Strikeout;
		}
		if (item.aaia() != 0)
		{
			style |= FontStyle.Underline;
		}
		double size = item.aaid();
		return new Font(
			item.aaic(),
			(float)size,
			style);
	}

	/// <summary>
	/// Only a fully transparent color is made opaque, and its RGB is kept. For example, (0, 10, 20,
	/// 30) becomes (255, 10, 20, 30), while an alpha of 128 is left as it is.
	/// </summary>
	private static Color MakeOpaque(Color color)
	{
		if (color.A == 0)
		{
			return Color.FromArgb(255, color);
		}
		return color;
	}

	private static Color AdjustColor(Color color, double brightness)
	{
		if (brightness < 0.5)
		{
			double factor = brightness * 2d;
			color = Color.FromArgb(
				(int)(color.R * factor),
				(int)(color.G * factor),
				(int)(color.B * factor));
		}
		else if (brightness > 0.5)
		{
			double factor = (brightness - 0.5d) * 2d;
			color = Color.FromArgb(
				(int)(color.R + (255 - color.R) * factor),
				(int)(color.G + (255 - color.G) * factor),
				(int)(color.B + (255 - color.B) * factor));
		}
		return color;
	}

	private static ColorBlend MirrorBlend(ColorBlend source, int mode)
	{
		ColorBlend result = new ColorBlend();
		Color[] colors = null;
		float[] positions = null;
		int count = source.Colors.Length;
		switch (mode)
		{
		case 1:
			return source;
		case 2:
			colors = new Color[count];
			positions = new float[count];
			for (int index = 0; index < source.Colors.Length; index++)
			{
				colors[index] = source.Colors[count - index - 1];
				positions[index] = 1f - source.Positions[count - index - 1];
			}
			break;
		case 3:
			count = count * 2 - 1;
			colors = new Color[count];
			positions = new float[count];
			for (int index = 0; index < source.Colors.Length; index++)
			{
				colors[index] = source.Colors[index];
				positions[index] = source.Positions[index] / 2f;
			}
			for (int index = 0; index < source.Colors.Length - 1; index++)
			{
				colors[count - index - 1] = colors[index];
				positions[count - index - 1] = 1f - positions[index];
			}
			break;
		case 4:
			count = count * 2 - 1;
			colors = new Color[count];
			positions = new float[count];
			for (int index = 0; index < source.Colors.Length; index++)
			{
				colors[index] = source.Colors[source.Colors.Length - index - 1];
				positions[index] = (1f - source.Positions[source.Colors.Length - index - 1]) / 2f;
			}
			for (int index = 0; index < source.Colors.Length - 1; index++)
			{
				colors[count - index - 1] = colors[index];
				positions[count - index - 1] = 1f - positions[index];
			}
			break;
		}
		result.Colors = colors;
		result.Positions = positions;
		return result;
	}

	/// <summary>
	/// Rectangle and AutoShape both map to AutoShape. Any unlisted kind maps to None, which makes
	/// ConvertElement stop after the insets.
	/// </summary>
	internal static ShapeRenderKind MapElementKind(ElementKind kind)
	{
		switch (kind)
		{
		case ElementKind.Group:
			return ShapeRenderKind.Group;
		case ElementKind.Arc:
			return ShapeRenderKind.Arc;
		case ElementKind.Oval:
			return ShapeRenderKind.Oval;
		case ElementKind.Polygon:
			return ShapeRenderKind.Polygon;
		case ElementKind.Rectangle:
			return ShapeRenderKind.AutoShape;
		case ElementKind.Chart:
			return ShapeRenderKind.Chart;
		case ElementKind.Button:
			return ShapeRenderKind.Button;
		case ElementKind.Label:
			return ShapeRenderKind.Label;
		case ElementKind.Picture:
			return ShapeRenderKind.Picture;
		case ElementKind.Line:
			return ShapeRenderKind.Line;
		case ElementKind.Connector:
			return ShapeRenderKind.Connector;
		case ElementKind.ComboBox:
			return ShapeRenderKind.ComboBox;
		case ElementKind.CheckBox:
			return ShapeRenderKind.CheckBox;
		case ElementKind.SmartArt:
			return ShapeRenderKind.SmartArt;
		case ElementKind.TextBox:
			return ShapeRenderKind.TextBox;
		case ElementKind.OleObject:
			return ShapeRenderKind.OleObject;
		case ElementKind.Image:
			return ShapeRenderKind.Image;
		case ElementKind.AnchorSource:
			return ShapeRenderKind.AnchorSource;
		case ElementKind.Freeform:
			return ShapeRenderKind.Freeform;
		case ElementKind.AutoShape:
			return ShapeRenderKind.AutoShape;
		default:
			return ShapeRenderKind.None;
		}
	}

	/// <summary>
	/// Unlisted vertical values fall back to LineDash.Auto.
	/// </summary>
	private static LineDash MapAlignment(VerticalAlignment2 alignment)
	{
		switch (alignment)
		{
		case VerticalAlignment2.Top:
			return LineDash.Top;
		case VerticalAlignment2.Center:
			return LineDash.Center;
		case VerticalAlignment2.Bottom:
			return LineDash.Bottom;
		case VerticalAlignment2.Justify:
			return LineDash.Justify;
		case VerticalAlignment2.Distributed:
			return LineDash.Distributed;
		case VerticalAlignment2.Baseline:
			return LineDash.Baseline;
		case VerticalAlignment2.Auto:
			return LineDash.Auto;
		case VerticalAlignment2.Stretch:
			return LineDash.Stretch;
		default:
			return LineDash.Auto;
		}
	}

	/// <summary>
	/// Unlisted horizontal values fall back to CompoundLine.Left.
	/// </summary>
	private static CompoundLine MapAlignment(HorizontalAlignment alignment)
	{
		switch (alignment)
		{
		case HorizontalAlignment.Left:
			return CompoundLine.Left;
		case HorizontalAlignment.Center:
			return CompoundLine.Center;
		case HorizontalAlignment.Right:
			return CompoundLine.Right;
		case HorizontalAlignment.Justify:
			return CompoundLine.Justify;
		case HorizontalAlignment.Distributed:
			return CompoundLine.Distributed;
		default:
			return CompoundLine.Left;
		}
	}

	/// <summary>
	/// Each MapArrow overload has its own fallback: no arrow head, Short length, and Narrow width.
	/// </summary>
	private static ArrowHeadStyle MapArrow(BorderStyle style)
	{
		switch (style)
		{
		case BorderStyle.Triangle:
			return ArrowHeadStyle.Triangle;
		case BorderStyle.Stealth:
			return ArrowHeadStyle.Stealth;
		case BorderStyle.Diamond:
			return ArrowHeadStyle.Diamond;
		case BorderStyle.Oval:
			return ArrowHeadStyle.Oval;
		case BorderStyle.Open:
			return ArrowHeadStyle.Open;
		default:
			return ArrowHeadStyle.None;
		}
	}

	private static ArrowHeadLength MapArrow(BorderColorIndex length)
	{
		switch (length)
		{
		case BorderColorIndex.Short:
			return ArrowHeadLength.Short;
		case BorderColorIndex.Medium:
			return ArrowHeadLength.Medium;
		case BorderColorIndex.Long:
			return ArrowHeadLength.Long;
		default:
			return ArrowHeadLength.Short;
		}
	}

	private static ArrowHeadWidth MapArrow(BorderWeight width)
	{
		switch (width)
		{
		case BorderWeight.Narrow:
			return ArrowHeadWidth.Narrow;
		case BorderWeight.Medium:
			return ArrowHeadWidth.Medium;
		case BorderWeight.Wide:
			return ArrowHeadWidth.Wide;
		default:
			return ArrowHeadWidth.Narrow;
		}
	}

	/// <summary>
	/// Unlisted connector kinds are treated as Straight.
	/// </summary>
	private static ConnectorStyle MapConnectorKind(ConnectorKind kind)
	{
		switch (kind)
		{
		case ConnectorKind.Straight:
			return ConnectorStyle.Straight;
		case ConnectorKind.Elbow:
			return ConnectorStyle.Elbow;
		case ConnectorKind.Curved:
			return ConnectorStyle.Curved;
		default:
			return ConnectorStyle.Straight;
		}
	}

	/// <summary>
	/// Unlisted patterns are drawn as HatchStyle.Cross.
	/// </summary>
	private static HatchStyle MapHatchStyle(PatternKind pattern)
	{
		switch (pattern)
		{
		case PatternKind.Percent05:
			return HatchStyle.Percent05;
		case PatternKind.Percent10:
			return HatchStyle.Percent10;
		case PatternKind.Percent20:
			return HatchStyle.Percent20;
		case PatternKind.Percent30:
			return HatchStyle.Percent30;
		case PatternKind.Percent40:
			return HatchStyle.Percent40;
		case PatternKind.Percent50:
			return HatchStyle.Percent50;
		case PatternKind.Percent60:
			return HatchStyle.Percent60;
		case PatternKind.Percent70:
			return HatchStyle.Percent70;
		case PatternKind.Percent75:
			return HatchStyle.Percent75;
		case PatternKind.Percent80:
			return HatchStyle.Percent80;
		case PatternKind.Percent90:
			return HatchStyle.Percent90;
		case PatternKind.Percent25:
			return HatchStyle.Percent25;
		case PatternKind.LightDownwardDiagonal:
			return HatchStyle.LightDownwardDiagonal;
		case PatternKind.LightUpwardDiagonal:
			return HatchStyle.LightUpwardDiagonal;
		case PatternKind.DarkDownwardDiagonal:
			return HatchStyle.DarkDownwardDiagonal;
		case PatternKind.DarkUpwardDiagonal:
			return HatchStyle.DarkUpwardDiagonal;
		case PatternKind.WideDownwardDiagonal:
			return HatchStyle.WideDownwardDiagonal;
		case PatternKind.WideUpwardDiagonal:
			return HatchStyle.WideUpwardDiagonal;
		case PatternKind.LightVertical:
			return HatchStyle.LightVertical;
		case PatternKind.LightHorizontal:
			return HatchStyle.LightHorizontal;
		case PatternKind.NarrowVertical:
			return HatchStyle.NarrowVertical;
		case PatternKind.NarrowHorizontal:
			return HatchStyle.NarrowHorizontal;
		case PatternKind.DarkVertical:
			return HatchStyle.DarkVertical;
		case PatternKind.DarkHorizontal:
			return HatchStyle.DarkHorizontal;
		case PatternKind.DashedDownwardDiagonal:
			return HatchStyle.DashedDownwardDiagonal;
		case PatternKind.DashedUpwardDiagonal:
			return HatchStyle.DashedUpwardDiagonal;
		case PatternKind.DashedVertical:
			return HatchStyle.DashedVertical;
		case PatternKind.DashedHorizontal:
			return HatchStyle.DashedHorizontal;
		case PatternKind.SmallConfetti:
			return HatchStyle.SmallConfetti;
		case PatternKind.LargeConfetti:
			return HatchStyle.LargeConfetti;
		case PatternKind.ZigZag:
			return HatchStyle.ZigZag;
		case PatternKind.Wave:
			return HatchStyle.Wave;
		case PatternKind.DiagonalBrick:
			return HatchStyle.DiagonalBrick;
		case PatternKind.HorizontalBrick:
			return HatchStyle.HorizontalBrick;
		case PatternKind.Weave:
			return HatchStyle.Weave;
		case PatternKind.Plaid:
			return HatchStyle.Plaid;
		case PatternKind.Divot:
			return HatchStyle.Divot;
		case PatternKind.DottedGrid:
			return HatchStyle.DottedGrid;
		case PatternKind.DottedDiamond:
			return HatchStyle.DottedDiamond;
		case PatternKind.Shingle:
			return HatchStyle.Shingle;
		case PatternKind.Trellis:
			return HatchStyle.Trellis;
		case PatternKind.Sphere:
			return HatchStyle.Sphere;
		case PatternKind.SmallGrid:
			return HatchStyle.SmallGrid;
		case PatternKind.Cross:
			return HatchStyle.Cross;
		case PatternKind.SmallCheckerBoard:
			return HatchStyle.SmallCheckerBoard;
		case PatternKind.LargeCheckerBoard:
			return HatchStyle.LargeCheckerBoard;
		case PatternKind.OutlinedDiamond:
			return HatchStyle.OutlinedDiamond;
		case PatternKind.SolidDiamond:
			return HatchStyle.SolidDiamond;
		default:
			return HatchStyle.Cross;
		}
	}

	/// <summary>
	/// Unlisted gradient kinds fall back to FromCorner.
	/// </summary>
	internal static GradientStyle2 MapDashStyle(GradientKind kind)
	{
		switch (kind)
		{
		case GradientKind.Horizontal:
			return GradientStyle2.Horizontal;
		case GradientKind.Vertical:
			return GradientStyle2.Vertical;
		case GradientKind.DiagonalUp:
			return GradientStyle2.DiagonalUp;
		case GradientKind.DiagonalDown:
			return GradientStyle2.DiagonalDown;
		case GradientKind.FromCorner:
			return GradientStyle2.FromCorner;
		case GradientKind.FromCenter:
			return GradientStyle2.FromCenter;
		default:
			return GradientStyle2.FromCorner;
		}
	}

	/// <summary>
	/// Only 1 to 4 are distinct; 0, negative numbers and anything above 4 give Variant1, the same
	/// as 1.
	/// </summary>
	internal static GradientDirection MapIntToAlign(int variant)
	{
		switch (variant)
		{
		case 1:
			return GradientDirection.Variant1;
		case 2:
			return GradientDirection.Variant2;
		case 3:
			return GradientDirection.Variant3;
		case 4:
			return GradientDirection.Variant4;
		default:
			return GradientDirection.Variant1;
		}
	}

	/// <summary>
	/// Unlisted directions fall back to Right.
	/// </summary>
	internal static ShapeKind MapLineJoin(ArrowDirection direction)
	{
		switch (direction)
		{
		case ArrowDirection.Left:
			return ShapeKind.Left;
		case ArrowDirection.Right:
			return ShapeKind.Right;
		case ArrowDirection.Up:
			return ShapeKind.Up;
		case ArrowDirection.Down:
			return ShapeKind.Down;
		case ArrowDirection.LeftRight:
			return ShapeKind.LeftRight;
		case ArrowDirection.UpDown:
			return ShapeKind.UpDown;
		case ArrowDirection.LeftUp:
			return ShapeKind.LeftUp;
		case ArrowDirection.RightUp:
			return ShapeKind.RightUp;
		case ArrowDirection.LeftDown:
			return ShapeKind.LeftDown;
		case ArrowDirection.RightDown:
			return ShapeKind.RightDown;
		default:
			return ShapeKind.Right;
		}
	}

	/// <summary>
	/// Unlisted compound kinds fall back to ThickThin rather than Single.
	/// </summary>
	internal static CompoundStyle MapCompoundMode(CompoundKind kind)
	{
		switch (kind)
		{
		case CompoundKind.Single:
			return CompoundStyle.Single;
		case CompoundKind.Double:
			return CompoundStyle.Double;
		case CompoundKind.ThickThin:
			return CompoundStyle.ThickThin;
		case CompoundKind.ThinThick:
			return CompoundStyle.ThinThick;
		default:
			return CompoundStyle.ThickThin;
		}
	}

	/// <summary>
	/// Reads the six arrow settings from the shape's fjr() format in the same order as
	/// ApplyLineBorders, which differs only in taking a LineShape.
	/// </summary>
	private static void ApplyObjectBorders(ObjectShape shape, ShapeFormat format)
	{
		format.avrm().asyj(MapArrow(shape.fjr().GetLeftBorder()));
		format.avrm().asyh(MapArrow(shape.fjr().GetTopBorder()));
		format.avrm().asyj(MapArrow(shape.fjr().GetRightBorder()));
		format.avrm().asyh(MapArrow(shape.fjr().GetBottomBorder()));
		format.avrm().asyj(MapArrow(shape.fjr().GetInnerBorder()));
		format.avrm().asyh(MapArrow(shape.fjr().GetDiagonalBorder()));
	}

	private static void ApplyLineBorders(LineShape shape, ShapeFormat format)
	{
		format.avrm().asyj(MapArrow(shape.fjr().GetLeftBorder()));
		format.avrm().asyh(MapArrow(shape.fjr().GetTopBorder()));
		format.avrm().asyj(MapArrow(shape.fjr().GetRightBorder()));
		format.avrm().asyh(MapArrow(shape.fjr().GetBottomBorder()));
		format.avrm().asyj(MapArrow(shape.fjr().GetInnerBorder()));
		format.avrm().asyh(MapArrow(shape.fjr().GetDiagonalBorder()));
	}

	/// <summary>
	/// Replaces avqr with a new list and walks every FormatOption value in Enum.GetValues order,
	/// which is ascending by underlying value. It keeps the options that arto() reports on the
	/// geometry and that lie between AdjustValue and Adjust10Value inclusive. Each kept entry
	/// stores the option's integer through jus and the geometry's artv() value through jur.
	/// </summary>
	private static void ApplyAdjustValues(BiffRecord element, ShapeFormat format)
	{
		format.avqr = new AdjustValueList();
		ShapeGeometry geometry = element.fjz();
		foreach (FormatOption option in Enum.GetValues(typeof(FormatOption)))
		{
			if (!geometry.arto(option))
			{
				continue;
			}
			if (option < FormatOption.AdjustValue || option > FormatOption.Adjust10Value)
			{
				continue;
			}
			int value = geometry.artv(option);
			AdjustValue adjustValue = new AdjustValue();
			adjustValue.jus((int)option);
			adjustValue.jur(value);
			format.avqr.asyt.Add(adjustValue);
		}
	}

	/// <summary>
	/// If fkh() is floating-point, the int cast truncates toward zero, so 45.7 becomes 45.
	/// </summary>
	private static void ApplyRotation(BiffRecord element, ShapeFormat format)
	{
		format.avrj((int)element.fkh());
	}

	/// <summary>
	/// Copies values from flh() into a new TextFrameFormat. Each vib, vic and vid overload is
	/// chosen by the argument's type, and the vertical kind and warp kind are converted through
	/// MapTextOption first.
	/// </summary>
	private static void ApplyTextFrame(BiffRecord element, ShapeFormat format)
	{
		TextFrameInfo info = element.flh();
		TextFrameFormat frame = new TextFrameFormat();
		frame.vib(info.akcz());
		frame.vid(info.akda());
		frame.vib(info.akdg());
		frame.vic(info.akdd());
		frame.vid(info.akdc());
		frame.vib(info.akcx());
		frame.vib(MapTextOption(info.akdi()));
		frame.vib(MapTextOption(info.akdj()));
		format.avqv(frame);
	}

	private static TextVerticalType MapTextOption(TextVerticalKind kind)
	{
		switch (kind)
		{
		case TextVerticalKind.Horizontal:
			return TextVerticalType.Horizontal;
		case TextVerticalKind.Vertical:
			return TextVerticalType.Vertical;
		case TextVerticalKind.Vertical270:
			return TextVerticalType.Vertical270;
		case TextVerticalKind.WordArtVertical:
			return TextVerticalType.WordArtVertical;
		case TextVerticalKind.EastAsianVertical:
			return TextVerticalType.EastAsianVertical;
		case TextVerticalKind.MongolianVertical:
			return TextVerticalType.MongolianVertical;
		case TextVerticalKind.WordArtVerticalRtl:
			return TextVerticalType.WordArtVerticalRtl;
		default:
			return TextVerticalType.Vertical;
		}
	}

	/// <summary>
	/// NotSet and values from PlainText to CanDown are cast across and keep their number, so the
	/// two enums must number those members alike. Anything else becomes ArchDownCurve.
	/// </summary>
	private static TextWarp MapTextOption(TextWarpKind kind)
	{
		if (kind == TextWarpKind.NotSet
			|| (kind >= TextWarpKind.PlainText && kind <= TextWarpKind.CanDown))
		{
			return (TextWarp)kind;
		}
		return TextWarp.ArchDownCurve;
	}

	/// <summary>
	/// Returns without setting anything when abyd() is empty. Paragraphs whose wsz is false are
	/// skipped, yet the collection is still set, so a list in which none pass yields an empty
	/// ParagraphCollection. Each run's formatting becomes a RunFormat, kept in run order inside its
	/// paragraph.
	/// </summary>
	private static void ApplyParagraphs(BiffRecord element, ShapeFormat format)
	{
		ArrayList paragraphs = element.fon().abyd();
		ParagraphCollection collection = new ParagraphCollection();
		ArrayList runs = null;
		ArrayList formats = new ArrayList();
		if (paragraphs.Count == 0)
		{
			return;
		}
		foreach (ParagraphInfo paragraph in paragraphs)
		{
			if (!paragraph.wsz)
			{
				continue;
			}
			ArrayList runFormats = new ArrayList();
			ParagraphFormat paragraphFormat = new ParagraphFormat();
			runs = paragraph.wtd();
			foreach (RunInfo run in runs)
			{
				RunFormat runFormat = new RunFormat();
				runFormat.ryj(MapTextOption(run.amht()));
				runFormat.ryj(run.amhu());
				runFormats.Add(runFormat);
			}
			paragraphFormat.aara(runFormats);
			paragraphFormat.aarb(paragraph.wtb);
			paragraphFormat.aara(paragraph.wta);
			formats.Add(paragraphFormat);
		}
		collection.agfc(formats);
		format.avqv(collection);
	}

	/// <summary>
	/// Copies values from fli() into a new TextBodyFormat, each setter overload chosen by the
	/// value's type. Only oea() goes through a MapTextOption overload; everything else is passed on
	/// as read.
	/// </summary>
	private static void ApplyTextBody(BiffRecord element, ShapeFormat format)
	{
		TextBodyInfo info = element.fli();
		TextBodyFormat body = new TextBodyFormat();
		body.agej(MapTextOption(info.oea()));
		body.agem(info.oed());
		body.agej(info.oec());
		body.agej(info.oer());
		body.agem(info.oes());
		body.agek(info.oef());
		body.agem(info.oeg());
		body.agei(info.oep());
		body.agfa(info.oeq());
		body.agen(info.oee());
		body.ageu(info.oem());
		body.agex(info.oen());
		body.ageq(info.oej());
		body.agew(info.oel());
		body.agep(info.oek());
		body.agej(info.oeb());
		body.ager(info.oeh());
		body.ages(info.oei());
		body.agel(info.oeo());
		format.avqv(body);
	}

	/// <summary>
	/// Unlisted modes map to TextOverflow.Default.
	/// </summary>
	private static TextOverflow MapTextOption(ModeKind mode)
	{
		switch (mode)
		{
		case ModeKind.Normal:
			return TextOverflow.Normal;
		case ModeKind.Overflow:
			return TextOverflow.Overflow;
		case ModeKind.Ellipsis:
			return TextOverflow.Ellipsis;
		case ModeKind.Clip:
			return TextOverflow.Clip;
		case ModeKind.Wrap:
			return TextOverflow.Wrap;
		default:
			return TextOverflow.Default;
		}
	}

	/// <summary>
	/// Unlisted alignments fall back to Center rather than Left.
	/// </summary>
	private static ParagraphAlignment MapTextOption(TextAlignKind kind)
	{
		switch (kind)
		{
		case TextAlignKind.Left:
			return ParagraphAlignment.Left;
		case TextAlignKind.Center:
			return ParagraphAlignment.Center;
		case TextAlignKind.Right:
			return ParagraphAlignment.Right;
		case TextAlignKind.Justify:
			return ParagraphAlignment.Justify;
		case TextAlignKind.Distributed:
			return ParagraphAlignment.Distributed;
		case TextAlignKind.JustifyLow:
			return ParagraphAlignment.JustifyLow;
		default:
			return ParagraphAlignment.Center;
		}
	}
}
