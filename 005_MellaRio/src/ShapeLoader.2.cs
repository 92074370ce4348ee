/*
 * Turns parsed shape XML into drawing shapes on shapeList, then fills each shape's anchor style
 * from its child elements. LoadChildren first calls TryLoadShape, which picks an AddShape overload
 * from the format code, the type name and the useAbsolutePosition flag. It stores the result in
 * context.Shape and gives it a new LinkInfo anchor, which every later step reads through
 * Anchor.Style, so that call must come first. LoadShapeProperties routes each element by local
 * name either to LoadShapeAttributes or into serialized XML strings on the style.
 * LoadShapeAttributes in turn hands nested elements to LoadTextProperties, LoadPictureData and
 * other readers.
 */
using System.Drawing;
using System.Xml;

internal partial class ShapeLoader
{
    /// <summary>
    /// Used only for format codes other than NotPrimitive on the two-cell path: a larger FromRow
    /// rejects the shape, and a larger ToRow is clamped to this value.
    /// </summary>
    private const int MaxRowIndex = 1048575;
    /// <summary>
    /// Converts the context's fractional positions to the integer units given to AddShape; for
    /// example, a Left of 0.25 becomes 1000 after the int cast truncates it.
    /// </summary>
    private const double PositionScale = 4000d;

    /// <summary>
    /// Returns false only when FromRow exceeds MaxRowIndex on the two-cell path for format codes
    /// other than NotPrimitive; every other path ends with context.Shape set and a fresh anchor.
    /// </summary>
    private bool TryLoadShape(ShapeContext2 context)
    {
        DrawingShape shape;
        // TwoCell is the default, and it is replaced by the parsed mode only when ModeText is
        // present.
        CellKind7 mode = CellKind7.TwoCell;
        if (context.ModeText != null)
        {
            mode = CodeTranslator.ParseShadingMode(context.ModeText);
        }

        // Non-primitive shapes are built from GetShapeKind and the rest from GetFormatCode; within
        // each group, the first test that matches picks the AddShape overload.
        if (context.GetFormatCode() == FormatCode.NotPrimitive)
        {
            if (context.TypeName == "")
            {
                // Added by kind only, with no position; context.Shape is set and MarkHandled is
                // called here, before the shared tail sets context.Shape again.
                shape = shapeList.AddShape(context.GetShapeKind());
                context.Shape = shape;
                context.MarkHandled();
            }
            else if (useAbsolutePosition)
            {
                // Passes the four scaled edges in top, left, bottom, right order, unlike
                // AddAbsoluteShape below, which takes left, top, width and height.
                shape = shapeList.AddShape(context.GetShapeKind(), mode,
                    (int)(context.Top * PositionScale),
                    (int)(context.Left * PositionScale),
                    (int)(context.Bottom * PositionScale),
                    (int)(context.Right * PositionScale));
            }
            else if (context.GetShapeKind() == NodeKind.Group)
            {
                // Groups take no position; the anchor given here is replaced by another new
                // LinkInfo at the shared tail.
                shape = shapeList.AddShape(NodeKind.Group);
                context.Shape = shape;
                context.MarkHandled();
                shape.Anchor = new LinkInfo(true);
            }
            else if (context.TypeName == "")
            {
                // Start cell with offsets plus a width and height; the mode is set afterwards
                // because this overload takes none.
                shape = shapeList.AddShape(context.GetShapeKind(), context.FromRow, context.FromRowOffset,
                    context.FromColumn, context.FromColumnOffset, context.Width, context.Height);
                shape.SetMode(mode);
            }
            else
            {
                shape = shapeList.AddShape(context.GetShapeKind(), mode, context.FromRow, context.FromRowOffset,
                    context.FromColumn, context.FromColumnOffset, context.ToRow, context.ToRowOffset,
                    context.ToColumn, context.ToColumnOffset, null);
            }
        }
        else
        {
            if (context.TypeName == "")
            {
                // Format-code shape with every position argument zero.
                shape = shapeList.AddShape(context.GetFormatCode(), 0, 0, 0, 0);
                context.Shape = shape;
                context.MarkHandled();
            }
            else if (useAbsolutePosition)
            {
                // Width and height come from edge differences before scaling: Left 1 and Right 1.5
                // give x 4000 and width 2000.
                shape = shapeList.AddAbsoluteShape(context.GetFormatCode(),
                    (int)(context.Left * PositionScale),
                    (int)(context.Top * PositionScale),
                    (int)((context.Right - context.Left) * PositionScale),
                    (int)((context.Bottom - context.Top) * PositionScale));
            }
            else if (context.TypeName == "")
            {
                shape = shapeList.AddShape(context.GetFormatCode(), context.FromRow, context.FromRowOffset,
                    context.FromColumn, context.FromColumnOffset, context.Width, context.Height);
                shape.SetMode(mode);
            }
            else
            {
                // A start row past the limit aborts the load, so LoadChildren reads no properties
                // for this element.
                if (context.FromRow > MaxRowIndex)
                {
                    return false;
                }
                // An end row past the limit is clamped rather than rejected and written back into
                // the context; for example, a ToRow of 1048600 becomes 1048575.
                if (context.ToRow > MaxRowIndex)
                {
                    context.ToRow = MaxRowIndex;
                }
                shape = shapeList.AddShape(context.GetFormatCode(), context.FromRow, context.FromRowOffset,
                    context.FromColumn, context.FromColumnOffset, context.ToRow, context.ToRowOffset,
                    context.ToColumn, context.ToColumnOffset);
                shape.GetProperties().Visible(false);
                // Unlike the other positioned branches, this one sets the mode only when ModeText
                // was given, so the TwoCell default is not applied explicitly here.
                if (context.ModeText != null)
                {
                    shape.SetMode(mode);
                }
            }
        }

        // Shared tail for every successful path; the property loaders depend on this anchor
        // existing.
        context.Shape = shape;
        shape.Anchor = new LinkInfo(true);
        // The cast assumes that a kind of Arrow means the created shape is an ArrowShape8;
        // otherwise it throws InvalidCastException.
        if (context.GetShapeKind() == NodeKind.Arrow)
        {
            ((ArrowShape8)shape).GetOrCreateHelper().SetEnabled(true);
        }
        return true;
    }

