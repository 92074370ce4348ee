/*
 * Adds nothing; its constructor passes all four arguments unchanged to SheetObjectBaseRecord.
 */
using System.Runtime.CompilerServices;

internal class SheetObjectBase : SheetObjectBaseRecord
{
  internal SheetObjectBase(RecordSource source, object parent, SheetObjectOwner owner, int index)
    : base(source, parent, owner, index)
  {
  }
}
