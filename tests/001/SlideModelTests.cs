using System.Drawing;
using System.Drawing.Drawing2D;
using Spire.Presentation;
using Spire.Presentation.Drawing;
using System;
using Xunit;

namespace Enterprise.Tests.Part1
{
	// A preset shape (OctagonGeometry, the first commit's own class) builds its outline in the shape's frame through
	// ShapeBase3 (its default adjust value) and PathBuilder2; then the path rules that outline rests on.
	public class SlideModelTests
	{
		private static ShapeContext Frame(float width, float height)
		{
			return new ShapeContext(new GraphicFrame(0d, 0d, width, height, false, false, 0f), null, null, null, null);
		}

		[Fact]
		public void Octagon_builds_a_filled_outline_with_cut_corners_and_its_text_box()
		{
			ShapeBase3 octagon = new OctagonGeometry(Frame(100f, 100f));
			PathBuilder2 path = octagon.GetPath();

			Assert.Equal(PresetShapeType.Octagon, octagon.GetKind());
			ShapePathFigure figure = Assert.Single(path.Figures);
			Assert.Equal(PathFillMode.Normal, figure.Fill);
			Assert.True(figure.Stroke);
			RectangleF bounds = figure.Path.GetBounds();
			Assert.Equal(0f, bounds.Left, 3);
			Assert.Equal(100f, bounds.Right, 3);
			Assert.True(figure.Path.IsVisible(50f, 50f));
			Assert.True(figure.Path.IsVisible(1f, 50f));
			Assert.False(figure.Path.IsVisible(3f, 3f));
			// The text box lies inside by the default adjust value (37500: 37.5 of the half-width, at 22.5 degrees).
			Assert.Equal(50d - 37.5d * 0.92388d, path.TextBox.Left, 3);
			Assert.Equal(50d + 37.5d * 0.92388d, path.TextBox.Bottom, 3);
		}

		[Fact]
		public void Arc_takes_the_height_radius_first_and_ends_on_its_ellipse()
		{
			PathBuilder2 named = new PathBuilder2(Frame(100f, 50f));
			named.MoveTo(100d, 25d);
			named.ArcTo(25d, 50d, 0d, 5400000d);
			named.LineTo(0d, 50d);

			PathBuilder2 obfuscated = new PathBuilder2(Frame(100f, 50f));
			obfuscated.ᜀ(100d, 25d);
			obfuscated.ᜀ(25d, 50d, 0d, 5400000d);
			obfuscated.ᜁ(0d, 50d);

			foreach (PathBuilder2 path in new[] { named, obfuscated })
			{
				PointF[] points = path.Figures[0].Path.PathPoints;
				PointF arcEnd = points[points.Length - 2];
				Assert.Equal(50f, arcEnd.X, 2);
				Assert.Equal(50f, arcEnd.Y, 2);
			}
		}

		[Fact]
		public void A_path_with_its_own_size_is_scaled_into_the_frame()
		{
			PathBuilder2 path = new PathBuilder2(Frame(100f, 200f));
			path.StartPath(21600d, 21600d, PathFillMode.None, false, true);
			path.MoveTo(0d, 0d);
			path.LineTo(21600d, 10800d);

			PointF end = path.Figures[0].Path.GetLastPoint();
			Assert.Equal(100f, end.X, 3);
			Assert.Equal(100f, end.Y, 3);
			Assert.Equal(PathFillMode.None, path.Figures[0].Fill);
		}
	
		// The document's properties (DocumentPropertyStore through its interface): a custom property is found by its
		// name in any case, and a value of a kind a document property cannot hold is refused.
		[Fact]
		public void Custom_property_is_found_in_any_case_and_other_kinds_are_refused()
		{
			IDocumentProperty properties = new DocumentPropertyStore();
			properties["Reviewed"] = true;
			properties["reviewed"] = false;
			properties["Pages"] = 12;

			Assert.Equal(2, properties.Count);
			Assert.Equal(false, properties["REVIEWED"]);
			Assert.Throws<DocumentEditException>(() => properties["Size"] = new Size(1, 2));
			Assert.Equal(2, properties.Count);
		}

