/*
 * Lays out a cell's label text as a set of text columns and then draws it. The constructor first
 * splits items at line breaks. It then fixes the horizontal and vertical alignment, swapping
 * width, height and the two scale factors when the root's sqb() is non-zero. Next it builds
 * TextColumn objects from the shared item list, and finally it offsets and aligns those columns.
 * Draw later walks each column's cells and queues one TextRun per non-empty cell on the canvas.
 * The static Tokenize, SplitCharacters and SplitWords helpers rewrite an item list in place with
 * smaller items that keep each source item's format.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal class LabelBlock{
   
    /// <summary>The text columns of the label block</summary>
    internal ArrayList Columns;
    /// <summary>Height of the label block's content</summary>
    internal float ContentHeight;
    /// <summary>Height of the whole label block</summary>
    internal float Height;
    /// <summary>Width of the whole label block</summary>
    internal float Width;
    /// <summary>Horizontal alignment of the whole label block</summary>
    internal FillStyle Justification;
    /// <summary>Vertical alignment of the whole label block</summary>
    internal FillStyle VerticalJustification;
    
    /// <summary>
    /// Selects the Draw branch that places each cell from ContentHeight and the column's ᜇ step
    /// instead of from its left offset.
    /// </summary>
    internal bool AutoShrink=false;
    /// <summary>
    /// Read only in Draw, where it selects placement at x times scales[1]; nothing in this class
    /// assigns it.
    /// </summary>
    internal bool Wrapping=false;
    /// <summary>Scaling on the x and y axis</summary>
    private double[] scales;
    /// <summary>Accumulated spacing of all columns</summary>
    internal float TotalSpacing;

    /// <summary>
    /// The order of steps matters. Alignment setup runs before the column loop, so a rotated label
    /// already passes its swapped Width to TextColumn. The scales array is cloned so that those
    /// swaps never alter the caller's array.
    /// </summary>
    internal LabelBlock(ArrayList items, CellState state, float width, float height, double[] scales, bool autoShrink) {
        Columns = new ArrayList();
        this.Width = width;
        this.Height = height;
        this.scales = (double[])scales.Clone();
        InitializeVerticalJustification(state);
        InitializeJustification(state);
        AutoShrink = autoShrink;
        for (int index = 0; index < items.Count; index++) {
            AutoFitItem item = (AutoFitItem)items[index];
            if (item == null) continue;
            if (item.jhv == null) continue;
            if (item.jhv.Length == 0) continue;
            // Carriage returns become spaces, so only '\n' acts as a line break below.
            item.jhv = item.jhv.Replace('\r', ' ');
            int lineBreak = item.jhv.IndexOf('\n');
            // A break is split into the text before it, an empty item flagged ᜄ, and the remainder
            // left at index+2. The empty item is skipped on the next pass, and the remainder is
            // rescanned, so "A\nB\nC" becomes A, break, B, break, C.
            if (lineBreak >= 0) {
                AutoFitItem firstLine = new AutoFitItem();
                firstLine.ᜁ = item.ᜁ;
                firstLine.jhv = item.jhv.Substring(0, lineBreak);
                item.jhv = item.jhv.Substring(lineBreak + 1);
                AutoFitItem breakItem = new AutoFitItem();
                breakItem.ᜁ = item.ᜁ;
                breakItem.jhv = "";
                breakItem.ᜃ = SegmentFlags.ᜄ;
                items.Insert(index, breakItem);
                items.Insert(index, firstLine);
            }
        }
        // This loop only ends because each TextColumn takes items off the shared list. Only the
        // first column gets true.
        while (items.Count > 0) Columns.Add(new TextColumn(
                items,
                Columns.Count==0,
                this.Width - state.Scale(),
                VerticalJustification,
                state,
                this.scales));
        // ContentHeight ends as the largest column ᜂ, and TotalSpacing as the sum of every
        // column's ᜃ.
        foreach (TextColumn column in Columns) {
            if (ContentHeight<column.ᜂ)ContentHeight=column.ᜂ;
            TotalSpacing+=column.ᜃ;
        }

        AlignColumns(state);
    }

    /// <summary>Initializes the horizontal alignment and swaps width and height of rotated labels</summary>
    private void InitializeJustification(CellState state) {
        // For a positive sqb() the ᜟ() alignment maps ᜇ to ᜀ and ᜈ to ᜉ; for a negative one the
        // mapping is mirrored. Both cases then exchange width with height and scales[0] with
        // scales[1].
        if (state.Root().sqb() > 0) {
            switch(state.Root().ᜟ()){
                case FillStyle.ᜇ:Justification=FillStyle.ᜀ;break;
                case FillStyle.ᜈ:Justification=FillStyle.ᜉ;break;
                default:Justification=state.Root().ᜟ();break;
            }
            float swap = Height;
            Height = Width;
            Width = swap;
            double scale = scales[0];
            scales[0] = scales[1];
            scales[1] = scale;
        } else if (state.Root().sqb() < 0) {
            switch(state.Root().ᜟ()){
                case FillStyle.ᜇ:Justification=FillStyle.ᜉ;break;
                case FillStyle.ᜈ:Justification=FillStyle.ᜀ;break;
                default:Justification=state.Root().ᜟ();break;
            }
            float swap = Height;
            Height = Width;
            Width = swap;
            double scale = scales[0];
            scales[0] = scales[1];
            scales[1] = scale;
        }
        // With no rotation the horizontal alignment comes from ᜬ(), which the rotated cases use
        // for the vertical alignment instead.
        if (state.Root().sqb() == 0) {
            Justification = state.Root().ᜬ();
        }
    }

    /// <summary>Initializes the vertical alignment, mirrored for rotated labels</summary>
    private void InitializeVerticalJustification(CellState state) {
        // Without rotation the state's mode is remapped below (ᜃ to ᜆ, ᜄ to ᜇ); with rotation it
        // is replaced by the ᜬ() alignment, mirrored by the sign of sqb().
        VerticalJustification = state.Mode();
        if (state.Root().sqb() > 0) {
            FillStyle alignment = state.Root().ᜬ();
            if (alignment == FillStyle.ᜀ) {
                VerticalJustification = FillStyle.ᜇ;
            } else if (alignment == FillStyle.ᜉ) {
                VerticalJustification = FillStyle.ᜈ;
            } else {
                VerticalJustification = state.Root().ᜬ();
            }
        } else if (state.Root().sqb() < 0) {
            FillStyle alignment = state.Root().ᜬ();
            if (alignment == FillStyle.ᜀ) {
                VerticalJustification = FillStyle.ᜈ;
            } else if (alignment == FillStyle.ᜉ) {
                VerticalJustification = FillStyle.ᜇ;
            } else {
                VerticalJustification = state.Root().ᜬ();
            }
        } else {
            switch(VerticalJustification) {
                case FillStyle.ᜃ:VerticalJustification=FillStyle.ᜆ;break;
                case FillStyle.ᜄ:VerticalJustification=FillStyle.ᜇ;break;
                case FillStyle.ᜆ:VerticalJustification=FillStyle.ᜆ;break;
                default:break;
            }
        }
    }


    /// <summary>Adjust alignment of the columns and calculate total height</summary>
    private void AlignColumns(CellState state) {
        // Columns are walked last to first, and each ᜁ is shifted by the summed ᜃ of all later
        // columns. With ᜃ values 10, 12 and 14, the last column keeps its ᜁ, the middle one loses
        // 14 and the first loses 26.
        float offset=0f;
        for (int index = Columns.Count-1; index >= 0; index--) {
            TextColumn column=(TextColumn)Columns[index];column.ᜁ-=offset;offset+=column.ᜃ;
            switch(VerticalJustification){
                case FillStyle.ᜁ:
                case FillStyle.ᜂ:
                    // Centering uses the halved difference: with ContentHeight 40 and ᜂ 30, ᜄ
                    // becomes 5.
                    column.ᜄ=(ContentHeight-column.ᜂ)/2f;break;
                case FillStyle.ᜃ:break;
                case FillStyle.ᜄ:break;
                case FillStyle.ᜅ:break;
                case FillStyle.ᜆ:
                    column.ᜄ=1f;
                    // ContentHeight is recomputed from Width: a Width of 192 with scales[0] of 1
                    // gives 144. The remaining space is then shared between cell gaps; 3 cells
                    // with ᜂ 100 get ᜇ = (144-2-100)/2 = 21. The last column keeps no non-negative
                    // gap.
                    ContentHeight=Width/96f*72f*(float)scales[0];
                    if(column.wln.Count>=2){column.ᜇ=(ContentHeight-2f-column.ᜂ)/(column.wln.Count-1);}
                    if(column.ᜇ>=0f&&index==Columns.Count-1){column.ᜇ=0f;}
                    break;
                case FillStyle.ᜇ:column.ᜄ=1f+state.Scale();break;
                case FillStyle.ᜈ:column.ᜄ=ContentHeight-column.ᜂ-1f-state.Scale();
                    break;
                default:break;
            }
        }
        // Scale() is added only after the loop, so the centering above uses the unpadded height.
        ContentHeight+=state.Scale();
    }
    /// <summary>
    /// Each item's text is cut by tokenPattern into consecutive tokens that keep the item's format
    /// but start with cleared flags. The separated state persists across items. Once a group 1
    /// match is seen, every group 2 match is flagged ᜅ as if markBreaks were set. On the first
    /// group 1 match, a preceding token that begins with "-" is also flagged ᜅ.
    /// </summary>
    internal static void Tokenize(ArrayList items, bool markBreaks) {
        ArrayList result = new ArrayList();
        bool separated = false;
        for (int index = 0; index < items.Count; index++) {
            AutoFitItem item = (AutoFitItem)items[index];
            CellFormat9 format = item.ᜁ;
            int length = item.jhv.Length;
            int position = 0;
            while (position < length) {
                Match match = tokenPattern.Match(item.jhv.Substring(position));
                position += match.Length;
                AutoFitItem token = new AutoFitItem();
                if (match.Groups[1].Success) {
                    if (!separated && result.Count > 0) {
                        AutoFitItem previous = (AutoFitItem)result[result.Count - 1];
                        if (previous.jhv.StartsWith("-")) {
                            previous.ᜃ |= SegmentFlags.ᜅ;
                        }
                    }
                    separated = true;
                    token.ᜃ |= SegmentFlags.ᜅ;
                }
                if (match.Groups[2].Success && (markBreaks || separated)) {
                    token.ᜃ |= SegmentFlags.ᜅ;
                }
                token.jhv = match.Value;
                token.ᜁ = format;
                result.Add(token);
            }
        }
        // The list is refilled in place, so callers holding the same ArrayList see the tokens.
        items.Clear();
        items.AddRange(result);
    }
    /// <summary>
    /// Produces one item per UTF-16 char, each copying the source's format and flags; "ab" yields
    /// "a" and "b", and empty texts vanish.
    /// </summary>
    internal static void SplitCharacters(ArrayList items) {
        ArrayList result = new ArrayList();
        for (int index = 0; index < items.Count; index++) {
            AutoFitItem item = (AutoFitItem)items[index];
            string text = item.jhv;
            int length = text.Length;
            for (int position = 0; position < length; position++) {
                char character = text[position];
                AutoFitItem part = new AutoFitItem();
                part.jhv = character.ToString();
                part.ᜁ = item.ᜁ;
                part.ᜃ = item.ᜃ;
                result.Add(part);
            }
        }
        items.Clear();
        items.AddRange(result);
    }
    /// <summary>Splits every item into the parts matched by the word pattern</summary>
    internal static void SplitWords(ArrayList items) {
        ArrayList result = new ArrayList();
        for (int index = 0; index < items.Count; index++) {
            AutoFitItem item = (AutoFitItem)items[index];
            CellFormat9 format = item.ᜁ;
            int length = item.jhv.Length;
            int position = 0;
            while (position < length) {
                Match match = wordPattern.Match(item.jhv, position);
                if (!match.Success) {
                    break;
                }
                AutoFitItem word = new AutoFitItem();
                word.jhv = match.Value;
                word.ᜁ = format;word.ᜃ=item.ᜃ;
                result.Add(word);
                position += match.Length;
            }
        }
        items.Clear();
        items.AddRange(result);
    }
    private static readonly Regex tokenPattern = new Regex(RecordTableEnumerator.b("", 15));
    private static readonly Regex wordPattern = new Regex(RecordTableEnumerator.b("", 15));
    internal void Draw(__n35e6670774f1adacf1373d72 canvas) {
        for (int columnIndex = 0; columnIndex < Columns.Count; columnIndex++) {
            TextColumn column = (TextColumn)Columns[columnIndex];
            // cellIndex counts only cells that pass the null and empty-text checks, including
            // those later withheld from the canvas. It drives the ᜇ-based offsets.
            int cellIndex = 0;
            float left = column.ᜄ;
            foreach (TextCell cell in column.wln) {
                if (cell == null)
                    continue;
                // The colour is always made fully opaque, whatever alpha lid() carries.
                Color color = Color.FromArgb(255, cell.ᜀ.ᜁ.lid());
                // These bits match System.Drawing FontStyle: Bold 1, Italic 2, Underline 4 (set
                // when ᜋ() is non-zero) and Strikeout 8.
                FontStyle style = (FontStyle)((cell.ᜀ.ᜁ.ᜁ() ? 1 : 0) |
                    (cell.ᜀ.ᜁ.ᜈ() ? 2 : 0) |
                    (cell.ᜀ.ᜁ.ᜏ() ? 8 : 0) |
                    ((int)cell.ᜀ.ᜁ.ᜋ() != 0 ? 4 : 0));
                // The cell's own text is rewritten, so the carriage-return replacement persists
                // after drawing.
                cell.ᜀ.jhv = cell.ᜀ.jhv.Replace('\r', ' ');
                float x;
                string text = cell.ᜀ.jhv;
                if(text.Length == 0)continue;
                float fontSize;
                FontHandle font;
                TextRun run;
                if (AutoShrink) {
                    // Font size is lia() times scales[1] with a floor of 0.1, then cut to 60% when
                    // ᜠ() or ᜄ() holds; lia 10 at scale 1.5 gives 15, or 9 after the cut.
                    fontSize = Math.Max(0.1f, cell.ᜀ.ᜁ.lia() * (float)scales[1]);
                    if (cell.ᜀ.ᜁ.ᜠ() || cell.ᜀ.ᜁ.ᜄ()) {
                        fontSize*=0.6f;
                    }
                    font = FontHandle.ᜁ(cell.ᜀ.ᜁ.ᜃ(), fontSize, style);
                    // With ContentHeight 100, ᜁ 5, ᜂ 20, scales[1] 1, cellIndex 2 and ᜇ 10, x =
                    // 100 - 25 - 20 - 2 = 53.
                    x=ContentHeight-
                        (cell.ᜁ + cell.ᜂ) * (float)scales[1] - //Top&bottom gap
                        cellIndex * column.ᜇ-2f;
                    run = new TextRun(font.ᜈ(), color, new PointF(
                        x,
                        column.ᜁ - column.ᜅ*(float)scales[1]
                        ), text, cell.ᜀ.ᜁ.ᜄ(), cell.ᜀ.ᜁ.ᜠ());
                } else {
                    x=column.ᜄ+cell.ᜁ;
                    if (VerticalJustification == FillStyle.ᜆ || VerticalJustification == FillStyle.ᜈ) {
                        fontSize = Math.Max(0.1f, cell.ᜀ.ᜁ.lia() * (float)scales[1]);
                        if (cell.ᜀ.ᜁ.ᜠ() || cell.ᜀ.ᜁ.ᜄ()) {
                            fontSize*=0.6f;
                        }
                        font = FontHandle.ᜁ(cell.ᜀ.ᜁ.ᜃ(), fontSize, style);
                        // The width gained from the larger scales[0] is spread between characters:
                        // ᜂ 30, scales 1.5 and 1.0 and four characters give 30*0.5/5 = 3.
                        float spacing = cell.ᜂ * (float)(scales[0] - scales[1]) / (text.Length + 1);
                        run = new TextRun(font.ᜈ(), color, new PointF(
                            x * (float)scales[0] + cellIndex * column.ᜇ,
                            column.ᜁ - column.ᜅ*(float)scales[1]
                            ), text, cell.ᜀ.ᜁ.ᜄ(), cell.ᜀ.ᜁ.ᜠ());
                        run.ᜀ(spacing);
                    } else if (Wrapping) {
                        fontSize = Math.Max(0.1f, cell.ᜀ.ᜁ.lia() * (float)scales[1]);
                        if (cell.ᜀ.ᜁ.ᜠ() || cell.ᜀ.ᜁ.ᜄ()) {
                            fontSize*=0.6f;
                        }
                        font = FontHandle.ᜁ(cell.ᜀ.ᜁ.ᜃ(), fontSize, style);
                        run = new TextRun(font.ᜈ(), color, new PointF(
                            x * (float)scales[1],
                            column.ᜁ - column.ᜅ*(float)scales[1]
                            ), text, cell.ᜀ.ᜁ.ᜄ(), cell.ᜀ.ᜁ.ᜠ());
                    } else {
                        fontSize = Math.Max(0.1f, cell.ᜀ.ᜁ.lia() * (float)scales[1]);
                        if (cell.ᜀ.ᜁ.ᜠ() || cell.ᜀ.ᜁ.ᜄ()) {
                            fontSize*=0.6f;
                        }
                        font = FontHandle.ᜁ(cell.ᜀ.ᜁ.ᜃ(), fontSize, style);
                        run = new TextRun(font.ᜈ(), color, new PointF(
                            left,
                            column.ᜁ - column.ᜅ*(float)scales[1]
                            ), text, cell.ᜀ.ᜁ.ᜄ(), cell.ᜀ.ᜁ.ᜠ());
                        // Cells in this branch sit side by side: left starts at the column's ᜄ and
                        // advances by each cell's scaled ᜂ.
                        left += cell.ᜂ * (float)scales[1];
                        // Extra character spacing is applied only when the column holds a single
                        // cell.
                        if (cell.ᜀ != null && cell.ᜀ.jhv.Length > 0 && column.wln.Count == 1) {
                            run.ᜀ((float)(cell.ᜂ * (scales[0] - scales[1]) / (cell.ᜀ.jhv.Length + 1)));
                        }
                    }
                }
                run.ᜊ = (int)cell.ᜀ.ᜁ.ᜋ();
                // Cells flagged ᜂ still advance cellIndex but are never added to the canvas.
                if (cell.ᜀ.ᜃ != SegmentFlags.ᜂ) {
                    ((ColumnLayoutBase)canvas).ᜁ((IDrawingElement)run);
                }
                cellIndex++;
            }
        }
    }
}
