/*
 * Writes worksheet page-setup and sheet-level settings as XML through an XmlWriter: a
 * header/footer block, a sheet-properties block with code name, tab color, outline-summary and
 * fit-to-page children, and a background-picture reference. It also maps the print-comment and
 * print-error enums to short string values. Each writer method checks its arguments, opens one
 * element, writes attributes through WriteIntAttribute or WriteBoolAttribute with a default value
 * as the last argument, adds any children and then closes the element. WriteBackgroundPicture
 * registers the image and a relation with the sheet's data holder before it writes the element, so
 * the relation id it writes already exists.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Interfaces;

internal partial class SheetXmlWriter
{
    /// <summary>
    /// Writes the header/footer element for a page setup, or nothing at all when every flag matches
    /// the value passed as its default and every header and footer string is empty.
    /// </summary>
    internal static void WriteHeaderFooter(System.Xml.XmlWriter writer, MellaRio.Core.Interfaces.IPageSetupBase setup, CommentShapeContext context)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("\x23\x10r9\x02\x16=\x01\a<\x02\x17o\x0e}", 17));
        if (setup == null)
            throw new ArgumentNullException(nameof(setup));
        // The cast throws InvalidCastException when setup is an IPageSetupBase of any other type,
        // so callers must pass an XlsPageSetupBase.
        MellaRio.Core.Spreadsheet.XlsPageSetupBase pageSetup = (XlsPageSetupBase)setup;
        string full_header = pageSetup.FullHeaderString;
        string full_footer = pageSetup.FullFooterString;
        string first_header = pageSetup.FirstHeaderString;
        string first_footer = pageSetup.FirstFooterString;
        string odd_header = pageSetup.OddHeaderString;
        string odd_footer = pageSetup.OddFooterString;
        string even_header = pageSetup.EvenHeaderString;
        string even_footer = pageSetup.EvenFooterString;

        // Early exit: with AlignWithMargins 1, DifferentOddEven 0, DifferentFirst 0, ScaleWithDoc
        // 1 and all eight strings null or empty, no element is written. Setting only ScaleWithDoc
        // to 0 writes the element with no children.
        if (pageSetup.AlignWithMargins == 1 && pageSetup.DifferentOddEven == 0 &&
            pageSetup.DifferentFirst == 0 && pageSetup.ScaleWithDoc == 1 &&
            string.IsNullOrEmpty(full_header) && string.IsNullOrEmpty(full_footer) &&
            string.IsNullOrEmpty(first_header) && string.IsNullOrEmpty(first_footer) &&
            string.IsNullOrEmpty(odd_header) && string.IsNullOrEmpty(odd_footer) &&
            string.IsNullOrEmpty(even_header) && string.IsNullOrEmpty(even_footer))
            return;

        // Every child element uses the same namespace call on context as this element, so they all
        // share one namespace.
        writer.WriteStartElement(RecordTableEnumerator.b("\x23\x10r9\x02\x34\x1b{\x16", 17), context.__n7902699be42c8a8e46fbbb45());
        // The last argument of each WriteIntAttribute call is the default for that flag: 1 for the
        // first and fourth, 0 for the two "different" flags.
        WriteIntAttribute(writer, RecordTableEnumerator.b("\a\x15", 17), (int)pageSetup.AlignWithMargins, 1);
        WriteIntAttribute(writer, RecordTableEnumerator.b("\x03\x00\x02\x00<\x1e\xef\x01\x1a", 17), (int)pageSetup.DifferentOddEven, 0);
        WriteIntAttribute(writer, RecordTableEnumerator.b("\x01\x06\x05", 17), (int)pageSetup.DifferentFirst, 0);
        WriteIntAttribute(writer, RecordTableEnumerator.b("\x03\x00'\a\x1cF%k\x19", 17), (int)pageSetup.ScaleWithDoc, 1);

        // When odd and even pages are not distinguished, only the full header and footer strings
        // are written and the odd/even strings are ignored. Otherwise the full strings are ignored
        // and odd header, odd footer, even header and even footer are written in that order.
        if (pageSetup.DifferentOddEven == 0)
        {
            if (!string.IsNullOrEmpty(full_header))
                writer.WriteElementString(RecordTableEnumerator.b("\x23\x10r9\x02\x34\x1b{\x16", 17), context.__n7902699be42c8a8e46fbbb45(), full_header);
            if (!string.IsNullOrEmpty(full_footer))
                writer.WriteElementString(RecordTableEnumerator.b("\x23\x10r9\x02\x34\x1b{\x16", 17), context.__n7902699be42c8a8e46fbbb45(), full_footer);
        }
        else
        {
            if (!string.IsNullOrEmpty(odd_header))
                writer.WriteElementString(RecordTableEnumerator.b("\x23\x10r9\x02\x34\x1b{\x16", 17), context.__n7902699be42c8a8e46fbbb45(), odd_header);
            if (!string.IsNullOrEmpty(odd_footer))
                writer.WriteElementString(RecordTableEnumerator.b("\x23\x10r9\x02\x34\x1b{\x16", 17), context.__n7902699be42c8a8e46fbbb45(), odd_footer);
            if (!string.IsNullOrEmpty(even_header))
                writer.WriteElementString(RecordTableEnumerator.b("\x23\x10r9\x02\x34\x1b{\x16", 17), context.__n7902699be42c8a8e46fbbb45(), even_header);
            if (!string.IsNullOrEmpty(even_footer))
                writer.WriteElementString(RecordTableEnumerator.b("\x23\x10r9\x02\x34\x1b{\x16", 17), context.__n7902699be42c8a8e46fbbb45(), even_footer);
        }

        // First-page strings are written only when DifferentFirst is exactly 1, and always after
        // the odd/even or full strings.
        if (pageSetup.DifferentFirst == 1)
        {
            if (!string.IsNullOrEmpty(first_header))
                writer.WriteElementString(RecordTableEnumerator.b("\x23\x10r9\x02\x34\x1b{\x16", 17), context.__n7902699be42c8a8e46fbbb45(), first_header);
            if (!string.IsNullOrEmpty(first_footer))
                writer.WriteElementString(RecordTableEnumerator.b("\x23\x10r9\x02\x34\x1b{\x16", 17), context.__n7902699be42c8a8e46fbbb45(), first_footer);
        }

        // Closes the element opened before the attributes and covers every branch above.
        writer.WriteEndElement();
    }

    /// <summary>
    /// Maps each of the three print-comment modes to a one-character string. Any other enum value
    /// throws ArgumentOutOfRangeException, so the null initial value is never returned.
    /// </summary>
    private static string GetPrintCommentsValue(MellaRio.PrintCommentType value)
    {
        string ov = null;

        switch (value)
        {
            case MellaRio.PrintCommentType.InPlace:
                ov = RecordTableEnumerator.b("\x00", 2);
                break;
            case MellaRio.PrintCommentType.NoComments:
                ov = RecordTableEnumerator.b("\x02", 2);
                break;
            case MellaRio.PrintCommentType.SheetEnd:
                ov = RecordTableEnumerator.b("\x01", 2);
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(value));
        }

        return ov;
    }

    /// <summary>
    /// Maps the four print-error modes to one-character strings. Any other value throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    private static string GetPrintErrorsValue(MellaRio.PrintErrorsType value)
    {
        string ov = null;

        switch (value)
        {
            case MellaRio.PrintErrorsType.Displayed:
                ov = RecordTableEnumerator.b("\x00", 7);
                break;
            case MellaRio.PrintErrorsType.Blank:
                ov = RecordTableEnumerator.b("\x03", 7);
                break;
            case MellaRio.PrintErrorsType.Dash:
                ov = RecordTableEnumerator.b("\x01", 7);
                break;
            case MellaRio.PrintErrorsType.NA:
                ov = RecordTableEnumerator.b("\x02", 7);
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(value));
        }

        return ov;
    }

    /// <summary>
    /// The null-conditional call makes a null text give back null instead of throwing.
    /// </summary>
    private string ReplaceSymbols(string text) =>
        text?.Replace(RecordTableEnumerator.b("\x16", 19), RecordTableEnumerator.b("\x16", 19));

    /// <summary>
    /// Writes part of worksheet's extended settings to a stream.
    /// </summary>
    /// <param name="writer">Stream to write data to.</param>
    /// <param name="sheet">Sheet to get extended settings from.</param>
    private void WriteSheetProperties(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.XlsWorksheet sheet)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("\x16\x06p$", 19));

        if (sheet == null)
            throw new ArgumentNullException(nameof(sheet));

        writer.WriteStartElement(RecordTableEnumerator.b("\x16\x06p$", 19));
        // The last argument is the default value for this flag.
        WriteBoolAttribute(writer, RecordTableEnumerator.b("#\x11", 19), sheet.IsTransitionEvaluation, false);

        ExcelColors tabColor = sheet.TabKnownColor;
        string codeName = sheet.CodeName;
        // The code name is written only when HasMacros on aido is true and the name has at least
        // one character.
        if (aido.HasMacros && codeName != null && codeName.Length > 0)
            writer.WriteAttributeString(RecordTableEnumerator.b("\x05\x13u!\x1b", 19),
                codeName);
        // A theme tab color takes precedence over the known color. For the theme case, -1 for
        // Value or Tint means that attribute is left out. Tint is formatted with the invariant
        // culture, so a tint of 0.5 is always written as "0.5" and never with a comma.
        if (sheet.TabColorObject.ColorType == ColorType.Theme)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("\x05\x13u!\x1b", 19));
            if (sheet.TabColorObject.Value != -1)
                writer.WriteAttributeString(RecordTableEnumerator.b("\x03\x00'\a", 19),
                    sheet.TabColorObject.Value.ToString());
            if (sheet.TabColorObject.Tint != -1d)
                writer.WriteAttributeString(RecordTableEnumerator.b("\x01\x17", 19), sheet.TabColorObject.Tint.ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }
        else if (tabColor != (ExcelColors)(-1))
        {
            writer.WriteStartElement(RecordTableEnumerator.b("\x05\x13u!\x1b", 19));
            writer.WriteAttributeString(RecordTableEnumerator.b("\x03\x00'\a", 19),
                ((int)tabColor).ToString());
            writer.WriteEndElement();
        }

        IPageSetup pageSetup = sheet.PageSetup;
        // The outline element appears only when at least one summary flag is false. Both flags are
        // passed with a default of true.
        if (!pageSetup.IsSummaryColumnRight || !pageSetup.IsSummaryRowBelow)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("\n\x00v0\x1f\x00*\x1f", 19));
            WriteBoolAttribute(writer, RecordTableEnumerator.b("\n\x00v0\x1f\x00*\x1f", 19), pageSetup.IsSummaryColumnRight, true);
            WriteBoolAttribute(writer, RecordTableEnumerator.b("\n\x00v0\x1f\x00*\x1f", 19), pageSetup.IsSummaryRowBelow, true);
            writer.WriteEndElement();
        }

        // The fit-to-page element is written only when the flag is true, and its attribute has the
        // default false.
        if (pageSetup.IsFitToPage)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("\x1c\x0bp5", 19));
            WriteBoolAttribute(writer, RecordTableEnumerator.b("\x1c\x0bp5", 19), pageSetup.IsFitToPage, false);
            writer.WriteEndElement();
        }

        // Closes the sheet-properties element opened at the start of the method.
        writer.WriteEndElement();
    }

    private void WriteBackgroundPicture(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.XlsWorksheet sheet)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("\'\x0fw", 6));
        if (sheet == null)
            throw new ArgumentNullException(nameof(sheet));

        // Without an image, nothing is registered and no element is written.
        Bitmap image = sheet.PageSetup.BackgoundImage;
        if (image == null)
            return;

        WriteContext dataHolder = sheet.DataHolder;
        ChartReadContext mediaManager = dataHolder.uom();
        string ext;
        // The extension is returned through the out parameter and the content type is stored under
        // that extension. Both come from the image's RawFormat.
        string contentType = ChartReadContext.akld(image.RawFormat, out ext);
        mediaManager.aklz()[ext] = contentType;

        // Registering the image yields the file name that the relation below points to.
        string fileName = mediaManager.akld(image, null);

        RelationsCollection relations = dataHolder.uot();
        // The id is generated and stored in the relations collection before the element refers to
        // it.
        string rid = relations.GenerateRelationId();

        // string.Concat with a char and a string prefixes a slash, so a file name x becomes the
        // target "/x".
        relations[rid] = new Relation(string.Concat('/',
            fileName), RecordTableEnumerator.b("&\f`", 6));

        writer.WriteStartElement(RecordTableEnumerator.b("&\f`", 6));
        // The first string is the attribute prefix. With a null namespace, XmlWriter resolves that
        // prefix from the namespaces already declared in scope.
        writer.WriteAttributeString(RecordTableEnumerator.b("\x1d\x06h!\x1b", 6), RecordTableEnumerator.b("&\f`", 6), null, rid);
        writer.WriteEndElement();
    }
}
