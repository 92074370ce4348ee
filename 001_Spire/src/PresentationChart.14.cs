/*
 * Rewrites the fields of a chart series XML element between two shapes, and loads series objects
 * from chart XML. ToValueNode replaces the nested content under each field with one element that
 * holds only the text an XPath query finds. ToReferenceNode works in the other direction: it moves
 * a field's text child into a nested structure that BuildTextElement builds. Both methods edit the
 * descendants of the source element in place, then return a new element with a fixed name whose
 * inner XML is taken from the edited source. ReadSeries walks the group elements, passes each
 * series element's root through ToValueNode, deserializes the result into a new series object, and
 * removes the series elements it has read.
 */
using System.Collections;
using System.Xml;
using Spire.Presentation.Charts;
using Spire.Presentation.Collections;

internal partial class PresentationChart : ChartElementBase, IChart
{
    /// <summary>
    /// Flattens a header field first. It then flattens either two fields, when format is a
    /// ChartLegend2 or a ContainerSerializer, or a categories field and a values field for any
    /// other format. Each field that is present becomes a single element carrying plain text, and
    /// absent fields are skipped. Only the runtime type of format is read. Because the source is
    /// changed in place, callers holding it see the flattened form.
    /// </summary>
    internal static ElementNode ToValueNode(ElementNode source, ChartSeries3 format)
    {
        // One key decodes every element name, prefix, namespace and XPath used in this method.
        int key = 15;
        string chartNamespace = TextLineFormatCollection.b("", key);

        ElementNode header = source.GetChild(TextLineFormatCollection.b("", key), chartNamespace);
        if (header != null)
        {
            ElementNode headerTarget = header.GetChild(TextLineFormatCollection.b("", key), header.NamespaceURI);
            // The field's inner XML is parsed into a separate document so it can be queried with
            // XPath using prefixes bound in a namespace manager; LoadXml throws an XmlException
            // unless that inner XML has a single well-formed root element.
            XmlDocument headerDocument = new XmlDocument();
            headerDocument.LoadXml(header.InnerXml);
            XmlNamespaceManager headerManager = new XmlNamespaceManager(headerDocument.NameTable);
            headerManager.AddNamespace(TextLineFormatCollection.b("", key), chartNamespace);
            headerManager.AddNamespace(TextLineFormatCollection.b("", key), TextLineFormatCollection.b("", key));
            // When the query matches nothing the field is still rewritten, and it ends up with an
            // empty text element.
            string headerText = "";
            XmlNode headerValue = headerDocument.SelectSingleNode(TextLineFormatCollection.b("", key), headerManager);
            if (headerValue != null)
                headerText = headerValue.InnerText;
            // Clearing comes before the append, so the new text element is not swept away with the
            // old children; the text has already been read from the separate copy.
            headerTarget.RemoveChildren(TextLineFormatCollection.b("", key), headerTarget.NamespaceURI);
            ElementNode headerElement = headerTarget.AppendElement(TextLineFormatCollection.b("", key), headerTarget.NamespaceURI);
            headerElement.InnerText = headerText;
        }

        // Pattern matching on the format's type chooses which field layout to rewrite.
        if (format is ChartLegend2 || format is ContainerSerializer)
        {
            ElementNode first = source.GetChild(TextLineFormatCollection.b("", key), chartNamespace);
            if (first != null)
            {
                ElementNode firstTarget = first.GetChild(TextLineFormatCollection.b("", key), first.NamespaceURI);
                // In these branches a missing target skips the field entirely and leaves its
                // content as it was.
                if (firstTarget != null)
                {
                    XmlDocument firstDocument = new XmlDocument();
                    firstDocument.LoadXml(first.InnerXml);
                    XmlNamespaceManager firstManager = new XmlNamespaceManager(firstDocument.NameTable);
                    firstManager.AddNamespace(TextLineFormatCollection.b("", key), chartNamespace);
                    firstManager.AddNamespace(TextLineFormatCollection.b("", key), TextLineFormatCollection.b("", key));
                    string firstText = "";
                    XmlNode firstValue = firstDocument.SelectSingleNode(TextLineFormatCollection.b("", key), firstManager);
                    if (firstValue != null)
                        firstText = firstValue.InnerText;
                    firstTarget.RemoveChildren(TextLineFormatCollection.b("", key), firstTarget.NamespaceURI);
                    ElementNode firstElement = firstTarget.AddChild(TextLineFormatCollection.b("", key), firstTarget.NamespaceURI);
                    firstElement.InnerText = firstText;
                }
            }

            // Same steps as the first field, applied to a second field name.
            ElementNode second = source.GetChild(TextLineFormatCollection.b("", key), chartNamespace);
            if (second != null)
            {
                ElementNode secondTarget = second.GetChild(TextLineFormatCollection.b("", key), second.NamespaceURI);
                if (secondTarget != null)
                {
                    XmlDocument secondDocument = new XmlDocument();
                    secondDocument.LoadXml(second.InnerXml);
                    XmlNamespaceManager secondManager = new XmlNamespaceManager(secondDocument.NameTable);
                    secondManager.AddNamespace(TextLineFormatCollection.b("", key), chartNamespace);
                    secondManager.AddNamespace(TextLineFormatCollection.b("", key), TextLineFormatCollection.b("", key));
                    string secondText = "";
                    XmlNode secondValue = secondDocument.SelectSingleNode(TextLineFormatCollection.b("", key), secondManager);
                    if (secondValue != null)
                        secondText = secondValue.InnerText;
                    secondTarget.RemoveChildren(TextLineFormatCollection.b("", key), secondTarget.NamespaceURI);
                    ElementNode secondElement = secondTarget.AddChild(TextLineFormatCollection.b("", key), secondTarget.NamespaceURI);
                    secondElement.InnerText = secondText;
                }
            }
        }
        else
        {
            ElementNode categories = source.GetChild(TextLineFormatCollection.b("", key), chartNamespace);
            if (categories != null)
            {
                // Categories may hold their content under one of two child names.
                ElementNode categoriesTarget = categories.GetChild(TextLineFormatCollection.b("", key), categories.NamespaceURI);
                string path = string.Format(TextLineFormatCollection.b("", key), TextLineFormatCollection.b("", key));
                // When the first child is absent, both the XPath and the target switch to the
                // second form together, so the text is read from the same child that gets
                // rewritten.
                if (categoriesTarget == null)
                {
                    path = string.Format(TextLineFormatCollection.b("", key), TextLineFormatCollection.b("", key));
                    categoriesTarget = categories.GetChild(TextLineFormatCollection.b("", key), categories.NamespaceURI);
                }
                XmlDocument categoriesDocument = new XmlDocument();
                categoriesDocument.LoadXml(categories.InnerXml);
                XmlNamespaceManager categoriesManager = new XmlNamespaceManager(categoriesDocument.NameTable);
                categoriesManager.AddNamespace(TextLineFormatCollection.b("", key), chartNamespace);
                categoriesManager.AddNamespace(TextLineFormatCollection.b("", key), TextLineFormatCollection.b("", key));
                string categoriesText = "";
                XmlNode categoriesValue = categoriesDocument.SelectSingleNode(path, categoriesManager);
                if (categoriesValue != null)
                    categoriesText = categoriesValue.InnerText;
                categoriesTarget.RemoveChildren(TextLineFormatCollection.b("", key), categoriesTarget.NamespaceURI);
                ElementNode categoriesElement = categoriesTarget.AddChild(TextLineFormatCollection.b("", key), categoriesTarget.NamespaceURI);
                categoriesElement.InnerText = categoriesText;
            }

            ElementNode values = source.GetChild(TextLineFormatCollection.b("", key), chartNamespace);
            if (values != null)
            {
                ElementNode valuesTarget = values.GetChild(TextLineFormatCollection.b("", key), values.NamespaceURI);
                XmlDocument valuesDocument = new XmlDocument();
                valuesDocument.LoadXml(values.InnerXml);
                XmlNamespaceManager valuesManager = new XmlNamespaceManager(valuesDocument.NameTable);
                valuesManager.AddNamespace(TextLineFormatCollection.b("", key), chartNamespace);
                valuesManager.AddNamespace(TextLineFormatCollection.b("", key), TextLineFormatCollection.b("", key));
                string valuesText = "";
                XmlNode valuesValue = valuesDocument.SelectSingleNode(TextLineFormatCollection.b("", key), valuesManager);
                if (valuesValue != null)
                    valuesText = valuesValue.InnerText;
                valuesTarget.RemoveChildren(TextLineFormatCollection.b("", key), valuesTarget.NamespaceURI);
                ElementNode valuesElement = valuesTarget.AddChild(TextLineFormatCollection.b("", key), valuesTarget.NamespaceURI);
                valuesElement.InnerText = valuesText;
            }
        }

        // The returned element is not inserted into any tree; it only shares the source's owner
        // document, so the caller decides where it goes. Its content is taken from the source
        // after every rewrite above, so this step has to stay last.
        ElementNode result = new ElementNode(TextLineFormatCollection.b("", key), TextLineFormatCollection.b("", key), chartNamespace, source.GetDocument());
        result.InnerXml = source.InnerXml;
        return result;
    }

