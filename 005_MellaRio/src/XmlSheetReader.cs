/// <summary>
/// Reads an XML sheet document with an XmlTextReader and fills objects held by a WorkbookContext.
/// ReadDocument walks the root's children and passes each recognised element to ReadPageSetup or
/// ReadCellContent, skipping everything else. ReadPageSetup builds a PageSetup2, registers it in
/// context.axmd.amlg under its rtx value, and fills it from nested elements through ReadPageLayout,
/// ReadMarginGroup and ReadMargins. ReadCellContent builds a CellContent, registers it in
/// context.axmd.amlh, and fills it through ReadCellContentAttributes. All methods share the reader
/// field, which ReadDocument assigns, so ReadDocument must be the entry point, and two static
/// lookup tables, built on first use, turn attribute names into switch cases.
/// </summary>
internal class XmlSheetReader
{
    /// <summary>
    /// Supplies the target collections axmd.amlg and axmd.amlh, plus context.axlp, context.axlq and
    /// context.axmf, which the handlers use while converting and looking up values.
    /// </summary>
    private WorkbookContext context;
    /// <summary>
    /// Set by ReadDocument and read by every private method; each handler assumes the reader is
    /// positioned on the element it is meant to handle and moves it forward from there.
    /// </summary>
    private System.Xml.XmlTextReader reader;
    internal XmlSheetReader(WorkbookContext workbookContext)
    {
        context = workbookContext;
    }

