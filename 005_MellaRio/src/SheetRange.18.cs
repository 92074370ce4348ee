using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

// Summary:
//     Represents a set of cells on the worksheet.
internal partial class SheetRange : XlsObject, IXLSRange
{
    #region Properties
    IRichTextString IXLSRange.RichText
    {
        get
        {
            if (richText == null)
                richText = new RangeRichText(ReservedHandle, this);
            return richText;
        }
    }
    #endregion
}
