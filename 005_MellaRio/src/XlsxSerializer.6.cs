/*
 * Writes worksheet pieces as XML: an ignored-errors block, custom properties and the comments
 * document. WriteIgnoredErrors emits its container only if some error indicator has a nonzero
 * FinalIgnoreValue. It then hands each indicator to WriteErrorIndicator, which writes the
 * indicator's cell ranges as a space-separated string and one attribute per ignore flag that is
 * set. WriteCustomProperties writes one element per property; each property's value goes into a
 * package part rather than into the XML. GetStream looks up WorksheetStreams by index.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio;
using System.Drawing;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class XlsxSerializer
{
    #region IO methods

    #region Write

    private void WriteIgnoredErrors(XmlWriter xmlWriter, XlsWorksheet owner)
    {
        ErrorIndicatorList indicators;
        int indicatorCount;
        // Set true once at least one indicator has a nonzero FinalIgnoreValue; if none does, the
        // container element is skipped, so no empty container is written.
        bool isFirstTime = false;
        if (xmlWriter == null)
            throw new ArgumentNullException("");
        if (owner != null)
            indicators = owner.ErrorIndicators;
        else
            throw new ArgumentNullException("");
        // A null indicator list writes nothing at all.
        if (indicators != null)
        {
            indicatorCount = indicators.Count;
            for (var i = 0; i < indicatorCount; ++i)
            {
                if (indicators[i].FinalIgnoreValue == 0)
                    continue;
                isFirstTime = true;
                break;
            }
        }
        else
            return;

        if (!isFirstTime)
            return;

        xmlWriter.WriteStartElement("");

        // Every indicator is passed on; WriteErrorIndicator skips those whose FinalIgnoreValue is
        // zero.
        for (var i = 0; i < indicatorCount; i++)
        {
            var indicator = indicators[i];

            WriteErrorIndicator(xmlWriter, indicator);
        }

        xmlWriter.WriteEndElement();
    }
    private void WriteErrorIndicator(XmlWriter xmlWriter, ErrorIndicator indicator)
    {
        if (xmlWriter == null)
            throw new ArgumentNullException("");
        if (indicator == null)
            throw new ArgumentNullException("");
        if (indicator.FinalIgnoreValue == 0)
            return;

        xmlWriter.WriteStartElement("");
        // The range string is built from the indicator's rectangles by FormatSqref.
        var cellRange = FormatSqref(indicator);
        xmlWriter.WriteAttributeString("", cellRange);
        WriteIgnoreErrorAttributes(xmlWriter, indicator.FinalIgnoreValue);
        xmlWriter.WriteEndElement();
    }


    private void WriteIgnoreErrorAttributes(XmlWriter xmlWriter, IgnoreErrorType error)
    {
        if (xmlWriter == null)
            throw new ArgumentNullException("");

        int i,count;

        // IgnoreErrorTypes and ElementNames are read in step by index, so each flag set in error
        // emits the attribute named at the same position; a value with several flags set gives
        // several attributes.
        for (i = 0, count = IgnoreErrorTypes.Length; i < count; i++)
        {
            if ((error & IgnoreErrorTypes[i]) == 0)
                continue;

            xmlWriter.WriteAttributeString(ElementNames[i], "");
        }
    }
    string FormatSqref(ErrorIndicator indicator)
    {
        if (indicator == null)
            throw new ArgumentNullException("");

        List<Rectangle> rectanglesList = indicator.CellRange;
        StringBuilder builder = new StringBuilder();

        int count = rectanglesList.Count;
        for (int i = 0; i < count; i++)
        {
            var rectangle = rectanglesList[i];

            // Rectangle coordinates are zero-based and ConvertAddress gets them plus one; for
            // example Left 0, Top 0, Right 2, Bottom 1 appends ConvertAddress(1, 1), a colon, then
            // ConvertAddress(3, 2).
            string info = CellAddress.ConvertAddress(rectangle.Left + 1, rectangle.Top + 1);
            builder.Append(info);

            // A rectangle covering one cell gets only its single address, with no colon.
            if (rectangle.Left != rectangle.Right || rectangle.Top != rectangle.Bottom)
            {
                builder.Append(':');
                string info1 = CellAddress.ConvertAddress(rectangle.Right + 1, rectangle.Bottom + 1);
                builder.Append(info1);
            }

            // Ranges are separated by one space, with none after the last.
            if (i != count - 1)
                builder.Append(' ');
        }

        return builder.ToString();
    }
    #endregion Write
    #region Write
    private void WriteCustomProperties(XmlWriter xmlWriter, XlsWorksheet owner)
    {
        if (xmlWriter == null)
            throw new ArgumentNullException("");
        if (owner == null)
            throw new ArgumentNullException("");

        var customProperties = owner.InnerCustomProperties;

        if (customProperties == null)
            return;

        var count = customProperties.Count;

        // An empty collection writes no container element.
        if (count == 0)
            return;

        xmlWriter.WriteStartElement("");
        for (var i = 0; i < count; i++)
        {
            var customProperty = customProperties[i];
            WriteCustomProperty(xmlWriter, owner, customProperty);
        }
        xmlWriter.WriteEndElement();
    }
    private void WriteCustomProperty(XmlWriter xmlWriter, XlsWorksheet owner, ICustomProperty customProperty)
    {
        if (xmlWriter == null)
            throw new ArgumentNullException("");
        if (owner == null)
            throw new ArgumentNullException("");
        if (customProperty == null)
            throw new ArgumentNullException("");

        var dataHolder = owner.DataHolder;
        var tempProvider = dataHolder.Package;
        var relations = dataHolder.SheetRelations;

        xmlWriter.WriteStartElement("");
        xmlWriter.WriteAttributeString("", customProperty.Name);
        var offset = 0;
        CustomPropertyPart part;

        // Returns the relationship id written as an attribute, and through the out parameter gives
        // the part that receives the value; offset starts at zero and is passed by ref.
        var r_Id = tempProvider.GenerateNodeString("", "", "", relations, "", ref offset, out part);
        xmlWriter.WriteAttributeString("", "", r_Id);

        // The value is stored in the separate part, not inside this XML element.
        WriteCustomPropertyValue(owner, part, customProperty);
        xmlWriter.WriteEndElement();
    }

    private void WriteCustomPropertyValue(XlsWorksheet owner, CustomPropertyPart part, ICustomProperty customProperty)
    {
        if (owner == null)
            throw new ArgumentNullException("");
        if (part == null)
            throw new ArgumentNullException("");
        if (customProperty == null)
            throw new ArgumentNullException("");
        System.IO.Stream stream;
        byte[] bytes;
        // Encoding.Unicode yields UTF-16 little-endian bytes, and GetBytes adds no byte order
        // mark.
        bytes = System.Text.Encoding.Unicode.GetBytes(customProperty.Value);
        stream = part.ContentStream;
        stream.Write(bytes, 0, bytes.Length);
    }
    private Stream GetStream(int index)
    {
        Stream stream;

        // A null collection or an index at or past the count gives null instead of throwing.
        if (WorksheetStreams == null || index >= WorksheetStreams.Count)
            stream = null;
        else
            stream = WorksheetStreams[index];
        
        return stream;
    }
    #endregion Write

        #region IO
        public void WriteDocument(XmlWriter xmlWriter, XlsWorksheet owner)
    {
        if (xmlWriter == null)
            throw new ArgumentNullException("");

        if (owner == null)
            throw new ArgumentNullException("");

        // Passing true marks the document as standalone in the XML declaration.
        xmlWriter.WriteStartDocument(true);

        xmlWriter.WriteStartElement("", "");

        // WriteComments needs the map that WriteCommentAuthors returns, so the authors are always
        // written first.
        IDictionary<string, int> authors = WriteCommentAuthors(xmlWriter, owner);

        WriteComments(xmlWriter, owner, authors);

        xmlWriter.WriteEndElement();

        var dataHolder = owner.DataHolder;
        var commentsPartName = dataHolder.CommentsPartName;

        // A name already set is kept; otherwise a new relation id from the sheet relations is
        // assigned once the document body has been written.
        if (commentsPartName == null)
            dataHolder.CommentsPartName = dataHolder.SheetRelations.GenerateRelationId();
    }
    #endregion IO
    #endregion IO methods
}
