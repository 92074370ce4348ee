/*
 * Reads XML formatting and shape elements from a forward-only XmlTextReader into cell objects.
 * Each reading loop is entered on a start element, steps inside with Read, skips non-element and
 * unrecognised nodes until the matching end element, and then consumes that end tag, so the reader
 * is left just past the element it was given. ReadShapeProperties is the main consumer: it
 * collects a color scheme (ReadColorScheme), a style set (ReadStyleSet, through ReadPatternStyle),
 * a border (ReadOptionalBorder, through ReadBorderSettings) and text (ReadNodeText) from the
 * children. After the loop it applies them to the CellInfo3 and falls back to defaults keyed on
 * asek.rov() when neither scheme nor style produced a serializer. Element and attribute names are
 * matched against values returned by RecordTableEnumerator.b.
 */
#nullable disable
using System.Drawing;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader3
{
    /// <summary>
    /// Descends two levels of matching, non-empty child elements and hands each inner element's
    /// text to A_1: it is assigned to auim when aukb() is non-null and passed to auju otherwise, so
    /// repeated elements overwrite or call again in document order.
    /// </summary>
    private void ReadNodeText(XmlTextReader A_0, CellRecord3 A_1)
    {
        string text = null;
        A_0.Read();
        while (A_0.NodeType != XmlNodeType.EndElement)
        {
            A_0.MoveToContent();
            // Empty elements are skipped rather than entered, because Read on an empty element
            // moves past it with no end tag, and the ReadEndElement below would then consume the
            // parent's end tag instead.
            if (A_0.NodeType != XmlNodeType.Element || A_0.IsEmptyElement || A_0.LocalName != RecordTableEnumerator.b("", 16))
            {
                A_0.Skip();
                continue;
            }
            A_0.Read();
            while (A_0.NodeType != XmlNodeType.EndElement)
            {
                A_0.MoveToContent();
                if (A_0.NodeType != XmlNodeType.Element || A_0.IsEmptyElement || A_0.LocalName != RecordTableEnumerator.b("", 16))
                {
                    A_0.Skip();
                    continue;
                }
                // ReadElementString consumes the whole element including its end tag, so the inner
                // loop advances without a Skip.
                text = A_0.ReadElementString();
                if (A_1.aukb() != null)
                {
                    A_1.auim = text;
                }
                else
                {
                    A_1.auju(text);
                }
            }
            A_0.ReadEndElement();
        }
        A_0.ReadEndElement();
    }

    /// <summary>
    /// A_2 selects between two default branches used only when no scheme or style is found. Scheme
    /// and style are held until the end element is consumed so the style set is written before the
    /// scheme's runs, which receive styleSet.apqu.
    /// </summary>
    private void ReadShapeProperties(XmlTextReader A_0, CellInfo3 A_1, bool A_2)
    {
        A_1.adxz(false);
        RichTextSerializer colorScheme = null;
        RichTextSerializer styleSet = null;
        bool hasColorScheme = false;
        A_0.Read();
        while (A_0.NodeType != XmlNodeType.EndElement)
        {
            A_0.MoveToContent();
            if (A_0.NodeType != XmlNodeType.Element)
            {
                A_0.Skip();
                continue;
            }
            // This name is tested before the empty-element check because ReadValueOrElement
            // handles both an attribute on an empty element and text content.
            if (A_0.LocalName == RecordTableEnumerator.b("", 16))
            {
                string value = ReadValueOrElement(A_0);
                // Only an exact match sets adyf(true); any other value sets it false.
                if (value == RecordTableEnumerator.b("", 16))
                {
                    A_1.adyf(true);
                }
                else
                {
                    A_1.adyf(false);
                }
                continue;
            }
            if (A_0.IsEmptyElement)
            {
                A_0.Skip();
                continue;
            }
            if (A_0.LocalName == RecordTableEnumerator.b("", 16))
            {
                colorScheme = ReadColorScheme(A_0);
                // The flag records that the element was present, even if ReadColorScheme returned
                // null, and that presence decides the branch after the loop.
                hasColorScheme = true;
                continue;
            }
            if (A_0.LocalName == RecordTableEnumerator.b("", 16))
            {
                styleSet = ReadStyleSet(A_0);
                continue;
            }
            if (A_0.LocalName == RecordTableEnumerator.b("", 16))
            {
                AnchorData border = ReadOptionalBorder(A_0);
                if (border != null)
                {
                    // Unlike the scheme and style set, a border is applied immediately, using asek
                    // and A_1.
                    border.ahjx(asek, A_1);
                }
                continue;
            }
            if (A_0.LocalName == RecordTableEnumerator.b("", 16))
            {
                ReadNodeText(A_0, A_1.rmd());
                continue;
            }
            A_0.Skip();
        }
        A_0.ReadEndElement();
        if (styleSet != null)
        {
            styleSet.WriteFormatted(A_1, asej, A_2);
        }
        // Without a scheme element adxv(true) is set. With one, adye("") is called when adyb() and
        // adyd() are both still null after the runs are written.
        if (!hasColorScheme)
        {
            A_1.adxv(true);
        }
        else
        {
            if (colorScheme != null)
            {
                colorScheme.WriteRuns(styleSet == null ? null : styleSet.apqu, A_1, asej, A_2);
            }
            if (A_1.adyb() == null && A_1.adyd() == null)
            {
                A_1.adye("");
            }
        }
        // Defaults below apply only when neither a style set nor a color scheme serializer was
        // produced.
        if (styleSet != null || colorScheme != null)
        {
            return;
        }
        if (!A_2)
        {
            // With A_2 false, only kinds 41 through 48 get a change (color White); every other
            // kind leaves A_1 untouched.
            switch (asek.rov())
            {
                case 41:
                case 42:
                case 43:
                case 44:
                case 45:
                case 46:
                case 47:
                case 48:
                    A_1.__n2c624232cdd221771294dfbb().xqp(Color.White);
                    break;
            }
            return;
        }
        A_1.adxv(true);
        // xqs(true) is set only when flag 17 is absent on asek.rqd().
        if (!asek.rqd().__n2c624232cdd221771294dfbb().xqm((CellFlag)17))
        {
            A_1.__n2c624232cdd221771294dfbb().xqs(true);
        }
        if (asek.rqd().__n2c624232cdd221771294dfbb().xqm((CellFlag)12))
        {
            // Scales the source value by 1.2, e.g. an xrf() of 15 gives 18. Otherwise every
            // remaining path below sets 18, and kinds 41 through 48 also set White.
            A_1.__n2c624232cdd221771294dfbb().xqp(asek.rqd().__n2c624232cdd221771294dfbb().xrf() * 1.2);
            return;
        }
        int kind = asek.rov();
        if (kind == -1 || kind == 2)
        {
            A_1.__n2c624232cdd221771294dfbb().xqp(18d);
            return;
        }
        switch (kind)
        {
            case 41:
            case 42:
            case 43:
            case 44:
            case 45:
            case 46:
            case 47:
            case 48:
                A_1.__n2c624232cdd221771294dfbb().xqp(18d);
                A_1.__n2c624232cdd221771294dfbb().xqp(Color.White);
                return;
        }
        A_1.__n2c624232cdd221771294dfbb().xqp(18d);
    }

    /// <summary>
    /// An attribute takes precedence: Skip then moves past the element and any content. Without it,
    /// the element's text is read with ReadElementString, which expects text-only content.
    /// </summary>
    private static string ReadValueOrElement(XmlTextReader A_0)
    {
        string text = A_0.GetAttribute(RecordTableEnumerator.b("", 9));
        if (text != null)
        {
            A_0.Skip();
            return text;
        }
        return A_0.ReadElementString();
    }

    private void ReadShapeElement(XmlTextReader A_0, DataLabelCollection A_1)
    {
        // The converter is built from A_1 and the fields aseh, asek and asen, then reads the
        // element itself via bbnq with A_1.fmb.
        ColorConverter3 converter = new ColorConverter3(A_1, this.aseh, this.asek, this.asen);
        converter.bbnq(A_0, A_1.fmb);
    }

    /// <summary>
    /// Returns null for an empty element or when no matching non-empty child is found. When several
    /// match, the last one read replaces earlier results.
    /// </summary>
    private AnchorData ReadOptionalBorder(XmlTextReader A_0)
    {
        if (A_0.IsEmptyElement)
        {
            A_0.Skip();
            return null;
        }
        AnchorData result = null;
        A_0.Read();
        while (A_0.NodeType != XmlNodeType.EndElement)
        {
            A_0.MoveToContent();
            if (A_0.NodeType == XmlNodeType.Element && A_0.LocalName == RecordTableEnumerator.b("", 15) && !A_0.IsEmptyElement)
            {
                result = this.ReadBorderSettings(A_0);
                continue;
            }
            A_0.Skip();
        }
        A_0.ReadEndElement();
        return result;
    }

    private RichTextSerializer ReadStyleSet(XmlTextReader A_0)
    {
        // Style sets use the same layout as pattern styles, so reading is delegated unchanged.
        return ReadPatternStyle(A_0);
    }

    /// <summary>
    /// Maps recognised children onto the nine fields ahjo through ahjw, each read with
    /// ReadValueOrElement. Fields with no matching child keep whatever AnchorData's constructor
    /// leaves in them, and a repeated child overwrites the earlier value.
    /// </summary>
    private AnchorData ReadBorderSettings(XmlTextReader A_0)
    {
        AnchorData result = new AnchorData();
        A_0.Read();
        while (A_0.NodeType != XmlNodeType.EndElement)
        {
            A_0.MoveToContent();
            if (A_0.NodeType != XmlNodeType.Element)
            {
                A_0.Skip();
                continue;
            }
            if (A_0.LocalName == RecordTableEnumerator.b("", 12))
            {
                result.ahjo = ReadValueOrElement(A_0);
                continue;
            }
            if (A_0.LocalName == RecordTableEnumerator.b("", 12))
            {
                result.ahjp = ReadValueOrElement(A_0);
                continue;
            }
            if (A_0.LocalName == RecordTableEnumerator.b("", 12))
            {
                result.ahjq = ReadValueOrElement(A_0);
                continue;
            }
            if (A_0.LocalName == RecordTableEnumerator.b("", 12))
            {
                result.ahjr = ReadValueOrElement(A_0);
                continue;
            }
            if (A_0.LocalName == RecordTableEnumerator.b("", 12))
            {
                result.ahjs = ReadValueOrElement(A_0);
                continue;
            }
            if (A_0.LocalName == RecordTableEnumerator.b("", 12))
            {
                result.ahjt = ReadValueOrElement(A_0);
                continue;
            }
            if (A_0.LocalName == RecordTableEnumerator.b("", 12))
            {
                result.ahju = ReadValueOrElement(A_0);
                continue;
            }
            if (A_0.LocalName == RecordTableEnumerator.b("", 12))
            {
                result.ahjv = ReadValueOrElement(A_0);
                continue;
            }
            if (A_0.LocalName == RecordTableEnumerator.b("", 12))
            {
                result.ahjw = ReadValueOrElement(A_0);
                continue;
            }
            A_0.Skip();
        }
        A_0.ReadEndElement();
        return result;
    }

    /// <summary>
    /// The last recognised child decides the result. Null is returned when there is none, or when
    /// the entry-parts children carry no usable parts.
    /// </summary>
    private RichTextSerializer ReadColorScheme(XmlTextReader A_0)
    {
        RichTextSerializer result = null;
        A_0.Read();
        while (A_0.NodeType != XmlNodeType.EndElement)
        {
            A_0.MoveToContent();
            if (A_0.NodeType != XmlNodeType.Element || A_0.IsEmptyElement)
            {
                A_0.Skip();
                continue;
            }
            if (A_0.LocalName == RecordTableEnumerator.b("", 2))
            {
                result = ReadPatternStyle(A_0);
                continue;
            }
            if (A_0.LocalName == RecordTableEnumerator.b("", 2)
                || A_0.LocalName == RecordTableEnumerator.b("", 2)
                || A_0.LocalName == RecordTableEnumerator.b("", 2))
            {
                string[] parts = ReadEntryParts(A_0);
                // When the first two parts are both null, no serializer is built and any earlier
                // result is kept.
                if (parts[0] != null || parts[1] != null)
                {
                    result = new RichTextSerializer();
                    result.ParseText(parts[0], parts[1]);
                }
                continue;
            }
            A_0.Skip();
        }
        A_0.ReadEndElement();
        return result;
    }

    /// <summary>
    /// Always returns a new serializer, even when the element has no recognised children.
    /// </summary>
    private static RichTextSerializer ReadPatternStyle(XmlTextReader A_0)
    {
        string text = null;
        string text2 = null;
        string text3 = null;
        RichTextSerializer serializer = new RichTextSerializer();
        A_0.Read();
        bool flag = true;
        while (A_0.NodeType != XmlNodeType.EndElement)
        {
            A_0.MoveToContent();
            if (A_0.NodeType != XmlNodeType.Element)
            {
                A_0.Skip();
                continue;
            }
            if (A_0.LocalName == RecordTableEnumerator.b("", 15))
            {
                text = A_0.GetAttribute(RecordTableEnumerator.b("", 15));
                text2 = A_0.GetAttribute(RecordTableEnumerator.b("", 15));
                text3 = A_0.GetAttribute(RecordTableEnumerator.b("", 15));
                if (text != null)
                {
                    // Integer division by -60000 truncates toward zero and flips the sign, e.g. an
                    // anin result of 5400000 gives -90.
                    serializer.styleIndex = CodeTranslator.anin(text) / -60000;
                }
                if (text2 != null)
                {
                    serializer.HorizontalAlignment(CodeTranslator.ParseValueKind(text2));
                }
                // These checks run after the division above, so a matching text3 overrides the
                // computed styleIndex with 255 or 90.
                if (text3 != null && text3 == RecordTableEnumerator.b("", 15))
                {
                    serializer.styleIndex = 255;
                }
                if (text3 != null && text3 == RecordTableEnumerator.b("", 15))
                {
                    serializer.styleIndex = 90;
                }
                // This element carries only attributes, so Skip moves past it and any content.
                A_0.Skip();
                continue;
            }
            if (A_0.LocalName == RecordTableEnumerator.b("", 15))
            {
                // flag is true only for the first such child, letting ReadSeriesCollection treat
                // the first occurrence differently from later ones.
                ReadSeriesCollection(A_0, serializer, flag);
                if (flag)
                {
                    flag = false;
                }
                continue;
            }
            A_0.Skip();
        }
        A_0.ReadEndElement();
        return serializer;
    }
}
