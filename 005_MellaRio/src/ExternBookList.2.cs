/*
 * Collection of external workbooks; the constructor only hands its arguments to the base.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ExternBookList : XlsExternBookCollection
{
  internal ExternBookList(ApplicationImpl application, object parent)
    : base(application, parent)
  {
  }
}
