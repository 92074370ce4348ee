/*
 * Holds an ordered list of binary blocks and a list of paragraphs, with exact-type lookups over
 * the blocks and text assembly over the paragraphs. EnsureStructure uses those lookups to insert
 * missing Hyperlink, Effect2 and Chart blocks when a TextRun exists and none of seven other block
 * types do. When the paragraphs then yield no text, it calls apyn and amtg on existing Effect2 and
 * Chart blocks and rebuilds the paragraphs by splitting the TextRun's ajxj string on carriage
 * returns.
 */
using System;
using System.Collections;
using System.Text;

internal class TextContent
{
    private CommandGroup owner;

    /// <summary>
    /// Order matters here, because inserts are placed relative to Image2, TextRun, Hyperlink and
    /// Header positions; the foreach loops cast every entry to BinaryBlock.
    /// </summary>
    internal ArrayList Elements = new ArrayList();
    internal ParagraphList2 Paragraphs = new ParagraphList2();

    public TextContent()
    {
    }

    internal CommandGroup Owner
    {
        get { return owner; }
        set { owner = value; }
    }

    /// <summary>
    /// Returns null instead of an empty list when nothing matches, so callers must test for null.
    /// </summary>
    internal ArrayList FindAllMatching(ItemFilter filter)
    {
        ArrayList result = new ArrayList();
        foreach (BinaryBlock item in Elements)
        {
            if (filter.__n5feceb66ffc86f38d952786c(item))
            {
                result.Add(item);
            }
        }
        if (result.Count == 0)
        {
            return null;
        }
        return result;
    }

    /// <summary>
    /// Compares exact runtime types, so an instance of a subclass of type does not match.
    /// </summary>
    internal BinaryBlock FindFirstOfType(Type type)
    {
        foreach (BinaryBlock item in Elements)
        {
            if (item.GetType() == type)
            {
                return item;
            }
        }
        return null;
    }

    internal int IndexOfType(Type type)
    {
        for (int index = 0; index < Elements.Count; index++)
        {
            if (Elements[index].GetType() == type)
            {
                return index;
            }
        }
        return -1;
    }

    /// <summary>
    /// Joins each paragraph's pmw result with one '\r' between paragraphs and none at the end; two
    /// paragraphs "a" and "b" give "a\rb", and no paragraphs give "".
    /// </summary>
    internal string GetText()
    {
        string text = "";
        for (int index = 0; index < Paragraphs.Count; index++)
        {
            if (index > 0)
            {
                text += '\r';
            }
            text += Paragraphs.avty(index).pmw();
        }
        return text;
    }

    internal string ToDisplayString()
    {
        StringBuilder builder = new StringBuilder();
        for (int index = 0; index < Paragraphs.Count; index++)
        {
            if (index > 0)
            {
                builder.Append('\r');
            }
            // Each run whose aihf passes the gjt check adds its aiha text; any other run adds a
            // single '*'.
            foreach (LineFormat4 run in Paragraphs.avty(index).pnj())
            {
                if (FontStyle2.gjt(run.aihf(), null))
                {
                    builder.Append(run.aiha());
                }
                else
                {
                    builder.Append('*');
                }
            }
        }
        return builder.ToString();
    }

    internal static string GetRunText(LineFormat4 run)
    {
        if (!FontStyle2.gju(run.aihf(), null))
        {
            return run.aiha();
        }
        // Otherwise a fixed string from b is returned in place of the run's text.
        return Spire.Presentation.Collections.TextLineFormatCollection.b("⫿", 4);
    }

    /// <summary>
    /// Applies the same per-run rule as ToDisplayString to a single paragraph, with no separators.
    /// </summary>
    internal static string GetParagraphText(Paragraph paragraph)
    {
        StringBuilder builder = new StringBuilder();
        foreach (LineFormat4 run in paragraph.pnj())
        {
            if (FontStyle2.gjt(run.aihf(), null))
            {
                builder.Append(run.aiha());
            }
            else
            {
                builder.Append('*');
            }
        }
        return builder.ToString();
    }

    internal void EnsureStructure()
    {
        // Block repair runs only when a TextRun is present and none of these seven types are.
        if (FindFirstOfType(typeof(Shadow)) == null
            && FindFirstOfType(typeof(Bookmark)) == null
            && FindFirstOfType(typeof(Footnote)) == null
            && FindFirstOfType(typeof(Tag)) == null
            && FindFirstOfType(typeof(Endnote)) == null
            && FindFirstOfType(typeof(Comment2)) == null
            && FindFirstOfType(typeof(Footer)) == null
            && FindFirstOfType(typeof(TextRun)) != null)
        {
            if (FindFirstOfType(typeof(Hyperlink)) == null)
            {
                if (FindFirstOfType(typeof(Image2)) != null)
                {
                    // A TextRun is present at this point, so the list is non-empty and index 1 is
                    // valid.
                    Elements.Insert(1, new Hyperlink(this));
                }
                else
                {
                    Elements.Insert(0, new Hyperlink(this));
                }
            }

            if (FindFirstOfType(typeof(Effect2)) == null)
            {
                // IndexOfType cannot return -1 here because a TextRun was found, so Effect2 lands
                // directly after it.
                Elements.Insert(IndexOfType(typeof(TextRun)) + 1, new Effect2(this));
            }

            if (FindFirstOfType(typeof(Chart)) == null)
            {
                if (FindFirstOfType(typeof(Header)) != null)
                {
                    // Inserting at the Header's index places Chart before it and shifts the Header
                    // one place right.
                    Elements.Insert(IndexOfType(typeof(Header)), new Chart(this));
                }
                else
                {
                    Elements.Add(new Chart(this));
                }
            }
        }

        // Everything below runs only when the paragraphs produce empty text.
        if (GetText().Length != 0)
        {
            return;
        }

        char[] separators = new char[] { '\r' };
        TextRun textRun = (TextRun)FindFirstOfType(typeof(TextRun));
        // The owner's first adcf entry is cast to TextContent, so a different type there would
        // throw.
        if (textRun == null
            && FindFirstOfType(typeof(Shadow)) == null
            && FindFirstOfType(typeof(Hyperlink)) != null
            && owner != null
            && ((TextContent)owner.adcf[0]).FindFirstOfType(typeof(Image2)) == null)
        {
            Elements.Insert(IndexOfType(typeof(Hyperlink)) + 1, new TextRun(this));
            textRun = (TextRun)FindFirstOfType(typeof(TextRun));
        }

        Effect2 effect = (Effect2)FindFirstOfType(typeof(Effect2));
        if (effect != null)
        {
            effect.apyn();
        }

        Chart chart = (Chart)FindFirstOfType(typeof(Chart));
        if (chart != null)
        {
            chart.amtg();
        }

        // Paragraphs are rebuilt only when none exist and the TextRun's ajxj is non-null.
        if (Paragraphs.Count != 0 || textRun == null || textRun.ajxj() == null)
        {
            return;
        }

        string remaining = textRun.ajxj();
        int position;
        Paragraph paragraph;
        // "ab\rc\r" yields paragraphs "ab", "c" and a final empty one, because the remainder after
        // the loop always becomes the last paragraph.
        while ((position = remaining.IndexOfAny(separators)) > -1)
        {
            paragraph = new Paragraph(0);
            paragraph.pnj().tme(new LineFormat4(remaining.Substring(0, position), 0));
            Paragraphs.avtz(paragraph);
            remaining = remaining.Substring(position + 1);
        }
        paragraph = new Paragraph(0);
        paragraph.pnj().tme(new LineFormat4(remaining, 0));
        Paragraphs.avtz(paragraph);
    }
}
