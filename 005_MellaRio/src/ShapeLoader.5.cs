/*
 * Reads the settings of one shape element from XML into a ShapeProperties object and, when the
 * context provides one, also records raw attribute values and the outer XML of recognised child
 * elements in a HeaderStrings holder. ReadElementProperties scans the element's attributes first
 * and its child elements second, and hands two kinds of child to ReadAttributes with a flag that
 * decides which of two setters receives each parsed value. The attribute pass must run first
 * because the fill-pattern child reads a string stored during that pass. Attributes and children
 * that match no name are ignored.
 */
using System;

using System.Xml;

using System.Collections;

using MellaRio.Core;

using System.Drawing;

internal partial class ShapeLoader
{
    /// <summary>
    /// Fills the object returned by context.ahmy.ftm() from the element's attributes and child
    /// elements. Names are compared by LocalName, so namespace prefixes play no part, and each
    /// comparison is exact and case-sensitive.
    /// </summary>
    private void ReadElementProperties(XmlElement element, ShapeContext2 context)
    {
        ShapeProperties properties;
        HeaderStrings headerStrings;
        XmlAttribute attribute;
        string name;
        string value;
        XmlNodeList children;
        int index;
        XmlElement child;
        string childName;
        XmlTextReader reader;
        EntryList5 entries;
        ColorValue color;
        object alpha;
        string pattern;
        IEnumerator enumerator;
        IDisposable disposable;
        // headerStrings stays null unless kqm is present. Every later write to it is guarded, so
        // properties are still applied when it is null.
        headerStrings = null;
        if (context.ahmy.fsa.anlo.kqm != null)
        {
            headerStrings = context.ahmy.fsa.anlo.kqm.ykp.abtp;
        }
        properties = context.ahmy.ftm();
        // The enumerator is walked by hand and disposed in the finally block, the same cleanup a
        // foreach loop gives, so it is released even if a parse call throws.
        enumerator = element.Attributes.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                attribute = (XmlAttribute)enumerator.Current;
                name = attribute.LocalName;
                value = attribute.Value;
                // The value is parsed by anin and passed through EmuToPoints before it becomes the
                // line width. The raw string is also kept in Text1 when headerStrings exists.
                if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uff09\uf2e3\uf348\uf2e2", -47))
                {
                    if (headerStrings != null)
                    {
                        headerStrings.Text1 = value;
                    }
                    properties.LineWidth(CodeTranslator.EmuToPoints(CodeTranslator.anin(value)));
                    continue;
                }
                if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uff09\uf2f0\uf341\uf2e2\uf30e\uf348", 0xa3))
                {
                    if (headerStrings != null)
                    {
                        headerStrings.Text3 = value;
                    }
                    properties.Mode(CodeTranslator.ParseCellAlignment(value));
                    continue;
                }
                // This attribute only records its raw text and applies nothing here, but Text2 is
                // read later by the fill-pattern branch.
                if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\ufefe\uff04\uf2fa\uf310\uf2ed\uf3cf\uf3f2\uf42d\ud456\ud497\ud466\ud4f5\ud46c\ud4fb\ud457", 0xaa))
                {
                    if (headerStrings != null)
                    {
                        headerStrings.Text2 = value;
                    }
                    continue;
                }
                if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uff09\uf2e1\uf304\uf2f1", -37))
                {
                    if (headerStrings != null)
                    {
                        headerStrings.Text4 = value;
                    }
                    continue;
                }
            }
        }
        finally
        {
            disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        // Child nodes are indexed directly, and text, whitespace and comment nodes are skipped so
        // only elements are matched. When two children share a name, the later one overwrites the
        // stored XML and applies its property again.
        for (children = element.ChildNodes, index = 0; index < children.Count; index++)
        {
            if (!(children[index] is XmlElement)) continue;
            child = (XmlElement)(children[index]);
            childName = child.LocalName;
            if (childName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\ufefe\uff04\uf2e2\uf32d\uf2e6\uf3b5\uf383\uf3e0\ud41a\ud451\ud46f\ud44f\ud447", 20))
            {
                if (headerStrings != null)
                {
                    // The child's XML is stored as a string, and the child's presence alone sets
                    // Visible(false), whatever its content.
                    headerStrings.Text5 = XmlSerializationHelper.ToXmlString(child);
                }
                properties.Visible(false);
                continue;
            }
            if (childName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\ufefe\uff04\uf2f3\uf351\uf32d\uf36d\uf388\uf387\ud490\ud412\ud476\ud437\ud449\ud433\ud442\ud436", 0xb1))
            {
                if (headerStrings != null)
                {
                    headerStrings.Text6 = XmlSerializationHelper.ToXmlString(child);
                }
                // The child is parsed through a fresh reader and an empty EntryList5, which bbnq
                // can fill with entries beside the color it returns. The color is then resolved
                // through the colorResolver field into a packed ARGB int for Color.FromArgb.
                reader = CreateXmlReader(child);
                entries = new EntryList5();
                color = ColorConverter3.bbnq(reader, entries);
                properties.BorderColor(System.Drawing.Color.FromArgb(color.GetArgbValue(colorResolver)));
                // A missing orgb entry leaves the alpha unchanged. When the entry is present it
                // must be a boxed int, or the unboxing cast throws. The value is divided by
                // 100000, so 50000 becomes 0.5 and 100000 becomes 1.0.
                alpha = entries.riz(ValueKind5.orgb);
                if (alpha != null)
                {
                    properties.SetAlpha((int)alpha / 100000d);
                }
                continue;
            }
            // This child and several that follow are only stored as XML text and change no
            // property.
            if (childName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\ufefe\uff04\uf2f3\uf300\uf2ee\uf318", 170))
            {
                if (headerStrings != null)
                {
                    headerStrings.Text7 = XmlSerializationHelper.ToXmlString(child);
                }
                continue;
            }
            if (childName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uff00\uf309\uf317\uf2f0\uf30d\uf354\uf340\uf33c", -129))
            {
                if (headerStrings != null)
                {
                    headerStrings.Text8 = XmlSerializationHelper.ToXmlString(child);
                }
                continue;
            }
            if (childName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uff64\uf2f3\uf2ed\uf2fb\uf30c\uf36a", -181))
            {
                if (headerStrings != null)
                {
                    headerStrings.Text9 = XmlSerializationHelper.ToXmlString(child);
                }
                continue;
            }
            if (childName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\ufefe\uff04\uf2e8\uf337", 147))
            {
                if (headerStrings != null)
                {
                    headerStrings.Text11 = XmlSerializationHelper.ToXmlString(child);
                }
                continue;
            }
            if (childName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uff47\uf2e8\uf31c\uf306\uf313\uf33c\uf379\uf36f", 117))
            {
                if (headerStrings != null)
                {
                    headerStrings.Text12 = XmlSerializationHelper.ToXmlString(child);
                }
                continue;
            }
            if (childName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\ufefe\uff04\uf2f3\uf302\uf30b", -32))
            {
                if (headerStrings != null)
                {
                    headerStrings.Text13 = XmlSerializationHelper.ToXmlString(child);
                }
                continue;
            }
            if (childName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uff148Ĳ˳", 0x90))
            {
                if (headerStrings != null)
                {
                    headerStrings.Text14 = XmlSerializationHelper.ToXmlString(child);
                }
                // Passing true here and false for the next child makes ReadAttributes send the
                // same attribute names to opposite setters.
                ReadAttributes(child, properties, true);
                continue;
            }
            if (childName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uff04\uf2f4\uf32d\uf368\uf37d", 14))
            {
                if (headerStrings != null)
                {
                    headerStrings.Text15 = XmlSerializationHelper.ToXmlString(child);
                }
                ReadAttributes(child, properties, false);
                continue;
            }
            if (childName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uff05\uf2e5\uf309\uf316\uf317", 28))
            {
                if (headerStrings != null)
                {
                    headerStrings.Text10 = XmlSerializationHelper.ToXmlString(child);
                }
                // pattern is null when the attribute is absent, which the checks below rely on.
                pattern = CodeTranslator.GetAttributeValue(child, spr2920.xcy(0x8b, 7));
                // This pattern value is handled apart from the others. The choice between adlw and
                // adlx depends on the Text2 string captured in the attribute pass, and it falls to
                // adlx when headerStrings is null, so that pass must come before this loop.
                if (pattern == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uff148Ĳ˸", 0x90))
                {
                    if (headerStrings != null && headerStrings.Text2 != null && headerStrings.Text2 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uff148Ĳ˹", 0x90))
                    {
                        properties.Alignment(FillType2.adlw);
                    }
                    else
                    {
                        properties.Alignment(FillType2.adlx);
                    }
                    continue;
                }
                // Any other pattern value that is present is mapped by ParsePatternType. An absent
                // attribute leaves the alignment untouched.
                if (pattern != null)
                {
                    properties.Alignment(CodeTranslator.ParsePatternType(pattern));
                }
                continue;
            }
            if (childName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\ufefe\uff04\uf2f3\uf302\uf30b\uf351\uf378\uf36a\uf37e\uf361", 17))
            {
                if (headerStrings != null)
                {
                    headerStrings.Text16 = XmlSerializationHelper.ToXmlString(child);
                }
                continue;
            }
        }
    }

    /// <summary>
    /// Applies up to three recognised attributes of element to properties, each parsed by its own
    /// CodeTranslator method, with isFirst choosing between adhp and adhv. For the first name
    /// isFirst selects adhp, while for the other two names it selects adhv, so the setter each
    /// value reaches depends on both the name and the flag. All other attributes are ignored.
    /// </summary>
    private void ReadAttributes(System.Xml.XmlElement element, ShapeProperties properties, bool isFirst)
    {
        string name;
        string value;
        XmlAttribute attribute;
        IEnumerator enumerator;
        IDisposable disposable;
        // The enumerator is walked and disposed in the same way as in ReadElementProperties, so it
        // is released even when a parse call throws.
        enumerator = element.Attributes.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                attribute = (System.Xml.XmlAttribute)enumerator.Current;
                name = attribute.LocalName;
                value = attribute.Value;
                if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\ufefe\uff04\uf2f3\uf300\uf2ee\uf318", 168))
                {
                    if (isFirst)
                    {
                        properties.adhp(CodeTranslator.ParseValueKind3(value));
                    }
                    else
                    {
                        properties.adhv(CodeTranslator.ParseValueKind3(value));
                    }
                }
                else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\ufefe\uff04\uf2f3\uf332\uf2ed\uf390\uf379\uf361\ud49d\ud48b\ud452\ud48c\ud478\ud491\ud47f\ud491\ud490\ud4b4\ud4b4\ud452\ud47a\ud46b\ud451\ud462\ud4a3", 60))
                {
                    if (isFirst)
                    {
                        properties.adhv(CodeTranslator.ParseDataFormatKind(value));
                    }
                    else
                    {
                        properties.adhp(CodeTranslator.ParseDataFormatKind(value));
                    }
                }
                else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\ufefe\uff04\uf2f3\uf2ed\ud3ca\uf37f\uf36e\uf36e\uf350\uf315\ud494\ud453\ud471", 232))
                {
                    if (isFirst)
                    {
                        properties.adhv(CodeTranslator.ParseAxisKind(value));
                    }
                    else
                    {
                        properties.adhp(CodeTranslator.ParseAxisKind(value));
                    }
                }
            }
        }
        finally
        {
            disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }
}
