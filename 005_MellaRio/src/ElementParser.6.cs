/*
 * Reads one XML element's children into the object that a ParseContext2 describes.
 * ReadSheetElement walks those children, copies each recognised child's XML into a ChartLink when
 * one exists, and either sets a BorderStyle2 on a ContextInfo or hands the child to a helper.
 * After the loop it applies defaults when certain children were missing, then records two flags in
 * fields. ReadExtensionElement is one of those helpers: it reads optional attributes, and for
 * charts it also reads two optional child elements into the container's properties.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ElementParser
{
    private void ReadSheetElement(System.Xml.XmlElement a_0, ParseContext2 a_1)
    {
        // Stays null unless the context chain supplies a kpc object; every store into it below is
        // guarded, so parsing still works without one.
        ChartLink dig;
        ContextInfo dih;

        dig = null;
        if (a_1.ahln.fqq.ankd.kpc != null)
        {
            dig = a_1.ahln.fqq.ankd.kpc.yjf;
        }

        // Every fill-style branch below writes into this ContextInfo.
        dih = a_1.ahln.fsh();
        // Set by any branch that decides the fill style; if it stays false, the Automatic default
        // is applied after the loop.
        bool num = false;
        // Set only by the branch that calls ReadElementProperties; it controls the Shape default
        // after the loop.
        bool num2 = false;
        System.Xml.XmlNodeList childNodes = a_0.ChildNodes;
        if (dig != null)
        {
            // anfm returns null when the attribute is absent, so the link field may end up null.
            dig.abrr = ValueFormatter.anfm(a_0, RecordTableEnumerator.b("", 8));
        }

        // Non-element children such as text, comments or whitespace are skipped. The branches are
        // tested in order, and the continue statements mean only the first matching name is
        // handled.
        for (int i = 0; i < childNodes.Count; i++)
        {
            if (!(childNodes[i] is System.Xml.XmlElement xmlElement))
            {
                continue;
            }

            string localName = xmlElement.LocalName;
            if (localName == RecordTableEnumerator.b("", 8))
            {
                if (dig != null)
                {
                    dig.abrs = XmlHelper.ElementToString(xmlElement);
                }

                ReadExtensionElement(xmlElement, a_1);
                continue;
            }

            if (localName == RecordTableEnumerator.b("", 8))
            {
                if (dig != null)
                {
                    dig.abrt = XmlHelper.ElementToString(xmlElement);
                }

                ParseRecordElements(xmlElement, a_1);
                continue;
            }

            if (localName == RecordTableEnumerator.b("", 8))
            {
                if (dig != null)
                {
                    dig.abru = XmlHelper.ElementToString(xmlElement);
                }

                ReadAttributeGroup(xmlElement, a_1);
                continue;
            }

            // Sets the style to None explicitly, which counts as a decision, so the Automatic
            // default is not used.
            if (localName == RecordTableEnumerator.b("", 8))
            {
                if (dig != null)
                {
                    dig.abrv = XmlHelper.ElementToString(xmlElement);
                }

                dih.bbdo(BorderStyle2.None);
                num = true;
                continue;
            }

            if (localName == RecordTableEnumerator.b("", 8))
            {
                if (dig != null)
                {
                    dig.abrw = XmlHelper.ElementToString(xmlElement);
                }

                // When baxm rejects the element, num stays false and no colour is applied.
                if (!ElementChecker.baxm(xmlElement))
                {
                    ColorReader colorReader = new ColorReader();
                    // colorReader collects side values while bbmd parses the element; the alpha is
                    // read back from it afterwards.
                    ColorValue colorValue = ColorConverter2.bbmd(CreateElementReader(xmlElement), colorReader);
                    dih.bbdo(BorderStyle2.Solid);
                    dih.bbdu().augo(System.Drawing.Color.FromArgb(colorValue.ToRgbValue(colorPalette)));
                    // The cast below assumes that a non-null result is a boxed int; any other
                    // boxed type would throw InvalidCastException.
                    object alpha = colorReader.rhp(ColorKind2.Alpha);
                    if (alpha != null)
                    {
                        dih.bbdu().augq((int)alpha);
                    }

                    num = true;
                }

                continue;
            }

            if (localName == RecordTableEnumerator.b("", 8))
            {
                if (dig != null)
                {
                    dig.abrx = XmlHelper.ElementToString(xmlElement);
                }

                // The style is set before the gradient data is parsed into the HyperlinkInfo
                // returned by bbds.
                dih.bbdo(BorderStyle2.Gradient);
                HyperlinkInfo hyperlinkInfo = dih.bbds();
                ColorConverter2.bbme(CreateElementReader(xmlElement), hyperlinkInfo);
                num = true;
                continue;
            }

            if (localName == RecordTableEnumerator.b("", 8))
            {
                if (dig != null)
                {
                    dig.abry = XmlHelper.ElementToString(xmlElement);
                }

                // A new converter is built for each such child, using the shared workbookContext
                // and lookupTable, and it writes straight into dih.
                ColorConverter2 patternConverter = new ColorConverter2(workbookContext, lookupTable);
                patternConverter.bbmf(CreateElementReader(xmlElement), dih);
                num = true;
                continue;
            }

            if (localName == RecordTableEnumerator.b("", 8))
            {
                if (dig != null)
                {
                    dig.abrz = XmlHelper.ElementToString(xmlElement);
                }

                ColorConverter2 pictureConverter = new ColorConverter2(workbookContext, lookupTable);
                pictureConverter.bbmd(CreateElementReader(xmlElement), dih);
                num = true;
                continue;
            }

            if (localName == RecordTableEnumerator.b("", 8))
            {
                if (dig != null)
                {
                    dig.absa = XmlHelper.ElementToString(xmlElement);
                }

                System.Xml.XmlReader reader = CreateElementReader(xmlElement);
                // Only an empty element forces None. A non-empty one leaves the style unchanged,
                // but it still sets num and so blocks the Automatic default.
                if (reader.IsEmptyElement)
                {
                    dih.bbdo(BorderStyle2.None);
                }

                num = true;
                continue;
            }

            // This branch and the next three only keep the XML in the link and change no state.
            if (localName == RecordTableEnumerator.b("", 8))
            {
                if (dig != null)
                {
                    dig.absb = XmlHelper.ElementToString(xmlElement);
                }

                continue;
            }

            if (localName == RecordTableEnumerator.b("", 8))
            {
                if (dig != null)
                {
                    dig.absc = XmlHelper.ElementToString(xmlElement);
                }

                continue;
            }

            if (localName == RecordTableEnumerator.b("", 8))
            {
                if (dig != null)
                {
                    dig.absd = XmlHelper.ElementToString(xmlElement);
                }

                continue;
            }

            if (localName == RecordTableEnumerator.b("", 8))
            {
                if (dig != null)
                {
                    dig.abse = XmlHelper.ElementToString(xmlElement);
                }

                continue;
            }

            if (localName == RecordTableEnumerator.b("", 8))
            {
                if (dig != null)
                {
                    // Unlike the other branches, this one stores a new DefaultEffect rather than
                    // the element's XML.
                    dig.absf = new DefaultEffect();
                }

                ReadElementProperties(xmlElement, a_1);
                num2 = true;
                continue;
            }

            if (localName == RecordTableEnumerator.b("", 8))
            {
                if (dig != null)
                {
                    dig.absg = XmlHelper.ElementToString(xmlElement);
                }
            }
        }

        // For shapes, adge(false) runs when no ReadElementProperties child was seen.
        if (a_1.ahlo() == ObjectKind.Shape && !num2)
        {
            a_1.ahln.fsc().adge(false);
        }

        // With no fill child, the style becomes Automatic and bbdm is cleared.
        if (!num)
        {
            dih.bbdo(BorderStyle2.Automatic);
            dih.bbdm = false;
        }

        // Both fields are overwritten on every call, so they describe only the most recently read
        // element.
        hasChanges = num;
        hasFlag = num2;
    }

    /// <summary>
    /// Each attribute is optional and is applied only when present; the second group of reads is
    /// limited to chart contexts.
    /// </summary>
    private void ReadExtensionElement(System.Xml.XmlElement a_0, ParseContext2 a_1)
    {
        RecordContainer2 recordContainer;

        string s = ValueFormatter.anfm(a_0, RecordTableEnumerator.b("", 0));
        if (s != null)
        {
            a_1.ahln.fth().awws().aolq(ValueFormatter.anjf(s));
        }

        string s3 = ValueFormatter.anfm(a_0, RecordTableEnumerator.b("", 0));
        if (s3 != null)
        {
            a_1.ahln.fth().awws().aolo(ValueFormatter.anjf(s3));
        }

        string s2 = ValueFormatter.anfm(a_0, RecordTableEnumerator.b("", 0));
        // An empty string is skipped here, unlike the two attributes above, which are passed on
        // whenever they are non-null.
        if (s2 != null && s2.Length > 0)
        {
            // Divides the parsed number by 60000; for example, if anhb yields 5400000, fsu
            // receives 90.0.
            double value = ValueFormatter.anhb(s2) / 60000.0;
            a_1.ahln.fsu(value);
        }

        if (a_1.ahlo() != ObjectKind.Chart)
        {
            return;
        }

        // This cast relies on a Chart context's ahln being a RecordContainer2; any other type
        // would throw InvalidCastException.
        recordContainer = (RecordContainer2)a_1.ahln;
        // anfl returns null when the child is absent, and then both of its properties are left
        // unchanged.
        System.Xml.XmlElement xmlElement = ValueFormatter.anfl(a_0, RecordTableEnumerator.b("", 0));
        if (xmlElement != null)
        {
            string s4 = ValueFormatter.anfm(xmlElement, RecordTableEnumerator.b("", 0));
            if (s4 != null)
            {
                recordContainer.Properties().adfe = ValueFormatter.anhc(s4);
            }

            string text2 = ValueFormatter.anfm(xmlElement, RecordTableEnumerator.b("", 0));
            if (text2 != null)
            {
                recordContainer.Properties().adfg = ValueFormatter.anhc(text2);
            }
        }

        // xmlElement is reused for a second optional child; if that child is missing, the method
        // ends and adff and adfh keep their previous values.
        xmlElement = ValueFormatter.anfl(a_0, RecordTableEnumerator.b("", 0));
        if (xmlElement == null)
        {
            return;
        }

        string text = ValueFormatter.anfm(xmlElement, RecordTableEnumerator.b("", 0));
        if (text != null)
        {
            recordContainer.Properties().adff = ValueFormatter.anhc(text);
        }

        string value2 = ValueFormatter.anfm(xmlElement, RecordTableEnumerator.b("", 0));
        if (value2 != null)
        {
            recordContainer.Properties().adfh = ValueFormatter.anhc(value2);
        }
    }
}