    private void LoadChildren(XmlElement element, ShapeContext2 context)
    {
        // A rejected shape means nothing from this element is read.
        if (!TryLoadShape(context))
        {
            return;
        }

        // A flat context treats the element itself as the single property element; otherwise each
        // direct child element is dispatched, and the as-cast skips text and comment nodes.
        if (context.IsFlat)
        {
            LoadShapeProperties(element, context);
            return;
        }

        XmlNodeList children = element.ChildNodes;
        for (int i = 0; i < children.Count; i++)
        {
            XmlElement child = children[i] as XmlElement;
            if (child != null)
            {
                LoadShapeProperties(child, context);
            }
        }
    }

    private void LoadShapeProperties(XmlElement element, ShapeContext2 context)
    {
        // Relies on TryLoadShape having run, since context.Shape and its Anchor are dereferenced
        // without checks.
        ShapeStyle4 style = context.Shape.Anchor.Style;
        string name = element.LocalName;
        if (name == "")
        {
            // Both of the first two branches replace Settings with a new record, dropping any
            // earlier one; the second also marks it as extended before attributes are read.
            style.Settings = new SettingsRecord();
            LoadShapeAttributes(element, context);
        }
        else if (name == "")
        {
            style.Settings = new SettingsRecord();
            style.Settings.IsExtended = true;
            LoadShapeAttributes(element, context);
        }
        else if (name == "")
        {
            // These remaining names are kept only as serialized XML strings on the style and are
            // not parsed further.
            style.AlternateXml = XmlSerializationHelper.ToXmlString(element);
        }
        else if (name == "")
        {
            style.ExtensionXml = XmlSerializationHelper.ToXmlString(element);
        }
        else if (name == "")
        {
            style.StyleXml = XmlSerializationHelper.ToXmlString(element);
        }
    }

