/*
 * Serializes a workbook's summary document properties as a standalone XML document. The
 * constructor keeps the package's Workbook, and WriteXml opens the document and root element,
 * reads the summary once, writes five elements unconditionally, and writes the numeric ones only
 * when positive. It adds LabelName only when that value is present and non-empty, then closes and
 * flushes the writer.
 */
using System.Drawing.Drawing2D;
using System.Web;
using System.Xml;
using MellaRio.Core.Interface;
using MellaRio.Core;
using MellaRio;

internal class ReportXmlWriter
{
    #region ctor
    internal ReportXmlWriter(WorkbookPackage baBook)
    {
        m_nb = baBook.Workbook;
        m_book = baBook;
    }
    #endregion

    #region methods
    internal void WriteXml(XmlTextWriter xmlNode)
    {
        xmlNode.WriteStartDocument(true);
        xmlNode.WriteStartElement(XmlConstants.Properties.Root);
        xmlNode.WriteAttributeString(XmlConstants.Properties.Xmlns, null, XmlConstants.Properties.Xmlns);
        xmlNode.WriteAttributeString(XmlConstants.Properties.Element, XmlConstants.Properties.Element, null, XmlConstants.Properties.Xmlns);

        // Every element below takes its value from this one summary object.
        FunctionRegistry pod = m_nb.GetDocumentProperties().GetSummary();

        xmlNode.WriteElementString(XmlConstants.Properties.Element, pod.GetFooter());
        xmlNode.WriteElementString(XmlConstants.Properties.Element, ValueConverter2.ToXmlString(pod.GetFlags()));
        xmlNode.WriteElementString(XmlConstants.Properties.Element, pod.GetDescription());
        xmlNode.WriteElementString(XmlConstants.Properties.Element, pod.GetHeader());
        xmlNode.WriteElementString(XmlConstants.Properties.Element, pod.GetSuffix());

        // Zero or negative values count as unset, so their elements are omitted rather than
        // written as 0.
        if (pod.GetRowIndex() > 0)
        {
            xmlNode.WriteElementString(XmlConstants.Properties.Element, ValueConverter2.ToXmlString(pod.GetRowIndex()));
        }
        if (pod.GetHeight() > 0)
        {
            xmlNode.WriteElementString(XmlConstants.Properties.Height, ValueConverter2.ToXmlString(pod.GetHeight()));
        }
        if (pod.GetResultOffset() > 0)
        {
            xmlNode.WriteElementString(XmlConstants.Properties.ResultOffset, ValueConverter2.ToXmlString(pod.GetResultOffset()));
        }
        if (pod.GetColumnIndex() > 0)
        {
            xmlNode.WriteElementString(XmlConstants.Properties.ColumnIndex, ValueConverter2.ToXmlString(pod.GetColumnIndex()));
        }
        if (pod.GetLevel() > 0)
        {
            xmlNode.WriteElementString(XmlConstants.Properties.Level, ValueConverter2.ToXmlString(pod.GetLevel()));
        }
        if (pod.GetScale() > 0)
        {
            // The scale is multiplied by 60 and truncated before writing. For example, 1.5 becomes
            // 90, and 0.01 becomes 0 despite passing the positive check.
            xmlNode.WriteElementString(XmlConstants.Properties.Scale, ValueConverter2.ToXmlString((int) (pod.GetScale()*60)));
        }
        if (pod.GetArgumentIndex() > 0)
        {
            xmlNode.WriteElementString(XmlConstants.Properties.Element, ValueConverter2.ToXmlString(pod.GetArgumentIndex()));
        }
        // Both checks must pass, so a missing key or an empty label writes no element.
        if (pod.HasValue(XmlConstants.Properties.LabelName) && pod.GetLabelName() != "")
        {
            xmlNode.WriteElementString(XmlConstants.Properties.LabelName, pod.GetLabelName());
        }

        // Closes the root and then the document. Flush pushes any buffered output to the
        // underlying stream before returning.
        xmlNode.WriteEndElement();
        xmlNode.WriteEndDocument();
        xmlNode.Flush();
    }
    #endregion

    #region fields
    /// <summary>
    /// This is the Workbook taken from the package in the constructor, and WriteXml reads
    /// properties only through it.
    /// </summary>
    private ash m_nb;
    private WorkbookPackage m_book;
    #endregion
}