    /// <summary>
    /// An empty root is skipped whole and nothing is read. Otherwise the reader steps onto the
    /// first child, and the loop runs while ElementMatcher.mth accepts the current node. The loop
    /// only progresses when the branch taken moves the reader past the element it was given, either
    /// by Skip here or inside the called handler.
    /// </summary>
    internal void ReadDocument(System.Xml.XmlTextReader xmlReader)
    {
        string elementName = default(string);

        reader = xmlReader;
        if (xmlReader.IsEmptyElement)
        {
            xmlReader.Skip();
            return;
        }

        xmlReader.Read();
        while (ElementMatcher.mth(xmlReader))
        {
            // Lowercased before comparison, so differently cased spellings in the source reach the
            // same branch, provided the compared text is lowercase.
            elementName = xmlReader.LocalName.ToLower();
            if (elementName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
            {
                ReadPageSetup();
            }
            else if (elementName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
            {
                ReadCellContent();
            }
            else
            {
                // Skip moves past the unknown element together with all its children, keeping the
                // loop on sibling elements.
                xmlReader.Skip();
            }
        }
    }

    /// <summary>
    /// The PageSetup2 is created before any check, but only a non-empty element that carries the
    /// attribute stored in setup.rtx is registered and read. Empty or unnamed elements are skipped
    /// and leave the context unchanged.
    /// </summary>
    private void ReadPageSetup()
    {
        string attributeName = default(string), elementName = default(string);
        PageSetup2 setup;
        setup = new PageSetup2();
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        // Only the one matched attribute is kept here; every other attribute on this element is
        // read past and ignored.
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                attributeName = reader.LocalName;
                if (attributeName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
                {
                    setup.rtx = reader.Value;
                }
            }

            // Returns from the attribute nodes to the element, so the Skip or Read that follows
            // acts on the element itself rather than on an attribute.
            reader.MoveToElement();
        }

        if (setup.rtx == null)
        {
            reader.Skip();
            return;
        }

        // Registered before the children are read, so the entry in context.axmd.amlg is the same
        // instance that the nested handlers go on to fill.
        context.axmd.amlg.Add(setup.rtx, setup);
        reader.Read();
        while (ElementMatcher.mth(reader))
        {
            elementName = reader.LocalName.ToLower();
            if (elementName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
            {
                ReadPageLayout(setup);
            }
            else if (elementName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
            {
                // The two margin branches share ReadMarginGroup, and the boolean chooses which
                // PageSetup2 fields ReadMargins writes.
                ReadMarginGroup(setup, true);
            }
            else if (elementName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
            {
                ReadMarginGroup(setup, false);
            }
            else
            {
                reader.Skip();
            }
        }
    }

    /// <summary>
    /// Reads only the attributes of the current element, and the final Skip discards any child
    /// content. Each known attribute name is turned into a case number through
    /// AttributeTables.bbed; names that TryGetValue does not find are ignored.
    /// </summary>
    private void ReadPageLayout(PageSetup2 setup)
    {
        bool hasSize = false;
        string scaleText = default(string);
        string[] options = default(string[]);
        int optionIndex = default(int);
        string attributeName = default(string);
        int tableIndex = default(int);
        string layoutValue = default(string), option = default(string);
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                attributeName = reader.LocalName;
                // A static table built on the first attribute ever seen and reused by later calls
                // and instances. Its sixteen entries map names to cases 0 through 15.
                if (AttributeTables.bbed == null)
                {
                    AttributeTables.bbed = new System.Collections.Generic.Dictionary<string, int>(16)
                    {
                        {
                            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 0
                        }
                        ,
                        {
                            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 1 }
                        ,
                        {
                            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 2 }
                        ,
                        {
                            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 3 }
                        ,
                        {
                            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 4 }
                        ,
                        {
                            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 5 }
                        ,
                        {
                            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 6 }
                        ,
                        {
                            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 7 }
                        ,
                        {
                            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 8 }
                        ,
                        {
                            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 9 }
                        ,
                        {
                            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 10 }
                        ,
                        {
                            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 11 }
                        ,
                        {
                            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 12 }
                        ,
                        {
                            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 13 }
                        ,
                        {
                            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 14 }
                        ,
                        {
                            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 15 }
                        ,
                    }
                    ;
                }

                if (AttributeTables.bbed.TryGetValue(attributeName, out tableIndex))
                {
                    switch (tableIndex)
                    {
                        // Each length here is the result of ColorFormatter.abdl divided by 72.0,
                        // so a result of 144 is stored as 2.0 and 36 as 0.5.
                        case 0:
                            // Only cases 0 and 1 set hasSize, which decides whether setup.ruy is
                            // called once all attributes are read.
                            hasSize = true;
                            setup.rtz = ColorFormatter.abdl(context.axlp, reader.Value) /
                            72.0;
                            break;
                        case 1:
                            hasSize = true;
                            setup.rua = ColorFormatter.abdl(context.axlp, reader.Value) /
                            72.0;
                            break;
                        case 2:
                            // int.Parse throws on text that is not a whole number, and the
                            // exception propagates out of ReadDocument.
                            setup.rub = int.Parse(reader.Value);
                            break;
                        case 3:
                            // The value is lowercased before the comparison; any value other than
                            // the compared text gives Off.
                            setup.ruc = reader.Value.ToLower() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)
                                ? ToggleState2.On : ToggleState2.Off;
                            break;
                        case 4:
                            setup.rud = ColorFormatter.abdl(context.axlp, reader.Value) /
                            72.0;
                            break;
                        case 5:
                            setup.ruf = ColorFormatter.abdl(context.axlp, reader.Value) /
                            72.0;
                            break;
                        case 6:
                            setup.rue = ColorFormatter.abdl(context.axlp, reader.Value) /
                            72.0;
                            break;
                        case 7:
                            setup.rug = ColorFormatter.abdl(context.axlp, reader.Value) /
                                72.0;
                            break;
                        case 8:
                            // When RangeHelper.babt accepts the text, it is parsed into setup.rul
                            // and setup.rum is cleared. Otherwise setup.rul keeps its previous
                            // value and only setup.rum is set.
                            if (RangeHelper.babt(reader.Value))
                            {
                                setup.rul = int.Parse(reader.Value);
                                setup.rum = false;
                            }
                            else
                            {
                                setup.rum = true;
                            }

                            break;
                        case 9:
                            // Case 9 sets setup.run while cases 10 and 11 clear it, so whichever
                            // of these attributes comes last in the element decides the final
                            // flag.
                            setup.run = true;
                            scaleText = reader.Value;
                            // When the value ends with the compared text, exactly one trailing
                            // character is removed before ColorFormatter.abdr parses it, so a
                            // five-character value is passed on with four.
                            if (scaleText.EndsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)))
                            {
                                scaleText = scaleText.Substring(0, scaleText.Length - 1);
                            }

                            setup.ruo = ColorFormatter.abdr(scaleText);
                            break;
                        case 10:
                            setup.run = false;
                            setup.ruq = int.Parse(reader.Value);
                            break;
                        case 11:
                            setup.run = false;
                            setup.rup = int.Parse(reader.Value);
                            break;
                        case 12:
                            // The three branches only ever set setup.rur and setup.rus to true.
                            // The first sets both, the second only rur and the third only rus, and
                            // any other value leaves both as they were.
                            layoutValue = reader.Value;
                            if (layoutValue == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
                            {
                                setup.rur = true;
                                setup.rus = true;
                            }
                            else if (layoutValue == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
                            {
                                setup.rur = true;
                            }
                            else if (layoutValue == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
                            {
                                setup.rus = true;
                            }

                            break;
                        case 14:
                            // Splits on single spaces and tests each token on its own, so several
                            // options can be set at once. Tokens that match none of the
                            // comparisons are ignored. Three of the tested tokens have the same
                            // effect, clearing setup.ruw, while the others each set one flag to
                            // true.
                            options = reader.Value.Split(' ');
                            for (optionIndex = 0; optionIndex < options.Length; optionIndex++)
                            {
                                option = options[optionIndex];
                                if (option == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
                                {
                                    setup.rux = true;
                                }
                                else if (option == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)
                                    || option == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)
                                    || option == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
                                {
                                    setup.ruw = false;
                                }
                                else if (option == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
                                {
                                    setup.ruu = true;
                                }
                                else if (option == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
                                {
                                    setup.ruv = true;
                                }
                            }

                            break;
                        case 15:
                            // Hidden only for an exact, case-sensitive match; any other value
                            // gives Visible.
                            setup.rut = reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)
                                ? CellVisibility.Hidden : CellVisibility.Visible;
                            break;
                    }
                }
            }

            reader.MoveToElement();
        }

        if (hasSize)
        {
            // Called once, after all attributes are read, so it sees both sizes when both were
            // given, whatever their order.
            setup.ruy();
        }

        // Skip after MoveToElement leaves the reader past this element, which the loop in
        // ReadPageSetup relies on to move on.
        reader.Skip();
    }

    /// <summary>
    /// Handles a wrapper element. Matching children go to ReadMargins with the same flag, and all
    /// others are skipped. Names are compared here without lowercasing, unlike in ReadDocument and
    /// ReadPageSetup.
    /// </summary>
    private void ReadMarginGroup(PageSetup2 setup, bool useFirst)
    {
        string elementName = default(string);
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        while (ElementMatcher.mth(reader))
        {
            elementName = reader.LocalName;
            if (elementName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
            {
                ReadMargins(setup, useFirst);
            }
            else
            {
                reader.Skip();
            }
        }
    }

    /// <summary>
    /// With useFirst true, the first matched attribute goes to setup.ruh and the second to
    /// setup.ruj. With useFirst false, the first goes to setup.rui and the third to setup.ruk.
    /// Attributes not meant for the current flag are read and dropped. Each stored value is
    /// ColorFormatter.abdl's result divided by 72.0.
    /// </summary>
    private void ReadMargins(PageSetup2 setup, bool useFirst)
    {
        string attributeName = default(string);
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                attributeName = reader.LocalName;
                if (attributeName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18))
                {
                    if (useFirst)
                    {
                        setup.ruh = ColorFormatter.abdl(context.axlp, reader.Value) /
                            72.0;
                    }
                    else
                    {
                        setup.rui = ColorFormatter.abdl(context.axlp, reader.Value) /
                        72.0;
                    }
                }
                else if (attributeName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18))
                {
                    if (useFirst)
                    {
                        setup.ruj = ColorFormatter.abdl(context.axlp, reader.Value) /
                            72.0;
                    }
                }
                else if (attributeName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18))
                {
                    if (!useFirst)
                    {
                        setup.ruk = ColorFormatter.abdl(context.axlp, reader.Value) /
                        72.0;
                    }
                }
            }

            reader.MoveToElement();
        }

