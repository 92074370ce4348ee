/// <summary>
/// Reads and writes one chart text element and its optional parts, converting between
/// XmlElementNode trees and the serializer objects held in its fields. ReadXml builds a child
/// object for each recognised child element and fills three lists. It then settles BodyProperties
/// either from its own element or from the owner. WriteXml emits those parts back under a new root
/// child in a fixed order. The accessor overrides at the end expose the fill, extension list,
/// visibility flag and trendline list to the base class.
/// </summary>
internal class ParagraphWriter : ChartElementSerializerBase
{
    internal AxisSerializer Fill;
    /// <summary>
    /// Holds ChartErrorBarsFormat objects, one per matching child read; WriteXml accepts at most
    /// one.
    /// </summary>
    internal System.Collections.ArrayList TabStopItems = new System.Collections.ArrayList();
    /// <summary>
    /// Kept as a raw XML node and appended back unchanged at the end of WriteXml.
    /// </summary>
    internal XmlElementNode Caption;
    internal VisibilitySerializer Line;
    internal SectionSerializer Body;
    internal TextBodyProperties BodyProperties;
    /// <summary>
    /// Holds Trendline objects, one per matching child, in document order; GetParagraphs hands out
    /// this same list.
    /// </summary>
    internal System.Collections.ArrayList ParagraphItems = new System.Collections.ArrayList();
    internal ErrorBarAmountFormat ExtensionList;
    internal static string RootElementName;

    internal override void ReadXml(XmlElementNode element)
    {
        GroupShapeProperties groupProperties;
        ShapeProperties shapeProperties;
        XmlElementNode root;
        // Accepts both forms: if a root-named child exists, parts are read from inside it,
        // otherwise from the passed element itself; WriteXml always writes the wrapped form.
        if ((root = element.SelectChild(RootElementName, element.NamespaceURI)) != null)
        {
            element = root;
        }

        // Each optional part is created only when its child element is present; when it is absent,
        // the field keeps whatever value it already had, so a reused instance can carry parts over
        // from an earlier read.
        if (element.SelectChild(AxisSerializer.ElementName, element.NamespaceURI) != null)
        {
            Fill = new AxisSerializer();
            Fill.ReadXml(element);
        }

        if (element.SelectChild(ChartLabelCollection.ElementName, element.NamespaceURI) != null)
        {
            Labels = new ChartLabelCollection();
            Labels.WriteShapeElement(element);
        }

        // The lists are cleared first, so a second ReadXml replaces their contents instead of
        // appending to them.
        ElementItems.Clear();
        XmlElementNode[] elementNodes = element.SelectChildren(ElementSerializer.ElementName, element.NamespaceURI);
        for (int index = 0; index < elementNodes.Length; index++)
        {
            ElementSerializer item = new ElementSerializer();
            item.ReadElements(elementNodes[index]);
            ElementItems.Add(item);
        }

        TabStopItems.Clear();
        XmlElementNode[] errorBarNodes = element.SelectChildren(ChartErrorBarsFormat.ElementName, element.NamespaceURI);
        for (int index = 0; index < errorBarNodes.Length; index++)
        {
            ChartErrorBarsFormat errorBars = new ChartErrorBarsFormat();
            errorBars.ReadXml(errorBarNodes[index]);
            TabStopItems.Add(errorBars);
        }

        Caption = element.SelectChild(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), element.NamespaceURI);

        if (element.SelectChild(AlignmentSerializer.AlignmentTagName, element.NamespaceURI) != null)
        {
            Alignment = new AlignmentSerializer();
            Alignment.ReadAlignment(element);
        }

        if (element.SelectChild(SpacingSerializer.SpacingTagName, element.NamespaceURI) != null)
        {
            Spacing = new SpacingSerializer();
            Spacing.ReadSpacing(element);
        }

        if (element.SelectChild(SectionSerializer.ElementName, element.NamespaceURI) != null)
        {
            Body = new SectionSerializer();
            Body.ReadElement(element);
        }

