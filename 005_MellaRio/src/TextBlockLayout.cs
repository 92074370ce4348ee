/*
 * Lays out a list of formatted text runs inside a rectangle and paints them through an
 * ITextPainter. Layout splits the runs at line breaks and spaces, joins neighbours that share a
 * format, and measures each piece. It then wraps the pieces into lines by setting each run's
 * bounds, shifts lines horizontally and the block vertically if asked, and lines up baselines of
 * mixed-height runs. It returns the union of the text runs' bounds and sets a flag, and Draw runs
 * Layout first when that flag is still unset. Layout must run before any measuring helper, because
 * they all read the painter it stores.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text.RegularExpressions;

/// <summary>
/// One instance handles one block: Layout edits the run list and every run's bounds, and Draw later
/// reads those same runs back.
/// </summary>
internal class TextBlockLayout
{
    /// <summary>
    /// 绘图器
    /// </summary>
    private ITextPainter painter;

    /// <summary>
    /// 绘图的范围
    /// </summary>
    private RectangleF bounds;

    #region Fields
    /// <summary>
    /// 对齐方式
    /// </summary>
    private LayoutOptions m_formatter;

    /// <summary>
    /// 绘图的字体
    /// </summary>
    private Font m_fontFormat;

    /// <summary>
    /// 当时字体的行高
    /// </summary>
    private float m_fontLineSpacing;

    /// <summary>
    /// 填充率（高度方向）
    /// </summary>
    private float m_scaleV;

    /// <summary>
    /// 填充率（宽度方向）
    /// </summary>
    private float m_scaleH;

    /// <summary>
    /// 绘制的文本列表
    /// </summary>
    private ArrayList m_strings;

    /// <summary>
    /// 是否已完成排版
    /// </summary>
    private bool m_endOfDraw;
    #endregion

    #region Constructors
    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="fontFormat">绘制时使用的字体</param>
    public TextBlockLayout(Rectangle bounds, LayoutOptions formatter, RunCollection strings, Font fontFormat)
        : this(new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height), formatter, strings, fontFormat)
    {
    }

    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="bounds">要填充的范围</param>
    /// <param name="formatter">样式</param>
    /// <param name="strings">要填充的文本</param>
    /// <param name="fontFormat">要填充的字体</param>
    public TextBlockLayout(RectangleF bounds, LayoutOptions formatter, RunCollection strings, Font fontFormat)
        : this(bounds, formatter, strings, fontFormat, 1f, 1f)
    {
    }

    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="fontFormat">绘制时使用的字体</param>
    /// <param name="scaleH">填充率（宽度方向）</param>
    /// <param name="scaleV">填充率（高度方向）</param>
    public TextBlockLayout(RectangleF bounds, LayoutOptions formatter, RunCollection strings, Font fontFormat, float scaleH, float scaleV)
    {
        // Every constructor ends here; the shorter overloads pass scale factors of 1f, which leave
        // measured sizes unchanged.
        this.bounds = bounds;
        this.m_formatter = formatter;

        // Layout inserts, removes and rewrites entries, so the runs are gathered into a list owned
        // by this instance rather than the RunCollection.
        this.m_strings = new ArrayList();
        for (int i = 0; i < strings.Count; i++)
        {
            this.m_strings.Add(strings.GetRun(i));
        }

        this.m_fontFormat = fontFormat;
        this.m_scaleH = scaleH;
        this.m_scaleV = scaleV;
    }
    #endregion

    #region Methods

    #region Public Methods

    /// <summary>
    /// 排版，返回文本所占的范围
    /// </summary>
    public RectangleF Layout(ITextPainter painter)
    {
        // A zero or negative width or height returns an empty rectangle and leaves m_endOfDraw
        // false, so Draw then paints nothing.
        if (IsDrawBitmapInfo() == false)
        {
            return RectangleF.Empty;
        }

        // Must be stored before any measuring, since GetSizeF, GetLineSpacingWidth and Draw all
        // use this field.
        this.painter = painter;
        // The base line height is the height of one CJK ideograph in the block font, scaled
        // vertically. WrapLines advances by it after a line that has no measured height, and
        // VerticalAlign counts it for empty lines.
        SizeF lineSize = this.painter.MeasureString("中", this.m_fontFormat);
        this.m_fontLineSpacing = lineSize.Height * this.m_scaleV;

        // A null or empty run list also yields an empty rectangle without setting m_endOfDraw.
        if (this.m_strings == null)
        {
            return RectangleF.Empty;
        }

        if (this.m_strings.Count <= 0)
        {
            return RectangleF.Empty;
        }

        // Order matters: runs must be split and measured before wrapping, and wrapping must set
        // bounds before either alignment. Baseline alignment runs last, so its small vertical
        // shifts add to the block shift.
        SplitRuns(this.m_strings);

        StringAlignment hAlign = this.m_formatter.HorizontalAlignment;
        StringAlignment vAlign = this.m_formatter.VerticalAlignment;

        WrapLines(this.m_strings);
        if (hAlign != StringAlignment.Near)
        {
            // Near alignment needs no shift, because WrapLines already starts each line at
            // bounds.X; any other value selects centring or right alignment.
            HorizontalAlign(this.m_strings, hAlign == StringAlignment.Center);
        }
        if (vAlign != StringAlignment.Near)
        {
            // vAlign is neither Near nor Far here only for Center, so Far aligns the block to the
            // bottom and Center centres it.
            VerticalAlign(this.m_strings, vAlign != StringAlignment.Far);
        }
        AlignBaselines(this.m_strings);

        // 保存绘制后获得的范围
        float minX = 0, minY = 0, maxX = 0, maxY = 0;
        // flag is true until the first text run is seen; that run seeds all four extremes, so text
        // lying entirely right of or below 0 does not leave minX or minY stuck at 0.
        bool flag = true;

        // 获得所有的文本串
        for (int i = 0; i < m_strings.Count; i++)
        {
            TextRun xs = (TextRun)m_strings[i];
            // NewLine runs span the full width, so leaving them out keeps the result to the area
            // actually covered by text.
            if (xs.Kind != RunKind.Text)
            {
                continue;
            }

            // 获得所有的文本串的范围
            if (flag == true)
            {
                minX = xs.bounds.Left;
                minY = xs.bounds.Top;
                maxX = xs.bounds.Right;
                maxY = xs.bounds.Bottom;
                flag = false;
                continue;
            }

            // 最小左边界
            if (xs.bounds.Left < minX)
            {
                minX = xs.bounds.Left;
            }

            // 最小上边界
            if (xs.bounds.Top < minY)
            {
                minY = xs.bounds.Top;
            }

            // 最大右边界
            if (xs.bounds.Right > maxX)
            {
                maxX = xs.bounds.Right;
            }

            // 最大下边界
            if (xs.bounds.Bottom > maxY)
            {
                maxY = xs.bounds.Bottom;
            }
        }

        // Set only after a pass that got past every early return; Draw checks it to decide whether
        // Layout must run first.
        this.m_endOfDraw = true;

        // With no text runs at all, the result is a zero-size rectangle at the origin.
        return new RectangleF(minX, minY, maxX - minX, maxY - minY);
    }

    /// <summary>
    /// 绘制文本
    /// </summary>
    public void Draw(ITextPainter painter)
    {
        // Draw paints through the painter stored by Layout; the argument is used only when Layout
        // has not yet run.
        if (!this.m_endOfDraw)
        {
            Layout(painter);
            if (!this.m_endOfDraw)
            {
                return;
            }
        }

        foreach (TextRun xs in this.m_strings)
        {
            if (xs.Kind != RunKind.Text)
            {
                continue;
            }

            Font font = xs.Font;
            // Design-unit metrics are turned into pixels by multiplying by the rounded-up line
            // spacing and dividing by the em height. For example, an ascent of 1854 with an em of
            // 2048 and a spacing of 20 px gives about 18.1 px.
            float ascent = GetLineSpacingWidth(font) * font.FontFamily.GetCellAscent(font.Style) / font.FontFamily.GetEmHeight(font.Style);
            float descent = GetLineSpacingWidth(font) * font.FontFamily.GetCellDescent(font.Style) / font.FontFamily.GetEmHeight(font.Style);
            float spacing = GetLineSpacingWidth(font) * font.FontFamily.GetLineSpacing(font.Style) / font.FontFamily.GetEmHeight(font.Style);
            // The run moves left by the font's leading, which is line spacing minus ascent minus
            // descent, before it is drawn.
            xs.bounds.X -= spacing - ascent - descent;

            // GenericTypographic drops the default padding, matching the format GetSizeF uses to
            // measure non-CJK text.
            StringFormat format = new StringFormat(StringFormat.GenericTypographic);
            this.painter.DrawString(xs.Content, xs.Font, new SolidBrush(xs.Color), xs.bounds.Location, format);
        }
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// 按换行和空格拆分文本，合并格式相同的文本并测量
    /// </summary>
    /// <param name="strings"></param>
    private void SplitRuns(ArrayList strings)
    {
        // 按换行拆分
        Regex lineBreak = new Regex("\n");
        // Each run that contains '\n' is replaced in place by its non-empty pieces, with a NewLine
        // run between each pair. For example, "ab\n\ncd" becomes Text "ab", NewLine, NewLine, Text
        // "cd".
        for (int i = 0; i < strings.Count; i++)
        {
            TextRun xs = (TextRun)strings[i];
            string[] parts = lineBreak.Split(xs.Content);
            if (parts.Length <= 1)
            {
                continue;
            }

            for (int j = 0; j < parts.Length; j++)
            {
                if (parts[j] != "")
                {
                    strings.Insert(i, new TextRun(parts[j], xs.Font, xs.Color, RunKind.Text));
                    i++;
                }

                if (j != parts.Length - 1)
                {
                    strings.Insert(i, new TextRun("", xs.Font, xs.Color, RunKind.NewLine));
                    i++;
                }
            }

            // The inserts pushed the original run to index i; after removing it, i-- lets the
            // loop's i++ land on the run that followed it.
            strings.RemoveAt(i);
            i--;
        }

        // 按空格拆分
        Regex blank = new Regex(" ");
        // The same pattern applies to spaces: each ' ' becomes its own Space run, and the text
        // between spaces becomes Text runs. For example, "a b" gives Text "a", Space, Text "b".
        // NewLine runs have empty content, so they have no matches and are skipped.
        for (int i = 0; i < strings.Count; i++)
        {
            TextRun xs = (TextRun)strings[i];
            MatchCollection matches = blank.Matches(xs.Content);
            if (matches.Count <= 0)
            {
                continue;
            }

            int start = 0;
            for (int j = 0; j < matches.Count; j++)
            {
                Match match = matches[j];
                if (match.Index > start)
                {
                    strings.Insert(i, new TextRun(xs.Content.Substring(start, match.Index - start), xs.Font, xs.Color, RunKind.Text));
                    i++;
                }

                strings.Insert(i, new TextRun(match.Value, xs.Font, xs.Color, RunKind.Space));
                i++;
                start = match.Index + match.Value.Length;

                // The tail after the last space is added only if at least one character remains,
                // so a trailing space produces no empty Text run.
                if (j == matches.Count - 1 && start <= xs.Content.Length - 1)
                {
                    strings.Insert(i, new TextRun(xs.Content.Substring(start, xs.Content.Length - start), xs.Font, xs.Color, RunKind.Text));
                    i++;
                }
            }

            strings.RemoveAt(i);
            i--;
        }

        // 合并格式相同的相邻文本
        int index = 0;
        // Runs are grouped from first to index. A group is flushed as one Text run when the next
        // run has another format or is a NewLine, and NewLine runs are copied through on their
        // own. As a result, merged holds only Text and NewLine runs.
        int first = index;
        ArrayList merged = new ArrayList();
        while (index + 1 < strings.Count)
        {
            TextRun current = (TextRun)strings[index];
            TextRun next = (TextRun)strings[index + 1];

            if (!current.HasSameFormat(next) || next.Kind == RunKind.NewLine)
            {
                string content = "";
                for (int k = first; k <= index; k++)
                {
                    content += ((TextRun)strings[k]).Content;
                }
                // The group's contents, spaces included, are joined into one string that takes
                // current's font and color.
                merged.Add(new TextRun(content, current.Font, current.Color, RunKind.Text));
                first = index + 1;

                if (next.Kind == RunKind.NewLine)
                {
                    // The NewLine run goes to merged unchanged, and first skips past it to the run
                    // after it.
                    merged.Add(next);
                    first = index + 2;
                }
            }

            if (next.Kind == RunKind.NewLine)
            {
                index++;
                if (index == strings.Count - 1)
                {
                    string content = "";
                    for (int k = first; k <= index; k++)
                    {
                        content += ((TextRun)strings[k]).Content;
                    }
                    merged.Add(new TextRun(content, current.Font, current.Color, RunKind.Text));
                }
            }

            index++;
            if (index == strings.Count - 1)
            {
                string content = "";
                for (int k = first; k <= index; k++)
                {
                    content += ((TextRun)strings[k]).Content;
                }
                merged.Add(new TextRun(content, current.Font, current.Color, RunKind.Text));
            }
        }

        // The list is refilled in place so that m_strings, the same list object, now holds the
        // merged runs.
        strings.Clear();
        for (int k = 0; k < merged.Count; k++)
        {
            strings.Add(merged[k]);
        }

        // 测量字符串
        for (int i = 0; i < strings.Count; i++)
        {
            // A NewLine run is measured as one CJK ideograph so that an empty line still gets a
            // real height; other runs are measured by their content.
            TextRun xs = (TextRun)strings[i];
            SizeF size;
            if (xs.Kind == RunKind.NewLine)
            {
                size = GetSizeF("中", xs.Font);
            }
            else
            {
                size = GetSizeF(xs.Content, xs.Font);
            }
            // Both factors apply after measuring; for example, a width of 40 with m_scaleH 0.5 is
            // stored as 20.
            size.Width *= this.m_scaleH;
            size.Height *= this.m_scaleV;
            xs.size = size;
        }
    }

    /// <summary>
    /// 自动换行，设置每个文本的位置
    /// </summary>
    /// <param name="strings"></param>
    private void WrapLines(ArrayList strings)
    {
        // position is the pen for the next run and starts at the top-left of bounds. lineHeight is
        // the tallest run on the current line, and float.MinValue means none yet, in which case
        // line advances fall back to m_fontLineSpacing or the NewLine's own height.
        PointF position = this.bounds.Location;
        float lineHeight = float.MinValue;

        for (int i = 0; i < strings.Count; i++)
        {
            TextRun xs = (TextRun)strings[i];
            // The width left on the current line, recomputed for every run from the pen's X.
            float available = this.bounds.Right - position.X;

            // 换行
            if (xs.Kind == RunKind.NewLine)
            {
                // A NewLine box covers the full width at the current Y. Y then advances by the
                // tallest run on the line, or by the NewLine's own height if the line was empty.
                // For example, runs 18 and 24 px high followed by a NewLine advance Y by 24.
                xs.bounds = new RectangleF(this.bounds.X, position.Y, this.bounds.Width, xs.size.Height);
                position.X = this.bounds.X;
                position.Y += (lineHeight == float.MinValue) ? xs.size.Height : lineHeight;
                lineHeight = float.MinValue;
                continue;
            }

            // 空格
            if (xs.Kind == RunKind.Space)
            {
                if (xs.size.Width < available)
                {
                    xs.bounds.Location = position;
                    xs.bounds.Size = xs.size;
                    position.X += xs.size.Width;
                }
                else
                {
                    xs.size.Width = available;
                    xs.bounds.Location = position;
                    xs.bounds.Size = xs.size;
                    position.X = this.bounds.X;
                    position.Y += (lineHeight == float.MinValue) ? this.m_fontLineSpacing : lineHeight;
                    lineHeight = float.MinValue;
                }
                continue;
            }

            if (xs.Kind != RunKind.Text)
            {
                continue;
            }

            TextRun previous = null;
            if (i > 0)
            {
                previous = (TextRun)strings[i - 1];
            }

            if (previous != null && previous.Kind == RunKind.Space)
            {
                if (xs.size.Width <= available)
                {
                    // 计算紧接着的文本的总宽度
                    float wordWidth = xs.size.Width;
                    int end = i + 1;
                    while (end < strings.Count)
                    {
                        TextRun next = (TextRun)strings[end];
                        if (next.Kind != RunKind.Text)
                        {
                            break;
                        }
                        wordWidth += next.size.Width;
                        if (wordWidth > available)
                        {
                            break;
                        }
                        end++;
                    }

                    if (wordWidth < available)
                    {
                        while (i < end)
                        {
                            TextRun part = (TextRun)strings[i];
                            part.bounds.Location = position;
                            part.bounds.Size = part.size;
                            if (lineHeight < part.size.Height)
                            {
                                lineHeight = part.size.Height;
                            }
                            position.X += part.size.Width;
                            i++;
                        }
                        i--;
                    }
                    else if (wordWidth == available)
                    {
                        TextRun last = null;
                        while (i < end)
                        {
                            last = (TextRun)strings[i];
                            last.bounds.Location = position;
                            last.bounds.Size = last.size;
                            if (lineHeight < last.size.Height)
                            {
                                lineHeight = last.size.Height;
                            }
                            position.X += last.size.Width;
                            i++;
                        }
                        i--;
                        position.Y += last.size.Height;
                        lineHeight = float.MinValue;
                    }
                    else
                    {
                        while (i < end)
                        {
                            TextRun part = (TextRun)strings[i];
                            available -= part.size.Width;

                            if (available < 0f)
                            {
                                if (position.X != this.bounds.X)
                                {
                                    position.X = this.bounds.X;
                                    position.Y += (lineHeight == float.MinValue) ? this.m_fontLineSpacing : lineHeight;
                                    lineHeight = float.MinValue;
                                    break;
                                }

                                string[] parts = SplitAtWidth(part.Content, this.bounds.Width, part.Font);
                                TextRun head = new TextRun(parts[0], part.Font, part.Color, RunKind.Text);
                                head.bounds = new RectangleF(position, new SizeF(available, part.size.Height));
                                head.size = head.bounds.Size;
                                strings.Insert(i, head);
                                part.Content = parts[1];
                                part.size = GetSizeF(part.Content, part.Font);
                                if (lineHeight < part.size.Height)
                                {
                                    lineHeight = part.size.Height;
                                }
                                position.X = this.bounds.X;
                                position.Y += (lineHeight == float.MinValue) ? this.m_fontLineSpacing : lineHeight;
                                lineHeight = float.MinValue;
                            }

                            part.bounds.Location = position;
                            part.bounds.Size = part.size;
                            if (lineHeight < part.size.Height)
                            {
                                lineHeight = part.size.Height;
                            }
                            position.X += part.size.Width;
                            i++;
                        }
                    }
                }
                else
                {
                    // 放到下一行
                    position.X = this.bounds.X;
                    position.Y += (lineHeight == float.MinValue) ? this.m_fontLineSpacing : lineHeight;
                    lineHeight = xs.size.Height;
                    available = this.bounds.Right - position.X;

                    if (xs.size.Width < available)
                    {
                        xs.bounds.Location = position;
                        xs.bounds.Size = xs.size;
                        position.X += xs.size.Width;
                    }
                    else if (xs.size.Width == available)
                    {
                        xs.bounds.Location = position;
                        xs.bounds.Size = xs.size;
                        position.X = this.bounds.X;
                        position.Y += (lineHeight == float.MinValue) ? this.m_fontLineSpacing : lineHeight;
                        lineHeight = float.MinValue;
                    }
                    else
                    {
                        string[] parts = SplitAtWidth(xs.Content, available, xs.Font);
                        TextRun head = new TextRun(parts[0], xs.Font, xs.Color, RunKind.Text);
                        head.bounds = new RectangleF(position, new SizeF(available, xs.size.Height));
                        head.size = head.bounds.Size;
                        strings.Insert(i, head);
                        xs.Content = parts[1];
                        xs.size = GetSizeF(xs.Content, xs.Font);
                        if (lineHeight < xs.size.Height)
                        {
                            lineHeight = xs.size.Height;
                        }
                        position.X = this.bounds.X;
                        position.Y += (lineHeight == float.MinValue) ? this.m_fontLineSpacing : lineHeight;
                        lineHeight = float.MinValue;
                    }
                }
            }
            else
            {
                // A run narrower than the space left is placed at the pen and X advances. An exact
                // fit also moves Y to the next line. A wider run is cut by SplitAtWidth.
                if (xs.size.Width < available)
                {
                    xs.bounds.Location = position;
                    xs.bounds.Size = xs.size;
                    if (lineHeight < xs.size.Height)
                    {
                        lineHeight = xs.size.Height;
                    }
                    position.X += xs.size.Width;
                }
                else if (xs.size.Width == available)
                {
                    xs.bounds.Location = position;
                    xs.bounds.Size = xs.size;
                    if (lineHeight < xs.size.Height)
                    {
                        lineHeight = xs.size.Height;
                    }
                    position.X += xs.size.Width;
                    position.Y += (lineHeight == float.MinValue) ? this.m_fontLineSpacing : lineHeight;
                    lineHeight = float.MinValue;
                }
                else
                {
                    // 拆分字符串
                    string[] parts = SplitAtWidth(xs.Content, available, xs.Font);
                    // The head takes all of the remaining width as its box and is inserted at i,
                    // pushing the shortened run to i+1. The loop's i++ then revisits that run on
                    // the new line with the full width. For example, with bounds 100 wide and the
                    // pen at 70, a 50-wide run leaves a head in the 30 px, and the rest wraps and
                    // is split again if still too wide.
                    TextRun head = new TextRun(parts[0], xs.Font, xs.Color, RunKind.Text);
                    head.bounds = new RectangleF(position, new SizeF(available, xs.size.Height));
                    head.size = head.bounds.Size;
                    strings.Insert(i, head);
                    xs.Content = parts[1];
                    xs.size = GetSizeF(xs.Content, xs.Font);
                    if (lineHeight < xs.size.Height)
                    {
                        lineHeight = xs.size.Height;
                    }
                    // The advance uses lineHeight, which already includes the remainder's freshly
                    // measured height.
                    position.X = this.bounds.X;
                    position.Y += (lineHeight == float.MinValue) ? this.m_fontLineSpacing : lineHeight;
                    lineHeight = float.MinValue;
                }
            }
        }
    }

    /// <summary>
    /// 水平对齐
    /// </summary>
    /// <param name="strings"></param>
    /// <param name="center">是否居中，否则靠右</param>
    private void HorizontalAlign(ArrayList strings, bool center)
    {
        // Lines are found by a rise in bounds.Y: when a run sits lower than the one before, the
        // runs from lineStart up to it form a finished line. The offset is bounds.Width minus the
        // line width when right-aligning, or half that when centring. For example, a 120-wide line
        // in 200 shifts by 80 or 40.
        int lineStart = 0;
        float lineTop = float.MaxValue;
        float lineWidth = 0f;

        for (int i = 0; i < strings.Count; i++)
        {
            TextRun xs = (TextRun)strings[i];
            // NewLine runs are skipped, so their full-width boxes neither end a line nor add to
            // its width.
            if (xs.Kind == RunKind.NewLine)
            {
                continue;
            }

            // 新的一行，对齐上一行
            if (xs.bounds.Y > lineTop)
            {
                // 去掉行尾空格的宽度
                for (int j = i - 1; j > lineStart; j--)
                {
                    // Space runs at the end of the line are taken off its width, and the scan
                    // stops at the first Text run from the end.
                    TextRun tail = (TextRun)strings[j];
                    if (tail.Kind == RunKind.Text)
                    {
                        break;
                    }
                    if (tail.Kind == RunKind.Space)
                    {
                        lineWidth -= tail.size.Width;
                    }
                }

                float offset = 0f;
                if (!center)
                {
                    offset = this.bounds.Width - lineWidth;
                }
                else
                {
                    offset = (this.bounds.Width - lineWidth) / 2f;
                }

                for (int j = lineStart; j < i; j++)
                {
                    TextRun run = (TextRun)strings[j];
                    // Only Text runs move; NewLine runs keep the bounds WrapLines gave them.
                    if (run.Kind == RunKind.Text)
                    {
                        run.bounds.X += offset;
                    }
                }

                lineWidth = 0f;
                lineStart = i;
            }

            lineWidth += xs.size.Width;
            lineTop = xs.bounds.Y;
        }

        // 最后一行
        for (int j = strings.Count - 1; j > lineStart; j--)
        {
            // The final line has no lower run to trigger the flush inside the loop, so it is
            // trimmed and shifted here in the same way.
            TextRun tail = (TextRun)strings[j];
            if (tail.Kind == RunKind.Text)
            {
                break;
            }
            if (tail.Kind == RunKind.Space)
            {
                lineWidth -= tail.size.Width;
            }
        }

        float lastOffset = 0f;
        if (!center)
        {
            lastOffset = this.bounds.Width - lineWidth;
        }
        else
        {
            lastOffset = (this.bounds.Width - lineWidth) / 2f;
        }

        for (int j = lineStart; j < strings.Count; j++)
        {
            TextRun run = (TextRun)strings[j];
            if (run.Kind == RunKind.Text)
            {
                run.bounds.X += lastOffset;
            }
        }
    }

    /// <summary>
    /// 垂直对齐
    /// </summary>
    /// <param name="strings"></param>
    /// <param name="center">是否居中，否则靠下</param>
    private void VerticalAlign(ArrayList strings, bool center)
    {
        // Walks the runs backwards and sums line heights. Within a wrapped stretch, a drop in
        // bounds.Y closes a line and adds its tallest run. A NewLine adds the line that follows
        // it, or m_fontLineSpacing when the next run is not Text.
        float lineHeight = float.MinValue;
        float lineTop = float.MinValue;
        float totalHeight = 0f;

        for (int i = strings.Count - 1; i >= 0; i--)
        {
            TextRun xs = (TextRun)strings[i];

            if (xs.Kind == RunKind.NewLine)
            {
                if (i < strings.Count - 1)
                {
                    if (((TextRun)strings[i + 1]).Kind != RunKind.Text)
                    {
                        totalHeight += this.m_fontLineSpacing;
                    }
                    else
                    {
                        totalHeight += lineHeight;
                    }
                }

                lineHeight = float.MinValue;
                lineTop = float.MinValue;
                continue;
            }

            if (xs.Kind != RunKind.Text)
            {
                continue;
            }

            if (xs.bounds.Y < lineTop)
            {
                totalHeight += lineHeight;
                lineHeight = float.MinValue;
            }

            lineTop = xs.bounds.Y;
            if (xs.size.Height > lineHeight)
            {
                lineHeight = xs.size.Height;
            }
        }

        // The topmost stretch has no NewLine above it, so its height is added here if any text run
        // was seen since the last reset.
        if (lineHeight != float.MinValue)
        {
            totalHeight += lineHeight;
        }

        // The offset is bounds.Height minus the total when aligning to the bottom, or half that
        // when centring. For example, two 24 px lines in 300 shift by 252 or 126.
        float offset;
        if (!center)
        {
            offset = this.bounds.Height - totalHeight;
        }
        else
        {
            offset = (this.bounds.Height - totalHeight) / 2f;
        }

        // Only Text runs move. If the text is taller than bounds, the offset is negative and the
        // text moves up past bounds.Top.
        for (int i = strings.Count - 1; i >= 0; i--)
        {
            TextRun xs = (TextRun)strings[i];
            if (xs.Kind == RunKind.Text)
            {
                xs.bounds.Y += offset;
            }
        }
    }

    /// <summary>
    /// 同一行的文本按基线对齐
    /// </summary>
    /// <param name="strings"></param>
    private void AlignBaselines(ArrayList strings)
    {
        // Within each line, again found by a rise in bounds.Y, runs of differing heights are
        // aligned to the tallest run. Each other Text run moves down by (tallestAscent - runAscent
        // - leading) * m_scaleV. For example, ascents of 30 and 18 with a leading of 2 and scale 1
        // move the smaller run down 10.
        int lineStart = 0;
        float minHeight = float.MaxValue;
        float maxHeight = float.MinValue;
        float lineTop = float.MaxValue;
        TextRun tallest = null;

        for (int i = 0; i < strings.Count; i++)
        {
            TextRun xs = (TextRun)strings[i];
            if (xs.Kind != RunKind.Text)
            {
                continue;
            }

            // Equal minimum and maximum mean every run on the line has the same height, so that
            // line is left as it is.
            if (xs.bounds.Y > lineTop)
            {
                if (minHeight != maxHeight)
                {
                    Font font = tallest.Font;
                    float fontHeight = GetLineSpacingWidth(font);
                    float ascent = fontHeight * font.FontFamily.GetCellAscent(font.Style) / font.FontFamily.GetEmHeight(font.Style);
                    float descent = fontHeight * font.FontFamily.GetCellDescent(font.Style) / font.FontFamily.GetEmHeight(font.Style);
                    float spacing = fontHeight * font.FontFamily.GetLineSpacing(font.Style) / font.FontFamily.GetEmHeight(font.Style);
                    float leading = spacing - ascent - descent;

                    for (int j = lineStart; j < i; j++)
                    {
                        TextRun run = (TextRun)strings[j];
                        // The tallest run is the reference for the line and stays where it is.
                        if (run.Kind != RunKind.Text || ReferenceEquals(run, tallest))
                        {
                            continue;
                        }

                        Font runFont = run.Font;
                        float runAscent = GetLineSpacingWidth(runFont) * runFont.FontFamily.GetCellAscent(runFont.Style) / runFont.FontFamily.GetEmHeight(runFont.Style);
                        run.bounds.Y += (ascent - runAscent - leading) * this.m_scaleV;
                    }
                }

                lineStart = i;
                minHeight = float.MaxValue;
                maxHeight = float.MinValue;
            }

            lineTop = xs.bounds.Y;

            if (xs.size.Height < minHeight)
            {
                minHeight = xs.size.Height;
            }

            if (xs.size.Height > maxHeight)
            {
                maxHeight = xs.size.Height;
                tallest = xs;
            }
        }

        // 最后一行
        if (minHeight == maxHeight || minHeight == float.MaxValue || maxHeight == float.MinValue || tallest == null)
        {
            // The last line is aligned after the loop; these checks also return early when no text
            // run was seen or all heights match.
            return;
        }

        Font lastFont = tallest.Font;
        float lastFontHeight = GetLineSpacingWidth(lastFont);
        float lastAscent = lastFontHeight * lastFont.FontFamily.GetCellAscent(lastFont.Style) / lastFont.FontFamily.GetEmHeight(lastFont.Style);
        float lastDescent = lastFontHeight * lastFont.FontFamily.GetCellDescent(lastFont.Style) / lastFont.FontFamily.GetEmHeight(lastFont.Style);
        float lastSpacing = lastFontHeight * lastFont.FontFamily.GetLineSpacing(lastFont.Style) / lastFont.FontFamily.GetEmHeight(lastFont.Style);
        float lastLeading = lastSpacing - lastAscent - lastDescent;

        for (int j = lineStart; j < strings.Count; j++)
        {
            TextRun run = (TextRun)strings[j];
            if (run.Kind != RunKind.Text || ReferenceEquals(run, tallest))
            {
                continue;
            }

            Font runFont = run.Font;
            float runAscent = GetLineSpacingWidth(runFont) * runFont.FontFamily.GetCellAscent(runFont.Style) / runFont.FontFamily.GetEmHeight(runFont.Style);
            run.bounds.Y += (lastAscent - runAscent - lastLeading) * this.m_scaleV;
        }
    }

    /// <summary>
    /// 按宽度拆分字符串，返回放得下的部分和剩余部分
    /// </summary>
    /// <param name="text"></param>
    /// <param name="width"></param>
    /// <param name="font"></param>
    /// <returns></returns>
    private string[] SplitAtWidth(string text, float width, Font font)
    {
        // Null or empty text yields two empty strings. A single character is returned whole as the
        // head with an empty remainder, whatever its width.
        if (text == null || text.Length < 1)
        {
            return new string[] { "", "" };
        }

        string[] str = new string[2];

        if (text.Length == 1)
        {
            return new string[] { text, "" };
        }

        // 从字符串的头一个字符开始判断
        for (int j = 1; j <= text.Length; j++)
        {
            // 取出一个字符串
            string sub = text.Substring(0, j);
            // Prefixes grow by one character and are measured until one exceeds width; the head is
            // the prefix just before that.
            SizeF sub_size = GetSizeF(sub, font);

            // 是否大于列宽
            if (sub_size.Width > width)
            {
                str[0] = text.Substring(0, j - 1);
                str[1] = text.Substring((j - 2 > 0) ? j - 2 : (j - 1));
                return str;
            }
        }

        return str;
    }

    /// <summary>
    /// 获得文字所要的长度
    /// </summary>
    /// <param name="s"></param>
    /// <param name="font"></param>
    /// <returns></returns>
    private SizeF GetSizeF(string s, Font font)
    {
        // The layout area is effectively unbounded, so the measurer does not wrap the text.
        SizeF size = GetSizeF(this.painter, s, font, new SizeF(int.MaxValue, int.MaxValue));
        return size;
    }

    /// <summary>
    /// 获得字的范围
    /// </summary>
    /// <param name="painter"></param>
    /// <param name="text"></param>
    /// <param name="font"></param>
    /// <param name="layoutArea"></param>
    /// <returns></returns>
    private SizeF GetSizeF(ITextPainter painter, string text, Font font, SizeF layoutArea)
    {
        // 计算行的高度
        int lineSpacing = (int)Math.Ceiling(painter.Measurer.GetLineSpacing(font));

        // Null or empty text gets zero width and the font's line spacing, rounded up, as its
        // height.
        if (text == null)
        {
            return new SizeF(0, lineSpacing);
        }

        if (text.Length == 0)
        {
            return new SizeF(0, lineSpacing);
        }

        // Text containing a CJK Unified Ideograph takes this branch and is measured with trailing
        // spaces included.
        Regex regex = new Regex("\\p{IsCJKUnifiedIdeographs}");
        if (regex.IsMatch(text) || regex.IsMatch(text.Substring(text.Length - 1)))
        {
            SizeF size = painter.MeasureString(text, font, new PointF(0, 0), new StringFormat(StringFormatFlags.MeasureTrailingSpaces));
            // A result taller than 1.5 times the line spacing is returned as measured.
            if (size.Height > lineSpacing * 1.5f)
            {
                return size;
            }

            // Otherwise the text is padded with a space on each side, and the width of two single
            // spaces is subtracted from the padded width. For example, 62 minus 2 × 6 gives 50.
            string empty = " ";
            string padded = empty + text + empty;
            SizeF maxSize = new SizeF(int.MaxValue, int.MaxValue);
            SizeF size_empty = GetSizeF(painter, empty, font, maxSize);
            SizeF text_size = GetSizeF(painter, padded, font, maxSize);

            float width;
            if (text_size.Width - 2 * size_empty.Width > 0)
            {
                width = text_size.Width - 2 * size_empty.Width;
            }
            else
            {
                // A non-positive difference falls back to one fifth of the line spacing; a 20 px
                // spacing gives 4.
                width = lineSpacing / 5f;
            }

            return new SizeF(width, size.Height);
        }

        // Non-CJK text is measured typographically with trailing spaces included. Its width is
        // then refined by drawing into a bitmap and scanning for inked pixels.
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
        SizeF measured = painter.MeasureString(text, font, layoutArea, format);
        bool appended = false;

        // For a single-line result, a space is appended and the area widened by one line spacing;
        // appended then selects the two-pass scan below.
        if (measured.Height < lineSpacing * 1.5f)
        {
            text += " ";
            layoutArea.Width += lineSpacing;
            measured = painter.MeasureString(text, font, layoutArea, format);
            appended = true;
        }

        // A height under one pixel, or a width under one pixel, skips the pixel scan and returns
        // the measured size.
        int height = (int)Math.Ceiling(measured.Height);
        if (height < 1)
        {
            return measured;
        }

        if (measured.Width < 1f)
        {
            return measured;
        }

        // The bitmap is a tenth of the measured width, at least 10 px wide. Text is drawn so its
        // right end meets the bitmap's right edge, so only its rightmost part lands inside where
        // the scan can find it.
        int bitmapWidth = (int)(measured.Width * 0.1);
        if (bitmapWidth < 10)
        {
            bitmapWidth = 10;
        }

        Bitmap bmp = new Bitmap(bitmapWidth, height);
        Graphics g = Graphics.FromImage(bmp);
        // Starts at the measured width rounded up; the scans below lower it by one per column
        // visited.
        float pixelWidth = (int)Math.Ceiling(measured.Width);

        if (appended)
        {
            // 比较多加一个空格后的右边界
            float drawnWidth = pixelWidth;
            g.Clear(Color.White);
            g.DrawString(text, font, Brushes.Black, bitmapWidth - drawnWidth, 0f, format);

            // Only the row at half the line spacing is sampled. drawnWidth drops by one for each
            // column visited from the right, including the first inked one.
            for (int x = bitmapWidth - 1; x >= 0; x--)
            {
                drawnWidth--;
                if (bmp.GetPixel(x, lineSpacing / 2).R != 255)
                {
                    break;
                }
            }

            // A second space is appended and the same scan repeated, giving a width for the string
            // with one more space.
            text += " ";
            SizeF spacedSize = painter.MeasureString(text, font, layoutArea, format);
            int spacedBitmapWidth = (int)(measured.Width * 0.1);
            if (spacedBitmapWidth < 10)
            {
                spacedBitmapWidth = 10;
            }

            float spacedWidth = (int)Math.Ceiling(spacedSize.Width);
            g.Clear(Color.White);
            g.DrawString(text, font, Brushes.Black, spacedBitmapWidth - spacedWidth, 0f, format);

            for (int x = spacedBitmapWidth - 1; x >= 0; x--)
            {
                spacedWidth--;
                if (bmp.GetPixel(x, lineSpacing / 2).R != 255)
                {
                    break;
                }
            }

            // The result is drawnWidth minus half the gap between the two scans; for example, 50
            // and 56 give 47.
            pixelWidth = drawnWidth - (spacedWidth - drawnWidth) / 2f;
        }
        else
        {
            // 从右向左查找第一个有像素的列
            g.Clear(Color.White);
            // Without the appended space, every row of each column is checked from the right edge.
            // The final ++ gives back the inked column, so measured width 40 with 3 blank columns
            // on the right gives 37.
            RectangleF rect = new RectangleF(bitmapWidth - pixelWidth, 0f, pixelWidth, height);
            g.DrawString(text, font, Brushes.Black, rect, format);

            for (int x = bitmapWidth - 1; x >= 0; x--)
            {
                pixelWidth--;
                bool found = false;
                for (int y = 0; y < height; y++)
                {
                    if (bmp.GetPixel(x, y).R != 255)
                    {
                        found = true;
                        break;
                    }
                }

                if (found)
                {
                    pixelWidth++;
                    break;
                }
            }
        }

        if (bmp != null)
        {
            bmp.Dispose();
        }

        if (g != null)
        {
            g.Dispose();
        }

        // The scanned width is paired with the rounded-up height, so heights from this path are
        // whole pixels.
        return new SizeF(pixelWidth, height);
    }

    /// <summary>
    /// 获得行距
    /// </summary>
    /// <param name="font"></param>
    /// <returns></returns>
    private float GetLineSpacingWidth(Font font)
    {
        // The measurer's line spacing for the font, rounded up to whole pixels. Draw and
        // AlignBaselines scale design-unit metrics by it.
        return (int)Math.Ceiling(this.painter.Measurer.GetLineSpacing(font));
    }

    /// <summary>
    /// 绘制范围是否有效
    /// </summary>
    /// <returns></returns>
    private bool IsDrawBitmapInfo()
    {
        // Both width and height must be positive; Layout checks this before it measures anything.
        return this.bounds.Width > 0f && this.bounds.Height > 0f;
    }
    #endregion

    #endregion
}
