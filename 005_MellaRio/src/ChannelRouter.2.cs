internal partial class ChannelRouter
{
  /// <summary>
  /// Checks the record at offset in data with the checker that matches the workbook's format:
  /// ReferenceEncoder for modern workbooks and ObveRoc otherwise.
  /// </summary>
  internal static bool RouteCheck(SheetContext3 context, byte[] data, int offset)
  {
    if (context.GetWorkbook().IsModern())
      return ReferenceEncoder.IsValidRecord(data, offset);
    return ObveRoc.IsValidRecord(data, offset);
  }

  /// <summary>
  /// Makes the same modern or legacy choice as RouteCheck, here for area-list encoding, and result
  /// comes from whichever encoder ran.
  /// </summary>
  internal static byte[] RouteTransform(SheetContext3 context, int index, string text, bool first, bool second, out bool result)
  {
    if (context.GetWorkbook().IsModern())
      return ReferenceEncoder.EncodeAreaList(context, index, text, first, second, out result);
    return ObveRoc.EncodeAreaList(context, index, text, first, second, out result);
  }

  /// <summary>
  /// Works like RouteTransform but also passes a third flag through to the reference-token encoder.
  /// </summary>
  internal static byte[] RouteTransformFlagged(SheetContext3 context, int index, string text, bool first, bool second, bool third, out bool result)
  {
    if (context.GetWorkbook().IsModern())
      return ReferenceEncoder.EncodeReferenceToken(context, index, text, first, second, third, out result);
    return ObveRoc.EncodeReferenceToken(context, index, text, first, second, third, out result);
  }
}
