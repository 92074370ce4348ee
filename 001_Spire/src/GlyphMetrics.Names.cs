// GlyphMetrics under the names its other callers use: the character-to-glyph tables of another version
// (KeyedItemTable, filled by TimingEffectReader's cmap walk) name it CharMapping and read its character as ioe()
// and its glyph index (CmapTable passes the glyph id as the second argument) as GetGlyphIndex().
internal partial class GlyphMetrics
{
    public char ioe()
    {
        return character;
    }

    public int GetGlyphIndex()
    {
        return ascent;
    }
}
