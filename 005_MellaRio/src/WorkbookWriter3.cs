/*
 * Turns any options into SheetOptions, using defaults for null and wrapping any other BaseOptions,
 * then has PackageWriter write the package.
 */
using System.IO;

internal class WorkbookWriter3
{
  internal static void WriteWorkbook(EvaluationContext context, Stream stream, Connection connection, BaseOptions options)
  {
    if (options == null)
      options = new SheetOptions();
    else if (!(options is SheetOptions))
      options = new SheetOptions(options);
    new PackageWriter(context, stream, connection, (SheetOptions) options).WritePackage();
  }
}