    /// <summary>
    /// Uses the same format rule as ToValueNode. For each field whose target child exists, the text
    /// of its value child is read, that child is removed, and a structure from BuildTextElement
    /// holding the text is appended. A missing value child still produces the structure, with empty
    /// text. The source is modified in place.
    /// </summary>
    internal static ElementNode ToReferenceNode(ElementNode source, ChartSeries3 format)
    {
        // A separate key decodes this method's names, with a target namespace for the result that
        // is distinct from the one used to find fields.
        int key = 11;
        string sourceNamespace = TextLineFormatCollection.b("", key);
        string targetNamespace = TextLineFormatCollection.b("", key);

        ElementNode header = source.GetChild(TextLineFormatCollection.b("", key), sourceNamespace);
        if (header != null)
        {
            string headerText = "";
            ElementNode headerTarget = header.GetChild(TextLineFormatCollection.b("", key), header.NamespaceURI);
            if (headerTarget != null)
            {
                ElementNode headerValue = headerTarget.GetChild(TextLineFormatCollection.b("", key), headerTarget.NamespaceURI);
                if (headerValue != null)
                {
                    // The text is read before the value child is removed, because it is carried
                    // over into the new structure.
                    headerText = headerValue.InnerText;
                    headerTarget.RemoveChild(headerValue);
                }
                // The cast throws InvalidCastException if the node's document is not an
                // XmlDocument.
                ElementNode headerReference = BuildTextElement(headerText, (XmlDocument)headerTarget.GetDocument());
                headerTarget.AppendChild(headerReference);
            }
        }

        if (format is ChartLegend2 || format is ContainerSerializer)
        {
            ElementNode first = source.GetChild(TextLineFormatCollection.b("", key), sourceNamespace);
            if (first != null)
            {
                string firstText = "";
                ElementNode firstTarget = first.GetChild(TextLineFormatCollection.b("", key), first.NamespaceURI);
                if (firstTarget != null)
                {
                    ElementNode firstValue = firstTarget.GetChild(TextLineFormatCollection.b("", key), firstTarget.NamespaceURI);
                    if (firstValue != null)
                    {
                        firstText = firstValue.InnerText;
                        firstTarget.RemoveChild(firstValue);
                    }
                    ElementNode firstReference = BuildTextElement(firstText, (XmlDocument)first.GetDocument());
                    firstTarget.AppendChild(firstReference);
                }
            }

            ElementNode second = source.GetChild(TextLineFormatCollection.b("", key), sourceNamespace);
            if (second != null)
            {
                string secondText = "";
                ElementNode secondTarget = second.GetChild(TextLineFormatCollection.b("", key), second.NamespaceURI);
                if (secondTarget != null)
                {
                    ElementNode secondValue = secondTarget.GetChild(TextLineFormatCollection.b("", key), secondTarget.NamespaceURI);
                    if (secondValue != null)
                    {
                        secondText = secondValue.InnerText;
                        secondTarget.RemoveChild(secondValue);
                    }
                    ElementNode secondReference = BuildTextElement(secondText, (XmlDocument)second.GetDocument());
                    secondTarget.AppendChild(secondReference);
                }
            }
        }
        else
        {
            ElementNode categories = source.GetChild(TextLineFormatCollection.b("", key), sourceNamespace);
            if (categories != null)
            {
                string categoriesText = "";
                ElementNode categoriesTarget = categories.GetChild(TextLineFormatCollection.b("", key), categories.NamespaceURI);
                // Falls back to the second child name as ToValueNode does; if neither child
                // exists, the categories field is left untouched.
                if (categoriesTarget == null)
                    categoriesTarget = categories.GetChild(TextLineFormatCollection.b("", key), categories.NamespaceURI);
                if (categoriesTarget != null)
                {
                    ElementNode categoriesValue = categoriesTarget.GetChild(TextLineFormatCollection.b("", key), categoriesTarget.NamespaceURI);
                    if (categoriesValue != null)
                    {
                        categoriesText = categoriesValue.InnerText;
                        categoriesTarget.RemoveChild(categoriesValue);
                    }
                    ElementNode categoriesReference = BuildTextElement(categoriesText, (XmlDocument)categories.GetDocument());
                    categoriesTarget.AppendChild(categoriesReference);
                }
            }

            ElementNode values = source.GetChild(TextLineFormatCollection.b("", key), sourceNamespace);
            if (values != null)
            {
                string valuesText = "";
                ElementNode valuesTarget = values.GetChild(TextLineFormatCollection.b("", key), values.NamespaceURI);
                if (valuesTarget != null)
                {
                    ElementNode valuesValue = valuesTarget.GetChild(TextLineFormatCollection.b("", key), valuesTarget.NamespaceURI);
                    if (valuesValue != null)
                    {
                        valuesText = valuesValue.InnerText;
                        valuesTarget.RemoveChild(valuesValue);
                    }
                    ElementNode valuesReference = BuildTextElement(valuesText, (XmlDocument)values.GetDocument());
                    valuesTarget.AppendChild(valuesReference);
                }
            }
        }

        // The result is created in targetNamespace rather than in the namespace used to look the
        // fields up, and copies the source's edited inner XML.
        ElementNode result = new ElementNode(TextLineFormatCollection.b("", key), TextLineFormatCollection.b("", key), targetNamespace, source.GetDocument());
        result.InnerXml = source.InnerXml;
        return result;
    }

