/*
 * Holds one font face's metrics and measures text with them, either by scaling raw glyph advances
 * from glyphTable against EmSize or through GetGlyphMetrics. GetGlyphMetrics builds a
 * per-character layout in 1/64 units, takes the width from an hdmx record when one matches, and
 * otherwise adds a per-character correction byte from a ".diff" resource. Layouts are kept in a
 * per-face table, while line heights and correction tables loaded through FontFactory.class888_0
 * sit in static synchronized tables shared by all faces. ReadGlyphBounds reopens the file at
 * FilePath, reloads the glyph offset array and parses the glyph's record; simple outlines are
 * scaled, bounded and appended to contours.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;

internal class FontFace
{
	private FontFile font;

	private string familyName;

	private string fullName;

	private string styleName;

	private string copyright;

	private string filePath;

	private GlyphTable glyphTable;

	private FontStyle style;

	private int emSize;

	private int ascender;

	private int descender;

	private int leading;

	private int maxAdvance;

	private int weight;

	private int kerning;

	private int tracking;

	private int baseline;

	private int spacing;

	private int stride;

	private int boundsLeft;

	private int boundsTop;

	private int boundsRight;

	private int boundsBottom;

	private float scale;

	private int verticalAdvance;

	private ushort unitsPerEm;

	private TableEntry glyphIndexTable;

	private TableEntry glyphDataTable;

	private HdmxSubtable hdmxTable;

	private bool longIndexFormat;

	private CharMap charMap;

	/// <summary>
	/// Per-face memo of SheetLayout values, keyed by character code * 100 + point size and always
	/// accessed under its own lock in GetGlyphMetrics.
	/// </summary>
	private Hashtable metricsCache = new Hashtable();

	private Hashtable cache;

	private bool hintingEnabled;

	private GlyphNameTable glyphNameTable;

	private bool isSynthetic;

	private bool isBold;

	/// <summary>
	/// One Point[] per contour, appended by ReadSimpleGlyph; no code here clears it, so it grows
	/// with every simple glyph read.
	/// </summary>
	internal ArrayList contours = new ArrayList();

	/// <summary>
	/// Shared by every FontFace; maps a name/size/style hash to a line-height byte, or to -1 once
	/// the ".dat" resource is known to be absent.
	/// </summary>
	private static Hashtable lineHeightCache = Hashtable.Synchronized(new Hashtable());

	/// <summary>
	/// Shared by every FontFace; maps a ".diff" resource name to its bytes, with an empty array
	/// recording a missing resource.
	/// </summary>
	private static Hashtable diffTableCache = Hashtable.Synchronized(new Hashtable());

	/// <summary>
	/// Rebuilt from the file on every ReadGlyphBounds call.
	/// </summary>
	private int[] glyphOffsets;

	public string FamilyName
	{
		get { return this.familyName; }
		set { this.familyName = value; }
	}

	public string FullName
	{
		get { return this.fullName; }
		set { this.fullName = value; }
	}

	public string StyleName
	{
		get { return this.styleName; }
		set { this.styleName = value; }
	}

	public string Copyright
	{
		get { return this.copyright; }
		set { this.copyright = value; }
	}

	public string FilePath
	{
		get { return this.filePath; }
		set { this.filePath = value; }
	}

	public GlyphTable GlyphTable
	{
		get { return this.glyphTable; }
		set { this.glyphTable = value; }
	}

	public FontStyle Style
	{
		get { return this.style; }
		set { this.style = value; }
	}

	public int EmSize
	{
		get { return this.emSize; }
		set { this.emSize = value; }
	}

	public int Ascender
	{
		get { return this.ascender; }
		set { this.ascender = value; }
	}

	public int Descender
	{
		get { return this.descender; }
		set { this.descender = value; }
	}

	public int LineHeight
	{
		// Plain sum of the two stored values; GetGlyphMetrics passes -Descender elsewhere, so the
		// sign convention of Descender matters here.
		get { return this.ascender + this.descender; }
	}

	public int Leading
	{
		get { return this.leading; }
		set { this.leading = value; }
	}

	public float ScaleLeading(float float_1)
	{
		return this.ScaleToPixels(this.Leading, float_1);
	}

	public int MaxAdvance
	{
		get { return this.maxAdvance; }
		set { this.maxAdvance = value; }
	}

	public float ScaleDescender(float float_1)
	{
		return this.ScaleToPixels(this.Descender, float_1);
	}

	public int Kerning
	{
		get { return this.kerning; }
		set { this.kerning = value; }
	}

	public int Tracking
	{
		get { return this.tracking; }
		set { this.tracking = value; }
	}

	public int Baseline
	{
		get { return this.baseline; }
		set { this.baseline = value; }
	}

	public int Spacing
	{
		get { return this.spacing; }
		set { this.spacing = value; }
	}

	public int Weight
	{
		get { return this.weight; }
		set { this.weight = value; }
	}

	public int Stride
	{
		get { return this.stride; }
		set { this.stride = value; }
	}

	internal GlyphNameTable GlyphNameTable
	{
		get { return this.glyphNameTable; }
		set { this.glyphNameTable = value; }
	}

	public int BoundsLeft
	{
		get { return this.boundsLeft; }
		set { this.boundsLeft = value; }
	}

	public int BoundsTop
	{
		get { return this.boundsTop; }
		set { this.boundsTop = value; }
	}

	public int BoundsRight
	{
		get { return this.boundsRight; }
		set { this.boundsRight = value; }
	}

	public int BoundsBottom
	{
		get { return this.boundsBottom; }
		set { this.boundsBottom = value; }
	}

	public float Scale
	{
		get { return this.scale; }
		set { this.scale = value; }
	}

	public int GetGlyphIndex(char char_0)
	{
		return this.glyphTable.method_5(char_0).method_1();
	}

	/// <summary>
	/// Total of the glyph advances in font units; an empty string gives 0. MeasureStringScaled
	/// converts this sum to the requested size.
	/// </summary>
	public int GetStringAdvance(string text)
	{
		int num = 0;
		for (int i = 0; i < text.Length; i++)
		{
			GlyphInfo glyph = this.glyphTable.method_5(text[i]);
			num += glyph.method_2();
		}
		return num;
	}

	public float GetCharWidth(char char_0, float float_1)
	{
		// Scales the glyph advance by size / EmSize, then by 1.3334f. Example: advance 1024, size
		// 12, EmSize 2048 gives 6 * 1.3334 ≈ 8.0.
		return (float)this.glyphTable.method_5(char_0).method_2() * float_1 / (float)this.EmSize * 1.3334f;
	}

	public float GetCharAdvancePixels(char char_0, float float_1)
	{
		// Rounds float_1 * 96 / 72 to the nearest whole number before truncating; 12 gives (23040
		// + 720) / 1440 = 16.5, so 16.
		int num = (int)(((float_1 * 20f * 96f) + 720f) / 1440f);
		// Negated here and negated again in the call, so GetGlyphMetrics receives the positive
		// value.
		num = -(num);

		// The point size is truncated to int, so 12.7 and 12.2 share one cache entry.
		SheetLayout @struct = this.GetGlyphMetrics(-num, char_0, (int)float_1);

		return (float)@struct.Extent;
	}

	/// <summary>
	/// Sums the integer Extent of each character and divides by 1.3333f; MeasureStringRaw returns
	/// the same sum undivided.
	/// </summary>
	public float MeasureString(string text, float float_1)
	{
		int num = (int)(((float_1 * 20f * 96f) + 720f) / 1440f);
		num = -(num);

		int num2 = 0;
		for (int i = 0; i < text.Length; i++)
		{
			char char_ = text[i];

			SheetLayout @struct = this.GetGlyphMetrics(-num, char_, (int)float_1);

			num2 += @struct.Extent;
		}

		return ((float)num2 / 1.3333f);
	}

	public int MeasureStringRaw(string text, float float_1)
	{
		int num = (int)(((float_1 * 20f * 96f) + 720f) / 1440f);
		num = -(num);

		int num2 = 0;
		for (int i = 0; i < text.Length; i++)
		{
			char char_ = text[i];

			SheetLayout @struct = this.GetGlyphMetrics(-num, char_, (int)float_1);

			num2 += @struct.Extent;
		}

		return num2;
	}

	public float MeasureStringScaled(string text, float float_1)
	{
		return this.ScaleToPixels((float)this.GetStringAdvance(text), float_1);
	}

	/// <summary>
	/// Computes float_1 * float_2 / EmSize in two steps. Example: EmSize 2048, size 12 gives
	/// 170.67, and 1024 / 170.67 = 6. An EmSize of 0 makes the divisor 0.
	/// </summary>
	public float ScaleToPixels(float float_1, float float_2)
	{
		float num = (float)this.EmSize / float_2;
		return float_1 / num;
	}

	public FontFile Font
	{
		get { return this.font; }
		set { this.font = value; }
	}

	public int VerticalAdvance
	{
		get { return this.verticalAdvance; }
		set { this.verticalAdvance = value; }
	}

	public ushort UnitsPerEm
	{
		get { return this.unitsPerEm; }
		set { this.unitsPerEm = value; }
	}

	internal CharMap CharMap
	{
		get { return this.charMap; }
		set { this.charMap = value; }
	}

	internal HdmxSubtable HdmxTable
	{
		get { return this.hdmxTable; }
		set { this.hdmxTable = value; }
	}

	internal bool LongIndexFormat
	{
		get { return this.longIndexFormat; }
		set { this.longIndexFormat = value; }
	}

	internal TableEntry GlyphIndexTable
	{
		get { return this.glyphIndexTable; }
		set { this.glyphIndexTable = value; }
	}

	internal TableEntry GlyphDataTable
	{
		get { return this.glyphDataTable; }
		set { this.glyphDataTable = value; }
	}

	internal bool HintingEnabled
	{
		get { return this.hintingEnabled; }
		set { this.hintingEnabled = value; }
	}

	internal void Reset(FontEventArgs args)
	{
	}

	/// <summary>
	/// Computes and memoizes one character's layout at a given size; the result depends on the
	/// face's Ascender, Descender, VerticalAdvance, EmSize, HdmxTable and FamilyName at the time of
	/// the first call.
	/// </summary>
	internal SheetLayout GetGlyphMetrics(int pixels, char char_0, int pointSize)
	{
		// pixels is not part of the key, so once a character and point size are cached, later
		// calls with another pixels value get the stored layout.
		int num = (int)char_0 * 100 + pointSize;
		lock (this.metricsCache)
		{
			if (!this.metricsCache.ContainsKey(num))
			{
				SheetLayout struct2 = default(SheetLayout);

				int num2 = pixels;
				int num3 = pixels;
				// Clamping before the shift keeps 65535 << 6 within int range.
				if (num2 >= 65535)
				{
					num2 = 65535;
				}
				if (num3 >= 65535)
				{
					num3 = 65535;
				}
				// Shifting left by 6 scales whole values to 1/64 units; (x + 32) >> 6 below rounds
				// back to the nearest whole value.
				num2 <<= 6;
				num3 <<= 6;

				int num4;
				int num5;
				num4 = num5 = this.EmSize;
				int scaledX = num2;
				int scaledY = num3;

				struct2.Row = FontUnits.smethod_1(scaledX, num4);
				struct2.Column = FontUnits.smethod_1(scaledY, num5);

				struct2.RowSpan = (ushort)((scaledX + 32) >> 6);
				struct2.ColumnSpan = (ushort)((scaledY + 32) >> 6);
				struct2.RowCount = FontUnits.smethod_4(FontUnits.smethod_0(this.Ascender, struct2.Column));
				struct2.ColumnCount = FontUnits.smethod_2(FontUnits.smethod_0(-(this.Descender), struct2.Column));
				struct2.X = FontUnits.smethod_3(FontUnits.smethod_0(this.LineHeight, struct2.Column));
				struct2.Y = FontUnits.smethod_3(FontUnits.smethod_0(this.VerticalAdvance, struct2.Row));

				int num8;
				// An hdmx width above 0 wins; GetHdmxWidth returns -1 when nothing matches, and a
				// stored 0 also falls through to the computed width.
				int hdmxWidth = FontFace.GetHdmxWidth(this.GetGlyphIndex(char_0), pixels, this.HdmxTable);
				if (hdmxWidth > 0)
				{
					num8 = hdmxWidth << 6;
					num8 = FontUnits.smethod_3(num8);
					// Adding 63 before shifting rounds up to whole pixels; 130 / 64 becomes 3.
					struct2.Extent = ((num8 + 63) >> 6);
				}
				else
				{
					num8 = this.GlyphTable.method_5(char_0).method_2();
					num8 = FontUnits.smethod_0(num8, struct2.Row);

					num8 = FontUnits.smethod_3(num8);
					struct2.Extent = ((num8 + 63) >> 6);

					// The table is looked up by FamilyName, so FamilyName and Style must be set
					// before the first measurement.
					byte[] diff = this.GetDiffTable(this.FamilyName, pointSize, this.Style);

					// Corrections exist only for characters 32 through 127, 96 per point size, and
					// only when the table is non-empty.
					if (diff != null && diff.Length != 0 && char_0 <= 127 && char_0 >= ' ')
					{
						// Row (pointSize - 2), column (char - 32). Example: point size 12 and 'A'
						// (65) read index 10 * 96 + 33 = 993.
						int n = diff[(pointSize - 2) * 96 + (char_0 - ' ')];
						// Bytes 129 to 255 become -127 to -1, so 250 subtracts 6 from Extent; 128
						// stays positive.
						if (n > 128)
						{
							n -= 256;
						}

						struct2.Extent += n;
					}
				}

				// Addition binds tighter than the shift, so this rounds (RowCount + 32) / 64;
				// ColumnCount is made positive first.
				struct2.RowCount = struct2.RowCount + 32 >> 6;
				struct2.ColumnCount = Math.Abs(struct2.ColumnCount) + 32 >> 6;
				// X becomes the rounded row and column counts plus one, replacing the value set
				// earlier.
				struct2.X = struct2.RowCount + struct2.ColumnCount + 1;

				this.metricsCache[num] = struct2;
			}
		}
		return (SheetLayout)this.metricsCache[num];
	}

	internal static Size MeasureText(string fontName, int pointSize, string text, FontStyle fontStyle)
	{
		return FontFace.MeasureTextWithCache(fontName, pointSize, text, fontStyle, null);
	}

	/// <summary>
	/// Width is the sum of per-character Extents; height is the largest per-character line height.
	/// When fontFace is null the face is looked up by name and style, and an empty string gives an
	/// empty Size.
	/// </summary>
	internal static Size MeasureTextWithCache(string fontName, int pointSize, string text, FontStyle fontStyle, FontFace fontFace)
	{
		int num = (pointSize * 20 * 96 + 720) / 1440;
		// ~num + 1 is two's-complement negation, so -num below is the positive rounded pixel size.
		num = ~num + 1;

		FontFace face = fontFace;

		if (face == null)
		{
			face = FontFactory.smethod_6(fontName, fontStyle, false);
		}

		Size result = default(Size);
		for (int i = 0; i < text.Length; i++)
		{
			char char_ = text[i];
			SheetLayout struct3 = face.GetGlyphMetrics(-num, char_, pointSize);
			result.Width += struct3.Extent;
			int num2 = -1;
			// Called once per character with the same arguments; after the first call the answer
			// comes from lineHeightCache.
			if (face.TryGetDiffValue(fontName, pointSize, fontStyle, ref num2))
			{
				struct3.X = num2;
			}
			else
			{
				// Without a ".dat" value the height is Leading scaled to pointSize, times 1.3333f,
				// truncated.
				struct3.X = (int)(face.ScaleToPixels(face.Leading, pointSize) * 1.3333f);
			}
			if (result.Height < struct3.X)
			{
				result.Height = struct3.X;
			}
		}
		return result;
	}

	/// <summary>
	/// Reads a line-height byte for point sizes 2 to 33 from a "&lt;fontName&gt;.dat" resource;
	/// returns false outside that range or when the resource is absent.
	/// </summary>
	internal bool TryGetDiffValue(string fontName, int pointSize, FontStyle fontStyle, ref int value)
	{
		if (pointSize < 2 || pointSize > 33)
		{
			return false;
		}

		// The key adds the name hash, pointSize * 100 and the style hash, so distinct inputs can
		// share a key.
		int key = fontName.GetHashCode() + pointSize * 100 + fontStyle.GetHashCode();

		lock (FontFace.lineHeightCache)
		{
			object cached = FontFace.lineHeightCache[key];
			if (cached == null)
			{
				FileEntry entry = (FontFactory.class888_0 == null) ? null : FontFactory.class888_0.method_113(fontName + ".dat");

				if (entry == null)
				{
					// Caching -1 keeps later calls from looking the resource up again; a real
					// value is a byte, so it is never -1.
					FontFace.lineHeightCache[key] = -1;
					return false;
				}
				BinaryReader binaryReader = new BinaryReader(FontFactory.class888_0.method_114(entry));
				int offset = 0;
				// The first 32 bytes serve regular sizes and the next 32 bold ones. Example: bold
				// size 12 reads index 12 + 32 - 2 = 42.
				if ((fontStyle & FontStyle.Bold) != 0)
				{
					offset = 32;
				}
				byte[] bytes = binaryReader.ReadBytes(64);
				value = (int)bytes[pointSize + offset - 2];

				FontFace.lineHeightCache[key] = value;
			}
			else
			{
				if ((int)cached == -1)
				{
					return false;
				}
				value = (int)FontFace.lineHeightCache[key];
			}
		}
		return true;
	}

	/// <summary>
	/// Loads the whole ".diff" resource for a family and style, or null outside point sizes 2 to
	/// 33.
	/// </summary>
	private byte[] GetDiffTable(string fontName, int pointSize, FontStyle fontStyle)
	{
		if (pointSize < 2 || pointSize > 33)
		{
			return null;
		}

		// Only the four plain style combinations add a suffix; a style that also carries Underline
		// or Strikeout keeps the bare family name as the resource name.
		if (fontStyle == FontStyle.Regular)
		{
			fontName += "_Regular.diff";
		}
		else if (fontStyle == FontStyle.Bold)
		{
			fontName += "_Bold.diff";
		}
		else if (fontStyle == FontStyle.Italic)
		{
			fontName += "_Italic.diff";
		}
		else if (fontStyle == (FontStyle.Bold | FontStyle.Italic))
		{
			fontName += "_Bold, Italic.diff";
		}

		byte[] result = null;

		lock (FontFace.diffTableCache)
		{
			if (FontFace.diffTableCache[fontName] == null)
			{
				FileEntry entry = (FontFactory.class888_0 == null) ? null : FontFactory.class888_0.method_113(fontName);
				if (entry == null)
				{
					// An empty array is cached and returned so callers skip the correction through
					// their Length check.
					result = new byte[0];
					FontFace.diffTableCache[fontName] = result;
					return result;
				}

				BinaryReader binaryReader = new BinaryReader(FontFactory.class888_0.method_114(entry));
				result = new byte[(int)entry.method_10()];
				binaryReader.Read(result, 0, result.Length);
				FontFace.diffTableCache[fontName] = result;
			}
			else
			{
				result = (byte[])FontFace.diffTableCache[fontName];
			}
		}

		return result;
	}

	/// <summary>
	/// Builds a horizontal segment at y = 0 that starts at bounds.Left minus header.short_0 and
	/// spans header.ushort_0 units.
	/// </summary>
	private static LineSegment CreateAdvanceSegment(Padding2 bounds, GlyphHeader header)
	{
		LineSegment segment = new LineSegment();
		segment.point_0.X = bounds.Left - header.short_0;
		segment.point_0.Y = 0;
		segment.point_1.X = segment.point_0.X + header.ushort_0;
		segment.point_1.Y = 0;
		return segment;
	}

	/// <summary>
	/// Returns the value for glyphIndex from the first record whose Major equals pixelSize and
	/// whose Data covers that index, or -1.
	/// </summary>
	private static int GetHdmxWidth(int glyphIndex, int pixelSize, HdmxSubtable hdmx)
	{
		if (hdmx.struct16_0 != null && hdmx.struct16_0.Length != 0)
		{
			foreach (VersionBlob record in hdmx.struct16_0)
			{
				if (record.Major == pixelSize && glyphIndex < record.Data.Length)
				{
					return record.Data[glyphIndex];
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// Base argument size is 4 with flag_0 and 2 otherwise; the first of flag_3, flag_6 and flag_7
	/// that is set, checked in that order, adds 2, 4 or 8 bytes.
	/// </summary>
	private static int GetComponentArgumentSize(GlyphFlags flags)
	{
		int size;
		if ((flags & GlyphFlags.flag_0) != 0)
		{
			size = 4;
		}
		else
		{
			size = 2;
		}
		if ((flags & GlyphFlags.flag_3) != 0)
		{
			size += 2;
		}
		else if ((flags & GlyphFlags.flag_6) != 0)
		{
			size += 4;
		}
		else if ((flags & GlyphFlags.flag_7) != 0)
		{
			size += 8;
		}
		return size;
	}

	/// <summary>
	/// Opens the file, rebuilds glyphOffsets from the index table, then reads the glyph's record; a
	/// zero-length glyph gives an all-zero result.
	/// </summary>
	private Padding2 ReadGlyphBounds(char char_0, int scaleX, int scaleY)
	{
		Padding2 @struct = default(Padding2);
		using (Stream stream = File.OpenRead(this.FilePath))
		{
			BinaryFontReader reader = new BinaryFontReader(stream);
			reader.method_0().Position = (long)this.GlyphIndexTable.int_1;

			// When the flag is set, int_2 / 2 entries are read and each value is doubled;
			// otherwise int_2 / 4 entries are read as they are.
			if (this.longIndexFormat)
			{
				int num = this.GlyphIndexTable.int_2 / 2;
				this.glyphOffsets = new int[num];
				for (int i = 0; i < num; i++)
				{
					this.glyphOffsets[i] = reader.method_4() * 2;
				}
			}
			else
			{
				int num = this.GlyphIndexTable.int_2 / 4;
				this.glyphOffsets = new int[num];
				for (int i = 0; i < num; i++)
				{
					this.glyphOffsets[i] = reader.method_1();
				}
			}

			int glyphIndex = this.GetGlyphIndex(char_0);
			// The next entry must exist because a glyph's length is the difference between
			// consecutive offsets.
			if (glyphIndex < 0 || glyphIndex + 1 >= this.glyphOffsets.Length)
			{
				throw new InvalidDataException();
			}

			reader.method_0().Position = (long)(this.GlyphDataTable.int_1 + this.glyphOffsets[glyphIndex]);

			int num2 = this.glyphOffsets[glyphIndex + 1] - this.glyphOffsets[glyphIndex];
			int remaining = num2;

			short num3 = reader.method_3();
			if (num2 > 0)
			{
				// A count of zero or less takes this branch, which returns the four stored bounds
				// without scaling and skips the component records.
				if (num3 <= 0)
				{
					@struct.Left = (int)reader.method_3();
					@struct.Top = (int)reader.method_3();
					@struct.Right = (int)reader.method_3();
					@struct.Bottom = (int)reader.method_3();
					GlyphFlags flags;
					// Each component record is read as flags, a second 16-bit value and arguments
					// sized from the flags; the loop continues while flag_5 is set.
					do
					{
						flags = (GlyphFlags)reader.method_4();
						remaining -= 2;
						reader.method_4();
						byte[] array = reader.method_6(FontFace.GetComponentArgumentSize(flags));
						remaining -= 2;
						remaining -= array.Length;
					}
					while ((flags & GlyphFlags.flag_5) != 0);

					// Only the last component's flags decide whether a length-prefixed instruction
					// block follows.
					if ((flags & GlyphFlags.flag_8) != 0)
					{
						int instructionLength = (int)reader.method_4();
						reader.method_6(instructionLength);
					}
					if (remaining > 0)
					{
						reader.method_6(remaining);
					}
					return @struct;
				}
				// Rewinds over the count so ReadSimpleGlyph reads it again itself.
				reader.method_0().Position -= 2L;
				return this.ReadSimpleGlyph(reader, scaleX, scaleY);
			}
		}
		return default(Padding2);
	}

	/// <summary>
	/// Decodes a simple outline: end indices, instructions, run-length flags, then delta-encoded X
	/// and Y values that are summed and scaled. The stored bounds are replaced by the extremes of
	/// the scaled points, and the points are split into contours.
	/// </summary>
	private Padding2 ReadSimpleGlyph(BinaryFontReader reader, int scaleX, int scaleY)
	{
		Padding2 result = default(Padding2);
		int num = (int)reader.method_3();

		result.Left = (int)reader.method_3();
		result.Top = (int)reader.method_3();
		result.Right = (int)reader.method_3();
		result.Bottom = (int)reader.method_3();

		// With no contours only the stored header bounds are returned.
		if (num <= 0)
		{
			return result;
		}

		ushort[] array = new ushort[num];
		for (int i = 0; i < num; i++)
		{
			array[i] = reader.method_4();
		}

		// The instruction bytes are read only to move past them.
		ushort num2 = reader.method_4();
		byte[] array2 = new byte[(int)num2];
		for (int j = 0; j < (int)num2; j++)
		{
			array2[j] = reader.method_5();
		}

		int num3 = (int)array[array.Length - 1];
		// The last end index gives the point count minus one.
		byte[] array3 = new byte[num3 + 1];
		byte value;
		for (int k = 0; k <= num3; k++)
		{
			array3[k] = reader.method_5();
			// Flag bit 8 means a repeat count follows; the same flag is copied into that many
			// further slots.
			if ((array3[k] & 8) != 0)
			{
				value = array3[k];
				int repeat = (int)reader.method_5();
				// Guards against a repeat count that would write past the flag array.
				if (k + repeat > num3)
				{
					throw new InvalidDataException();
				}
				for (int l = repeat; l > 0; l--)
				{
					k++;
					array3[k] = value;
				}
			}
		}

		Point[] array4 = new Point[num3 + 1];
		int num4 = 0;
		for (int m = 0; m <= num3; m++)
		{
			int num5 = 0;
			// Bit 2 selects a one-byte delta, positive only when bit 16 is set; without bit 2, bit
			// 16 means a delta of 0 and otherwise a signed 16-bit delta follows. Example: bits 2
			// on, 16 off, byte 5 gives -5.
			if ((array3[m] & 2) != 0)
			{
				num5 = (int)reader.method_5();

				if ((array3[m] & 16) == 0)
				{
					num5 = -num5;
				}
			}
			else if ((array3[m] & 16) == 0)
			{
				num5 = (int)reader.method_3();
			}

			num4 += num5;
			array4[m].X = FontUnits.smethod_0(num4, scaleX);
			// -19 equals ~18, so this clears bits 2 and 16 of the flag.
			array3[m] = (byte)((int)array3[m] & -19);
		}

		num4 = 0;
		int num6 = 0;
		for (int k = 0; k <= num3; k++)
		{
			num6 = 0;
			// Y uses bits 4 and 32 the same way bits 2 and 16 serve X.
			if ((array3[k] & 4) != 0)
			{
				num6 = (int)reader.method_5();
				if ((array3[k] & 32) == 0)
				{
					num6 = -num6;
				}
			}
			else if ((array3[k] & 32) == 0)
			{
				num6 = (int)reader.method_3();
			}
			num4 += num6;
			array4[k].Y = FontUnits.smethod_0(num4, scaleY);
			array3[k] = (byte)((int)array3[k] & -19);
		}

		Point point_ = array4[0];

		int int_;

		// Bounds start at the first point and widen to the extremes of all points.
		result.Left = (result.Right = (int_ = point_.X));
		result.Bottom = (result.Top = (int_ = point_.Y));

		Point[] array5 = array4;
		for (int num7 = 0; num7 < array5.Length; num7++)
		{
			Point point_2 = array5[num7];

			if (point_2.X > result.Right)
			{
				result.Right = point_2.X;
			}
			if (point_2.X < result.Left)
			{
				result.Left = point_2.X;
			}
			if (point_2.Y > result.Bottom)
			{
				result.Bottom = point_2.Y;
			}
			if (point_2.Y < result.Top)
			{
				result.Top = point_2.Y;
			}
		}

		num4 = 0;
		for (int n = 0; n < array.Length; n++)
		{
			// End indices must increase and must not exceed the last point index.
			if ((int)array[n] > num3 || (int)array[n] < num4)
			{
				throw new InvalidDataException();
			}
			int num8 = (int)array[n];
			// Each contour copies points from its start index to its end index inclusive, in
			// original order.
			Point[] array6 = new Point[num8 - num4 + 1];
			while (num8 >= num4)
			{
				array6[num8 - num4] = array4[num8];
				num8--;
			}
			num4 = (int)array[n] + 1;
			this.contours.Add(array6);
		}
		return result;
	}

	internal bool IsSynthetic
	{
		get { return this.isSynthetic; }
		set { this.isSynthetic = value; }
	}

	internal bool IsBold
	{
		get { return this.isBold; }
		set { this.isBold = value; }
	}

	internal Hashtable Cache
	{
		get { return this.cache; }
		set { this.cache = value; }
	}

	public int PixelSize
	{
		// Shares the emSize field with EmSize, so setting either changes both.
		get { return this.emSize; }
		set { this.emSize = value; }
	}
}
