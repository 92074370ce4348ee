/*
 * Holds one font's naming, style and vertical metrics and turns per-character data into widths and
 * pixel metrics. Widths come from the character table in two ways: scaled from design units by
 * ScaleMetric, or built as pixel metrics by BuildGlyph. BuildGlyph works from a pixel height
 * derived from a point size at 96 dpi, and may add a signed per-size correction from a width blob.
 * Two static caches are shared by every instance: one for line offsets read by TryGetCachedOffset
 * and one for width blobs read by LoadWidthTable. LoadGlyphOutline reads outline data straight
 * from FilePath using DirectoryEntry and LocationTable, and ReadSimpleGlyph appends the decoded
 * contours to the contours list.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;

internal class GlyphMetrics
{
	private FontSource source;
	private string name;
	private string version;
	private string description;
	private string manufacturer;
	private string filePath;
	private CellRecordList2 table;
	private FontStyle style;
	private int unitsPerEm;
	private int ascender;
	private int descender;
	private int leading;
	private int offset;
	private int tracking;
	private int padding;
	private int spacing;
	private int margin;
	private int gap;
	private int kerning;
	private int weight;
	private int slant;
	private int level;
	private int index;
	private float scale;
	private int angle;
	private ushort checksum;
	private RecordInfo3 directoryEntry;
	private RecordInfo3 locationTable;
	private CharMapTable charMap;
	private bool isLoaded;
	private FontHeader header;
	private bool isBold;
	private SparseTableReader outlineCache;
	private bool isItalic;
	private bool isMonospaced;
	/// <summary>
	/// Glyph start offsets filled by LoadGlyphOutline on each call; entry i+1 minus entry i is the
	/// byte length of glyph i.
	/// </summary>
	private int[] locations;
	/// <summary>
	/// Static and shared by all instances, keyed by font name, size and style; a stored -1 means
	/// the lookup found nothing.
	/// </summary>
	private static Hashtable offsetCache;
	/// <summary>
	/// Static and shared by all instances, keyed by the blob name; an empty array marks a blob that
	/// was not found, so the search is not repeated.
	/// </summary>
	private static Hashtable widthTableCache;

	/// <summary>
	/// Every call to ReadSimpleGlyph appends to this list, and it is not cleared here, so contours
	/// from repeated calls build up.
	/// </summary>
	internal ArrayList contours = new ArrayList();

	static GlyphMetrics()
	{
		// Synchronized wrappers guard single reads and writes; the check-then-load sequences in
		// this class also lock on the same objects.
		offsetCache = Hashtable.Synchronized(new Hashtable());
		widthTableCache = Hashtable.Synchronized(new Hashtable());
	}

	public	string Name()
	{
		return this.name;
	}

	public	void Name(string value)
	{
		this.name = value;
	}

	public	string Version()
	{
		return this.version;
	}

	public	void Version(string value)
	{
		this.version = value;
	}

	public	string Description()
	{
		return this.description;
	}

	public	void Description(string value)
	{
		this.description = value;
	}

	public	string Manufacturer()
	{
		return this.manufacturer;
	}

	public	void Manufacturer(string value)
	{
		this.manufacturer = value;
	}

	public	string FilePath()
	{
		return this.filePath;
	}

	public	void FilePath(string value)
	{
		this.filePath = value;
	}

	public	CellRecordList2 Table()
	{
		return this.table;
	}

	public	void Table(CellRecordList2 value)
	{
		this.table = value;
	}

	public	FontStyle Style()
	{
		return this.style;
	}

	public	void Style(FontStyle value)
	{
		this.style = value;
	}

	public	int UnitsPerEm()
	{
		return this.unitsPerEm;
	}

	public	void UnitsPerEm(int value)
	{
		this.unitsPerEm = value;
	}

	public	int Ascender()
	{
		return this.ascender;
	}

	public	void Ascender(int value)
	{
		this.ascender = value;
	}

	public	int Descender()
	{
		return this.descender;
	}

	public	void Descender(int value)
	{
		this.descender = value;
	}

	/// <summary>
	/// Adds the descender to the ascender as stored, so the result is the full line height only
	/// when the descender is kept as a positive value.
	/// </summary>
	public	int LineSpacing()
	{
		return (this.ascender + this.descender);
	}

	public	int Leading()
	{
		return this.leading;
	}

	public	void Leading(int value)
	{
		this.leading = value;
	}

	public	float ScaledLeading(float size)
	{
		return this.ScaleMetric((float)(this.Leading()), size);
	}

	public	int Offset()
	{
		return this.offset;
	}

	public	void Offset(int value)
	{
		this.offset = value;
	}

	public	float ScaledDescender(float size)
	{
		return this.ScaleMetric((float)(this.Descender()), size);
	}

	public	int Padding()
	{
		return this.padding;
	}

	public	void Padding(int value)
	{
		this.padding = value;
	}

	public	int Spacing()
	{
		return this.spacing;
	}

	public	void Spacing(int value)
	{
		this.spacing = value;
	}

	public	int Margin()
	{
		return this.margin;
	}

	public	void Margin(int value)
	{
		this.margin = value;
	}

	public	int Gap()
	{
		return this.gap;
	}

	public	void Gap(int value)
	{
		this.gap = value;
	}

	public	int Tracking()
	{
		return this.tracking;
	}

	public	void Tracking(int value)
	{
		this.tracking = value;
	}

	public	int Kerning()
	{
		return this.kerning;
	}

	public	void Kerning(int value)
	{
		this.kerning = value;
	}

	internal	SparseTableReader OutlineCache()
	{
		return this.outlineCache;
	}

	internal	void OutlineCache(SparseTableReader value)
	{
		this.outlineCache = value;
	}

	public	int Weight()
	{
		return this.weight;
	}

	public	void Weight(int value)
	{
		this.weight = value;
	}

	public	int Slant()
	{
		return this.slant;
	}

	public	void Slant(int value)
	{
		this.slant = value;
	}

	public	int Level()
	{
		return this.level;
	}

	public	void Level(int value)
	{
		this.level = value;
	}

	public	int Index()
	{
		return this.index;
	}

	public	void Index(int value)
	{
		this.index = value;
	}

	public	float Scale()
	{
		return this.scale;
	}

	public	void Scale(float value)
	{
		this.scale = value;
	}

	/// <summary>
	/// Returns the table entry's jvc value, which BuildGlyph and LoadGlyphOutline use as the glyph
	/// number for the character.
	/// </summary>
	public	int GetCharWidth(char ch)
	{
		return this.table.axap((int)ch).jvc();
	}

	/// <summary>
	/// Sums jvd over every character in design units; an empty string returns 0.
	/// </summary>
	public	int MeasureAdvance(string text)
	{
		int total = 0;
		for (int i = 0; i < text.Length; i++)
		{
			CellEntry entry = this.table.axap((int)text[i]);
			total += entry.jvd();
		}
		return total;
	}

	public	float GetCharAdvance(char ch, float size)
	{
		CellEntry entry = this.table.axap((int)ch);
		// Scales design units to points and then multiplies by about 96/72 to get pixels; for
		// example, 1000 units at size 12 with 2048 units per em gives 5.86 points, or about 7.81
		// pixels.
		return (entry.jvd() * size / this.UnitsPerEm() * 1.3334f);
	}

	public	float GetCharGlyphSize(char ch, float size)
	{
		// Point size becomes pixel height as size times 20 times dpi, rounded over 1440. For size
		// 12 that is (23040 + 720) / 1440, truncated to 16; the next line negates it, and the call
		// negates it again, so BuildGlyph receives 16.
		int dpi = 96;
		int height = (int)(((size * 20f * dpi) + 720f) / 1440f);
		height = ~height + 1;
		return this.BuildGlyph(-height, ch, (int)size).axay;
	}

	public	float MeasureTextWidth(string text, float size)
	{
		int dpi = 96;
		int height = (int)(((size * 20f * dpi) + 720f) / 1440f);
		height = ~height + 1;
		int total = 0;
		for (int i = 0; i < text.Length; i++)
		{
			GlyphBitmapMetrics glyph = this.BuildGlyph(-height, text[i], (int)size);
			total += glyph.axay;
		}
		// The pixel sum is divided by about 96/72 to return points; CountGlyphPixels returns the
		// same sum without this step.
		return total / 1.3333f;
	}

	public	int CountGlyphPixels(string text, float size)
	{
		int dpi = 96;
		int height = (int)(((size * 20f * dpi) + 720f) / 1440f);
		height = ~height + 1;
		int total = 0;
		for (int i = 0; i < text.Length; i++)
		{
			GlyphBitmapMetrics glyph = this.BuildGlyph(-height, text[i], (int)size);
			total += glyph.axay;
		}
		return total;
	}

	public	float GetTextWidth(string text, float size)
	{
		return this.ScaleMetric((float)this.MeasureAdvance(text), size);
	}

	public	float ScaleMetric(float value, float size)
	{
		// Divides by design units per point, so 1638 units at size 10 with 2048 units per em gives
		// 1638 / 204.8 = 8.
		float unitsPerPoint = this.UnitsPerEm() / size;
		return (value / unitsPerPoint);
	}

	public	FontSource Source()
	{
		return this.source;
	}

	public	void Source(FontSource value)
	{
		this.source = value;
	}

	public	int Angle()
	{
		return this.angle;
	}

	public	void Angle(int value)
	{
		this.angle = value;
	}

	public	ushort Checksum()
	{
		return this.checksum;
	}

	public	void Checksum(ushort value)
	{
		this.checksum = value;
	}

	internal	FontHeader Header()
	{
		return this.header;
	}

	internal	void Header(FontHeader value)
	{
		this.header = value;
	}

	internal	CharMapTable CharMap()
	{
		return this.charMap;
	}

	internal	void CharMap(CharMapTable value)
	{
		this.charMap = value;
	}

	internal	bool IsLoaded()
	{
		return this.isLoaded;
	}

	internal	void IsLoaded(bool value)
	{
		this.isLoaded = value;
	}

	internal	RecordInfo3 DirectoryEntry()
	{
		return this.directoryEntry;
	}

	internal	void DirectoryEntry(RecordInfo3 value)
	{
		this.directoryEntry = value;
	}

	internal	RecordInfo3 LocationTable()
	{
		return this.locationTable;
	}

	internal	void LocationTable(RecordInfo3 value)
	{
		this.locationTable = value;
	}

	internal	bool IsBold()
	{
		return this.isBold;
	}

	internal	void IsBold(bool value)
	{
		this.isBold = value;
	}

	internal	void Initialize(FontOptions options)
	{
	}

	/// <summary>
	/// Builds pixel metrics for one character at a pixel height. It clamps the height to 65535 and
	/// shifts it into 26.6 fixed point, so 16 pixels becomes 1024. It scales the vertical metrics,
	/// then takes the advance either from the char map or from the table width. The table path can
	/// also add a correction from the width blob. Rounding back to whole pixels comes last.
	/// </summary>
	internal	GlyphBitmapMetrics BuildGlyph(int height, char ch, int size)
	{
		GlyphBitmapMetrics metrics = default(GlyphBitmapMetrics);
		int xSize = height;
		int ySize = height;
		if (xSize >= 65535)
		{
			xSize = 65535;
		}
		if (ySize >= 65535)
		{
			ySize = 65535;
		}
		xSize <<= 6;
		ySize <<= 6;
		int units = this.UnitsPerEm();
		metrics.axas = FixedMath.qxc(xSize, units);
		metrics.axat = FixedMath.qxc(ySize, units);
		// Adding 32 before shifting right by 6 rounds to the nearest pixel, so 1024 gives back 16.
		metrics.axaq = (ushort)((xSize + 32) >> 6);
		metrics.axar = (ushort)((ySize + 32) >> 6);
		metrics.axau = FixedMath.qxc(FixedMath.qxb(this.Ascender(), metrics.axat));
		metrics.axav = FixedMath.qxd(FixedMath.qxb(-this.Descender(), metrics.axat));
		metrics.axaw = FixedMath.qxb(FixedMath.qxb(this.LineSpacing(), metrics.axat));
		metrics.axax = FixedMath.qxb(FixedMath.qxb(this.Angle(), metrics.axas));
		this.LocationTable();
		int glyphCode = this.GetCharWidth(ch);
		// The height is passed as the value to match against each segment's akih, so the char map
		// is picked by pixel height.
		int glyphIndex = LookupGlyphIndex(glyphCode, height, this.CharMap());
		if (glyphIndex > 0)
		{
			int advance = glyphIndex << 6;
			advance = FixedMath.qxb(advance);
			// Adding 63 before shifting rounds a 26.6 value up to the next whole pixel.
			metrics.axay = (advance + 63) >> 6;
		}
		else
		{
			CellEntry entry = this.Table().axap((int)ch);
			int advance = entry.jvd();
			advance = FixedMath.qxb(advance, metrics.axas);
			advance = FixedMath.qxb(advance);
			metrics.axay = (advance + 63) >> 6;
			// Sizes 2 to 33 can return a blob. Any other size returns null, and a missing blob
			// returns an empty array; either skips the correction.
			byte[] widths = this.LoadWidthTable(this.Name(), size, this.Style());
			if (widths != null && widths.Length > 0 && ch <= 127 && ch >= ' ')
			{
				// Each size holds 96 entries for characters 32 to 127, starting at size 2, so size
				// 12 and 'A' (65) read index 10 * 96 + 33 = 993.
				int delta = widths[(size - 2) * 96 + ch - 32];
				// Bytes 129 to 255 are read as negative corrections from -127 to -1, while 128
				// stays +128.
				if (delta > 128)
				{
					delta -= 256;
				}
				metrics.axay += delta;
			}
		}
		metrics.axau = (metrics.axau + 32) >> 6;
		metrics.axav = (Math.Abs(metrics.axav) + 32) >> 6;
		// Line height in pixels is the rounded ascent plus the rounded descent magnitude plus one.
		metrics.axaw = metrics.axau + metrics.axav + 1;
		return metrics;
	}

	/// <summary>
	/// Width is the sum of each character's pixel advance. Height is the largest line offset; it
	/// comes from the offset blob when one exists, otherwise from the scaled leading in pixels. The
	/// offset depends only on font, size and style, so it is the same for every character.
	/// </summary>
	internal	static Size MeasureString(string fontName, int size, string text, FontStyle style)
	{
		GlyphBitmapMetrics glyph = default(GlyphBitmapMetrics);
		int cachedOffset = 0;
		int dpi = 96;
		int height = (size * 20 * dpi + 720) / 1440;
		height = ~height + 1;
		GlyphMetrics metrics = FontFactory2.aqyg(fontName, style, false);
		Size result = default(Size);
		for (int i = 0; i < text.Length; i++)
		{
			char ch = text[i];
			glyph = metrics.BuildGlyph(-height, ch, size);
			result.Width += glyph.axay;
			cachedOffset = -1;
			if (metrics.TryGetCachedOffset(fontName, size, style, ref cachedOffset))
			{
				glyph.axaw = cachedOffset;
			}
			else
			{
				glyph.axaw = (int)(metrics.ScaleMetric((float)metrics.Leading(), (float)size) * 1.3333f);
			}
			if (result.Height < glyph.axaw)
			{
				result.Height = glyph.axaw;
			}
		}
		return result;
	}

	/// <summary>
	/// Returns false for sizes outside 2 to 33 and when no blob exists. Under the lock, the first
	/// lookup of a key loads the blob and caches either the byte it finds or -1, so later calls do
	/// not search again.
	/// </summary>
	internal	bool TryGetCachedOffset(string fontName, int size, FontStyle style, ref int offsetValue)
	{
		int keyIndex = 9;
		if (size < 2)
		{
			return false;
		}
		if (size > 33)
		{
			return false;
		}
		string key = string.Concat(fontName, size, style);
		lock (offsetCache)
		{
			object cached = offsetCache[key];
			if (cached != null)
			{
				if ((int)cached != -1)
				{
					offsetValue = (int)offsetCache[key];
					return true;
				}
				return false;
			}
			BlobInfo blob = null;
			if (FontFactory2.aqyd != null)
			{
				// keyIndex is passed to RecordTableEnumerator.b, and the result is appended to the
				// font name to form the blob name.
				blob = FontFactory2.aqyd.gna(fontName + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(".", keyIndex));
			}
			if (blob == null)
			{
				offsetCache[key] = -1;
				return false;
			}
			BinaryReader reader = new BinaryReader(FontFactory2.aqyd.gmq(blob));
			int shift = 0;
			if ((style & FontStyle.Bold) != 0)
			{
				shift = 32;
			}
			// The first 32 bytes serve regular sizes 2 to 33, and the next 32 bytes serve any
			// style with Bold set; size 12 bold reads index 12 + 32 - 2 = 42.
			byte[] data = reader.ReadBytes(64);
			offsetValue = data[size + shift - 2];
			offsetCache[string.Concat(fontName, size, style)] = offsetValue;
			return true;
		}
	}

	/// <summary>
	/// Loads and caches the whole width blob used by BuildGlyph, for sizes 2 to 33 only. The blob
	/// name is the font name plus the suffix appended for the four listed styles; other style
	/// combinations use the plain font name.
	/// </summary>
	private	byte[] LoadWidthTable(string fontName, int size, FontStyle style)
	{
		int keyIndex = 13;
		if (size < 2)
		{
			return null;
		}
		if (size > 33)
		{
			return null;
		}
		if (style == FontStyle.Regular)
		{
			fontName += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(".", keyIndex);
		}
		else if (style == FontStyle.Bold)
		{
			fontName += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(".", keyIndex);
		}
		else if (style == FontStyle.Italic)
		{
			fontName += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(".", keyIndex);
		}
		else if (style == (FontStyle.Bold | FontStyle.Italic))
		{
			fontName += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(".", keyIndex);
		}
		lock (widthTableCache)
		{
			if (widthTableCache[fontName] != null)
			{
				return (byte[])widthTableCache[fontName];
			}
			BlobInfo blob = null;
			if (FontFactory2.aqyd != null)
			{
				blob = FontFactory2.aqyd.gna(fontName);
			}
			if (blob != null)
			{
				BinaryReader reader = new BinaryReader(FontFactory2.aqyd.gmq(blob));
				// The buffer is sized from the blob's grt value and filled with one Read call.
				byte[] data = new byte[(int)blob.grt()];
				reader.Read(data, 0, data.Length);
				widthTableCache[fontName] = data;
				return data;
			}
			byte[] empty = new byte[0];
			widthTableCache[fontName] = empty;
			return empty;
		}
	}

	/// <summary>
	/// Places the start point at the outline's axbf minus format.wia, and the end point at the
	/// start plus format.whz, both on Y 0.
	/// </summary>
	private	static GlyphLayout CreateLayout(GlyphOutline outline, ColumnFormat format)
	{
		GlyphLayout layout = new GlyphLayout();
		layout.jvf.X = outline.axbf - format.wia;
		layout.jvf.Y = 0;
		layout.jvg.X = layout.jvf.X + format.whz;
		layout.jvg.Y = 0;
		return layout;
	}

	/// <summary>
	/// Returns the akij entry for code from the first segment whose akih equals platform and whose
	/// array is long enough; returns -1 when there are no segments or none match.
	/// </summary>
	private	static int LookupGlyphIndex(int code, int platform, CharMapTable map)
	{
		if (map.aamf == null)
		{
			return -1;
		}
		if (map.aamf.Length <= 0)
		{
			return -1;
		}
		CharMapSegment[] segments = map.aamf;
		for (int i = 0; i < segments.Length; i++)
		{
			CharMapSegment segment = segments[i];
			if (segment.akih != platform)
			{
				continue;
			}
			if (code >= segment.akij.Length)
			{
				continue;
			}
			return segment.akij[code];
		}
		return -1;
	}

	/// <summary>
	/// Counts the component argument bytes in a TrueType composite glyph: 4 for word arguments, 2
	/// otherwise, plus 2, 4 or 8 for the scale form. Only the first scale flag found, in that
	/// order, is counted.
	/// </summary>
	private	static int GetCompositeArgumentsSize(CompositeFlags flags)
	{
		int size;
		if ((flags & CompositeFlags.ArgumentsAreWords) != 0)
		{
			size = 4;
		}
		else
		{
			size = 2;
		}
		if ((flags & CompositeFlags.HasScale) != 0)
		{
			size += 2;
		}
		else if ((flags & CompositeFlags.HasXYScale) != 0)
		{
			size += 4;
		}
		else if ((flags & CompositeFlags.HasTwoByTwo) != 0)
		{
			size += 8;
		}
		return size;
	}

	/// <summary>
	/// Opens FilePath on every call and rebuilds the whole locations array before reading one glyph
	/// at DirectoryEntry offset plus that glyph's location.
	/// </summary>
	private	GlyphOutline LoadGlyphOutline(char ch, int xScale, int yScale)
	{
		GlyphOutline outline = default(GlyphOutline);
		using (Stream stream = File.OpenRead(this.FilePath()))
		{
			ByteSource reader = new ByteSource(stream);
			reader.akmi().Position = this.DirectoryEntry().whw;
			// When IsLoaded is true, entries are two-byte values doubled to byte offsets, whx / 2
			// of them; otherwise they are four-byte offsets, whx / 4 of them.
			if (this.isLoaded)
			{
				int count = this.DirectoryEntry().whx / 2;
				this.locations = new int[count];
				for (int i = 0; i < count; i++)
				{
					this.locations[i] = reader.akmm() * 2;
				}
			}
			else
			{
				int count = this.DirectoryEntry().whx / 4;
				this.locations = new int[count];
				for (int i = 0; i < count; i++)
				{
					this.locations[i] = reader.akmj();
				}
			}
			int glyph = this.GetCharWidth(ch);
			reader.akmi().Position = this.LocationTable().whw + this.locations[glyph];
			int length = this.locations[glyph + 1] - this.locations[glyph];
			int remaining = length;
			// The contour count is read before the length check, so a zero-length glyph returns an
			// empty outline after consuming two bytes.
			short contourCount = reader.akml();
			if (length <= 0)
			{
				return default(GlyphOutline);
			}
			if (contourCount > 0)
			{
				// Steps back over the contour count because ReadSimpleGlyph reads it again; a
				// count of zero or less takes the composite path.
				reader.akmi().Position -= 2;
				return this.ReadSimpleGlyph(reader, xScale, yScale);
			}
			outline.axbf = reader.akml();
			outline.axbg = reader.akml();
			outline.axbh = reader.akml();
			outline.axbi = reader.akml();
			CompositeFlags flags;
			do
			{
				// Each component gives flags, a two-byte glyph number that is discarded, and the
				// argument bytes; the loop goes on while MoreComponents is set.
				flags = (CompositeFlags)reader.akmm();
				remaining -= 2;
				reader.akmm();
				byte[] arguments = reader.akml(GetCompositeArgumentsSize(flags));
				remaining -= 2;
				remaining -= arguments.Length;
			}
			while ((flags & CompositeFlags.MoreComponents) != 0);
			if ((flags & CompositeFlags.HasInstructions) != 0)
			{
				int instructionLength = reader.akmm();
				reader.akml(instructionLength);
			}
			if (remaining > 0)
			{
				reader.akml(remaining);
			}
			return outline;
		}
	}

	private	GlyphOutline ReadSimpleGlyph(ByteSource reader, int xScale, int yScale)
	{
		GlyphOutline outline = default(GlyphOutline);
		// Needs a positive contour count, because the last end point sets how many points there
		// are. Coordinates are decoded as absolute positions and scaled with xScale and yScale,
		// and the bounding box is then rebuilt from the scaled points.
		int contourCount = reader.akml();
		outline.axbf = reader.akml();
		outline.axbg = reader.akml();
		outline.axbh = reader.akml();
		outline.axbi = reader.akml();
		ushort[] endPoints = new ushort[contourCount];
		for (int i = 0; i < contourCount; i++)
		{
			endPoints[i] = reader.akmm();
		}
		ushort instructionLength = reader.akmm();
		byte[] instructions = new byte[instructionLength];
		for (int i = 0; i < instructionLength; i++)
		{
			instructions[i] = reader.akmn();
		}
		int lastPoint = endPoints[endPoints.Length - 1];
		byte[] flags = new byte[lastPoint + 1];
		int flagIndex = 0;
		while (flagIndex <= lastPoint)
		{
			flags[flagIndex] = reader.akmn();
			// Flag bit 8 means the next byte is a repeat count; copies stop at the last point even
			// if the count runs past it.
			if ((flags[flagIndex] & 8) != 0)
			{
				byte repeated = flags[flagIndex];
				int repeatCount = reader.akmn();
				while (repeatCount > 0 && flagIndex < lastPoint)
				{
					flagIndex++;
					flags[flagIndex] = repeated;
					repeatCount--;
				}
			}
			flagIndex++;
		}
		Point[] points = new Point[lastPoint + 1];
		int position = 0;
		for (int i = 0; i <= lastPoint; i++)
		{
			int delta = 0;
			byte flag = flags[i];
			// Bit 2 means a one-byte delta, positive when bit 16 is set. With bit 2 clear, bit 16
			// clear means a signed two-byte delta and bit 16 set means the coordinate stays the
			// same.
			if ((flag & 2) != 0)
			{
				delta = reader.akmn();
				if ((flag & 16) == 0)
				{
					delta = -delta;
				}
			}
			else if ((flag & 16) == 0)
			{
				delta = reader.akml();
			}
			position += delta;
			points[i].X = FixedMath.qxb(position, xScale);
			// Masking with -19 clears bits 2 and 16 of the stored flag after the X pass reads
			// them.
			flags[i] = (byte)(flag & -19);
		}
		position = 0;
		for (int i = 0; i <= lastPoint; i++)
		{
			int delta = 0;
			byte flag = flags[i];
			// The Y pass uses bit 4 for a one-byte delta and bit 32 for its sign or for no change,
			// in the same way as X.
			if ((flag & 4) != 0)
			{
				delta = reader.akmn();
				if ((flag & 32) == 0)
				{
					delta = -delta;
				}
			}
			else if ((flag & 32) == 0)
			{
				delta = reader.akml();
			}
			position += delta;
			points[i].Y = FixedMath.qxb(position, yScale);
			flags[i] = (byte)(flag & -19);
		}
		// The box starts at the first point and widens to hold every scaled point, replacing the
		// values read from the glyph header.
		Point first = points[0];
		outline.axbf = first.X;
		outline.axbh = first.X;
		outline.axbi = first.Y;
		outline.axbg = first.Y;
		for (int i = 0; i < points.Length; i++)
		{
			Point point = points[i];
			if (point.X > outline.axbh)
			{
				outline.axbh = point.X;
			}
			if (point.X < outline.axbf)
			{
				outline.axbf = point.X;
			}
			if (point.Y > outline.axbi)
			{
				outline.axbi = point.Y;
			}
			if (point.Y < outline.axbg)
			{
				outline.axbg = point.Y;
			}
		}
		int start = 0;
		for (int c = 0; c < endPoints.Length; c++)
		{
			int end = endPoints[c];
			Point[] contour = new Point[end - start + 1];
			// Copies points start to end into their contour; each contour's last index is its end
			// point, and the next contour starts just after it.
			for (int p = end; p >= start; p--)
			{
				contour[p - start] = points[p];
			}
			start = endPoints[c] + 1;
			this.contours.Add(contour);
		}
		return outline;
	}

	internal	bool IsItalic()
	{
		return this.isItalic;
	}

	internal	void IsItalic(bool value)
	{
		this.isItalic = value;
	}

	internal	bool IsMonospaced()
	{
		return this.isMonospaced;
	}

	internal	void IsMonospaced(bool value)
	{
		this.isMonospaced = value;
	}

	/// <summary>
	/// Reads and writes the same unitsPerEm field as UnitsPerEm, so setting one changes the other.
	/// </summary>
	public	int PixelSize()
	{
		return this.unitsPerEm;
	}

	public	void PixelSize(int value)
	{
		this.unitsPerEm = value;
	}
}
