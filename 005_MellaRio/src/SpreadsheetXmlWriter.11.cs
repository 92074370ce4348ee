/*
 * Writes one spreadsheet item's series fill, cell value, text format, fill and border settings as
 * nested XML elements through an XmlTextWriter, emitting a section only when the item carries data
 * for it. TryWriteSheet builds a writer around a FormatTable and an ExtensionItem and runs
 * WriteItem, which gathers the item's value, decides whether anything needs writing, and then
 * calls the section writers in a fixed order. For formula items whose own part is missing, each
 * section falls back to the matching part of the owning container's extension and copies it into
 * the item, so the item is changed by writing it. All color output goes through
 * WriteStyleSetEntries, which opens a scheme, preset or resolved color element and then adds its
 * modifier tags. A second constructor built on an ExportContext supports writing series fills
 * without any item.
 */
using System.Drawing;
using System.Xml;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial class SpreadsheetXmlWriter
{
    /// <summary>
    /// Source of picture relation ids when the writer was built from a table; it stays null for the
    /// context constructor.
    /// </summary>
    private FormatTable _table;

    /// <summary>
    /// Item being serialized; only the table constructor sets it, so methods that read it can run
    /// only on writers created through TryWriteSheet.
    /// </summary>
    private ExtensionItem _item;

    /// <summary>
    /// Workbook style sheet passed to every color write so scheme and non-RGB colors can be
    /// resolved; both constructors set it.
    /// </summary>
    private StyleSheet _styleSheet;

    /// <summary>
    /// Chooses where WritePicture looks up image relations: the context's relations when true, the
    /// table when false.
    /// </summary>
    private bool _fromContext;

    private ExportContext _context;

    /// <summary>
    /// Returns false without writing for a null item; otherwise returns the result of WriteItem,
    /// which is also false when the item had nothing to write.
    /// </summary>
    internal static bool TryWriteSheet(XmlTextWriter writer, FormatTable table, ExtensionItem item)
    {
        if (item == null)
        {
            return false;
        }

        SpreadsheetXmlWriter sheetWriter = new SpreadsheetXmlWriter(table, item);
        return sheetWriter.WriteItem(writer);
    }

    private SpreadsheetXmlWriter(FormatTable table, ExtensionItem item)
    {
        _table = table;
        _styleSheet = table.Workbook.StyleSheet;
        _item = item;
    }

    /// <summary>
    /// This writer leaves _item and _table unset, so of its instance methods only WriteSeriesValues
    /// and the writers it reaches are usable; pictures then resolve their relations through the
    /// context.
    /// </summary>
    internal SpreadsheetXmlWriter(ExportContext context)
    {
        _fromContext = true;
        _context = context;
        _styleSheet = context.Workbook.StyleSheet;
    }

    private bool WriteItem(XmlTextWriter writer)
    {
        CellReference reference = _item.GetReference();
        CellValue5 value = _item.GetValue();
        // A container item with no value of its own borrows the first cell value when its token
        // kind is Reference; other token kinds leave the value null.
        if (value == null && _item.Kind == ObjectKind.Container)
        {
            CellContainer container = (CellContainer)_item.Target;
            if (container.GetTokenKind() == TokenKind2.Reference)
            {
                value = container.GetCells().GetFirstValue();
            }
        }

        _item.Normalize();
        bool hasSeries = IsSeriesReference(reference);
        bool hasValue = value != null && !value.IsEmpty();
        bool hasFormat = HasFormat();
        // The decision uses only the item's own series, value and format; the container fallbacks
        // below run only once the element is being written, so an item with nothing of its own
        // returns false even if its container has formatting.
        if (!hasSeries && !hasValue && !hasFormat)
        {
            return false;
        }

        // Sections appear inside this element in a fixed order: series fill, value, text format,
        // fill, border.
        writer.WriteStartElement("", null);
        if (hasSeries)
        {
            WriteSeriesValues(writer, reference.GetSeries());
        }
        else if (_item.Kind == ObjectKind.Formula && _item.Target is FormulaCell)
        {
            CellContainer container = ((FormulaCell)_item.Target).GetContainer();
            if (container != null)
            {
                CellReference inherited = container.GetExtension().GetReference();
                if (inherited != null && IsSeriesReference(inherited))
                {
                    WriteSeriesValues(writer, inherited.GetSeries());
                }
            }
        }

        if (hasValue)
        {
            WriteValue(writer, value);
        }
        else if (_item.Kind == ObjectKind.Formula && _item.Target is FormulaCell)
        {
            CellContainer container = ((FormulaCell)_item.Target).GetContainer();
            if (container != null)
            {
                CellValue5 inheritedValue = container.GetExtension().GetValue();
                if (inheritedValue != null && !inheritedValue.IsEmpty())
                {
                    WriteValue(writer, inheritedValue);
                }
            }
        }

        // Each of these writes nothing when neither the item nor, for formula cells, its container
        // has that part.
        WriteTextFormat(writer);
        WriteFill(writer);
        WriteBorder(writer);
        writer.WriteEndElement();
        return true;
    }

    /// <summary>
    /// True when the item has a non-empty text format, any fill, or any border; an empty text
    /// format counts as absent, while fill and border count as soon as they exist.
    /// </summary>
    private bool HasFormat()
    {
        if (_item.GetTextFormat() != null && !_item.GetTextFormat().IsEmpty())
        {
            return true;
        }

        if (_item.GetFill() != null)
        {
            return true;
        }

        return _item.GetBorder() != null;
    }

    private void WriteBorder(XmlTextWriter writer)
    {
        BorderInfo border = _item.GetBorder();
        // A formula cell with no border copies its container's border into the item through
        // EnsureBorder, so the item keeps that border after this call returns.
        if (border == null && _item.Kind == ObjectKind.Formula && _item.Target is FormulaCell)
        {
            CellContainer container = ((FormulaCell)_item.Target).GetContainer();
            if (container != null)
            {
                BorderInfo inherited = container.GetExtension().GetBorder();
                if (inherited != null)
                {
                    _item.EnsureBorder().CopyFrom(inherited);
                    border = _item.GetBorder();
                }
            }
        }

        if (border == null)
        {
            return;
        }

        writer.WriteStartElement("", null);
        // Numeric attributes are written only when nonzero, and the material only when it differs
        // from Alignment3.Default.
        if (border.Z != 0)
        {
            writer.WriteAttributeString("", XmlHelper.FormatInt(border.Z));
        }

        if (border.ExtrusionHeight != 0)
        {
            writer.WriteAttributeString("", XmlHelper.FormatInt(border.ExtrusionHeight));
        }

        if (border.ContourWidth != 0)
        {
            writer.WriteAttributeString("", XmlHelper.FormatInt(border.ContourWidth));
        }

        if (border.GetMaterial() != Alignment3.Default)
        {
            writer.WriteAttributeString("", XmlHelper.Format(border.GetMaterial()));
        }

        if (border.GetTopBevel() != null)
        {
            // Both bevels go through the line writer, which may still skip them when their preset
            // is None.
            Write(writer, border.GetTopBevel(), "");
        }

        if (border.GetBottomBevel() != null)
        {
            Write(writer, border.GetBottomBevel(), "");
        }

        if (border.GetExtrusionColor() != null)
        {
            writer.WriteStartElement("", null);
            // Extrusion and contour colors pass -1 as alpha, so no alpha tag is added to them.
            WriteStyleSet(writer, border.GetExtrusionColor().Value, -1, _styleSheet);
            writer.WriteEndElement();
        }

        if (border.GetContourColor() != null)
        {
            writer.WriteStartElement("", null);
            WriteStyleSet(writer, border.GetContourColor().Value, -1, _styleSheet);
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one bevel element; a None preset writes nothing at all, and a width or height of
    /// 76200 or a Default preset is treated as the default and omitted.
    /// </summary>
    private void Write(XmlTextWriter writer, LineStyle4 line, string suffix)
    {
        if (line.GetPreset() == LineDashType.None)
        {
            return;
        }

        writer.WriteStartElement("" + suffix, null);
        if (line.Width != 76200)
        {
            writer.WriteAttributeString("", XmlHelper.FormatInt(line.Width));
        }

        if (line.Height != 76200)
        {
            writer.WriteAttributeString("", XmlHelper.FormatInt(line.Height));
        }

        if (line.GetPreset() != LineDashType.Default)
        {
            writer.WriteAttributeString("", XmlHelper.Format(line.GetPreset()));
        }

        writer.WriteEndElement();
    }

    private void WriteFill(XmlTextWriter writer)
    {
        FillStyle fill = _item.GetFill();
        // Same container fallback as WriteBorder, copying the container's fill into the item
        // before writing.
        if (fill == null && _item.Kind == ObjectKind.Formula && _item.Target is FormulaCell)
        {
            CellContainer container = ((FormulaCell)_item.Target).GetContainer();
            if (container != null)
            {
                FillStyle inherited = container.GetExtension().GetFill();
                if (inherited != null)
                {
                    _item.EnsureFill().CopyFrom(inherited);
                    fill = _item.GetFill();
                }
            }
        }

        if (fill == null)
        {
            return;
        }

        writer.WriteStartElement("", null);
        // Camera and light are written unconditionally; only the backdrop depends on being
        // present.
        Write(writer, fill.GetCamera());
        Write(writer, fill.GetLight());
        if (fill.GetBackdrop() != null)
        {
            Write(writer, fill.GetBackdrop());
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes three edge children in the order Anchor, Normal, Up, each with all three coordinates
    /// even when they are zero.
    /// </summary>
    private void Write(XmlTextWriter writer, PageMargins margins)
    {
        writer.WriteStartElement("", null);
        Write(writer, margins.Anchor, "", "");
        Write(writer, margins.Normal, "", "");
        Write(writer, margins.Up, "", "");
        writer.WriteEndElement();
    }

    private void Write(XmlTextWriter writer, MarginEdge edge, string suffix, string prefix)
    {
        writer.WriteStartElement("" + suffix, null);
        writer.WriteAttributeString(prefix + "", XmlHelper.FormatInt(edge.X));
        writer.WriteAttributeString(prefix + "", XmlHelper.FormatInt(edge.Y));
        writer.WriteAttributeString(prefix + "", XmlHelper.FormatInt(edge.Z));
        writer.WriteEndElement();
    }

    /// <summary>
    /// Rig and direction are always written; the rotation child only when present.
    /// </summary>
    private void Write(XmlTextWriter writer, BoundsInfo light)
    {
        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", XmlHelper.Format(light.GetRig()));
        writer.WriteAttributeString("", XmlHelper.Format(light.GetDirection()));
        if (light.Rotation != null)
        {
            Write(writer, light.Rotation);
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// The preset is always written; a zero field of view and a zoom of 100000 are treated as
    /// defaults and omitted.
    /// </summary>
    private void Write(XmlTextWriter writer, AxisInfo camera)
    {
        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", XmlHelper.Format(camera.GetPreset()));
        if (camera.FieldOfView != 0)
        {
            writer.WriteAttributeString("", XmlHelper.FormatInt(camera.FieldOfView));
        }

        if (camera.Zoom != 100000)
        {
            writer.WriteAttributeString("", XmlHelper.FormatInt(camera.Zoom));
        }

        if (camera.Rotation != null)
        {
            Write(writer, camera.Rotation);
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// All three angles are written, zeros included.
    /// </summary>
    private void Write(XmlTextWriter writer, ColorValues rotation)
    {
        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", XmlHelper.FormatInt(rotation.Latitude));
        writer.WriteAttributeString("", XmlHelper.FormatInt(rotation.Longitude));
        writer.WriteAttributeString("", XmlHelper.FormatInt(rotation.Revolution));
        writer.WriteEndElement();
    }

    private void WriteTextFormat(XmlTextWriter writer)
    {
        CellFormat7 format = _item.GetTextFormat();
        // A missing or empty text format on a formula cell is replaced by a copy of the
        // container's non-empty one.
        if ((format == null || format.IsEmpty()) && _item.Kind == ObjectKind.Formula && _item.Target is FormulaCell)
        {
            CellContainer container = ((FormulaCell)_item.Target).GetContainer();
            if (container != null)
            {
                CellFormat7 inherited = container.GetExtension().GetTextFormat();
                if (inherited != null && !inherited.IsEmpty())
                {
                    _item.EnsureTextFormat().CopyFrom(inherited);
                    format = _item.GetTextFormat();
                }
            }
        }

        if (format == null || format.IsEmpty())
        {
            return;
        }

        writer.WriteStartElement("", null);
        if (format.GetLayout() != null)
        {
            Write(writer, format.GetLayout());
        }

        if (format.GetRun() != null)
        {
            Write(writer, format.GetRun());
        }

        // Only one of font, body and number format is written, picked in that priority; a format
        // holding both a font and a body writes just the font.
        if (format.GetFont() != null)
        {
            Write(writer, format.GetFont());
        }
        else if (format.GetBody() != null)
        {
            Write(writer, format.GetBody());
        }
        else if (format.GetNumberFormat() != null)
        {
            Write(writer, format.GetNumberFormat());
        }

        if (format.GetHyperlink() != null)
        {
            Write(writer, format.GetHyperlink());
        }

        // A nonzero spacing becomes a separate child element rather than an attribute of the
        // format element.
        if (format.Spacing != 0)
        {
            writer.WriteStartElement("", null);
            writer.WriteAttributeString("", XmlHelper.FormatInt(format.Spacing));
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Each attribute is compared with its default, 0 for rotation, columns, spacing, insets,
    /// offset and anchor and 100000 for the scales, and written only when different; IsUpright
    /// being false adds a fixed flag attribute.
    /// </summary>
    private void Write(XmlTextWriter writer, LayoutInfo layout)
    {
        writer.WriteStartElement("", null);
        if (layout.Rotation != 0)
        {
            writer.WriteAttributeString("", XmlHelper.FormatInt(layout.Rotation));
        }

        if (layout.Scale != 100000)
        {
            writer.WriteAttributeString("", XmlHelper.FormatInt(layout.Scale));
        }

        if (layout.Columns != 0)
        {
            writer.WriteAttributeString("", XmlHelper.FormatInt(layout.Columns));
        }

        if (layout.Spacing != 0)
        {
            writer.WriteAttributeString("", XmlHelper.FormatInt(layout.Spacing));
        }

        if (layout.FontScale != 100000)
        {
            writer.WriteAttributeString("", XmlHelper.FormatInt(layout.FontScale));
        }

        if (layout.LeftInset != 0d)
        {
            writer.WriteAttributeString("", XmlHelper.Format(layout.LeftInset));
        }

        if (layout.TopInset != 0d)
        {
            writer.WriteAttributeString("", XmlHelper.Format(layout.TopInset));
        }

        if (layout.RightInset != 0d)
        {
            writer.WriteAttributeString("", XmlHelper.Format(layout.RightInset));
        }

        if (layout.WidthScale != 100000d)
        {
            writer.WriteAttributeString("", XmlHelper.Format(layout.WidthScale));
        }

        if (layout.HeightScale != 100000d)
        {
            writer.WriteAttributeString("", XmlHelper.Format(layout.HeightScale));
        }

        if (layout.BottomInset != 0d)
        {
            writer.WriteAttributeString("", XmlHelper.Format(layout.BottomInset));
        }

        if (layout.Offset != 0d)
        {
            writer.WriteAttributeString("", XmlHelper.Format(layout.Offset));
        }

        if (layout.Anchor != 0)
        {
            writer.WriteAttributeString("", XmlHelper.Format(layout.Anchor));
        }

        if (!layout.IsUpright)
        {
            writer.WriteAttributeString("", "");
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Text is written only when non-empty; the color takes its alpha from the run's color data and
    /// never goes through the automatic scheme path.
    /// </summary>
    private void Write(XmlTextWriter writer, TextRunInfo run)
    {
        writer.WriteStartElement("", null);
        if (run.Text != null && run.Text.Length != 0)
        {
            writer.WriteAttributeString("", run.Text);
        }

        if (run.Size != 0)
        {
            writer.WriteAttributeString("", XmlHelper.FormatInt(run.Size));
        }

        if (run.Spacing != 0)
        {
            writer.WriteAttributeString("", XmlHelper.FormatInt(run.Spacing));
        }

        if (run.GetColor() != null)
        {
            int alpha = GetAlpha(run.GetColorData());
            WriteStyleSet(writer, run.GetColor().Value, alpha, _styleSheet);
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Zero-valued sizes, indent, spacing, offset, kerning and style are omitted, as are scales of
    /// 100000; a color accepted by IsAutomaticColor is written as a scheme color when the style
    /// sheet yields one.
    /// </summary>
    private void Write(XmlTextWriter writer, TextBodyInfo body)
    {
        writer.WriteStartElement("", null);
        if (body.Size != 0)
        {
            writer.WriteAttributeString("", XmlHelper.FormatInt(body.Size));
        }

        if (body.Indent != 0)
        {
            writer.WriteAttributeString("", XmlHelper.FormatInt(body.Indent));
        }

        if (body.Spacing != 0)
        {
            writer.WriteAttributeString("", XmlHelper.FormatInt(body.Spacing));
        }

        if (body.WidthScale != 100000)
        {
            writer.WriteAttributeString("", XmlHelper.FormatInt(body.WidthScale));
        }

        if (body.HeightScale != 100000)
        {
            writer.WriteAttributeString("", XmlHelper.FormatInt(body.HeightScale));
        }

        if (body.Offset != 0)
        {
            writer.WriteAttributeString("", XmlHelper.FormatInt(body.Offset));
        }

        if (body.Kerning != 0)
        {
            writer.WriteAttributeString("", XmlHelper.FormatInt(body.Kerning));
        }

        if (body.Style != 0)
        {
            writer.WriteAttributeString("", XmlHelper.Format(body.Style));
        }

        if (!body.IsNormal)
        {
            writer.WriteAttributeString("", "");
        }

        if (body.GetColor() != null)
        {
            int alpha = GetAlpha(body.GetColorData());
            bool automatic = IsAutomaticColor(body.GetColor());
            WriteStyleSetEntries(writer, body.GetColor().Value, alpha, _styleSheet, automatic);
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// True only for a non-empty RGB color whose ARGB value is 0; a preset color with ARGB 0, or an
    /// RGB color with any other value, returns false.
    /// </summary>
    private bool IsAutomaticColor(CellsColor color)
    {
        if (color.Value.IsEmpty())
        {
            return false;
        }

        if (color.Value.GetMode() != ColorMode.Rgb)
        {
            return false;
        }

        if (color.Value.GetArgb() != 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Zero size, weight and spacing are omitted; the color is handled the same way as in the body
    /// writer, including the automatic scheme case.
    /// </summary>
    private void Write(XmlTextWriter writer, FontInfo font)
    {
        writer.WriteStartElement("", null);
        if (font.Size != 0)
        {
            writer.WriteAttributeString("", XmlHelper.FormatInt(font.Size));
        }

        if (font.Weight != 0)
        {
            writer.WriteAttributeString("", XmlHelper.FormatInt(font.Weight));
        }

        if (font.Spacing != 0)
        {
            writer.WriteAttributeString("", XmlHelper.FormatInt(font.Spacing));
        }

        if (font.GetColor() != null)
        {
            int alpha = GetAlpha(font.GetColorData());
            bool automatic = IsAutomaticColor(font.GetColor());
            WriteStyleSetEntries(writer, font.GetColor().Value, alpha, _styleSheet, automatic);
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Returns -1, meaning no alpha, when the data is null, its Count is -1, or it holds no Alpha
    /// value; otherwise the stored object is unboxed to int, which throws if it is not a boxed int.
    /// </summary>
    private int GetAlpha(ColorData data)
    {
        if (data == null)
        {
            return -1;
        }

        if (data.Count == -1)
        {
            return -1;
        }

        object alpha = data.GetValue(ValueKind.Alpha);
        if (alpha == null)
        {
            return -1;
        }

        return (int)alpha;
    }

    /// <summary>
    /// A disabled format writes nothing, not even an empty element.
    /// </summary>
    private void Write(XmlTextWriter writer, NumberFormatInfo2 format)
    {
        if (!format.IsEnabled())
        {
            return;
        }

        writer.WriteStartElement("", null);
        if (format.Radius != 0)
        {
            writer.WriteAttributeString("", XmlHelper.FormatInt(format.Radius));
        }

        if (format.GetColor() != null)
        {
            int alpha = GetAlpha(format.GetColorData());
            WriteStyleSet(writer, format.GetColor().Value, alpha, _styleSheet);
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Radius is written when nonzero; a link that is not growing adds a fixed flag attribute.
    /// </summary>
    private void Write(XmlTextWriter writer, HyperlinkInfo link)
    {
        writer.WriteStartElement("", null);
        if (link.Radius != 0)
        {
            writer.WriteAttributeString("", XmlHelper.FormatInt(link.Radius));
        }

        if (!link.IsGrowing())
        {
            writer.WriteAttributeString("", "");
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// A reference counts as a series when its kind is nonzero, unless its series combines a Solid
    /// border style, a Constant formula kind and a pattern with an empty foreground; that
    /// combination is treated as having no series.
    /// </summary>
    private bool IsSeriesReference(CellReference reference)
    {
        bool isSeries = reference != null && reference.GetKind() != 0;
        if (isSeries
            && reference.GetSeries().GetBorderStyle() == BorderStyle5.Solid
            && reference.GetSeries().GetFormulaKind() == FormulaKind.Constant
            && reference.GetSeries().GetPattern().Foreground.IsEmpty())
        {
            isSeries = false;
        }

        return isSeries;
    }

    /// <summary>
    /// Dispatches on the fill mode, and modes not listed write nothing. For Solid, an alpha of
    /// 100000 becomes -1 so no alpha tag is written: 50000 is kept, 100000 is dropped.
    /// </summary>
    internal void WriteSeriesValues(XmlTextWriter writer, DataSeries series)
    {
        switch (series.GetFillMode())
        {
            case FillMode2.None:
                writer.WriteElementString("", null);
                return;
            case FillMode2.Gradient:
                ContainerOwner gradient = series.GetGradient();
                Write(writer, gradient);
                return;
            case FillMode2.Pattern:
                Write(writer, series);
                return;
            case FillMode2.Picture:
                WritePicture(writer, series);
                return;
            case FillMode2.Solid:
                writer.WriteStartElement("", null);
                int alpha = series.GetSolid().GetAlpha() == 100000 ? -1 : series.GetSolid().GetAlpha();
                WriteStyleSet(writer, series.GetSolid().Color, alpha, _styleSheet);
                writer.WriteEndElement();
                return;
        }
    }

    /// <summary>
    /// The relation id comes from the context or the table depending on which constructor built
    /// this writer; a picture alpha of 100000 is omitted, then an empty element follows and tile or
    /// stretch settings are chosen by IsTiled.
    /// </summary>
    private void WritePicture(XmlTextWriter writer, DataSeries series)
    {
        ColumnInfo picture = series.GetPicture();
        string relation = null;
        if (_fromContext)
        {
            relation = _context.Relations.GetRelation(picture.GetImageKey());
        }
        else
        {
            relation = _table.GetRelation(picture.GetImageKey());
        }

        writer.WriteStartElement("", null);
        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", relation);
        if (picture.GetAlpha() != 100000)
        {
            writer.WriteStartElement("", null);
            writer.WriteAttributeString("", XmlHelper.FormatInt(picture.GetAlpha()));
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
        writer.WriteElementString("", null);
        if (picture.IsTiled())
        {
            WriteTile(writer, picture);
        }
        else
        {
            Write(writer, picture);
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Nonzero offsets and scales are cast to int before writing, and the scales are then
    /// multiplied by 1000; flip and alignment are always written.
    /// </summary>
    private void WriteTile(XmlTextWriter writer, ColumnInfo picture)
    {
        Dimensions2 tile = picture.GetTile();
        writer.WriteStartElement("", null);
        if (tile.GetOffsetX() != 0d)
        {
            writer.WriteAttributeString("", XmlHelper.FormatInt((int)tile.GetOffsetX()));
        }

        if (tile.GetOffsetY() != 0d)
        {
            writer.WriteAttributeString("", XmlHelper.FormatInt((int)tile.GetOffsetY()));
        }

        if (tile.GetScaleX() != 0d)
        {
            writer.WriteAttributeString("", XmlHelper.FormatInt((int)tile.GetScaleX() * 1000));
        }

        if (tile.GetScaleY() != 0d)
        {
            writer.WriteAttributeString("", XmlHelper.FormatInt((int)tile.GetScaleY() * 1000));
        }

        writer.WriteAttributeString("", XmlHelper.Format(tile.GetFlip()));
        writer.WriteAttributeString("", XmlHelper.Format(tile.GetAlignment()));
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the stretch settings nested two elements deep; each nonzero value is cast to int
    /// before writing.
    /// </summary>
    private void Write(XmlTextWriter writer, ColumnInfo picture)
    {
        DisplayOptions stretch = picture.GetStretch();
        writer.WriteStartElement("", null);
        writer.WriteStartElement("", null);
        if (stretch.GetOffset() != 0d)
        {
            writer.WriteAttributeString("", XmlHelper.FormatInt((int)stretch.GetOffset()));
        }

        if (stretch.GetExtent() != 0d)
        {
            writer.WriteAttributeString("", XmlHelper.FormatInt((int)stretch.GetExtent()));
        }

        if (stretch.GetLength() != 0d)
        {
            writer.WriteAttributeString("", XmlHelper.FormatInt((int)stretch.GetLength()));
        }

        if (stretch.GetDuration() != 0d)
        {
            writer.WriteAttributeString("", XmlHelper.FormatInt((int)stretch.GetDuration()));
        }

        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// The rotate-with-shape attribute is always written; stops appear only when there is at least
    /// one, each position scaled by 1000 (50 becomes 50000) and an alpha of 100000 omitted.
    /// </summary>
    private void Write(XmlTextWriter writer, ContainerOwner gradient)
    {
        writer.WriteStartElement("", null);
        string rotation = gradient.RotateWithShape ? "" : "";
        writer.WriteAttributeString("", rotation);
        if (gradient.GetStops().Count > 0)
        {
            writer.WriteStartElement("", null);
            for (int index = 0; index < gradient.GetStops().Count; index++)
            {
                CellFormat9 stop = gradient.GetStops().GetAt(index);
                writer.WriteStartElement("", null);
                writer.WriteAttributeString("", XmlHelper.Format(stop.GetPosition() * 1000d));
                int alpha = stop.GetAlpha() == 100000 ? -1 : stop.GetAlpha();
                WriteStyleSet(writer, stop.Color, alpha, _styleSheet);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        // With shading present, a linear gradient writes its angle and an optional scaled flag;
        // any other gradient writes its path kind and rectangle.
        if (gradient.Shading != null)
        {
            if (gradient.IsLinear())
            {
                writer.WriteStartElement("", null);
                writer.WriteAttributeString("", XmlHelper.FormatInt(gradient.GetLinear().Angle));
                if (gradient.GetLinear().IsScaled)
                {
                    writer.WriteAttributeString("", "");
                }

                writer.WriteEndElement();
            }
            else
            {
                CellStyle3 path = gradient.GetPath();
                writer.WriteStartElement("", null);
                writer.WriteAttributeString("", XmlHelper.Format(path.Kind));
                Write(writer, path, "");
                writer.WriteEndElement();
            }
        }

        if (gradient.GetTileRect() != null)
        {
            Write(writer, gradient.GetTileRect(), "");
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Each side is written only when nonzero, so an all-zero rectangle produces an empty element.
    /// </summary>
    private void Write(XmlTextWriter writer, CellStyle3 rect, string suffix)
    {
        writer.WriteStartElement("" + suffix, null);
        if (rect.Left != 0)
        {
            writer.WriteAttributeString("", XmlHelper.FormatInt(rect.Left));
        }

        if (rect.Top != 0)
        {
            writer.WriteAttributeString("", XmlHelper.FormatInt(rect.Top));
        }

        if (rect.Right != 0)
        {
            writer.WriteAttributeString("", XmlHelper.FormatInt(rect.Right));
        }

        if (rect.Bottom != 0)
        {
            writer.WriteAttributeString("", XmlHelper.FormatInt(rect.Bottom));
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Pattern alphas compare against 100 here rather than 100000: 100 means no alpha tag and other
    /// values are multiplied by 1000, so 40 becomes 40000; the foreground child is written before
    /// the background child.
    /// </summary>
    private void Write(XmlTextWriter writer, DataSeries series)
    {
        ScaleInfo2 pattern = series.GetPattern();
        string preset = XmlHelper.Format(pattern.GetPreset());
        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", preset);
        writer.WriteStartElement("", null);
        int alpha = pattern.GetForegroundAlpha() == 100 ? -1 : pattern.GetForegroundAlpha() * 1000;
        WriteStyleSet(writer, pattern.Foreground, alpha, _styleSheet);
        writer.WriteEndElement();
        writer.WriteStartElement("", null);
        alpha = pattern.GetBackgroundAlpha() == 100 ? -1 : pattern.GetBackgroundAlpha() * 1000;
        WriteStyleSet(writer, pattern.Background, alpha, _styleSheet);
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Optional indent attribute, size and color attributes when the value has formatting, then one
    /// body branch, then name, flag, and outer and inner alignment.
    /// </summary>
    private void WriteValue(XmlTextWriter writer, CellValue5 value)
    {
        writer.WriteStartElement("", null);
        object property = null;
        if (value.HasIndent())
        {
            string indent = XmlHelper.FormatInt(XmlHelper.Convert(value.GetIndent()));
            writer.WriteAttributeString("", indent);
        }

        if (value.HasFormatting())
        {
            property = value.GetProperties().GetValue(ValueKind.Size);
            if (property != null)
            {
                NumericValue size = (NumericValue)property;
                writer.WriteAttributeString("", XmlHelper.Format(size));
            }

            property = value.GetProperties().GetValue(ValueKind.Color);
            if (property != null)
            {
                ColorModel model = (ColorModel)property;
                writer.WriteAttributeString("", XmlHelper.FormatColor(model));
            }
        }

        // Without formatting only an empty child is written; Date, Number and Text go to the typed
        // writer; otherwise linked and styled references are handled, and any other reference kind
        // writes no body.
        if (!value.HasFormatting())
        {
            writer.WriteElementString("", null);
        }
        else if (value.GetCellType() == CellType.Date
            || value.GetCellType() == CellType.Number
            || value.GetCellType() == CellType.Text)
        {
            Write(writer, value);
        }
        else if (value.HasReference())
        {
            if (value.GetReferenceKind() == ReferenceKind.Linked)
            {
                Write(writer, value.GetLink());
            }
            else if (value.GetReferenceKind() == ReferenceKind.Styled)
            {
                WriteStyledValue(writer, value);
            }
        }

        // Presence is tested through the property bag, but the written name comes from GetName.
        property = value.GetProperties().GetValue(ValueKind.Name);
        if (property != null)
        {
            string name = XmlHelper.Convert(value.GetName());
            WriteTaggedValue(writer, "", "", name);
        }

        WriteFlag(writer, value);
        WriteAlignment(writer, value, true);
        WriteAlignment(writer, value, false);
        writer.WriteEndElement();
    }

    /// <summary>
    /// outer picks the outer property keys, otherwise the inner ones; nothing is written when all
    /// three are null, and each stored value must be of the matching enum type for its unboxing
    /// cast to succeed.
    /// </summary>
    private void WriteAlignment(XmlTextWriter writer, CellValue5 value, bool outer)
    {
        object horizontal;
        object protection;
        object vertical;
        string suffix;
        if (outer)
        {
            horizontal = value.GetProperties().GetValue(ValueKind.Alignment);
            protection = value.GetProperties().GetValue(ValueKind.Protection);
            vertical = value.GetProperties().GetValue(ValueKind.VerticalAlignment);
            suffix = "";
        }
        else
        {
            horizontal = value.GetProperties().GetValue(ValueKind.InnerAlignment);
            protection = value.GetProperties().GetValue(ValueKind.InnerProtection);
            vertical = value.GetProperties().GetValue(ValueKind.InnerVerticalAlignment);
            suffix = "";
        }

        if (vertical == null && horizontal == null && protection == null)
        {
            return;
        }

        writer.WriteStartElement("" + suffix, null);
        if (horizontal != null)
        {
            writer.WriteAttributeString("", XmlHelper.Format((TextAlign2)horizontal));
        }

        if (protection != null)
        {
            writer.WriteAttributeString("", XmlHelper.Format((ProtectionValue)protection));
        }

        if (vertical != null)
        {
            writer.WriteAttributeString("", XmlHelper.Format((VerticalAlign)vertical));
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Single, Double and None each write a fixed element, Double with an extra attribute; any
    /// other flag writes nothing.
    /// </summary>
    private void WriteFlag(XmlTextWriter writer, CellValue5 value)
    {
        object property = value.GetProperties().GetValue(ValueKind.Flag);
        if (property == null)
        {
            return;
        }

        FlagKind flag = (FlagKind)property;
        switch (flag)
        {
            case FlagKind.Single:
                writer.WriteElementString("", null);
                return;
            case FlagKind.Double:
                writer.WriteStartElement("", null);
                writer.WriteAttributeString("", "");
                writer.WriteEndElement();
                return;
            case FlagKind.None:
                writer.WriteElementString("", null);
                return;
        }
    }

    /// <summary>
    /// Alpha comes from the value's properties and stays -1, so no alpha tag, when absent.
    /// </summary>
    private void WriteStyledValue(XmlTextWriter writer, CellValue5 value)
    {
        writer.WriteStartElement("", null);
        int alpha = -1;
        object property = value.GetProperties().GetValue(ValueKind.Alpha);
        if (property != null)
        {
            alpha = (int)property;
        }

        WriteStyleSet(writer, value.Color, alpha, _styleSheet);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Number and Text each set their own kind, while Date keeps the initial kind value; two child
    /// elements follow, each holding one tagged value.
    /// </summary>
    private void Write(XmlTextWriter writer, CellValue5 value)
    {
        string kind = "";
        if (value.GetCellType() == CellType.Number)
        {
            kind = "";
        }
        else if (value.GetCellType() == CellType.Text)
        {
            kind = "";
        }

        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", kind);
        writer.WriteStartElement("", null);
        WriteTaggedValue(writer, "", "", "");
        writer.WriteEndElement();
        writer.WriteStartElement("", null);
        WriteTaggedValue(writer, "", "", "");
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Calls the full writer with automatic set to false, so the scheme path is never taken.
    /// </summary>
    internal static void WriteStyleSet(XmlTextWriter writer, ColorValue color, int alpha, StyleSheet styleSheet)
    {
        WriteStyleSetEntries(writer, color, alpha, styleSheet, false);
    }

    /// <summary>
    /// Opens a scheme element when automatic and the style sheet yields a scheme value; otherwise a
    /// preset element, or an RGB element via Color.FromArgb, or for other modes the color resolved
    /// through the style sheet. Each branch opens exactly one element, which the final
    /// WriteEndElement closes.
    /// </summary>
    internal static void WriteStyleSetEntries(XmlTextWriter writer, ColorValue color, int alpha, StyleSheet styleSheet, bool automatic)
    {
        bool written = false;
        if (automatic)
        {
            string scheme = XmlHelper.Convert(color.GetSchemeValue(styleSheet));
            if (scheme != null)
            {
                writer.WriteStartElement("", "", null);
                writer.WriteAttributeString("", scheme);
                written = true;
            }
        }

        if (!written)
        {
            if (color.GetMode() == ColorMode.Preset)
            {
                writer.WriteStartElement("", "", null);
                writer.WriteAttributeString("", XmlHelper.FormatColor(color.GetArgb()));
            }
            else
            {
                writer.WriteStartElement("", "", null);
                if (color.GetMode() == ColorMode.Rgb)
                {
                    writer.WriteAttributeString("", XmlHelper.Format(Color.FromArgb(color.GetArgb())));
                }
                else
                {
                    writer.WriteAttributeString("", XmlHelper.Format(color.Resolve(styleSheet)));
                }
            }
        }

        // SetAlpha stores the alpha in the color's own tag list, so the ColorValue passed in keeps
        // that tag after this call, and the tag loop below writes it as a child.
        if (alpha != -1)
        {
            SetAlpha(color, alpha);
        }

        // Tags are written only when PeekTags returns non-null; tags GetTagName has no name for
        // are skipped, Complement and Inverse become empty elements, and the rest carry their
        // value.
        if (color.PeekTags() != null)
        {
            foreach (TagEntry entry in color.GetTags())
            {
                string name = GetTagName(entry.Tag);
                if (name == null)
                {
                    continue;
                }

                if (entry.Tag == ElementTag.Complement || entry.Tag == ElementTag.Inverse)
                {
                    writer.WriteElementString("" + name, null);
                }
                else
                {
                    WriteTaggedValue(writer, "", name, XmlHelper.FormatInt(entry.Value));
                }
            }
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Updates an existing alpha tag or adds one, so repeated writes of the same color leave a
    /// single alpha tag.
    /// </summary>
    private static void SetAlpha(ColorValue color, int alpha)
    {
        if (alpha == -1)
        {
            return;
        }

        TagEntry entry = color.GetTags().Find(ElementTag.Alpha);
        if (entry == null)
        {
            color.GetTags().Add(ElementTag.Alpha, alpha);
            return;
        }

        entry.Value = alpha;
    }

    /// <summary>
    /// Returns null for any tag not listed, which the tag loop skips.
    /// </summary>
    private static string GetTagName(ElementTag tag)
    {
        switch (tag)
        {
            case ElementTag.Tint:
                return "";
            case ElementTag.Shade:
                return "";
            case ElementTag.Alpha:
                return "";
            case ElementTag.AlphaOffset:
                return "";
            case ElementTag.AlphaModulation:
                return "";
            case ElementTag.Hue:
                return "";
            case ElementTag.HueOffset:
                return "";
            case ElementTag.HueModulation:
                return "";
            case ElementTag.Saturation:
                return "";
            case ElementTag.SaturationOffset:
                return "";
            case ElementTag.SaturationModulation:
                return "";
            case ElementTag.Luminance:
                return "";
            case ElementTag.LuminanceOffset:
                return "";
            case ElementTag.LuminanceModulation:
                return "";
            case ElementTag.Red:
                return "";
            case ElementTag.RedOffset:
                return "";
            case ElementTag.RedModulation:
                return "";
            case ElementTag.Green:
                return "";
            case ElementTag.GreenOffset:
                return "";
            case ElementTag.GreenModulation:
                return "";
            case ElementTag.Blue:
                return "";
            case ElementTag.BlueOffset:
                return "";
            case ElementTag.BlueModulation:
                return "";
            case ElementTag.Complement:
                return "";
            case ElementTag.Inverse:
                return "";
            case ElementTag.Gray:
                return "";
            case ElementTag.Gamma:
                return "";
            case ElementTag.InverseGamma:
                return "";
            default:
                return null;
        }
    }

    /// <summary>
    /// Writes one element named from prefix and name, carrying a single value attribute.
    /// </summary>
    private static void WriteTaggedValue(XmlTextWriter writer, string prefix, string name, string value)
    {
        writer.WriteStartElement(prefix + "" + name, null);
        writer.WriteAttributeString("", value);
        writer.WriteEndElement();
    }
}
