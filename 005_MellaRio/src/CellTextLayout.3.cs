/*
 * Picks fonts for the text runs of a cell so that each run's characters can be drawn.
 * ApplyFallbackFonts tries a fixed order of font names for each run and replaces the run's format
 * with the first one FontFactory.aqzr accepts. ResolveRunFonts does the same for non-ASCII runs of
 * a ReportCell. When no whole-run font passes, it splits the run into segments, each formatted
 * with the first candidate font whose aamk() map holds that character's code point. The rebuilt
 * run list is written back with SetItems, and the cell's Description collects the text of every
 * run visited.
 */
using System.Collections;
using System.Drawing;

internal partial class CellTextLayout : DrawableBase
{
    /// <summary>
    /// Each run is changed in place. The order tried is the run's own font, then the context
    /// default from apdf(), then fallbackFontName, and finally CellError.baro, which is used
    /// without a check.
    /// </summary>
    public static void ApplyFallbackFonts(ArrayList runs, WorkbookContext3 context, string fallbackFontName)
    {
        foreach (TextRun3 run in runs)
        {
            // A run with no format gets a fresh FontInfo4 so the later xrd() and xqk() calls have
            // an object to work on.
            if (run.Format == null)
                run.Format = new FontInfo4(context.afos(), (object)null);
            if (FontFactory.aqzr(run.Format.xrd(), run.Format.xqk(), run.Text))
                continue;
            FontInfo4 defaultFont = context.afoy().apdf();
            // The replacement starts from the run's format through xqy and then gets only the
            // chosen name, so its style and other settings come from the run.
            FontInfo4 format = new FontInfo4(context.afos(), (object)null);
            format.xqy(run.Format);
            if (FontFactory.aqzr(defaultFont.xrd(), run.Format.xqk(), run.Text))
                format.xqy(defaultFont.xrd());
            else if (FontFactory.aqzr(fallbackFontName, run.Format.xqk(), run.Text))
                format.xqy(fallbackFontName);
            else
                format.xqy(CellError.baro);
            run.Format = format;
        }
    }

    /// <summary>
    /// Runs that pass as a whole are added to the new list unchanged. Runs that fail are replaced
    /// by one or more segment runs built with TextRun3.AddRun.
    /// </summary>
    private void ResolveRunFonts(ReportCell cell)
    {
        ArrayList items = new ArrayList();
        foreach (TextRun3 run in cell.GetItems())
        {
            // Description grows with each run before the check below, so the comparison sees all
            // the text so far, not just this run.
            cell.Description += run.Text;
            if (run.Format == null
                || (run.Format.xrd() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)
                    && cell.Description == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)))
                run.Format = new FontInfo4(Context.afos(), (object)null);

            if (string.IsNullOrEmpty(run.Text))
                return;

            // Only text with a character above 127 is tested against the font; pure ASCII runs
            // keep their font.
            bool hasWideChars = false;
            for (int index = 0; index < run.Text.Length; index++)
            {
                if (run.Text[index] > 127)
                {
                    hasWideChars = true;
                    break;
                }
            }

            bool resolved = true;
            FontStyle style = run.Format.xqk();
            if (hasWideChars && !FontFactory.aqzr(run.Format.xrd(), style, run.Text))
            {
                FontInfo4 defaultFont = Context.afoy().apdf();
                FontInfo4 format = new FontInfo4(Context.afos(), (object)null);
                format.xqy(run.Format);
                if (FontFactory.aqzr(defaultFont.xrd(), style, run.Text))
                    format.xqy(defaultFont.xrd());
                else if (FontFactory.aqzr(bbra.xrd(), style, run.Text))
                    format.xqy(bbra.xrd());
                else
                    resolved = false;
                // The new format is taken only if one of the two alternatives passed; otherwise
                // the run falls through to per-character splitting.
                if (resolved)
                    run.Format = format;
            }

            if (resolved)
            {
                items.Add(run);
                continue;
            }