		// A shape's child anchor record (BoundsRecord3, 0xF00F) read and written back through the drawing record base
		// RecordBase2: its corners may come in any order and are kept as a rectangle, written as left, top, right,
		// bottom behind a header that carries its type and body length.
		[Fact]
		public void Child_anchor_record_reads_corners_in_any_order_and_writes_them_back_normalised()
		{
			var input = new System.IO.MemoryStream();
			var w = new System.IO.BinaryWriter(input);
			w.Write(0xF00F << 16);
			w.Write(16);
			foreach (int v in new[] { 300, 400, 100, 50 })
				w.Write(v);
			input.Position = 0;
			var reader = new System.IO.BinaryReader(input);

			var anchor = new BoundsRecord3();
			anchor.bxe(new PackedHeader(null, reader), reader);
			FrameTarget frame = anchor;
			Assert.Equal(new[] { 100, 50, 200, 350 }, new[] { frame.Left(), frame.Top(), frame.Width(), frame.Height() });

			frame.Width(250);
			var output = new System.IO.MemoryStream();
			anchor.WriteRecord(new System.IO.BinaryWriter(output));
			var back = new System.IO.BinaryReader(new System.IO.MemoryStream(output.ToArray()));
			Assert.Equal(0xF00F << 16, back.ReadInt32());
			Assert.Equal(16, back.ReadInt32());
			Assert.Equal(new[] { 100, 50, 350, 400 }, new[] { back.ReadInt32(), back.ReadInt32(), back.ReadInt32(), back.ReadInt32() });
			Assert.Equal(24, output.Length);
		}

		// A record table's sorted key list (SortedKeyValueList) finds each key's place by the binary search it calls
		// SortedSearch: keys added in any order are kept in order with their values, and a key already held is refused.
		[Fact]
		public void Sorted_key_list_keeps_keys_in_order_and_refuses_a_repeated_key()
		{
			var list = new SortedKeyValueList();
			list.Add(30, "c");
			list.Add(10, "a");
			list.Add(20, "b");

			Assert.Equal(new[] { 10, 20, 30 }, new[] { list.GetKeyByIndex(0), list.GetKeyByIndex(1), list.GetKeyByIndex(2) });
			Assert.Equal("b", list.GetValue(20));
			Assert.False(list.ContainsKey(25));
			Assert.Throws<ArgumentException>(() => list.Add(20, "again"));
			Assert.Equal(3, list.Count());
		}

		private static TypedEntryElement ReadEntry(string xml)
		{
			using (var reader = System.Xml.XmlReader.Create(new System.IO.StringReader(xml)))
			{
				reader.MoveToContent();
				return new TypedEntryElement(reader);
			}
		}

		// A reader-model element of the hashed-name version (TypedEntryElement, whose base ef is XmlElementBase2): the
		// base runs its defaults, handlers and read steps, so its attributes and children are read, its extLst child is
		// an OfficeArtExtensionList, and what still holds its default is left out when it is written back.
		[Fact]
		public void Typed_entry_is_read_through_its_steps_and_written_back_without_its_defaults()
		{
			TypedEntryElement entry = ReadEntry("<entry uid=\"7\" type=\"accent\" hlink=\"#00F\" folHlink=\"true\"><dark1 val=\"1\"/><other><x/></other><tx1><ext uri=\"{A}\"/></tx1></entry>");

			Assert.Equal(7u, entry.Uid);
			Assert.Equal("accent", entry.Type);
			Assert.Equal("#00F", entry.Link);
			Assert.True(entry.Followed);
			Assert.NotNull(entry.Dark);
			Assert.Null(entry.Light);
			Assert.Single(Assert.IsType<OfficeArtExtensionList>(entry.ExtensionList).Items);

			TypedEntryElement plain = ReadEntry("<entry uid=\"3\" type=\"dk\"/>");
			var text = new System.IO.StringWriter();
			using (var writer = System.Xml.XmlWriter.Create(text, new System.Xml.XmlWriterSettings { OmitXmlDeclaration = true }))
			{
				plain.ᜀ("", writer, "entry");
			}
			Assert.Equal("<entry uid=\"3\" type=\"dk\" />", text.ToString());
		}

		// The handlers step makes the child factories; each child is made once, a second one is refused.
		[Fact]
		public void Typed_entry_makes_each_child_once()
		{
			TypedEntryElement entry = ReadEntry("<entry uid=\"1\" type=\"t\"/>");

			var dark = entry.DarkCreator();
			Assert.Same(dark, entry.Dark);
			Assert.Throws<Exception>(() => entry.DarkCreator());
			Assert.NotNull(entry.ExtensionListCreator());
		}