    private void LoadShapeAttributes(XmlElement element, ShapeContext2 context)
    {
        // Writes into the Settings record that LoadShapeProperties has just created; reference and
        // formula values are also pushed to the shape itself, and attributes with any other name
        // are ignored.
        SettingsRecord settings = context.Shape.Anchor.Style.Settings;
        foreach (XmlAttribute attribute in element.Attributes)
        {
            string name = attribute.LocalName;
            string value = attribute.Value;
            if (name == "")
            {
                settings.Name = value;
            }
            else if (name == "")
            {
                settings.Reference = value;
                context.Shape.SetReference(value);
            }
            else if (name == "")
            {
                settings.Formula = value;
                context.Shape.SetFormulaText(value);
            }
            else if (name == "")
            {
                settings.Macro = value;
            }
        }

        // Set only when a text child is seen; without one, the shape's column format is cleared
        // after the loop.
        bool hasText = false;
        XmlNodeList children = element.ChildNodes;
        for (int i = 0; i < children.Count; i++)
        {
            XmlElement child = children[i] as XmlElement;
            if (child == null)
            {
                continue;
            }

            string childName = child.LocalName;
            if (childName == "" || childName == "")
            {
                // Each nested branch creates the record it fills before calling its reader, so the
                // reader finds a fresh object through Settings.
                settings.Paragraph = new ParagraphRecord();
                LoadPictureData(child, context);
            }
            else if (childName == "")
            {
                settings.CellFormat = new CellFormat5();
                ReadChildElements2(child, context);
            }
            else if (childName == "")
            {
                // The child is serialized first, and the same string then feeds
                // CollectMatchingKeys after LoadExtraProperties has parsed the element.
                settings.ExtensionXml = XmlSerializationHelper.ToXmlString(child);
                LoadExtraProperties(child, context);
                CollectMatchingKeys(settings.ExtensionXml);
            }
            else if (childName == "")
            {
                settings.TextXml = XmlSerializationHelper.ToXmlString(child);
                LoadTextProperties(child, context);
                hasText = true;
            }
        }

        if (!hasText)
        {
            context.Shape.SetColumnFormat(null);
        }
    }

