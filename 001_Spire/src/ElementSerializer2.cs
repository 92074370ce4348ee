/*
 * Maps one chart element to and from objects in the same way as the container serializer.
 * ReadElement looks up a table context, index, blip, nested container and value reference by name,
 * creating each one only when it is present. WriteElement appends a new element and writes
 * whichever parts are non-null. Two raw nodes, ContentNode and ColorMode, are kept as found and
 * appended back as they are.
 */
using System;

/// <summary>
/// Reads and writes a chart element holding a table context, a value reference and its content nodes.
/// </summary>
internal partial class ElementSerializer2 : ChartSeries3 {


    #region Interface implementations

    internal override void ReadElement(ElementNode editorS)
    {
        // If a child named ElementName exists, reading descends into it; otherwise editorS is
        // treated as the element itself.
        ElementNode title = editorS.search(ElementName, editorS.NamespaceURI);
        if(title != null)
            editorS = title;

        if(editorS.search(CellTableContext.ElementName, editorS.NamespaceURI) != null)
        {
            ItemList = new CellTableContext();
            ItemList.ReadTable(editorS);
        }

        // Kept as the raw element, or null when absent, and appended last by WriteElement.
        ContentNode = editorS.search(Spire.Presentation.Collections.TextLineFormatCollection.b("", 7), editorS.NamespaceURI);

        if(editorS.search(IndexElement.PriorityElementName, editorS.NamespaceURI) != null)
        {
            Index = new IndexElement();
            Index.ReadPriority(editorS);
        }

        if(editorS.search(BlipSerializer.ElementName, editorS.NamespaceURI) != null)
        {
            Blip = new BlipSerializer();
            Blip.ReadBlip(editorS);
        }

        if(editorS.search(ContainerSerializer2.ElementName, editorS.NamespaceURI) != null)
        {
            Container = new ContainerSerializer2();
            Container.ReadContainer(editorS);
        }

        if(editorS.search(CellReference2.ValueElementName, editorS.NamespaceURI) != null)
        {
            Value2 = new CellReference2();
            Value2.Read(editorS, CellReference2.ValueElementName);
        }

        // Cast directly to ColorModeSettings; when nothing is found, the field becomes null and is
        // not written.
        ColorMode = (ColorModeSettings)editorS.search(Spire.Presentation.Collections.TextLineFormatCollection.b("", 7), editorS.NamespaceURI);
    }

    internal override void WriteElement(ElementNode elementS)
    {
        // The output order of the children is fixed here and differs from the lookup order in
        // ReadElement, which does not depend on order.
        elementS = elementS.append(ElementName, elementS.NamespaceURI);

        if(Index != null)
            Index.WritePriority(elementS);

        if(Blip != null)
            Blip.WriteBlip(elementS);

        if(Container != null)
            Container.WriteContainer(elementS);

        if(ColorMode != null)
            elementS.AppendChild((System.Xml.XmlNode)ColorMode);

        if(ItemList != null)
        {
            ItemList.WriteTable(elementS);
        }

        if(Value2 != null)
        {
            Value2.Write(elementS, CellReference2.ValueElementName);
        }

        if(ContentNode != null)
        {
            elementS.AppendChild(ContentNode);
        }
    }

    #endregion

    #region Property definitions

    /// <summary>
    /// TableContext and Value forward to the fields ItemList and Value2, so both paths share one
    /// reference.
    /// </summary>
    internal override CellTableContext TableContext
    {
        get { return ItemList; }
        set { ItemList = value; }
    }

    internal override CellReference2 Value
    {
        get { return Value2; }
        set { Value2 = value; }
    }

    #endregion

    #region Member variables

    internal CellTableContext ItemList;
    internal ElementNode ContentNode;
    internal CellReference2 Value2;
    internal static string ElementName = Spire.Presentation.Collections.TextLineFormatCollection.b("", 12);
    #endregion
}