		// A shape's text parameters in the binary record tree (ShapeEffectParameters): each string is an AttributeItem
		// child (a 4026 string atom) told apart by its instance; setting a string again replaces it, and the record
		// writes each child behind its header with the text in UTF-16.
		[Fact]
		public void Shape_parameters_keep_one_string_atom_per_instance_and_write_it_in_utf16()
		{
			var parameters = new ShapeEffectParameters();
			parameters.SetCaption("Old");
			parameters.SetDescription("About");
			parameters.SetCaption("Title");

			Assert.Equal("Title", parameters.GetCaption());
			Assert.Equal("About", parameters.GetDescription());
			Assert.Equal(2, parameters.Children.Count);

			var buffer = new byte[64];
			int written = parameters.Encode(0, buffer);
			Assert.Equal(8 + 10 + 8 + 10, written);
			Assert.Equal(1 << 4, BitConverter.ToUInt16(buffer, 0));
			Assert.Equal(4026, BitConverter.ToUInt16(buffer, 2));
			Assert.Equal(10, BitConverter.ToInt32(buffer, 4));
			Assert.Equal("Title", System.Text.Encoding.Unicode.GetString(buffer, 8, 10));
		}

		[Fact]
		public void Character_table_finds_a_registered_character_and_falls_back_to_the_missing_glyph()
		{
			// The glyph table a font's cmap walk fills (its entries are GlyphMetrics, which that code names CharMapping):
			// each entry by its character, the glyph-0 entry the default.
			KeyedItemTable table = new KeyedItemTable();
			GlyphMetrics missing = new GlyphMetrics('\uFFFF', 0, 500, 0);
			GlyphMetrics letter = new GlyphMetrics('A', 36, 1366, 3);
			table.Register(missing);
			table.Register(letter);
			table.Default = missing;

			Assert.Same(letter, table.Lookup('A'));
			Assert.Equal(36, table.Lookup('A').GetGlyphIndex());
			Assert.Same(missing, table.Lookup('z'));
			Assert.Throws<InvalidOperationException>(() => new KeyedItemTable().Lookup('A'));
		}

		private const string DrawingMl = "http://schemas.openxmlformats.org/drawingml/2006/main";
		private const string PresentationMl = "http://schemas.openxmlformats.org/presentationml/2006/main";

		// The slide parts' elements are ElementNodes; this document makes every element one.
		private sealed class NodeDocument : System.Xml.XmlDocument
		{
			public override System.Xml.XmlElement CreateElement(string prefix, string localName, string namespaceURI)
			{
				return new ElementNode(prefix, localName, namespaceURI, this);
			}
		}

		private static ElementNode Parse(string xml)
		{
			var document = new NodeDocument();
			document.LoadXml(xml);
			return (ElementNode)document.DocumentElement;
		}

		// A master's title style read from its txStyles and resolved the way a text frame resolves it: the style's own
		// level values win, what it leaves unset comes from the presentation's built-in defaults; a level the style does
		// not give is the inherited one itself, and a frame's own list style goes over the master's.
		[Fact]
		public void Master_title_style_levels_are_read_and_inherit_the_presentation_defaults()
		{
			ElementNode styles = Parse("<p:txStyles xmlns:p=\"" + PresentationMl + "\" xmlns:a=\"" + DrawingMl + "\"><p:titleStyle>"
				+ "<a:defPPr algn=\"ctr\"/><a:lvl1pPr marL=\"342900\" indent=\"-342900\"><a:spcBef><a:spcPts val=\"600\"/></a:spcBef>"
				+ "<a:buChar char=\"*\"/><a:defRPr sz=\"4400\" b=\"1\" u=\"sng\"><a:latin typeface=\"Georgia\"/></a:defRPr></a:lvl1pPr>"
				+ "</p:titleStyle></p:txStyles>");
			var title = new TextStyle(null);
			title.cqk(styles, "titleStyle", PresentationMl);

			Assert.Null(title.GetListLevelTextStyle(1));
			Assert.Same(PresentationContext.nia, title.InheritLevel(1, PresentationContext.nia));
			TextParagraphProperties level = title.InheritLevel(0, PresentationContext.nia);
			Assert.Equal(27f, level.LeftMargin);
			Assert.Equal(-27f, level.Indent);
			Assert.Equal(-6f, level.SpaceBefore);
			Assert.Equal(0f, level.SpaceAfter);
			Assert.Equal(TextBulletType.Symbol, level.TextTextBulletType);
			Assert.Equal('*', level.BulletChar);
			Assert.Equal(44f, level.DefaultTextRangeProperties.FontHeight);
			Assert.Equal(TriState.True, level.DefaultTextRangeProperties.IsBold);
			Assert.Equal(TriState.False, level.DefaultTextRangeProperties.IsItalic);
			Assert.Equal(TextUnderlineType.Single, level.DefaultTextRangeProperties.TextUnderlineType);
			Assert.Equal("Georgia", level.DefaultTextRangeProperties.LatinFont.FontName);
			Assert.Equal(TextAlignmentType.Left, level.Alignment);
			Assert.Equal(TextAlignmentType.Center, title.InheritDefault(PresentationContext.nia).Alignment);
			Assert.True(float.IsNaN(title.GetListLevelTextStyle(0).SpaceAfter));

			var frameStyle = new TextStyle(null);
			frameStyle.Load(Parse("<a:lstStyle xmlns:a=\"" + DrawingMl + "\"><a:lvl1pPr><a:defRPr sz=\"2000\"/></a:lvl1pPr></a:lstStyle>"));
			TextParagraphProperties framed = frameStyle.acnz(0, level);
			Assert.Equal(20f, framed.DefaultTextRangeProperties.FontHeight);
			Assert.Equal(TriState.True, framed.DefaultTextRangeProperties.IsBold);
			Assert.Equal(44f, level.DefaultTextRangeProperties.FontHeight);
		}

