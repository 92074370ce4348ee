/*
 * Serializes a chart element's formatting to XML through an XmlTextWriter: fill, line, an effect
 * list, scene and shape 3-D settings, all nested under one wrapper element. The static WriteSheet
 * entry point builds a per-element writer and calls WriteShapeProperties, which decides whether
 * anything is visible and then calls the fill, line, effect and 3-D writers in a fixed order. A
 * data point that lacks its own fill, line, effects, scene or shape data borrows it from its
 * parent series, and the effect and 3-D branches copy the parent's data into the point's own
 * context first. Colors from every branch go through WriteColorElementFull, where -1 means no
 * alpha and attributes equal to their default values are left out. A second constructor serves
 * workbook-level callers of WriteWorksheetBody and takes picture relation ids from the workbook
 * instead of the shared-string table.
 */
using System.Xml;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter2
{
    /// <summary>
    /// Source of picture relation ids for the per-element path; it stays null when the workbook
    /// constructor is used.
    /// </summary>
    private SharedStringTable sharedStrings;
    /// <summary>
    /// The element being written. Most members read it without a null check, so only instances made
    /// through WriteSheet may call them.
    /// </summary>
    private ElementContext context;
    /// <summary>
    /// Passed to every color write so that colors which are neither preset nor RGB can be resolved,
    /// and preset names looked up.
    /// </summary>
    private ash evaluationContext;
    /// <summary>
    /// Set only by the workbook constructor; WritePictureFill uses it to choose between
    /// workbook.Relations and sharedStrings.
    /// </summary>
    private bool isWorkbookWriter;
    private Workbook3 workbook;

    /// <summary>
    /// Returns false without writing when context is null. Otherwise it returns whether
    /// WriteShapeProperties emitted the wrapper element, so false also means that nothing visible
    /// was found.
    /// </summary>
    internal static bool WriteSheet(XmlTextWriter writer, SharedStringTable sharedStrings, ElementContext context)
    {
        if (context == null)
            return false;
        // The evaluation context is taken from sharedStrings.Book, so sharedStrings must not be
        // null on this path.
        SheetXmlWriter2 sheetWriter = new SheetXmlWriter2(sharedStrings, context);
        return sheetWriter.WriteShapeProperties(writer);
    }

    private SheetXmlWriter2(SharedStringTable sharedStrings, ElementContext context)
    {
        this.sharedStrings = sharedStrings;
        this.evaluationContext = sharedStrings.Book.EvaluationContext;
        this.context = context;
    }

    /// <summary>
    /// Leaves context and sharedStrings null, so only members that never touch context, such as
    /// WriteWorksheetBody and the fill writers it calls, work on an instance built here.
    /// </summary>
    internal SheetXmlWriter2(Workbook3 workbook)
    {
        this.isWorkbookWriter = true;
        this.workbook = workbook;
        this.evaluationContext = workbook.Book.EvaluationContext;
    }

    private bool WriteShapeProperties(XmlTextWriter writer)
    {
        // A line series that has no line of its own falls back to the line in the series format.
        // Other series kinds and other element kinds keep a null line.
        BorderStyle4 fillFormat = context.GetFillFormat();
        AttributeSet2 line = context.GetLine();
        if (line == null && context.Kind == CellKind2.Series)
        {
            ChartSeriesNode series = (ChartSeriesNode)context.Owner;
            if (series.GetCellType() == CellType.LineSeries)
                line = series.GetFormat().GetLine();
        }
        // Called after the fill and line lookups and before any visibility test, so the checks
        // below see the context in its updated state.
        context.Update();
        bool hasFill = IsFillVisible(fillFormat);
        bool hasLine = line != null && !line.IsEmpty();
        // These flags are computed before any parent fallback. A data point whose own fill, line
        // and effects are all absent writes nothing at all, even when its parent series has
        // visible formatting.
        bool hasEffects = HasEffects();
        if (!hasFill && !hasLine && !hasEffects)
            return false;

        // From here the wrapper element is always written, and its children follow a fixed order:
        // fill, line, effect list, scene, shape 3-D.
        writer.WriteStartElement(RecordTableEnumerator.b("", 6), null);
        if (hasFill)
        {
            // An invisible own fill on a data point falls through to the parent series fill, and
            // that fill is written only if it passes the same IsFillVisible test.
            WriteWorksheetBody(writer, fillFormat.GetFill());
        }
        else if (context.Kind == CellKind2.DataPoint && context.Owner is ChildElement)
        {
            ChartSeriesNode parent = ((ChildElement)context.Owner).GetParent();
            if (parent != null)
            {
                BorderStyle4 parentFill = parent.GetContext().GetFillFormat();
                if (parentFill != null && IsFillVisible(parentFill))
                    WriteWorksheetBody(writer, parentFill.GetFill());
            }
        }

        if (hasLine)
        {
            // The parent line is used only when the point's own line is null or empty, and only
            // when the parent's line is itself non-empty.
            WriteLine(writer, line);
        }
        else if (context.Kind == CellKind2.DataPoint && context.Owner is ChildElement)
        {
            ChartSeriesNode parent = ((ChildElement)context.Owner).GetParent();
            if (parent != null)
            {
                AttributeSet2 parentLine = parent.GetContext().GetLine();
                if (parentLine != null && !parentLine.IsEmpty())
                    WriteLine(writer, parentLine);
            }
        }

        // Each of these three writers does its own parent fallback and returns without output when
        // no data remains.
        WriteEffectList(writer);
        WriteScene3D(writer);
        WriteShape3D(writer);
        writer.WriteEndElement();
        return true;
    }

    /// <summary>
    /// True as soon as one part exists: a non-empty effect set, any scene object, or any shape 3-D
    /// object. Scene and shape count even when every value in them is a default.
    /// </summary>
    private bool HasEffects()
    {
        if (context.GetEffects() != null && !context.GetEffects().IsEmpty())
            return true;
        if (context.GetScene3D() != null)
            return true;
        return context.GetShape3D() != null;
    }

    private void WriteShape3D(XmlTextWriter writer)
    {
        Shape3DInfo shape = context.GetShape3D();
        // A data point without shape data copies its parent's into a context object created by
        // EnsureShape3D. After this call the point's context is changed and holds that data.
        if (shape == null && context.Kind == CellKind2.DataPoint && context.Owner is ChildElement)
        {
            ChartSeriesNode parent = ((ChildElement)context.Owner).GetParent();
            if (parent != null)
            {
                Shape3DInfo parentShape = parent.GetContext().GetShape3D();
                if (parentShape != null)
                {
                    context.EnsureShape3D().CopyFrom(parentShape);
                    shape = context.GetShape3D();
                }
            }
        }
        if (shape == null)
            return;

        // Each numeric attribute is written only when it differs from its default, which is 0
        // here, and the material only when it is not WarmMatte. A shape with every value at its
        // default still yields an empty element.
        writer.WriteStartElement(RecordTableEnumerator.b("", 9), null);
        if (shape.Depth != 0)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 9), ValueConverter2.ToXmlInt(shape.Depth));
        if (shape.ExtrusionHeight != 0)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 9), ValueConverter2.ToXmlInt(shape.ExtrusionHeight));
        if (shape.ContourWidth != 0)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 9), ValueConverter2.ToXmlInt(shape.ContourWidth));
        if (shape.GetMaterial() != SheetState.WarmMatte)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 9), ValueConverter2.ToXmlValue(shape.GetMaterial()));
        // Top and bottom bevels use the same writer; the suffix passed in becomes part of the
        // bevel element's name.
        if (shape.GetTopBevel() != null)
            WriteBevel(writer, shape.GetTopBevel(), RecordTableEnumerator.b("", 9));
        if (shape.GetBottomBevel() != null)
            WriteBevel(writer, shape.GetBottomBevel(), RecordTableEnumerator.b("", 9));
        if (shape.GetExtrusionColor() != null)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 9), null);
            // Extrusion and contour colors are written with alpha -1, so any transforms already on
            // the color are kept and no alpha is added.
            WriteColorElement(writer, shape.GetExtrusionColor().Color, -1, evaluationContext);
            writer.WriteEndElement();
        }
        if (shape.GetContourColor() != null)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 9), null);
            WriteColorElement(writer, shape.GetContourColor().Color, -1, evaluationContext);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    private void WriteBevel(XmlTextWriter writer, SheetViewInfo bevel, string suffix)
    {
        // A bevel type of 0 produces no element at all, whatever its width and height.
        if (bevel.GetBevelType() == 0)
            return;
        writer.WriteStartElement(RecordTableEnumerator.b("", 5) + suffix, null);
        // Width and height are left out when they equal 76200. A width of 50800 is written and one
        // of 76200 is not.
        if (bevel.Width != 76200)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 5), ValueConverter2.ToXmlInt(bevel.Width));
        if (bevel.Height != 76200)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 5), ValueConverter2.ToXmlInt(bevel.Height));
        // Circle counts as the default bevel type, so only other types get an attribute.
        if (bevel.GetBevelType() != BevelType.Circle)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 5), ValueConverter2.ToXmlValue(bevel.GetBevelType()));
        writer.WriteEndElement();
    }

    private void WriteScene3D(XmlTextWriter writer)
    {
        FontInfo2 scene = context.GetScene3D();
        // Same parent-series fallback as the shape 3-D writer. Copying the scene also changes the
        // data point's own context.
        if (scene == null && context.Kind == CellKind2.DataPoint && context.Owner is ChildElement)
        {
            ChartSeriesNode parent = ((ChildElement)context.Owner).GetParent();
            if (parent != null)
            {
                FontInfo2 parentScene = parent.GetContext().GetScene3D();
                if (parentScene != null)
                {
                    context.EnsureScene3D().CopyFrom(parentScene);
                    scene = context.GetScene3D();
                }
            }
        }
        if (scene == null)
            return;

        writer.WriteStartElement(RecordTableEnumerator.b("", 1), null);
        // Camera and light rig are always written and are read without null checks; only the
        // backdrop is optional.
        WriteCamera(writer, scene.GetCamera());
        WriteLightRig(writer, scene.GetLightRig());
        if (scene.GetBackdrop() != null)
            WriteBackdrop(writer, scene.GetBackdrop());
        writer.WriteEndElement();
    }

    private void WriteBackdrop(XmlTextWriter writer, BackdropInfo backdrop)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 14), null);
        // Anchor attributes are written without a prefix, while the normal and up points put a
        // prefix in front of each attribute name.
        WritePoint(writer, backdrop.Anchor, RecordTableEnumerator.b("", 14), "");
        WritePoint(writer, backdrop.Normal, RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
        WritePoint(writer, backdrop.Up, RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
        writer.WriteEndElement();
    }

    /// <summary>
    /// The element name is a fixed part followed by the given name. X, Y and Z are always written,
    /// including zeros.
    /// </summary>
    private void WritePoint(XmlTextWriter writer, PointInfo point, string name, string prefix)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 4) + name, null);
        writer.WriteAttributeString(prefix + RecordTableEnumerator.b("", 4), ValueConverter2.ToXmlInt(point.X));
        writer.WriteAttributeString(prefix + RecordTableEnumerator.b("", 4), ValueConverter2.ToXmlInt(point.Y));
        writer.WriteAttributeString(prefix + RecordTableEnumerator.b("", 4), ValueConverter2.ToXmlInt(point.Z));
        writer.WriteEndElement();
    }

    private void WriteLightRig(XmlTextWriter writer, PageSetupInfo lightRig)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 8), null);
        // Rig and direction are always written; rotation is added only when present.
        writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ValueConverter2.ToXmlValue(lightRig.GetRig()));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ValueConverter2.ToXmlValue(lightRig.GetDirection()));
        if (lightRig.Rotation != null)
            WriteRotation(writer, lightRig.Rotation);
        writer.WriteEndElement();
    }

    private void WriteCamera(XmlTextWriter writer, HeaderFooterInfo camera)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 18), null);
        // The preset is always written. Field of view 0 and zoom 100000 are left out, so a zoom of
        // 150000 is written and 100000 is not.
        writer.WriteAttributeString(RecordTableEnumerator.b("", 18), ValueConverter2.ToXmlValue(camera.GetPreset()));
        if (camera.FieldOfView != 0)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), ValueConverter2.ToXmlInt(camera.FieldOfView));
        if (camera.Zoom != 100000)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), ValueConverter2.ToXmlInt(camera.Zoom));
        if (camera.Rotation != null)
            WriteRotation(writer, camera.Rotation);
        writer.WriteEndElement();
    }

    private void WriteRotation(XmlTextWriter writer, SheetProtectionInfo rotation)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 4), null);
        // All three angles are written unconditionally, including zeros.
        writer.WriteAttributeString(RecordTableEnumerator.b("", 4), ValueConverter2.ToXmlInt(rotation.Latitude));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 4), ValueConverter2.ToXmlInt(rotation.Longitude));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 4), ValueConverter2.ToXmlInt(rotation.Revolution));
        writer.WriteEndElement();
    }

    private void WriteEffectList(XmlTextWriter writer)
    {
        CellStyle2 effects = context.GetEffects();
        // An absent or empty effect set on a data point is replaced by a copy of the parent
        // series' effects, provided they are non-empty.
        if (effects == null || effects.IsEmpty())
        {
            if (context.Kind == CellKind2.DataPoint && context.Owner is ChildElement)
            {
                ChartSeriesNode parent = ((ChildElement)context.Owner).GetParent();
                if (parent != null)
                {
                    CellStyle2 parentEffects = parent.GetContext().GetEffects();
                    if (parentEffects != null && !parentEffects.IsEmpty())
                    {
                        context.EnsureEffects().CopyFrom(parentEffects);
                        effects = context.GetEffects();
                    }
                }
            }
        }
        if (effects == null || effects.IsEmpty())
            return;

        writer.WriteStartElement(RecordTableEnumerator.b("", 18), null);
        if (effects.GetBlur() != null)
            WriteEffect(writer, effects.GetBlur());
        if (effects.GetGlow() != null)
            WriteEffect(writer, effects.GetGlow());
        // Only one shadow is written: an outer shadow wins over an inner one, and an inner shadow
        // wins over a preset one. Lower-ranked shadows are dropped.
        if (effects.GetOuterShadow() != null)
            WriteEffect(writer, effects.GetOuterShadow());
        else if (effects.GetInnerShadow() != null)
            WriteEffect(writer, effects.GetInnerShadow());
        else if (effects.GetPresetShadow() != null)
            WriteEffect(writer, effects.GetPresetShadow());
        if (effects.GetReflection() != null)
            WriteEffect(writer, effects.GetReflection());
        // A soft-edge radius of 0 means no soft-edge element.
        if (effects.SoftEdgeRadius != 0)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 18), null);
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), ValueConverter2.ToXmlInt(effects.SoftEdgeRadius));
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the reflection effect. Each attribute is left out at its default: 0 for radius,
    /// positions, offsets and angles, 100000 for start alpha, end position and both scales. An end
    /// alpha of 0 is also omitted.
    /// </summary>
    private void WriteEffect(XmlTextWriter writer, PrintOptionsInfo reflection)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 14), null);
        if (reflection.BlurRadius != 0)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 14), ValueConverter2.ToXmlInt(reflection.BlurRadius));
        if (reflection.StartAlpha != 100000)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 14), ValueConverter2.ToXmlInt(reflection.StartAlpha));
        if (reflection.StartPosition != 0)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 14), ValueConverter2.ToXmlInt(reflection.StartPosition));
        if (reflection.EndAlpha != 0)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 14), ValueConverter2.ToXmlInt(reflection.EndAlpha));
        if (reflection.EndPosition != 100000)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 14), ValueConverter2.ToXmlInt(reflection.EndPosition));
        if (reflection.Distance != 0d)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 14), ValueConverter2.ToXmlValue(reflection.Distance));
        if (reflection.Direction != 0d)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 14), ValueConverter2.ToXmlValue(reflection.Direction));
        if (reflection.FadeDirection != 0d)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 14), ValueConverter2.ToXmlValue(reflection.FadeDirection));
        if (reflection.ScaleX != 100000d)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 14), ValueConverter2.ToXmlValue(reflection.ScaleX));
        if (reflection.ScaleY != 100000d)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 14), ValueConverter2.ToXmlValue(reflection.ScaleY));
        if (reflection.SkewX != 0d)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 14), ValueConverter2.ToXmlValue(reflection.SkewX));
        if (reflection.SkewY != 0d)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 14), ValueConverter2.ToXmlValue(reflection.SkewY));
        if (reflection.Alignment != 0)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 14), ValueConverter2.ToXmlValue(reflection.Alignment));
        // Rotation with the shape is the default, so the flag is written only when it is false.
        if (!reflection.RotateWithShape)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
        writer.WriteEndElement();
    }

    /// <summary>
    /// An empty or null preset string adds no attribute. Distance and direction are left out when
    /// they are 0.
    /// </summary>
    private void WriteEffect(XmlTextWriter writer, PresetShadowInfo presetShadow)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 8), null);
        if (presetShadow.Preset != null && presetShadow.Preset.Length != 0)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 8), presetShadow.Preset);
        if (presetShadow.Distance != 0)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ValueConverter2.ToXmlInt(presetShadow.Distance));
        if (presetShadow.Direction != 0)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ValueConverter2.ToXmlInt(presetShadow.Direction));
        if (presetShadow.GetColor() != null)
        {
            // GetAlpha returns -1 when no alpha is stored, and then the color is written without
            // one.
            int alpha = GetAlpha(presetShadow.GetTransparency());
            WriteColorElement(writer, presetShadow.GetColor().Color, alpha, evaluationContext);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the outer shadow. Scale 100000 and zeros for radius, distance, direction, skew and
    /// alignment are treated as defaults and left out.
    /// </summary>
    private void WriteEffect(XmlTextWriter writer, DataValidationInfo outerShadow)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 8), null);
        if (outerShadow.BlurRadius != 0)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ValueConverter2.ToXmlInt(outerShadow.BlurRadius));
        if (outerShadow.Distance != 0)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ValueConverter2.ToXmlInt(outerShadow.Distance));
        if (outerShadow.Direction != 0)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ValueConverter2.ToXmlInt(outerShadow.Direction));
        if (outerShadow.ScaleX != 100000)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ValueConverter2.ToXmlInt(outerShadow.ScaleX));
        if (outerShadow.ScaleY != 100000)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ValueConverter2.ToXmlInt(outerShadow.ScaleY));
        if (outerShadow.SkewX != 0)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ValueConverter2.ToXmlInt(outerShadow.SkewX));
        if (outerShadow.SkewY != 0)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ValueConverter2.ToXmlInt(outerShadow.SkewY));
        if (outerShadow.Alignment != 0)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ValueConverter2.ToXmlValue(outerShadow.Alignment));
        if (!outerShadow.RotateWithShape)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
        if (outerShadow.GetColor() != null)
        {
            int alpha = GetAlpha(outerShadow.GetTransparency());
            // A plain black shadow color asks WriteColorElementFull to try a preset color name
            // before it falls back to the usual color forms.
            bool usePresetName = IsPlainBlack(outerShadow.GetColor());
            WriteColorElementFull(writer, outerShadow.GetColor().Color, alpha, evaluationContext, usePresetName);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// True only for a non-automatic RGB color whose value is 0. Automatic colors and any other
    /// color kind return false.
    /// </summary>
    private bool IsPlainBlack(CellsColor color)
    {
        if (color.Color.IsAutomatic())
            return false;
        if (color.Color.GetKind() != CellHorizontalAlign.Rgb)
            return false;
        return color.Color.GetValue() == 0;
    }

    /// <summary>
    /// Writes the inner shadow: only radius, distance and direction, each left out when 0, followed
    /// by the color.
    /// </summary>
    private void WriteEffect(XmlTextWriter writer, CellRangeInfo innerShadow)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 9), null);
        if (innerShadow.BlurRadius != 0)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 9), ValueConverter2.ToXmlInt(innerShadow.BlurRadius));
        if (innerShadow.Distance != 0)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 9), ValueConverter2.ToXmlInt(innerShadow.Distance));
        if (innerShadow.Direction != 0)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 9), ValueConverter2.ToXmlInt(innerShadow.Direction));
        if (innerShadow.GetColor() != null)
        {
            int alpha = GetAlpha(innerShadow.GetTransparency());
            bool usePresetName = IsPlainBlack(innerShadow.GetColor());
            WriteColorElementFull(writer, innerShadow.GetColor().Color, alpha, evaluationContext, usePresetName);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Returns -1 for a null transparency set, a Count of -1, or a missing Alpha entry. Otherwise
    /// it casts the stored object to int.
    /// </summary>
    private int GetAlpha(DateTimeOptions transparency)
    {
        if (transparency == null)
            return -1;
        if (transparency.Count == -1)
            return -1;
        object value = transparency.Get(ChunkNodeSource.Alpha);
        if (value == null)
            return -1;
        return (int)value;
    }

    private void WriteEffect(XmlTextWriter writer, MergeCellsInfo glow)
    {
        // A glow that is not visible produces no element at all, unlike blur, which is still
        // written with a flag.
        if (!glow.IsVisible())
            return;
        writer.WriteStartElement(RecordTableEnumerator.b("", 12), null);
        if (glow.Radius != 0)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 12), ValueConverter2.ToXmlInt(glow.Radius));
        if (glow.GetColor() != null)
        {
            int alpha = GetAlpha(glow.GetTransparency());
            WriteColorElement(writer, glow.GetColor().Color, alpha, evaluationContext);
        }
        writer.WriteEndElement();
    }

    private void WriteEffect(XmlTextWriter writer, ScaledRatio blur)
    {
        // Writes the blur effect. The element is always written; a hidden blur adds an extra
        // attribute rather than being skipped.
        writer.WriteStartElement(RecordTableEnumerator.b("", 3), null);
        if (blur.ScaledValue != 0)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 3), ValueConverter2.ToXmlInt(blur.ScaledValue));
        if (!blur.IsVisible())
            writer.WriteAttributeString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
        writer.WriteEndElement();
    }

    /// <summary>
    /// A fill counts as invisible when it is null, when its fill kind is 0, or when it is solid
    /// with an automatic border style and an automatic pattern foreground color.
    /// </summary>
    private bool IsFillVisible(BorderStyle4 fillFormat)
    {
        if (fillFormat == null)
            return false;
        if (fillFormat.GetFillKind() == 0)
            return false;
        ShapeFill fill = fillFormat.GetFill();
        if (fill.GetFillType() == FillType.Solid2
            && fill.GetBorderStyle() == BorderStyle.Automatic
            && fill.GetPattern().ForeColor.IsAutomatic())
            return false;
        return true;
    }

    internal void WriteWorksheetBody(XmlTextWriter writer, ShapeFill fill)
    {
        // Chooses the output by fill kind. None writes an empty element, and a kind matching none
        // of these branches writes nothing.
        if (fill.GetKind() == CellDataType2.None)
        {
            writer.WriteElementString(RecordTableEnumerator.b("", 4), null);
            return;
        }
        if (fill.GetKind() == CellDataType2.Gradient)
        {
            GradientSource gradient = fill.GetGradient();
            WriteGradientFill(writer, gradient);
            return;
        }
        if (fill.GetKind() == CellDataType2.Pattern)
        {
            WritePatternFill(writer, fill);
            return;
        }
        if (fill.GetKind() == CellDataType2.Picture)
        {
            WritePictureFill(writer, fill);
            return;
        }
        if (fill.GetKind() == CellDataType2.Solid)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 4), null);
            // A solid alpha of 100000 becomes -1, so a fully opaque fill gets no alpha transform;
            // 60000 is passed through as 60000.
            int alpha = fill.GetSolidFill().GetAlpha() == 100000 ? -1 : fill.GetSolidFill().GetAlpha();
            WriteColorElement(writer, fill.GetSolidFill().Color, alpha, evaluationContext);
            writer.WriteEndElement();
        }
    }

    private void WritePictureFill(XmlTextWriter writer, ShapeFill fill)
    {
        AttributeSet picture = fill.GetPicture();
        string relationId;
        // An instance from the workbook constructor looks the image up in workbook.Relations, and
        // the per-element path uses the shared-string table.
        if (!isWorkbookWriter)
            relationId = sharedStrings.GetRelationId(picture.GetImage());
        else
            relationId = workbook.Relations.GetRelationId(picture.GetImage());

        writer.WriteStartElement(RecordTableEnumerator.b("", 17), null);
        writer.WriteStartElement(RecordTableEnumerator.b("", 17), null);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 17), relationId);
        // A picture alpha of 100000 is the default and adds no child element.
        if (picture.GetAlpha() != 100000)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 17), null);
            writer.WriteAttributeString(RecordTableEnumerator.b("", 17), ValueConverter2.ToXmlInt(picture.GetAlpha()));
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
        // After the image element, an empty element is written, then either tile or stretch
        // settings depending on IsTiled.
        writer.WriteElementString(RecordTableEnumerator.b("", 17), null);
        if (picture.IsTiled())
            WriteTile(writer, picture);
        else
            WriteStretch(writer, picture);
        writer.WriteEndElement();
    }

    private void WriteTile(XmlTextWriter writer, AttributeSet picture)
    {
        RowMarginInfo tile = picture.GetTile();
        writer.WriteStartElement(RecordTableEnumerator.b("", 3), null);
        // Offsets of 0 are left out. Non-zero doubles are cast to int before writing, so 12.7
        // becomes 12.
        if (tile.GetOffsetX() != 0d)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 3), ValueConverter2.ToXmlInt((int)tile.GetOffsetX()));
        if (tile.GetOffsetY() != 0d)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 3), ValueConverter2.ToXmlInt((int)tile.GetOffsetY()));
        if (tile.GetScaleX() != 0d)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 3), ValueConverter2.ToXmlInt((int)tile.GetScaleX() * 1000));
        if (tile.GetScaleY() != 0d)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 3), ValueConverter2.ToXmlInt((int)tile.GetScaleY() * 1000));
        // Flip and alignment are always written, even at their default values.
        writer.WriteAttributeString(RecordTableEnumerator.b("", 3), ValueConverter2.ToXmlValue(tile.GetFlip()));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 3), ValueConverter2.ToXmlValue(tile.GetAlignment()));
        writer.WriteEndElement();
    }

    private void WriteStretch(XmlTextWriter writer, AttributeSet picture)
    {
        CellMarginInfo rect = picture.GetStretchRect();
        // Two nested elements are opened here; the edge attributes go on the inner one.
        writer.WriteStartElement(RecordTableEnumerator.b("", 13), null);
        writer.WriteStartElement(RecordTableEnumerator.b("", 13), null);
        // Each edge is written only when non-zero and is cast to int, so 3.9 is written as 3.
        if (rect.GetLeft() != 0d)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 13), ValueConverter2.ToXmlInt((int)rect.GetLeft()));
        if (rect.GetTop() != 0d)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 13), ValueConverter2.ToXmlInt((int)rect.GetTop()));
        if (rect.GetRight() != 0d)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 13), ValueConverter2.ToXmlInt((int)rect.GetRight()));
        if (rect.GetBottom() != 0d)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 13), ValueConverter2.ToXmlInt((int)rect.GetBottom()));
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    private void WriteGradientFill(XmlTextWriter writer, GradientSource gradient)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 0), null);
        string rotateWithShape = gradient.RotateWithShape ? RecordTableEnumerator.b("", 0) : RecordTableEnumerator.b("", 0);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 0), rotateWithShape);
        // The stop list is written only when there is at least one stop.
        if (gradient.GetStops().Count > 0)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 0), null);
            for (int index = 0; index < gradient.GetStops().Count; index++)
            {
                GradientStop stop = gradient.GetStops().Get(index);
                writer.WriteStartElement(RecordTableEnumerator.b("", 0), null);
                // Positions are scaled by 1000, so a stop at 25 is written as 25000. A stop alpha
                // of 100000 is passed on as -1.
                writer.WriteAttributeString(RecordTableEnumerator.b("", 0), ValueConverter2.ToXmlValue(stop.GetPosition() * 1000d));
                int alpha = stop.GetAlpha() == 100000 ? -1 : stop.GetAlpha();
                WriteColorElement(writer, stop.Color, alpha, evaluationContext);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        // A shade is written either as a linear angle with an optional scaled flag, or as a path
        // type with a rectangle. Nothing is written for a null shade.
        if (gradient.Shade != null)
        {
            if (gradient.IsLinear())
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 0), null);
                writer.WriteAttributeString(RecordTableEnumerator.b("", 0), ValueConverter2.ToXmlInt(gradient.GetLinearShade().Angle));
                if (gradient.GetLinearShade().Scaled)
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
                writer.WriteEndElement();
            }
            else
            {
                FormulaInfo path = gradient.GetPathShade();
                writer.WriteStartElement(RecordTableEnumerator.b("", 0), null);
                writer.WriteAttributeString(RecordTableEnumerator.b("", 0), ValueConverter2.ToXmlValue(path.PathType));
                WriteRectangle(writer, path, RecordTableEnumerator.b("", 0));
                writer.WriteEndElement();
            }
        }
        // The tile rectangle is optional and goes after the shade element.
        if (gradient.GetTileRect() != null)
            WriteRectangle(writer, gradient.GetTileRect(), RecordTableEnumerator.b("", 0));
        writer.WriteEndElement();
    }

    /// <summary>
    /// The element name is a fixed part plus the suffix. Each edge of 0 is left out, so a rectangle
    /// that is all zeros gives an empty element.
    /// </summary>
    private void WriteRectangle(XmlTextWriter writer, FormulaInfo rect, string suffix)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 4) + suffix, null);
        if (rect.Left != 0)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 4), ValueConverter2.ToXmlInt(rect.Left));
        if (rect.Top != 0)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 4), ValueConverter2.ToXmlInt(rect.Top));
        if (rect.Right != 0)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 4), ValueConverter2.ToXmlInt(rect.Right));
        if (rect.Bottom != 0)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 4), ValueConverter2.ToXmlInt(rect.Bottom));
        writer.WriteEndElement();
    }

    private void WritePatternFill(XmlTextWriter writer, ShapeFill fill)
    {
        CellFormatInfo pattern = fill.GetPattern();
        // The pattern element carries the pattern type, then foreground and background colors, in
        // that order.
        string patternType = ValueConverter2.ToXmlValue(pattern.GetPatternType());
        writer.WriteStartElement(RecordTableEnumerator.b("", 16), null);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 16), patternType);

        writer.WriteStartElement(RecordTableEnumerator.b("", 16), null);
        // Pattern alphas appear to be held on a 0 to 100 scale: 100 becomes -1 (no alpha), and 40
        // becomes 40000.
        int alpha = pattern.GetForeAlpha() == 100 ? -1 : pattern.GetForeAlpha() * 1000;
        WriteColorElement(writer, pattern.ForeColor, alpha, evaluationContext);
        writer.WriteEndElement();

        writer.WriteStartElement(RecordTableEnumerator.b("", 16), null);
        alpha = pattern.GetBackAlpha() == 100 ? -1 : pattern.GetBackAlpha() * 1000;
        WriteColorElement(writer, pattern.BackColor, alpha, evaluationContext);
        writer.WriteEndElement();

        writer.WriteEndElement();
    }

    private void WriteLine(XmlTextWriter writer, AttributeSet2 line)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 6), null);
        object value = null;
        if (line.HasWidth())
        {
            // The width is converted with ToXmlUnits and then formatted with ToXmlInt, and only
            // when HasWidth is true.
            string width = ValueConverter2.ToXmlInt(ValueConverter2.ToXmlUnits(line.GetWidth()));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 6), width);
        }
        // Cap and compound attributes are written only for a visible line, and only when the
        // property bag holds those entries.
        if (line.IsVisible())
        {
            value = line.GetProperties().Get(ChunkNodeSource.Cap);
            if (value != null)
            {
                LineCapType cap = (LineCapType)value;
                writer.WriteAttributeString(RecordTableEnumerator.b("", 6), ValueConverter2.ToXmlValue(cap));
            }
            value = line.GetProperties().Get(ChunkNodeSource.Compound);
            if (value != null)
            {
                CompoundLineType compound = (CompoundLineType)value;
                writer.WriteAttributeString(RecordTableEnumerator.b("", 6), ValueConverter2.ToXmlCode(compound));
            }
        }

        // Fill choice: an invisible line gets an empty element, while the Medium, Dark and Light
        // style types use the styled fill ahead of any fill of their own. Otherwise gradient or
        // solid is written when HasFill is true. Other fill kinds write no fill.
        if (!line.IsVisible())
        {
            writer.WriteElementString(RecordTableEnumerator.b("", 6), null);
        }
        else if (line.GetStyleType() == CellFormulaType2.Medium
            || line.GetStyleType() == CellFormulaType2.Dark
            || line.GetStyleType() == CellFormulaType2.Light)
        {
            WriteStyledLineFill(writer, line);
        }
        else if (line.HasFill())
        {
            if (line.GetFillKind() == NodeOption.Gradient)
                WriteGradientFill(writer, line.GetGradient());
            else if (line.GetFillKind() == NodeOption.Solid)
                WriteSolidLineFill(writer, line);
        }

        // The presence of a Dash entry triggers the element, but the value written comes from
        // GetDashStyle rather than from the stored entry.
        value = line.GetProperties().Get(ChunkNodeSource.Dash);
        if (value != null)
        {
            string dash = ValueConverter2.ToXmlUnits(line.GetDashStyle());
            WritePrefixedValueElement(writer, RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), dash);
        }
        // Join, head end and tail end are written after the fill and dash, in that order.
        WriteLineJoin(writer, line);
        WriteLineEnd(writer, line, true);
        WriteLineEnd(writer, line, false);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Reads the head or tail set of type, width and length entries depending on isHead. Each one
    /// that is present becomes an attribute.
    /// </summary>
    private void WriteLineEnd(XmlTextWriter writer, AttributeSet2 line, bool isHead)
    {
        object type = null;
        object width = null;
        object length = null;
        string name = null;
        if (isHead)
        {
            type = line.GetProperties().Get(ChunkNodeSource.HeadType);
            width = line.GetProperties().Get(ChunkNodeSource.HeadWidth);
            length = line.GetProperties().Get(ChunkNodeSource.HeadLength);
            name = RecordTableEnumerator.b("", 8);
        }
        else
        {
            type = line.GetProperties().Get(ChunkNodeSource.TailType);
            width = line.GetProperties().Get(ChunkNodeSource.TailWidth);
            length = line.GetProperties().Get(ChunkNodeSource.TailLength);
            name = RecordTableEnumerator.b("", 8);
        }
        // Writes no element when all three entries are missing.
        if (length == null && type == null && width == null)
            return;

        writer.WriteStartElement(RecordTableEnumerator.b("", 8) + name, null);
        if (type != null)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ValueConverter2.ToXmlValue((ArrowHeadType)type));
        if (width != null)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ValueConverter2.ToXmlValue((ArrowHeadWidth)width));
        if (length != null)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ValueConverter2.ToXmlValue((ArrowHeadLength)length));
        writer.WriteEndElement();
    }

    private void WriteLineJoin(XmlTextWriter writer, AttributeSet2 line)
    {
        // A line with no Join entry writes no join element.
        object value = line.GetProperties().Get(ChunkNodeSource.Join);
        if (value == null)
            return;
        CellVerticalAlign join = (CellVerticalAlign)value;
        // Bevel and 0 each write an empty element, while Miter writes an element carrying one
        // fixed attribute. Any other join value writes nothing.
        if (join == CellVerticalAlign.Bevel)
        {
            writer.WriteElementString(RecordTableEnumerator.b("", 10), null);
            return;
        }
        if (join == CellVerticalAlign.Miter)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 10), null);
            writer.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
            writer.WriteEndElement();
            return;
        }
        if (join == 0)
            writer.WriteElementString(RecordTableEnumerator.b("", 10), null);
    }

    private void WriteSolidLineFill(XmlTextWriter writer, AttributeSet2 line)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 16), null);
        // Starts with -1 so that a line without an Alpha entry is written with no alpha.
        int alpha = -1;
        object value = line.GetProperties().Get(ChunkNodeSource.Alpha);
        if (value != null)
            alpha = (int)value;
        WriteColorElement(writer, line.Color, alpha, evaluationContext);
        writer.WriteEndElement();
    }

    private void WriteStyledLineFill(XmlTextWriter writer, AttributeSet2 line)
    {
        // Medium keeps the starting scheme value; Dark and Light replace it.
        string scheme = RecordTableEnumerator.b("", 9);
        if (line.GetStyleType() == CellFormulaType2.Dark)
            scheme = RecordTableEnumerator.b("", 9);
        else if (line.GetStyleType() == CellFormulaType2.Light)
            scheme = RecordTableEnumerator.b("", 9);

        writer.WriteStartElement(RecordTableEnumerator.b("", 9), null);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 9), scheme);
        writer.WriteStartElement(RecordTableEnumerator.b("", 9), null);
        // Both child elements get a fixed value through WritePrefixedValueElement. The line's own
        // color is not used on this path.
        WritePrefixedValueElement(writer, RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("", 9), null);
        WritePrefixedValueElement(writer, RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Same as WriteColorElementFull with usePresetName false.
    /// </summary>
    internal static void WriteColorElement(XmlTextWriter writer, ColorSpec color, int alpha, ash evaluationContext)
    {
        WriteColorElementFull(writer, color, alpha, evaluationContext, false);
    }

    internal static void WriteColorElementFull(XmlTextWriter writer, ColorSpec color, int alpha, ash evaluationContext, bool usePresetName)
    {
        // Exactly one color element is opened on each path below and closed at the end, so the
        // transforms are written inside it.
        bool written = false;
        if (usePresetName)
        {
            // When no preset name comes back, the code falls through to the normal color forms
            // below.
            string presetName = ValueConverter2.ToXmlUnits(color.GetPresetName(evaluationContext));
            if (presetName != null)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), null);
                writer.WriteAttributeString(RecordTableEnumerator.b("", 12), presetName);
                written = true;
            }
        }
        if (!written)
        {
            // Preset colors write their code, and RGB colors are rebuilt with Color.FromArgb from
            // the stored int. Any other kind is resolved through the evaluation context.
            if (color.GetKind() == CellHorizontalAlign.Preset)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), null);
                writer.WriteAttributeString(RecordTableEnumerator.b("", 12), ValueConverter2.ToXmlCode(color.GetValue()));
            }
            else
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), null);
                if (color.GetKind() == CellHorizontalAlign.Rgb)
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 12), ValueConverter2.ToXmlValue(System.Drawing.Color.FromArgb(color.GetValue())));
                else
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 12), ValueConverter2.ToXmlValue(color.Resolve(evaluationContext)));
            }
        }
        // Alpha is merged into the color's transform list before the list is written, so it comes
        // out as one of the transforms.
        if (alpha != -1)
            SetAlpha(color, alpha);
        if (color.GetTransformsOrNull() != null)
        {
            foreach (CellEntry5 transform in color.GetTransforms())
            {
                string name = GetTransformName(transform.Kind);
                if (name == null)
                    continue;
                // Complement and Inverse take no value and become empty elements. Every other
                // named transform gets a value attribute, and kinds without a name are skipped.
                if (transform.Kind == ColumnIndex.Complement || transform.Kind == ColumnIndex.Inverse)
                    writer.WriteElementString(RecordTableEnumerator.b("", 12) + name, null);
                else
                    WritePrefixedValueElement(writer, RecordTableEnumerator.b("", 12), name, ValueConverter2.ToXmlInt(transform.Value));
            }
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Updates an Alpha transform that already exists, and otherwise adds one. Because
    /// GetTransforms is called without a null check, this runs before the writer's check on
    /// GetTransformsOrNull.
    /// </summary>
    private static void SetAlpha(ColorSpec color, int alpha)
    {
        if (alpha == -1)
            return;
        CellEntry5 transform = color.GetTransforms().Find(ColumnIndex.Alpha);
        if (transform == null)
            color.GetTransforms().Add(ColumnIndex.Alpha, alpha);
        else
            transform.Value = alpha;
    }

    /// <summary>
    /// Maps each transform kind to its element name. Any kind not listed returns null, and the
    /// caller skips it.
    /// </summary>
    private static string GetTransformName(ColumnIndex kind)
    {
        switch (kind)
        {
            case ColumnIndex.Tint:
                return RecordTableEnumerator.b("", 2);
            case ColumnIndex.Shade:
                return RecordTableEnumerator.b("", 2);
            case ColumnIndex.Alpha:
                return RecordTableEnumerator.b("", 2);
            case ColumnIndex.AlphaOffset:
                return RecordTableEnumerator.b("", 2);
            case ColumnIndex.AlphaModulation:
                return RecordTableEnumerator.b("", 2);
            case ColumnIndex.Hue:
                return RecordTableEnumerator.b("", 2);
            case ColumnIndex.HueOffset:
                return RecordTableEnumerator.b("", 2);
            case ColumnIndex.HueModulation:
                return RecordTableEnumerator.b("", 2);
            case ColumnIndex.Saturation:
                return RecordTableEnumerator.b("", 2);
            case ColumnIndex.SaturationOffset:
                return RecordTableEnumerator.b("", 2);
            case ColumnIndex.SaturationModulation:
                return RecordTableEnumerator.b("", 2);
            case ColumnIndex.Luminance:
                return RecordTableEnumerator.b("", 2);
            case ColumnIndex.LuminanceOffset:
                return RecordTableEnumerator.b("", 2);
            case ColumnIndex.LuminanceModulation:
                return RecordTableEnumerator.b("", 2);
            case ColumnIndex.Red:
                return RecordTableEnumerator.b("", 2);
            case ColumnIndex.RedOffset:
                return RecordTableEnumerator.b("", 2);
            case ColumnIndex.RedModulation:
                return RecordTableEnumerator.b("", 2);
            case ColumnIndex.Green:
                return RecordTableEnumerator.b("", 2);
            case ColumnIndex.GreenOffset:
                return RecordTableEnumerator.b("", 2);
            case ColumnIndex.GreenModulation:
                return RecordTableEnumerator.b("", 2);
            case ColumnIndex.Blue:
                return RecordTableEnumerator.b("", 2);
            case ColumnIndex.BlueOffset:
                return RecordTableEnumerator.b("", 2);
            case ColumnIndex.BlueModulation:
                return RecordTableEnumerator.b("", 2);
            case ColumnIndex.Complement:
                return RecordTableEnumerator.b("", 2);
            case ColumnIndex.Inverse:
                return RecordTableEnumerator.b("", 2);
            case ColumnIndex.Gray:
                return RecordTableEnumerator.b("", 2);
            case ColumnIndex.Gamma:
                return RecordTableEnumerator.b("", 2);
            case ColumnIndex.InverseGamma:
                return RecordTableEnumerator.b("", 2);
        }
        return null;
    }

    /// <summary>
    /// Builds the element name from the prefix, a fixed middle part and the name, and writes the
    /// value as its only attribute.
    /// </summary>
    private static void WritePrefixedValueElement(XmlTextWriter writer, string prefix, string name, string value)
    {
        writer.WriteStartElement(prefix + RecordTableEnumerator.b("", 7) + name, null);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 7), value);
        writer.WriteEndElement();
    }
}
