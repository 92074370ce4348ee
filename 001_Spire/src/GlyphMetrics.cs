internal partial class GlyphMetrics
{
    private readonly char character;
    /// <summary>
    /// Ascent, descent and advance are plain integers whose unit is not stated.
    /// </summary>
    private readonly int ascent;
    private readonly int descent;
    private readonly int advance;
    public char Character()
    {
        return character;
    }
    public int Ascent()
    {
        return ascent;
    }
    public int Descent()
    {
        return descent;
    }
    public int Advance()
    {
        return this.advance;
    }
    /// <summary>
    /// Stores all values unchanged and checks nothing, so negative or zero metrics pass through.
    /// </summary>
    public GlyphMetrics(char character, int ascent, int descent, int advance)
    {
        this.character = character;
        this.ascent = ascent;
        this.descent = descent;
        this.advance = advance;
    }
}
