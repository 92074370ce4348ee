/*
 * Reads worksheet XML into spreadsheet model objects: formulas for conditional formats, print and
 * centering flags, page margins and the detailed page setup. Each reader method checks its
 * arguments, and the page-setup readers also check the current element's local name, then copy
 * attributes onto the target object. Attributes are read with MoveToAttribute, so callers must
 * position the reader on the element itself, not inside it.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader2 {

    /// <summary>
    /// The position of the name in IconSetNames.ValueTypeNames becomes the enum value, so that
    /// array's order must match ConditionValueType; an unmatched name yields -1 cast to the enum.
    /// </summary>
    private ConditionValueType ParseConditionValueType(string valueType) {
        return (ConditionValueType)Array.IndexOf(IconSetNames.ValueTypeNames, valueType);
    }

    /// <summary>
    /// The reader must sit on the first child element. Each optional child accepts either of two
    /// element names; Read steps onto its text node, and the two Skips pass the text and then the
    /// end tag. The first child's formula is stored with true, the second with false, so their
    /// order matters.
    /// </summary>
    private void ReadConditionalFormat(XmlReader reader, XlsConditionalFormat format) {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 18));
        if (format == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 18));
        if (reader.LocalName == RecordTableEnumerator.GetString("", 18) || reader.LocalName == RecordTableEnumerator.GetString("", 18)) {
            reader.Read();
            format.SetFormula(formulaUtil, reader.Value, true);
            reader.Skip();
            reader.Skip();
        }
        if (reader.LocalName == RecordTableEnumerator.GetString("", 18) || reader.LocalName == RecordTableEnumerator.GetString("", 18)) {
            reader.Read();
            format.SetFormula(formulaUtil, reader.Value, false);
            reader.Skip();
            reader.Skip();
        }
    }

    internal static void ReadPageSetup(XmlReader reader, IPageSetupBase pageSetup) {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 12));
        if (pageSetup == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 12));
        if (reader.LocalName != RecordTableEnumerator.GetString("", 12))
            throw new XmlException(RecordTableEnumerator.GetString("", 12));
        // The gridline and heading flags exist only on XlsPageSetup, so other IPageSetupBase
        // implementations receive just the centering flags.
        XlsPageSetup xlsPageSetup = pageSetup as XlsPageSetup;
        if (xlsPageSetup != null) {
            xlsPageSetup.IsPrintGridlines = reader.MoveToAttribute(RecordTableEnumerator.GetString("", 12)) ? XmlConvert.ToBoolean(reader.Value) : false;
            xlsPageSetup.IsPrintGridlines = reader.MoveToAttribute(RecordTableEnumerator.GetString("", 12)) ? XmlConvert.ToBoolean(reader.Value) : false;
            xlsPageSetup.IsPrintHeadings = reader.MoveToAttribute(RecordTableEnumerator.GetString("", 12)) ? XmlConvert.ToBoolean(reader.Value) : false;
        }
        // A missing attribute sets the flag to false rather than keeping the existing value.
        pageSetup.CenterHorizontally = reader.MoveToAttribute(RecordTableEnumerator.GetString("", 12)) ? XmlConvert.ToBoolean(reader.Value) : false;
        pageSetup.CenterVertically = reader.MoveToAttribute(RecordTableEnumerator.GetString("", 12)) ? XmlConvert.ToBoolean(reader.Value) : false;
        reader.Read();
    }

    /// <summary>
    /// The element and attribute names come from ElementNameProvider, so one routine can serve
    /// elements that use different names. Absent attributes leave the existing margins unchanged.
    /// </summary>
    internal static void ReadPageSetupMargins(XmlReader reader, IPageSetupBase pageSetup, ElementNameProvider names) {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 17));
        if (pageSetup == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 17));
        if (reader.LocalName != names.ElementName())
            throw new XmlException(RecordTableEnumerator.GetString("", 17));
        if (reader.MoveToAttribute(names.LeftAttribute())) pageSetup.LeftMargin = XmlConvert.ToDouble(reader.Value);
        if (reader.MoveToAttribute(names.TopAttribute())) pageSetup.TopMargin = XmlConvert.ToDouble(reader.Value);
        if (reader.MoveToAttribute(names.RightAttribute())) pageSetup.RightMargin = XmlConvert.ToDouble(reader.Value);
        if (reader.MoveToAttribute(names.BottomAttribute())) pageSetup.BottomMargin = XmlConvert.ToDouble(reader.Value);
        if (reader.MoveToAttribute(names.HeaderAttribute())) pageSetup.HeaderMarginInch = XmlConvert.ToDouble(reader.Value);
        if (reader.MoveToAttribute(names.FooterAttribute())) pageSetup.FooterMarginInch = XmlConvert.ToDouble(reader.Value);
        // MoveToAttribute leaves the reader on an attribute; returning to the element lets Skip
        // move past the whole element and its children.
        reader.MoveToElement();
        reader.Skip();
    }

    internal static void ReadSheetPageSetup(XmlReader reader, XlsPageSetupBase pageSetup)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 5));
        if (pageSetup == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 5));
        if (reader.LocalName != RecordTableEnumerator.GetString("", 5))
            throw new XmlException(RecordTableEnumerator.GetString("", 5));

        // If the attribute is missing, the paper size falls back to PaperLetter.
        if (reader.MoveToAttribute(RecordTableEnumerator.GetString("", 5))) pageSetup.PaperSize = (PaperSizeType)XmlConvert.ToInt32(reader.Value);
        else pageSetup.PaperSize = PaperSizeType.PaperLetter;

        if (reader.MoveToAttribute(RecordTableEnumerator.GetString("", 5))) {
            int zoom = XmlConvert.ToInt32(reader.Value);
            // Zoom is clamped to 10–400. For example, 5 becomes 10, 500 becomes 400 and 75 stays
            // 75. A missing attribute gives 100.
            pageSetup.Zoom = zoom <= 400 ? (zoom >= 10 ? zoom : 10) : 400;
        } else pageSetup.Zoom = 100;

        // The attribute's boolean is inverted. If it is absent, AutoFirstPageNumber keeps its
        // prior value, and that value still decides whether the first page number is read.
        if (reader.MoveToAttribute(RecordTableEnumerator.GetString("", 5))) pageSetup.AutoFirstPageNumber = !XmlConvert.ToBoolean(reader.Value);
        if (!pageSetup.AutoFirstPageNumber) {
            if (reader.MoveToAttribute(RecordTableEnumerator.GetString("", 5))) pageSetup.FirstPageNumber = XmlConvert.ToInt32(reader.Value);
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.GetString("", 5))) pageSetup.FitToPagesWide = XmlConvert.ToInt32(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.GetString("", 5))) pageSetup.FitToPagesTall = XmlConvert.ToInt32(reader.Value);
        // Enum.Parse ignores case but throws on an unrecognised name, so a bad value aborts the
        // rest of the read.
        if (reader.MoveToAttribute(RecordTableEnumerator.GetString("", 5))) pageSetup.Order = (OrderType)Enum.Parse(typeof(OrderType), reader.Value, true);
        if (reader.MoveToAttribute(RecordTableEnumerator.GetString("", 5))) {
            // A value equal to the excluded string (compared in lower case) leaves Orientation
            // unchanged instead of being parsed.
            if (reader.Value.ToLower() != RecordTableEnumerator.GetString("", 5))
                pageSetup.Orientation = (PageOrientationType)Enum.Parse(typeof(PageOrientationType), reader.Value, true);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.GetString("", 5))) pageSetup.BlackAndWhite = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.GetString("", 5))) pageSetup.Draft = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.GetString("", 5))) pageSetup.PrintComments = ParsePrintComments(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.GetString("", 5))) pageSetup.PrintErrors = ParsePrintErrors(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.GetString("", 5))) pageSetup.HResolution = ParseIndex(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.GetString("", 5))) pageSetup.VResolution = ParseIndex(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.GetString("", 5))) pageSetup.Copies = XmlConvert.ToInt32(reader.Value);

        XlsPageSetup xlsPageSetup = pageSetup as XlsPageSetup;
        if (xlsPageSetup != null) {
            // The relation id is looked up by local name and namespace, and only XlsPageSetup has
            // a place to store it.
            if (reader.MoveToAttribute(RecordTableEnumerator.GetString("", 5), RecordTableEnumerator.GetString("", 5))) xlsPageSetup.RelationId = reader.Value;
        }
        reader.MoveToElement();
        reader.Skip();
    }
}
