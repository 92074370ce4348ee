/// <summary>
/// Splits a formula's text into runs, each pairing a piece of text with a font. The run data is
/// read as four-byte entries, each giving a start position and a font index. Each entry closes the
/// run that the entry before it opened, and the last run reaches the end of the text.
/// </summary>
internal class TextRun3 {
    internal string Text;
    internal FontInfo4 Format;
    internal int Index;
    internal static System.Collections.ArrayList SplitRuns(Formula2 formula, FontInfo4 defaultFont, WorkbookContext3 context) {
        string text = formula.akej;
        byte[] runData = formula.aook();
        System.Collections.ArrayList runs = new System.Collections.ArrayList();
        int start;
        int runStart = -1;
        int fontIndex;
        int runFontIndex = -1;
        for (int position = 0; position < runData.Length; position += 4) {
            start = CodeTranslator.angw(runData, position);
            fontIndex = CodeTranslator.angw(runData, position + 2);
            // Text before the first start uses defaultFont; if that start lies past the text, the
            // whole text takes the entry's font and splitting stops.
            if (position == 0 && start != 0) {
                if (start > text.Length) {
                    AddIndexedRun(runs, text, 0, text.Length - 1, fontIndex, context);
                    return runs;
                }
                AddRun(runs, text, 0, start, defaultFont, context);
            }
            if (runStart != -1) {
                AddIndexedRun(runs, text, runStart, start, runFontIndex, context);
            }
            runStart = start;
            runFontIndex = fontIndex;
        }
        // Example: 11 characters with entries (0,1) and (5,6) give characters 0–4 in font 1, then
        // 5–10 in font 6, which reads list entry 5.
        if (runStart == -1 || runStart >= text.Length) {
            return runs;
        }
        AddIndexedRun(runs, text, runStart, text.Length, runFontIndex, context);
        return runs;
    }
    internal static void AddRun(System.Collections.ArrayList runs, string text, int start, int end, FontInfo4 font, WorkbookContext3 context) {
        if (end < start) {
            return;
        }
        TextRun3 run = new TextRun3();
        run.Text = text.Substring(start, end - start);
        run.Format = font;
        runs.Add((object)run);
    }
    private static void AddIndexedRun(System.Collections.ArrayList runs, string text, int start, int end, int fontIndex, WorkbookContext3 context) {
        if (start > end) {
            return;
        }
        if (start >= text.Length) {
            return;
        }
        if (end > text.Length) {
            end = text.Length;
        }
        TextRun3 run = new TextRun3();
        run.Text = text.Substring(start, end - start);
        if (fontIndex < 0) {
            run.Format = null;
        }
        else {
            // Indexes above 4 shift down by one, so both 5 and 4 read list entry 4; an index past
            // the end of context.afos().tch() falls back to entry 0.
            if (fontIndex > 4) {
                fontIndex--;
            }
            if (fontIndex < context.afos().tch().Count) {
                run.Format = (FontInfo4)context.afos().tch()[fontIndex];
            }
            else {
                run.Format = (FontInfo4)context.afos().tch()[0];
            }
        }
        runs.Add((object)run);
    }
    internal PrintFlags Alignment = (PrintFlags)8;
}
