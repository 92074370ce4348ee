/*
 * Renumbers a font's glyphs compactly for the characters a caller asks about. MapCharacter fills
 * two tables, one from character to new index and one from the font's glyph index to new index.
 * The writer and the index export are handed those tables.
 */
using System;
using System.Collections;
using System.IO;

internal class GlyphMapper
{
    private readonly FontFace font;

    private readonly CharacterMap charTable = new CharacterMap();
    private readonly CharacterMap glyphTable = new CharacterMap();

    public GlyphMapper(FontFace font, bool fullTable)
    {
        this.font = font;

        if (font.IsSymbolFont() || fullTable)
            FillCharTable();
        else
            MapCharacter('\uFFFF');
    }

    public int MapCharacter(char character)
    {
        object index = charTable.Get(character);
        if (index != null)
        {
            return (int)index;
        }

        CharMapping mapping = font.GetCharMap().GetMapping(character);
        // Unmapped characters return -1 and are not cached, so they are looked up again on the
        // next call.
        if (mapping.GetLength() == 0)
        {
            return -1;
        }

        int result;
        object glyph = glyphTable.Get(mapping.GetGlyphIndex());
        if (glyph != null)
        {
            result = (int)glyph;
            charTable.Add((int)character, result);
        }
        else
        {
            // New indices follow insertion order. After two glyphs, a character on an unseen glyph
            // 57 gets 2, and any later character on glyph 57 reuses 2.
            result = glyphTable.Count;
            glyphTable.Add(mapping.GetGlyphIndex(), result);
            charTable.Add((int)character, result);
        }

        return result;
    }

    public void Load(Stream stream, bool flag)
    {
        LoadFromStream(stream, flag, false);
    }

    public void LoadFromStream(Stream stream, bool flag, bool fallback)
    {
        CompoundFile file = new CompoundFile(false);
        try
        {
            file.WriteDocument(font, charTable, glyphTable, stream, flag, fallback);
        }
        catch (Exception)
        {
            // On any failure the write is retried once with the fallback flag set. An exception
            // from the retry propagates.
            file.WriteDocument(font, charTable, glyphTable, stream, flag, true);
        }
    }

    public Hashtable ExportIndex()
    {
        CompoundFile file = new CompoundFile(false);
        return file.ReadDirectoryTable(font, glyphTable, font.GetGlyphCount());
    }

    public CharacterMap CharTable
    {
        get { return charTable; }
    }

    public FontFace Document
    {
        get { return font; }
    }

    private void FillCharTable()
    {
        // SegCountX2 holds twice the segment count, as in the TrueType cmap format 4 table. Each
        // range is inclusive, so a segment from 0x20 to 0x7E adds 95 characters.
        int segmentCount = font.GetCmapTable().SegCountX2 / 2;
        for (int segment = 0; segment < segmentCount; segment++)
        {
            int start = font.GetCmapTable().StartCount[segment];
            int end = font.GetCmapTable().EndCount[segment];
            for (int code = start; code <= end; code++)
            {
                char character = (char)code;
                CharMapping mapping = font.GetCharMap().GetMapping(character);
                charTable.Add((int)character, mapping.GetGlyphIndex());
            }
        }
    }
}