        // Ends past the element, skipping any children, so the loop in ReadMarginGroup moves on to
        // the next sibling.
        reader.Skip();
    }

    /// <summary>
    /// Reads the key and kind attributes first. Only an element whose kind equals the compared text
    /// and that has content leads to a new CellContent, which is stored in context.axmd.amlh under
    /// key before its children are read.
    /// </summary>
    private void ReadCellContent()
    {
        CellContent content = default(CellContent);
        string attributeName = default(string), elementName = default(string);
        string kind, key;
        kind = null;
        key = null;
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                attributeName = reader.LocalName;
                if (attributeName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15))
                {
                    key = reader.Value;
                }
                else if (attributeName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15))
                {
                    kind = reader.Value;
                }
            }

            reader.MoveToElement();
        }

        // Elements of another kind, or with no kind attribute, return here without creating or
        // registering anything.
        if (kind == null || kind != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15))
        {
            return;
        }

        if (reader.IsEmptyElement)
        {
            return;
        }

        // Built from context.axlq.aepe() with null and false and registered at once, so the
        // children below fill the instance already held by context.axmd.amlh.
        content = new CellContent(context.axlq
        .aepe(), null, false);
        context.axmd.amlh.Add(key, content);
        reader.Read();
        while (ElementMatcher.mth(reader))
        {
            elementName = reader.LocalName;
            if (elementName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15))
            {
                ReadCellContentAttributes(content);
            }
            else
            {
                reader.Skip();
            }
        }
    }

    /// <summary>
    /// Applies the attributes of one child element to content and then skips the element. Attribute
    /// names are lowercased and mapped through AttributeTables.bbee to case numbers, and unmapped
    /// names are ignored.
    /// </summary>
    private void ReadCellContentAttributes(CellContent content)
    {
        string positionValue = default(string);
        int spaceIndex = default(int);
        string[] parts = default(string[]);
        bool startsWithMinus = default(bool);
        string attributeName = default(string);
        int tableIndex = default(int);
        if (reader.HasAttributes)
        {
            positionValue = null;
            while (reader.MoveToNextAttribute())
            {
                attributeName = reader.LocalName.ToLower();
                // Built once, on first use, with nine entries mapping names to cases 0 through 8,
                // then shared by all later calls.
                if (AttributeTables.bbee == null)
                {
                    AttributeTables.bbee = new System.Collections.Generic.Dictionary<string, int>(9)
                    {
                        {
                            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 0
                        }
                        ,
                        {
                            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 1 }
                        ,
                        {
                            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 2 }
                        ,
                        {
                            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 3 }
                        ,
                        {
                            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 4 }
                        ,
                        {
                            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 5 }
                        ,
                        {
                            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 6 }
                        ,
                        {
                            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 7 }
                        ,
                        {
                            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 8 }
                        ,
                    }
                    ;
                }

                if (AttributeTables.bbee.TryGetValue(attributeName, out tableIndex))
                {
                    switch (tableIndex)
                    {
                        case 0:
                            // When context.axmf holds an entry for the value, that mapped string
                            // is passed to content.wwg in its place; otherwise the raw value is
                            // used.
                            if (context.axmf[reader.Value] != null)
                            {
                                content.wwg((string)context.axmf[reader.Value]);
                            }
                            else
                            {
                                content.wwg(reader.Value);
                            }

                            break;
                        case 1:
                            // Cases 1 to 3 pass true only when the lowercased value equals the
                            // compared text. Case 3 and case 4 both call wwm, one with a bool and
                            // the other with the number from ColorFormatter.abdl.
                            content.wwn(reader.Value.ToLower() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
                            break;
                        case 2:
                            content.wwl(reader.Value.ToLower() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
                            break;
                        case 3:
                            content.wwm(reader.Value.ToLower() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
                            break;
                        case 4:
                            content.wwm(ColorFormatter.abdl(context.axlp, reader.Value));
                            break;
                        case 5:
                            content.wwg(ColorFormatter.abdo(reader.Value));
                            break;
                        case 6:
                            // Only stored here; the check after the switch acts on it.
                            positionValue = reader.Value;
                            break;
                        case 8:
                            // Acts only on values that contain a space, differ from the compared
                            // text and split into at least two parts. The sign of the first part
                            // picks the call: "-2 4" calls content.wwg(true), "3 4" calls
                            // content.wwr(true), and "3" changes nothing.
                            spaceIndex = reader.Value.IndexOf(' ');
                            if (spaceIndex == -1)
                            {
                                break;
                            }

                            if (reader.Value.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)))
                            {
                                break;
                            }

                            parts = reader.Value.Split(' ');
                            if (parts.Length < 2)
                            {
                                break;
                            }

                            startsWithMinus = parts[0][0] == '-';
                            if (startsWithMinus)
                            {
                                content.wwg(true);
                            }
                            else
                            {
                                content.wwr(true);
                            }

                            break;
                    }
                }

                // Runs after every attribute, not once at the end. Once the stored position value
                // matches, content.wwg(FlagKind2.Superscript) is applied again for each later
                // attribute of the same element.
                if (positionValue != null && positionValue == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
                {
                    content.wwg(FlagKind2.Superscript);
                    if (positionValue == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
                    {
                        content.wwg(FlagKind2.Subscript);
                    }
                }
            }

            reader.MoveToElement();
        }

        // Moves past the element and its children, so the loop in ReadCellContent continues with
        // the next sibling.
        reader.Skip();
    }
}
