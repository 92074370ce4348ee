/*
 * Converts shape geometry between markup elements and in-memory arrays. WriteGroups and WriteItems
 * rewrite lists from Commands and Entries, BuildItems and CollectNames read lists back, and
 * WriteShapes writes the named formula terms. Values travel as long codes: ParseOffset turns
 * attribute text into a code, registering new terms in the shared names dictionary and guides
 * list, and FormatValue turns a code back into text. CollectNames seeds the names that BuildItems
 * and ParseOffset resolve against. Each writer clears its list element before refilling it, or
 * removes the element when there is nothing to write.
 */
using System;
using System.Collections;
using System.Xml;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal partial class ShapeGeometry2 {
    /// <summary>
    /// Writes Commands under parent. A null or empty array removes the list element, so stale
    /// markup does not survive. Otherwise each handle becomes one item element with six formatted
    /// values and a child position element holding X and Y.
    /// </summary>
    internal void WriteGroups(MarkupElement parent) {
        MarkupElement list = null;
        ShapeGeometry2.FillStyle handle = default(ShapeGeometry2.FillStyle);
        MarkupElement item;
        ShapeGeometry2.FillStyle[] handles;
        int index;
        string ns = Res.GradientStopDataCollection_GradientStop.ToString();
        MarkupElement position;
        if (this.Commands == null) {
            parent.RemoveElement(Res.GradientStopDataCollection_GradientStop.ToString(), ns);
        }
        else {
            if (this.Commands.Length == 0) {
                parent.RemoveElement(Res.GradientStopDataCollection_GradientStop.ToString(), ns);
            }
            else {
                handles = this.Commands;
                list = parent.EnsureElement(Res.GradientStopDataCollection_GradientStop.ToString(), ns);
                // Clearing the reused element keeps earlier children from mixing with the
                // rewritten ones.
                list.RemoveAll();
                for (index = 0; index < handles.Length; ) {
                    handle = handles[index];
                    // Both branches write the same six values, so IsPolar does not change the
                    // output shown here.
                    if (handle.IsPolar) {
                        item = list.AddElement(Res.GradientStopDataCollection_GradientStop.ToString(), ns);
                        // FormatValue turns each long code back into a number, a resource key, a
                        // guide name or an adjustment name. It reads the Attributes and
                        // Adjustments arrays, so those arrays must match the codes held by the
                        // handles.
                        item.WriteAttribute(Res.GradientStopDataCollection_GradientStop.ToString(), "", FormatValue(handle.Value1, Attributes, Adjustments));
                        item.WriteAttribute(Res.GradientStopDataCollection_GradientStop.ToString(), "", FormatValue(handle.Value2, Attributes, Adjustments));
                        item.WriteAttribute(Res.GradientStopDataCollection_GradientStop.ToString(), "", FormatValue(handle.Value3, Attributes, Adjustments));
                        item.WriteAttribute(Res.GradientStopDataCollection_GradientStop.ToString(), "", FormatValue(handle.Value4, Attributes, Adjustments));
                        item.WriteAttribute(Res.GradientStopDataCollection_GradientStop.ToString(), "", FormatValue(handle.Value5, Attributes, Adjustments));
                        item.WriteAttribute(Res.GradientStopDataCollection_GradientStop.ToString(), "", FormatValue(handle.Value6, Attributes, Adjustments));
                    }
                    else {
                        item = list.AddElement(Res.GradientStopDataCollection_GradientStop.ToString(), ns);
                        item.WriteAttribute(Res.GradientStopDataCollection_GradientStop.ToString(), "", FormatValue(handle.Value1, Attributes, Adjustments));
                        item.WriteAttribute(Res.GradientStopDataCollection_GradientStop.ToString(), "", FormatValue(handle.Value2, Attributes, Adjustments));
                        item.WriteAttribute(Res.GradientStopDataCollection_GradientStop.ToString(), "", FormatValue(handle.Value3, Attributes, Adjustments));
                        item.WriteAttribute(Res.GradientStopDataCollection_GradientStop.ToString(), "", FormatValue(handle.Value4, Attributes, Adjustments));
                        item.WriteAttribute(Res.GradientStopDataCollection_GradientStop.ToString(), "", FormatValue(handle.Value5, Attributes, Adjustments));
                        item.WriteAttribute(Res.GradientStopDataCollection_GradientStop.ToString(), "", FormatValue(handle.Value6, Attributes, Adjustments));
                    }
                    position = item.AddElement(Res.GradientStopDataCollection_GradientStop.ToString(), ns);
                    position.WriteAttribute(Res.GradientStopDataCollection_GradientStop.ToString(), "", FormatValue(handle.Position.X, Attributes, Adjustments));
                    position.WriteAttribute(Res.GradientStopDataCollection_GradientStop.ToString(), "", FormatValue(handle.Position.Y, Attributes, Adjustments));
                    index++;
                }
            }
        }
    }
    /// <summary>
    /// Reads the list back into GuideDefinition values. It returns null when the list element is
    /// absent, and an empty array when the list has no children. For each child, x and y come from
    /// its position element and the angle comes from the child itself. The raw strings are passed
    /// on together with names and guides for resolution.
    /// </summary>
    internal static ShapeGeometry2.GuideDefinition[] BuildItems(MarkupElement parent, IDictionary names, ArrayList guides) {
        ShapeGeometry2.GuideDefinition[] result = default(ShapeGeometry2.GuideDefinition[]);
        int count;
        int index;
        string ns = Res.GradientStopDataCollection_GradientStop.ToString();
        MarkupElement list = parent.FindElement(Res.GradientStopDataCollection_GradientStop.ToString(), ns);
        MarkupElement[] elements;
        MarkupElement element;
        MarkupElement position;
        string x;
        string y;
        string angle;
        if (list == null) {
            return null;
        }
        elements = list.FindElements(Res.GradientStopDataCollection_GradientStop.ToString(), ns);
        result = new ShapeGeometry2.GuideDefinition[elements.Length];
        count = 0;
        for (index = 0; index < elements.Length; index++) {
            element = elements[index];
            position = element.FindElement(Res.GradientStopDataCollection_GradientStop.ToString(), ns);
            x = position.GetAttribute(Res.GradientStopDataCollection_GradientStop.ToString(), "");
            y = position.GetAttribute(Res.GradientStopDataCollection_GradientStop.ToString(), "");
            angle = element.GetAttribute(Res.GradientStopDataCollection_GradientStop.ToString(), "");
            result[count++] = new ShapeGeometry2.GuideDefinition(x, y, angle, names, guides);
        }
        return result;
    }
    /// <summary>
    /// Mirrors BuildItems when writing Entries. Each site becomes an item element holding the
    /// angle, plus a child position element holding X and Y. A null or empty Entries array removes
    /// the list element.
    /// </summary>
    internal void WriteItems(MarkupElement parent) {
        MarkupElement list = null;
        ShapeGeometry2.GuideDefinition[] sites;
        int index;
        string ns = Res.GradientStopDataCollection_GradientStop.ToString();
        ShapeGeometry2.GuideDefinition site;
        MarkupElement item;
        MarkupElement position;
        if (this.Entries == null) {
            parent.RemoveElement(Res.GradientStopDataCollection_GradientStop.ToString(), ns);
        }
        else {
            if (this.Entries.Length == 0) {
                parent.RemoveElement(Res.GradientStopDataCollection_GradientStop.ToString(), ns);
            }
            else {
                sites = this.Entries;
                list = parent.EnsureElement(Res.GradientStopDataCollection_GradientStop.ToString(), ns);
                list.RemoveAll();
                for (index = 0; index < sites.Length; ) {
                    site = sites[index];
                    item = list.AddElement(Res.GradientStopDataCollection_GradientStop.ToString(), ns);
                    position = item.AddElement(Res.GradientStopDataCollection_GradientStop.ToString(), ns);
                    position.WriteAttribute(Res.GradientStopDataCollection_GradientStop.ToString(), "", FormatValue(site.Position.X, Attributes, Adjustments));
                    position.WriteAttribute(Res.GradientStopDataCollection_GradientStop.ToString(), "", FormatValue(site.Position.Y, Attributes, Adjustments));
                    item.WriteAttribute(Res.GradientStopDataCollection_GradientStop.ToString(), "", FormatValue(site.Angle, Attributes, Adjustments));
                    index++;
                }
            }
        }
    }
    /// <summary>
    /// Fills names with negative slots and returns the guides list, in the same order as the
    /// declared elements. Each ResourceKeys entry gets -1, -2 and so on. Declared names then get
    /// the following slots, so any name resolves while terms are still being built.
    /// </summary>
    internal static ArrayList CollectNames(MarkupElement parent, IDictionary names) {
        MarkupElement[] elements;
        ArrayList guides;
        Hashtable seen;
        string name;
        FormulaTerm guide;
        int suffix;
        string ns = Res.GradientStopDataCollection_GradientStop.ToString();
        MarkupElement list = parent.FindElement(Res.GradientStopDataCollection_GradientStop.ToString(), ns);
        string unique;
        int index;
        int count = 1;
        string[] keys = ResourceKeys;
        int keyIndex;
        for (keyIndex = 0; keyIndex < keys.Length; keyIndex++) {
            string key = keys[keyIndex];
            names[key] = -(count++);
        }
        // The resource-key entries are added even when no list exists, so lookups of those keys
        // still succeed.
        if (list == null) {
            return new ArrayList();
        }
        elements = list.FindElements(Res.GradientStopDataCollection_GradientStop.ToString(), ns);
        guides = new ArrayList(elements.Length);
        for (index = 0; index < elements.Length; index++) {
            string declared = elements[index].GetAttribute(Res.GradientStopDataCollection_GradientStop.ToString(), "");
            names[declared] = -(count++);
            // The null placeholders let guides[count] be assigned by index in the second pass.
            guides.Add(null);
        }
        count = 0;
        seen = new Hashtable();
        for (index = 0; index < elements.Length; index++) {
            MarkupElement element = elements[index];
            name = element.GetAttribute(Res.GradientStopDataCollection_GradientStop.ToString(), "");
            // Each FormulaTerm is built with the names and guides gathered so far. Entries for
            // later elements are still the temporary slots and null placeholders.
            guide = new FormulaTerm(name, element.ReadAttribute(Res.GradientStopDataCollection_GradientStop.ToString(), "", Res.GradientStopDataCollection_GradientStop.ToString()), names, guides);
            guides[count++] = guide;
            // Here count has already been incremented, so guide i gets slot -(i+12). For example,
            // the first guide gets -12, which ParseOffset encodes as -27273042329612 and
            // FormatValue maps back to guides[0].
            names[name] = -(count + 11);
            // For a repeated name, the term is renamed by formatting the name with a rising suffix
            // until the result is unused. The names entry for the original name still points to
            // the latest guide.
            if (seen.Contains(name)) {
                suffix = 0;
                unique = name;
                do {
                    unique = string.Format(Res.GradientStopDataCollection_GradientStop.ToString(), unique, suffix++);
                } while (seen.Contains(unique));
                guide.Name = unique;
            }
            seen[guide.Name] = guide.Name;
        }
        return guides;
    }
    /// <summary>
    /// Writes a name and a formula attribute for each guide that is not IsGenerated. Generated
    /// terms are skipped. If guides is null or every term is generated, the list element is
    /// removed.
    /// </summary>
    internal static void WriteShapes(MarkupElement parent, FormulaTerm[] guides, ShapeAdjust[] adjustments) {
        int index;
        MarkupElement list;
        FormulaTerm guide;
        string ns = Res.GradientStopDataCollection_GradientStop.ToString();
        int count = 0;
        MarkupElement item;
        if (guides != null) {
            for (index = 0; index < guides.Length; index++) {
                if (!guides[index].IsGenerated) {
                    count++;
                }
            }
        }
        if (count == 0) {
            parent.RemoveElement(Res.GradientStopDataCollection_GradientStop.ToString(), ns);
        }
        else {
            list = parent.EnsureElement(Res.GradientStopDataCollection_GradientStop.ToString(), ns);
            list.RemoveAll();
            for (index = 0; index < guides.Length; index++) {
                guide = guides[index];
                if (!guide.IsGenerated) {
                    item = list.AddElement(Res.GradientStopDataCollection_GradientStop.ToString(), ns);
                    item.WriteAttribute(Res.GradientStopDataCollection_GradientStop.ToString(), "", guide.GetName());
                    item.WriteAttribute(Res.GradientStopDataCollection_GradientStop.ToString(), "", guide.GetFormula(guides, adjustments));
                }
            }
        }
    }
    /// <summary>
    /// Turns attribute text into a long code. Empty text gives long.MaxValue, which FormatValue
    /// writes back as "". Plain numbers with an optional sign and spaces return the number itself;
    /// for example, "-25" gives -25. Any other text is looked up in names as a whole. An unknown
    /// name becomes a new generated term.
    /// </summary>
    internal static long ParseOffset(string text, IDictionary names, ArrayList guides) {
        int start;
        int end;
        int sign;
        long multiplier;
        long divisor;
        long scale;
        bool allDigits;
        char ch;
        object index;
        int slot;
        string reference;
        if (text == "") {
            return long.MaxValue;
        }
        start = 0;
        end = text.Length;
        while (start < end && text[start] == ' ') {
            start++;
        }
        sign = 1;
        if (text[start] == '-') {
            start++;
            sign = -1;
        }
        else if (text[start] == '+') {
            start++;
        }
        while (start < end && text[start] == ' ') {
            start++;
        }
        multiplier = 0L;
        allDigits = true;
        while (start < end) {
            ch = text[start];
            if (ch < '0' || ch > '9') {
                allDigits = false;
                break;
            }
            multiplier = multiplier * 10L + (ch - '0');
            start++;
        }
        if (allDigits) {
            return sign * multiplier;
        }
        index = names[text];
        if (index == null) {
            // The leading digits act as a multiplier, defaulting to 1 when there are none or when
            // they are 0.
            if (multiplier == 0L) {
                multiplier = 1L;
            }
            end--;
            scale = 1L;
            divisor = 0L;
            // Trailing digits are read from the end as a divisor. When present, they must follow a
            // 'd' with text before it, or the read fails. For example, "2gd1d3" gives multiplier
            // 2, divisor 3 and reference "gd1".
            while (start < end && text[end] >= '0' && text[end] <= '9') {
                divisor += (text[end--] - '0') * scale;
                scale *= 10L;
            }
            if (divisor == 0L) {
                end++;
                divisor = 1L;
            }
            else if (end == start || text[end] != 'd') {
                throw new DocumentReadException(string.Format(Res.GradientStopDataCollection_GradientStop.ToString(), text));
            }
            reference = text.Substring(start, end - start);
            // If nothing was stripped, the reference would be the same unknown text, and the
            // recursion below would not end.
            if (text == reference) {
                throw new DocumentReadException(string.Format(Res.GradientStopDataCollection_GradientStop.ToString(), text));
            }
            // The placeholder is added, and names[text] is set to -(index+12), before the
            // recursive call. A nested lookup of the same text therefore finds it instead of
            // adding it again.
            guides.Add(null);
            index = names[text] = -guides.Count - 11;
            guides[guides.Count - 1] = new FormulaTerm(text, ShapeKind.None, ParseOffset(reference, names, guides), sign * multiplier, divisor, true);
        }
        // Non-negative slots are encoded above 27273042316900, and FormatValue reads slot n as
        // adjustments[n-1]. Negative slots are encoded below -27273042329600. Plain numbers stay
        // between these bands.
        slot = (int)index;
        if (slot >= 0) {
            return 27273042316900L + slot;
        }
        return -27273042329600L + slot;
    }
    /// <summary>
    /// Reverses ParseOffset. Codes from -27273042329601 down to -27273042329611 index ResourceKeys
    /// from 0 upward. Lower codes index guides; for example, -27273042329612 is guides[0]. Codes
    /// above 27273042316900 index adjustments, except long.MaxValue, which gives "". Every other
    /// value is written as a plain integer.
    /// </summary>
    internal static string FormatValue(long value, FormulaTerm[] guides, ShapeAdjust[] adjustments) {
        if (value < -27273042329600L) {
            if (value > -27273042329612L) {
                return ResourceKeys[-27273042329601L - value];
            }
            return guides[-27273042329612L - value].GetName();
        }
        if (value > 27273042316900L) {
            if (value == long.MaxValue) {
                return "";
            }
            return adjustments[value - 27273042316900L - 1L].GuideName;
        }
        return XmlConvert.ToString(value);
    }
    /// <summary>
    /// Requires the first three characters to match the resource string exactly, with case
    /// counting, or throws AppException. It then skips characters at or below a space and parses
    /// the rest with XmlConvert.ToInt32, which throws on text that is not a number.
    /// </summary>
    private static int ParseCount(string text) {
        int position = 3;
        if (string.Compare(text, 0, Res.GradientStopDataCollection_GradientStop.ToString(), 0, 3, false) != 0) {
            throw new AppException(Res.GradientStopDataCollection_GradientStop.ToString());
        }
        for (; position < text.Length && text[position] <= ' '; position++) {
        }
        return XmlConvert.ToInt32(text.Substring(position, text.Length - position));
    }
}
