/*
 * A public subclass of XlsWorksheetConditionalFormats that adds nothing; its internal constructor
 * keeps creation inside this assembly.
 */
namespace MellaRio.Collections
{
    using MellaRio.Core.Spreadsheet;
    using MellaRio.Core.Spreadsheet.Collections;

    public class WorksheetConditionalFormats : XlsWorksheetConditionalFormats
    {
        internal WorksheetConditionalFormats(object parent) : base(parent)
        {
        }
    }
}
