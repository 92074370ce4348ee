/*
 * Converts between a markup element's space-separated attribute lists and six in-memory lists:
 * keywords and symbol kinds, mapped through name tables, plus three integer lists and a boolean
 * flag list. Read clears each list before refilling it, so reading twice does not accumulate
 * entries, and Write rebuilds every attribute from the current list contents. Both hand off to the
 * base codec's Read or Write only after their own attributes are done.
 */
using System;
using System.Collections;

internal class KeywordListCodec : CodecBase
{
    internal ArrayList Keywords = new ArrayList();
    internal ArrayList Numbers = new ArrayList();
    internal ArrayList Flags = new ArrayList();
    internal ArrayList Symbols = new ArrayList();
    internal ArrayList Indices = new ArrayList();
    internal ArrayList Offsets = new ArrayList();
    internal string FooterText = "";
    internal string HeaderText = "";
    /// <summary>
    /// A name's position in this table is its SymbolKind value: Read maps name to value with
    /// IndexOf and Write maps back with NameAt, so the order must match the enum.
    /// </summary>
    private static readonly ColorSchemeData SymbolNames = new ColorSchemeData(new string[] {
        "",
        "",
        "",
        "",
        "",
        "",
        "",
        "",
        "",
        ""
        });
    /// <summary>
    /// Same positional mapping as SymbolNames, but for Keyword values.
    /// </summary>
    private static readonly ColorSchemeData KeywordNames = new ColorSchemeData(new string[] {
        "",
        "",
        "",
        "",
        "",
        "",
        "",
        "",
        "",
        "",
        "",
        "",
        ""
        });
    internal KeywordListCodec()
    {
    }
    /// <summary>
    /// Fills every list from the element straight away.
    /// </summary>
    internal KeywordListCodec(MarkupElement element)
    {
        Read(element);
    }
    internal override void Read(MarkupElement element)
    {
        HeaderText = element.GetAttribute("", "", "");
        FooterText = element.GetAttribute("", "", "");
        Keywords.Clear();
        // Splitting on single spaces yields empty entries for doubled, leading or trailing spaces,
        // which the length check skips; for example "a  b" splits into "a", "" and "b", and only
        // two keywords are added.
        string[] keywordParts = element.GetAttribute("", "", "").Split(new char[]{' '});
        for (int i = 0; i < keywordParts.Length; i++)
        {
            string part = keywordParts[i];
            if (part.Length == 0)
                continue;
            // The keyword's value is its position in KeywordNames.
            Keywords.Add((Keyword)KeywordNames.IndexOf(part));
        }
        Symbols.Clear();
        string[] symbolParts = element.GetAttribute("", "", "").Split(new char[]{' '});
        for (int i = 0; i < symbolParts.Length; i++)
        {
            string part = symbolParts[i];
            if (part.Length == 0)
                continue;
            Symbols.Add((SymbolKind)SymbolNames.IndexOf(part));
        }
        Numbers.Clear();
        string[] numberParts = element.GetAttribute("", "", "").Split(new char[]{' '});
        for (int i = 0; i < numberParts.Length; i++)
        {
            string part = numberParts[i];
            if (part.Length == 0)
                continue;
            // int.Parse throws on non-numeric or out-of-range text, leaving this list partly
            // filled and the later lists not yet cleared.
            Numbers.Add(int.Parse(part));
        }
        Indices.Clear();
        string[] indexParts = element.GetAttribute("", "", "").Split(new char[]{' '});
        for (int i = 0; i < indexParts.Length; i++)
        {
            string part = indexParts[i];
            if (part.Length == 0)
                continue;
            Indices.Add(int.Parse(part));
        }
        Offsets.Clear();
        string[] offsetParts = element.GetAttribute("", "", "").Split(new char[]{' '});
        for (int i = 0; i < offsetParts.Length; i++)
        {
            string part = offsetParts[i];
            if (part.Length == 0)
                continue;
            Offsets.Add(int.Parse(part));
        }
        Flags.Clear();
        string[] flagParts = element.GetAttribute("", "", "").Split(new char[]{' '});
        for (int i = 0; i < flagParts.Length; i++)
        {
            string part = flagParts[i];
            if (part.Length == 0)
                continue;
            // Each non-empty entry counts as true unless it equals one of the four compared
            // spellings.
            bool flag = true;
            if (part == "" || part == "" || part == "" || part == "")
                flag = false;
            Flags.Add(flag);
        }
        // The base reader runs only after all six lists are rebuilt.
        base.Read(element);
    }
    internal override void Write(MarkupElement element)
    {
        string keywordText = "";
        foreach (Keyword keyword in Keywords)
            keywordText = keywordText + KeywordNames.NameAt((int)keyword) + ' ';
        element.SetAttribute("", "", HeaderText, "");
        element.SetAttribute("", "", FooterText, "");
        keywordText = keywordText.Trim();
        element.SetAttribute("", "", keywordText, "");
        string symbolText = "";
        // SymbolKind.None entries are skipped, so reading this output back gives a shorter Symbols
        // list than was written.
        foreach (SymbolKind symbol in Symbols)
            if (symbol != SymbolKind.None)
                symbolText = symbolText + SymbolNames.NameAt((int)symbol) + ' ';
        symbolText = symbolText.Trim();
        element.SetAttribute("", "", symbolText, "");
        string numberText = "";
        foreach (int number in Numbers)
            numberText = numberText + number.ToString() + ' ';
        numberText = numberText.Trim();
        element.SetAttribute("", "", numberText, "");
        string indexText = "";
        foreach (int index in Indices)
            indexText = indexText + index.ToString() + ' ';
        indexText = indexText.Trim();
        element.SetAttribute("", "", indexText, "");
        string offsetText = "";
        foreach (int offset in Offsets)
            offsetText = offsetText + offset.ToString() + ' ';
        offsetText = offsetText.Trim();
        element.SetAttribute("", "", offsetText, "");
        string flagText = "";
        // Each flag is written as one of two fixed spellings, separated by spaces like the other
        // lists.
        foreach (bool flag in Flags)
            if (flag)
                flagText = flagText + "" + ' ';
            else
                flagText = flagText + "" + ' ';
        flagText = flagText.Trim();
        element.SetAttribute("", "", flagText, "");
        // The base writer runs after this class's attributes are set.
        base.Write(element);
    }
}
