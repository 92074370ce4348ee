/*
 * A public subclass of XlsBuiltInDocumentProperties that adds nothing; its internal constructor
 * keeps creation inside this assembly.
 */
namespace MellaRio.Collections
{
    using MellaRio.Core.Spreadsheet;
    using MellaRio.Core.Spreadsheet.Collections;

    public class BuiltInDocumentProperties : XlsBuiltInDocumentProperties
    {
        internal BuiltInDocumentProperties(object parent) : base(parent)
        {
        }
    }
}