		// A list style written back: each level in its own element, lengths in EMU, a negative spacing as points and a
		// positive one as a percentage; what is not set (a level, a value) is not written; read again, it is the same.
		[Fact]
		public void List_style_writes_only_what_is_set_and_reads_back_the_same()
		{
			var style = new TextStyle(null);
			style.DefaultParagraphStyle.LineSpacing = 90f;
			style.LevelStyles[2] = new TextParagraphProperties();
			style.LevelStyles[2].SpaceAfter = -12f;
			style.LevelStyles[2].LeftMargin = 36f;
			style.LevelStyles[2].DefaultTextRangeProperties.IsItalic = TriState.False;

			ElementNode body = Parse("<p:txStyles xmlns:p=\"" + PresentationMl + "\" xmlns:a=\"" + DrawingMl + "\"/>");
			style.cql(body, "bodyStyle", DrawingMl);
			Assert.Equal("<a:bodyStyle xmlns:a=\"" + DrawingMl + "\"><a:defPPr><a:lnSpc><a:spcPct val=\"90000\" /></a:lnSpc></a:defPPr>"
				+ "<a:lvl2pPr marL=\"457200\"><a:spcAft><a:spcPts val=\"1200\" /></a:spcAft><a:defRPr i=\"0\" /></a:lvl2pPr></a:bodyStyle>",
				body.FirstChild.OuterXml.Replace("\"/>", "\" />"));

			var read = new TextStyle(null);
			read.Load(body, "bodyStyle", DrawingMl);
			Assert.Equal(90f, read.DefaultParagraphStyle.LineSpacing);
			Assert.Null(read.GetListLevelTextStyle(0));
			Assert.Equal(-12f, read.GetListLevelTextStyle(1).SpaceAfter);
			Assert.Equal(36f, read.GetListLevelTextStyle(1).LeftMargin);
			Assert.Equal(TriState.False, read.GetListLevelTextStyle(1).DefaultTextRangeProperties.IsItalic);
			Assert.Equal(TriState.Null, read.GetListLevelTextStyle(1).DefaultTextRangeProperties.IsBold);
		}

		private sealed class SlideShape : Shape
		{
			internal SlideShape(ElementNode node) : base(null, node)
			{
			}
		}

		// A shape read from its p:sp element takes its id, name, alternative text, placeholder (no idx: none) and its
		// frame (EMU, 60000ths of a degree, flips); its page transform mirrors and then turns the outline about the frame's
		// centre, and the clip of a frame with a negative width reaches left to whole points.
		[Fact]
		public void Shape_reads_its_frame_and_turns_its_outline_about_the_centre()
		{
			var shape = new SlideShape(Parse("<p:sp xmlns:p=\"" + PresentationMl + "\" xmlns:a=\"" + DrawingMl + "\">"
				+ "<p:nvSpPr><p:cNvPr id=\"4\" name=\"Title 3\" descr=\"Logo\"/><p:cNvSpPr/><p:nvPr><p:ph type=\"ctrTitle\"/></p:nvPr></p:nvSpPr>"
				+ "<p:spPr><a:xfrm rot=\"5400000\" flipH=\"1\"><a:off x=\"12700\" y=\"25400\"/><a:ext cx=\"127000\" cy=\"254000\"/></a:xfrm></p:spPr></p:sp>"));

			Assert.Equal(4u, shape.ShapeId);
			Assert.Equal("Title 3", shape.Name);
			Assert.Equal("Logo", shape.AlternativeText);
			Assert.Equal(PlaceholderType.CenteredTitle, shape.Placeholder.Type);
			Assert.Equal(uint.MaxValue, shape.Placeholder.Index);
			Assert.Equal(new RectangleF(1f, 2f, 10f, 20f), shape.RawFrame.Rectangle);
			Assert.Equal(90f, shape.RawFrame.Rotation);

			PointF[] corner = { new PointF(1f, 2f) };
			Shape.CreateTransform(shape.RawFrame).TransformPoints(corner);
			Assert.Equal(16f, corner[0].X, 3);
			Assert.Equal(17f, corner[0].Y, 3);

			shape.Width = -2.5f;
			Assert.Equal(new Rectangle(-2, 2, 3, 20), Shape.ExtendFrameRect(shape.RawFrame));
		}

