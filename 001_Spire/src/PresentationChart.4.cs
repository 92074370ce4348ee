/*
 * Turns a chart's cell ranges into XML elements of the chart's document, and also renders slide
 * elements to images and resolves fonts. WriteTextFields and WriteCellValues split a range into
 * text entries (kept under A_0.Serializer) and value points (kept under A_0.TextBox.Style), and
 * create each holder the first time a cell needs it. WriteCellFields splits a range into two
 * alternating category levels under A_0.Group. Every new element is created in the namespace of
 * the decoded string, with the prefix the document element already uses for it. The font helpers
 * check theme font names against the fonts installed on the machine.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal partial class PresentationChart : ChartElementBase, Spire.Presentation.Charts.IChart
{
    /// <summary>
    /// Walks A_1 in order. A non-null horizontal cell with non-blank text becomes a text entry
    /// under A_0.Serializer; every other cell goes through the A_0.TextBox path and may become a
    /// value point. Existing holders on A_0 are reused and appended to, and A_0 itself is returned.
    /// </summary>
    internal CellReference2 WriteTextFields(CellReference2 A_0, Spire.Presentation.Collections.CellRanges A_1, string A_2)
    {
        CellData cellValue = default(CellData);
        CellElement stringReference = default(CellElement);
        string text = TextLineFormatCollection.Decode("c50hGy", 14);
        // The prefix is looked up once from the document element, so every element made below uses
        // the prefix the document already declares for this namespace.
        string prefixOfNamespace = this.xmlDocument.GetDocumentElement().GetPrefixOfNamespace(text);
        int num = 0;
        for (int i = 0; i < A_1.Cells.Count; i++)
        {
            cellValue = (CellData)A_1.Cells[i];
            if (cellValue != null && cellValue.GetDirection() == TextDirection.Horizontal && cellValue.GetText().Trim() != "")
            {
                // The holder is created only when the first text cell turns up; its formula
                // element takes the whole range's formula.
                if (A_0.Serializer == null)
                {
                    A_0.Serializer = new ElementSerializer();
                    A_0.Serializer.Formula = (ElementNode)this.xmlDocument.CreateElement(prefixOfNamespace, TextLineFormatCollection.Decode("将渚өᵌ", 14), text);
                    A_0.Serializer.Formula.Initialize();
                    A_0.Serializer.Formula.InnerText = A_1.GetFormula();
                    if (this.IsSelected)
                    {
                        A_0.Serializer.HasRuns = false;
                    }

                    A_0.Serializer.Runs = new TextRunList();
                    A_0.Serializer.Runs.Counter = new RunCounter();
                    A_0.Serializer.Runs.Counter.Value = 0;
                }

                ChartCellRange categoryItemIndex = new ChartCellRange();
                // The index is the cell's position in the full range, so entries keep their place
                // even when other cells are skipped.
                categoryItemIndex.Index = i;
                categoryItemIndex.Value = (ElementNode)this.xmlDocument.CreateElement(prefixOfNamespace, TextLineFormatCollection.Decode("将渚өᵌ", 14), text);
                categoryItemIndex.Value.Initialize();
                categoryItemIndex.Value.InnerText = cellValue.GetText();
                A_0.Serializer.Runs.Items.Add(categoryItemIndex);
                A_0.Serializer.Runs.Counter.Value++;
                continue;
            }

            // Null cells reach this path too, so the value holder exists as soon as any non-text
            // cell is seen, even if no point is ever written.
            if (A_0.TextBox == null)
            {
                A_0.TextBox = new TextBoxNode();
                A_0.TextBox.Formula = (ElementNode)this.xmlDocument.CreateElement(prefixOfNamespace, TextLineFormatCollection.Decode("将渚өᵌ", 14), text);
                A_0.TextBox.Formula.Initialize();
                A_0.TextBox.Formula.InnerText = A_1.GetFormula();
                if (this.IsSelected)
                {
                    A_0.TextBox.HasStyle = false;
                }

                A_0.TextBox.Style = new TextStyleNode();
                A_0.TextBox.Style.FormatCode = (ElementNode)this.xmlDocument.CreateElement(prefixOfNamespace, TextLineFormatCollection.Decode("将渚өᵌ", 14), text);
                A_0.TextBox.Style.FormatCode.Initialize();
                // A null or empty A_2 is replaced by the decoded default string before it becomes
                // the format-code text.
                if (string.IsNullOrEmpty(A_2))
                {
                    A_2 = TextLineFormatCollection.Decode("将渚өᵌ", 14);
                }

                A_0.TextBox.Style.FormatCode.InnerText = A_2;
                A_0.TextBox.Style.Counter = new RunCounter();
                A_0.TextBox.Style.Counter.Value = 0;
            }

            // Counts every cell that reaches this path, whether or not it has a value.
            num++;
            if (cellValue != null && cellValue.GetValue() != null)
            {
                A_0.TextBox.Style.Counter.Value++;
            }

            // Once any value has been seen, the counter follows num rather than the number of
            // values. For cells null, 5, null: after the first cell it stays 0, after the second
            // it becomes 2, and after the third it becomes 3, so leading and trailing empty cells
            // are counted.
            if (A_0.TextBox.Style.Counter.Value != 0)
            {
                A_0.TextBox.Style.Counter.Value = num;
            }

            if (cellValue == null || cellValue.GetValue() == null)
            {
                continue;
            }

            // A horizontal cell whose text is blank is counted above but gets no point.
            if (cellValue.GetDirection() == TextDirection.Horizontal && cellValue.GetText().Trim() == "")
            {
                continue;
            }

            stringReference = new CellElement();
            stringReference.Index = i;
            stringReference.Value = (ElementNode)this.xmlDocument.CreateElement(prefixOfNamespace, TextLineFormatCollection.Decode("将渚өᵌ", 14), text);
            stringReference.Value.Initialize();
            // DateTime values are written as OLE Automation date numbers. Other values use the
            // invariant culture, so decimal separators do not depend on the machine's locale.
            if (cellValue.GetValue() is DateTime)
            {
                stringReference.Value.InnerText = Convert.ToString(((DateTime)cellValue.GetValue()).ToOADate(), CultureInfo.InvariantCulture);
            }
            else
            {
                stringReference.Value.InnerText = Convert.ToString(cellValue.GetValue(), CultureInfo.InvariantCulture);
            }

            A_0.TextBox.Style.Points.Add(stringReference);
        }

        return A_0;
    }

    /// <summary>
    /// Kept cells alternate between two category levels by position. Even positions go to the first
    /// level and odd positions to the second, and both share the index i / 2. For cells 0 to 5 the
    /// indices are 0, 0, 1, 1, 2, 2. A_2 and A_3 are not read.
    /// </summary>
    internal CellTableContext WriteCellFields(CellTableContext A_0, Spire.Presentation.Collections.CellRanges A_1, string A_2, bool A_3)
    {
        CellData cellValue = default(CellData);
        ChartCellRange categoryItemIndex = default(ChartCellRange);
        string text = TextLineFormatCollection.Decode("c50hGy", 8);
        string prefixOfNamespace = this.xmlDocument.GetDocumentElement().GetPrefixOfNamespace(text);
        EntryCollection cat = new EntryCollection();
        EntryCollection valueCatItem = new EntryCollection();
        for (int i = 0; i < A_1.Cells.Count; i++)
        {
            cellValue = (CellData)A_1.Cells[i];
            // A cell adds nothing if its value is null or is the "" literal itself; that check
            // compares references.
            if (cellValue.GetValue() == (object)"" || cellValue.GetValue() == null)
            {
                continue;
            }

            if (A_0.Group == null)
            {
                A_0.Group = new GroupElement2();
                A_0.Group.Formula = (ElementNode)this.xmlDocument.CreateElement(prefixOfNamespace, TextLineFormatCollection.Decode("将渚өᵌ", 8), text);
                A_0.Group.Formula.Initialize();
                A_0.Group.Formula.InnerText = A_1.GetFormula();
                A_0.Group.Nested = new NestedSection();
                A_0.Group.Nested.Counter = new RunCounter();
                A_0.Group.Nested.Counter.Value = 0;
            }

            categoryItemIndex = new ChartCellRange();
            categoryItemIndex.Index = i / 2;
            categoryItemIndex.Value = (ElementNode)this.xmlDocument.CreateElement(prefixOfNamespace, TextLineFormatCollection.Decode("将渚өᵌ", 8), text);
            categoryItemIndex.Value.Initialize();
            categoryItemIndex.Value.InnerText = cellValue.GetText();
            if (i % 2 == 0)
            {
                cat.Add(categoryItemIndex);
            }
            else
            {
                valueCatItem.Add(categoryItemIndex);
            }
        }

        // Both levels are added once, after the loop, in this order; the counter is then set to
        // the size of the second level.
        A_0.Group.Nested.Levels.Add(cat);
        A_0.Group.Nested.Levels.Add(valueCatItem);
        A_0.Group.Nested.Counter.Value = (A_0.Group.Nested.Levels[1] as EntryCollection).Count();
        return A_0;
    }

    /// <summary>
    /// Works like WriteTextFields, with two differences. Cells count as text entries only if at
    /// least one non-null horizontal cell in A_1 has non-blank text. The value counter counts
    /// valued cells instead of following positions.
    /// </summary>
    internal CellTableContext WriteCellValues(CellTableContext A_0, Spire.Presentation.Collections.CellRanges A_1, string A_2)
    {
        CellData cellValue = default(CellData);
        CellElement numReference = default(CellElement);
        CellData dataPoint = default(CellData);
        string text = TextLineFormatCollection.Decode("c50hU+", 15);
        string prefixOfNamespace = this.xmlDocument.GetDocumentElement().GetPrefixOfNamespace(text);
        bool hasCategories = false;
        // A first full pass decides hasCategories, so the second pass treats every cell the same
        // way whatever its position.
        for (int num2 = 0; num2 < A_1.Cells.Count; num2++)
        {
            dataPoint = (CellData)A_1.Cells[num2];
            if (dataPoint != null && dataPoint.GetDirection() == TextDirection.Horizontal && dataPoint.GetText().Trim() != "")
            {
                hasCategories = true;
            }
        }

        for (int i = 0; i < A_1.Cells.Count; i++)
        {
            cellValue = (CellData)A_1.Cells[i];
            // When hasCategories is true, any non-null cell with non-blank text becomes a text
            // entry, whatever its direction. When it is false, such cells can become value points
            // instead.
            if (cellValue != null && hasCategories && cellValue.GetText().Trim() != "")
            {
                if (A_0.Serializer == null)
                {
                    A_0.Serializer = new ElementSerializer();
                    A_0.Serializer.Formula = (ElementNode)this.xmlDocument.CreateElement(prefixOfNamespace, TextLineFormatCollection.Decode("和릔릇ᎈ", 15), text);
                    A_0.Serializer.Formula.Initialize();
                    A_0.Serializer.Formula.InnerText = A_1.GetFormula();
                    if (this.IsSelected)
                    {
                        A_0.Serializer.HasRuns = false;
                    }

                    A_0.Serializer.Runs = new TextRunList();
                    A_0.Serializer.Runs.Counter = new RunCounter();
                    A_0.Serializer.Runs.Counter.Value = 0;
                }

                ChartCellRange categoryItemIndex = new ChartCellRange();
                categoryItemIndex.Index = i;
                categoryItemIndex.Value = (ElementNode)this.xmlDocument.CreateElement(prefixOfNamespace, TextLineFormatCollection.Decode("和릔릇ᎈ", 15), text);
                categoryItemIndex.Value.Initialize();
                categoryItemIndex.Value.InnerText = cellValue.GetText();
                A_0.Serializer.Runs.Items.Add(categoryItemIndex);
                A_0.Serializer.Runs.Counter.Value++;
                continue;
            }

            // Cells that are null, have no value, or whose value renders as an empty string are
            // skipped before any value holder is created.
            if (cellValue == null || cellValue.GetValue() == null || string.IsNullOrEmpty(cellValue.GetValue().ToString()))
            {
                continue;
            }

            if (A_0.TextBox == null)
            {
                A_0.TextBox = new TextBoxNode();
                A_0.TextBox.Formula = (ElementNode)this.xmlDocument.CreateElement(prefixOfNamespace, TextLineFormatCollection.Decode("和릔릇ᎈ", 15), text);
                A_0.TextBox.Formula.Initialize();
                A_0.TextBox.Formula.InnerText = A_1.GetFormula();
                if (this.IsSelected)
                {
                    A_0.TextBox.HasStyle = false;
                }

                A_0.TextBox.Style = new TextStyleNode();
                A_0.TextBox.Style.FormatCode = (ElementNode)this.xmlDocument.CreateElement(prefixOfNamespace, TextLineFormatCollection.Decode("和릔릇ᎈ", 15), text);
                A_0.TextBox.Style.FormatCode.Initialize();
                if (string.IsNullOrEmpty(A_2))
                {
                    A_2 = TextLineFormatCollection.Decode("和릔릇ᎈ", 15);
                }

                A_0.TextBox.Style.FormatCode.InnerText = A_2;
                A_0.TextBox.Style.Counter = new RunCounter();
                A_0.TextBox.Style.Counter.Value = 0;
            }

            // Every cell that reaches this point adds one to the counter, including the horizontal
            // blank-text cells skipped just below.
            A_0.TextBox.Style.Counter.Value++;
            if (cellValue.GetDirection() == TextDirection.Horizontal && cellValue.GetText().Trim() == "")
            {
                continue;
            }

            numReference = new CellElement();
            numReference.Index = i;
            numReference.Value = (ElementNode)this.xmlDocument.CreateElement(prefixOfNamespace, TextLineFormatCollection.Decode("和릔릇ᎈ", 15), text);
            numReference.Value.Initialize();
            if (cellValue.GetValue() is DateTime)
            {
                numReference.Value.InnerText = Convert.ToString(((DateTime)cellValue.GetValue()).ToOADate(), CultureInfo.InvariantCulture);
            }
            else
            {
                numReference.Value.InnerText = Convert.ToString(cellValue.GetValue(), CultureInfo.InvariantCulture);
            }

            A_0.TextBox.Style.Points.Add(numReference);
        }

        return A_0;
    }

    /// <summary>
    /// Renders A_0 at its own size into a new MemoryStream and returns that stream. A_0 must also
    /// implement IRowSource, or the cast throws InvalidCastException.
    /// </summary>
    private static MemoryStream RenderImageToStream(ISlideElement A_0, ImageFormat A_1)
    {
        MemoryStream memoryStream = new MemoryStream();
        ExportOptions exportOptions = new ExportOptions();
        RenderContext3 renderer = RendererFactory.Render(RendererFactory.StartId, A_0.GetSize().Width, A_0.GetSize().Height, A_1, exportOptions, memoryStream, (IRowSource)A_0);
        // For PNG, the bitmap is taken from the renderer with high-quality compositing and saved
        // into the same stream. Other formats go through the renderer's Finish call instead.
        if (A_1 == ImageFormat.Png)
        {
            renderer.SetCompositingQuality(CompositingQuality.HighQuality);
            Bitmap bitmap = renderer.GetBitmap();
            bitmap.Save(memoryStream, A_1);
        }
        else
        {
            renderer.Finish();
        }

        // The stream's position is not reset here.
        return memoryStream;
    }

    /// <summary>
    /// Tries the Latin, complex-script and East Asian theme fonts in that order, and returns the
    /// first one installed on the machine. If none is installed, it returns the Latin name anyway.
    /// </summary>
    private string ResolveFontName(DefaultTextRangeProperties A_0)
    {
        string text = A_0.LatinFont.GetFontName(Parent.Parent.ActiveTheme);
        if (IsInstalledFontFamily(text))
        {
            return text;
        }

        string text2 = string.Empty;
        // An absent complex-script or East Asian font leaves its candidate as string.Empty, and
        // that empty name is then checked like any other.
        if (A_0.ComplexScriptFont != null)
        {
            text2 = A_0.ComplexScriptFont.GetFontName(Parent.Parent.ActiveTheme);
        }

        if (IsInstalledFontFamily(text2))
        {
            return text2;
        }

        string text3 = string.Empty;
        if (A_0.EastAsianFont != null)
        {
            text3 = A_0.EastAsianFont.GetFontName(Parent.Parent.ActiveTheme);
        }

        if (IsInstalledFontFamily(text3))
        {
            return text3;
        }

        return text;
    }

    /// <summary>
    /// Linear scan of the installed font families; the names are compared with ==, which is exact
    /// and case-sensitive.
    /// </summary>
    private bool IsInstalledFontFamily(string A_0)
    {
        FontFamily[] families = FontFamily.Families;
        FontFamily[] array = families;
        foreach (FontFamily fontFamily in array)
        {
            if (fontFamily.Name == A_0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Same as ResolveFont with the fourth argument fixed to false.
    /// </summary>
    private Font CreateFont(ITextFrameProperties A_0, bool A_1, bool A_2)
    {
        return ResolveFont(A_0, A_1, A_2, false);
    }

    /// <summary>
    /// Returns two entries: the chart text body's default font height, boxed as a float, and a
    /// script font resolved from the slide theme's minor font scheme. Both keys are decoded
    /// strings.
    /// </summary>
    public Dictionary<string, object> GetThemeFontDefaults()
    {
        float fontHeight = chartTextBody.GetTextStyle().ParagraphProperties.DefaultTextRangeProperties.FontHeight;
        string latinFont = Slide.Theme.FontScheme.MinorFont.ResolveScriptFont(TextLineFormatCollection.Decode("后넌倸", 4));
        return new Dictionary<string, object>
        {
            {
                TextLineFormatCollection.Decode("본넸倵", 4),
                fontHeight
            },
            {
                TextLineFormatCollection.Decode("见넶倴", 4),
                latinFont
            }
        };
    }
}