        BlackWhiteMode = (BlackWhiteModeAttribute)element.SelectChild(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), element.NamespaceURI);

        ParagraphItems.Clear();
        XmlElementNode[] trendlineNodes = element.SelectChildren(Trendline.TrendlinesTag, element.NamespaceURI);
        for (int index = 0; index < trendlineNodes.Length; index++)
        {
            Trendline trendline = new Trendline();
            trendline.ReadFromElement(trendlineNodes[index]);
            ParagraphItems.Add(trendline);
        }

        if (element.SelectChild(ShapeSerializer.ContainerName, element.NamespaceURI) != null)
        {
            Shape = new ShapeSerializer();
            Shape.ReadContent(element);
        }

        if (element.SelectChild(ErrorBarAmountFormat.ElementName, element.NamespaceURI) != null)
        {
            ExtensionList = new ErrorBarAmountFormat();
            ExtensionList.ReadXml(element, ErrorBarAmountFormat.ElementName);
        }

        if (element.SelectChild(VisibilitySerializer.VisibilityTagName, element.NamespaceURI) != null)
        {
            Line = new VisibilitySerializer();
            Line.ReadVisibility(element);
        }

        // A body-properties child of this element wins, and the early return skips the owner
        // fallback below.
        if (element.SelectChild(TextBodyProperties.ElementName, element.NamespaceURI) != null)
        {
            BodyProperties = new TextBodyProperties();
            BodyProperties.ReadXml(element);
            return;
        }

        // Without its own child, BodyProperties is taken from the owner when the owner is group or
        // shape properties with a non-null value; otherwise it is left unchanged.
        if (Owner is GroupShapeProperties)
        {
            groupProperties = (GroupShapeProperties)Owner;

            if (groupProperties.BodyProperties != null)
            {
                BodyProperties = groupProperties.BodyProperties;
            }
        }

        if (Owner is ShapeProperties)
        {
            shapeProperties = (ShapeProperties)Owner;

            if (shapeProperties.BodyProperties != null)
            {
                BodyProperties = shapeProperties.BodyProperties;
            }
        }
    }

    internal override void WriteXml(XmlElementNode element)
    {
        // Output always goes under a new root-named child. The order of the appends below sets the
        // child order in the written XML, and that order differs from the order ReadXml scans for
        // them.
        element = element.AppendChildElement(RootElementName, element.NamespaceURI);

        if (Alignment != null)
        {
            Alignment.WriteAlignment(element);
        }

        if (Spacing != null)
        {
            Spacing.WriteSpacing(element);
        }

        if (Shape != null)
        {
            Shape.WriteContent(element);
        }

        if (BlackWhiteMode != null)
        {
            element.AppendChild(BlackWhiteMode);
        }

        if (Line != null)
        {
            Line.WriteVisibility(element);
        }

        if (Body != null)
        {
            Body.WriteElement(element);
        }

        System.Collections.IEnumerator elementEnumerator;
        elementEnumerator = ElementItems.GetEnumerator();
        {
            while (elementEnumerator.MoveNext())
            {
                ElementSerializer item;
                item = (ElementSerializer)elementEnumerator.Current;
                item.WriteElements(element);
            }
        }

        if (Labels != null)
        {
            Labels.WriteLabels(element);
        }

        System.Collections.IEnumerator trendlineEnumerator;
        trendlineEnumerator = ParagraphItems.GetEnumerator();
        {
            while (trendlineEnumerator.MoveNext())
            {
                Trendline trendline;
                trendline = (Trendline)trendlineEnumerator.Current;
                trendline.WriteToElement(element);
            }
        }

        // More than one error-bar item is rejected only here, after earlier parts have already
        // been appended to element, so a throw leaves partly written output. For example, two
        // items read from input make WriteXml throw until the list is trimmed.
        if (TabStopItems.Count > 1)
        {
            throw new BadStructureException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 17));
        }

        System.Collections.IEnumerator errorBarEnumerator;
        errorBarEnumerator = TabStopItems.GetEnumerator();
        {
            while (errorBarEnumerator.MoveNext())
            {
                ChartErrorBarsFormat errorBars;
                errorBars = (ChartErrorBarsFormat)errorBarEnumerator.Current;
                errorBars.WriteXml(element);
            }
        }

        if (Fill != null)
        {
            Fill.WriteXml(element);
        }

        if (ExtensionList != null)
        {
            ExtensionList.WriteXml(element, ErrorBarAmountFormat.ElementName);
        }

        // A value borrowed from the owner during ReadXml is written here as this element's own
        // child.
        if (BodyProperties != null)
        {
            BodyProperties.WriteXml(element);
        }

        if (Caption != null)
        {
            element.AppendChild(Caption);
        }
    }

    static ParagraphWriter()
    {
        // Set once when the type is first used; both ReadXml and WriteXml depend on it.
        RootElementName = Spire.Presentation.Collections.TextLineFormatCollection.b("", 9);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override AxisSerializer GetFill()
    {
        return Fill;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetFill(AxisSerializer value)
    {
        Fill = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override ErrorBarAmountFormat GetExtensionList()
    {
        return ExtensionList;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetExtensionList(ErrorBarAmountFormat value)
    {
        ExtensionList = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool IsVisible()
    {
        // With no visibility part, the element counts as visible by default.
        if (Line != null)
        {
            return Line.IsVisible;
        }

        return true;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetVisible(bool value)
    {
        // Created on demand, so any SetVisible call, even with true, makes WriteXml emit a
        // visibility element that was absent before.
        if (Line == null)
        {
            Line = new VisibilitySerializer();
        }

        Line.IsVisible = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override System.Collections.ArrayList GetParagraphs()
    {
        // Returns the live list, so items that callers add or remove change what WriteXml emits.
        return ParagraphItems;
    }
}
