/*
 * Holds page-setup and picture-placement settings and copies them onto a picture shape. SourceText
 * accepts a value only when it is found in a lazily built lookup table, and otherwise throws a
 * FormulaException. ApplyTo first resizes the shape from the size specification through
 * ParseSizeSpec. It then sets each header, footer, top or bottom margin that holds a positive
 * value.
 */
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class PageSetup2
{
    /// <summary>
    /// Static, so one table serves every instance; it maps each accepted text to its index.
    /// </summary>
    private static Dictionary<string, int> allowedSourceTexts;

    private string sourceText;
    internal string printTitles;
    internal string shapeSizeSpec;
    internal string description;
    internal bool IsSizeLocked;
    internal bool IsPositionLocked;

    internal string SourceText
    {
        get
        {
            return sourceText;
        }
        set
        {
            // Null skips the lookup and falls through to the throw, so it is rejected like an
            // unknown text.
            if (value != null)
            {
                // The table is filled on the first non-null assignment, not at type load.
                if (allowedSourceTexts == null)
                {
                    Dictionary<string, int> keys = new Dictionary<string, int>(18);
                    keys.Add(RecordTableEnumerator.b("", 5), 0);
                    keys.Add(RecordTableEnumerator.b("", 5), 1);
                    keys.Add(RecordTableEnumerator.b("", 5), 2);
                    keys.Add(RecordTableEnumerator.b("", 5), 3);
                    keys.Add(RecordTableEnumerator.b("", 5), 4);
                    keys.Add(RecordTableEnumerator.b("", 5), 5);
                    keys.Add(RecordTableEnumerator.b("", 5), 6);
                    keys.Add(RecordTableEnumerator.b("", 5), 7);
                    keys.Add(RecordTableEnumerator.b("", 5), 8);
                    keys.Add(RecordTableEnumerator.b("", 5), 9);
                    keys.Add(RecordTableEnumerator.b("", 5), 10);
                    keys.Add(RecordTableEnumerator.b("", 5), 11);
                    keys.Add(RecordTableEnumerator.b("", 5), 12);
                    keys.Add(RecordTableEnumerator.b("", 5), 13);
                    keys.Add(RecordTableEnumerator.b("", 5), 14);
                    keys.Add(RecordTableEnumerator.b("", 5), 15);
                    keys.Add(RecordTableEnumerator.b("", 5), 16);
                    keys.Add(RecordTableEnumerator.b("", 5), 17);
                    allowedSourceTexts = keys;
                }
                int index;
                // Every stored index lies in 0..17, so the range test passes for any key that is
                // found.
                if (allowedSourceTexts.TryGetValue(value, out index) && index >= 0 && index <= 17)
                {
                    sourceText = value;
                    return;
                }
            }
            // On rejection, sourceText keeps its previous value.
            throw new FormulaException(ErrorCode3.InvalidValue, RecordTableEnumerator.b("", 5));
        }
    }

    /// <summary>
    /// Margins are copied only when positive, so both the -1 default and zero leave the shape's
    /// margin unchanged.
    /// </summary>
    internal void ApplyTo(PictureShape shape, int dpi)
    {
        if (shapeSizeSpec != null)
        {
            ParseSizeSpec(shapeSizeSpec, shape, dpi);
        }
        if (FooterMargin > 0d)
        {
            shape.GetMargins().SetFooterMargin(FooterMargin);
        }
        if (TopMargin > 0d)
        {
            shape.GetMargins().SetTopMargin(TopMargin);
        }
        if (BottomMargin > 0d)
        {
            shape.GetMargins().SetBottomMargin(BottomMargin);
        }
        if (HeaderMargin > 0d)
        {
            shape.GetMargins().SetHeaderMargin(HeaderMargin);
        }
    }

    /// <summary>
    /// Expects "key:value" entries separated by semicolons. An entry without exactly one colon is
    /// skipped; for example, "k1:10;k2:20;" yields a trailing empty entry that is ignored.
    /// </summary>
    internal static void ParseSizeSpec(string spec, DrawingShape shape, int dpi)
    {
        string[] entries = spec.Split(new char[] { ';' });
        for (int i = 0; i < entries.Length; i++)
        {
            string[] parts = entries[i].Split(new char[] { ':' });
            if (parts.Length != 2)
            {
                continue;
            }
            // Only the key is trimmed; the value text goes to the unit conversion as it stands.
            string key = parts[0].Trim();
            if (key == RecordTableEnumerator.b("", 9))
            {
                shape.SetWidthPoints(SheetXmlLoader.ConvertUnitToPoints(parts[1], RecordTableEnumerator.b("", 9), dpi));
            }
            else if (key == RecordTableEnumerator.b("", 9))
            {
                double height = SheetXmlLoader.ConvertUnitToPoints(parts[1], RecordTableEnumerator.b("", 9), dpi);
                // The aspect correction below runs only when the raw value text is longer than
                // five characters.
                if (parts[1].Length > 5)
                {
                    // When the height is oversized against the pixel height and the width is
                    // small, height is rebuilt from the width at the pixel aspect ratio. For
                    // example, width 100 with pixels 200×400 gives 100/200×400 = 200.
                    if (height * 72d > shape.ComputeHeightPixels() * 10 && shape.GetWidthPoints() * 72d < shape.ComputeWidthPixels() * 2)
                    {
                        height = shape.GetWidthPoints() / shape.ComputeWidthPixels() * shape.ComputeHeightPixels();
                    }
                    else if (shape.GetWidthPoints() * 72d > shape.ComputeWidthPixels() * 10 && shape.GetHeightPoints() * 72d < shape.ComputeHeightPixels() * 5)
                    {
                        // The width is rebuilt from the current height at the same ratio, and the
                        // parsed height is still set afterwards.
                        shape.SetWidthPoints(shape.GetHeightPoints() / shape.ComputeHeightPixels() * shape.ComputeWidthPixels());
                    }
                }
                shape.SetHeightPoints(height);
            }
        }
    }

    internal bool IsAutoScale = true;
    internal bool IsAnchored = true;
    /// <summary>
    /// -1 marks a margin as unset.
    /// </summary>
    internal double HeaderMargin = -1d;
    internal double FooterMargin = -1d;
    internal double TopMargin = -1d;
    internal double BottomMargin = -1d;
    internal double LeftMargin = -1d;
    internal double RightMargin = -1d;

    public PageSetup2()
    {
    }
}
