/*
 * Builds format descriptors from a format name, reads a nested sheet XML element into an element
 * sink, and resolves cross-references between defined-name entries. ParseFormat picks an
 * ElementFlags value from the name and sets a few record options on the new descriptor.
 * ReadSheetXml walks the child elements of the current element and forwards attribute text to the
 * sink as booleans, recursing into nested elements with a child sink. ResolveEntries first pairs
 * up to four defined names with their counterparts, then uses those pairings to scale the
 * descriptors that boolean attributes point at.
 */
using System;
using System.Xml;
using System.Collections;

internal partial class WorksheetReader
{
    /// <summary>
    /// Only "protection" yields Linked and only "calculation" yields Fixed; every other name,
    /// including null or an unknown one, stays Normal.
    /// </summary>
    private FrameDescriptor ParseFormat(string name)
    {
        ElementFlags tableFormat = ElementFlags.Normal;
        FrameDescriptor result;

        if (name == "main")
        {
            tableFormat = ElementFlags.Normal;
        }
        else if (name == "protection")
        {
            tableFormat = ElementFlags.Linked;
        }
        else if (name == "editing")
        {
            tableFormat = ElementFlags.Normal;
        }
        else if (name == "calculation")
        {
            tableFormat = ElementFlags.Fixed;
        }

        result = new FrameDescriptor(tableFormat, true, context);

        // This chain is separate from the first one, so "showandview" and "graph" keep Normal
        // flags and only add a RecordFlag.
        if (name == "showandview")
        {
            result.rxp(RecordFlag.Secondary);
        }
        else if (name == "graph")
        {
            result.rxp(RecordFlag.Primary);
        }

        // Every descriptor gets both options, whatever the name, after any name-specific flag.
        result.rxp(RecordOption.Inherit);
        result.rxx(RecordOption.Override);

        return result;
    }

