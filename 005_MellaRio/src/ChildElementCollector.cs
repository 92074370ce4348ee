/*
 * Captures the element children of an XML part's root as raw markup strings and stores them on a
 * workbook. A collector is built either from a context, which supplies the workbook, or from a
 * workbook directly; Collect then takes the loaded document and fills the list. The list keeps the
 * elements in document order, along with the root's namespace URI.
 */
using System;
using System.Xml;

internal class ChildElementCollector
{
    private WorkbookContext context;

    private Workbook2 workbook;

    private String partName;

    private XmlDocument document;

    internal ChildElementCollector(WorkbookContext context, String partName)
    {
        this.context = context;
        this.workbook = context.Workbook;
        this.partName = partName;
    }

    internal ChildElementCollector(Workbook2 workbook, String partName)
    {
        this.workbook = workbook;
        this.partName = partName;
    }

    internal void Collect(XmlDocument document)
    {
        this.document = document;
        this.ReadChildElements();
    }

    private void ReadChildElements()
    {
        XmlElement xmlElement = this.document.DocumentElement;
        // When the document has no root element, the workbook's ChildElements is left as it was.
        bool flag = xmlElement != null;
        if (flag)
        {
            ChildElementList elementList = new ChildElementList();
            elementList.NamespaceUri = xmlElement.NamespaceURI;
            foreach (XmlNode node in xmlElement.ChildNodes)
            {
                // Text, comment and whitespace nodes are skipped, so only elements are recorded.
                bool flag2 = node is XmlElement;
                if (flag2)
                {
                    XmlElement xmlElement2 = (XmlElement)node;
                    String outerXml = xmlElement2.OuterXml;
                    elementList.OuterXmls.Add(outerXml);
                }
            }
            // This replaces any list already stored on the workbook.
            this.workbook.ChildElements = elementList;
        }
    }

}
