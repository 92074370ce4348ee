/*
 * Writes parts of a worksheet to XML: its ignored-error ranges with their flag attributes, its
 * custom properties with their separate data parts, and the worksheet root. WriteIgnoredErrors
 * passes each error indicator to SerializeIndicator, which builds a range string with
 * GetNewRangeString and flag attributes with SerializeIgnoreErrors. WriteCustomProperties passes
 * each property to SerializeCustomProperty. That method gets a part from the sheet's write
 * context, fills it with SaveText and registers its content type.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio;
using MellaRio.Core;
using System.Text;
using System.IO;
using MellaRio.Core.Spreadsheet;
using System.Xml;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class SheetXmlWriter
{
    #region Method
    #region #region Serialization
    /// <summary>
    /// Serializes the error indicators of the sheet.
    /// </summary>
    private void WriteIgnoredErrors(XmlWriter stream, XlsWorksheet sheetInfo)
    {
        ErrorIndicatorList recordList;
        int iCount;
        bool isNeedSerialized;
        int i;

        if (stream == null)
            throw new ArgumentNullException("stream");
        if (sheetInfo == null)
            throw new ArgumentNullException("sheetInfo");

        recordList = sheetInfo.ErrorIndicators;
        if (recordList == null)
            return;

        iCount = recordList.Count;
        // A first pass looks for any node with a non-zero flag value, so a sheet whose indicators
        // are all zero gets no empty wrapper element; for flags 0, 5, 0 the wrapper holds one
        // child.
        isNeedSerialized = false;
        for (i = 0; i < iCount; i++)
        {
            if (recordList[i].__n6b86b273ff34fce19d6b804e() != 0)
            {
                isNeedSerialized = true;
                break;
            }
        }

        if (!isNeedSerialized)
            return;

        stream.WriteStartElement(RecordsTags.ErrorIndicators);

        ErrorRangeNode indicatorRecord;
        // Every node is passed on, and SerializeIndicator itself drops the zero-flag ones.
        for (i = 0; i < iCount; i++)
        {
            indicatorRecord = recordList[i];
            SerializeIndicator(stream, indicatorRecord);
        }

        stream.WriteEndElement();
    }

    private void SerializeIndicator(XmlWriter stream, ErrorRangeNode indicatorRecord)
    {
        string strNewRange;

        if (stream == null)
            throw new ArgumentNullException("stream");
        if (indicatorRecord == null)
            throw new ArgumentNullException("indicatorRecord");

        if (indicatorRecord.__n6b86b273ff34fce19d6b804e() == 0)
            return;

        stream.WriteStartElement(RecordsTags.ErrorIndicator);

        strNewRange = GetNewRangeString(indicatorRecord);
        stream.WriteAttributeString(RecordsTags.ErrorRange, strNewRange);

        SerializeIgnoreErrors(stream, indicatorRecord.__n6b86b273ff34fce19d6b804e());

        stream.WriteEndElement();
    }

    private void SerializeIgnoreErrors(XmlWriter stream, IgnoreErrorType errors)
    {
        int i;
        int iCount;

        if (stream == null)
            throw new ArgumentNullException("stream");

        // IgnoreErrorTypes and aidm are read as parallel arrays: for each flag of IgnoreErrorTypes
        // set in errors, the attribute named at the same index of aidm is written with
        // RecordsTags.ON, so aidm needs at least as many entries as IgnoreErrorTypes.
        iCount = IgnoreErrorTypes.Length;
        for (i = 0; i < iCount; i++)
        {
            if ((errors & IgnoreErrorTypes[i]) == 0)
                continue;

            stream.WriteAttributeString(aidm[i], RecordsTags.ON);
        }
    }

    private string GetNewRangeString(ErrorRangeNode record)
    {
        List<Rectangle> rangeList;
        StringBuilder sb;
        int i;
        int iCount;
        Rectangle rect;
        string strNewRange;

        if (record == null)
            throw new ArgumentNullException("record");

        rangeList = record.__nd4735e3a265e16eee03f5971();
        sb = new StringBuilder();

        // Bounds are zero-based and shifted by one before formatting, and Right and Bottom are
        // taken as the last included cell. Left 0, Top 0, Right 2, Bottom 3 gives iw(1,1), a colon
        // and iw(3,4). Right equal to Left with Bottom equal to Top gives one address.
        for (i = 0, iCount = rangeList.Count; i < iCount; i++)
        {
            rect = rangeList[i];
            strNewRange = CellAddressFormatter.iw(rect.Left + 1, rect.Top + 1);
            sb.Append(strNewRange);

            if (rect.Left != rect.Right || rect.Top != rect.Bottom)
            {
                sb.Append(':');
                strNewRange = CellAddressFormatter.iw(rect.Right + 1, rect.Bottom + 1);
                sb.Append(strNewRange);
            }

            // Ranges are separated by single spaces with none after the last; an empty list yields
            // an empty string.
            if (i != (iCount - 1))
                sb.Append(' ');
        }

        return sb.ToString();
    }

    /// <summary>
    /// Serialize custom properties of sheet.
    /// </summary>
    private void WriteCustomProperties(XmlWriter stream, XlsWorksheet sheetInfo)
    {
        IWorksheetCustomProperties properties;
        int i;
        int iCount;

        if (stream == null)
            throw new ArgumentNullException("stream");
        if (sheetInfo == null)
            throw new ArgumentNullException("sheetInfo");

        properties = sheetInfo.InnerCustomProperties;
        // Nothing is written when the sheet has no property collection or it is empty.
        if (properties == null)
            return;
        if (properties.Count == 0)
            return;

        stream.WriteStartElement(RecordsTags.SheetProperties);

        for (i = 0, iCount = properties.Count; i < iCount; i++)
        {
            SerializeCustomProperty(stream, sheetInfo, properties[i]);
        }

        stream.WriteEndElement();
    }

    /// <summary>
    /// Serialize custom property.
    /// </summary>
    private void SerializeCustomProperty(XmlWriter stream, XlsWorksheet sheetInfo,
        ICustomProperty customProperty)
    {
        WriteContext dataHolder;
        ChartReadContext dataProvider;
        RelationsCollection relations;
        int value;
        string strAttributeValue;
        CustomPropertyPart sheetProvider;

        if (stream == null)
            throw new ArgumentNullException("writer");
        if (sheetInfo == null)
            throw new ArgumentNullException("sheetInfo");
        if (customProperty == null)
            throw new ArgumentNullException("customProperty");

        dataHolder = sheetInfo.DataHolder;
        dataProvider = dataHolder.uom();
        relations = dataHolder.uot();

        stream.WriteStartElement(RecordsTags.SheetProperty);
        stream.WriteAttributeString(RecordsTags.PropertyName,
                                    customProperty.Name);

        // value must be assigned because it is passed by ref. akld returns the string written as
        // the ID and hands back through its out parameter the part that SaveText fills, so
        // SaveText can only run after this call.
        value = 0;
        strAttributeValue = dataProvider.akld(RecordsTags.RelationCustomProperty, RecordsTags.PropertyId,
            RecordsTags.CustomPropertyId, relations, RecordsTags.Resources + "/" + RecordsTags.CustomDataRelation,
            ref value, out sheetProvider);
        stream.WriteAttributeString(RecordsTags.ID,
            RecordsTags.Namespace, strAttributeValue);


        SaveText(sheetInfo, sheetProvider, customProperty);
        // After the element closes, the part's content type is stored under
        // RecordsTags.ResourcePath followed by the part's amnc() value.
        stream.WriteEndElement();

        //Save content type.
        dataProvider.akma()[(RecordsTags.ResourcePath + sheetProvider.amnc())] =
            RecordsTags.CustomDataContentType;
    }
    /// <summary>
    /// Writes the property value into the part stream.
    /// </summary>
    private void SaveText(XlsWorksheet sheetInfo, CustomPropertyPart sheetProvider,
        ICustomProperty customProperty)
    {
        byte[] bytes;
        Stream ct;

        if (sheetInfo == null)
            throw new ArgumentNullException("sheetInfo");
        if (sheetProvider == null)
            throw new ArgumentNullException("sheetProvider");
        if (customProperty == null)
            throw new ArgumentNullException("customProperty");

        // Encoding.Unicode yields UTF-16 little-endian bytes without a byte order mark; a null
        // Value makes GetBytes throw ArgumentNullException.
        bytes = Encoding.Unicode.GetBytes(customProperty.Value);

        // The bytes go to the stream from amni() at its current position; the stream is neither
        // flushed nor closed here.
        ct = sheetProvider.amni();
        ct.Write(bytes, 0, bytes.Length);
    }
    #endregion

    private Stream GetExtraStream(int index)
    {
        Stream stream;

        // A missing list or an index at or beyond its count yields null instead of an exception.
        if (aidu != null && index < aidu.Count)
            stream = aidu[index];
        else
            stream = null;

        return stream;
    }

    #region #region Save

    /// <summary>
    /// Saves a sheet into the given writer.
    /// </summary>
    /// <param name="stream">The writer to save in.</param>
    /// <param name="row">The sheet to save.</param>
    public void SaveWorksheet(XmlWriter stream, XlsWorksheet row)
    {
        string relationId;
        IDictionary<string, int> dictCustomData;

        if (stream == null)
            throw new ArgumentNullException("stream");
        if (row == null)
            throw new ArgumentNullException("sheetInfo");

        // Passing true declares the document standalone.
        stream.WriteStartDocument(true);
        stream.WriteStartElement(RecordsTags.Worksheet, RecordsTags.Namespace);

        // WriteCommentAuthors must run first because the dictionary it returns is passed into
        // SaveSheetElement.
        dictCustomData = WriteCommentAuthors(stream, row);
        SaveSheetElement(stream, row, dictCustomData);
        stream.WriteEndElement();

        WriteContext dataHolder = row.DataHolder;
        // A relation id is generated from the relations collection only when uoz() returns null,
        // so an existing id is kept.
        relationId = dataHolder.uoz();
        if (relationId == null)
            dataHolder.uoz(dataHolder.uot().GenerateRelationId());
    }
    #endregion
    #endregion
}
