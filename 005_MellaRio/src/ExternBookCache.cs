/*
 * Exposes the external-book collection under this name, passing workbook and parent unchanged to
 * the base.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

internal class ExternBookCache : XlsExternBookCollection
{
    internal ExternBookCache(AppHost workbook, object parent)
        : base(workbook, parent)
    { }
}
