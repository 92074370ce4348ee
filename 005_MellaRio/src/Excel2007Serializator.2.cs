/*
 * Writes the page-layout parts of a worksheet as spreadsheet XML: print options, page margins,
 * page setup, header and footer, sheet properties and a background image. Each writer method
 * null-checks its inputs. It then either returns without writing anything or emits one element
 * whose attributes and children come from the page setup or the sheet. Two private helpers turn
 * the comment and error printing enums into attribute text for the page-setup writer. The
 * background image writer also changes package state: it registers a content type, saves the image
 * as a part and adds a sheet relationship, then writes that relationship's id into its element.
 */
using System;
using System.Drawing;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class Excel2007Serializator
{
    internal static void WritePrintOptions(XmlWriter writer, IPageSetupBase pageSetupBase, PageSetupElementNames elementNames)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
        }
        if (pageSetupBase == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
        }
        // Gridline and heading flags exist only on IPageSetup, so other page setup types are
        // treated as having both turned off.
        IPageSetup pageSetup = pageSetupBase as IPageSetup;
        bool printGridlines;
        if (pageSetup != null)
        {
            printGridlines = pageSetup.IsPrintGridlines;
        }
        else
        {
            printGridlines = false;
        }
        bool printHeadings;
        if (pageSetup != null)
        {
            printHeadings = pageSetup.IsPrintHeadings;
        }
        else
        {
            printHeadings = false;
        }
        // The element is skipped entirely when all four flags are false. For example, a page setup
        // that is not an IPageSetup but has CenterHorizontally set still produces the element,
        // with false for gridlines and headings.
        if (!printGridlines && !printHeadings && !pageSetupBase.CenterHorizontally && !pageSetupBase.CenterVertically)
        {
            return;
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 1), elementNames.GetNamespace());
        SerializeAttribute(writer, RecordTableEnumerator.b("", 1), printGridlines, false);
        SerializeAttribute(writer, RecordTableEnumerator.b("", 1), printHeadings, false);
        SerializeAttribute(writer, RecordTableEnumerator.b("", 1), pageSetupBase.CenterHorizontally, false);
        SerializeAttribute(writer, RecordTableEnumerator.b("", 1), pageSetupBase.CenterVertically, false);
        writer.WriteEndElement();
    }

    internal static void WritePageMargins(XmlWriter writer, IPageSetupBase pageSetupBase, PageSetupElementNames elementNames)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
        }
        if (pageSetupBase == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
        }
        if (elementNames == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
        }
        // Unlike the print options writer, this one has no early return: the element and all six
        // margin attributes are always written, each passed with double.MinValue as its comparison
        // value.
        writer.WriteStartElement(elementNames.GetPageMarginsElement(), elementNames.GetNamespace());
        SerializeAttribute(writer, elementNames.GetLeftMarginAttribute(), pageSetupBase.LeftMargin, double.MinValue);
        SerializeAttribute(writer, elementNames.GetRightMarginAttribute(), pageSetupBase.RightMargin, double.MinValue);
        SerializeAttribute(writer, elementNames.GetTopMarginAttribute(), pageSetupBase.TopMargin, double.MinValue);
        SerializeAttribute(writer, elementNames.GetBottomMarginAttribute(), pageSetupBase.BottomMargin, double.MinValue);
        SerializeAttribute(writer, elementNames.GetHeaderMarginAttribute(), pageSetupBase.HeaderMarginInch, double.MinValue);
        SerializeAttribute(writer, elementNames.GetFooterMarginAttribute(), pageSetupBase.FooterMarginInch, double.MinValue);
        writer.WriteEndElement();
    }

    internal static void WritePageSetup(XmlWriter writer, IPageSetupBase pageSetupBase, PageSetupElementNames elementNames)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
        }
        if (pageSetupBase == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
        }
        // Page setups flagged as having invalid settings produce no element at all, so none of the
        // attributes below are written for them.
        if ((pageSetupBase as XlsPageSetupBase).IsSettingsNotValid)
        {
            return;
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 3), elementNames.GetNamespace());
        SerializeValueAttribute(writer, RecordTableEnumerator.b("", 3), (int)pageSetupBase.PaperSize, 1);
        SerializeValueAttribute(writer, RecordTableEnumerator.b("", 3), pageSetupBase.Zoom, 100);
        SerializeValueAttribute(writer, RecordTableEnumerator.b("", 3), pageSetupBase.FirstPageNumber, 1);
        // Fit-to-pages counts exist only on XlsPageSetup, so for other page setup types those two
        // attributes are not written.
        XlsPageSetup xlsPageSetup = pageSetupBase as XlsPageSetup;
        if (xlsPageSetup != null)
        {
            SerializeValueAttribute(writer, RecordTableEnumerator.b("", 3), xlsPageSetup.FitToPagesWide, 1);
            SerializeValueAttribute(writer, RecordTableEnumerator.b("", 3), xlsPageSetup.FitToPagesTall, 1);
        }
        // Page order is compared as enum names, so the written text is whatever OrderType.ToString
        // gives for the current value.
        SerializeValueAttribute(writer, RecordTableEnumerator.b("", 3), pageSetupBase.Order.ToString(), OrderType.DownThenOver.ToString());
        SerializeAttribute(writer, RecordTableEnumerator.b("", 3), pageSetupBase.Orientation, PageOrientationType.Portrait);
        SerializeAttribute(writer, RecordTableEnumerator.b("", 3), pageSetupBase.BlackAndWhite, false);
        SerializeAttribute(writer, RecordTableEnumerator.b("", 3), pageSetupBase.Draft, false);
        string text = FormatPrintComments(pageSetupBase.PrintComments);
        SerializeValueAttribute(writer, RecordTableEnumerator.b("", 3), text, RecordTableEnumerator.b("", 3));
        // The flag is inverted: the attribute is true when the first page number was set
        // explicitly, not chosen automatically.
        SerializeAttribute(writer, RecordTableEnumerator.b("", 3), !pageSetupBase.AutoFirstPageNumber, false);
        string text2 = FormatPrintErrors(pageSetupBase.PrintErrors);
        SerializeValueAttribute(writer, RecordTableEnumerator.b("", 3), text2, RecordTableEnumerator.b("", 3));
        XlsPageSetupBase xlsPageSetupBase = (XlsPageSetupBase)pageSetupBase;
        SerializeValueAttribute(writer, RecordTableEnumerator.b("", 3), xlsPageSetupBase.HResolution, 600);
        SerializeValueAttribute(writer, RecordTableEnumerator.b("", 3), xlsPageSetupBase.VResolution, 600);
        // Copies is only passed to the writer when the settings-not-valid flag is clear.
        if (!xlsPageSetupBase.IsSettingsNotValid)
        {
            SerializeValueAttribute(writer, RecordTableEnumerator.b("", 3), pageSetupBase.Copies, 1);
        }
        if (xlsPageSetup != null)
        {
            // The relationship id attribute is written only when the page setup carries one, so a
            // null id leaves the attribute out.
            string relationId = xlsPageSetup.RelationId;
            if (relationId != null)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), relationId);
            }
        }
        writer.WriteEndElement();
    }

    internal static void WriteHeaderFooter(XmlWriter writer, IPageSetupBase pageSetupBase, PageSetupElementNames elementNames)
    {
        string text;
        string text2;
        string text3;
        string text4;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
        }
        if (pageSetupBase == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
        }
        // The cast throws InvalidCastException if the page setup is not an XlsPageSetupBase,
        // because the header and footer strings are read from that type.
        XlsPageSetupBase xlsPageSetupBase = (XlsPageSetupBase)pageSetupBase;
        text = xlsPageSetupBase.FullHeaderString;
        text2 = xlsPageSetupBase.FullFooterString;
        text3 = xlsPageSetupBase.FirstHeaderString;
        text4 = xlsPageSetupBase.FirstFooterString;
        // Nothing is written when all four header and footer strings are null or empty.
        if (string.IsNullOrEmpty(text) && string.IsNullOrEmpty(text2) && string.IsNullOrEmpty(text3) && string.IsNullOrEmpty(text4))
        {
            return;
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 3), elementNames.GetNamespace());
        // The four alignment and scaling options are enum values cast to int, with 1, 0, 0 and 1
        // passed as their comparison values.
        SerializeValueAttribute(writer, RecordTableEnumerator.b("", 3), (int)xlsPageSetupBase.AlignWithMargins, 1);
        SerializeValueAttribute(writer, RecordTableEnumerator.b("", 3), (int)xlsPageSetupBase.DifferentOddEven, 0);
        SerializeValueAttribute(writer, RecordTableEnumerator.b("", 3), (int)xlsPageSetupBase.DifferentFirst, 0);
        SerializeValueAttribute(writer, RecordTableEnumerator.b("", 3), (int)xlsPageSetupBase.ScaleWithDoc, 1);
        // The four children are always written in this fixed order, full header, full footer,
        // first header, first footer, even when some of these strings are empty, as long as at
        // least one is not.
        writer.WriteElementString(RecordTableEnumerator.b("", 3), elementNames.GetNamespace(), text);
        writer.WriteElementString(RecordTableEnumerator.b("", 3), elementNames.GetNamespace(), text2);
        writer.WriteElementString(RecordTableEnumerator.b("", 3), elementNames.GetNamespace(), text3);
        writer.WriteElementString(RecordTableEnumerator.b("", 3), elementNames.GetNamespace(), text4);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Maps each of the three comment printing modes to its attribute text. Any other enum value,
    /// such as an undefined integer cast to the enum, throws ArgumentOutOfRangeException.
    /// </summary>
    private static string FormatPrintComments(PrintCommentType printComments)
    {
        string text = null;
        switch (printComments)
        {
            case PrintCommentType.InPlace:
                text = RecordTableEnumerator.b("", 2);
                break;
            case PrintCommentType.SheetEnd:
                text = RecordTableEnumerator.b("", 2);
                break;
            case PrintCommentType.NoComments:
                text = RecordTableEnumerator.b("", 2);
                break;
            default:
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 2));
        }
        return text;
    }

    /// <summary>
    /// Maps each of the four error printing modes to its attribute text. Values outside those four
    /// cases throw ArgumentOutOfRangeException.
    /// </summary>
    private static string FormatPrintErrors(PrintErrorsType printErrors)
    {
        string text = null;
        switch (printErrors)
        {
            case PrintErrorsType.Displayed:
                text = RecordTableEnumerator.b("", 3);
                break;
            case PrintErrorsType.Blank:
                text = RecordTableEnumerator.b("", 3);
                break;
            case PrintErrorsType.Dash:
                text = RecordTableEnumerator.b("", 3);
                break;
            case PrintErrorsType.NA:
                text = RecordTableEnumerator.b("", 3);
                break;
            default:
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 3));
        }
        return text;
    }

    /// <summary>
    /// A null input returns null and is not treated as an empty string. Otherwise every occurrence
    /// of one substring is replaced by another.
    /// </summary>
    private string NormalizeText(string text)
    {
        if (text == null)
        {
            return null;
        }
        return text.Replace(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
    }

    private void WriteSheetProperties(XmlWriter writer, XlsWorksheet sheet)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
        }
        // Writes the sheet properties element. Its optional children are written only when their
        // values differ from the checked defaults.
        writer.WriteStartElement(RecordTableEnumerator.b("", 15));
        SerializeAttribute(writer, RecordTableEnumerator.b("", 15), sheet.IsTransitionEvaluation, false);
        ExcelColors tabKnownColor = sheet.TabKnownColor;
        string codeName = sheet.CodeName;
        // The code name is written only when the workbook instance field reports macros and the
        // name is neither null nor empty, so sheets in a workbook without macros never carry it.
        if (workbook.HasMacros && codeName != null && codeName.Length > 0)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 15), codeName);
        }
        if (tabKnownColor != ExcelColors.Automatic)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 15));
            // The tab color is written as the numeric value of the ExcelColors member, and only
            // when it is not Automatic.
            writer.WriteAttributeString(RecordTableEnumerator.b("", 15), ((int)tabKnownColor).ToString());
            writer.WriteEndElement();
        }
        IPageSetup pageSetup = sheet.PageSetup;
        // The summary child is needed only when at least one summary position is off. Both flags
        // are then written with true as their comparison value, so a sheet with only the summary
        // row moved above still gets both attributes passed.
        if (!pageSetup.IsSummaryColumnRight || !pageSetup.IsSummaryRowBelow)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 15));
            SerializeAttribute(writer, RecordTableEnumerator.b("", 15), pageSetup.IsSummaryColumnRight, true);
            SerializeAttribute(writer, RecordTableEnumerator.b("", 15), pageSetup.IsSummaryRowBelow, true);
            writer.WriteEndElement();
        }
        // The fit-to-page child appears only when fitting is enabled. Inside it the flag is passed
        // with false as its comparison value.
        if (pageSetup.IsFitToPage)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 15));
            SerializeAttribute(writer, RecordTableEnumerator.b("", 15), pageSetup.IsFitToPage, false);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    private void WriteBackgroundImage(XmlWriter writer, XlsWorksheet sheet)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
        }
        // Only Bitmap backgrounds are handled. A null image, or an image of any other Image type,
        // returns before the package or the relations are touched.
        Bitmap bitmap = sheet.PageSetup.BackgoundImage as Bitmap;
        if (bitmap == null)
        {
            return;
        }
        WorksheetDataHolder dataHolder = sheet.DataHolder;
        ImagePartWriter package = dataHolder.Package;
        string extension;
        // The content type and file extension come from the bitmap's raw format. Assigning through
        // the indexer means a second image of the same format replaces the entry for that
        // extension instead of adding a duplicate.
        string contentType = ImagePartWriter.GetImageContentType(bitmap.RawFormat, out extension);
        package.GetDefaultContentTypes()[extension] = contentType;
        // The image is saved as a package part first, because the relationship built below needs
        // the returned part name.
        string partName = package.SaveImage(bitmap, null);
        RelationsCollection relations = dataHolder.SheetRelations;
        string relationId = relations.GenerateRelationId();
        // A leading slash is added to the part name so the relationship target points at the part
        // from the package root. The fresh id from GenerateRelationId keeps it from overwriting an
        // existing relation.
        relations[relationId] = new PackageRelationship2('/' + partName, RecordTableEnumerator.b("", 13));
        writer.WriteStartElement(RecordTableEnumerator.b("", 13));
        // The id is written as a prefixed attribute with a null namespace argument. The sheet
        // relationship above and this attribute have to share the same id so the image can be
        // found when the file is read.
        writer.WriteAttributeString(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13), null, relationId);
        writer.WriteEndElement();
    }
}