    private void LoadTextProperties(XmlElement element, ShapeContext2 context)
    {
        // Stays null when Settings is absent, which turns off the header override check below.
        CellFormat5 cellFormat = null;
        if (context.Shape.Anchor.Style.Settings != null)
        {
            cellFormat = context.Shape.Anchor.Style.Settings.CellFormat;
        }

        if (context.Shape.GetColumnFormat() == null)
        {
            // Creates a ColumnFormat2 from the shape style only if none exists, so earlier colour
            // tables survive repeated calls.
            context.Shape.SetColumnFormat(new ColumnFormat2(context.Shape.GetStyle()));
        }

        ColumnFormat2 format = context.Shape.GetColumnFormat();
        XmlNodeList children = element.ChildNodes;
        for (int i = 0; i < children.Count; i++)
        {
            XmlElement child = children[i] as XmlElement;
            if (child == null)
            {
                continue;
            }

            string name = child.LocalName;
            if (name == "")
            {
                // Besides filling PrimaryTable, the primary colour sets the shape's border and
                // alpha unless header strings override it.
                XmlTextReader reader = CreateXmlReader(child);
                format.PrimaryTable.Key = reader.GetAttribute("");
                EntryList5 entries = new EntryList5();
                ColorValue color = ColorConverter3.ReadColor(reader, entries);
                format.PrimaryTable.Value = color;

                bool overridden = false;
                if (cellFormat != null && cellFormat.Headers != null)
                {
                    HeaderStrings headers = cellFormat.Headers;
                    // Any one of the four header texts being non-null counts as an override and
                    // leaves the properties untouched.
                    if (headers.Text5 != null || headers.Text7 != null || headers.Text8 != null || headers.Text6 != null)
                    {
                        overridden = true;
                    }
                }

                if (!overridden)
                {
                    ShapeProperties properties = context.Shape.GetProperties();
                    if (format.PrimaryTable.Key == "")
                    {
                        properties.Visible(false);
                    }
                    else
                    {
                        properties.BorderColor(Color.FromArgb(color.GetArgbValue(colorResolver)));
                        object alpha = entries.GetValue(ValueKind5.Alpha);
                        if (alpha != null)
                        {
                            // The alpha entry is divided by 100000, so a stored 50000 gives 0.5.
                            properties.SetAlpha((int)alpha / 100000d);
                        }
                    }
                }
            }
            else if (name == "")
            {
                XmlTextReader reader = CreateXmlReader(child);
                format.TertiaryTable.Key = reader.GetAttribute("");
                // For an empty element only the key is stored, and no colour is read.
                if (!reader.IsEmptyElement)
                {
                    EntryList5 entries = new EntryList5();
                    ColorValue color = ColorConverter3.ReadColor(reader, entries);
                    format.TertiaryTable.Value = color;
                }
            }
            else if (name == "")
            {
                XmlTextReader reader = CreateXmlReader(child);
                string schemeName = reader.GetAttribute("");
                format.SecondaryTable.Key = schemeName;
                // The helper is created even when no scheme name is applied.
                AttributeInfo helper = context.Shape.GetOrCreateHelper();
                if (schemeName != null && schemeName != "")
                {
                    helper.GetColorInfo().SetSchemeName(schemeName);
                }
                if (!reader.IsEmptyElement)
                {
                    ColorValue color = ColorConverter3.ReadColor(reader, null);
                    format.SecondaryTable.Value = color;
                    // The colour is copied to the helper only if its colour info lacks the Custom
                    // flag, so a custom colour already set is kept.
                    if (!helper.GetColorInfo().HasFlag(CellFlag.Custom))
                    {
                        helper.GetColorInfo().Color = color;
                    }
                }
            }
            else if (name == "")
            {
                XmlTextReader reader = CreateXmlReader(child);
                format.QuaternaryTable.Key = reader.GetAttribute("");
                if (!reader.IsEmptyElement)
                {
                    format.QuaternaryTable.Value = ColorConverter3.ReadColor(reader, null);
                }
            }
        }
    }

    private void LoadPictureData(XmlElement element, ShapeContext2 context)
    {
        // Stays null when Settings is absent; the readers below still run, and only the record
        // updates are skipped.
        ParagraphRecord paragraph = null;
        if (context.Shape.Anchor.Style.Settings != null)
        {
            paragraph = context.Shape.Anchor.Style.Settings.Paragraph;
        }

        XmlNodeList children = element.ChildNodes;
        for (int i = 0; i < children.Count; i++)
        {
            XmlElement child = children[i] as XmlElement;
            if (child == null)
            {
                continue;
            }

            string name = child.LocalName;
            if (name == "")
            {
                if (paragraph != null)
                {
                    // A new ExternalReferenceInfo replaces any earlier one before
                    // ReadElementContent reads the child.
                    paragraph.ExternalReference = new ExternalReferenceInfo();
                }
                ReadElementContent(child, context);
            }
            else if (name == "" || name == "" || name == "")
            {
                if (paragraph != null)
                {
                    // Three element names share this branch, and each matching child overwrites
                    // Paragraph.Xml, so the last one wins.
                    paragraph.Xml = XmlSerializationHelper.ToXmlString(child);
                }
                LoadPictureElement(child, context);
            }
        }
    }
}
