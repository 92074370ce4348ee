/*
 * Reads spreadsheet XML attributes and elements into cell formats, border sets, relation entries
 * and the sheets of a workbook part. The flag and index readers look up named attributes on the
 * current element. Each attribute that is found changes a CellFormat3 or its BooleanOption. Cell
 * format reading turns fill and border indices into entries of lists the caller built earlier,
 * then copies those entries into the format. Relation reading fills a RelationsCollection, and the
 * workbook reader hands each child element to ReadSheet with the same relations, context and
 * source string.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetReader2
{
    /// <summary>
    /// Handles six boolean attributes in turn. A present attribute is parsed as an XML boolean
    /// ("true"/"1" or "false"/"0"; anything else throws FormatException) and set on pr. An absent
    /// one falls back to the matching BooleanOption setter only when isSetted has a value. When
    /// isSetted is null, absent attributes leave the options untouched.
    /// </summary>
    private void ReadFlagAttributes(XmlReader reader, CellFormat3 pr, bool? isSetted)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (pr == null)
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));

        BooleanOption options = pr.kzt();

        // Any non-null isSetted is forced to true here, so a caller's false still makes every
        // fallback below set true.
        if (isSetted != null)
        {
            isSetted = true;
        }

        // MoveToAttribute leaves the reader on the attribute it found. Later lookups still search
        // the same element, but the caller gets the reader back on an attribute rather than the
        // element.
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)))
        {
            pr.__n6b51d431df5d7f141cbececc(XmlConvert.ToBoolean(reader.Value));
        }
        else if (isSetted != null)
        {
            options.afmn(isSetted.Value);
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)))
        {
            pr.__n4b227777d4dd1fc61c6f884f(XmlConvert.ToBoolean(reader.Value));
        }
        else if (isSetted != null)
        {
            options.aflw(isSetted.Value);
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)))
        {
            pr.__ne629fa6598d732768f7c726b(XmlConvert.ToBoolean(reader.Value));
        }
        else if (isSetted != null)
        {
            options.afmm(isSetted.Value);
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)))
        {
            pr.__n4a44dc15364204a80fe80e90(XmlConvert.ToBoolean(reader.Value));
        }
        else if (isSetted != null)
        {
            options.afmj(isSetted.Value);
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)))
        {
            pr.kzm(XmlConvert.ToBoolean(reader.Value));
        }
        else if (isSetted != null)
        {
            options.afmo(isSetted.Value);
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)))
        {
            pr.__ne7f6c011776e8db7cd330b54(XmlConvert.ToBoolean(reader.Value));
        }
        else if (isSetted != null)
        {
            options.aflx(isSetted.Value);
        }
    }

    /// <summary>
    /// Resolves three optional index attributes against lists the caller built earlier, and applies
    /// the entry each one picks to format. An index outside a list makes the List indexer throw
    /// ArgumentOutOfRangeException.
    /// </summary>
    private void ReadCellFormats(XmlReader reader, CellFormat3 format, List<int> XIndex, List<XlsFill> fills, List<XlsBordersCollection> borders)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if(format == null)
            throw new ArgumentNullException("format");
        if (XIndex == null)
            throw new ArgumentNullException("XIndex");
        if (fills == null)
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        if (borders == null)
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));

        BooleanOption options = format.kzt();

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
        {
            // The attribute is an index into XIndex, and the stored int is narrowed to ushort
            // before it goes into the options. For example, XIndex = [0, 5] with attribute "1"
            // stores 5.
            int XFIndex = XmlConvert.ToInt32(reader.Value);
            options.aflp((ushort)XIndex[XFIndex]);
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
        {
            int fillIndex = XmlConvert.ToInt32(reader.Value);
            XlsFill fill = fills[fillIndex];
            ApplyFillFormat(fill, format);
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
        {
            int borderIndex = XmlConvert.ToInt32(reader.Value);
            // An index exactly one past the end is clamped to the last border set. With 3 sets,
            // index 3 becomes 2. With an empty list, index 0 becomes -1 and the indexer throws.
            if (borderIndex == borders.Count)
            {
                borderIndex = borders.Count - 1;
            }
            XlsBordersCollection border = borders[borderIndex];
            WriteBorders(border, format);
        }
    }

    /// <summary>
    /// Copies the edges and diagonals that are present in destinateBorder onto format. Each present
    /// edge is written when the format's flag from __n44cb730c420480a0477b505a is set or when
    /// BorderDiffers reports a change. Missing edges keep the format's current values.
    /// </summary>
    private void WriteBorders(XlsBordersCollection destinateBorder, CellFormat3 format)
    {
        if (destinateBorder == null)
            throw new ArgumentNullException("destinateBorder");
        if (format == null)
            throw new ArgumentNullException("format");

        IBorder border = null;
        border = destinateBorder[BordersLineType.EdgeLeft];
        if (border != null)
        {
            if (format.__n44cb730c420480a0477b505a() || BorderDiffers(border, format.__n49d180ecf56132819571bf39(), format.__nc2356069e9d1e79ca9243781()))
            {
                format.__n4b227777d4dd1fc61c6f884f(true);
                // The colour is assigned before the line style. For each edge, the same getter
                // pair is used for the comparison above and for this write.
                format.__n49d180ecf56132819571bf39().aka(border.OColor, true);
                format.kzm(border.LineStyle);
            }
        }

        border = destinateBorder[BordersLineType.EdgeRight];
        if (border != null)
        {
            if (format.__n44cb730c420480a0477b505a() || BorderDiffers(border, format.__n785f3ec7eb32f30b90cd0fcf(), format.__n59e19706d51d39f66711c265()))
            {
                format.__n4b227777d4dd1fc61c6f884f(true);
                format.__n785f3ec7eb32f30b90cd0fcf().aka(border.OColor, true);
                format.__nef2d127de37b942baad06145(border.LineStyle);
            }
        }

        border = destinateBorder[BordersLineType.EdgeTop];
        if (border != null)
        {
            if (format.__n44cb730c420480a0477b505a() || BorderDiffers(border, format.__n8527a891e224136950ff32ca(), format.__neb624dbe56eb6620ae62080c()))
            {
                format.__n4b227777d4dd1fc61c6f884f(true);
                format.__n8527a891e224136950ff32ca().aka(border.OColor, true);
                format.__n4b227777d4dd1fc61c6f884f(border.LineStyle);
            }
        }

        border = destinateBorder[BordersLineType.EdgeBottom];
        if (border != null)
        {
            if (format.__n44cb730c420480a0477b505a() || BorderDiffers(border, format.__n0b918943df0962bc7a1824c0(), format.__n535fa30d7e25dd8a49f15367()))
            {
                format.__n4b227777d4dd1fc61c6f884f(true);
                format.__n0b918943df0962bc7a1824c0().aka(border.OColor, true);
                format.kzi(border.LineStyle);
            }
        }

        border = destinateBorder[BordersLineType.DiagonalDown];
        if (border != null)
        {
            if (format.__n44cb730c420480a0477b505a() || BorderDiffers(border, format.__n811786ad1ae74adfdd20dd03(), format.__n7688b6ef52555962d008fff8()))
            {
                format.__n4b227777d4dd1fc61c6f884f(true);
                format.__n811786ad1ae74adfdd20dd03().aka(border.OColor, true);
                format.__n4e07408562bedb8b60ce05c1(border.LineStyle);
            }
            // The diagonal visibility is copied whether or not the colour and style were
            // rewritten.
            format.kzr(border.ShowDiagonalLine);
        }

        border = destinateBorder[BordersLineType.DiagonalUp];
        if (border != null)
        {
            if (format.__n44cb730c420480a0477b505a() || BorderDiffers(border, format.__n811786ad1ae74adfdd20dd03(), format.__nff5a1ae012afa5d4c889c50a()))
            {
                format.__n4b227777d4dd1fc61c6f884f(true);
                format.__n811786ad1ae74adfdd20dd03().aka(border.OColor, true);
                format.__n5feceb66ffc86f38d952786c(border.LineStyle);
            }
            format.__n8527a891e224136950ff32ca(border.ShowDiagonalLine);
        }
    }

    /// <summary>
    /// Returns true when the colour type, the colour value or the line style differs. For example,
    /// the same colour with a Thin versus a Medium style returns true, and all three matching
    /// returns false.
    /// </summary>
    static bool BorderDiffers(IBorder border, OColor borderColor, LineStyleType borderStyle)
    {
        return !(border.OColor.ColorType == borderColor.ColorType && border.OColor.Value == borderColor.Value && border.LineStyle == borderStyle);
    }

    /// <summary>
    /// Reads one relationship element's attributes into a RelationEntry stored under its Id.
    /// Missing attributes stay null, and TargetMode stays false.
    /// </summary>
    private static void ReadRelations(XmlReader reader, RelationsCollection relations)
    {
        if (reader == null)
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
        if (relations == null)
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));

        string id = null;
        string target = null;
        string type = null;
        bool TargetMode = false;
        string tempString = "hyperlink";

        if (reader.MoveToAttribute("Id"))
        {
            id = reader.Value;
        }

        if (reader.MoveToAttribute("Target"))
        {
            target = reader.Value;
        }

        if (reader.MoveToAttribute("Type"))
        {
            type = reader.Value;
            // Any type that contains "hyperlink", compared in lower case, is reduced to exactly
            // "hyperlink", so long URI-style type names collapse to one key.
            if (type.ToLower().Contains(tempString))
            {
                type = tempString;
            }
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)))
        {
            // TargetMode is true only when the attribute equals the expected string exactly.
            TargetMode = reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
        }

        RelationEntry r = new RelationEntry(type, target, TargetMode);
        relations[id] = r;

        // Only types that contain the checked substring are also registered in ValueRegistry,
        // keyed by type with the id as the value.
        if (type != null && type.Contains(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)))
        {
            ValueRegistry.Add(type, (object)id);
        }
    }

    /// <summary>
    /// Expects to be positioned on a "WorkBook" start element and reads its children until the
    /// matching end element, passing each child element to ReadSheet.
    /// </summary>
    private void ReadWorkbookPart(XmlReader reader, RelationsCollection relations, ChartContext _serialization, string _XmlFrom)
    {
        if (reader == null)
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
        if(relations == null)
            throw new ArgumentNullException("ExpectedWorkbbookStartElement");

        if (reader.LocalName != "WorkBook")
        {
            throw new XmlException(("ExpectedWorkbbookStartElement") + reader.Name);
        }
        else
        {
            // These three collections are emptied before any sheet is read, so this part's content
            // replaces what was loaded before instead of adding to it.
            asmy.Objects.Clear();
            asmy.InnerWorksheets.Clear();
            asmy.InnerCharts.Clear();
            reader.Read();
        }

        while (true)
        {

            // The first end element reached at this level closes the workbook. It is consumed
            // before the loop exits, so the caller resumes after it.
            if (reader.NodeType == XmlNodeType.EndElement)
            {
                reader.Read();
                break;
            }

            // Text, whitespace and other non-element nodes are skipped. A following "x:lastSheet"
            // end element is skipped as well.
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "x:lastSheet")
                {
                    reader.Read();
                }
                continue;
            }

            // Every child element must also have the local name "WorkBook". Any other element
            // aborts with XmlException.
            if (reader.LocalName != "WorkBook")
            {
                throw new XmlException(("ExpectedWorkbbookStartElement") + reader.Value);
            }
            // ReadSheet must advance the reader; otherwise this loop sees the same element again.
            ReadSheet(reader, relations, _serialization, _XmlFrom);
        }
    }
}
