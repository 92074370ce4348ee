/*
 * Reads the child elements of a shape's property element into an ImageInfo's shape, setting its
 * fill, line, flip, rotation and, for plain shapes, position and size. ParseChildElements walks
 * the children once and dispatches on each local name. A few branches hand the child to a helper:
 * ParseTimingElement reads the transform, and other helpers read the line or further children.
 * When the shape's owner has a placeholder, the outer XML of each recognised child is also copied
 * onto that placeholder's geometry. Whether any fill or line child was seen is stored in two
 * fields at the end.
 */
using System.Drawing;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellStyleXmlReader
{
    /// <summary>
    /// Names are compared in the if/else order below, so only the first matching branch handles a
    /// child. If several fill children appear, each one resets the same fill object, and the last
    /// one decides the fill type.
    /// </summary>
    private void ParseChildElements(XmlElement element, ImageInfo info)
    {
        // Stays null when there is no placeholder, and every geometry write below is skipped in
        // that case.
        GeometryInfo geometry = null;

        if (info.Shape.Frame.Owner.Placeholder != null)
        {
            geometry = info.Shape.Frame.Owner.Placeholder.Geometry;
        }

        // Fetched once and changed in place by every fill branch, so the shape ends up with
        // whatever the final branch wrote.
        FillFormat2 fill = info.Shape.GetFill();
        bool hasFill = false;
        bool hasLine = false;
        XmlNodeList childs = element.ChildNodes;

        if (geometry != null)
        {
            // Read from the parent element itself, not from a child.
            geometry.BlackWhiteMode = ValueFormatter.GetAttribute(element, RecordTableEnumerator.GetString("", 14));
        }

        for (int iChild = 0; iChild < childs.Count; iChild++)
        {
            // Text, comment and whitespace nodes are skipped so that only elements are matched by
            // name.
            if (!(childs[iChild] is XmlElement))
            {
                continue;
            }

            XmlElement elem = (XmlElement)childs[iChild];
            string strName = elem.LocalName;

            if (strName == RecordTableEnumerator.GetString("", 14))
            {
                if (geometry != null)
                {
                    geometry.TransformXml = ReaderHelper.ReadOuterXml(elem);
                }
                // The helper reads flip and rotation, plus offset and extent when the shape is a
                // plain Shape.
                ParseTimingElement(elem, info);
            }
            else if (strName == RecordTableEnumerator.GetString("", 14))
            {
                if (geometry != null)
                {
                    geometry.CustomGeometryXml = ReaderHelper.ReadOuterXml(elem);
                }
                ReadChartElements(elem, info);
            }
            else if (strName == RecordTableEnumerator.GetString("", 14))
            {
                if (geometry != null)
                {
                    geometry.PresetGeometryXml = ReaderHelper.ReadOuterXml(elem);
                }
                ReadNameItems(elem, info);
            }
            else if (strName == RecordTableEnumerator.GetString("", 14))
            {
                if (geometry != null)
                {
                    geometry.NoFillXml = ReaderHelper.ReadOuterXml(elem);
                }
                fill.SetFillType(CellTypeKind.None);
                hasFill = true;
            }
            else if (strName == RecordTableEnumerator.GetString("", 14))
            {
                if (geometry != null)
                {
                    geometry.SolidFillXml = ReaderHelper.ReadOuterXml(elem);
                }

                // An empty element only records its XML. The continue also skips hasFill = true,
                // so on its own it leaves the fill as Default and hidden.
                if (XmlNodeHelper.IsEmpty(elem))
                {
                    continue;
                }

                PairList values = new PairList();
                // Besides returning the colour, the reader fills values with extra settings, and
                // alpha is read from there next.
                ThemeColor color = StyleSheetReader2.ReadColor(CreateElementReader(elem), values);
                fill.SetFillType(CellTypeKind.Solid);
                // The theme colour is resolved against themeColors to an ARGB integer before it is
                // set on the fill.
                fill.GetColor().SetColor(Color.FromArgb(color.ResolveRgb(themeColors)));
                object alpha = values.GetValue(CacheKind.Alpha);

                if (alpha != null)
                {
                    // The cast unboxes the stored value, so it works only if ReadColor stored an
                    // int.
                    fill.GetColor().SetAlpha((int)alpha);
                }
                hasFill = true;
            }
            else if (strName == RecordTableEnumerator.GetString("", 14))
            {
                if (geometry != null)
                {
                    geometry.GradientFillXml = ReaderHelper.ReadOuterXml(elem);
                }
                fill.SetFillType(CellTypeKind.Gradient);
                // The gradient object is taken from the fill and filled in place by ReadGradient.
                ColorScaleModel gradient = fill.GetGradient();
                StyleSheetReader2.ReadGradient(CreateElementReader(elem), gradient);
                hasFill = true;
            }
            else if (strName == RecordTableEnumerator.GetString("", 14))
            {
                if (geometry != null)
                {
                    geometry.BlipFillXml = ReaderHelper.ReadOuterXml(elem);
                }
                // A new reader is built for each element so that it shares LoadContext and
                // partsById, which it can use to resolve related parts.
                StyleSheetReader2 blipReader = new StyleSheetReader2(LoadContext, partsById);
                blipReader.ReadBlipFill(CreateElementReader(elem), fill);
                hasFill = true;
            }
            else if (strName == RecordTableEnumerator.GetString("", 14))
            {
                if (geometry != null)
                {
                    geometry.PatternFillXml = ReaderHelper.ReadOuterXml(elem);
                }
                StyleSheetReader2 patternReader = new StyleSheetReader2(LoadContext, partsById);
                patternReader.ReadPatternFill(CreateElementReader(elem), fill);
                hasFill = true;
            }
            else if (strName == RecordTableEnumerator.GetString("", 14))
            {
                if (geometry != null)
                {
                    geometry.GroupFillXml = ReaderHelper.ReadOuterXml(elem);
                }
                XmlReader reader = CreateElementReader(elem);

                // An empty element sets the fill type to None. A non-empty one keeps the current
                // fill type but still counts as a fill.
                if (reader.IsEmptyElement)
                {
                    fill.SetFillType(CellTypeKind.None);
                }
                hasFill = true;
            }
            else if (strName == RecordTableEnumerator.GetString("", 14))
            {
                // The effect, scene, 3-D and extension branches only keep raw XML on the geometry
                // and never change the shape.
                if (geometry != null)
                {
                    geometry.EffectListXml = ReaderHelper.ReadOuterXml(elem);
                }
            }
            else if (strName == RecordTableEnumerator.GetString("", 14))
            {
                if (geometry != null)
                {
                    geometry.EffectDagXml = ReaderHelper.ReadOuterXml(elem);
                }
            }
            else if (strName == RecordTableEnumerator.GetString("", 14))
            {
                if (geometry != null)
                {
                    geometry.Scene3DXml = ReaderHelper.ReadOuterXml(elem);
                }
            }
            else if (strName == RecordTableEnumerator.GetString("", 14))
            {
                if (geometry != null)
                {
                    geometry.Shape3DXml = ReaderHelper.ReadOuterXml(elem);
                }
            }
            else if (strName == RecordTableEnumerator.GetString("", 14))
            {
                if (geometry != null)
                {
                    // Unlike the other branches, no XML is stored here; the geometry gets a new
                    // empty CellRecord.
                    geometry.LineRecord = new CellRecord();
                }
                ParseCell(elem, info);
                hasLine = true;
            }
            else if (strName == RecordTableEnumerator.GetString("", 14))
            {
                if (geometry != null)
                {
                    geometry.ExtensionListXml = ReaderHelper.ReadOuterXml(elem);
                }
            }
        }

        // A picture with no line child gets its outline hidden. Other kinds keep their existing
        // line.
        if (info.GetKind() == ElementKind4.Picture && !hasLine)
        {
            info.Shape.GetLine().SetVisible(false);
        }

        // When no branch set hasFill, the fill falls back to Default and is made invisible.
        if (!hasFill)
        {
            fill.SetFillType(CellTypeKind.Default);
            fill.Visible = false;
        }

        // Both flags are kept on the reader after the call.
        avib = hasFill;
        avic = hasLine;
    }

    /// <summary>
    /// Attributes are applied only when present, so any missing one leaves the shape's current
    /// value unchanged.
    /// </summary>
    private void ParseTimingElement(XmlElement element, ImageInfo info)
    {
        string val = ValueFormatter.GetAttribute(element, RecordTableEnumerator.GetString("", 8));

        if (val != null)
        {
            // The text is converted by ValueFormatter.ParseBoolean before being set as the
            // horizontal flip.
            info.Shape.GetTransform().GetFlip().SetFlipHorizontal(ValueFormatter.ParseBoolean(val));
        }

        val = ValueFormatter.GetAttribute(element, RecordTableEnumerator.GetString("", 8));

        if (val != null)
        {
            info.Shape.GetTransform().GetFlip().SetFlipVertical(ValueFormatter.ParseBoolean(val));
        }

        val = ValueFormatter.GetAttribute(element, RecordTableEnumerator.GetString("", 8));

        // Unlike the flip attributes, an empty string is also ignored here.
        if (val != null && val.Length > 0)
        {
            // The parsed value is divided by 60000 before it is set, so an attribute of 5400000
            // gives a rotation of 90.
            double rotation = ValueFormatter.ParseDouble(val) / 60000d;
            info.Shape.SetRotation(rotation);
        }

        // Position and size are read only for the Shape kind; other kinds stop after flip and
        // rotation.
        if (info.GetKind() != ElementKind4.Shape)
        {
            return;
        }

        // This cast relies on the kind check above.
        CellRange13 range = (CellRange13)info.Shape;
        XmlElement offset = ValueFormatter.GetChildElement(element, RecordTableEnumerator.GetString("", 8));

        // A missing offset child leaves X and Y unchanged, but the extent is still read.
        if (offset != null)
        {
            val = ValueFormatter.GetAttribute(offset, RecordTableEnumerator.GetString("", 8));

            if (val != null)
            {
                // Coordinates are converted by ParseCoordinate and written straight into the
                // bounds.
                range.GetBounds().X = ValueFormatter.ParseCoordinate(val);
            }

            val = ValueFormatter.GetAttribute(offset, RecordTableEnumerator.GetString("", 8));

            if (val != null)
            {
                range.GetBounds().Y = ValueFormatter.ParseCoordinate(val);
            }
        }

        XmlElement extent = ValueFormatter.GetChildElement(element, RecordTableEnumerator.GetString("", 8));

        // Without an extent child, Width and Height keep their previous values.
        if (extent == null)
        {
            return;
        }

        val = ValueFormatter.GetAttribute(extent, RecordTableEnumerator.GetString("", 8));

        if (val != null)
        {
            // Width and Height are set separately, so an extent with only one attribute changes
            // only that one.
            range.GetBounds().Width = ValueFormatter.ParseCoordinate(val);
        }

        val = ValueFormatter.GetAttribute(extent, RecordTableEnumerator.GetString("", 8));

        if (val != null)
        {
            range.GetBounds().Height = ValueFormatter.ParseCoordinate(val);
        }
    }
}