		// A master's theme read from its part: its name and font scheme; the minor (body) font gives its latin typeface
		// and the typeface of a script it lists (none for a script it does not list), and is written back as read.
		[Fact]
		public void Theme_reads_its_font_scheme_and_writes_a_font_back()
		{
			var theme = new Theme();
			theme.Load(Parse("<a:theme xmlns:a=\"" + DrawingMl + "\" name=\"Office\"><a:themeElements><a:fontScheme name=\"Paper\">"
				+ "<a:majorFont><a:latin typeface=\"Cambria\"/><a:ea typeface=\"\"/><a:cs typeface=\"\"/></a:majorFont>"
				+ "<a:minorFont><a:latin typeface=\"Calibri\"/><a:ea typeface=\"\"/><a:cs typeface=\"\"/><a:font script=\"Jpan\" typeface=\"Meiryo\"/></a:minorFont>"
				+ "</a:fontScheme></a:themeElements></a:theme>"));

			Assert.Equal("Office", theme.Name);
			Assert.Equal("Paper", theme.FontScheme.Name);
			Assert.Equal("Cambria", theme.FontScheme.MajorFont.LatinFont.FontName);
			Assert.Equal("Calibri", theme.FontScheme.MinorFont.LatinFont.FontName);
			Assert.Equal("Meiryo", theme.FontScheme.MinorFont.ResolveScriptFont("Jpan"));
			Assert.Null(theme.FontScheme.MinorFont.ResolveScriptFont("Hang"));

			ElementNode style = Parse("<a:fontRef xmlns:a=\"" + DrawingMl + "\"/>");
			theme.FontScheme.MinorFont.acia(style, "font", DrawingMl);
			Assert.Equal("<a:font xmlns:a=\"" + DrawingMl + "\"><a:latin typeface=\"Calibri\" /><a:ea typeface=\"\" /><a:cs typeface=\"\" />"
				+ "<a:font script=\"Jpan\" typeface=\"Meiryo\" /></a:font>", style.FirstChild.OuterXml);
		}

		// A shape's text read from its txBody: each a:p a paragraph with its level, its runs (a line break as "\v") and
		// their formats; the frame's text joins the paragraphs with "\r"; a paragraph shows the bullet its list level
		// gives it once the level style is applied; written back, the body holds the same paragraphs and runs.
		[Fact]
		public void Text_body_is_read_into_paragraphs_and_runs_and_written_back()
		{
			ElementNode body = Parse("<p:txBody xmlns:p=\"" + PresentationMl + "\" xmlns:a=\"" + DrawingMl + "\"><a:bodyPr/>"
				+ "<a:p><a:r><a:rPr lang=\"en-US\" b=\"1\"/><a:t>Sales</a:t></a:r><a:br/><a:r><a:t> 2024</a:t></a:r></a:p>"
				+ "<a:p><a:pPr lvl=\"1\"/><a:r><a:t>Up</a:t></a:r></a:p></p:txBody>");
			var paragraphs = new Spire.Presentation.Collections.ParagraphCollection();
			paragraphs.Load(body);

			Assert.Equal(2, paragraphs.Count);
			Assert.Equal("Sales\v 2024\rUp", paragraphs.Text);
			Assert.Equal(TriState.True, paragraphs[0].FirstTextRange.Format.IsBold);
			Assert.Equal("en-US", paragraphs[0].FirstTextRange.Format.Language);
			Assert.Same(paragraphs[0], paragraphs[0].TextRanges[2].Paragraph);
			Assert.Equal(1, paragraphs[1].Depth);
			Assert.False(paragraphs[1].HasBullet);

			var style = new TextStyle(null);
			style.Load(Parse("<a:lstStyle xmlns:a=\"" + DrawingMl + "\"><a:lvl2pPr><a:buChar char=\"-\"/></a:lvl2pPr></a:lstStyle>"));
			paragraphs[1].ParagraphProperties.acuo(style.GetListLevelTextStyle(paragraphs[1].Depth));
			Assert.True(paragraphs[1].HasBullet);

			ElementNode written = Parse("<a:txBody xmlns:a=\"" + DrawingMl + "\"/>");
			paragraphs.Save(written, DrawingMl);
			var again = new Spire.Presentation.Collections.ParagraphCollection();
			again.Load(written);
			Assert.Equal("Sales\v 2024\rUp", again.Text);
			Assert.Equal(TriState.True, again[0].FirstTextRange.Format.IsBold);
			Assert.Equal('-', again[1].ParagraphProperties.BulletChar);
		}

