/*
 * Writes a worksheet's sparkline groups as nested XML through an XmlWriter. Control runs from the
 * WriteSparklines override into WriteSparklineGroups, which opens two wrapper elements and passes
 * each group to WriteSparklineGroup. That method writes the group's attributes and its color child
 * elements, then hands each of its collections to WriteSparklineCollection, which emits one
 * element per sparkline through WriteSparkline. Each level checks its arguments for null and
 * returns without output when it holds nothing. A separate override picks one of three string
 * values from the _version field and passes it to a static base helper.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;


/// <summary>
/// Each Write method closes every element it opens before it returns, so the writer is left at the
/// same depth it had on entry.
/// </summary>
class SparklineGroupWriter : AttributeWriter
{
    /// <summary>
    /// Defaults to Version2010, which matches neither named case in the version switch at the end
    /// of the class and so takes its default branch.
    /// </summary>
    internal MellaRio.ExcelVersion _version = MellaRio.ExcelVersion.Version2010;
    /// <summary>
    /// This getter returns _version unchanged, so setting the internal field before writing is what
    /// changes the value chosen by the version-keyed override below.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override MellaRio.ExcelVersion __n5feceb66ffc86f38d952786c() => _version;

    //constructor
    public SparklineGroupWriter(XlsWorkbook workbook) : base(workbook){
    }

    /// <summary>
    /// Routes the base class hook straight into WriteSparklineGroups, so the empty-sheet checks
    /// there also decide whether the hook produces any output.
    /// </summary>
    protected override void WriteSparklines(System.Xml.XmlWriter writer, XlsWorksheet sheet){
        WriteSparklineGroups(writer, sheet);
    }

    /// <summary>
    /// Serializes sparkline.
    /// </summary>
    public void WriteSparklineGroups(XmlWriter writer, XlsWorksheet sheet){
        // Both arguments are checked before anything is written, so a null argument throws without
        // leaving a half-opened element in the writer.
        if(writer==null)
            throw new ArgumentNullException(RecordTableEnumerator.b(5966, 2));

        if(sheet==null)
            throw new ArgumentNullException(RecordTableEnumerator.b(5966, 2));

        // Output is skipped when there are no groups, when a single group has no collections, or
        // when a single group holds a single collection with no sparklines. Only a lone group is
        // inspected this way. With two or more groups the wrappers are written regardless, and
        // empty groups are then dropped inside WriteSparklineGroup, which can leave the wrappers
        // with no children.
        if(sheet.SparklineGroups.Count==0)
        {
            return;
        }
        else if(sheet.SparklineGroups.Count==1&&(sheet.SparklineGroups[0] as SparklineGroup).Count==0)
        {
            return;
        }
        else if(sheet.SparklineGroups.Count==1&&(sheet.SparklineGroups[0] as SparklineGroup).Count==1
            &&((sheet.SparklineGroups[0] as SparklineGroup)[0] as SparklineCollection).Count == 0)
        {
            return;
        }

        // The attributes must follow the start tag immediately, because XmlWriter rejects
        // attribute writes once a child element has started.
        writer.WriteStartElement(RecordTableEnumerator.b(5955, 2), RecordTableEnumerator.b(5941, 2));
        writer.WriteAttributeString(RecordTableEnumerator.b(5936, 2), RecordTableEnumerator.b(5930, 2));
        // The four-argument overload takes prefix, local name, namespace and value, and the
        // namespace here is null.
        writer.WriteAttributeString(RecordTableEnumerator.b(5926, 2), RecordTableEnumerator.b(5921, 2),null,RecordTableEnumerator.b(5795, 2));

        // This inner wrapper is the parent of every group element and is closed by the first of
        // the two WriteEndElement calls below.
        writer.WriteStartElement(RecordTableEnumerator.b(5914, 2), RecordTableEnumerator.b(5794, 2));
        writer.WriteAttributeString(RecordTableEnumerator.b(5789, 2),RecordTableEnumerator.b(5777, 2),null,RecordTableEnumerator.b(5672, 2));

        foreach(SparklineGroup group in sheet.SparklineGroups)
        {
            WriteSparklineGroup(writer,sheet,group);
        }

        // The first call closes the inner wrapper and the second closes the outer one.
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    private void WriteSparklineGroup(XmlWriter writer, XlsWorksheet sheet, SparklineGroup group)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b(5659, 13));

        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b(5659, 13));

        if (group == null)
            throw new ArgumentNullException(RecordTableEnumerator.b(5659, 13));

        // A group with no collections, or with one empty collection, writes nothing. A group with
        // several collections that are all empty still writes its element, and
        // WriteSparklineCollection then skips each one.
        if (group.Count == 0)
            return;

        if (group.Count == 1 && (group[0] as SparklineCollection).Count == 0)
            return;

        // Every attribute of the group element is written between here and the first child element
        // below, since XmlWriter does not accept attributes after a child has started.
        writer.WriteStartElement(RecordTableEnumerator.b(5655, 13), RecordTableEnumerator.b(5651, 13));

        // The numeric maximum is written only when the axis type is Custom. XmlConvert formats it
        // without regard to the current culture, so 2.5 is written as 2.5 even under a locale that
        // uses a decimal comma.
        if (group.VerticalAxisMaximum != null
            && group.VerticalAxisMaximum.__n6b86b273ff34fce19d6b804e() == SpartlineVerticalAxisType.Custom)
            writer.WriteAttributeString(RecordTableEnumerator.b(5101, 13),
                System.Xml.XmlConvert.ToString(group.VerticalAxisMaximum.__n5feceb66ffc86f38d952786c()));

        if (group.VerticalAxisMinimum != null
            && group.VerticalAxisMinimum.__n6b86b273ff34fce19d6b804e() == SpartlineVerticalAxisType.Custom)
            writer.WriteAttributeString(RecordTableEnumerator.b(5168, 13),
                System.Xml.XmlConvert.ToString(group.VerticalAxisMinimum.__n5feceb66ffc86f38d952786c()));

        // Line weight is written only for Line sparklines, so Column and Stacked groups omit it.
        if(group.SparklineType == SparklineType.Line)
            writer.WriteAttributeString(RecordTableEnumerator.b(5593, 13),System.Xml.XmlConvert.ToString(group.LineWeight));

        // Only Stacked and Column write an attribute here, and Line or any other value writes
        // none.
        switch (group.SparklineType)
        {
            case SparklineType.Stacked:
                writer.WriteAttributeString(RecordTableEnumerator.b(5644, 13),RecordTableEnumerator.b(5634, 13));
                break;
            case SparklineType.Column:
                writer.WriteAttributeString(RecordTableEnumerator.b(5584, 13),RecordTableEnumerator.b(5571, 13));
                break;
        }

        // This attribute needs both IsHorizontalDateAxis and a non-null range. The range element
        // further down checks only the range, so that element can be written while this attribute
        // is absent.
        if(group.IsHorizontalDateAxis && group.HorizontalDateAxisRange != null)
            writer.WriteAttributeString(RecordTableEnumerator.b(5203, 13), RecordTableEnumerator.b(5193, 13));

        // Values other than Gaps and Line write nothing. For Line, the attribute pair written
        // depends on whether the group is itself a Line sparkline.
        switch (group.EmptyCellsType)
        {
            case SparklineEmptyCells.Gaps:
                writer.WriteAttributeString(RecordTableEnumerator.b(5288, 13), RecordTableEnumerator.b(5276, 13));
                break;
            case SparklineEmptyCells.Line:
                if (group.SparklineType != SparklineType.Line)
                    writer.WriteAttributeString(RecordTableEnumerator.b(5260, 13), RecordTableEnumerator.b(5252, 13));
                else
                    writer.WriteAttributeString(RecordTableEnumerator.b(5234, 13), RecordTableEnumerator.b(5222, 13));
                break;
        }

        // ShowMarkers takes effect only for Line sparklines, matching the marker color element
        // written later under the same type test.
        if (group.ShowMarkers && group.SparklineType == SparklineType.Line)
            writer.WriteAttributeString(RecordTableEnumerator.b(5411, 13), RecordTableEnumerator.b(5403, 13));

        // Each of these flags writes its attribute only when true, and a false flag leaves the
        // attribute out entirely.
        if(group.ShowHighPoint)
            writer.WriteAttributeString(RecordTableEnumerator.b(5523, 13),RecordTableEnumerator.b(5514, 13));

        if(group.ShowLowPoint)
            writer.WriteAttributeString(RecordTableEnumerator.b(5501, 13),RecordTableEnumerator.b(5492, 13));

       if(group.ShowFirstPoint)
            writer.WriteAttributeString(RecordTableEnumerator.b(5473, 13),RecordTableEnumerator.b(5466, 13));

        if(group.ShowLastPoint)
            writer.WriteAttributeString(RecordTableEnumerator.b(5452, 13),RecordTableEnumerator.b(5444, 13));

        if (group.ShowNegativePoint)
            writer.WriteAttributeString(RecordTableEnumerator.b(5388, 13), RecordTableEnumerator.b(5381, 13));

        if (group.ShowHorizontalAxis)
            writer.WriteAttributeString(RecordTableEnumerator.b(5358, 13), RecordTableEnumerator.b(5349, 13));

        if(group.IsDisplayHidden)
            writer.WriteAttributeString(RecordTableEnumerator.b(5311, 13),RecordTableEnumerator.b(5303, 13));

        // A type other than Same or Custom leaves str null, so no attribute is written for it.
        // Maximum and minimum use the same two value strings under different attribute names.
        if (group.VerticalAxisMaximum != null)
        {
            string str = null;
            switch (group.VerticalAxisMaximum.__n6b86b273ff34fce19d6b804e())
            {
                case SpartlineVerticalAxisType.Same:
                    str = RecordTableEnumerator.b(5154, 13);
                    break;
                case SpartlineVerticalAxisType.Custom:
                    str = RecordTableEnumerator.b(5179, 13);
                    break;
            }
            if (str != null)
                writer.WriteAttributeString(RecordTableEnumerator.b(5085, 13),str);
        }

        if(group.VerticalAxisMinimum != null)
        {
            string str = null;
            switch (group.VerticalAxisMinimum.__n6b86b273ff34fce19d6b804e())
            {
                case SpartlineVerticalAxisType.Same:
                    str = RecordTableEnumerator.b(5154, 13);
                    break;
                case SpartlineVerticalAxisType.Custom:
                    str = RecordTableEnumerator.b(5179, 13);
                    break;
            }
            if (str != null)
                writer.WriteAttributeString(RecordTableEnumerator.b(5127, 13),str);
        }

        // This is the last attribute of the group element, and the color child elements start
        // next.
        if(group.PlotRightToLeft)
            writer.WriteAttributeString(RecordTableEnumerator.b(5210, 13), RecordTableEnumerator.b(5208, 13));

        // Each color child wraps its color in a new OColor, writes Value formatted with the given
        // format string as its only attribute, and closes at once.
        writer.WriteStartElement(RecordTableEnumerator.b(4843, 13),RecordTableEnumerator.b(4831, 13));
        OColor colorSp = new OColor(group.SparklineColor);
        writer.WriteAttributeString(RecordTableEnumerator.b(4819, 13),
            colorSp.Value.ToString(RecordTableEnumerator.b(4812, 13)));
        writer.WriteEndElement();

        writer.WriteStartElement(RecordTableEnumerator.b(4801, 13), RecordTableEnumerator.b(4784, 13));
        colorSp = new OColor(group.NegativePointColor);
        writer.WriteAttributeString(RecordTableEnumerator.b(4770, 13),
            colorSp.Value.ToString(RecordTableEnumerator.b(4763, 13)));
        writer.WriteEndElement();

        writer.WriteStartElement(RecordTableEnumerator.b(4749, 13),RecordTableEnumerator.b(4734,13));
        colorSp = new OColor(group.HorizontalAxisColor);
        writer.WriteAttributeString(RecordTableEnumerator.b(4722, 13),
            colorSp.Value.ToString(RecordTableEnumerator.b(4715, 13)));
        writer.WriteEndElement();

        // This element exists only for Line sparklines, so the sequence of color elements is one
        // element longer for Line groups than for the other types.
        if (group.SparklineType == SparklineType.Line)
        {
            writer.WriteStartElement(RecordTableEnumerator.b(4889, 13), RecordTableEnumerator.b(4874, 13));
            OColor color = new OColor(group.MarkersColor);
            writer.WriteAttributeString(RecordTableEnumerator.b(4863, 13),
                color.Value.ToString(RecordTableEnumerator.b(4856, 13)));
            writer.WriteEndElement();
        }

        writer.WriteStartElement(RecordTableEnumerator.b(5074, 13), RecordTableEnumerator.b(5060, 13));
        colorSp = new OColor(group.FirstPointColor);
        writer.WriteAttributeString(RecordTableEnumerator.b(5051, 13),
            colorSp.Value.ToString(RecordTableEnumerator.b(5044, 13)));
        writer.WriteEndElement();

        writer.WriteStartElement(RecordTableEnumerator.b(5023, 13), RecordTableEnumerator.b(5009, 13));
        colorSp = new OColor(group.LastPointColor);
        writer.WriteAttributeString(RecordTableEnumerator.b(5000, 13),
            colorSp.Value.ToString(RecordTableEnumerator.b(4993, 13)));
        writer.WriteEndElement();

        writer.WriteStartElement(RecordTableEnumerator.b(4980, 13), RecordTableEnumerator.b(4964, 13));
        colorSp = new OColor(group.HighPointColor);
        writer.WriteAttributeString(RecordTableEnumerator.b(4955, 13),
            colorSp.Value.ToString(RecordTableEnumerator.b(4948, 13)));
        writer.WriteEndElement();

        writer.WriteStartElement(RecordTableEnumerator.b(4932, 13), RecordTableEnumerator.b(4916, 13));
        colorSp = new OColor(group.LastPointColor);
        writer.WriteAttributeString(RecordTableEnumerator.b(4907, 13),
            colorSp.Value.ToString(RecordTableEnumerator.b(4900, 13)));
        writer.WriteEndElement();

        // The element text is the range address after String.Replace removes every occurrence of
        // the given substring.
        if (group.HorizontalDateAxisRange != null)
        {
            writer.WriteStartElement(RecordTableEnumerator.b(4695, 13), RecordTableEnumerator.b(4688, 13));
            writer.WriteString(group.HorizontalDateAxisRange.RangeAddress.Replace(RecordTableEnumerator.b(4680, 13), ""));
            writer.WriteEndElement();
        }

        // Collections come after all the color and range children, so they are the last children
        // of the group element before it closes.
        foreach(SparklineCollection col in group)
        {
            WriteSparklineCollection(writer,sheet,col);
        }

        writer.WriteEndElement();
    }

    private void WriteSparklineCollection(XmlWriter writer, XlsWorksheet sheet, SparklineCollection sparklines)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b(4676, 18));

        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b(4676, 18));

        if (sparklines == null)
            throw new ArgumentNullException(RecordTableEnumerator.b(4676, 18));

        // An empty collection writes no element at all, rather than an empty one.
        if (sparklines.Count == 0)
            return;

        // Each sparkline becomes one child of this element, in enumeration order.
        writer.WriteStartElement(RecordTableEnumerator.b(4665, 18),RecordTableEnumerator.b(4649, 18));

        foreach(Sparkline spark in sparklines)
        {
            WriteSparkline(writer, sheet, spark);
        }
        writer.WriteEndElement();
    }

    private void WriteSparkline(XmlWriter writer, XlsWorksheet sheet, Sparkline sparkline)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b(4639, 10));

        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b(4639, 10));

        if (sparkline == null)
            throw new ArgumentNullException(RecordTableEnumerator.b(4639, 10));

        // Each sparkline is an element with two text children: the data range as its global
        // address, then the reference range as its local address. The nested start and end calls
        // must stay paired in this order.
        writer.WriteStartElement(RecordTableEnumerator.b(4629, 10),RecordTableEnumerator.b(4613, 10));
        writer.WriteStartElement(RecordTableEnumerator.b(4590, 10),RecordTableEnumerator.b(4576, 10));
        writer.WriteString(sparkline.DataRange.RangeGlobalAddress);
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b(4565, 10),RecordTableEnumerator.b(4545, 10));
        writer.WriteString(sparkline.RefRange.RangeAddressLocal);
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Calls the static base helper with the writer, a first string that is the same in all three
    /// branches, and a second string picked by version. Version2013 and Version2016 each have their
    /// own value, and every other version, including the default Version2010, shares the default
    /// branch.
    /// </summary>
    protected override void __n5feceb66ffc86f38d952786c(XmlWriter writer)
    {
        // Reads the version through the overridable getter rather than the field, so a subclass
        // that overrides the getter changes the choice here too.
        switch (__n5feceb66ffc86f38d952786c())
        {
            case MellaRio.ExcelVersion.Version2013:
                AttributeWriter.__n5feceb66ffc86f38d952786c(writer,RecordTableEnumerator.b(4529, 10),RecordTableEnumerator.b(4489, 10),(string)null);
                break;
            case MellaRio.ExcelVersion.Version2016:
                AttributeWriter.__n5feceb66ffc86f38d952786c(writer, RecordTableEnumerator.b(4529, 10), RecordTableEnumerator.b(4429, 10),(string)null);
                break;
            default:
            {
                AttributeWriter.__n5feceb66ffc86f38d952786c(writer,RecordTableEnumerator.b(4529, 10),RecordTableEnumerator.b(4367, 10),(string)null);
                break;
            }
        }
    }
}