    /// <summary>
    /// The reader must be on the start tag of the element whose children are read; Read steps into
    /// the first child, and the loop ends at the parent's end tag, which ReadEndElement then
    /// consumes.
    /// </summary>
    private void ReadSheetXml(System.Xml.XmlTextReader reader, ElementSink sink)
    {
        string Index = null, Type = null, Key = null, DataType = null;
        CellData xmlColor = default(CellData);

        // vme is called with false before any child is read, so a later matching child can only
        // replace that value.
        sink.vme(false);
        reader.Read();

        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            // MoveToContent passes over whitespace and comments; any other non-element node, such
            // as text, is skipped.
            reader.MoveToContent();
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == " ")
            {
                // A null result makes no sink call; otherwise the sink receives whether the text
                // differs from the literal.
                Index = ReadAttributeText(reader);
                if (Index != null)
                {
                    sink.vmg(Index != " ");
                }
            }
            else if (reader.LocalName == " ")
            {
                Type = ReadAttributeText(reader);
                if (Type != null)
                {
                    sink.vlw(Type != " ");
                }
            }
            else if (reader.LocalName == " ")
            {
                Key = ReadAttributeText(reader);
                if (Key != null)
                {
                    sink.vmh(Key != " ");
                }
            }
            else if (reader.LocalName == " ")
            {
                DataType = ReadAttributeText(reader);
                if (DataType != null)
                {
                    sink.vme(DataType != " ");
                }
            }
            else if (reader.LocalName == " ")
            {
                // When amsw is set, it is prepared with amtd, then converted with styleTable and
                // sent to vlw, the same member the Type branch uses, so whichever of the two comes
                // later in the document makes the last call.
                xmlColor = ReadDefaultFormat(reader);
                if (xmlColor.amsw != null)
                {
                    xmlColor.amtd(context, false);
                    sink.vlw(ValueConverter.aklo(xmlColor.amsw, styleTable));
                }
            }
            else if (reader.LocalName == " ")
            {
                // An empty element has no end tag for the recursive call to consume, so it is
                // skipped instead.
                if (reader.IsEmptyElement)
                {
                    reader.Skip();
                }
                else
                {
                    this.ReadSheetXml(reader, sink.vmi());
                }
            }
            else
            {
                // Skip drops an unrecognised element together with its whole subtree.
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ResolveEntries()
    {
        bool containsMainSetting = false;
        // Only the first four defined names are paired; for example, a Count of 6 gives 4 and a
        // Count of 2 gives 2.
        int xmlModels = Math.Min(DefinedNames.Count, 4);

        for (int leap = 0; leap < xmlModels; leap++)
        {
            CellEntry b = (CellEntry)DefinedNames[leap];
            if (b.lee != null)
            {
                continue;
            }

            // An entry with no lee must have a counterpart, or parsing fails with InvalidName and
            // the entry's leg in the message.
            CellEntry d = FindByReference(b);
            if (d == null)
            {
                throw new FormulaParseException(ErrorCode.InvalidName,
                    " " + b.leg + " ");
            }

            CopyDefinedName(b, d);
            CopyDefinedName(d, b);

            // The first non-Fixed pair is called with false and gets lek true; every later
            // non-Fixed pair gets true and lek false. For example, with leaps 1 and 2 non-Fixed,
            // leap 1 gets lek true and leap 2 gets false.
            if (b.led.rxo() != ElementFlags.Fixed)
            {
                context.ppz(containsMainSetting, b.led);
                context.ppz(containsMainSetting, d.led);
                b.lek = !containsMainSetting;
                d.lek = !containsMainSetting;
                containsMainSetting = true;
            }
            else
            {
                context.ppz(false, b.led);
            }
        }

        IDictionaryEnumerator dicEnum = attributeMap.GetEnumerator();
        while (dicEnum.MoveNext())
        {
            AttributeName keyValue = (AttributeName)dicEnum.Key;
            string a = (string)dicEnum.Value;

            if (a == null || a == "")
            {
                continue;
            }

            // Each value holds two entry names separated by a single space, and both names must
            // resolve.
            string[] vs = a.Split(new char[] { ' ' });
            CellEntry oo = FindByName(vs[0]);
            CellEntry ss = FindByName(vs[1]);

            if (oo == null)
            {
                throw new FormulaParseException(ErrorCode.InvalidName,
                    " " + vs[0] + " ");
            }
            if (ss == null)
            {
                throw new FormulaParseException(ErrorCode.InvalidName,
                    " " + vs[1] + " ");
            }

            // aias receives the inverse of the first named entry's lek, which the pairing loop
            // above may have set.
            keyValue.aias(!oo.lek);

            if (oo.led.rxo() == ElementFlags.Fixed)
            {
                continue;
            }
            if (!IsBooleanAttribute(keyValue))
            {
                continue;
            }

            // For example, if oo is Normal and ss is Linked, ss is used; if oo is Linked, oo is
            // kept; any other case falls back to oo's counterpart.
            CellEntry s = oo;
            if (oo.led.rxo() == ElementFlags.Normal)
            {
                s = ss;
            }
            if (s.led.rxo() != ElementFlags.Linked)
            {
                s = FindByReference(oo);
            }

            // lel marks a descriptor as already scaled, so an entry reached through several
            // attributes is multiplied only once.
            if (s.lel)
            {
                continue;
            }

            FrameDescriptor structSetting = s.led;
            // Each positive value is scaled by 100, so 0.25 becomes 25; the rxy step runs only for
            // Relative mode with a nonzero ryp.
            if (structSetting.rye() > 0d)
            {
                structSetting.ryf(100d * structSetting.rye());
            }
            if (structSetting.ryj() > 0d)
            {
                structSetting.ryh(100d * structSetting.ryj());
            }
            if (structSetting.ryq() == FormulaMode.Relative && structSetting.ryp() != 0d)
            {
                structSetting.rxy(100d * structSetting.ryp());
            }
            if (!structSetting.ryb())
            {
                // These values are held as objects, so they are cast to double, scaled and boxed
                // again.
                structSetting.ryc((object)(100d * (double)structSetting.rxy()));
            }
            if (!structSetting.rxt())
            {
                structSetting.rxx((object)(100d * (double)structSetting.rxw()));
            }
            s.lel = true;
        }
    }

    /// <summary>
    /// Returns true for the fourteen listed CellKind values and false for any other, which limits
    /// the scaling step in ResolveEntries to these kinds.
    /// </summary>
    private bool IsBooleanAttribute(AttributeName attribute)
    {
        CellKind keyType = attribute.aian();
        switch (keyType)
        {
            case CellKind.Hidden:
            case CellKind.Locked:
            case CellKind.WrapText:
            case CellKind.ShrinkToFit:
            case CellKind.Bold:
            case CellKind.Italic:
            case CellKind.Underline:
            case CellKind.Strikeout:
            case CellKind.Outline:
            case CellKind.Shadow:
            case CellKind.Superscript:
            case CellKind.Subscript:
            case CellKind.AutoFilter:
            case CellKind.Selected:
                return true;
            default:
                return false;
        }
    }
}