    /// <summary>
    /// Builds a detached element three levels deep. The outer reference element contains a cache
    /// child with one fixed attribute. Under that sits a point element in a second namespace, whose
    /// single child holds text. The element belongs to document but has no parent, so callers must
    /// append it. Empty text gives an empty innermost element.
    /// </summary>
    internal static ElementNode BuildTextElement(string text, XmlDocument document)
    {
        int key = 9;
        string outerNamespace = TextLineFormatCollection.b("", key);
        string innerNamespace = TextLineFormatCollection.b("", key);
        ElementNode reference = new ElementNode(TextLineFormatCollection.b("", key), TextLineFormatCollection.b("", key), outerNamespace, document);
        ElementNode cache = reference.AddChild(TextLineFormatCollection.b("", key), outerNamespace);
        // The attribute's name and value are fixed; the text argument never affects them.
        cache.SetAttribute(TextLineFormatCollection.b("", key), TextLineFormatCollection.b("", key));
        // The point element is created separately in innerNamespace, and its child takes point's
        // namespace, so the two inner levels share a namespace apart from the outer two.
        ElementNode point = new ElementNode(TextLineFormatCollection.b("", key), TextLineFormatCollection.b("", key), innerNamespace, document);
        ElementNode value = point.AddChild(TextLineFormatCollection.b("", key), point.NamespaceURI);
        value.InnerText = text;
        cache.AppendChild(point);
        return reference;
    }

