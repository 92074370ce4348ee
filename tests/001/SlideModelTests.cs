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
	}
}