		// Setting a frame's text makes one paragraph per line (any of \r\n, \r, \n), each starting from the first
		// paragraph's properties and its first run's format, each its own copy.
		[Fact]
		public void Setting_text_makes_a_paragraph_per_line_in_the_first_paragraphs_format()
		{
			var paragraphs = new Spire.Presentation.Collections.ParagraphCollection();
			var first = new TextParagraph();
			first.ParagraphProperties.Alignment = TextAlignmentType.Right;
			first.TextRanges.Append(new TextRange("old"));
			first.FirstTextRange.Format.FontHeight = 24f;
			paragraphs.Append(first);

			paragraphs.Text = "one\r\ntwo\nthree";

			Assert.Equal(3, paragraphs.Count);
			Assert.Equal("one\rtwo\rthree", paragraphs.Text);
			Assert.Equal(TextAlignmentType.Right, paragraphs[2].ParagraphProperties.Alignment);
			Assert.Equal(24f, paragraphs[1].FirstTextRange.Format.FontHeight);
			paragraphs[1].FirstTextRange.Format.FontHeight = 10f;
			Assert.Equal(24f, paragraphs[2].FirstTextRange.Format.FontHeight);
		}

		// A 4-byte atom of the binary record family (FixedRecord, type 11009) read from its body at an offset and written
		// back through the record base's steps: its value goes out little-endian, and a new atom still has its 4 bytes.
		[Fact]
		public void Fixed_record_reads_its_value_and_writes_it_back_little_endian()
		{
			byte[] data = { 0xAA, 0x78, 0x56, 0x34, 0x12, 0xBB };
			var record = new FixedRecord(null, 11009, 1, 4, data);
			var buffer = new byte[8];
			Assert.Equal(4, record.Encode(2, buffer));
			Assert.Equal(new byte[] { 0, 0, 0x78, 0x56, 0x34, 0x12, 0, 0 }, buffer);

			var fresh = new FixedRecord();
			Assert.Equal(11009, fresh.Kind());
			Assert.Equal(4, fresh.Size());
		}

		// A font family (FontFamily2) files its faces by style: an exact match first, then the style with its
		// underline, strikeout, italic, bold dropped in turn, then bold, italic and regular; an exact lookup finds
		// nothing where the style is missing.
		[Fact]
		public void Font_family_finds_a_face_by_style_and_falls_back_to_a_near_style()
		{
			var family = new FontFamily2("Sans");
			var regular = new FontFace();
			var italic = new FontFace();
			italic.aaft(FontStyle.Italic);
			family.AddFace(regular);
			family.AddFace(italic);

			Assert.Same(italic, family.FindFace(FontStyle.Italic, true));
			Assert.Null(family.FindFace(FontStyle.Bold | FontStyle.Italic, true));
			Assert.Same(italic, family.FindFace(FontStyle.Bold | FontStyle.Italic | FontStyle.Underline, false));
			Assert.Same(regular, family.FindFace(FontStyle.Underline, false));
			Assert.Throws<NullReferenceException>(() => family.AddFace(null));
		}

		// The Scale element (ElementAttributeAccessor) keeps its two values in the x and y attributes: each property
		// reads back what it was given, and setting one leaves the other alone.
		[Fact]
		public void Scale_element_reads_back_the_title_and_subtitle_it_was_given()
		{
			var element = new ElementAttributeAccessor("p", "scale", "urn:test", new System.Xml.XmlDocument());
			element.Title = "2";
			element.Subtitle = "3";
			Assert.Equal("2", element.Title);
			Assert.Equal("3", element.Subtitle);
		}
	}
}
