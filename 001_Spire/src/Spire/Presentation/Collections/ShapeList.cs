	/*
	 * Keeps a slide's or group's shapes in an ArrayList, builds typed shape objects from parsed
	 * XML nodes, and renders a single shape to a bitmap or a metafile. Loading runs
	 * CreateAndAddShape, then CreateShape, which picks a class by the node's local name and, for
	 * graphic frames, by the graphicData URI, then AddShape, which links the shape back to this
	 * list. All three render methods follow one sequence: raise DrawIndicatedShape, size a surface
	 * from the truncated shape size, clear it, draw through a fresh RenderContext4, then lower the
	 * flag.
	 */
	using System;
	using System.Collections;
    using System.Drawing;
    using System.Drawing.Imaging;
	namespace Spire.Presentation.Collections
	{
		/// <summary>
		/// Represents a collection of shapes.
		/// </summary>
		public partial class ShapeList
		{
			private const string TableNamespace = "http://schemas.openxmlformats.org/drawingml/2006/table";
			/// <summary>
			/// The templates below are format strings: {0} fills the prefix of shape-level
			/// elements, {1} the prefix of drawing elements, and {2} appears only in
			/// DiagramTemplate. All but ChartTemplate give cNvPr an id of 0, and the shape, arc,
			/// connector, picture and audio templates start with a 914400 by 914400 extent at
			/// offset 0,0.
			/// </summary>
			private const string STR_nvSpPr = "<{0}:nvSpPr><{0}:cNvPr id=\"0\" name=\"New shape\" /><{0}:cNvSpPr /><{0}:nvPr /></{0}:nvSpPr><{0}:spPr><{1}:xfrm><{1}:off x=\"0\" y=\"0\" /><{1}:ext cx=\"914400\" cy=\"914400\" /></{1}:xfrm><{1}:prstGeom prst=\"ellipse\"><{1}:avLst /></{1}:prstGeom></{0}:spPr><{0}:style><{1}:lnRef idx=\"2\"><{1}:schemeClr val=\"accent1\"><{1}:shade val=\"50000\" /></{1}:schemeClr></{1}:lnRef><{1}:fillRef idx=\"1\"><{1}:schemeClr val=\"accent1\" /></{1}:fillRef><{1}:effectRef idx=\"0\"><{1}:schemeClr val=\"accent1\" /></{1}:effectRef><{1}:fontRef idx=\"minor\"><{1}:schemeClr val=\"lt1\" /></{1}:fontRef></{0}:style><{0}:txBody><{1}:bodyPr rtlCol=\"0\" anchor=\"ctr\" /><{1}:lstStyle /><{1}:p><{1}:pPr algn=\"ctr\" /><{1}:endParaRPr lang=\"en-US\" /></{1}:p></{0}:txBody>";
			private const string ArcTemplate = "<{0}:nvSpPr><{0}:cNvPr id=\"0\" name=\"New shape\" /><{0}:cNvSpPr /><{0}:nvPr /></{0}:nvSpPr><{0}:spPr><{1}:xfrm><{1}:off x=\"0\" y=\"0\" /><{1}:ext cx=\"914400\" cy=\"914400\" /></{1}:xfrm><{1}:prstGeom prst=\"arc\"><{1}:avLst /></{1}:prstGeom></{0}:spPr><{0}:style><{1}:lnRef idx=\"1\"><{1}:schemeClr val=\"accent1\" /></{1}:lnRef><{1}:fillRef idx=\"0\"><{1}:schemeClr val=\"accent1\" /></{1}:fillRef><{1}:effectRef idx=\"0\"><{1}:schemeClr val=\"accent1\" /></{1}:effectRef><{1}:fontRef idx=\"minor\"><{1}:schemeClr val=\"tx1\" /></{1}:fontRef></{0}:style><{0}:txBody><{1}:bodyPr rtlCol=\"0\" anchor=\"ctr\" /><{1}:lstStyle /><{1}:p><{1}:pPr algn=\"ctr\" /><{1}:endParaRPr lang=\"en-US\" /></{1}:p></{0}:txBody>";
			private const string PlaceholderTemplate = "<{0}:nvSpPr><{0}:cNvPr id=\"0\" name=\"New shape\" /><{0}:cNvSpPr><{1}:spLocks noGrp=\"1\"/></{0}:cNvSpPr><{0}:nvPr /></{0}:nvSpPr><{0}:spPr /><{0}:txBody><{1}:bodyPr /><{1}:lstStyle /><{1}:p><{1}:endParaRPr lang=\"en-US\" /></{1}:p></{0}:txBody>";
			private const string ConnectorTemplate = "<{0}:nvCxnSpPr><{0}:cNvPr id=\"0\" name=\"New connector\" /><{0}:cNvCxnSpPr /><{0}:nvPr /></{0}:nvCxnSpPr><{0}:spPr><{1}:xfrm><{1}:off x=\"0\" y=\"0\" /><{1}:ext cx=\"914400\" cy=\"914400\" /></{1}:xfrm><{1}:prstGeom prst=\"line\"><{1}:avLst /></{1}:prstGeom></{0}:spPr><{0}:style><{1}:lnRef idx=\"1\"><{1}:schemeClr val=\"accent1\" /></{1}:lnRef><{1}:fillRef idx=\"0\"><{1}:schemeClr val=\"accent1\" /></{1}:fillRef><{1}:effectRef idx=\"0\"><{1}:schemeClr val=\"accent1\" /></{1}:effectRef><{1}:fontRef idx=\"minor\"><{1}:schemeClr val=\"tx1\" /></{1}:fontRef></{0}:style>";
			private const string PictureTemplate = "<{0}:nvPicPr><{0}:cNvPr id=\"0\" name=\"New picture\" /><{0}:cNvPicPr /><{0}:nvPr /></{0}:nvPicPr><{0}:blipFill><{1}:blip /><{1}:stretch><{1}:fillRect /></{1}:stretch></{0}:blipFill><{0}:spPr><{1}:xfrm><{1}:off x=\"0\" y=\"0\" /><{1}:ext cx=\"914400\" cy=\"914400\" /></{1}:xfrm><{1}:prstGeom prst=\"rect\"/><{1}:ln><{1}:solidFill><{1}:schemeClr val=\"tx2\"><{1}:lumMod val=\"60000\" /><{1}:lumOff val=\"40000\" /></{1}:schemeClr></{1}:solidFill></{1}:ln></{0}:spPr>";
			private long Identifier;
			private float Scale = 0;
			private const string AudioTemplate = "<{0}:nvPicPr><{0}:cNvPr id=\"0\" name=\"New Audio\" /><{0}:cNvPicPr> <{1}:picLocks noRot=\"1\" noChangeAspect=\"1\" /> </{0}:cNvPicPr><{0}:nvPr /></{0}:nvPicPr><{0}:blipFill><{1}:blip /><{1}:stretch><{1}:fillRect /></{1}:stretch></{0}:blipFill><{0}:spPr><{1}:xfrm><{1}:off x=\"0\" y=\"0\" /><{1}:ext cx=\"914400\" cy=\"914400\" /></{1}:xfrm><{1}:prstGeom prst=\"rect\"/><{1}:ln></{1}:ln></{0}:spPr>";
			private byte[] ImageData;
			private const string TableTemplate = "<{0}:nvGraphicFramePr><{0}:cNvPr id=\"0\" name=\"New Table\" /><{0}:cNvGraphicFramePr><{1}:graphicFrameLocks noGrp=\"1\" /></{0}:cNvGraphicFramePr><{0}:nvPr /></{0}:nvGraphicFramePr><{0}:xfrm><{1}:off x=\"0\" y=\"0\" /><{1}:ext cx=\"6096000\" cy=\"370840\" /></{0}:xfrm><{1}:graphic><{1}:graphicData uri=\"htt{0}://schemas.openxmlformats.org/drawingml/2006/table\"><{1}:tbl><{1}:tblPr firstRow=\"1\" bandRow=\"1\" /><{1}:tblGrid><{1}:gridCol w=\"6096000\" /></{1}:tblGrid><{1}:tr h=\"370840\"><{1}:tc><{1}:txBody><{1}:bodyPr /><{1}:lstStyle /><{1}:p><{1}:endParaRPr dirty=\"0\" /></{1}:p></{1}:txBody><{1}:tcPr /></{1}:tc></{1}:tr></{1}:tbl></{1}:graphicData></{1}:graphic>";

			private const string OleObjectTemplate = "<{0}:nvGraphicFramePr><{0}:cNvPr id=\"0\" name=\"OleObject\" /><{0}:cNvGraphicFramePr><{1}:graphicFrameLocks noChangeAspect=\"1\" /></{0}:cNvGraphicFramePr><{0}:nvPr /></{0}:nvGraphicFramePr><{0}:xfrm><{1}:off x=\"0\" y=\"0\" /><{1}:ext cx=\"0\" cy=\"0\" /></{0}:xfrm><{1}:graphic><{1}:graphicData uri=\"http://schemas.openxmlformats.org/presentationml/2006/ole\"><{0}:oleObj name=\"OleObject\" r:id=\"*\" imgW=\"0\" imgH=\"0\" progId=\"\"><{0}:embed /></{0}:oleObj></{1}:graphicData></{1}:graphic>";
			private const string ChartTemplate = "<{0}:nvGraphicFramePr><{0}:cNvPr id=\"9\" name=\"ChartObject\" /><{0}:cNvGraphicFramePr /><{0}:nvPr /></{0}:nvGraphicFramePr><{0}:xfrm><{1}:off x=\"1524000\" y=\"1397000\" /><{1}ext cx=\"6096000\" cy=\"4064000\" /></{0}:xfrm><{1}:graphic><{1}:graphicData uri=\"http://schemas.openxmlformats.org/drawingml/2006/chart\"><c:chart xmlns:c=\"http://schemas.openxmlformats.org/drawingml/2006/chart\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\" r:id=\"\" /></{1}:graphicData></{1}:graphic>";
			private byte Flags;
			private const string DiagramTemplate = "<{0}:nvGraphicFramePr><{0}:cNvPr id=\"0\" name=\"New Diagram\" /><{0}:cNvGraphicFramePr /><{0}:nvPr /></{0}:nvGraphicFramePr><{0}:xfrm><{1}:off x=\"0\" y=\"0\" /><{1}:ext cx=\"0\" cy=\"0\" /></{0}:xfrm><{1}:graphic><{1}:graphicData uri=\"http://schemas.openxmlformats.org/drawingml/2006/diagram\"><dgm:relIds xmlns:dgm=\"http://schemas.openxmlformats.org/drawingml/2006/diagram\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\" {2}:dm=\"\" {2}:lo=\"\" {2}:qs=\"\" {2}:cs=\"\" /></{1}:graphicData></{1}:graphic>";

			/// <summary>
			/// Collection of shapes.
			/// </summary>
			internal ArrayList Items;
			/// <summary>
			/// Parent group shape, if any.
			/// </summary>
			internal GroupShape OwnerGroup;

			/// <summary>
			/// Rendering reads font settings and the text renderer through this, so it must be set
			/// before SaveAsImage or SaveAsEMF is called; CreateShapeFromSpec also tests its
			/// runtime type.
			/// </summary>
			internal IActivePresentation ActivePresentation;

			private static readonly IDictionary ShapeRegistry;

            private float DefaultSize = 50;

			/// <summary>
			/// Starts with an empty list; OwnerGroup and ActivePresentation stay null until the
			/// owner assigns them.
			/// </summary>
			internal ShapeList()
			{
				Items = new ArrayList();
			}

			#region "Properties"

			public int Count
			{
				get { return Items.Count; }
			}

			/// <summary>
			/// Casts the stored object to IShape; an index outside 0 to Count-1 makes ArrayList
			/// throw ArgumentOutOfRangeException.
			/// </summary>
			public IShape this[int index]
			{
				get
				{
					return (IShape)Items[index];
				}
			}

			#endregion

			#region Utilities

			/// <summary>
			/// Renders the shape at shapeIndex into a new 32-bit premultiplied ARGB bitmap sized to
			/// the shape, then passes the same canvas to DrawTextLines; the caller owns and must
			/// dispose the returned bitmap.
			/// </summary>
			public System.Drawing.Bitmap SaveAsImage(int shapeIndex)
			{
				Shape shape = Items[shapeIndex] as Shape;
				shape.DrawIndicatedShape = true;

				// Width and height are truncated to whole units, so a 120.7 by 40.2 shape gives a
				// 120 by 40 bitmap; a size under 1 gives zero, which the Bitmap constructor
				// rejects.
				SizeF sSize = new SizeF((int)shape.Width, (int)shape.Height);
				Size size = new Size((int)sSize.Width, (int)sSize.Height);
				System.Drawing.Bitmap img = new System.Drawing.Bitmap(size.Width, size.Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);

				// Fixing 96 dpi keeps one drawing unit equal to one pixel regardless of the
				// machine's screen setting.
				img.SetResolution(96, 96);


				using (BitmapCanvas2 gg = new BitmapCanvas2(img, sSize.Width, sSize.Height))
				{
					// The fill runs from -1 to size+1 on both axes so it covers the whole surface
					// including its edge pixels; here it uses Color.Empty, while SaveAsEMF uses
					// White.
					gg.FillRectangle(new RectangleF(-1, -1, sSize.Width + 2, sSize.Height + 2), null, new CellBody(System.Drawing.Color.Empty));

					RenderOptions rh = new RenderOptions();
					// Each call gets a fresh image cache, so nothing decoded during one render is
					// reused by the next.
					Hashtable imgCache = new Hashtable();
					// The context is built from the shape's Parent, so the shape must already
					// belong to a slide or group.
					RenderContext4 dContext = new RenderContext4(((Shape)Items[shapeIndex]).Parent, imgCache, rh);

					shape.Draw(gg, dContext);
					((IActivePresentation)ActivePresentation).Presentation.EnsureTextRenderer();
					this.DrawTextLines(gg, LicenseSupport.LicenseChecked, sSize);
				}

				// Lowering the flag again restores the shape's normal drawing state for later
				// renders.
				shape.DrawIndicatedShape = false;
				return img;
			}

			/// <summary>
			/// Draws the text from TextLineFormatCollection.b only when draw is true; the font
			/// starts at size 10 and shrinks until the first line fits the canvas width.
			/// </summary>
			private void DrawTextLines(BitmapCanvas2 g, bool draw, SizeF sSize)
			{
				if (draw)
				{
					string[] args = new string[] { TextLineFormatCollection.b("", 17) };
					SizeF[] sfc = new SizeF[args.Length];
					PointF pf = new PointF(0, 0);
					// The format is built from the presentation's font collection, so
					// ActivePresentation must be set.
					BulletFormat tlgpf = new BulletFormat(ActivePresentation.Presentation.FontSettings.GetFontCollection(), 72f);

					tlgpf.SetStrikeLine(true);
					tlgpf.SetStrikeColor(System.Drawing.Color.FromArgb(192, 0xFF, 0xD8, 0xCF));
					tlgpf.SetUnderline(true);
					tlgpf.SetFontName(TextLineFormatCollection.b("", 17));
					tlgpf.SetFontSize(10);
					for (int i = 0; i < args.Length; i++)
					{
						// First measurement at the starting size, before the position is moved to
						// the inset.
						sfc[i] = g.MeasureString(args[i], pf, tlgpf);
					}

					// Text starts 5 units in from the left and 10 down from the top.
					pf.X = 5; pf.Y = 10;

					// Shrinks one point at a time; on a 100-unit-wide canvas the line must fit
					// within 95, so text measuring 120 at size 10 is re-measured at 9, 8 and so
					// on.
					while (sfc[0].Width > sSize.Width - pf.X)
					{
						tlgpf.SetFontSize((short)(tlgpf.GetFontSize() - 1));
						// Stops below size 2 so a very narrow canvas cannot loop forever; the last
						// measured size is then drawn even if it still overflows.
						if (tlgpf.GetFontSize() < 2)
							break;
						sfc[0] = g.MeasureString(args[0], pf, tlgpf);
					}

					for (int i = 0; i < args.Length; i++)
					{
						g.DrawString(args[i], new RectangleF(pf, sfc[i]), tlgpf);
						// Each drawn line moves the next one down by its measured height.
						pf.Y += sfc[i].Height;
					}
				}
			}
			/// <summary>
			/// Writes the shape at shapeIndex straight to an EMF file at filePath, with white
			/// behind it, and returns nothing.
			/// </summary>
			public void SaveAsEMF(int shapeIndex, string filePath)
			{
				Shape shape = Items[shapeIndex] as Shape;
				shape.DrawIndicatedShape = true;

				SizeF sSize = new SizeF((int)shape.Width, (int)shape.Height);
				Size size = new Size((int)sSize.Width, (int)sSize.Height);
				// This bitmap only supplies a reference device context for the metafile; nothing
				// is drawn into it.
				Bitmap bitmap = new Bitmap(size.Width, size.Height, System.Drawing.Imaging.PixelFormat.Format32bppRgb);

				bitmap.SetResolution(96, 96);
				System.Drawing.Image image;

				using (System.Drawing.Graphics gg = System.Drawing.Graphics.FromImage(bitmap))
				{
					IntPtr hdc = gg.GetHdc();
					// Create the image into emf file.
					System.Drawing.Rectangle srect = new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height);

					// The EmfPlusDual metafile is created at filePath, framed in pixels to the
					// bitmap's bounds.
					image = new System.Drawing.Imaging.Metafile(filePath, hdc, srect, System.Drawing.Imaging.MetafileFrameUnit.Pixel, System.Drawing.Imaging.EmfType.EmfPlusDual);
					// The device context is released before the Graphics is disposed and before
					// any drawing into the metafile begins.
					gg.ReleaseHdc(hdc);

				}

				// Drawing goes into the metafile, and the output is completed when this canvas is
				// disposed.
				using (BitmapCanvas2 gg = new BitmapCanvas2(image, sSize.Width, sSize.Height))
				{
					gg.FillRectangle(new RectangleF(-1, -1, sSize.Width + 2, sSize.Height + 2), null, new CellBody(System.Drawing.Color.White));

					RenderOptions rh = new RenderOptions();
					Hashtable imgCache = new Hashtable();
					RenderContext4 dContext = new RenderContext4(((Shape)Items[shapeIndex]).Parent, imgCache, rh);

					shape.Draw(gg, dContext);
					((IActivePresentation)ActivePresentation).Presentation.EnsureTextRenderer();
					this.DrawTextLines(gg, LicenseSupport.LicenseChecked, sSize);
				}

				shape.DrawIndicatedShape = false;

			}
			#endregion
			/// <summary>
			/// Like SaveAsEMF but keeps the EmfPlusOnly metafile in memory, skips text lines and
			/// the text renderer, and returns the image for the caller to dispose.
			/// </summary>
			internal System.Drawing.Image RenderToMetafile(int index)
			{
				Shape shape = Items[index] as Shape;
				shape.DrawIndicatedShape = true;

				SizeF sSize = new SizeF((int)shape.Width, (int)shape.Height);
				Size size = new Size((int)sSize.Width, (int)sSize.Height);
				Bitmap bitmap = new Bitmap(size.Width, size.Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);

				bitmap.SetResolution(96, 96);
				System.Drawing.Image image;

				using (System.Drawing.Graphics gg = System.Drawing.Graphics.FromImage(bitmap))
				{
					IntPtr hdc = gg.GetHdc();
					System.Drawing.Rectangle srect = new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height);

					image = new System.Drawing.Imaging.Metafile(hdc, srect, System.Drawing.Imaging.MetafileFrameUnit.Pixel, System.Drawing.Imaging.EmfType.EmfPlusOnly);
					gg.ReleaseHdc();
				}

				using (BitmapCanvas2 gg = new BitmapCanvas2(image, sSize.Width, sSize.Height))
				{
					gg.FillRectangle(new RectangleF(-1, -1, sSize.Width + 2, sSize.Height + 2), null, new CellBody(System.Drawing.Color.Empty));

					RenderOptions rh = new RenderOptions();
					Hashtable imgCache = new Hashtable();
					RenderContext4 dContext = new RenderContext4(((Shape)Items[index]).Parent, imgCache, rh);

					shape.Draw(gg, dContext);
				}
				shape.DrawIndicatedShape = false;
				return image;
			}

			/// <summary>
			/// Returns the index given by ArrayList.Add, which is the count before the call.
			/// </summary>
			internal int AddShape(Shape item)
			{
				// The cast through object succeeds at run time only when this instance is a
				// ShapeCollection; otherwise it throws InvalidCastException before anything is
				// added.
				item.ShapeList = (ShapeCollection)(object)this;
				int i = Items.Add(item);
				// AfterAdd runs only once the back-reference and the list entry both exist.
				item.AfterAdd();

				return i;
			}

			/// <summary>
			/// Index may range from 0 to Count; ArrayList.Insert throws outside that range.
			/// </summary>
			internal void InsertShape(int index, Shape item)
			{
				item.ShapeList = (ShapeCollection)(object)this;
				Items.Insert(index, item);
				item.AfterAdd();
			}

			/// <summary>
			/// Builds a shape from a parsed node and appends it, giving the same shape back.
			/// </summary>
			internal Shape CreateAndAddShape(ActiveSlide newSlide, ElementNode reference, LoadContext context)
			{
				Shape shape = CreateShape(newSlide, reference, context);
				this.AddShape(shape);
				return shape;
			}

			/// <summary>
			/// Chooses a shape class by the node's local name and casts the node to the matching
			/// data type; a node whose runtime type does not match throws InvalidCastException.
			/// </summary>
			internal static Shape CreateShape(ActiveSlide newSlide, ElementNode reference, LoadContext context)
			{
				Shape shape = null;
				switch (reference.LocalName)
				{
					case "pic":
						shape = new GraphicFrameEntry(newSlide, (PictureXmlData)reference);
						break;
					case "graphicFrame":
						ChartSettings2 a_nv = (ChartSettings2)reference;
						string uri = a_nv.GetGraphicData().GetUri();

						// URIs must match exactly; any other URI, including an unknown one, falls
						// to ChartElementBase.
						switch (uri)
						{
							case ("http://schemas.openxmlformats.org/drawingml/2006/table"):
								shape = new DefaultTable(newSlide, a_nv, context);
								break;

                            case ("http://schemas.openxmlformats.org/drawingml/2006/diagram"):
                                shape = new EmbeddedObjectShape(newSlide, a_nv, context);
                                break;

							case ("http://schemas.openxmlformats.org/drawingml/2006/chart"):
								shape = new PresentationChart(newSlide, a_nv, context);
								break;

							case ("http://schemas.openxmlformats.org/presentationml/2006/audio"):
								shape = new TextShape(newSlide, a_nv, context);
								break;

							default:
								shape = new ChartElementBase(newSlide, a_nv, context);
								break;
						}

						break;
					case "cxnSp":
						XmlShapeData pcxn = (XmlShapeData)reference;
						ShapeProperties preALn = pcxn.GetShapeProperties();
						// Three preset names are tried in order, the middle one produced by
						// TextLineFormatCollection.b.
						string[] condition = new string[3] { "line", TextLineFormatCollection.b("", 17), "straightConnector1" };
						string[] presetLine = condition;
						int i = 0;
						while (i < presetLine.Length)
						{
							// The first preset found ends the loop with a PictureShape3.
							if (preALn.GetPresetGeometry().Find(presetLine[i], TextLineFormatCollection.b("", 17)) != null)
							{
								shape = new PictureShape3(newSlide, pcxn);
								break;
							}
							i++;
						}
						// Checked only when none of the three presets matched.
						if (shape == null && preALn.GetPresetGeometry().Find(TextLineFormatCollection.b("", 17), TextLineFormatCollection.b("", 17)) != null)
							shape = new ConnectorShape2(newSlide, pcxn);
						// With no preset match at all, the connector node becomes a SlidePicture.
						if (shape == null)
							shape = new SlidePicture(newSlide, pcxn);
						break;
					case "sp":
						shape = new TextShape2(newSlide, (ControlInfo)reference);
						break;
					case "grpSp":
						// Group construction receives the load context along with the node.
						GroupShape group = new GroupShape(newSlide, (GroupXmlData)reference, context);
						shape = group;
						break;
					default:
						// Unrecognized element names still produce a base Shape, so CreateShape
						// never returns null from this switch.
						shape = new Shape(newSlide, reference);
						break;
				}
				return shape;
			}

			/// <summary>
			/// Builds a shape through the four-argument overload, passing whether
			/// ActivePresentation is a GroupShape, and appends it only when the overload returns
			/// non-null; null is returned unchanged.
			/// </summary>
			internal Shape CreateShapeFromSpec(ActiveSlide newSlide, ResolverBase reference, ActiveSlide.ResourceContext parent)
			{
				bool isGroup = ActivePresentation is GroupShape;
				Shape shape = this.CreateShapeFromSpec(newSlide, reference, isGroup, parent);

				if (shape != null)
				{
					AddShape(shape);
				}
				return shape;
			}
		}
	}
