/// <summary>
/// Writes a worksheet's sparkline groups as nested XML: WriteSheetExtension hands the sheet to
/// WriteSparklineGroups, which opens two wrapper elements and calls WriteSparklineGroup for each
/// group, which calls WriteSparklineCollection for each collection, which calls WriteSparkline for
/// each sparkline. Every level rejects a null writer, sheet or item with ArgumentNullException and
/// returns without writing anything when its input is empty, so an empty level leaves no elements
/// behind. The only state is the excelVersion field, which Version returns and WriteNamespaces
/// reads to pick which namespace declaration to write. The class overrides two members of the
/// SheetXmlWriter4 base and passes the workbook to the base constructor.
/// </summary>
internal class SparklineExtensionWriter : SheetXmlWriter4 {
    /// <summary>
    /// Returns the excelVersion field, so setting that field is what changes the namespace branch
    /// taken in WriteNamespaces.
    /// </summary>
    public override MellaRio.ExcelVersion Version {
        get { return excelVersion; }
    }
    /// <summary>
    /// Starts as Version2010, which WriteNamespaces sends to its default branch; it is internal, so
    /// other code in the assembly can change it before writing.
    /// </summary>
    internal MellaRio.ExcelVersion excelVersion = MellaRio.ExcelVersion.Version2010;
    public SparklineExtensionWriter(MellaRio.Core.Spreadsheet.XlsWorkbook workbook) : base(workbook) {
    }
    /// <summary>
    /// Sends the sheet's extension content to WriteSparklineGroups, so sparklines are the only
    /// content this override writes.
    /// </summary>
    protected override void WriteSheetExtension(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.XlsWorksheet sheet) {
        WriteSparklineGroups(writer, sheet);
    }
    public void WriteSparklineGroups(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.XlsWorksheet sheet) {
        int key = 19;
        // The null checks run before any output, so a bad argument throws without leaving a
        // half-written element in the writer.
        if (writer == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        if (sheet == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        // With no groups the method returns before opening any wrapper element, so the sheet gets
        // no sparkline section at all.
        if (sheet.SparklineGroups.Count == 0) {
            return;
        }
        // A single group with no collections is treated as empty too; the cast with as means a
        // non-SparklineGroup item here would give null and then a NullReferenceException on Count.
        if (sheet.SparklineGroups.Count == 1 && (sheet.SparklineGroups[0] as MellaRio.SparklineGroup).Count == 0) {
            return;
        }
        // The checks only look inside the first group when there is exactly one. For example, one
        // group holding one empty collection returns here with nothing written. Two groups that
        // are both empty pass these checks: the wrappers are written, and WriteSparklineGroup
        // skips each group, leaving the wrappers with no children.
        if (sheet.SparklineGroups.Count == 1
            && (sheet.SparklineGroups[0] as MellaRio.SparklineGroup).Count == 1
            && ((sheet.SparklineGroups[0] as MellaRio.SparklineGroup)[0] as MellaRio.SparklineCollection).Count == 0) {
            return;
        }
        // Both attribute writes follow the start element and come before the inner element opens,
        // because XmlWriter accepts attributes only until child content starts.
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        // This overload takes a prefix, a local name, a null namespace URI and a value.
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        // Every item must be a SparklineGroup; the direct cast throws InvalidCastException
        // otherwise.
        foreach (MellaRio.Core.Spreadsheet.ISparklineGroup item in sheet.SparklineGroups) {
            WriteSparklineGroup(writer, sheet, (MellaRio.SparklineGroup)item);
        }
        // Closes the inner element opened at 34, then the outer element opened at 31, in reverse
        // order of opening.
        writer.WriteEndElement();
        writer.WriteEndElement();
    }
    private void WriteSparklineGroup(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.XlsWorksheet sheet, MellaRio.SparklineGroup group) {
        int key = 6;
        MellaRio.OColor color;
        if (writer == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        if (sheet == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        // Same empty rules as the caller: a group with no collections, or with one empty
        // collection, writes nothing, not even its own element.
        if (group == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        if (group.Count == 0) {
            return;
        }
        if (group.Count == 1 && (group[0] as MellaRio.SparklineCollection).Count == 0) {
            return;
        }
        // Every attribute of the group element is written between here and the first child element
        // at 140, since attributes can't follow child content.
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        // A custom maximum writes its number with XmlConvert, which formats without the current
        // culture, so 2.5 becomes "2.5" even where the local decimal separator is a comma.
        if (group.VerticalAxisMaximum != null && group.VerticalAxisMaximum.AxisType == MellaRio.SpartlineVerticalAxisType.Custom) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), System.Xml.XmlConvert.ToString(group.VerticalAxisMaximum.CustomValue));
        }
        if (group.VerticalAxisMinimum != null && group.VerticalAxisMinimum.AxisType == MellaRio.SpartlineVerticalAxisType.Custom) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), System.Xml.XmlConvert.ToString(group.VerticalAxisMinimum.CustomValue));
        }
        // Line weight is written only for Line groups; Stacked and Column groups don't carry it.
        if (group.SparklineType == MellaRio.SparklineType.Line) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), System.Xml.XmlConvert.ToString(group.LineWeight));
        }
        // Only Stacked and Column write a type attribute; Line and any other value write none
        // here.
        switch (group.SparklineType) {
        case MellaRio.SparklineType.Stacked:
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case MellaRio.SparklineType.Column:
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        }
        // The date-axis attribute needs both the flag and a non-null range; either one alone
        // writes nothing here.
        if (group.IsHorizontalDateAxis && group.HorizontalDateAxisRange != null) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        // Empty-cell handling writes an attribute only for Gaps and Line; any other value leaves
        // it out.
        switch (group.EmptyCellsType) {
        case MellaRio.SparklineEmptyCells.Gaps:
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case MellaRio.SparklineEmptyCells.Line:
            if (group.SparklineType != MellaRio.SparklineType.Line) {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            } else {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            }
            break;
        }
        // Markers are written only when they are shown and the group is a Line group.
        if (group.ShowMarkers && group.SparklineType == MellaRio.SparklineType.Line) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        // Each of these flags writes its attribute only when true; a false flag is left out of the
        // element.
        if (group.ShowHighPoint) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        if (group.ShowLowPoint) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        if (group.ShowFirstPoint) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        if (group.ShowLastPoint) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        if (group.ShowNegativePoint) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        if (group.ShowHorizontalAxis) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        if (group.IsDisplayHidden) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        // Same and Custom each write an attribute for the maximum, and other axis types write
        // none; a Custom maximum also had its number written at 61.
        if (group.VerticalAxisMaximum != null) {
            switch (group.VerticalAxisMaximum.AxisType) {
            case MellaRio.SpartlineVerticalAxisType.Same:
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                break;
            case MellaRio.SpartlineVerticalAxisType.Custom:
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                break;
            }
        }
        // The minimum follows the same rules as the maximum, paired with the value written at 64.
        if (group.VerticalAxisMinimum != null) {
            switch (group.VerticalAxisMinimum.AxisType) {
            case MellaRio.SpartlineVerticalAxisType.Same:
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                break;
            case MellaRio.SpartlineVerticalAxisType.Custom:
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                break;
            }
        }
        if (group.PlotRightToLeft) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        // The child color elements follow in a fixed order: series, negative point, axis, markers
        // (Line groups only), first, last, high and low point. Each one wraps the group's color in
        // a new OColor and writes its Value with a format string; color is reused for every
        // element.
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        color = new MellaRio.OColor(group.SparklineColor);
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), color.Value.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)));
        writer.WriteEndElement();
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        color = new MellaRio.OColor(group.NegativePointColor);
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), color.Value.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)));
        writer.WriteEndElement();
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        color = new MellaRio.OColor(group.HorizontalAxisColor);
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), color.Value.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)));
        writer.WriteEndElement();
        // The markers color element appears only for Line groups, which matches the Line-only
        // markers attribute at 93.
        if (group.SparklineType == MellaRio.SparklineType.Line) {
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            color = new MellaRio.OColor(group.MarkersColor);
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), color.Value.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)));
            writer.WriteEndElement();
        }
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        color = new MellaRio.OColor(group.FirstPointColor);
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), color.Value.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)));
        writer.WriteEndElement();
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        color = new MellaRio.OColor(group.LastPointColor);
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), color.Value.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)));
        writer.WriteEndElement();
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        color = new MellaRio.OColor(group.HighPointColor);
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), color.Value.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)));
        writer.WriteEndElement();
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        color = new MellaRio.OColor(group.LowPointColor);
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), color.Value.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)));
        writer.WriteEndElement();
        // This range element is written whenever the range is non-null, even when
        // IsHorizontalDateAxis is false, unlike the attribute at 78, which needs both.
        if (group.HorizontalDateAxisRange != null) {
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            // The range address is written as element text after Replace removes every occurrence
            // of one substring.
            writer.WriteString(group.HorizontalDateAxisRange.RangeAddress.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), ""));
            writer.WriteEndElement();
        }
        // Every item must be a SparklineCollection; the direct cast throws otherwise. A group with
        // several collections still calls WriteSparklineCollection for each one, and any empty
        // ones are skipped there.
        foreach (MellaRio.Core.Spreadsheet.ISparklines item in group) {
            WriteSparklineCollection(writer, sheet, (MellaRio.SparklineCollection)item);
        }
        // Closes the group element opened at 60, after all color, range and collection children.
        writer.WriteEndElement();
    }
    private void WriteSparklineCollection(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.XlsWorksheet sheet, MellaRio.SparklineCollection sparklines) {
        int key = 19;
        if (writer == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        if (sheet == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        if (sparklines == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        // An empty collection writes nothing, so its wrapper element never appears.
        if (sparklines.Count == 0) {
            return;
        }
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        // Every item must be a Sparkline, or the cast throws InvalidCastException.
        foreach (MellaRio.Core.Spreadsheet.ISparkline item in sparklines) {
            WriteSparkline(writer, sheet, (MellaRio.Sparkline)item);
        }
        writer.WriteEndElement();
    }
    private void WriteSparkline(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.XlsWorksheet sheet, MellaRio.Sparkline sparkline) {
        int key = 19;
        if (writer == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        if (sheet == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        if (sparkline == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        // Each sparkline is one element with two text children in a fixed order: the data range's
        // RangeGlobalAddress first, then the ref range's RangeAddressLocal.
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        // DataRange and RefRange are read without null checks, so a sparkline missing either range
        // throws NullReferenceException after its element has already been opened.
        writer.WriteString(sparkline.DataRange.RangeGlobalAddress);
        writer.WriteEndElement();
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        writer.WriteString(sparkline.RefRange.RangeAddressLocal);
        writer.WriteEndElement();
        // Closes the per-sparkline element opened at 215.
        writer.WriteEndElement();
    }
    protected override void WriteNamespaces(System.Xml.XmlWriter writer) {
        int key = 17;
        // Version2013 and Version2016 each get their own declaration; every other value, including
        // the default Version2010, takes the default branch.
        switch (Version) {
        case MellaRio.ExcelVersion.Version2013:
            SheetXmlWriter4.WriteNamespaceDeclaration(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), null);
            return;
        case MellaRio.ExcelVersion.Version2016:
            SheetXmlWriter4.WriteNamespaceDeclaration(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), null);
            return;
        default:
            SheetXmlWriter4.WriteNamespaceDeclaration(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), null);
            return;
        }
    }
}