            ArrayList fonts = new ArrayList();
            // Each candidate is kept only when the metrics' aamb() equals what FontFactory.aqzr
            // gives for the same name. The list order sets the priority used in the search below.
            FontMetrics metrics = FontFactory.aqzr(run.Format.xrd(), style, false);
            if (metrics.aamb() == FontFactory.aqzr(run.Format.xrd()))
                fonts.Add(metrics);
            metrics = FontFactory.aqzr(Context.afoy().apdf().xrd(), style, false);
            if (metrics.aamb() == FontFactory.aqzr(Context.afoy().apdf().xrd()))
                fonts.Add(metrics);
            metrics = FontFactory.aqzr(bbra.xrd(), style, false);
            if (metrics.aamb() == FontFactory.aqzr(bbra.xrd()))
                fonts.Add(metrics);
            metrics = FontFactory.aqzr(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), style, false);
            if (metrics.aamb() == FontFactory.aqzr(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)))
                fonts.Add(metrics);
            metrics = FontFactory.aqzr(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), style, false);
            if (metrics.aamb() == FontFactory.aqzr(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)))
                fonts.Add(metrics);

            char[] chars = run.Text.ToCharArray();
            int segmentStart = 0;
            int currentFont = -1;
            for (int position = 0; position < chars.Length; position++)
            {
                if (chars[position] == '\n' || chars[position] == '\r')
                    continue;

                uint codePoint = 0u;
                // The call reports how many chars form this code point; for a length of 2 the loop
                // steps over the second char.
                int charLength = FontFactory.aqzr(chars, position, out codePoint);
                if (charLength == 2)
                    position++;

                int fontIndex = 0;
                for (int candidate = 0; candidate < fonts.Count; candidate++)
                {
                    FontMetrics candidateFont = fonts[candidate] as FontMetrics;
                    if (candidateFont.aamk().ContainsKey((int)codePoint))
                    {
                        fontIndex = candidate;
                        break;
                    }
                    // When no listed font has the code point, FontFactory.aqzr is asked for one by
                    // the character itself. A found font is appended so later characters can reuse
                    // it; otherwise the current font is kept.
                    if (candidate == fonts.Count - 1)
                    {
                        FontMetrics extraFont = FontFactory.aqzr(chars, position, run.Format.xqk(), false);
                        if (extraFont != null)
                        {
                            fonts.Add(extraFont);
                            fontIndex = fonts.Count - 1;
                            break;
                        }
                        fontIndex = currentFont;
                    }
                }

                // A segment is emitted only when the font changes after the first character, and
                // it ends where the new character starts.
                if (fontIndex != currentFont && currentFont >= 0)
                {
                    FontMetrics previousFont = fonts[currentFont] as FontMetrics;
                    FontInfo4 segmentFormat = new FontInfo4(Context.afos(), (object)null);
                    segmentFormat.xqy(run.Format);
                    segmentFormat.xqy(previousFont.aamb());
                    // For a two-char code point, position already points at its second char, so
                    // one is taken off. For example, a pair at 5 and 6 gives position 6 and
                    // segmentEnd 5.
                    int segmentEnd = charLength == 2 ? position - 1 : position;
                    TextRun3.AddRun(items, run.Text, segmentStart, segmentEnd, segmentFormat, Context);
                    segmentStart = segmentEnd;
                }

                currentFont = fontIndex;
                // If no font matched at the first character, currentFont is still -1, so font 0 is
                // used.
                if (currentFont == -1)
                    currentFont = 0;

                // The last char closes the final segment, which runs to position + 1, the end of
                // the text.
                if (position == chars.Length - 1)
                {
                    FontMetrics lastFont = fonts[currentFont] as FontMetrics;
                    FontInfo4 lastFormat = new FontInfo4(Context.afos(), (object)null);
                    lastFormat.xqy(run.Format);
                    lastFormat.xqy(lastFont.aamb());
                    TextRun3.AddRun(items, run.Text, segmentStart, position + 1, lastFormat, Context);
                }
            }
        }
        cell.SetItems(items);
    }
}
