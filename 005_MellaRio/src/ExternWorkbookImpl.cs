/// <summary>
/// Passes the buffer source and parent unchanged to XlsExternWorkbook, adding nothing.
/// </summary>
class ExternWorkbookImpl : MellaRio.Core.Spreadsheet.XlsExternWorkbook
{
  internal ExternWorkbookImpl(BufferSource source, object parent)
   : base(source, parent)
  {
  }
  
}