    /// <summary>
    /// For each matching group child of chartNode, every child named seriesTag becomes a
    /// ChartSeries3 of the type CreateFormatByName picks for that tag. The series is tied to group
    /// and placed in seriesList at its own index. Groups and series are read in document order.
    /// </summary>
    internal static void ReadSeries(ElementNode chartNode, string seriesTag, ChartGroup group, ArrayList seriesList)
    {
        int key = 5;
        ElementNode[] groupNodes = chartNode.GetChildren(TextLineFormatCollection.b("", key), chartNode.NamespaceURI);
        if (groupNodes.Length > 0)
        {
            foreach (ElementNode groupNode in groupNodes)
            {
                // Series are looked up in a fixed namespace rather than the group element's
                // namespace.
                ElementNode[] seriesNodes = groupNode.GetChildren(seriesTag, TextLineFormatCollection.b("", key));
                if (seriesNodes.Length > 0)
                {
                    foreach (ElementNode seriesNode in seriesNodes)
                    {
                        ElementNode root = seriesNode.GetChild(SlidePartSerializer.RootElementName, TextLineFormatCollection.b("", key));
                        // Two instances are created: this one receives the data, and the one
                        // passed to ToValueNode only drives its type test.
                        ChartSeries3 series = CreateFormatByName(seriesTag);
                        // IsCustomized is cleared both before and after Deserialize, so a loaded
                        // series starts uncustomized whatever Deserialize sets.
                        series.IsCustomized = false;
                        ElementNode converted = ToValueNode(root, CreateFormatByName(seriesTag));
                        // Group is assigned before Deserialize, so the series already has its
                        // group while it reads the converted node.
                        series.Group = group;
                        series.Deserialize(converted);
                        series.IsCustomized = false;
                        // ArrayList.Insert needs an index from 0 to Count, otherwise it throws
                        // ArgumentOutOfRangeException, and it shifts later items along. Indexes 0,
                        // 1, 2 in that order give [s0, s1, s2]. Indexes 1 then 0 throw on the
                        // first insert, because Count is 0. Indexes 0, 0 leave the second series
                        // first. The list is shared across all groups.
                        seriesList.Insert(series.Properties.Index, series);
                    }
                    // Removal runs only after the loop over seriesNodes has finished, so the array
                    // being walked is not disturbed; afterwards the group no longer carries the
                    // series it handed to seriesList.
                    groupNode.RemoveChildren(seriesTag, TextLineFormatCollection.b("", key));
                }
            }
        }
    }
}
