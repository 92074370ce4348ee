using System;
using System.Collections;
using System.IO;

internal class FontSubsetMap
{
	private readonly FontFile font;
	private readonly SortedKeyValueList codeMap = new SortedKeyValueList();
	private readonly SortedKeyValueList glyphMap = new SortedKeyValueList();
	public FontSubsetMap(FontFile font, bool useNativeText)
	{
		this.font = font;
		if (font.IsSymbolFont() || useNativeText)
		{
			this.MapAllCodes();
			return;
		}
		this.ResolveCode('\uFFFF');
	}
	/// <summary>
	/// Returns -1 when the font's cmap entry has Status 0. Otherwise the index follows the order in
	/// which distinct glyphs are first seen: the first new glyph gets 0 and the next gets 1. A
	/// character whose glyph is already known reuses that glyph's index.
	/// </summary>
	public int ResolveCode(char code)
	{
		object value = this.codeMap.GetValue(code);
		if (value != null)
		{
			return (int)value;
		}
		CharMapEntry entry = this.font.CharMap().Lookup(code);
		if (entry.Status() == 0)
		{
			return -1;
		}
		int index;
		value = this.glyphMap.GetValue(entry.GlyphIndex());
		if (value == null)
		{
			index = this.glyphMap.Count();
			this.glyphMap.Add(entry.GlyphIndex(), index);
			this.codeMap.Add((int)code, index);
			return index;
		}
		index = (int)value;
		this.codeMap.Add((int)code, index);
		return index;
	}
	public void Write(Stream stream, bool includeAll)
	{
		this.WriteWithFallback(stream, includeAll, false);
	}
	public void WriteWithFallback(Stream stream, bool includeAll, bool disableIndividualPath)
	{
		StreamCodec codec = new StreamCodec(false);
		try
		{
			codec.Write(this.font, this.codeMap, this.glyphMap, stream, includeAll, disableIndividualPath);
		}
		catch (Exception)
		{
			codec.Write(this.font, this.codeMap, this.glyphMap, stream, includeAll, true);
		}
	}
	public Hashtable BuildTable()
	{
		StreamCodec codec = new StreamCodec(false);
		return codec.BuildIndexMap(this.font, this.glyphMap, this.font.GlyphTable());
	}
	public SortedKeyValueList IndexMap
	{
		get
		{
			return this.codeMap;
		}
	}
	public FontFile Document
	{
		get
		{
			return this.font;
		}
	}
	/// <summary>
	/// Fills codeMap with the font's own glyph index for every code from start to end inclusive in
	/// each segment. glyphMap is left empty, so these values are not the compact indices
	/// ResolveCode hands out.
	/// </summary>
	private void MapAllCodes()
	{
		int segmentCount = this.font.CmapTable().SegCountX2 / 2;
		for (int segment = 0; segment < segmentCount; segment++)
		{
			int start = this.font.CmapTable().StartCodes[segment];
			int end = this.font.CmapTable().EndCodes[segment];
			for (int current = start; current <= end; current++)
			{
				char c = (char)current;
				CharMapEntry entry = this.font.CharMap().Lookup(c);
				this.codeMap.Add((int)c, entry.GlyphIndex());
			}
		}
	}
}
