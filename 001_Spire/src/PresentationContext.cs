// PresentationContext: written from its callers (this fragment holds no definition of it). The presentation document
// as its slides, masters and text frames reach it (ActiveSlide.Parent): its default text style (the
// defaultTextStyle of presentation.xml, akfj), the built-in paragraph defaults every text inherits last (nia), and the
// settings a binary (PPT) load hands to the slides it reads (ContextSettings: the document's font table).
// Its slide, master and layout lists, its size and its part writers are not declared yet: their collection classes
// (SlideCollection, ManagedSlide, ...) stay out of the build.
using Spire.Presentation;

internal class PresentationContext
{
    /// <summary>The built-in paragraph defaults: what a text takes when neither its frame, its placeholder, its
    /// master nor the presentation's default style sets a value (the same values the PPT writer starts from).</summary>
    internal static readonly TextParagraphProperties nia = CreateBuiltInDefaults();

    /// <summary>The presentation's default text style (presentation.xml's defaultTextStyle).</summary>
    internal TextStyle akfj;

    internal PresentationContext()
    {
        akfj = new TextStyle(null);
    }

    private static TextParagraphProperties CreateBuiltInDefaults()
    {
        TextParagraphProperties defaults = new TextParagraphProperties();
        defaults.Level = 0;
        defaults.Indent = 0f;
        defaults.RightMargin = 0f;
        defaults.LeftMargin = 0f;
        defaults.BulletSize = 100f;
        defaults.NumberedBulletStartWith = 1;
        defaults.Alignment = TextAlignmentType.Left;
        defaults.TextTextBulletType = TextBulletType.None;
        defaults.DefaultTabSize = 72f;
        defaults.EastAsianLineBreak = TriState.False;
        defaults.FontAlignment = FontAlignmentType.Auto;
        defaults.HangingPunctuation = TriState.True;
        defaults.IsBulletInheritColor = TriState.False;
        defaults.IsBulletInheritFont = TriState.False;
        defaults.LatinLineBreak = TriState.False;
        defaults.RightToLeft = TriState.False;
        defaults.SpaceAfter = 0f;
        defaults.SpaceBefore = 0f;
        defaults.LineSpacing = 100f;
        DefaultTextRangeProperties run = defaults.DefaultTextRangeProperties;
        run.FontHeight = 18f;
        run.ScriptDistance = 0f;
        run.FontMinSize = 12f;
        run.IsBold = TriState.False;
        run.IsItalic = TriState.False;
        run.TextUnderlineType = TextUnderlineType.None;
        run.IsInheritUnderlineFill = TriState.False;
        run.IsInheritUnderlineLine = TriState.False;
        run.Kumimoji = TriState.False;
        run.NoProofing = TriState.False;
        run.NormaliseHeight = TriState.False;
        run.TextStrikethroughType = TextStrikethroughType.None;
        run.TextCapType = TextCapType.None;
        run.LineSpacing = 0f;
        return defaults;
    }

    /// <summary>What a binary (PPT) load hands to each slide it reads: the document's font table, by font index.</summary>
    internal class ContextSettings
    {
        internal TextFont[] nkn;

        internal ContextSettings(TextFont[] fonts)
        {
            nkn = fonts;
        }
    }
}
