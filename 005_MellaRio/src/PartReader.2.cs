/*
 * Fetches a stream through A_0.lpv().vnv with a fixed name and repeats that call once if it
 * returns null. When both calls return null, it throws FormulaException with PartNotFound.
 */
using System.IO;

internal partial class PartReader {
  internal void ReadPartStream(IPropertyBag A_0) {
    MemoryStream memoryStream = A_0.lpv().vnv(Class557.ImmutantCollection.Ryzom(2048540821));
    if (memoryStream == null)
      memoryStream = A_0.lpv().vnv(Class557.ImmutantCollection.Ryzom(2048540821));
    if (memoryStream == null)
      throw new FormulaException(ErrorCode3.PartNotFound, Class557.ImmutantCollection.Ryzom(2048540821));
  }
}
